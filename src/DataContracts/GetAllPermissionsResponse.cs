using Autodesk.Http;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// This is one page of ownership. Feed LatestOeElementId into the next request's
    /// BaseOeElementId, for example through GetAllPermissionsRequest.Clone, and stop once
    /// HasMoreItems is false.
    /// </summary>
    public class GetAllPermissionsResponse : ModelRestResponse
    {
        /// <summary>
        /// Ownership information for the model, consisting of all worksets and elements that are owned.
        /// </summary>
        /// <remarks>
        /// OwnedElements will never be empty because a Workset-only checkout still takes ownership of
        /// an element.
        /// </remarks>
        public Ownership Ownership { get; set; }
            
        /// <summary>
        /// All hanging editing requests in the model that the user can see.
        /// </summary>
        public IEnumerable<EditingRequest> EditingRequests { get; set; }
        
        /// <summary>
        /// If the request contained a BaseModelVersionForAeSnapshots > 0, then this will contain one or more
        /// set of information necessary to download the ActiveElements that make up this model version.
        /// </summary>
        public IEnumerable<DownloadableResourceInfo> ActiveElementsSnapshotInfos { get; set; }
        
        /// <summary>
        /// Set of users whose element ownership was returned
        /// </summary>
        public IEnumerable<User> Users { get; set; }

        public int LatestVersionForAeSnapshots { get; set; }

        /// <summary>
        /// Last maxId seen for the OwnedElements for paging through large sets of results. Returned as -1 
        /// if there were no Owned Elements 
        /// </summary>
        public int LatestOeElementId { get; set; }

        /// <summary>
        /// Flag indicating if there are more items left to return
        /// </summary>
        public bool HasMoreItems { get; set; }
    }
}
