/*
 * Pulls a model's permission data page by page through IModelPermissionClient and merges every
 * successful page into one response that stands for the whole model. Each HasPagedResult call
 * sends either the original request for the first page, or a cloned request that carries the
 * cursors saved from the previous page, and then passes the reply to AggregateCurrentResponse.
 * That method merges owned elements and worksets by id, appends snapshot infos, and replaces users
 * and editing requests only when the ETag changes. It then rewrites AggregatedPageResponse from
 * the accumulated state. Callers loop on HasPagedResult until it returns false and then read
 * AggregatedPageResponse.
 */
using Autodesk.C4R.Model.Client;
using Autodesk.C4R.Model.Client.DataContracts;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Autodesk.Http;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// A wrapper class to aggregate results of paged results
    /// </summary>
    public class GetAllPermissionsHelper
    {
        private readonly IModelPermissionClient _modelClient;
        private readonly GetAllPermissionsRequest _getAllPermissionsRequest;
        /// <summary>
        /// -1 means no page has supplied a value yet; later page requests send whatever the most
        /// recent successful page reported.
        /// </summary>
        private int _latestVersionForAeSnapshots = -1;
        /// <summary>
        /// Unlike the snapshot version, this is only overwritten when a page reports something
        /// other than -1, so a page that returns -1 keeps the previous cursor.
        /// </summary>
        private int _latestOeElementId = -1;
        /// <summary>
        /// The last page's ETag is sent back as NonPagedItemsETag and compared to decide whether
        /// users and editing requests changed; the first page's ETag is written back onto the
        /// aggregated response after later pages.
        /// </summary>
        private string _lastETag = string.Empty;
        private string _firstEtag = string.Empty;

        /// <summary>
        /// Keyed by id, so an element or workset returned again by a later page replaces its
        /// earlier entry instead of being duplicated.
        /// </summary>
        private readonly IDictionary<int, OwnedElement> _ownedElementsMap = new Dictionary<int, OwnedElement>();
        private readonly IDictionary<int, OwnedWorkset> _ownedWorksetsMap = new Dictionary<int, OwnedWorkset>();
        private IEnumerable<User> _latestUsers = Enumerable.Empty<User>();
        private IEnumerable<EditingRequest> _latestEditingRquests = Enumerable.Empty<EditingRequest>();

        /// <summary>
        /// Appended across pages with no de-duplication.
        /// </summary>
        private readonly List<DownloadableResourceInfo> _aeSnapshotsList = new List<DownloadableResourceInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GetAllPermissionsHelper"/> class.
        /// </summary>
        /// <param name="modelClient">The model client.</param>
        /// <param name="request">The request.</param>
        public GetAllPermissionsHelper(IModelPermissionClient modelClient, Client.DataContracts.GetAllPermissionsRequest request)
        {
            _modelClient = modelClient;
            _getAllPermissionsRequest = request;
        }

        /// <summary>
        /// Gets the active elements snapshot infos.
        /// </summary>
        public IEnumerable<DownloadableResourceInfo> CurrentPageAESnapshotInfos { get; private set; }

        /// <summary>
        /// Determines whether [has paged result].
        /// </summary>
        /// <returns>true if [has paged result]; otherwise, false.</returns>
        public async Task<bool> HasPagedResult()
        {
            GetAllPermissionsResponse response = null;
            if (AggregatedPageResponse == null)
            {
                // The first call uses the caller's request exactly as given.
                response = await _modelClient.GetAllPermissionsAsync(_getAllPermissionsRequest, CancellationToken.None).ConfigureAwait(false);
            }
            else if (AggregatedPageResponse.HasMoreItems && AggregatedPageResponse.IsSuccessStatusCode)
            {
                // Later pages work on a clone, so the caller's request keeps its original headers
                // and base values. The clone drops If-None-Match and instead sends the saved
                // cursors and the last ETag.
                var nextPageRequest = _getAllPermissionsRequest.Clone();
                nextPageRequest.Headers.Remove("If-None-Match");
                nextPageRequest.BaseModelVersionForAeSnapshots = _latestVersionForAeSnapshots;
                nextPageRequest.BaseOeElementId = _latestOeElementId;
                nextPageRequest.Headers["NonPagedItemsETag"] = _lastETag;

                response = await _modelClient.GetAllPermissionsAsync(nextPageRequest, CancellationToken.None).ConfigureAwait(false);
            }
            else
            {
                // The loop ends once the last page reported no more items or a failed status.
                return false;
            }

            AggregateCurrentResponse(response);

            // A null response yields false. A failed response also yields false, and because it
            // still becomes AggregatedPageResponse, any later call lands in the else branch above.
            return response?.IsSuccessStatusCode ?? false;
        }

        /// <summary>
        /// Gets the aggregated page response.
        /// </summary>
        public GetAllPermissionsResponse AggregatedPageResponse { get; private set; }

        /// <summary>
        /// Aggregates the current response.
        /// </summary>
        /// <param name="response">The response.</param>
        private void AggregateCurrentResponse(GetAllPermissionsResponse response)
        {
            // Read before AggregatedPageResponse is reassigned below; only the very first response
            // counts as the first page.
            var isFirstPage = AggregatedPageResponse == null;

            if (response?.IsSuccessStatusCode == true)
            {
                CurrentPageAESnapshotInfos = response.ActiveElementsSnapshotInfos;

                _latestVersionForAeSnapshots = response.LatestVersionForAeSnapshots;

                if (response.LatestOeElementId != -1)
                {
                    _latestOeElementId = response.LatestOeElementId;
                }

                var eTagStr = string.Empty;
                response.Headers.TryGetValue("ETag", out eTagStr);

                if (isFirstPage)
                {
                    _firstEtag = eTagStr;
                }

                // Example: the first page has ETag "A" and counts as changed; a second page with
                // "A" keeps the stored lists; a third page with "B" replaces them.
                var isNonPagedListsChanged = isFirstPage || eTagStr != _lastETag;
                _lastETag = eTagStr;

                // IMPORTANT:  Users and Editing Requests are not paged and do not change from paged call to paged call.
                //             So there is no need to run addition on these items.
                foreach (var item in response.Ownership.OwnedElements)
                {
                    _ownedElementsMap[item.ElementId] = item;
                }

                foreach (var item in response.Ownership.OwnedWorksets)
                {
                    _ownedWorksetsMap[item.WorksetId] = item;
                }

                if (isNonPagedListsChanged)
                {
                    _latestUsers = response.Users;
                    _latestEditingRquests = response.EditingRequests;
                }

                _aeSnapshotsList.AddRange(response.ActiveElementsSnapshotInfos);
            }

            if (response != null)
            {
                // A failed but non-null response is also stored, and the collections accumulated
                // from earlier successful pages are written onto it.
                AggregatedPageResponse = response;

                if (!isFirstPage)
                {
                    // After the first page, the reply's own ETag is overwritten so the aggregate
                    // keeps the first page's ETag.
                    AggregatedPageResponse.Headers["ETag"] = _firstEtag;
                }

                // Assign calculated ones that represent top most
                AggregatedPageResponse.LatestVersionForAeSnapshots = _latestVersionForAeSnapshots;
                AggregatedPageResponse.LatestOeElementId = _latestOeElementId;

                // Prepare aggregated result to entire Model
                AggregatedPageResponse.Ownership = new Autodesk.C4R.Model.Client.DataContracts.Ownership()
                {
                    OwnedElements = _ownedElementsMap.Values,
                    OwnedWorksets = _ownedWorksetsMap.Values
                };
                AggregatedPageResponse.Users = _latestUsers;
                AggregatedPageResponse.EditingRequests = _latestEditingRquests;
                AggregatedPageResponse.ActiveElementsSnapshotInfos = _aeSnapshotsList;
            }
        }
    }
}
