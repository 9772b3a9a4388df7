/*
 * Holds a latitude and longitude in degrees, checked to lie within -90 to 90 and -180 to 180
 * inclusive. Validation has a single level, so Validate(bool) ignores its flag, and the copy
 * constructor behind Clone always applies the range check. Equality and hashing compare both
 * coordinates by value.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model {
    [Serializable]
    [DataContract]
    public class PointDTO : ICloneable, IValidate {
        public PointDTO() {
            Latitude = 0;
            Longitude = 0;
        }

        protected PointDTO(PointDTO point) {
            if (point == null) {
                throw new ArgumentException("Parameter cannot be null", "point");
            }

            Validate(point);

            Latitude = point.Latitude;
            Longitude = point.Longitude;
        }

        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }

        public static void Validate(PointDTO point) {
            if (point == null) {
                throw new ArgumentException("Parameter cannot be null", "point");
            }

            // Bounds are inclusive: 90 and -180 pass, while 90.5 fails. A NaN coordinate fails
            // neither comparison and so passes.
            if (point.Latitude > 90 || point.Latitude < -90) {
                throw new ArgumentException("Latitude must be between -90.0 and 90.0", "point");
            }

            if (point.Longitude > 180 || point.Longitude < -180) {
                throw new ArgumentException("Longitude must be between -180.0 and 180.0", "point");
            }
        }

        #region ICloneable implementation

        public object Clone() {
            return new PointDTO(this);
        }

        #endregion

        #region IValidate implementation

        public void Validate() {
            Validate(this);
        }

        public void Validate(bool deepValidate) {
            Validate(this);
        }

        #endregion

        public override int GetHashCode() {
            unchecked {
                // Multiplying by 397 before the XOR keeps swapped coordinates apart, so (1, 2) and
                // (2, 1) usually hash differently; unchecked lets the product wrap on overflow.
                return (Latitude.GetHashCode() * 397) ^ Longitude.GetHashCode();
            }
        }

        public override bool Equals(object obj) {
            var other = obj as PointDTO;
            return other != null && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }
    }
}
