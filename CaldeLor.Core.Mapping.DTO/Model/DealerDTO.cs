/*
 * Dealer with an id, display name, bounding box, outlets and string attributes. Validate first
 * checks the attributes, id, name and outlet collection. Then the deep form validates the bounds
 * and each outlet, while the shallow form only checks that the bounds and every outlet entry are
 * non-null. The copy constructor validates shallowly before cloning the bounds and each outlet, so
 * those Clone calls are not made on a null, and it rebuilds the attribute dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public class DealerDTO : ISpatialItem, ICloneable, IValidate
    {
        #region Constructors
        public DealerDTO()
        {
            // A new dealer has DealerId -1 and an empty DisplayName, so it fails Validate, and
            // Clone throws, until both are set.
            DealerId = -1;
            DisplayName = string.Empty;
            Outlets = new List<OutletDTO>();
            Attributes = new Dictionary<string, string>();
            // Bounds is stored apart from the outlets; adding outlets does not change it.
            Bounds = new BoundsDTO();
        }

        protected DealerDTO(DealerDTO dealer)
        {
            if (dealer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dealer");
            }
            Validate(dealer, false);

            DealerId = dealer.DealerId;
            DisplayName = dealer.DisplayName;
            // The copies are cast with as, so a Clone result of another type would leave that
            // property null on the copy.
            Bounds = dealer.Bounds.Clone() as BoundsDTO;
            Outlets = new List<OutletDTO>();
            foreach (var outlet in dealer.Outlets)
            {
                Outlets.Add(outlet.Clone() as OutletDTO);
            }
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in dealer.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        [DataMember]
        public Dictionary<string, string> Attributes
        {
            get;
            private set;
        }

        [DataMember]
        public BoundsDTO Bounds { get; set; }

        [DataMember]
        public int DealerId { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public ICollection<OutletDTO> Outlets { get; private set; }
        #endregion

        #region Methods
        public static void Validate(DealerDTO dealer)
        {
            Validate(dealer, true);
        }

        public static void Validate(DealerDTO dealer, bool deepValidate)
        {
            if (dealer == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dealer");
            }

            if (dealer.Attributes == null)
            {
                throw new ArgumentException("Attributes cannot be null", "dealer");
            }

            if (dealer.DealerId < 1)
            {
                throw new ArgumentException("DealerId cannot be less than 1", "dealer");
            }

            // IsNullOrEmpty rejects "" but not whitespace, so a name of " " passes.
            if (String.IsNullOrEmpty(dealer.DisplayName))
            {
                throw new ArgumentException("DisplayName cannot be null or empty", "dealer");
            }

            if (dealer.Outlets == null)
            {
                throw new ArgumentException("Outlets cannot be null", "dealer");
            }

            if (deepValidate)
            {
                // Deep mode reaches BoundsDTO.Validate, which in turn runs PointDTO.Validate on
                // both corners and checks latitude order.
                BoundsDTO.Validate(dealer.Bounds);
                foreach (var outlet in dealer.Outlets)
                {
                    OutletDTO.Validate(outlet, true);
                }
            }
            else
            {
                if (dealer.Bounds == null)
                {
                    throw new ArgumentException("Bounds cannot be null", "dealer");
                }

                // Any stops at the first null entry, and an empty outlet list passes.
                if (dealer.Outlets.Any(outlet => outlet == null))
                {
                    throw new ArgumentException("Outlet cannot not be null", "dealer");
                }
            }
        }

        public object Clone()
        {
            return new DealerDTO(this);
        }

        public void Validate()
        {
            Validate(this);
        }

        public void Validate(bool deepValidate)
        {
            Validate(this, deepValidate);
        }
        #endregion
    }
}
