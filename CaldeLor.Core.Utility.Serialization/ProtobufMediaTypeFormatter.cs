/*
 * Plugs protobuf into an HTTP formatter pipeline for the "application/x-protobuf" media type,
 * reading and writing bodies through the shared model from ProtobufHelper. Both directions run
 * synchronously and hand back an already finished task holding the result or the exception.
 */
namespace CaldeLor.Core.Utility.Serialization
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Formatting;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.DocumentationRules",
        "SA1650:ElementDocumentationMustBeSpelledCorrectly",
        Justification = "Protobuf is the name of an included 3rd Party library.")]
    public class ProtobufMediaTypeFormatter : MediaTypeFormatter
    {
        public ProtobufMediaTypeFormatter()
        {
            // Requests and responses with this content type can select this formatter.
            this.SupportedMediaTypes.Add(new MediaTypeHeaderValue("application/x-protobuf"));
        }

        public override bool CanReadType(Type type)
        {
            // Only types already added to the shared model qualify, and each call scans the
            // model's type list.
            return ProtobufHelper.IsRegistered(type);
        }

        public override bool CanWriteType(Type type)
        {
            return ProtobufHelper.IsRegistered(type);
        }

        public override Task<object> ReadFromStreamAsync(Type type, Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
            var result = new TaskCompletionSource<object>();

            try
            {
                // Passing null as the existing value makes the model build a new instance of type.
                result.SetResult(ProtobufHelper.RuntimeTypeModel.Deserialize(readStream, null, type));
            }
            catch (Exception e)
            {
                // The exception is stored in the task rather than thrown, so callers see it when
                // awaiting.
                result.SetException(e);
            }

            return result.Task;
        }

        public override Task WriteToStreamAsync(Type type, object value, Stream writeStream, HttpContent content, TransportContext transportContext)
        {
            var result = new TaskCompletionSource<object>();

            try
            {
                ProtobufHelper.RuntimeTypeModel.Serialize(writeStream, value);
                // The task only signals completion; its null result carries no value.
                result.SetResult(null);
            }
            catch (Exception e)
            {
                result.SetException(e);
            }

            return result.Task;
        }
    }
}
