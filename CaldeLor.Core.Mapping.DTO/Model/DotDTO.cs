/*
 * Point marker with a density, a location, a bounding box and string attributes. Validate checks
 * the attributes and a density of at least 1, then either validates the bounds and location deeply
 * through BoundsDTO and PointDTO or only checks that they are non-null. The copy constructor
 * validates shallowly, then clones the location and bounds and rebuilds the attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public class DotDTO : ISpatialItem, ICloneable, IValidate
    {
        #region Constructors
        public DotDTO()
        {
            // Density starts at 1, the smallest value Validate accepts, so a new dot passes the
            // density check without further setup.
            Density = 1;
            Location = new PointDTO();
            Attributes = new Dictionary<string, string>();
            // Bounds and Location are separate objects; changing Location does not move Bounds, so
            // keeping them consistent is left to whoever sets them.
            Bounds = new BoundsDTO();
        }

        protected DotDTO(DotDTO dot)
        {
            if (dot == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dot");
            }
            Validate(dot, false);

            Density = dot.Density;
            Location = dot.Location.Clone() as PointDTO;
            Bounds = dot.Bounds.Clone() as BoundsDTO;
            Attributes = new Dictionary<string, string>();
            foreach (var kvp in dot.Attributes)
            {
                Attributes.Add(kvp.Key, kvp.Value);
            }
        }
        #endregion

        #region Properties
        [DataMember]
        public Dictionary<string, string> Attributes { get; private set; }

        [DataMember]
        public BoundsDTO Bounds { get; set; }

        [DataMember]
        public int Density { get; set; }

        [DataMember]
        public PointDTO Location { get; set; }
        #endregion

        #region Methods
        public static void Validate(DotDTO dot)
        {
            Validate(dot, true);
        }

        public static void Validate(DotDTO dot, bool deepValidate)
        {
            if (dot == null)
            {
                throw new ArgumentException("Parameter cannot be null", "dot");
            }

            if (dot.Attributes == null)
            {
                throw new ArgumentException("Attributes cannot be null", "dot");
            }

            if (dot.Density < 1)
            {
                throw new ArgumentException("Density cannot be less than 1", "dot");
            }

            if (deepValidate)
            {
                // Only the deep form checks the bounds' latitude order and each point through
                // PointDTO.Validate; the shallow form checks for null only.
                BoundsDTO.Validate(dot.Bounds);
                PointDTO.Validate(dot.Location);
            }
            else
            {
                if (dot.Bounds == null)
                {
                    throw new ArgumentException("Bounds cannot be null", "dot");
                }

                if (dot.Location == null)
                {
                    throw new ArgumentException("Location cannot be null", "dot");
                }
            }
        }

        public object Clone()
        {
            return new DotDTO(this);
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
