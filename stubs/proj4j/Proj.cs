// Replacement of org.geotools.proj4j (Proj, XY), written from the project's callers. It hands the
// projection on to ProjNET. The callers pass PROJ command-line arguments for a transverse Mercator
// on WGS84 in metres ("+proj=tmerc +ellps=WGS84 +units=m"), with the central meridian +lon_0 in
// radians as they compute it, and "-I" for the inverse (metres to degrees of longitude, latitude).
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
                if (arg == "-I")
                {
                    inverse = true;
                }
                else if (pair.Length == 2)
                {
                    double value;
                    if (!double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        continue;
                    }
                    switch (pair[0])
                    {
                        case "+lon_0": parameters.Add(new ProjectionParameter("central_meridian", value * 180 / Math.PI)); break;
                        case "+lat_0": parameters.Add(new ProjectionParameter("latitude_of_origin", value)); break;
                        case "+k": parameters.Add(new ProjectionParameter("scale_factor", value)); break;
                        case "+x_0": parameters.Add(new ProjectionParameter("false_easting", value)); break;
                        case "+y_0": parameters.Add(new ProjectionParameter("false_northing", value)); break;
                    }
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

        public XY ProcessXY(XY point)
        {
            double[] result = transform.Transform(new[] { point.x, point.y });
            return new XY(result[0], result[1]);
        }
    }
}
