/*
 * Contract for a cloneable spatial index that is loaded with items and then queried by bounding
 * box.
 */
using System;
using System.Collections.Generic;

namespace CaldeLor.Core.Mapping.DTO.Model {
    public interface ISpatialIndexer : ICloneable {
        void Index(ICollection<ISpatialItem> items);
        ICollection<ISpatialItem> Search(BoundsDTO bounds);
    }
}
