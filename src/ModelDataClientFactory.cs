/*
 * Builds IModelDataClient instances. CreateBare asks the reflected REST client factory for a
 * client from the given pipeline builder and options, with JSON request and response marshallers,
 * then wraps it in ModelDataClient. The base class is constructed with caching enabled.
 */
using System;
using Autodesk.Extensions;
using Autodesk.Extensions.Json.Serialization;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;
using Autodesk.Http.Reflection;
using Autodesk.Http;

namespace Autodesk.C4R.Model.Client
{
    public class ModelDataClientFactory : ClientFactoryBase<IModelDataClient>, IModelDataClientFactory
    {
        private readonly Newtonsoft.Json.JsonSerializerSettings _serialization;
        private readonly IReflectedRestClientFactory _reflectedRestClientFactory;

        public ModelDataClientFactory(IServiceProvider serviceProvider, IReflectedRestClientFactory reflectedRestClientFactory, IJsonSerializationSettingsProvider serialization)
            : base(serviceProvider, useCache: true)
        {
            Check.IsNotNull(serialization, nameof(serialization));
            Check.IsNotNull(reflectedRestClientFactory, nameof(reflectedRestClientFactory));

            _reflectedRestClientFactory = reflectedRestClientFactory;
            // Serializer settings are created once here and shared by every marshaller this
            // factory creates.
            _serialization = serialization.CreateSerializerSettings();
        }

        public override IModelDataClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
        {
            var internalClient = _reflectedRestClientFactory.Create(
                builder, 
                options,
                () => new ReflectedJsonRequestMarshaller(_serialization),
                () => new ReflectedJsonResponseMarshaller(_serialization));

            // The wrapper takes over the reflected client, and disposing the wrapper disposes it.
            return new ModelDataClient(internalClient);
        }
    }
}
