// Replacement of the GeoFramework library, written from the project's callers.
using System;

namespace GeoFramework
{
    /// <summary>A latitude/longitude box.</summary>
    public class GeographicRectangle
    {
        public static readonly GeographicRectangle Empty = new GeographicRectangle();

        readonly bool empty;
        readonly double north, south, east, west;

        GeographicRectangle() { empty = true; }

        GeographicRectangle(double north, double south, double east, double west)
        {
            this.north = north;
            this.south = south;
            this.east = east;
            this.west = west;
        }

        /// <summary>The box with the two positions at opposite corners, in either order.</summary>
        public GeographicRectangle(Position corner, Position oppositeCorner)
            : this(Math.Max(corner.Latitude.DecimalDegrees, oppositeCorner.Latitude.DecimalDegrees),
                   Math.Min(corner.Latitude.DecimalDegrees, oppositeCorner.Latitude.DecimalDegrees),
                   Math.Max(corner.Longitude.DecimalDegrees, oppositeCorner.Longitude.DecimalDegrees),
                   Math.Min(corner.Longitude.DecimalDegrees, oppositeCorner.Longitude.DecimalDegrees)) { }

        public bool IsEmpty { get { return empty; } }

        public Position Center { get { return new Position(new Latitude((north + south) / 2), new Longitude((east + west) / 2)); } }

        /// <summary>West to east along the middle latitude.</summary>
        public Distance MedianWidth
        {
            get
            {
                double middle = (north + south) / 2;
                return new Position(new Latitude(middle), new Longitude(west)).DistanceTo(new Position(new Latitude(middle), new Longitude(east)));
            }
        }

        /// <summary>South to north along the middle longitude.</summary>
        public Distance MedianHeight
        {
            get
            {
                double middle = (east + west) / 2;
                return new Position(new Latitude(south), new Longitude(middle)).DistanceTo(new Position(new Latitude(north), new Longitude(middle)));
            }
        }

        public GeographicRectangle UnionWith(GeographicRectangle other)
        {
            if (other.empty) return this;
            if (empty) return other;
            return new GeographicRectangle(Math.Max(north, other.north), Math.Min(south, other.south),
                Math.Max(east, other.east), Math.Min(west, other.west));
        }
    }

    /// <summary>UTM latitude bands; a letter given with a UTM position does not select a hemisphere.</summary>
    public enum ZoneLetter
    {
        Invalid = 0, C = 'C', D, E, F, G, H, J = 'J', K, L, M, N, P = 'P', Q, R, S, T, U, V, W, X
    }

    public enum PolarCoordinateOrientation { Clockwise }
}
