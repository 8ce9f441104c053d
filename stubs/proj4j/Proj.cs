// Replacement of org.geotools.proj4j (Proj, XY), written from the project's callers. It hands the
// projection on to ProjNET. The callers pass PROJ command-line arguments for a transverse Mercator
// on WGS84 in metres ("+proj=tmerc +ellps=WGS84 +units=m", the only ones they pass, so fixed here),
// with the central meridian +lon_0 in radians as they compute it, and "-I" for the inverse (metres
// to degrees of longitude and latitude).
using System;
using System.Collections.Generic;
using System.Globalization;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace org.geotools.proj4j
{
    public class XY
    {
        public double x;
        public double y;

        public XY(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class Proj
    {
        private readonly MathTransform transform;

        public Proj(string[] argv)
        {
            bool inverse = false;
            List<ProjectionParameter> parameters = new List<ProjectionParameter>();
            foreach (string arg in argv)
            {
                string[] pair = arg.Split('=');
                switch (pair[0])
                {
                    case "-I": inverse = true; break;
                    case "+lon_0": parameters.Add(new ProjectionParameter("central_meridian", Number(pair[1]) * 180 / Math.PI)); break;
                    case "+lat_0": parameters.Add(new ProjectionParameter("latitude_of_origin", Number(pair[1]))); break;
                    case "+k": parameters.Add(new ProjectionParameter("scale_factor", Number(pair[1]))); break;
                    case "+x_0": parameters.Add(new ProjectionParameter("false_easting", Number(pair[1]))); break;
                    case "+y_0": parameters.Add(new ProjectionParameter("false_northing", Number(pair[1]))); break;
                }
            }
            CoordinateSystemFactory factory = new CoordinateSystemFactory();
            GeographicCoordinateSystem wgs84 = GeographicCoordinateSystem.WGS84;
            IProjection projection = factory.CreateProjection("tmerc", "Transverse_Mercator", parameters);
            ProjectedCoordinateSystem tmerc = factory.CreateProjectedCoordinateSystem("tmerc", wgs84, projection, LinearUnit.Metre,
                new AxisInfo("East", AxisOrientationEnum.East), new AxisInfo("North", AxisOrientationEnum.North));
            CoordinateTransformationFactory transforms = new CoordinateTransformationFactory();
            transform = inverse ? transforms.CreateFromCoordinateSystems(tmerc, wgs84).MathTransform
                                : transforms.CreateFromCoordinateSystems(wgs84, tmerc).MathTransform;
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        public XY ProcessXY(XY point)
        {
            double[] result = transform.Transform(new[] { point.x, point.y });
            return new XY(result[0], result[1]);
        }
    }
}
