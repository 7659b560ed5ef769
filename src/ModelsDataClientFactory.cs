/*
 * Builds IModelsDataClient instances from client options and a pipeline builder. CreateBare asks
 * the reflected REST client factory for a client using JSON request and response marshallers, then
 * wraps it in a ModelsDataClient. Serializer settings are created once in the constructor and
 * passed to the marshallers of every client made afterwards.
 */
using System;
using Autodesk.C4R.Model.Client.Logging;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;
using Autodesk.Http.Reflection;
using Autodesk.Logging;
using Autodesk.Extensions.Json.Serialization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ReflectedResponseMarshaller = Autodesk.Http.Reflection.ReflectedJsonResponseMarshaller;
using RequestMarshaller = Autodesk.Http.Reflection.ReflectedJsonRequestMarshaller;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// A Client Factory for the Model Api.
    /// </summary>
    public class ModelsDataClientFactory : ClientFactoryBase<IModelsDataClient>, IModelsDataClientFactory
    {
        private readonly JsonSerializerSettings _serialization;
        private readonly IReflectedRestClientFactory _reflectedRestClientFactory;

        /// <summary>
        /// Creates a new ClientFactory using the supplied ServiceProvider, Reflected Client Factory and Serialization settings
        /// </summary>
        /// <param name="serviceProvider">Provides essential services</param>
        /// <param name="serialization">Serialization settings</param>
        /// <param name="reflectedRestClientFactory">Reflected Client Factory</param>
        public ModelsDataClientFactory(IServiceProvider serviceProvider,
            IReflectedRestClientFactory reflectedRestClientFactory,
            IJsonSerializationSettingsProvider serialization)
            : base(serviceProvider, true)
        {
            Check.IsNotNull(serialization, nameof(serialization));
            Check.IsNotNull(reflectedRestClientFactory, nameof(reflectedRestClientFactory));
            _reflectedRestClientFactory = reflectedRestClientFactory;

            // Settings are built once here, and each later CreateBare call reuses this same
            // instance.
            _serialization = serialization.CreateSerializerSettings();
        }
     
        /// <inheritdoc />
        public override IModelsDataClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
        {
            // Marshallers are handed over as factory delegates, so the reflected client decides
            // when to create them; both get the shared serializer settings.
            var client = _reflectedRestClientFactory.Create(builder, options,
                () => new RequestMarshaller(_serialization),
                () => new ReflectedResponseMarshaller(_serialization));

            // The wrapper takes over the reflected client and disposes it in its own Dispose.
            return new ModelsDataClient(client);
        }
    }
}
