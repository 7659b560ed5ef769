/*
 * Registers the model clients with the dependency injection container in two layers. AddModel adds
 * the REST client infrastructure and the three client factories as singletons through TryAdd, so
 * registrations that already exist are kept. AddModelCustomBuilt and AddModelDefault both call
 * AddModel first and then register the three client interfaces. The first builds bare clients from
 * ModelBareOptions, and the second passes ModelOptions-derived retry, circuit breaker and REST
 * settings to AddOAuth1ClientWithDefaults. Options are read inside delegates, so their checks run
 * when a client is first resolved, not when it is registered.
 */
using Autodesk.C4R.Model.Client;
using Autodesk.Http.DevPortal;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Autodesk.Http;
using Microsoft.Extensions.Options;
using Autodesk.Extensions;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Model client factory services collection extension methods
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds the model client factories to the services collection.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <returns></returns>
        public static IServiceCollection AddModel(this IServiceCollection services)
        {
            services.AddRestClient();

            // TryAddSingleton makes repeated AddModel calls harmless: only the first registration
            // of each factory interface is kept.
            services.TryAddSingleton<IModelPermissionClientFactory, ModelPermissionClientFactory>();

            services.TryAddSingleton<IModelDataClientFactory, ModelDataClientFactory>();
 
            services.TryAddSingleton<IModelsDataClientFactory, ModelsDataClientFactory>();

            return services;
        }

        /// <summary>
        /// Adds the model clients built from the configured rest client options and pipeline builder.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <returns></returns>
        public static IServiceCollection AddModelCustomBuilt(this IServiceCollection services)
        {
            // Plain AddSingleton is used here, so an earlier registration of the same client
            // interface is not skipped; for single-service resolution the container returns the
            // last one registered.
            return services
                .AddModel()
                .AddSingleton<IModelPermissionClient>(sp =>
                {
                    // Both RestClientOptions and Builder must be set in ModelBareOptions;
                    // Check.IsNotNull fails at first resolution otherwise.
                    var options = sp.GetRequiredService<IOptions<ModelBareOptions>>().Value;
                    Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                    Check.IsNotNull(options.Builder, nameof(options.Builder));

                    // As a singleton, the factory delegate runs once per container, so every
                    // consumer shares this one client instance.
                    return sp.GetRequiredService<IModelPermissionClientFactory>().CreateBare(options.RestClientOptions, options.Builder);
                })
                .AddSingleton<IModelDataClient>(sp =>
                {
                    // Same checks as the permission client, using the same ModelBareOptions.
                    var options = sp.GetRequiredService<IOptions<ModelBareOptions>>().Value;
                    Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                    Check.IsNotNull(options.Builder, nameof(options.Builder));

                    return sp.GetRequiredService<IModelDataClientFactory>().CreateBare(options.RestClientOptions, options.Builder);
                })
                .AddSingleton<IModelsDataClient>(sp =>
                {
                    // Same pattern again for the models data client.
                    var options = sp.GetRequiredService<IOptions<ModelBareOptions>>().Value;
                    Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                    Check.IsNotNull(options.Builder, nameof(options.Builder));

                    return sp.GetRequiredService<IModelsDataClientFactory>().CreateBare(options.RestClientOptions, options.Builder);
                });
        }

        /// <summary>
        /// Adds the model clients with default retry and circuit breaker options.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <returns></returns>
        public static IServiceCollection AddModelDefault(this IServiceCollection services)
        {
            return services
                .AddModel()
                .AddOAuth1ClientWithDefaults<IModelPermissionClient, IModelPermissionClientFactory>(sp =>
                {
                    var options = sp.GetRequiredService<IOptions<ModelOptions>>().Value;
                    Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                    // Authorization is required in addition to the REST options because these
                    // clients are registered as OAuth1 clients.
                    Check.IsNotNull(options.RestClientOptions.Authorization, nameof(options.RestClientOptions.Authorization));

                    // The interface name selects the defaults, and retry is enabled only when
                    // Retries is positive. Example: Retries 0 leaves retry off and the defaults
                    // untouched; Retries 5 enables it and the next line sets the count to 5.
                    var ret = ClientDefaultsOptions.GetDefaultOptions(nameof(IModelPermissionClient), options.CircuitBreaker, options.Retries > 0, options.RetryAfter);
                    if (options.Retries > 0)
                    {
                        ret.Retry.Retries = options.Retries;
                    }

                    // The configured REST options replace whatever the defaults carried.
                    ret.RestClientOptions = options.RestClientOptions;

                    return ret;
                })
                .AddOAuth1ClientWithDefaults<IModelDataClient, IModelDataClientFactory>(sp =>
                {
                    var options = sp.GetRequiredService<IOptions<ModelOptions>>().Value;
                    Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                    Check.IsNotNull(options.RestClientOptions.Authorization, nameof(options.RestClientOptions.Authorization));

                    // Same construction as the permission client, keyed by the data client's
                    // interface name.
                    var ret = ClientDefaultsOptions.GetDefaultOptions(nameof(IModelDataClient), options.CircuitBreaker, options.Retries > 0, options.RetryAfter);
                    if (options.Retries > 0)
                    {
                        ret.Retry.Retries = options.Retries;
                    }

                    ret.RestClientOptions = options.RestClientOptions;

                    return ret;
                })
                .AddOAuth1ClientWithDefaults<IModelsDataClient, IModelsDataClientFactory>(sp =>
                {
                    var options = sp.GetRequiredService<IOptions<ModelOptions>>().Value;
                    Check.IsNotNull(options.RestClientOptions, nameof(options.RestClientOptions));
                    Check.IsNotNull(options.RestClientOptions.Authorization, nameof(options.RestClientOptions.Authorization));

                    // Same construction again for the models data client.
                    var ret = ClientDefaultsOptions.GetDefaultOptions(nameof(IModelsDataClient), options.CircuitBreaker, options.Retries > 0, options.RetryAfter);
                    if (options.Retries > 0)
                    {
                        ret.Retry.Retries = options.Retries;
                    }

                    ret.RestClientOptions = options.RestClientOptions;

                    return ret;
                });
        }
    }
}
