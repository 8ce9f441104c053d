// Replacement of the GeoFramework library, written from the project's callers.
using System;
using System.Globalization;

namespace GeoFramework
{
    public enum DistanceUnit
    {
        Meters, Meter = Meters, Kilometer, Feet, Foot = Feet, StatuteMiles, StatuteMile = StatuteMiles, Miles = StatuteMiles
    }

    public struct Distance
    {
        /// <summary>A large finite distance: its metre value survives being written as text and read back.</summary>
        public static readonly Distance Maximum = new Distance(1E+300, DistanceUnit.Meters);

        readonly double value;
        readonly DistanceUnit unit;

        public Distance(double value, DistanceUnit unit)
        {
            this.value = value;
            this.unit = unit;
        }

        public double Value { get { return value; } }

        static double MetersPer(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Kilometer: return 1000;
                case DistanceUnit.Feet: return 0.3048;
                case DistanceUnit.StatuteMiles: return 1609.344;
                default: return 1;
            }
        }

        static string Abbreviation(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Kilometer: return "km";
                case DistanceUnit.Feet: return "ft";
                case DistanceUnit.StatuteMiles: return "mi";
                default: return "m";
            }
        }

        double Meters { get { return value * MetersPer(unit); } }

        Distance To(DistanceUnit target) { return new Distance(Meters / MetersPer(target), target); }
        public Distance ToMeters() { return To(DistanceUnit.Meters); }
        public Distance ToFeet() { return To(DistanceUnit.Feet); }
        public Distance ToStatuteMiles() { return To(DistanceUnit.StatuteMiles); }

        /// <summary>The sum, in this distance's unit.</summary>
        public Distance Add(Distance other) { return new Distance(value + other.Meters / MetersPer(unit), unit); }
        public Distance Add(double value) { return new Distance(this.value + value, unit); }

        public bool IsLessThanOrEqualTo(Distance other) { return Meters <= other.Meters; }
        public bool IsGreaterThan(Distance other) { return Meters > other.Meters; }

        /// <summary>Reads a number in the current culture, optionally followed by m, km, ft or mi; a bare number is in metres.</summary>
        public static Distance Parse(string value)
        {
            string text = value.Trim();
            int end = text.Length;
            while (end > 0 && char.IsLetter(text[end - 1])) end--;
            string suffix = text.Substring(end).ToLowerInvariant();
            double number = double.Parse(text.Substring(0, end).Trim(), NumberStyles.Float, CultureInfo.CurrentCulture);
            foreach (DistanceUnit unit in new[] { DistanceUnit.Meters, DistanceUnit.Kilometer, DistanceUnit.Feet, DistanceUnit.StatuteMiles })
                if (suffix == Abbreviation(unit)) return new Distance(number, unit);
            if (suffix.Length == 0) return new Distance(number, DistanceUnit.Meters);
            throw new FormatException("Not a distance: " + value);
        }

        /// <summary>A numeric format where "uu" stands for the unit's abbreviation, e.g. "##0uu" gives "528ft".</summary>
        public string ToString(string format)
        {
            int units = format.IndexOf("uu");
            if (units < 0) return value.ToString(format);
            return value.ToString(format.Substring(0, units)) + Abbreviation(unit) + format.Substring(units + 2);
        }

        public override string ToString() { return ToString("#,##0.##") + " " + Abbreviation(unit); }
    }

    public enum SpeedUnit { Knots, KilometersPerHour, StatuteMilesPerHour, MetersPerSecond }

    public struct Speed
    {
        public static readonly Speed AtRest = new Speed(0, SpeedUnit.MetersPerSecond);

        readonly double value;
        readonly SpeedUnit unit;

        public Speed(double value, SpeedUnit unit)
        {
            this.value = value;
            this.unit = unit;
        }

        static double MetersPerSecondPer(SpeedUnit unit)
        {
            switch (unit)
            {
                case SpeedUnit.Knots: return 1852.0 / 3600;
                case SpeedUnit.KilometersPerHour: return 1000.0 / 3600;
                case SpeedUnit.StatuteMilesPerHour: return 1609.344 / 3600;
                default: return 1;
            }
        }

        double MetersPerSecond { get { return value * MetersPerSecondPer(unit); } }

        public Speed ToStatuteMilesPerHour()
        {
            return new Speed(MetersPerSecond / MetersPerSecondPer(SpeedUnit.StatuteMilesPerHour), SpeedUnit.StatuteMilesPerHour);
        }

        public bool IsGreaterThan(Speed other) { return MetersPerSecond > other.MetersPerSecond; }

        /// <summary>A numeric format; letters such as "mph" are copied.</summary>
        public string ToString(string format) { return value.ToString(format); }

        public override string ToString()
        {
            string[] abbreviations = { "kn", "km/h", "mph", "m/s" };
            return value.ToString("0.#") + " " + abbreviations[(int)unit];
        }
    }
}
