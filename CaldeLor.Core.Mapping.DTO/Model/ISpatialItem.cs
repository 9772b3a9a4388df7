/*
 * Anything that can be spatially indexed: cloneable, validatable, and exposing its bounding box.
 */
using System;

namespace CaldeLor.Core.Mapping.DTO.Model {
    public interface ISpatialItem : ICloneable, IValidate {
        BoundsDTO Bounds { get; }
    }
}
