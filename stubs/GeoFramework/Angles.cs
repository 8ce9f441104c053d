// Replacement of the GeoFramework library, written from the project's callers.
using System;
using System.Globalization;
using System.Text;

namespace GeoFramework
{
    public struct Latitude
    {
        readonly double degrees;

        public Latitude(double decimalDegrees) { degrees = decimalDegrees; }
        public Latitude(string value) { degrees = AngleText.Parse(value, 'N', 'S', 90); }

        public static Latitude Parse(string value) { return new Latitude(value); }

        public double DecimalDegrees { get { return degrees; } }
        public Radian ToRadians() { return new Radian(degrees * Math.PI / 180); }
        public static explicit operator double(Latitude value) { return value.degrees; }

        /// <summary>H degrees, M minutes, S seconds (a '.' then letters give decimals), I hemisphere N or S.</summary>
        public string ToString(string format) { return AngleText.Format(degrees, format, 'N', 'S'); }
    }

    public struct Longitude
    {
        readonly double degrees;

        public Longitude(double decimalDegrees) { degrees = decimalDegrees; }
        public Longitude(string value) { degrees = AngleText.Parse(value, 'E', 'W', 180); }

        public static Longitude Parse(string value) { return new Longitude(value); }

        public double DecimalDegrees { get { return degrees; } }
        public static explicit operator double(Longitude value) { return value.degrees; }

        /// <summary>H degrees, M minutes, S seconds (a '.' then letters give decimals), I hemisphere E or W.</summary>
        public string ToString(string format) { return AngleText.Format(degrees, format, 'E', 'W'); }
        public override string ToString() { return ToString("HHH.HHHHH I"); }
    }

    /// <summary>A compass direction in degrees, 0 (north) to 360, clockwise.</summary>
    public struct Azimuth
    {
        public static readonly Azimuth North = new Azimuth(0), East = new Azimuth(90), Southeast = new Azimuth(135),
            South = new Azimuth(180), West = new Azimuth(270);

        readonly double degrees;

        public Azimuth(double degrees)
        {
            degrees %= 360;
            this.degrees = degrees < 0 ? degrees + 360 : degrees;
        }

        public static Azimuth operator -(Azimuth left, Azimuth right) { return new Azimuth(left.degrees - right.degrees); }
        public static explicit operator double(Azimuth value) { return value.degrees; }
        public Radian ToRadians() { return new Radian(degrees * Math.PI / 180); }

        /// <summary>The run of 'd' or 'h' gives the degrees, with as many decimals as letters after a '.'; the rest is copied.</summary>
        public string ToString(string format)
        {
            int start = format.IndexOfAny(new[] { 'd', 'h' });
            if (start < 0) return format;
            int end = start, decimals = 0;
            while (end < format.Length && "dh".IndexOf(format[end]) >= 0) end++;
            if (end + 1 < format.Length && format[end] == '.' && "dh".IndexOf(format[end + 1]) >= 0)
                for (end++; end < format.Length && "dh".IndexOf(format[end]) >= 0; end++) decimals++;
            return format.Substring(0, start) + degrees.ToString("F" + decimals) + format.Substring(end);
        }
    }

    public struct Radian
    {
        readonly double value;

        public Radian(double value) { this.value = value; }
        public double Value { get { return value; } }
        public static implicit operator double(Radian radian) { return radian.value; }
    }

    /// <summary>Text forms of latitudes and longitudes.</summary>
    internal static class AngleText
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static string Format(double value, string format, char positive, char negative)
        {
            bool hemisphere = format.IndexOf('I') >= 0;
            char smallest = format.IndexOf('S') >= 0 ? 'S' : format.IndexOf('M') >= 0 ? 'M' : 'H';
            double factor = smallest == 'S' ? 3600 : smallest == 'M' ? 60 : 1;
            int decimals = 0, dot = format.IndexOf(smallest + "." + smallest);
            if (dot >= 0)
                for (int i = dot + 2; i < format.Length && format[i] == smallest; i++) decimals++;
            double total = Math.Round(Math.Abs(value) * factor, decimals);
            double degrees = Math.Floor(total / factor), minutes = Math.Floor((total - degrees * factor) / 60);
            StringBuilder text = new StringBuilder();
            if (value < 0 && !hemisphere && total > 0) text.Append('-');
            for (int i = 0; i < format.Length; )
            {
                char c = format[i];
                if (c == 'H' || c == 'M' || c == 'S')
                {
                    int width = 0;
                    while (i < format.Length && format[i] == c) { i++; width++; }
                    if (c == smallest && i + 1 < format.Length && format[i] == '.' && format[i + 1] == c)
                        for (i++; i < format.Length && format[i] == c; i++) { }
                    double part = c == 'H' ? (c == smallest ? total : degrees)
                        : c == 'M' ? (c == smallest ? total - degrees * 60 : minutes)
                        : total - degrees * 3600 - minutes * 60;
                    string number = part.ToString("F" + (c == smallest ? decimals : 0), Invariant);
                    int integerDigits = number.IndexOf('.') < 0 ? number.Length : number.IndexOf('.');
                    if (c != 'H' && integerDigits < 2) number = "0" + number;
                    text.Append(number);
                }
                else if (c == 'I')
                {
                    text.Append(value < 0 ? negative : positive);
                    i++;
                }
                else
                {
                    text.Append(c);
                    i++;
                }
            }
            return text.ToString();
        }

        /// <summary>Reads signed decimal degrees, "D M.m" or "D M S.s", each with an optional hemisphere letter.</summary>
        public static double Parse(string value, char positive, char negative, double limit)
        {
            if (value == null) throw new ArgumentNullException("value");
            string text = value.Trim().ToUpperInvariant();
            foreach (char mark in "°'\"′″") text = text.Replace(mark, ' ');
            text = text.Trim();
            char hemisphere = text.Length > 0 && char.IsLetter(text[text.Length - 1]) ? text[text.Length - 1] : '\0';
            if (hemisphere != '\0')
            {
                if (hemisphere != positive && hemisphere != negative) throw new FormatException("Not an angle: " + value);
                text = text.Substring(0, text.Length - 1);
            }
            string[] parts = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 1 || parts.Length > 3) throw new FormatException("Not an angle: " + value);
            bool minus = parts[0].StartsWith("-");
            double result = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                double part;
                if (!double.TryParse(parts[i], NumberStyles.Float, Invariant, out part)
                    || (i > 0 && (part < 0 || part >= 60 || parts[i].StartsWith("+")))
                    || (i < parts.Length - 1 && part != Math.Floor(part)))
                    throw new FormatException("Not an angle: " + value);
                result += Math.Abs(part) / Math.Pow(60, i);
            }
            if (minus && hemisphere != '\0') throw new FormatException("Not an angle: " + value);
            if (minus || hemisphere == negative) result = -result;
            if (double.IsNaN(result) || Math.Abs(result) > limit) throw new FormatException("Out of range: " + value);
            return result;
        }
    }
}
