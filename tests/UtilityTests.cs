/*
 * Exercises shared library code in-process, without the running site: binary, JSON and protobuf
 * round trips, the Web API compression handler, the Unity container factory, persistence filters,
 * the CORS initializer, a per-request lifetime manager and user-agent device detection. Several
 * tests touch process-wide state, including the factory's single container, GlobalConfiguration,
 * HttpContext.Current and RecordingCorsInitializer's static fields, and the assembly attribute
 * turns off parallel runs so they do not overlap.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using CaldeLor.Core.Mapping.DTO.Model;
using CaldeLor.Core.Mapping.Utility.DataService;
using CaldeLor.Core.Persistence;
using CaldeLor.Core.Utility.DependencyInjection;
using CaldeLor.Core.Utility.Serialization;
using CaldeLor.Core.Utility.Web;
using Microsoft.Practices.Unity;
using Thinktecture.IdentityModel.Http.Cors.Mvc;
using Thinktecture.IdentityModel.Http.Cors.WebApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALVOVEL.Tests
{
    /// <summary>
    /// Records the two configurations it is handed, so the CORS test can compare them with what the
    /// initializer installed.
    /// </summary>
    public class RecordingCorsInitializer : ICorsInitializer
    {
        /// <summary>
        /// Static, so the values outlive the call and hold whatever the last Initialize passed.
        /// </summary>
        public static MvcCorsConfiguration Mvc;
        public static WebApiCorsConfiguration WebApi;

        public void Initialize(MvcCorsConfiguration mvcConfiguration, WebApiCorsConfiguration webApiConfiguration)
        {
            Mvc = mvcConfiguration;
            WebApi = webApiConfiguration;
        }
    }

    public class FailingHandler : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Fails through a faulted task rather than a thrown exception, as a failed network
            // send would.
            return Task.FromException<HttpResponseMessage>(new HttpRequestException("unreachable"));
        }
    }

    public class EchoController : ApiController
    {
        /// <summary>
        /// Returns the posted DTO unchanged, so a round trip through formatter and compression must
        /// reproduce the request bytes.
        /// </summary>
        public DotDTO Post(DotDTO dot)
        {
            return dot;
        }
    }

    /// <summary>
    /// Run apart from the other tests (test.sh): once a request context has existed in a domain, Mono's
    /// web configuration no longer reads the test assembly's settings.
    /// </summary>
    public class UtilityTests
    {
        [Fact]
        public void BinaryAndJsonRoundTrips()
        {
            var point = new PointDTO { Latitude = 1.5, Longitude = -2 };
            // Equal compares a new deserialized instance, so it relies on PointDTO's own equality;
            // null passes through both binary helpers as null.
            Assert.Equal(point, BinaryArrayHelper.Deserialize<PointDTO>(BinaryArrayHelper.Serialize(point)));
            Assert.Null(BinaryArrayHelper.Serialize<PointDTO>(null));
            Assert.Null(BinaryArrayHelper.Deserialize<PointDTO>(null));

            string json = JsonHelper.Serialize(point);
            Assert.Contains("\"Latitude\":1.5", json);
            Assert.Equal(point, JsonHelper.Deserialize<PointDTO>(json));
        }

        /// <summary>
        /// "gzip" picks GZipStream and any other value picks DeflateStream; the using blocks
        /// dispose all three streams.
        /// </summary>
        private static byte[] Decompress(byte[] body, string encoding)
        {
            using (var input = new MemoryStream(body))
            using (Stream decompressor = encoding == "gzip" ? (Stream)new GZipStream(input, CompressionMode.Decompress) : new DeflateStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                decompressor.CopyTo(output);
                return output.ToArray();
            }
        }

        [Fact]
        public void WebApiPipelineSpeaksProtobufAndCompresses()
        {
            new MapModelSerializationApplicationInitializer().Initialize();
            var configuration = new HttpConfiguration();
            configuration.Routes.MapHttpRoute("api", "api/{controller}");
            // Inserted at index 0 so the protobuf formatter comes first in the formatter list.
            configuration.Formatters.Insert(0, new ProtobufMediaTypeFormatter());
            configuration.MessageHandlers.Add(new EncodingDelegateHandler());
            var dot = MappingTests.Dot(12, 34);
            dot.Density = 3;
            byte[] protobuf = ProtobufHelper.Serialize(dot);

            // HttpServer serves as the client's handler, so each request runs through the whole
            // Web API pipeline in memory, with no socket.
            using (var client = new HttpClient(new HttpServer(configuration)))
            {
                foreach (var encoding in new[] { "gzip", "deflate" })
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, "http://localhost/api/echo") { Content = new ByteArrayContent(protobuf) };
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-protobuf");
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-protobuf"));
                    request.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue(encoding));
                    var response = client.SendAsync(request).Result;

                    Assert.Equal("application/x-protobuf", response.Content.Headers.ContentType.MediaType);
                    // Exactly one Content-Encoding value, the one the request accepted.
                    Assert.Equal(encoding, response.Content.Headers.ContentEncoding.Single());
                    byte[] body = Decompress(response.Content.ReadAsByteArrayAsync().Result, encoding);
                    // Once decompressed, the body equals the request bytes, and the Density of 3
                    // set above survives.
                    Assert.Equal(protobuf, body);
                    Assert.Equal(3, ProtobufHelper.Deserialize<DotDTO>(body).Density);
                }
            }

            // A failing inner handler or body fails with its own exception.
            var failing = new HttpMessageInvoker(new EncodingDelegateHandler { InnerHandler = new FailingHandler() });
            // Result wraps the failure in AggregateException; its inner exception must be the
            // HttpRequestException from the inner handler itself.
            var error = Assert.Throws<AggregateException>(() => failing.SendAsync(new HttpRequestMessage(), CancellationToken.None).Result);
            Assert.IsType<HttpRequestException>(error.InnerException);
            // A GZipStream over four bytes that are not gzip data, so reading it fails while
            // CompressedContent copies it; that failure must reach the caller as
            // HttpRequestException.
            var corrupt = new StreamContent(new GZipStream(new MemoryStream(new byte[] { 1, 2, 3, 4 }), CompressionMode.Decompress));
            error = Assert.Throws<AggregateException>(() => new CompressedContent(corrupt, new[] { "gzip" }).CopyToAsync(new MemoryStream()).Wait());
            Assert.IsType<HttpRequestException>(error.InnerException);
        }

        [Fact]
        public void SharedContainerIsReadFromTheUnitySection()
        {
            var container = DependencyInjectionContainerFactory.GetContainer();
            // Repeated calls return the same container instance.
            Assert.Same(container, DependencyInjectionContainerFactory.GetContainer());
            Assert.IsType<BrowserBO>(container.Resolve<IBrowserBO>());
        }

        [Fact]
        public void PersistenceFiltersBeginAndEndAUnitOfWork()
        {
            // Registered on the shared container before the filters run; the unit of work is then
            // checked through this same instance.
            var repository = TestRepository.Repository;
            DependencyInjectionContainerFactory.GetContainer().RegisterInstance<IRepository>(repository);

            new HandleMvcPersistenceAttribute().OnActionExecuting(new System.Web.Mvc.ActionExecutingContext());
            repository.Save(new Widget { Name = "mvc" });
            new HandleMvcPersistenceAttribute().OnResultExecuted(new System.Web.Mvc.ResultExecutedContext());
            // Once the result has executed the unit of work is over, and querying outside one
            // throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => repository.Query<Widget>());

            // An action that throws executes no result.
            new HandleMvcPersistenceAttribute().OnActionExecuting(new System.Web.Mvc.ActionExecutingContext());
            // When the action threw, no result executes, so OnActionExecuted alone must end the
            // unit of work.
            new HandleMvcPersistenceAttribute().OnActionExecuted(new System.Web.Mvc.ActionExecutedContext { Exception = new InvalidOperationException() });
            Assert.Throws<InvalidOperationException>(() => repository.Query<Widget>());

            new HandleWebApiPersistenceAttribute().OnActionExecuting(new HttpActionContext());
            // The widget saved in the MVC unit of work is visible in the Web API one, so the
            // earlier save persisted.
            Assert.Contains(repository.Query<Widget>().ToList(), w => w.Name == "mvc");
            new HandleWebApiPersistenceAttribute().OnActionExecuted(new HttpActionExecutedContext());
            Assert.Throws<InvalidOperationException>(() => repository.Query<Widget>());
        }

        [Fact]
        public void CorsInitializerHandsBothConfigurationsToEveryRegisteredInitializer()
        {
            new CorsApplicationInitializer().Initialize();
            Assert.Same(MvcCorsConfiguration.Configuration, RecordingCorsInitializer.Mvc);
            // The Web API side is installed as a CorsMessageHandler on GlobalConfiguration
            // carrying the configuration the recorder received.
            Assert.Contains(GlobalConfiguration.Configuration.MessageHandlers.OfType<CorsMessageHandler>(), h => h.Configuration == RecordingCorsInitializer.WebApi);
        }

        [Fact]
        public void PerRequestLifetimeKeepsOneInstancePerRequest()
        {
            var container = new UnityContainer();
            container.RegisterType<IBrowserBO, BrowserBO>(new PerRequestLifetimeManager());
            try
            {
                // HttpContext.Current is set by hand to stand for a request; within one context
                // Resolve returns the same instance.
                HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
                var first = container.Resolve<IBrowserBO>();
                Assert.Same(first, container.Resolve<IBrowserBO>());
                HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
                // A new context gets a new instance, and with no context each Resolve creates a
                // fresh one.
                Assert.NotSame(first, container.Resolve<IBrowserBO>());
                HttpContext.Current = null;
                Assert.NotSame(container.Resolve<IBrowserBO>(), container.Resolve<IBrowserBO>());
            }
            finally
            {
                // Reset in finally so a failed assert leaves no request context behind in this
                // process.
                HttpContext.Current = null;
            }
        }

        [Theory]
        [InlineData("Mozilla/5.0 (iPad; CPU OS 12_0 like Mac OS X)", "tablet")]
        [InlineData("Mozilla/5.0 (Linux; Android 9; SM-T820)", "tablet")]
        [InlineData("Mozilla/5.0 (Linux; Android 9; Pixel 3) Mobile Safari", "phone")]
        [InlineData("Mozilla/5.0 (Windows NT 10.0; Win64; x64)", "desktop")]
        public void BrowserTellsDevicesApart(string userAgent, string device)
        {
            var browser = new BrowserBO { UserAgent = userAgent };
            // Tablet is tested first, then phone, then desktop; the first true flag names the
            // device.
            Assert.Equal(device, browser.IsTabletDevice ? "tablet" : browser.IsMobileDevice ? "phone" : browser.IsDesktopDevice ? "desktop" : "none");
            // An empty user agent throws ArgumentException and leaves the earlier value in place.
            Assert.Throws<ArgumentException>(() => browser.UserAgent = "");
            Assert.Equal(userAgent, browser.UserAgent);
        }
    }
}
