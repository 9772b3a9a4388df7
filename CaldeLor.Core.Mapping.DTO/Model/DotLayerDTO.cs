/*
 * Represents a map layer made of dots, with string attributes, a randomization flag and a spatial
 * indexer. Static Validate checks that Dots and SpatialIndexer are set; the deep form then
 * validates every dot through DotDTO.Validate, while the shallow form only rejects null dots.
 * Clone runs the protected copy constructor, which shallow-validates the source and then clones
 * each dot and the indexer, so the copy holds its own dot list and attribute dictionary.
 * SpatialIndexer carries no DataMember attribute and is left out of the data contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model {
    [Serializable]
    [DataContract]
    public class DotLayerDTO : LayerDTO {
        /// <summary>
        /// SpatialIndexer starts null, so a new layer fails Validate and Clone until an indexer is
        /// assigned.
        /// </summary>
        public DotLayerDTO() {
            Attributes = new Dictionary<string, string>();
            Dots = new List<DotDTO>();
            IsRandomized = false;
            SpatialIndexer = null;
        }

        protected DotLayerDTO(DotLayerDTO dotLayer) {
            if (dotLayer == null) {
                throw new ArgumentException("Parameter cannot be null", "dotLayer");
            }

            // Shallow validation first guarantees that Dots and SpatialIndexer are non-null and no
            // dot is null, so the Clone calls below can dereference them.
            Validate(dotLayer, false);

            IsRandomized = dotLayer.IsRandomized;
            SpatialIndexer = dotLayer.SpatialIndexer.Clone() as ISpatialIndexer;

            Dots = new List<DotDTO>();
            foreach (DotDTO dot in dotLayer.Dots) {
                Dots.Add(dot.Clone() as DotDTO);
            }

            Attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in dotLayer.Attributes) {
                Attributes.Add(pair.Key, pair.Value);
            }
        }

        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public ICollection<DotDTO> Dots { get; private set; }

        [DataMember]
        public bool IsRandomized { get; set; }

        public ISpatialIndexer SpatialIndexer { get; set; }

        public static void Validate(DotLayerDTO dotLayer) {
            Validate(dotLayer, true);
        }

        /// <summary>
        /// With deepValidate true each dot's own rules are checked; with false only null entries
        /// are rejected, which avoids a validation call per dot.
        /// </summary>
        public static void Validate(DotLayerDTO dotLayer, bool deepValidate) {
            if (dotLayer == null) {
                throw new ArgumentException("Parameter cannot be null", "dotLayer");
            }

            if (dotLayer.Dots == null) {
                throw new ArgumentException("Dots cannot be null", "dotLayer");
            }

            if (dotLayer.SpatialIndexer == null) {
                throw new ArgumentException("SpatialIndexer cannot be null", "dotLayer");
            }

            if (deepValidate) {
                foreach (DotDTO dot in dotLayer.Dots) {
                    DotDTO.Validate(dot, true);
                }
            } else {
                if (dotLayer.Dots.Any(dot => dot == null)) {
                    throw new ArgumentException("Dot cannot not be null", "dotLayer");
                }
            }
        }

        #region ICloneable implementation

        public override object Clone() {
            return new DotLayerDTO(this);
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
