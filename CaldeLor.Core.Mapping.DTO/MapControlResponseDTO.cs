/*
 * Data-contract response holding a JavaScript snippet and a status message; the constructor sets
 * an empty snippet and a non-error message, so neither starts null.
 */
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO
{
    [DataContract]
    public class MapControlResponseDTO
    {
        public MapControlResponseDTO()
        {
            JavaScriptSnippet = string.Empty;
            MessageResponse = new MessageResponseDTO();
        }

        [DataMember]
        public string JavaScriptSnippet { get; set; }

        [DataMember]
        public MessageResponseDTO MessageResponse { get; set; }
    }
}
