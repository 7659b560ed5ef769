using System.Threading;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Http;
using Autodesk.Http.Reflection;
using Microsoft.Extensions.Options;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    ///     Model API client.
    ///     Operations on whole models; every token defaults to none, so calls cannot be cancelled
    ///     unless one is passed.
    /// </summary>
    public interface IModelsDataClient : IRestClient
    {
        /// <summary>
        /// Returns all Models for a Project.
        /// </summary>
        /// <remarks>
        /// If user only has public permission, all models are returned.
        /// Max 200 models per request. (204 if more are available)
        /// </remarks>
        Task<GetAllModelsResponse> GetAllModelsAsync(GetAllModelsRequest request,
            CancellationToken token = default);
        
        /// <summary>
        /// Returns a specific Model.
        /// </summary>
        Task<GetModelResponse> GetModelAsync(GetModelRequest request,
            CancellationToken token = default);
        
        /// <summary>
        /// Update an existing Model.
        /// Changes occur at time of revit save, making this interesting.
        /// </summary>
        /// <remarks>
        /// request.ModelId is read from request.Model, so Model must be set first.
        /// </remarks>
        Task<UpdateModelResponse> UpdateModelAsync(UpdateModelRequest request,
            CancellationToken token = default);
        
        /// <summary>
        /// Deletes an existing Model.
        /// </summary>
        Task<DeleteModelResponse> DeleteModelAsync(DeleteModelRequest request,
            CancellationToken token = default);
        
        /// <summary>
        /// Get models within a C4R project that have been exchanged via the ModelExchange service. Typically invoked by the C4R service.
        /// </summary>
        Task<GetInternalModelsResponse> GetAllInternalModelsAsync(GetInternalModelsRequest request, CancellationToken token = default);
    }
}
