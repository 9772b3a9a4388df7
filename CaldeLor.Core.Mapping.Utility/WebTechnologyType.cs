/*
 * Lists client technology kinds; values start at 1, so 0 names none.
 */
namespace CaldeLor.Core.Mapping.Utility
{
    using ProtoBuf;

    using CaldeLor.Core.Mapping.DTO.Model;

    public enum WebTechnologyType
    {
        Ajax = 1, 
        Silverlight = 2,
        Chinese = 3
    }

}
