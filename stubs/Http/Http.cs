// Stands in for the maker's outside library (Autodesk.Http), which no registry serves.
using System.Net;
using Autodesk.Extensions.Json.Serialization;
using Autodesk.Http.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;

namespace Autodesk.Http
{
    /// <summary>
    /// A client of a REST service.
    /// </summary>
    public interface IRestClient : IDisposable
    {
    }

    /// <summary>
    /// Base of every request. Headers are sent as they are; Properties stay with the caller.
    /// </summary>
    public class RestRequest
    {
        [JsonIgnore]
        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        [JsonIgnore]
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }

    /// <summary>
    /// Base of every response: status and headers come from the HTTP response, the rest from its
    /// JSON body.
    /// </summary>
    public class RestResponse
    {
        [JsonIgnore]
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;

        [JsonIgnore]
        public bool IsSuccessStatusCode => (int)StatusCode >= 200 && (int)StatusCode <= 299;

        [JsonIgnore]
        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Where a client sends and how it signs in. Authorization is sent as the Authorization header.
    /// </summary>
    public class RestClientOptions
    {
        public Uri BaseAddress { get; set; }

        public string Authorization { get; set; }
    }

    /// <summary>
    /// One call as it passes through a pipeline.
    /// </summary>
    public interface IRestClientContext
    {
        RestRequestContext RequestContext { get; }

        RestResponseContext ResponseContext { get; }
    }

    public class RestRequestContext
    {
        public HttpRequestMessage HttpRequest { get; set; }
    }

    public class RestResponseContext
    {
        public HttpResponseMessage HttpResponse { get; set; }
    }

    public class RestClientContext : IRestClientContext
    {
        public RestClientContext(HttpRequestMessage request)
        {
            RequestContext.HttpRequest = request;
        }

        public RestRequestContext RequestContext { get; } = new RestRequestContext();

        public RestResponseContext ResponseContext { get; } = new RestResponseContext();

        /// <summary>
        /// The last step of the pipeline: sends the request.
        /// </summary>
        internal Func<HttpRequestMessage, CancellationToken, Task<HttpResponseMessage>> Transport { get; set; }
    }

    public static class RestClientServiceCollectionExtensions
    {
        /// <summary>
        /// Adds options and the default serialization settings and reflected client factory.
        /// </summary>
        public static IServiceCollection AddRestClient(this IServiceCollection services)
        {
            services.AddOptions();
            services.TryAddSingleton<IJsonSerializationSettingsProvider, JsonSerializationSettingsProvider>();
            services.TryAddSingleton<IReflectedRestClientFactory, ReflectedRestClientFactory>();
            return services;
        }
    }
}
