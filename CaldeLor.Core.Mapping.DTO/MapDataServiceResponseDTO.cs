/*
 * Pairs a map result with an error message; ErrorMessage starts as a non-error message, while Map
 * stays null until set.
 */
using CaldeLor.Core.Mapping.DTO.Model;

namespace CaldeLor.Core.Mapping.DTO
{
    public class MapDataServiceResponseDTO
    {
        public MapDataServiceResponseDTO()
        {
            ErrorMessage = new MessageResponseDTO();
        }

        public MapDTO Map
        {
            get;
            set;
        }

        public MessageResponseDTO ErrorMessage
        { 
            get; 
            set; 
        }
    }
}
