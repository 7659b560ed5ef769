using System.Threading;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// Operations on whole models; every token defaults to none, so calls cannot be cancelled
    /// unless one is passed.
    /// </summary>
    public interface IModelsDataClient
    {
        Task<DeleteModelResponse> DeleteModelAsync(DeleteModelRequest request, CancellationToken token = default(CancellationToken));

        Task<GetAllModelsResponse> GetAllModelsAsync(GetAllModelsRequest request, CancellationToken token = default(CancellationToken));

        Task<GetInternalModelsResponse> GetAllInternalModelsAsync(GetInternalModelsRequest request, CancellationToken token = default(CancellationToken));

        Task<GetModelResponse> GetModelAsync(GetModelRequest request, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// request.ModelId is read from request.Model, so Model must be set first.
        /// </summary>
        Task<UpdateModelResponse> UpdateModelAsync(UpdateModelRequest request, CancellationToken token = default(CancellationToken));
    }
}
