namespace CaldeLor.Core.Utility.Web
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// The compressed content class.
    /// </summary>
    public class CompressedContent : HttpContent
    {
        /// <summary>
        /// The original content.
        /// </summary>
        private readonly HttpContent originalContent;

        /// <summary>
        /// The encoding type.
        /// </summary>
        private readonly string encodingType;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedContent" /> class.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="encodingTypes">The encoding types.</param>
        /// <exception cref="System.ArgumentNullException">content</exception>
        /// <exception cref="System.ArgumentException">encodingTypes</exception>
        public CompressedContent(HttpContent content, ICollection<string> encodingTypes)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            if (encodingTypes == null || encodingTypes.Count == 0)
            {
                throw new ArgumentException("The parameter cannot be null or empty", "encodingTypes");
            }

            this.originalContent = content;

            ////copy the headers from the original content
            foreach (KeyValuePair<string, IEnumerable<string>> header in this.originalContent.Headers)
            {
                // Headers are copied so the compressed body keeps the original content type and
                // other content headers.
                this.Headers.Add(header.Key, header.Value);
            }

            ////add a Content-Encoding header for a supported encoding type that was in the original request
            string tempEncodingType;
            // The first supported encoding wins, in the order the collection gives. For "br,
            // deflate, gzip", deflate is chosen.
            foreach (var encodingType in encodingTypes)
            {
                tempEncodingType = encodingType.ToUpperInvariant();
                if (tempEncodingType.Equals("GZIP") || tempEncodingType.Equals("DEFLATE"))
                {
                    this.encodingType = tempEncodingType;

                    // The header keeps the client's spelling, while the field holds the upper-case
                    // form that the switch matches.
                    this.Headers.ContentEncoding.Add(encodingType);

                    break;
                }
            }
        }

        /// <summary>
        /// When implemented in a derived class, computes the length of the stream of the HTTP content.
        /// </summary>
        /// <param name="length">The computed length of the stream.</param>
        /// <returns>
        /// true if the length is a valid and non-negative number; otherwise, false .
        /// </returns>
        protected override bool TryComputeLength(out long length)
        {
            // The compressed size is unknown until it is written, so no Content-Length is offered
            // and the body is streamed.
            length = -1;
            return false;
        }

        /// <summary>
        /// Serializes the HTTP content to a stream as an asynchronous operation.
        /// </summary>
        /// <param name="stream">The destination stream.</param>
        /// <param name="context">Transport context.</param>
        /// <returns>
        /// A task that represents the asynchronous operation.
        /// </returns>
        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            Stream compressedStream;
            // If no supported encoding was found, the field is null and the body is copied through
            // uncompressed. The Content-Encoding header is not added in that case.
            switch (this.encodingType)
            {
                case "GZIP":
                    // The last argument leaves the transport stream open, so disposing the
                    // compressor only flushes and finishes its output.
                    compressedStream = new GZipStream(stream, CompressionMode.Compress, true);
                    break;

                case "DEFLATE":
                    compressedStream = new DeflateStream(stream, CompressionMode.Compress, true);
                    break;

                default:
                    compressedStream = stream;
                    break;
            }

            return this.originalContent.CopyToAsync(compressedStream).ContinueWith(
                tsk =>
                {
                    // Disposing writes the compression trailer. The transport stream itself is
                    // never disposed here, because the caller owns it.
                    if (compressedStream != null && compressedStream != stream)
                    {
                        compressedStream.Dispose();
                    }

                    // A failed copy fails the serialization with its own exception.
                    tsk.GetAwaiter().GetResult();
                });
        }
    }
}
