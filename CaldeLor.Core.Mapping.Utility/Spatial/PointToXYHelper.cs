/*
 * Converts latitude and longitude to pixel coordinates on a square Mercator world map that is 256
 * pixels wide at zoom 0 and doubles in width with each zoom level. Both conversions turn the angle
 * into metres on the projection, shift it so the top left corner is zero, and scale by a per-zoom
 * pixels-per-metre factor cached in a locked dictionary.
 */
namespace CaldeLor.Core.Mapping.Utility.Spatial
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/bb259689.aspx
    /// </summary>
    public static class PointToXYHelper
    {

        private const double DegreesInHalfCircle = 180.0d;

        /// <summary>
        /// C# constants may refer to ones declared below them; this is 2 * pi * EarthRadius metres.
        /// </summary>
        private const double EarthCircumference = EarthHalfCircumference * 2;

        private const double EarthHalfCircumference = EarthRadius * RadiansInHalfCircle;

        private const double EarthHalfRadius = EarthRadius * 0.5;

        private const double EarthRadius = 6378137;

        private const double EarthRadiusTimesRadiansPerDegreeRatio = EarthRadius * RadiansPerDegreeRatio;

        /// <summary>
        /// The latitude whose row is the map's top edge, making the map square.
        /// </summary>
        private const double MaxLatitude = 85.05112878;

        private const int PixelsPerTile = 256;

        private const double PixelsPerTileDividedByEarthCircumference = PixelsPerTile / EarthCircumference;

        private const double RadiansInHalfCircle = Math.PI;

        private const double RadiansPerDegreeRatio = RadiansInHalfCircle / DegreesInHalfCircle;

        /// <summary>
        /// Caches pixels per metre for each zoom level; every use holds its lock.
        /// </summary>
        private static readonly Dictionary<int, double> ArcInverses = new Dictionary<int, double>();
        
        public static int LatitudeToYForArc(double latitude, int zoomLevel)
        {
            if (latitude < -90 || latitude > 90)
            {
                throw new ArgumentException("Parameter must be between -90.0 and 90.0", "latitude");
            }
            double arc = ArcInverse(zoomLevel);
            // The projection ends at +/-MaxLatitude (the top and bottom rows); nearer the poles the
            // log would grow to infinity.
            double sinLatitude = Math.Sin(Math.Max(-MaxLatitude, Math.Min(MaxLatitude, latitude)) * RadiansPerDegreeRatio);
            // Mercator northing in metres: zero at the equator and positive to the north.
            double y = EarthHalfRadius * Math.Log((1 + sinLatitude) / (1 - sinLatitude));
            // Subtracting from half the circumference puts the top edge at 0, with y growing
            // southward; at zoom 0, latitude 0 gives EarthHalfCircumference * 256 /
            // EarthCircumference = 128, the middle row.
            return (int)Math.Round((EarthHalfCircumference - y) * arc, MidpointRounding.AwayFromZero);
        }
        
        public static int LongitudeToXForArc(double longitude, int zoomLevel)
        {
            if (longitude < -DegreesInHalfCircle || longitude > DegreesInHalfCircle)
            {
                throw new ArgumentException("Parameter must be between -180.0 and 180.0", "longitude");
            }
            double arc = ArcInverse(zoomLevel);
            double x = longitude * EarthRadiusTimesRadiansPerDegreeRatio;
            // Shifting by half the circumference moves -180 to pixel 0; at zoom 0, longitude 0
            // gives 128 and longitude 180 gives 256.
            return (int)Math.Round((EarthHalfCircumference + x) * arc, MidpointRounding.AwayFromZero);
            
        }

        private static double ArcInverse(int zoomLevel)
        {
            if (zoomLevel < 0)
            {
                throw new ArgumentException("Parameter cannot be less than 0", "zoomLevel");
            }
            lock (ArcInverses)
            {
                if (!ArcInverses.ContainsKey(zoomLevel))
                {
                    // Pixels per metre is 256 * 2^zoomLevel divided by the circumference; the
                    // check and the add both run inside the lock, so concurrent callers never add
                    // the same key twice.
                    double arcInverse = (1 << zoomLevel) * PixelsPerTileDividedByEarthCircumference;
                    ArcInverses.Add(zoomLevel, arcInverse);
                }
                return ArcInverses[zoomLevel];
            }
        }

    }

}
