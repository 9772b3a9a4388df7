/*
 * Status message sent with responses: an error flag and text, which default to a non-error with
 * empty text.
 */
using System.Runtime.Serialization;

namespace CaldeLor.Core.Mapping.DTO
{
    [DataContract]
    public class MessageResponseDTO
    {
        public MessageResponseDTO()
        {
            Message = string.Empty;
            IsError = false;
        }

        [DataMember]
        public bool IsError { get; set; }

        [DataMember]
        public string Message { get; set; } 
    }
}
