/*
 * Layer of dealers with string attributes and a spatial indexer. Validate requires the dealer
 * collection and the indexer. The deep form validates every dealer deeply, down through each
 * dealer's bounds and outlets, and the shallow form only rejects null entries. Clone validates
 * shallowly, then clones the indexer and each dealer and copies the attributes into a new
 * dictionary; the indexer is left out of the data contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public class DealerLayerDTO : LayerDTO
    {
        #region Constructors
        public DealerLayerDTO()
        {
            Attributes = new Dictionary<string, string>();
            Dealers = new List<DealerDTO>();
            // With the indexer null, a new layer fails Validate and Clone throws until
            // SpatialIndexer is set.
            SpatialIndexer = null;
        }

        protected DealerLayerDTO(DealerLayerDTO dealerLayer)
        {
            if (dealerLayer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dealerLayer");
            }
            Validate(dealerLayer, false);

            SpatialIndexer = dealerLayer.SpatialIndexer.Clone() as ISpatialIndexer;
            Dealers = new List<DealerDTO>();
            foreach (var dealer in dealerLayer.Dealers)
            {
                // DealerDTO's copy constructor validates each dealer shallowly, so a dealer with
                // an id below 1 or an empty name makes the whole clone throw.
                Dealers.Add(dealer.Clone() as DealerDTO);
            }
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in dealerLayer.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public ICollection<DealerDTO> Dealers { get; private set; }

        public ISpatialIndexer SpatialIndexer { get; set; }
        #endregion

        #region Methods
        public static void Validate(DealerLayerDTO dealerLayer)
        {
            Validate(dealerLayer, true);
        }

        public static void Validate(DealerLayerDTO dealerLayer, bool deepValidate)
        {
            if (dealerLayer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dealerLayer");
            }

            if (dealerLayer.Dealers == null)
            {
                throw new ArgumentException("Dealers cannot be null", "dealerLayer");
            }

            if (dealerLayer.SpatialIndexer == null)
            {
                throw new ArgumentException("SpatialIndexer cannot be null", "dealerLayer");
            }

            if (deepValidate)
            {
                foreach (var dealer in dealerLayer.Dealers)
                {
                    // A null dealer reaches DealerDTO.Validate and is reported there as a null
                    // parameter named dealer.
                    DealerDTO.Validate(dealer, true);
                }
            }
            else
            {
                if (dealerLayer.Dealers.Any(dealer => dealer == null))
                {
                    throw new ArgumentException("Dealer cannot not be null", "dealerLayer");
                }
            }
        }

        public override object Clone()
        {
            return new DealerLayerDTO(this);
        }

        public override void Validate()
        {
            Validate(this);
        }

        public override void Validate(bool deepValidate)
        {
            Validate(this, deepValidate);
        }
        #endregion
    }
}
