/*
 * Holds a whole map: named layers, data intervals, bounds, string attributes, a dot ratio, a
 * maximum dot count and an expiration time. Validate requires DataIntervals and Layers to be set
 * and DotRatio and MaxDots to be at least 1. Deep validation then validates every data interval
 * and calls each layer's own Validate(true), while shallow validation only rejects null intervals
 * or layers. Layers are held as the abstract LayerDTO, so the deep check and cloning dispatch to
 * each subclass's overrides. Clone runs the protected copy constructor, which shallow-validates
 * and then clones bounds, layers and intervals and copies attribute pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model {
    [Serializable]
    [DataContract]
    public class MapDTO : ICloneable, IValidate {
        public MapDTO() {
            Attributes = new Dictionary<string, string>();
            Bounds = new BoundsDTO();
            Layers = new Dictionary<string, LayerDTO>();
            DataIntervals = new List<DataIntervalDTO>();
            // Both defaults, 1 here and 100 for MaxDots, satisfy the minimum of 1 checked by
            // Validate.
            DotRatio = 1;
            // Expiration is stored in UTC and defaults to ten years after construction.
            Expiration = DateTime.UtcNow.AddYears(10);
            MaxDots = 100;
        }

        protected MapDTO(MapDTO map) {
            if (map == null) {
                throw new ArgumentException("Parameter cannot be null", "map");
            }

            // Shallow validation ensures Layers and DataIntervals hold no nulls before each
            // element is cloned below; Bounds is not checked, hence the null test on the next
            // line.
            Validate(map, false);

            Bounds = map.Bounds == null ? null : map.Bounds.Clone() as BoundsDTO;
            DotRatio = map.DotRatio;
            Expiration = map.Expiration;
            MaxDots = map.MaxDots;

            Layers = new Dictionary<string, LayerDTO>();
            // Keys are kept and each layer is cloned through its virtual Clone, so a DotLayerDTO
            // value stays a DotLayerDTO in the copy.
            foreach (KeyValuePair<string, LayerDTO> pair in map.Layers) {
                Layers.Add(pair.Key, pair.Value.Clone() as LayerDTO);
            }

            DataIntervals = new List<DataIntervalDTO>();
            foreach (DataIntervalDTO dataInterval in map.DataIntervals) {
                DataIntervals.Add(dataInterval.Clone() as DataIntervalDTO);
            }

            Attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in map.Attributes) {
                Attributes.Add(pair.Key, pair.Value);
            }
        }

        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public BoundsDTO Bounds { get; set; }

        [DataMember]
        public ICollection<DataIntervalDTO> DataIntervals { get; private set; }

        [DataMember]
        public int DotRatio { get; set; }

        [DataMember]
        public DateTime Expiration { get; set; }

        [DataMember]
        public Dictionary<string, LayerDTO> Layers { get; private set; }

        [DataMember]
        public int MaxDots { get; set; }

        public static void Validate(MapDTO map) {
            Validate(map, true);
        }

        public static void Validate(MapDTO map, bool deepValidate) {
            if (map == null) {
                throw new ArgumentException("Parameter cannot be null", "map");
            }

            if (map.DataIntervals == null) {
                throw new ArgumentException("DataIntervals cannot be null", "map");
            }

            if (map.DotRatio < 1) {
                throw new ArgumentException("DotRatio cannot be less than 1", "map");
            }

            if (map.Layers == null) {
                throw new ArgumentException("Layers cannot be null", "map");
            }

            if (map.MaxDots < 1) {
                throw new ArgumentException("MaxDots cannot be less than 1", "map");
            }

            if (deepValidate) {
                foreach (DataIntervalDTO dataInterval in map.DataIntervals) {
                    DataIntervalDTO.Validate(dataInterval);
                }

                // Layer entries are checked for null explicitly because pair.Value.Validate would
                // otherwise throw NullReferenceException instead of ArgumentException.
                foreach (KeyValuePair<string, LayerDTO> pair in map.Layers) {
                    if (pair.Value == null) {
                        throw new ArgumentException("Layer cannot not be null", "map");
                    }
                    pair.Value.Validate(true);
                }
            } else {
                if (map.DataIntervals.Any(dataInterval => dataInterval == null)) {
                    throw new ArgumentException("DataInterval cannot not be null", "map");
                }

                if (map.Layers.Any(pair => pair.Value == null)) {
                    throw new ArgumentException("Layer cannot not be null", "map");
                }
            }
        }

        #region ICloneable implementation

        public object Clone() {
            return new MapDTO(this);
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
