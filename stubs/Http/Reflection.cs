// Stands in for the maker's outside library (Autodesk.Http.Reflection), which no registry serves.
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.Extensions;
using Autodesk.Http.Pipeline;
using Newtonsoft.Json;

namespace Autodesk.Http.Reflection
{
    /// <summary>
    /// The route of a client method: each {Name} in the templates is filled from the request's
    /// property of that name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class HttpAttribute : Attribute
    {
        protected HttpAttribute(HttpMethod method)
        {
            Method = method;
        }

        public HttpMethod Method { get; }

        public string PathTemplate { get; set; }

        public string QueryTemplate { get; set; }
    }

    public sealed class HttpGetAttribute : HttpAttribute
    {
        public HttpGetAttribute() : base(HttpMethod.Get) { }
    }

    public sealed class HttpPostAttribute : HttpAttribute
    {
        public HttpPostAttribute() : base(HttpMethod.Post) { }
    }

    public sealed class HttpPutAttribute : HttpAttribute
    {
        public HttpPutAttribute() : base(HttpMethod.Put) { }
    }

    public sealed class HttpDeleteAttribute : HttpAttribute
    {
        public HttpDeleteAttribute() : base(HttpMethod.Delete) { }
    }

    /// <summary>
    /// The property is left out of the body.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MarshalIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// The property is sent as the named header instead of in the body.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MarshalHeaderAttribute : Attribute
    {
        public string HeaderName { get; set; }
    }

    /// <summary>
    /// The property alone is the body: sent as a request's body, filled from a response's body.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MarshalTargetAttribute : Attribute
    {
    }

    /// <summary>
    /// Sends a request to the route of the client method that called it.
    /// </summary>
    public interface IReflectedRestClient : IDisposable
    {
        Task<TResponse> SendAsync<TResponse>(RestRequest request, CancellationToken token, [CallerMemberName] string callerName = null)
            where TResponse : RestResponse, new();
    }

    public interface IReflectedRestClientFactory
    {
        IReflectedRestClient Create(IRestClientPipelineBuilder builder, RestClientOptions options,
            Func<ReflectedJsonRequestMarshaller> requestMarshallerFactory,
            Func<ReflectedJsonResponseMarshaller> responseMarshallerFactory);
    }

    public class ReflectedRestClientFactory : IReflectedRestClientFactory
    {
        public IReflectedRestClient Create(IRestClientPipelineBuilder builder, RestClientOptions options,
            Func<ReflectedJsonRequestMarshaller> requestMarshallerFactory,
            Func<ReflectedJsonResponseMarshaller> responseMarshallerFactory)
        {
            Check.IsNotNull(options, nameof(options));
            Check.IsNotNull(requestMarshallerFactory, nameof(requestMarshallerFactory));
            Check.IsNotNull(responseMarshallerFactory, nameof(responseMarshallerFactory));
            return new ReflectedRestClient(builder ?? new RestClientPipelineBuilder(), options, requestMarshallerFactory, responseMarshallerFactory);
        }
    }

    internal sealed class ReflectedRestClient : IReflectedRestClient
    {
        private static readonly ConcurrentDictionary<(string, Type), HttpAttribute> Routes = new();

        private readonly HttpClient _http = new HttpClient();
        private readonly IRestClientPipelineBuilder _builder;
        private readonly RestClientOptions _options;
        private readonly Func<ReflectedJsonRequestMarshaller> _requestMarshallerFactory;
        private readonly Func<ReflectedJsonResponseMarshaller> _responseMarshallerFactory;

        public ReflectedRestClient(IRestClientPipelineBuilder builder, RestClientOptions options,
            Func<ReflectedJsonRequestMarshaller> requestMarshallerFactory,
            Func<ReflectedJsonResponseMarshaller> responseMarshallerFactory)
        {
            _builder = builder;
            _options = options;
            _requestMarshallerFactory = requestMarshallerFactory;
            _responseMarshallerFactory = responseMarshallerFactory;
        }

        public async Task<TResponse> SendAsync<TResponse>(RestRequest request, CancellationToken token, string callerName = null)
            where TResponse : RestResponse, new()
        {
            Check.IsNotNull(request, nameof(request));
            var route = Routes.GetOrAdd((callerName, request.GetType()), key => FindRoute(key.Item1, key.Item2));
            var context = new RestClientContext(_requestMarshallerFactory().Marshal(request, route, _options))
            {
                Transport = _http.SendAsync
            };
            await _builder.InvokeAsync(context, token).ConfigureAwait(false);
            return await _responseMarshallerFactory().UnmarshalAsync<TResponse>(context.ResponseContext.HttpResponse).ConfigureAwait(false);
        }

        public void Dispose() => _http.Dispose();

        /// <summary>
        /// The public method of that name, with an Http attribute, whose first parameter is the
        /// request's type or the nearest of its base types.
        /// </summary>
        private static HttpAttribute FindRoute(string callerName, Type requestType)
        {
            for (var type = requestType; type != null; type = type.BaseType)
            {
                var route = type.Assembly.GetTypes()
                    .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                    .Where(m => m.Name == callerName && m.GetParameters().FirstOrDefault()?.ParameterType == type)
                    .Select(m => m.GetCustomAttribute<HttpAttribute>())
                    .FirstOrDefault(a => a != null);
                if (route != null) return route;
            }

            throw new InvalidOperationException($"No method {callerName}({requestType.Name}) with an Http attribute was found.");
        }
    }

    /// <summary>
    /// Turns a request into an HTTP request: URL from the route, headers, and a JSON body for POST
    /// and PUT.
    /// </summary>
    public class ReflectedJsonRequestMarshaller
    {
        private static readonly Regex Placeholder = new Regex(@"\{(\w+)\}");
        private readonly JsonSerializerSettings _settings;

        public ReflectedJsonRequestMarshaller(JsonSerializerSettings settings)
        {
            Check.IsNotNull(settings, nameof(settings));
            _settings = settings;
        }

        public HttpRequestMessage Marshal(RestRequest request, HttpAttribute route, RestClientOptions options)
        {
            var uri = Fill(route.PathTemplate, request, out _);
            // A query pair whose value is null is left out.
            var query = (route.QueryTemplate ?? string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => Fill(pair, request, out var missing) is var filled && !missing ? filled : null)
                .Where(pair => pair != null)
                .ToList();
            var message = new HttpRequestMessage(route.Method, new Uri(options.BaseAddress, uri + (query.Count > 0 ? "?" + string.Join("&", query) : string.Empty)));

            var properties = request.GetType().GetProperties();
            foreach (var property in properties)
            {
                var header = property.GetCustomAttribute<MarshalHeaderAttribute>();
                var value = header == null ? null : property.GetValue(request);
                if (value != null) message.Headers.TryAddWithoutValidation(header.HeaderName, Format(value, s => s));
            }

            foreach (var header in request.Headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            if (options.Authorization != null)
            {
                message.Headers.TryAddWithoutValidation("Authorization", options.Authorization);
            }

            if (route.Method == HttpMethod.Post || route.Method == HttpMethod.Put)
            {
                var target = properties.FirstOrDefault(p => p.IsDefined(typeof(MarshalTargetAttribute)));
                var body = target != null
                    ? target.GetValue(request)
                    : properties
                        .Where(p => p.DeclaringType != typeof(RestRequest)
                            && !p.IsDefined(typeof(MarshalIgnoreAttribute))
                            && !p.IsDefined(typeof(MarshalHeaderAttribute)))
                        .ToDictionary(p => p.Name, p => p.GetValue(request));
                message.Content = new StringContent(JsonConvert.SerializeObject(body, _settings), Encoding.UTF8, "application/json");
            }

            return message;
        }

        private static string Fill(string template, RestRequest request, out bool missing)
        {
            var anyMissing = false;
            var filled = Placeholder.Replace(template, match =>
            {
                var value = request.GetType().GetProperty(match.Groups[1].Value)?.GetValue(request);
                anyMissing |= value == null;
                return value == null ? string.Empty : Format(value, Uri.EscapeDataString);
            });
            missing = anyMissing;
            return filled;
        }

        /// <summary>
        /// Enums by name, bools as true and false, collections joined with commas.
        /// </summary>
        private static string Format(object value, Func<string, string> escape) => value switch
        {
            string text => escape(text),
            bool flag => flag ? "true" : "false",
            Enum named => named.ToString(),
            IEnumerable items => string.Join(",", items.Cast<object>().Select(item => Format(item, escape))),
            IFormattable formattable => escape(formattable.ToString(null, CultureInfo.InvariantCulture)),
            _ => escape(value.ToString())
        };
    }

    /// <summary>
    /// Fills a response from an HTTP response. A failure status is returned, not thrown.
    /// </summary>
    public class ReflectedJsonResponseMarshaller
    {
        private readonly JsonSerializerSettings _settings;

        public ReflectedJsonResponseMarshaller(JsonSerializerSettings settings)
        {
            Check.IsNotNull(settings, nameof(settings));
            _settings = settings;
        }

        public async Task<TResponse> UnmarshalAsync<TResponse>(HttpResponseMessage message)
            where TResponse : RestResponse, new()
        {
            var body = await message.Content.ReadAsStringAsync().ConfigureAwait(false);
            var isJson = message.Content.Headers.ContentType?.MediaType?.EndsWith("json") == true && !string.IsNullOrWhiteSpace(body);
            // On success a MarshalTarget property takes the whole body; otherwise the body fills
            // the response, which is how an error's Code and Message arrive.
            var target = message.IsSuccessStatusCode
                ? typeof(TResponse).GetProperties().FirstOrDefault(p => p.IsDefined(typeof(MarshalTargetAttribute)))
                : null;
            var response = isJson && target == null ? JsonConvert.DeserializeObject<TResponse>(body, _settings) ?? new TResponse() : new TResponse();
            if (isJson && target != null)
            {
                target.SetValue(response, JsonConvert.DeserializeObject(body, target.PropertyType, _settings));
            }

            response.StatusCode = message.StatusCode;
            foreach (var header in message.Headers.Concat(message.Content.Headers))
            {
                response.Headers[header.Key] = string.Join(",", header.Value);
            }

            return response;
        }
    }
}
