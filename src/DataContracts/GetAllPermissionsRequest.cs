using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// To page, start with BaseOeElementId at -1. Then copy the response's LatestOeElementId into
    /// it and repeat while HasMoreItems is true.
    /// </summary>
    public class GetAllPermissionsRequest : ModelBasedRequest
    {
        /// <summary>
        /// Rather than failing the entire transaction if a contention is found, retry the internal operation that produces
        /// the contention error.
        /// </summary>
        public bool RetryOnContention { get; set; }
        /// <summary>
        /// The model version at which the ActiveElements snapshot should be made. If the snapshot
        /// if out of date, it will be updated and pushed to blobstore. If less than 1, the Ownership
        /// information and EditingRequests will be returned, but no snapshot information will be returned
        /// </summary>
        public int BaseModelVersionForAeSnapshots { get; set; }

        /// <summary>
        /// Last maxId seen for the OwnedElements for paging through large sets of results 
        /// </summary>
        public int BaseOeElementId { get; set; } = -1;

        /// <summary>
        /// clones this request
        /// </summary>
        public GetAllPermissionsRequest Clone()
        {
            // Every field is copied by hand. A property added to this class or to
            // ModelBasedRequest must be added here, or the clone silently drops it.
            var result = new GetAllPermissionsRequest
            {
                BaseModelVersionForAeSnapshots = BaseModelVersionForAeSnapshots,
                BaseOeElementId = BaseOeElementId,
                ClientModelGuid = ClientModelGuid,
                LatestEpisodeGuid = LatestEpisodeGuid,
                LocalMachineName = LocalMachineName,
                LocalModelVersion = LocalModelVersion,
                ModelGuid = ModelGuid,
                ProjectGuid = ProjectGuid,
                RetryOnContention = RetryOnContention,
            };

            // The clone gets its own Properties collection, but the values in it are shared with
            // this request, not copied.
            foreach(var prop in Properties)
            {
                result.Properties.Add(prop.Key, prop.Value);
            }
            return result;
        }
    }
}
