/*
 * Represents a map layer of geographies, with string attributes, a spatial indexer and a flag for
 * whether data intervals are used. Validate requires Geographies and SpatialIndexer to be set; the
 * deep form then runs GeographyDTO.Validate on each geography, and the shallow form only rejects
 * null entries. Clone goes through the protected copy constructor, which shallow-validates the
 * source, clones the indexer and each geography, and copies the attribute pairs into a new
 * dictionary. SpatialIndexer has no DataMember attribute, so the data contract leaves it out and
 * it must be set on a received layer before Validate or Clone succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model {
    [Serializable]
    [DataContract]
    public class GeographyLayerDTO : LayerDTO {
        /// <summary>
        /// SpatialIndexer starts null, so a new layer fails validation until one is assigned.
        /// </summary>
        public GeographyLayerDTO() {
            Attributes = new Dictionary<string, string>();
            Geographies = new List<GeographyDTO>();
            SpatialIndexer = null;
            UseDataIntervals = false;
        }

        protected GeographyLayerDTO(GeographyLayerDTO geographyLayer) {
            if (geographyLayer == null) {
                throw new ArgumentException("Parameter cannot be null", "geographyLayer");
            }

            // Shallow validation guarantees that the indexer and every geography are non-null
            // before their Clone methods are called.
            Validate(geographyLayer, false);

            SpatialIndexer = geographyLayer.SpatialIndexer.Clone() as ISpatialIndexer;
            UseDataIntervals = geographyLayer.UseDataIntervals;

            Geographies = new List<GeographyDTO>();
            foreach (GeographyDTO geography in geographyLayer.Geographies) {
                Geographies.Add(geography.Clone() as GeographyDTO);
            }

            Attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in geographyLayer.Attributes) {
                Attributes.Add(pair.Key, pair.Value);
            }
        }

        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public ICollection<GeographyDTO> Geographies { get; private set; }

        public ISpatialIndexer SpatialIndexer { get; set; }

        [DataMember]
        public bool UseDataIntervals { get; set; }

        public static void Validate(GeographyLayerDTO geographyLayer) {
            Validate(geographyLayer, true);
        }

        public static void Validate(GeographyLayerDTO geographyLayer, bool deepValidate) {
            if (geographyLayer == null) {
                throw new ArgumentException("Parameter cannot be null", "geographyLayer");
            }

            if (geographyLayer.Geographies == null) {
                throw new ArgumentException("Geographies cannot be null", "geographyLayer");
            }

            if (geographyLayer.SpatialIndexer == null) {
                throw new ArgumentException("SpatialIndexer cannot be null", "geographyLayer");
            }

            // Deep validation still fails on a null geography, since GeographyDTO.Validate rejects
            // null.
            if (deepValidate) {
                foreach (GeographyDTO geography in geographyLayer.Geographies) {
                    GeographyDTO.Validate(geography, true);
                }
            } else {
                if (geographyLayer.Geographies.Any(geography => geography == null)) {
                    throw new ArgumentException("Geography cannot not be null", "geographyLayer");
                }
            }
        }

        #region ICloneable implementation

        public override object Clone() {
            return new GeographyLayerDTO(this);
        }

        #endregion

        #region IValidate implementation

        public override void Validate() {
            Validate(this);
        }

        public override void Validate(bool deepValidate) {
            Validate(this, deepValidate);
        }

        #endregion
    }
}
