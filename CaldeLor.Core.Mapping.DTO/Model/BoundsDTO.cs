/*
 * Represents a latitude/longitude box by its minimum and maximum corner points, with validation,
 * in-place growth to cover a point, copying and value equality. Validate has a shallow form that
 * only checks that the corners exist and a deep form that hands each corner to PointDTO.Validate;
 * both then require the minimum latitude not to exceed the maximum. Clone goes through the
 * protected copy constructor, which validates shallowly first, so the corner Clone calls are not
 * made on a null.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public class BoundsDTO : ICloneable, IValidate
    {
        #region Constructors
        public BoundsDTO()
        {
            MinPoint = new PointDTO();
            MaxPoint = new PointDTO();
        }

        protected BoundsDTO(BoundsDTO bounds)
        {
            if (bounds == null)
            {
                throw new ArgumentException("Parameter cannot be null", "bounds");
            }
            Validate(bounds, false);

            MinPoint = bounds.MinPoint.Clone() as PointDTO;
            MaxPoint = bounds.MaxPoint.Clone() as PointDTO;
        }
        #endregion

        #region Properties
        [DataMember]
        public PointDTO MinPoint { get; set; }

        [DataMember]
        public PointDTO MaxPoint { get; set; }
        #endregion

        #region Methods
        public static void Validate(BoundsDTO bounds)
        {
            Validate(bounds, true);
        }

        public static void Validate(BoundsDTO bounds, bool deepValidate)
        {
            if (bounds == null)
            {
                throw new ArgumentException("Parameter cannot be null", "bounds");
            }

            if (deepValidate)
            {
                PointDTO.Validate(bounds.MinPoint);
                PointDTO.Validate(bounds.MaxPoint);
            }
            else
            {
                if (bounds.MinPoint == null)
                {
                    throw new ArgumentException("Minimum point cannot be null", "bounds");
                }
                if (bounds.MaxPoint == null)
                {
                    throw new ArgumentException("Maximum point cannot be null", "bounds");
                }
            }

            // Only latitude is ordered and longitude is not compared, so a box whose minimum
            // longitude exceeds its maximum passes; RingDTO produces such a box across the date
            // line.
            if (bounds.MinPoint.Latitude > bounds.MaxPoint.Latitude)
            {
                throw new ArgumentException("Minimum point latitude must not be greater than the Maximum point latitude", "bounds");
            }
        }

        /// <summary>
        /// Each edge moves outward independently and the corners change in place; for Min (10, 20),
        /// Max (12, 22) and point (9, 25), Min latitude becomes 9 and Max longitude becomes 25, and
        /// the rest stay.
        /// </summary>
        public void ExpandToInclude(PointDTO point)
        {
            if (point == null)
            {
                throw new ArgumentException("Parameter cannot be null", "point");
            }

            if (MinPoint.Latitude > point.Latitude)
            {
                MinPoint.Latitude = point.Latitude;
            }

            if (MinPoint.Longitude > point.Longitude)
            {
                MinPoint.Longitude = point.Longitude;
            }

            if (MaxPoint.Latitude < point.Latitude)
            {
                MaxPoint.Latitude = point.Latitude;
            }

            if (MaxPoint.Longitude < point.Longitude)
            {
                MaxPoint.Longitude = point.Longitude;
            }
        }

        public object Clone()
        {
            return new BoundsDTO(this);
        }

        public void Validate()
        {
            Validate(this);
        }

        public void Validate(bool deepValidate)
        {
            Validate(this, deepValidate);
        }

        /// <summary>
        /// The first hash is multiplied by 397 before the XOR, so swapping the corners usually
        /// changes the result; a null corner counts as 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (MinPoint != null ? MinPoint.GetHashCode() : 0) * 397 ^ (MaxPoint != null ? MaxPoint.GetHashCode() : 0);
        }

        public override bool Equals(object obj)
        {
            var boundsObj = obj as BoundsDTO;
            // Equality applies PointDTO.Equals to each corner in turn, so two boxes are equal when
            // both corners match.
            return boundsObj != null && MinPoint.Equals(boundsObj.MinPoint) && MaxPoint.Equals(boundsObj.MaxPoint);
        }
        #endregion
    }
}
