// Replacement of the GeoFramework library, written from the project's callers.
using System;

namespace GeoFramework.Gps
{
    public enum FixMethod { Invalid, Fix2D, Fix3D }

    /// <summary>The quality field of NMEA GGA, numbered as there.</summary>
    public enum FixQuality
    {
        NoFix, GpsFix, DifferentialGpsFix, PulsePerSecond, FixedRealTimeKinematic, FloatRealTimeKinematic, Estimated, ManualInput, Simulated
    }

    /// <summary>The mode field of NMEA GSA.</summary>
    public enum FixMode { Automatic, Manual }

    public enum ExecutionState { Stopped, Started }

    public class DilutionOfPrecisionEventArgs : EventArgs
    {
        public DilutionOfPrecisionEventArgs(DilutionOfPrecision dilutionOfPrecision) { DilutionOfPrecision = dilutionOfPrecision; }
        public DilutionOfPrecision DilutionOfPrecision { get; private set; }
    }

    public class FixQualityEventArgs : EventArgs
    {
        public FixQualityEventArgs(FixQuality fixQuality) { FixQuality = fixQuality; }
        public FixQuality FixQuality { get; private set; }
    }

    public class FixMethodEventArgs : EventArgs
    {
        public FixMethodEventArgs(FixMethod fixMethod) { FixMethod = fixMethod; }
        public FixMethod FixMethod { get; private set; }
    }

    public class FixModeEventArgs : EventArgs
    {
        public FixModeEventArgs(FixMode fixMode) { FixMode = fixMode; }
        public FixMode FixMode { get; private set; }
    }

    public delegate void DilutionOfPrecisionEventHandler(object sender, DilutionOfPrecisionEventArgs e);
    public delegate void FixQualityEventHandler(object sender, FixQualityEventArgs e);
    public delegate void FixMethodEventHandler(object sender, FixMethodEventArgs e);
    public delegate void FixModeEventHandler(object sender, FixModeEventArgs e);
}
