using System.Threading;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;
using Autodesk.Http.Reflection;
using Autodesk.Extensions.Json.Serialization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// Client used to communicate with Model endpoints
    /// </summary>
    public sealed class ModelsDataClient : IModelsDataClient
    {
        /// <summary>
        /// Each request method below only forwards to this client. Placeholders in its Http
        /// attribute, such as {ProjectId} and {ModelId}, match property names on the request type,
        /// so keep the two in step when renaming either.
        /// </summary>
        private readonly IReflectedRestClient _client;
     
        /// <summary>
        /// Creates a new Client
        /// </summary>
        /// <param name="client">Client configured to communicate with model endpoints</param>
        public ModelsDataClient(IReflectedRestClient client)
        {
            // A missing client fails here at construction rather than on the first request.
            Check.IsNotNull(client, nameof(client));
            _client = client;
        }

        /// <summary>
        /// This wrapper owns the rest client. Disposing it disposes the client given to the
        /// constructor, so that client must not be shared with code that still uses it.
        /// </summary>
        public void Dispose()
        {
            _client.Dispose();
        }

        /// <summary>
        /// Returns all Models for a Project.
        /// </summary>
        /// <remarks>
        /// If user only has public permission, all models are returned.
        /// Max 200 models per request. (204 if more are available)
        /// </remarks>
        [HttpGetAttribute(PathTemplate = "ModelService2015/api/projects/{ProjectId}/models",
            QueryTemplate = "deletedModels={IncludeDeletedModels}&externalService={ExternalService}&source={Source}&ids={Ids}")]
        public Task<GetAllModelsResponse> GetAllModelsAsync(GetAllModelsRequest request,
            CancellationToken token = default)
            => _client.SendAsync<GetAllModelsResponse>(request, token);
        
        /// <summary>
        /// Returns a specific Model.
        /// </summary>
        [HttpGetAttribute(PathTemplate = "ModelService2015/api/projects/{ProjectId}/models/{ModelId}")]
        public Task<GetModelResponse> GetModelAsync(GetModelRequest request,
            CancellationToken token = default)
            => _client.SendAsync<GetModelResponse>(request, token);
        
        /// <summary>
        /// Update an existing Model.
        /// Changes occur at time of revit save, making this interesting.
        /// </summary>
        [HttpPutAttribute(PathTemplate = "ModelService2015/api/projects/{ProjectId}/models/{ModelId}")]
        public Task<UpdateModelResponse> UpdateModelAsync(UpdateModelRequest request,
            CancellationToken token = default)
            => _client.SendAsync<UpdateModelResponse>(request, token);
        
        /// <summary>
        /// Deletes an existing Model.
        /// </summary>
        [HttpDeleteAttribute(PathTemplate = "ModelService2015/api/projects/{ProjectId}/models/{ModelId}")]
        public Task<DeleteModelResponse> DeleteModelAsync(DeleteModelRequest request,
            CancellationToken token = default)
            => _client.SendAsync<DeleteModelResponse>(request, token);
        
        /// <summary>
        /// Get models within a C4R project that have been exchanged via the ModelExchange service. Typically invoked by the C4R service.
        /// </summary>
        [HttpGetAttribute(PathTemplate = "ModelService2015/api/v2/projects/{ProjectId}")]
        public Task<GetInternalModelsResponse> GetAllInternalModelsAsync(GetInternalModelsRequest request,
            CancellationToken token) => _client.SendAsync<GetInternalModelsResponse>(request, token);
    }
}
