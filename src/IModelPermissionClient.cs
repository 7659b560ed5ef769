/*
 * Asynchronous contract for model permissions: reading all permissions and the users who hold
 * them, checking out and relinquishing elements or worksets, relinquishing in bulk, and updating
 * or retracting editing requests. Each method takes its own request type and a cancellation token,
 * and returns a task of the matching response.
 */
using System.Threading;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;

namespace Autodesk.C4R.Model.Client
{
    public interface IModelPermissionClient
    {
        Task<GetAllPermissionsResponse> GetAllPermissionsAsync(GetAllPermissionsRequest request, CancellationToken token);

        Task<CheckoutElementsResponse> CheckoutElementsAsync(CheckoutElementsRequest request, CancellationToken token);
        Task<RelinquishElementsResponse> RelinquishElementsAsync(RelinquishElementsRequest request, CancellationToken token);

        Task<CheckoutWorksetsResponse> CheckoutWorksetsAsync(CheckoutWorksetsRequest request, CancellationToken token);
        Task<RelinquishWorksetsResponse> RelinquishWorksetsAsync(RelinquishWorksetsRequest request, CancellationToken token);

        Task<RelinquishAllMineResponse> RelinquishAllMineAsync(RelinquishAllMineRequest request, CancellationToken token);
        Task<RelinquishUsersResponse> RelinquishUsersAsync(RelinquishUsersRequest request, CancellationToken token);

        /// <summary>
        /// EditingRequestStatus has a Retract value, yet retraction also has its own method below.
        /// </summary>
        Task<EditingRequestUpdateResponse> UpdateEditingRequestAsync(EditingRequestUpdateRequest request, CancellationToken token);
        Task<RetractEditingRequestResponse> RetractEditingRequestAsync(RetractEditingRequestRequest request, CancellationToken token);
        Task<GetUsersWithPermissionsResponse> GetUsersWithPermissionsAsync(GetUsersWithPermissionsRequest request, CancellationToken token);
    }
}
