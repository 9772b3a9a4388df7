namespace CaldeLor.Core.Mapping.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaldeLor.Core.Mapping.DTO.Model;

    /// <summary>
    /// A utility class to perform calculations involving bounds objects.
    /// </summary>
    public static class BoundsCalculator
    {
        /// <summary>
        /// Calculates the Bounds of a collection of Bounds.
        /// </summary>
        /// <param name="boundsCollection">A collection of Bounds</param>
        /// <returns>Bounds object</returns>
        public static BoundsDTO CalculateBounds(ICollection<BoundsDTO> boundsCollection)
        {
            if (boundsCollection == null)
            {
                throw new ArgumentException("Parameter cannot be null", "boundsCollection");
            }

            // A copy of the first element is the starting box, so the caller's boxes are never
            // widened. An empty collection yields a new default BoundsDTO.
            BoundsDTO cumulativeBounds = boundsCollection.Count > 0 ? boundsCollection.ElementAt(0)?.Clone() as BoundsDTO : new BoundsDTO();
            foreach (BoundsDTO bounds in boundsCollection)
            {
                // Each box is validated before its corners are read, including the first, which is
                // compared against itself and so changes nothing.
                BoundsDTO.Validate(bounds);

                // The four checks are independent per axis, so the result can take its max
                // latitude from one box and its max longitude from another.
                if (cumulativeBounds.MaxPoint.Latitude < bounds.MaxPoint.Latitude)
                {
                    cumulativeBounds.MaxPoint.Latitude = bounds.MaxPoint.Latitude;
                }

                if (cumulativeBounds.MaxPoint.Longitude < bounds.MaxPoint.Longitude)
                {
                    cumulativeBounds.MaxPoint.Longitude = bounds.MaxPoint.Longitude;
                }

                if (cumulativeBounds.MinPoint.Latitude > bounds.MinPoint.Latitude)
                {
                    cumulativeBounds.MinPoint.Latitude = bounds.MinPoint.Latitude;
                }

                if (cumulativeBounds.MinPoint.Longitude > bounds.MinPoint.Longitude)
                {
                    cumulativeBounds.MinPoint.Longitude = bounds.MinPoint.Longitude;
                }
            }

            return cumulativeBounds;
        }

        /// <summary>
        /// Calculates the Bounds of a collection of Points.
        /// </summary>
        /// <param name="points">A collection of Points</param>
        /// <returns>Bounds object</returns>
        public static BoundsDTO CalculateBounds(ICollection<PointDTO> points)
        {
            if (points == null)
            {
                throw new ArgumentException("Parameter cannot be null", "points");
            }

            BoundsDTO bounds = new BoundsDTO();

            // Seeding all four corners from the first point keeps an initial default corner from
            // becoming part of the box. An empty collection returns the default BoundsDTO
            // unchanged.
            if (points.Count > 0)
            {
                bounds.MaxPoint.Longitude = points.ElementAt(0).Longitude;
                bounds.MaxPoint.Latitude = points.ElementAt(0).Latitude;
                bounds.MinPoint.Longitude = points.ElementAt(0).Longitude;
                bounds.MinPoint.Latitude = points.ElementAt(0).Latitude;
            }

            foreach (PointDTO point in points)
            {
                bounds.ExpandToInclude(point);
            }

            return bounds;
        }
    }
}
