/*
 * Describes an outlet by identifier, geographic location and string attributes. Validate requires
 * an OutletId of at least 1 and non-null Attributes. Deep validation checks Location through
 * PointDTO.Validate, which enforces latitude and longitude ranges, while shallow validation only
 * checks that Location is present. Clone uses the protected copy constructor, which
 * shallow-validates, clones Location and copies the attribute pairs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model {
    [Serializable]
    [DataContract]
    public class OutletDTO : ICloneable, IValidate {
        /// <summary>
        /// The default OutletId of -1 fails Validate, so an identifier of 1 or more must be
        /// assigned before validating or cloning.
        /// </summary>
        public OutletDTO() {
            OutletId = -1;
            Location = new PointDTO();
            Attributes = new Dictionary<string, string>();
        }

        protected OutletDTO(OutletDTO outlet) {
            if (outlet == null) {
                throw new ArgumentException("Parameter cannot be null", "outlet");
            }

            Validate(outlet, false);

            OutletId = outlet.OutletId;
            // Location is cloned through PointDTO's copy constructor, which runs full range
            // validation, so a shallow-validated outlet with an out-of-range point still throws
            // here.
            Location = outlet.Location.Clone() as PointDTO;

            Attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in outlet.Attributes) {
                Attributes.Add(pair.Key, pair.Value);
            }
        }

        [DataMember]
        public int OutletId { get; set; }

        [DataMember]
        public PointDTO Location { get; set; }

        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        public static void Validate(OutletDTO outlet) {
            Validate(outlet, true);
        }

        public static void Validate(OutletDTO outlet, bool deepValidate) {
            if (outlet == null) {
                throw new ArgumentException("Parameter cannot be null", "outlet");
            }

            if (outlet.OutletId < 1) {
                throw new ArgumentException("OutletId must not be less than 1", "outlet");
            }

            if (outlet.Attributes == null) {
                throw new ArgumentException("Attributes cannot be null", "outlet");
            }

            if (deepValidate) {
                PointDTO.Validate(outlet.Location);
            } else {
                if (outlet.Location == null) {
                    throw new ArgumentException("Location cannot be null", "outlet");
                }
            }
        }

        #region ICloneable implementation

        public object Clone() {
            return new OutletDTO(this);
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
