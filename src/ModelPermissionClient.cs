using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Extensions;
using Autodesk.Http.Reflection;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// Implements <see cref="IModelPermissionClient"/> providing methods via <see cref="IReflectedRestClient"/>.
    /// </summary>
    public sealed class ModelPermissionClient : IModelPermissionClient
    {
        /// <summary>
        /// Wraps the reflected rest client; route and query come from each method's attribute.
        /// </summary>
        private readonly IReflectedRestClient _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelPermissionClient"/> class.
        /// </summary>
        /// <param name="client">The reflected client.</param>
        /// <exception cref="ArgumentNullException">client</exception>
        public ModelPermissionClient(IReflectedRestClient client)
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
        /// Asynchronously gets permission data of a model.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="GetAllPermissionsResponse"/>
        /// </returns>
        [HttpGetAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions",
            QueryTemplate = "baseVersionForAeSnapshots={BaseModelVersionForAeSnapshots}&baseOeElementId={BaseOeElementId}&retryOnContention={RetryOnContention}")]
        public Task<GetAllPermissionsResponse> GetAllPermissionsAsync(GetAllPermissionsRequest request, CancellationToken token)
        {
            // One page per call. The base version and element id act as cursors for the next page;
            // GetAllPermissionsHelper fills them in and joins the pages.
            return _client.SendAsync<GetAllPermissionsResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously requests checkout of one or more elements.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="CheckoutElementsResponse"/>
        /// </returns>
        [HttpPostAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/elements")]
        public Task<CheckoutElementsResponse> CheckoutElementsAsync(CheckoutElementsRequest request, CancellationToken token)
        {
            // Element checkout is a POST to the elements route; relinquishing uses its own
            // relinquish route.
            return _client.SendAsync<CheckoutElementsResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously requests relinquish of one or more elements.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="RelinquishElementsResponse"/>
        /// </returns>
        [HttpPostAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/elements/relinquish")]
        public Task<RelinquishElementsResponse> RelinquishElementsAsync(RelinquishElementsRequest request, CancellationToken token)
        {
            return _client.SendAsync<RelinquishElementsResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously requests checkout of one or more worksets.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="CheckoutWorksetsResponse"/>
        /// </returns>
        [HttpPostAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/worksets",
            QueryTemplate = "allOrNone={AllOrNone}")]
        public Task<CheckoutWorksetsResponse> CheckoutWorksetsAsync(CheckoutWorksetsRequest request, CancellationToken token)
        {
            // allOrNone in the query is filled from AllOrNone on the request.
            return _client.SendAsync<CheckoutWorksetsResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously requests relinquish of one or more worksets.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="RelinquishWorksetsResponse"/>
        /// </returns>
        [HttpPostAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/worksets/relinquish")]
        public Task<RelinquishWorksetsResponse> RelinquishWorksetsAsync(RelinquishWorksetsRequest request, CancellationToken token)
        {
            return _client.SendAsync<RelinquishWorksetsResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously relinquishes specified users.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="RelinquishUsersResponse"/>
        /// </returns>
        [HttpDeleteAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/users",
            QueryTemplate = "userIds={Users}")]
        public Task<RelinquishUsersResponse> RelinquishUsersAsync(RelinquishUsersRequest request, CancellationToken token)
        {
            // Sends a DELETE with the Users value placed in the userIds query parameter.
            return _client.SendAsync<RelinquishUsersResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously relinquishes all objects for a user.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="RelinquishAllMineResponse"/>
        /// </returns>
        [HttpDeleteAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/users/{UserId}")]
        public Task<RelinquishAllMineResponse> RelinquishAllMineAsync(RelinquishAllMineRequest request, CancellationToken token)
        {
            // Uses the same users route as RelinquishUsersAsync but puts a single UserId in the
            // path.
            return _client.SendAsync<RelinquishAllMineResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously requests update of an editing request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="EditingRequestUpdateResponse"/>
        /// </returns>
        [HttpPutAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/editing-requests/{RequestId}")]
        public Task<EditingRequestUpdateResponse> UpdateEditingRequestAsync(EditingRequestUpdateRequest request, CancellationToken token)
        {
            // PUT and DELETE share one editing request route; only the HTTP method tells update
            // apart from retract.
            return _client.SendAsync<EditingRequestUpdateResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously requests cancellation of an editing request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="RetractEditingRequestResponse"/>
        /// </returns>
        [HttpDeleteAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/editing-requests/{RequestId}")]
        public Task<RetractEditingRequestResponse> RetractEditingRequestAsync(RetractEditingRequestRequest request, CancellationToken token)
        {
            return _client.SendAsync<RetractEditingRequestResponse>(request, token);
        }

        /// <summary>
        /// Asynchronously gets users whom have any permissions, all editing requests, and whether they are relinquishable on a given model.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="token">The token.</param>
        /// <returns>
        /// Task with result of type <see cref="GetUsersWithPermissionsResponse"/>
        /// </returns>
        [HttpGetAttribute(
            PathTemplate = "ModelService2015/api/projects/{ProjectGuid}/models/{ModelGuid}/permissions/users")]
        public Task<GetUsersWithPermissionsResponse> GetUsersWithPermissionsAsync(GetUsersWithPermissionsRequest request, CancellationToken token)
        {
            // Sends a GET to the same users route that RelinquishUsersAsync sends a DELETE to.
            return _client.SendAsync<GetUsersWithPermissionsResponse>(request, token);
        }
    }
}
