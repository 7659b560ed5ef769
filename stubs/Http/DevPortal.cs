// Stands in for the maker's outside library (Autodesk.Http.DevPortal), which no registry serves.
// The sign-in service behind OAuth1 is not rebuilt: the configured Authorization header stands in
// for it.
using System.Collections.Concurrent;
using Autodesk.Extensions;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.Http.DevPortal
{
    /// <summary>
    /// Creates clients, bare from options and a caller's pipeline, or with the default pipeline.
    /// </summary>
    public interface IClientFactoryPattern<TClient>
    {
        TClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);

        TClient Create(ClientDefaultsOptions options);
    }

    public abstract class ClientFactoryBase<TClient> : IClientFactoryPattern<TClient>
    {
        private readonly ConcurrentDictionary<string, TClient> _clients = new();
        private readonly bool _useCache;

        protected ClientFactoryBase(IServiceProvider serviceProvider, bool useCache)
        {
            Check.IsNotNull(serviceProvider, nameof(serviceProvider));
            _useCache = useCache;
        }

        public abstract TClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);

        /// <summary>
        /// A client whose pipeline holds the circuit breaker and retry that the options ask for,
        /// cached by the options' name when the factory uses a cache.
        /// </summary>
        public TClient Create(ClientDefaultsOptions options)
        {
            Check.IsNotNull(options, nameof(options));
            return _useCache ? _clients.GetOrAdd(options.Name, _ => CreateDefault(options)) : CreateDefault(options);
        }

        private TClient CreateDefault(ClientDefaultsOptions options)
        {
            var builder = new RestClientPipelineBuilder();
            if (options.CircuitBreaker != null) builder.Add(new CircuitBreakerHandler(options.CircuitBreaker));
            if (options.Retry != null) builder.Add(new RetryHandler(options.Retry));
            return CreateBare(options.RestClientOptions, builder);
        }
    }

    public class ClientDefaultsOptions
    {
        public string Name { get; set; }

        public RestClientOptions RestClientOptions { get; set; }

        /// <summary>
        /// Null when retry is off.
        /// </summary>
        public RetryOptions Retry { get; set; }

        public CircuitBreakerConfig CircuitBreaker { get; set; }

        public static ClientDefaultsOptions GetDefaultOptions(string name, CircuitBreakerConfig circuitBreaker, bool retryOn, bool retryAfter)
            => new ClientDefaultsOptions
            {
                Name = name,
                RestClientOptions = new RestClientOptions(),
                Retry = retryOn ? new RetryOptions { RetryAfter = retryAfter } : null,
                CircuitBreaker = circuitBreaker
            };
    }

    public class RetryOptions
    {
        public int Retries { get; set; } = 3;

        /// <summary>
        /// Wait as long as a response's Retry-After asks, instead of Delay.
        /// </summary>
        public bool RetryAfter { get; set; }

        public TimeSpan Delay { get; set; } = TimeSpan.FromMilliseconds(100);
    }

    /// <summary>
    /// Sends a call again when it fails to connect or answers 5xx or 429, up to Retries times.
    /// </summary>
    internal sealed class RetryHandler : RestClientPipelineDelegatingHandler
    {
        private readonly RetryOptions _options;

        public RetryHandler(RetryOptions options)
        {
            _options = options;
        }

        public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            var original = context.RequestContext.HttpRequest;
            var body = original.Content == null ? null : await original.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
            for (var attempt = 0; ; attempt++)
            {
                var wait = _options.Delay;
                try
                {
                    await base.InvokeAsync(context, cancellationToken).ConfigureAwait(false);
                    var response = context.ResponseContext.HttpResponse;
                    if (attempt >= _options.Retries || !IsTransient(response)) return;
                    var retryAfter = _options.RetryAfter ? response.Headers.RetryAfter : null;
                    wait = retryAfter?.Delta ?? retryAfter?.Date - DateTimeOffset.UtcNow ?? wait;
                }
                catch (HttpRequestException) when (attempt < _options.Retries)
                {
                }

                await Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, cancellationToken).ConfigureAwait(false);
                // .NET refuses to send one request message twice.
                context.RequestContext.HttpRequest = Copy(original, body);
            }
        }

        internal static bool IsTransient(HttpResponseMessage response)
            => (int)response.StatusCode >= 500 || (int)response.StatusCode == 429;

        private static HttpRequestMessage Copy(HttpRequestMessage original, byte[] body)
        {
            var copy = new HttpRequestMessage(original.Method, original.RequestUri);
            foreach (var header in original.Headers)
            {
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            if (body != null)
            {
                copy.Content = new ByteArrayContent(body);
                foreach (var header in original.Content.Headers)
                {
                    copy.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return copy;
        }
    }

    public static class DevPortalServiceCollectionExtensions
    {
        /// <summary>
        /// Registers TClient as built by TFactory from the options, with the default pipeline.
        /// </summary>
        public static IServiceCollection AddOAuth1ClientWithDefaults<TClient, TFactory>(this IServiceCollection services,
            Func<IServiceProvider, ClientDefaultsOptions> optionsFactory)
            where TClient : class
            where TFactory : IClientFactoryPattern<TClient>
        {
            Check.IsNotNull(optionsFactory, nameof(optionsFactory));
            return services.AddSingleton(sp => sp.GetRequiredService<TFactory>().Create(optionsFactory(sp)));
        }
    }
}
