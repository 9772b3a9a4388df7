/*
 * Ring on the earth's surface, given by a centre point and inner and outer radii in miles or
 * kilometres. Its Bounds are not stored. Each read computes the box around the outer circle by
 * finding the points one outer radius from the centre due north, east, south and west with the
 * great-circle destination formula, then wraps a side that passes the date line. Validate checks
 * the radius ordering and the centre, and Clone copies the stored fields through the copy
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public class RingDTO : ShapeDTO
    {
        #region Fields
        private const double DegreesInHalfCircle = 180;
        /// <summary>
        /// Converts radians to degrees, 180 / pi or about 57.2958; it uses a constant declared
        /// below, which C# allows for constants.
        /// </summary>
        private const double DegreesPerRadianRatio = DegreesInHalfCircle / RadiansInHalfCircle;
        /// <summary>
        /// The radius chosen by IsMetric divides OuterRadius to give an angular distance in
        /// radians.
        /// </summary>
        private const double EarthRadiusKm = 6378.137;
        private const double EarthRadiusMiles = 3963.191;
        /// <summary>
        /// Bearings in radians, measured clockwise from north: 0 is north, pi/2 east, pi south and
        /// 3pi/2 west.
        /// </summary>
        private const double TopPointRadians = 0d; 
        private const double RightPointRadians = Math.PI * 0.5;
        private const double BottomPointRadians = Math.PI;
        private const double LeftPointRadians = Math.PI * 1.5;
        private const double RadiansInHalfCircle = Math.PI;
        private const double RadiansPerDegreeRatio = Math.PI / DegreesInHalfCircle;
        #endregion

        #region Constructors
        public RingDTO()
        {
            Attributes = new Dictionary<string, string>();
            InnerRadius = 0;
            IsMetric = false;
            Location = new PointDTO();
            OuterRadius = 0;
        }

        protected RingDTO(RingDTO ring)
        {
            if (ring == null)
            {
                throw new ArgumentException("Parameter cannot be null", "ring");
            }
            // Shallow validation is enough here because the constructor only clones Location, and
            // Bounds is derived rather than copied.
            Validate(ring, false);

            InnerRadius = ring.InnerRadius;
            IsMetric = ring.IsMetric;
            Location = ring.Location.Clone() as PointDTO;
            OuterRadius = ring.OuterRadius;
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in ring.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public override BoundsDTO Bounds
        {
            get
            {
                // Example: centre (0, 0), OuterRadius 69.17 and IsMetric false give an angular
                // distance of 69.17 / 3963.191, about 0.01745 rad or 1 degree, so the box runs
                // from -1 to 1 in both latitude and longitude.
                var bounds = new BoundsDTO
                {
                    MaxPoint =
                    {
                        Latitude = GetLatitudeForAngle(TopPointRadians) * DegreesPerRadianRatio,
                        Longitude = GetLongitudeForAngle(RightPointRadians) * DegreesPerRadianRatio
                    },
                    MinPoint =
                    {
                        Latitude = GetLatitudeForAngle(BottomPointRadians) * DegreesPerRadianRatio,
                        Longitude = GetLongitudeForAngle(LeftPointRadians) * DegreesPerRadianRatio
                    }
                };

                // A side past the date line is wrapped by a full circle, back into -180..180.
                if (bounds.MinPoint.Longitude < -DegreesInHalfCircle)
                {
                    bounds.MinPoint.Longitude += 2 * DegreesInHalfCircle;
                }
                else if (bounds.MaxPoint.Longitude > DegreesInHalfCircle)
                {
                    // Because of the else, only one side is wrapped; with centre longitude 179.5
                    // and a 1-degree radius, MaxPoint longitude 180.5 becomes -179.5, while
                    // MinPoint stays 178.5, leaving Min greater than Max.
                    bounds.MaxPoint.Longitude -= 2 * DegreesInHalfCircle;
                }

                return bounds;
            }
            // Assignments are discarded, and the box is recomputed from the centre and OuterRadius
            // on every get, so InnerRadius has no effect on it.
            set {}
        }

        [DataMember]
        public double InnerRadius { get; set; }

        [DataMember]
        public bool IsMetric { get; set; } // If false, assumes imperial (miles)

        [DataMember]
        public PointDTO Location { get; set; }

        [DataMember]
        public double OuterRadius { get; set; }
        #endregion

        #region Methods
        public static void Validate(RingDTO ring)
        {
            Validate(ring, true);
        }

        public static void Validate(RingDTO ring, bool deepValidate)
        {
            if (ring == null)
            {
                throw new ArgumentException("Parameter cannot be null", "ring");
            }

            if (ring.Attributes == null)
            {
                throw new ArgumentException("Attributes cannot be null", "ring");
            }

            if (ring.Location == null)
            {
                throw new ArgumentException("Location cannot be null", "ring");
            }

            // OuterRadius must be positive, and InnerRadius may range from 0 up to OuterRadius
            // inclusive, so inner 5 with outer 5 passes but inner 6 with outer 5 throws.
            if (ring.OuterRadius <= 0)
            {
                throw new ArgumentException("OuterRadius cannot be less than or equal to 0", "ring");
            }

            if (ring.InnerRadius < 0 || ring.InnerRadius > ring.OuterRadius)
            {
                throw new ArgumentException("InnerRadius cannot be less than 0 or greater than OuterRadius", "ring");
            }

            if (deepValidate)
            {
                PointDTO.Validate(ring.Location);
            }
            else
            {
                if (ring.Bounds == null)
                {
                    throw new ArgumentException("Bounds cannot be null", "ring");
                }

                if (ring.Location == null)
                {
                    throw new ArgumentException("Location cannot be null", "ring");
                }
            }
        }

        public override object Clone()
        {
            return new RingDTO(this);
        }

        public override void Validate()
        {
            Validate(this);
        }

        public override void Validate(bool deepValidate)
        {
            Validate(this, deepValidate);
        }

        /// <summary>
        /// Latitude, in radians, of the point reached by travelling OuterRadius from the centre
        /// along the given bearing: asin(sin lat1 cos d + cos lat1 sin d cos bearing), where d is
        /// OuterRadius over the earth radius.
        /// </summary>
        private double GetLatitudeForAngle(double angleInRadians)
        {
            var cosAngleInRadians = Math.Cos(angleInRadians);
            var latitude = Location.Latitude * RadiansPerDegreeRatio;
            var sinLat = Math.Sin(latitude);
            var cosLat = Math.Cos(latitude);
            var radius = IsMetric ? EarthRadiusKm : EarthRadiusMiles;
            var angDist = OuterRadius/radius;
            var sinAngDist = Math.Sin(angDist);
            var cosAngDist = Math.Cos(angDist);

            return Math.Asin(sinLat*cosAngDist + cosLat*sinAngDist*cosAngleInRadians);
        }

        /// <summary>
        /// Longitude, in radians, of the same destination: the centre longitude plus atan2(sin
        /// bearing sin d cos lat1, cos d - sin lat1 sin lat2), with lat2 from GetLatitudeForAngle;
        /// the result is not normalised here, and the Bounds getter handles the date line.
        /// </summary>
        private double GetLongitudeForAngle(double angleInRadians)
        {
            var sinAngleInRadians = Math.Sin(angleInRadians);
            var boundsLat = GetLatitudeForAngle(angleInRadians);
            var sinBoundsLat = Math.Sin(boundsLat);
            var lat = Location.Latitude * RadiansPerDegreeRatio;
            var sinLat = Math.Sin(lat);
            var cosLat = Math.Cos(lat);
            var lon = Location.Longitude * RadiansPerDegreeRatio;
            var radius = IsMetric ? EarthRadiusKm : EarthRadiusMiles;
            var angDist = OuterRadius/radius;
            var sinAngDist = Math.Sin(angDist);
            var cosAngDist = Math.Cos(angDist);

            // For bearing pi/2 at the equator, lat2 is 0, so this reduces to lon + atan2(sin d,
            // cos d), which is lon + d.
            return lon + Math.Atan2(sinAngleInRadians * sinAngDist * cosLat, cosAngDist - sinLat * sinBoundsLat);
        }
        #endregion
    }
}
