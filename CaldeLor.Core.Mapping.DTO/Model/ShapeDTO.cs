/*
 * Abstract base for shapes; each subclass supplies Bounds, Clone and both Validate overloads, so
 * layers can handle any shape alike.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public abstract class ShapeDTO : ISpatialItem, ICloneable, IValidate
    {
        public abstract BoundsDTO Bounds { get; set; }

        public abstract object Clone();
        public abstract void Validate();
        public abstract void Validate(bool deepValidate);
    }
}
