/*
 * Describes one geographic shape as a spatial item: an identifier, display name, numeric data
 * value, bounding box, geometry kept as an encoded string, and free-form attributes. Validation
 * requires non-null Attributes and EncodedGeometry, a non-empty DisplayName and a GeometryId of at
 * least 1. Deep validation also validates Bounds through BoundsDTO.Validate, while shallow
 * validation only checks that it is present. Clone uses the protected copy constructor, which
 * shallow-validates, clones Bounds and copies the remaining values and attribute pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model {
    [Serializable]
    [DataContract]
    public class GeographyDTO : ISpatialItem {
        /// <summary>
        /// These defaults do not pass Validate: GeometryId -1 and an empty DisplayName are both
        /// rejected, so callers must set them before validating or cloning.
        /// </summary>
        public GeographyDTO() {
            GeometryId = -1;
            DisplayName = string.Empty;
            DataValue = 0;
            Bounds = new BoundsDTO();
            EncodedGeometry = string.Empty;
            Attributes = new Dictionary<string, string>();
        }

        protected GeographyDTO(GeographyDTO geography) {
            if (geography == null) {
                throw new ArgumentException("Parameter cannot be null", "geography");
            }

            // Shallow validation ensures Bounds and Attributes are non-null before they are cloned
            // and enumerated below.
            Validate(geography, false);

            GeometryId = geography.GeometryId;
            DisplayName = geography.DisplayName;
            DataValue = geography.DataValue;
            Bounds = geography.Bounds.Clone() as BoundsDTO;
            EncodedGeometry = geography.EncodedGeometry;

            Attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in geography.Attributes) {
                Attributes.Add(pair.Key, pair.Value);
            }
        }

        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public BoundsDTO Bounds { get; set; }

        [DataMember]
        public double DataValue { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string EncodedGeometry { get; set; }

        [DataMember]
        public int GeometryId { get; set; }

        public static void Validate(GeographyDTO geography) {
            Validate(geography, true);
        }

        public static void Validate(GeographyDTO geography, bool deepValidate) {
            if (geography == null) {
                throw new ArgumentException("Parameter cannot be null", "geography");
            }

            if (geography.Attributes == null) {
                throw new ArgumentException("Attributes cannot be null", "geography");
            }

            if (string.IsNullOrEmpty(geography.DisplayName)) {
                throw new ArgumentException("DisplayName cannot be null or empty", "geography");
            }

            // EncodedGeometry may be empty, since only null is rejected, unlike DisplayName.
            if (geography.EncodedGeometry == null) {
                throw new ArgumentException("EncodedGeometry cannot be null", "geography");
            }

            // Identifiers start at 1; the constructor's default of -1, and 0, both fail here.
            if (geography.GeometryId < 1) {
                throw new ArgumentException("GeometryId cannot be less than 1", "geography");
            }

            if (deepValidate) {
                BoundsDTO.Validate(geography.Bounds, true);
            } else {
                if (geography.Bounds == null) {
                    throw new ArgumentException("Bounds cannot be null", "geography");
                }
            }
        }

        #region ICloneable implementation

        public object Clone() {
            return new GeographyDTO(this);
        }

        #endregion

        #region IValidate implementation

        public void Validate() {
            Validate(this);
        }

        public void Validate(bool deepValidate) {
            Validate(this, deepValidate);
        }

        #endregion
    }
}
