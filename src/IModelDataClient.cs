/*
 * Asynchronous contract for model data: restoring a model, restoring it to a timeline version,
 * getting its complete history and reading data at a timeline version. Each call takes its own
 * request type and a cancellation token, and returns a task of the matching response.
 */
using System.Threading;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.C4R.Model.Client.DataContracts.ModelData;

namespace Autodesk.C4R.Model.Client
{
    public interface IModelDataClient
    {
        Task<RestoreModelResponse> RestoreModelAsync(RestoreModelRequest request, CancellationToken token);

        Task<RestoreToTimelineVersionModelResponse> RestoreModelToVersionAsync(RestoreToTimelineVersionModelRequest request, CancellationToken token);

        Task<GetCompleteModelHistoryResponse> GetCompleteModelHistoryAsync(GetCompleteModelHistoryQueryRequest request, CancellationToken token);

        Task<ReadDataResponse> ReadDataAtTimelineVersionAsync(ReadDataRequest request, CancellationToken token);
    }
}
