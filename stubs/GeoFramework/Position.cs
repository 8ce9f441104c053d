// Replacement of the GeoFramework library, written from the project's callers.
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace GeoFramework
{
    /// <summary>A point on the WGS84 ellipsoid, with its UTM coordinates (metres, northern hemisphere form).</summary>
    public class Position
    {
        public static readonly Position Empty = new Position();

        readonly Latitude latitude;
        readonly Longitude longitude;
        readonly ZoneLetter zoneLetter;
        readonly int zoneNumber;
        readonly double easting, northing;

        public Position() : this(new Latitude(0), new Longitude(0)) { }

        public Position(Latitude latitude, Longitude longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            zoneNumber = Wgs84.NaturalZone(longitude.DecimalDegrees);
            zoneLetter = Wgs84.Band(latitude.DecimalDegrees);
            Wgs84.ToUtm(latitude.DecimalDegrees, longitude.DecimalDegrees, zoneNumber, out easting, out northing);
        }

        public Position(Longitude longitude, Latitude latitude) : this(latitude, longitude) { }

        public Position(string latitude, string longitude) : this(Latitude.Parse(latitude), Longitude.Parse(longitude)) { }

        /// <summary>Reads the text written by ToString.</summary>
        public Position(string value) : this(Split(value, 0), Split(value, 1)) { }

        /// <summary>A position given in UTM; it keeps the zone, easting and northing given. The letter
        /// does not select a hemisphere: northings are northern.</summary>
        public Position(ZoneLetter zoneLetter, int zoneNumber, Distance easting, Distance northing)
        {
            this.zoneLetter = zoneLetter;
            this.zoneNumber = zoneNumber;
            this.easting = easting.ToMeters().Value;
            this.northing = northing.ToMeters().Value;
            double lat, lon;
            Wgs84.FromUtm(zoneNumber, this.easting, this.northing, out lat, out lon);
            latitude = new Latitude(lat);
            longitude = new Longitude(lon);
        }

        static string Split(string value, int index)
        {
            string[] parts = value.Split(',');
            if (parts.Length != 2) throw new FormatException("Not a position: " + value);
            return parts[index];
        }

        public static Position Parse(string value) { return new Position(value); }

        public Latitude Latitude { get { return latitude; } }
        public Longitude Longitude { get { return longitude; } }
        public Distance Easting { get { return new Distance(easting, DistanceUnit.Meters); } }
        public Distance Northing { get { return new Distance(northing, DistanceUnit.Meters); } }
        public int ZoneNumber { get { return zoneNumber; } }
        public ZoneLetter ZoneLetter { get { return zoneLetter; } }

        /// <summary>Geodesic (Vincenty) distance in metres.</summary>
        public Distance DistanceTo(Position destination)
        {
            double bearing;
            return new Distance(Wgs84.Inverse(latitude.DecimalDegrees, longitude.DecimalDegrees,
                destination.latitude.DecimalDegrees, destination.longitude.DecimalDegrees, out bearing), DistanceUnit.Meters);
        }

        /// <summary>Initial true bearing of the geodesic to the destination.</summary>
        public Azimuth BearingTo(Position destination)
        {
            double bearing;
            Wgs84.Inverse(latitude.DecimalDegrees, longitude.DecimalDegrees,
                destination.latitude.DecimalDegrees, destination.longitude.DecimalDegrees, out bearing);
            return new Azimuth(bearing);
        }

        public Position TranslateTo(Azimuth bearing, Distance distance)
        {
            double lat, lon;
            Wgs84.Direct(latitude.DecimalDegrees, longitude.DecimalDegrees, (double)bearing, distance.ToMeters().Value, out lat, out lon);
            return new Position(new Latitude(lat), new Longitude(lon));
        }

        public override bool Equals(object obj)
        {
            Position other = obj as Position;
            return !ReferenceEquals(other, null) && other.latitude.DecimalDegrees == latitude.DecimalDegrees
                && other.longitude.DecimalDegrees == longitude.DecimalDegrees;
        }

        public override int GetHashCode() { return latitude.DecimalDegrees.GetHashCode() ^ longitude.DecimalDegrees.GetHashCode(); }

        public static bool operator ==(Position left, Position right)
        {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(Position left, Position right) { return !(left == right); }

        /// <summary>Signed decimal degrees "latitude, longitude" in the invariant culture; read back exactly by Parse.</summary>
        public override string ToString()
        {
            return latitude.DecimalDegrees.ToString("R", CultureInfo.InvariantCulture) + ", "
                + longitude.DecimalDegrees.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    public class Position3D : Position
    {
        readonly Distance altitude;

        public Position3D(Latitude latitude, Longitude longitude, Distance altitude) : base(latitude, longitude)
        {
            this.altitude = altitude;
        }

        public Position3D(string position, string altitude) : base(position)
        {
            this.altitude = Distance.Parse(altitude);
        }

        public Distance Altitude { get { return altitude; } }
    }

    /// <summary>A list of positions that keeps the instances added.</summary>
    public class PositionCollection : Collection<Position>
    {
        public Position First { get { return this[0]; } }
        public Position Last { get { return this[Count - 1]; } }

        /// <summary>Length of the open path through the positions in order.</summary>
        public Distance Perimeter
        {
            get
            {
                Distance total = new Distance(0, DistanceUnit.Meters);
                for (int i = 1; i < Count; i++)
                    total = total.Add(this[i - 1].DistanceTo(this[i]));
                return total;
            }
        }
    }
}
