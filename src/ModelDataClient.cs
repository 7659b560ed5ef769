using Autodesk.Http.Reflection;
using Autodesk.Extensions;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.C4R.Model.Client.DataContracts.ModelData;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// Implements <see cref="IModelDataClient"/> providing methods via <see cref="IReflectedRestClient"/>
    /// </summary>
    public sealed class ModelDataClient : IModelDataClient
    {
        /// <summary>
        /// Wraps the reflected rest client; the route and query attributes on each method decide
        /// what request it sends.
        /// </summary>
        private readonly IReflectedRestClient _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelDataClient"/> class.
        /// </summary>
        /// <param name="client">The reflected client.</param>
        /// <exception cref="ArgumentNullException">client</exception>
        public ModelDataClient(IReflectedRestClient client)
        {
            // Fails at construction instead of on the first call.
            Check.IsNotNull(client, nameof(client));

            _client = client;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Disposing this client also disposes the rest client it owns.
            _client.Dispose();
        }

        /// <summary>
        /// Asynchronously restores a model to earlier version.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="RestoreModelResponse"/>
        /// </returns>
        [HttpDeleteAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/versions",
            QueryTemplate = "afterVersion={ToVersion}")]
        public Task<RestoreModelResponse> RestoreModelAsync(RestoreModelRequest request, CancellationToken token)
        {
            // Sends a DELETE to the versions route; afterVersion is filled from ToVersion, so
            // versions after that one are removed.
            return _client.SendAsync<RestoreModelResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously restores a model to version in Timeline.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="RestoreToTimelineVersionModelResponse"/>
        /// </returns>
        [HttpPostAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/versions/restore",
            QueryTemplate = "toTimelineVersion={ToTimelineVersion}")]
        public Task<RestoreToTimelineVersionModelResponse> RestoreModelToVersionAsync(RestoreToTimelineVersionModelRequest request, CancellationToken token)
        {
            // Unlike RestoreModelAsync, this sends a POST to the restore route and takes a
            // timeline version in the query.
            return _client.SendAsync<RestoreToTimelineVersionModelResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously gets complete history of a model.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="GetCompleteModelHistoryResponse"/>
        /// </returns>
        [HttpGetAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/versions",
            QueryTemplate = "orderBy={OrderBy}&offset={Offset}&limit={Limit}")]
        public Task<GetCompleteModelHistoryResponse> GetCompleteModelHistoryAsync(GetCompleteModelHistoryQueryRequest request, CancellationToken token)
        {
            // Paging follows offset and limit; a caller must repeat the call with a new offset to
            // read further history.
            return _client.SendAsync<GetCompleteModelHistoryResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously reads a portion of the model data at a given timeline version
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="DataContracts.ModelData.ReadDataResponse"/>
        /// </returns>
        [HttpGetAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/timelineVersions/{TargetVersion}")]
        public Task<DataContracts.ModelData.ReadDataResponse> ReadDataAtTimelineVersionAsync(DataContracts.ModelData.ReadDataRequest request, CancellationToken token)
        {
            // The target timeline version is part of the path rather than the query.
            return _client.SendAsync<DataContracts.ModelData.ReadDataResponse>(request, token);
        }
    }
}
