/*
 * Answers rectangle queries over a flat list of spatial items with plain loops. Index validates
 * every item's bounds and then replaces the list. Search tests each item for overlap with the
 * query, treating a box whose minimum longitude exceeds its maximum as crossing the 180th meridian
 * and testing both of its halves. Clone builds a copy whose list holds a clone of each item.
 */
using System;
using System.Collections.Generic;

using CaldeLor.Core.Mapping.DTO.Model;

namespace CaldeLor.Core.Mapping.Utility.Spatial
{
    public sealed class ManualSpatialIndexer: ISpatialIndexer, ICloneable
    {

        private readonly List<ISpatialItem> spatialItems;
        
        public ManualSpatialIndexer()
        {
            this.spatialItems = new List<ISpatialItem>();
        }

        /// <summary>
        /// Used by Clone: the new list stores each item's own Clone result rather than the original
        /// reference.
        /// </summary>
        private ManualSpatialIndexer(ManualSpatialIndexer spatialIndexer)
        {
            this.spatialItems = new List<ISpatialItem>();
            foreach (ISpatialItem spatialItem in spatialIndexer.spatialItems)
            {
                this.spatialItems.Add(spatialItem.Clone() as ISpatialItem);
            }

        }
        
        public void Index(ICollection<ISpatialItem> items)
        {
            if (items == null)
            {
                throw new ArgumentException("Parameter cannot be null", "items");
            }
            foreach (ISpatialItem spatialItem in items)
            {
                BoundsDTO.Validate(spatialItem.Bounds);
            }
            // Clearing happens only after every item has passed validation; items are kept as
            // given, not cloned.
            this.spatialItems.Clear();
            this.spatialItems.AddRange(items);
        }

        public ICollection<ISpatialItem> Search(BoundsDTO bounds)
        {
            if (bounds == null)
            {
                throw new ArgumentException("Parameter cannot be null", "bounds");
            }
            
            BoundsDTO.Validate(bounds);
            
            // Matches are collected in list order; an empty index or no overlap returns an empty
            // list, never null.
            ICollection<ISpatialItem> searchResult = new List<ISpatialItem>();
            if (bounds.MinPoint.Longitude <= bounds.MaxPoint.Longitude)
            {
                foreach (ISpatialItem spatialItem in this.spatialItems)
                {
                    // Closed-interval overlap on both axes, so touching edges match.
                    if (spatialItem.Bounds.MaxPoint.Latitude >= bounds.MinPoint.Latitude &&
                        spatialItem.Bounds.MinPoint.Latitude <= bounds.MaxPoint.Latitude &&
                        spatialItem.Bounds.MaxPoint.Longitude >= bounds.MinPoint.Longitude &&
                        spatialItem.Bounds.MinPoint.Longitude <= bounds.MaxPoint.Longitude)
                    {
                        searchResult.Add(spatialItem);
                    }
                }
            
            }
            else
            {
                // Crossing case: the left half runs from MinPoint.Longitude to 180 and the right
                // half from -180 to MaxPoint.Longitude, so 170 to -170 becomes 170..180 and
                // -180..-170.
                BoundsDTO leftBounds = bounds.Clone() as BoundsDTO;
                leftBounds.MaxPoint.Longitude = 180d;
                BoundsDTO rightBounds = bounds.Clone() as BoundsDTO;
                rightBounds.MinPoint.Longitude = -180d;
                
                foreach (ISpatialItem spatialItem in this.spatialItems)
                {
                    // The || joins both half tests in one check, so an item overlapping both
                    // halves is still added only once.
                    if ((spatialItem.Bounds.MaxPoint.Latitude >= leftBounds.MinPoint.Latitude &&
                        spatialItem.Bounds.MinPoint.Latitude <= leftBounds.MaxPoint.Latitude &&
                        spatialItem.Bounds.MaxPoint.Longitude >= leftBounds.MinPoint.Longitude &&
                        spatialItem.Bounds.MinPoint.Longitude <= leftBounds.MaxPoint.Longitude) ||
                        (spatialItem.Bounds.MaxPoint.Latitude >= rightBounds.MinPoint.Latitude &&
                        spatialItem.Bounds.MinPoint.Latitude <= rightBounds.MaxPoint.Latitude &&
                        spatialItem.Bounds.MaxPoint.Longitude >= rightBounds.MinPoint.Longitude &&
                        spatialItem.Bounds.MinPoint.Longitude <= rightBounds.MaxPoint.Longitude))
                    {
                        searchResult.Add(spatialItem);
                    }
                }
            }
            return searchResult;
        }
        
        public object Clone()
        {
            return new ManualSpatialIndexer(this);
        }

    }

}
