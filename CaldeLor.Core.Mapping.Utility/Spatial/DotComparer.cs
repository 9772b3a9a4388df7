namespace CaldeLor.Core.Mapping.Utility.Spatial
{
    using System;
    using System.Collections.Generic;
    using CaldeLor.Core.Mapping.DTO.Model;

    /// <summary>
    /// This class encapsulates a comparison algorithm to determine if DotDTO X is logically less than or greater than DotDTO Y
    /// or if they are equal, based on their Location's Longitude then Latitude.
    /// </summary>
    public class DotComparer : IComparer<DotDTO>
    {
        /// <summary>
        /// This method encapsulates the comparison algorithm to determine if DotDTO X is logically less than or greater than DotDTO Y
        /// or if they are equal, based on their Location's Longitude then Latitude.
        /// </summary>
        /// <param name="x">DotDTO x.</param>
        /// <param name="y">DotDTO y.</param>
        /// <returns>1 if DotDTO X is greater, 0 if the items are equal, or -1 if DotDTO Y is greater.</returns>
        public int Compare(DotDTO x, DotDTO y)
        {
            // A null dot, or one without a Location, sorts before any dot that has one. Two such
            // dots compare equal by falling through to 0.
            if (x == null || x.Location == null)
            {
                if (y != null && y.Location != null)
                {
                    return -1;
                }
            }
            else
            {                
                if (y == null || y.Location == null)
                {
                    return 1;
                }

                // The ordering is by longitude first and then by latitude.
                if (x.Location.Longitude > y.Location.Longitude)
                {
                    return 1;
                }

                // Equals is used rather than == so that two NaN longitudes count as equal and fall
                // through to the latitude check.
                if (x.Location.Longitude.Equals(y.Location.Longitude))
                {
                    if (x.Location.Latitude > y.Location.Latitude)
                    {
                        return 1;
                    }

                    if (x.Location.Latitude < y.Location.Latitude)
                    {
                        return -1;
                    }
                }
                else
                {
                    // The longitudes differ and x is not greater, so x sorts first. A NaN
                    // longitude also lands here.
                    return -1;
                }
            }

            return 0;
        }
    }
}
