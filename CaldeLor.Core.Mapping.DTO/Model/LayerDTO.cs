/*
 * Abstract base for map layers; each subclass supplies its own Clone and both Validate overloads.
 */
using System;
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO.Model
{
    [Serializable]
    [DataContract]
    public abstract class LayerDTO : ICloneable, IValidate
    {
        public abstract object Clone();
        public abstract void Validate();
        public abstract void Validate(bool deepValidate);
    }
}
