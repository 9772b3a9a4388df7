/*
 * Answers rectangle queries over a flat list of spatial items using Parallel LINQ, so each search
 * scans all items across worker threads. Index validates every item's bounds and then replaces the
 * list. Search keeps items whose bounds overlap the query. For a box whose minimum longitude
 * exceeds its maximum, it tests the two halves on either side of the 180th meridian and unites the
 * matches. Clone copies the indexer by cloning each item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CaldeLor.Core.Mapping.DTO.Model;

namespace CaldeLor.Core.Mapping.Utility.Spatial
{
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Linq is a Microsoft library.")]
    public sealed class ParallelLinqSpatialIndexer: ISpatialIndexer, ICloneable
    {

        /// <summary>
        /// Read by the parallel queries in Search; only Index and the constructors change it.
        /// </summary>
        private readonly List<ISpatialItem> spatialItems;
        
        public ParallelLinqSpatialIndexer()
        {
            this.spatialItems = new List<ISpatialItem>();
        }

        private ParallelLinqSpatialIndexer(ParallelLinqSpatialIndexer spatialIndexer)
        {
            this.spatialItems = new List<ISpatialItem>();
            foreach (ISpatialItem spatialItem in spatialIndexer.spatialItems)
            {
                this.spatialItems.Add(spatialItem.Clone() as ISpatialItem);
            }
        }

        /// <summary>
        /// Validation runs over all items before the list is cleared, so a throw from Validate
        /// leaves the old items in place; items are stored as given, not cloned.
        /// </summary>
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
            
            // A minimum longitude at most the maximum means the box does not cross the
            // antimeridian, so one overlap test is enough.
            if (bounds.MinPoint.Longitude <= bounds.MaxPoint.Longitude)
            {
                // AsParallel without AsOrdered means the returned list's order need not follow the
                // indexed order and may vary between calls.
                return this.spatialItems
                        .AsParallel()
                        .Where(delegate(ISpatialItem spatialItem)
                               {
                                   // Overlap on closed intervals on both axes; touching edges
                                   // match, e.g. item longitude 5..10 against query 10..20.
                                   return
                                           spatialItem.Bounds.MaxPoint.Latitude >= bounds.MinPoint.Latitude &&
                                           spatialItem.Bounds.MinPoint.Latitude <= bounds.MaxPoint.Latitude &&
                                           spatialItem.Bounds.MaxPoint.Longitude >= bounds.MinPoint.Longitude &&
                                           spatialItem.Bounds.MinPoint.Longitude <= bounds.MaxPoint.Longitude;
                               })
                        .ToList();    
            }
            else
            {

                // Each half is a clone of the query with one longitude edge moved to the meridian:
                // MinPoint.Longitude..180 and -180..MaxPoint.Longitude.
                BoundsDTO leftBounds = bounds.Clone() as BoundsDTO;
                leftBounds.MaxPoint.Longitude = 180d;
                BoundsDTO rightBounds = bounds.Clone() as BoundsDTO;
                rightBounds.MinPoint.Longitude = -180d;

                // The parallel Union drops items found by both halves, such as one spanning the
                // whole longitude range, using the items' default equality.
                return this.spatialItems
                        .AsParallel()
                        .Where(delegate(ISpatialItem spatialItem)
                               {
                                   return
                                           spatialItem.Bounds.MaxPoint.Latitude >= leftBounds.MinPoint.Latitude &&
                                           spatialItem.Bounds.MinPoint.Latitude <= leftBounds.MaxPoint.Latitude &&
                                           spatialItem.Bounds.MaxPoint.Longitude >= leftBounds.MinPoint.Longitude &&
                                           spatialItem.Bounds.MinPoint.Longitude <= leftBounds.MaxPoint.Longitude;
                               })
                        .Union(
                         this.spatialItems
                        .AsParallel()
                        .Where(delegate(ISpatialItem spatialItem)
                               {
                                   return
                                           spatialItem.Bounds.MaxPoint.Latitude >= rightBounds.MinPoint.Latitude &&
                                           spatialItem.Bounds.MinPoint.Latitude <= rightBounds.MaxPoint.Latitude &&
                                           spatialItem.Bounds.MaxPoint.Longitude >= rightBounds.MinPoint.Longitude &&
                                           spatialItem.Bounds.MinPoint.Longitude <= rightBounds.MaxPoint.Longitude;
                               }))
                        .ToList();                
            }
        }

        public object Clone()
        {
            return new ParallelLinqSpatialIndexer(this);
        }

    }

}
