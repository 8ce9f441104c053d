// Replacement of the GeoFramework library, written from the project's callers.
using System;

namespace GeoFramework
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) { Position = position; }
        public Position Position { get; private set; }
    }

    public class DistanceEventArgs : EventArgs
    {
        public DistanceEventArgs(Distance distance) { Distance = distance; }
        public Distance Distance { get; private set; }
    }

    public class SpeedEventArgs : EventArgs
    {
        public SpeedEventArgs(Speed speed) { Speed = speed; }
        public Speed Speed { get; private set; }
    }

    public class AzimuthEventArgs : EventArgs
    {
        public AzimuthEventArgs(Azimuth azimuth) { Azimuth = azimuth; }
        public Azimuth Azimuth { get; private set; }
    }

    public class LongitudeEventArgs : EventArgs
    {
        public LongitudeEventArgs(Longitude longitude) { Longitude = longitude; }
        public Longitude Longitude { get; private set; }
    }

    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime dateTime) { DateTime = dateTime; }
        public DateTime DateTime { get; private set; }
    }

    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);
    public delegate void PositionEventHandler(object sender, PositionEventArgs e);
    public delegate void DistanceEventHandler(object sender, DistanceEventArgs e);
    public delegate void SpeedEventHandler(object sender, SpeedEventArgs e);
    public delegate void AzimuthEventHandler(object sender, AzimuthEventArgs e);
    public delegate void LongitudeEventHandler(object sender, LongitudeEventArgs e);
    public delegate void DateTimeEventHandler(object sender, DateTimeEventArgs e);
}
