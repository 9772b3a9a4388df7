/*
 * Answers rectangle queries over a flat list of spatial items with LINQ. Index validates every
 * item's bounds and then replaces the whole list. Search validates the query and keeps each item
 * whose bounds overlap it; a query that crosses the 180th meridian is split into two boxes and the
 * matches are united. No tree or sort is built, so each search scans every item. Clone copies the
 * list by cloning each item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CaldeLor.Core.Mapping.DTO.Model;

namespace CaldeLor.Core.Mapping.Utility.Spatial
{
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Linq is a Microsoft library.")]
    public sealed class LinqSpatialIndexer: ISpatialIndexer, ICloneable
    {

        /// <summary>
        /// Holds the items from the last Index call in the order given; it starts empty, so Search
        /// before Index returns an empty list.
        /// </summary>
        private readonly List<ISpatialItem> spatialItems;
        
        public LinqSpatialIndexer()
        {
            this.spatialItems = new List<ISpatialItem>();
        }

        private LinqSpatialIndexer(LinqSpatialIndexer spatialIndexer)
        {
            this.spatialItems = new List<ISpatialItem>();
            foreach (ISpatialItem spatialItem in spatialIndexer.spatialItems)
            {
                this.spatialItems.Add(spatialItem.Clone() as ISpatialItem);
            }
        }

        /// <summary>
        /// All bounds are validated before the list is cleared, so if Validate throws, the previous
        /// contents stay in place; items are stored as given, not cloned, and the call replaces
        /// rather than appends.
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
            
            // A box whose MinPoint.Longitude is greater than its MaxPoint.Longitude, such as 170
            // to -170, crosses the antimeridian and takes the else branch.
            if (bounds.MinPoint.Longitude <= bounds.MaxPoint.Longitude)
            {
                return this.spatialItems
                        .Where(delegate(ISpatialItem spatialItem)
                               {
                                   // Overlap on closed intervals, so touching edges count: item
                                   // latitude 10..20 against query 20..30 passes because 20 >= 20
                                   // and 10 <= 30.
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

                // Splits the crossing box into a left half MinPoint.Longitude..180 and a right
                // half -180..MaxPoint.Longitude; 170 to -170 gives 170..180 and -180..-170.
                BoundsDTO leftBounds = bounds.Clone() as BoundsDTO;
                leftBounds.MaxPoint.Longitude = 180d;
                BoundsDTO rightBounds = bounds.Clone() as BoundsDTO;
                rightBounds.MinPoint.Longitude = -180d;

                // Union drops items matched by both halves, such as one spanning -180..180, using
                // the items' default equality; first-half matches come first.
                return this.spatialItems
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
            return new LinqSpatialIndexer(this);
        }

    }

}
