// Replacement of the GeoFramework library, written from the project's callers.
// WGS84 geodesy: UTM by the Krüger series, geodesic distance, bearing and destination by Vincenty.
using System;

namespace GeoFramework
{
    /// <summary>
    /// Converts WGS84 latitude and longitude to and from UTM with a three-term Krüger series, and
    /// solves the geodesic distance, bearing and destination problems with Vincenty's iterations.
    /// The UTM conversions in both directions share the rectifying radius Rect and the coefficient
    /// tables, all derived from the flattening. Each Vincenty loop stops once its angle moves by
    /// less than 1e-12, or after 200 passes. Zones are 6 degrees wide with central meridian
    /// zone*6-183, so zone 31 gives 3. Normalize folds longitudes into [-180, 180). Band gives
    /// 8-degree rows from -80, with 72 to 84 also giving X, and Invalid outside -80 to 84.
    /// </summary>
    internal static class Wgs84
    {
        const double A = 6378137.0, F = 1 / 298.257223563, B = A * (1 - F), K0 = 0.9996, FalseEasting = 500000;
        static readonly double N = F / (2 - F), E = Math.Sqrt(F * (2 - F));
        static readonly double Rect = A / (1 + N) * (1 + N * N / 4 + N * N * N * N / 64);
        static readonly double[] Alpha = { N / 2 - 2 * N * N / 3 + 5 * N * N * N / 16, 13 * N * N / 48 - 3 * N * N * N / 5, 61 * N * N * N / 240 };
        static readonly double[] Beta = { N / 2 - 2 * N * N / 3 + 37 * N * N * N / 96, N * N / 48 + N * N * N / 15, 17 * N * N * N / 480 };
        static readonly double[] Delta = { 2 * N - 2 * N * N / 3 - 2 * N * N * N, 7 * N * N / 3 - 8 * N * N * N / 5, 56 * N * N * N / 15 };

        static double Rad(double d) { return d * Math.PI / 180; }
        static double Deg(double r) { return r * 180 / Math.PI; }
        static double Atanh(double x) { return 0.5 * Math.Log((1 + x) / (1 - x)); }
        static double CentralMeridian(int zone) { return zone * 6 - 183; }

        public static int NaturalZone(double lon)
        {
            int zone = (int)Math.Floor((lon + 180) / 6) + 1;
            return zone > 60 ? zone - 60 : zone;
        }

        public static ZoneLetter Band(double lat)
        {
            if (lat < -80 || lat > 84) return ZoneLetter.Invalid;
            return (ZoneLetter)"CDEFGHJKLMNPQRSTUVWXX"[(int)Math.Floor((lat + 80) / 8)];
        }

        // Easting and northing in metres in the given zone; the northing is northern (no false northing).
        public static void ToUtm(double lat, double lon, int zone, out double easting, out double northing)
        {
            double phi = Rad(lat), lambda = Rad(Normalize(lon - CentralMeridian(zone)));
            double t = Math.Sinh(Atanh(Math.Sin(phi)) - E * Atanh(E * Math.Sin(phi)));
            double xi = Math.Atan2(t, Math.Cos(lambda)), eta = Atanh(Math.Sin(lambda) / Math.Sqrt(1 + t * t));
            double x = eta, y = xi;
            for (int j = 1; j <= 3; j++)
            {
                x += Alpha[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
                y += Alpha[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
            }
            easting = FalseEasting + K0 * Rect * x;
            northing = K0 * Rect * y;
        }

        public static void FromUtm(int zone, double easting, double northing, out double lat, out double lon)
        {
            double xi = northing / (K0 * Rect), eta = (easting - FalseEasting) / (K0 * Rect);
            double xi1 = xi, eta1 = eta;
            for (int j = 1; j <= 3; j++)
            {
                xi1 -= Beta[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
                eta1 -= Beta[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
            }
            double chi = Math.Asin(Math.Sin(xi1) / Math.Cosh(eta1)), phi = chi;
            for (int j = 1; j <= 3; j++)
                phi += Delta[j - 1] * Math.Sin(2 * j * chi);
            lat = Deg(phi);
            lon = Normalize(CentralMeridian(zone) + Deg(Math.Atan2(Math.Sinh(eta1), Math.Cos(xi1))));
        }

        static double Normalize(double lon)
        {
            lon = (lon + 180) % 360;
            return (lon < 0 ? lon + 360 : lon) - 180;
        }

        // Vincenty inverse: distance in metres and initial bearing in degrees.
        public static double Inverse(double lat1, double lon1, double lat2, double lon2, out double bearing)
        {
            bearing = 0;
            if (lat1 == lat2 && lon1 == lon2) return 0;
            double L = Rad(lon2 - lon1);
            double U1 = Math.Atan((1 - F) * Math.Tan(Rad(lat1))), U2 = Math.Atan((1 - F) * Math.Tan(Rad(lat2)));
            double sinU1 = Math.Sin(U1), cosU1 = Math.Cos(U1), sinU2 = Math.Sin(U2), cosU2 = Math.Cos(U2);
            double lambda = L, sinSigma = 0, cosSigma = 0, sigma = 0, cos2Alpha = 0, cos2SigmaM = 0, sinLambda = 0, cosLambda = 0;
            for (int i = 0; i < 200; i++)
            {
                sinLambda = Math.Sin(lambda); cosLambda = Math.Cos(lambda);
                sinSigma = Math.Sqrt(Math.Pow(cosU2 * sinLambda, 2) + Math.Pow(cosU1 * sinU2 - sinU1 * cosU2 * cosLambda, 2));
                if (sinSigma == 0) return 0;
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = cosU1 * cosU2 * sinLambda / sinSigma;
                cos2Alpha = 1 - sinAlpha * sinAlpha;
                cos2SigmaM = cos2Alpha == 0 ? 0 : cosSigma - 2 * sinU1 * sinU2 / cos2Alpha;
                double C = F / 16 * cos2Alpha * (4 + F * (4 - 3 * cos2Alpha));
                double previous = lambda;
                lambda = L + (1 - C) * F * sinAlpha * (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
                if (Math.Abs(lambda - previous) < 1e-12) break;
            }
            double uSq = cos2Alpha * (A * A - B * B) / (B * B);
            double bigA = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double bigB = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double deltaSigma = bigB * sinSigma * (cos2SigmaM + bigB / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)
                - bigB / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
            bearing = (Deg(Math.Atan2(cosU2 * sinLambda, cosU1 * sinU2 - sinU1 * cosU2 * cosLambda)) + 360) % 360;
            return B * bigA * (sigma - deltaSigma);
        }

        // Vincenty direct: the point reached from lat/lon along the initial bearing after the distance in metres.
        public static void Direct(double lat1, double lon1, double bearing, double distance, out double lat2, out double lon2)
        {
            double alpha1 = Rad(bearing), sinAlpha1 = Math.Sin(alpha1), cosAlpha1 = Math.Cos(alpha1);
            double tanU1 = (1 - F) * Math.Tan(Rad(lat1)), cosU1 = 1 / Math.Sqrt(1 + tanU1 * tanU1), sinU1 = tanU1 * cosU1;
            double sigma1 = Math.Atan2(tanU1, cosAlpha1);
            double sinAlpha = cosU1 * sinAlpha1, cos2Alpha = 1 - sinAlpha * sinAlpha;
            double uSq = cos2Alpha * (A * A - B * B) / (B * B);
            double bigA = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double bigB = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double sigma = distance / (B * bigA), sinSigma = 0, cosSigma = 0, cos2SigmaM = 0;
            for (int i = 0; i < 200; i++)
            {
                cos2SigmaM = Math.Cos(2 * sigma1 + sigma);
                sinSigma = Math.Sin(sigma); cosSigma = Math.Cos(sigma);
                double deltaSigma = bigB * sinSigma * (cos2SigmaM + bigB / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)
                    - bigB / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
                double previous = sigma;
                sigma = distance / (B * bigA) + deltaSigma;
                if (Math.Abs(sigma - previous) < 1e-12) break;
            }
            cos2SigmaM = Math.Cos(2 * sigma1 + sigma); sinSigma = Math.Sin(sigma); cosSigma = Math.Cos(sigma);
            double x = sinU1 * sinSigma - cosU1 * cosSigma * cosAlpha1;
            lat2 = Deg(Math.Atan2(sinU1 * cosSigma + cosU1 * sinSigma * cosAlpha1, (1 - F) * Math.Sqrt(sinAlpha * sinAlpha + x * x)));
            double lambda = Math.Atan2(sinSigma * sinAlpha1, cosU1 * cosSigma - sinU1 * sinSigma * cosAlpha1);
            double C = F / 16 * cos2Alpha * (4 + F * (4 - 3 * cos2Alpha));
            double L = lambda - (1 - C) * F * sinAlpha * (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            lon2 = Normalize(lon1 + Deg(L));
        }
    }
}
