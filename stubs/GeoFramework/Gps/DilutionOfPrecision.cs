// Replacement of the GeoFramework library, written from the project's callers.
namespace GeoFramework.Gps
{
    public enum DilutionOfPrecisionRating { Unknown, Ideal, Excellent, Good, Moderate, Fair, Poor }

    /// <summary>A dilution of precision on the scale that NMEA sentences report (1 ideal, above 20 poor).</summary>
    public struct DilutionOfPrecision
    {
        public static readonly DilutionOfPrecision Moderate = new DilutionOfPrecision(10), Fair = new DilutionOfPrecision(20),
            High = new DilutionOfPrecision(50);

        /// <summary>Metres of range error per unit of dilution (user equivalent range error).</summary>
        const double RangeError = 6;

        readonly double value;

        DilutionOfPrecision(double value) { this.value = value; }

        public static explicit operator DilutionOfPrecision(double value) { return new DilutionOfPrecision(value); }

        public double Value { get { return value; } }

        public bool IsLessThanOrEqualTo(DilutionOfPrecision other) { return value <= other.value; }

        public DilutionOfPrecisionRating Rating
        {
            get
            {
                if (value <= 0) return DilutionOfPrecisionRating.Unknown;
                if (value <= 1) return DilutionOfPrecisionRating.Ideal;
                if (value <= 2) return DilutionOfPrecisionRating.Excellent;
                if (value <= 5) return DilutionOfPrecisionRating.Good;
                if (value <= 10) return DilutionOfPrecisionRating.Moderate;
                if (value <= 20) return DilutionOfPrecisionRating.Fair;
                return DilutionOfPrecisionRating.Poor;
            }
        }

        public Distance GetEstimatedError() { return new Distance(value * RangeError, DistanceUnit.Meters); }
    }
}
