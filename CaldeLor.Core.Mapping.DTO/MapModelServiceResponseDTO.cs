/*
 * Data-contract response for a map model request, returning the map, its bounds and a cache key;
 * ErrorMessage starts as a non-error message, and the other members are null until assigned.
 */
using System.Runtime.Serialization;
using CaldeLor.Core.Mapping.DTO.Model;

namespace CaldeLor.Core.Mapping.DTO
{
    [DataContract]
    public class MapModelServiceResponseDTO
    {
        public MapModelServiceResponseDTO()
        {
            ErrorMessage = new MessageResponseDTO();
        }

        [DataMember]
        public string CacheKey { get; set; }

        [DataMember]
        public BoundsDTO Bounds { get; set; }

        [DataMember]
        public MapDTO Map
        {
            get;
            set;
        }

        [DataMember]
        public MessageResponseDTO ErrorMessage
        {
            get;
            set;
        }
    }
}
