using System.Diagnostics.CodeAnalysis;

namespace CaldeLor.Core.Utility.Web
{
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The encoding delegate handler class to handle compression or decompression.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "The encoding type gzip is a valid word.")]
    public class EncodingDelegateHandler : DelegatingHandler
    {
        /// <summary>
        /// Sends the asynchronous query to the inner handler to process as an asynchronous operation.
        /// </summary>
        /// <param name="request">The HTTP request message to send to the inner handler.</param>
        /// <param name="cancellationToken">A cancellation token to cancel operation.</param>
        /// <returns>
        /// Returns the HTTP response message as an asynchronous operation.
        /// </returns>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return base
                .SendAsync(request, cancellationToken)
                .ContinueWith<HttpResponseMessage>(
                responseToCompleteTask =>
                {
                    // A failed inner task rethrows here, so the caller sees its own exception.
                    HttpResponseMessage response = responseToCompleteTask.GetAwaiter().GetResult();
                    // Compression is applied only when there is a body and the request listed at
                    // least one Accept-Encoding value. CompressedContent decides whether any of
                    // those values is supported.
                    if (response.Content != null && response.RequestMessage.Headers.AcceptEncoding != null && response.RequestMessage.Headers.AcceptEncoding.Count > 0)
                    {
                        var encodingTypes = response.RequestMessage.Headers.AcceptEncoding.Select(type => type.Value).ToList();
                        response.Content = new CompressedContent(response.Content, encodingTypes);
                    }

                    return response;
                }, TaskContinuationOptions.NotOnCanceled);
        }
    }
}
