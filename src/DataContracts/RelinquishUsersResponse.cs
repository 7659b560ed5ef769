using Autodesk.Http;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Base of RelinquishAllMineResponse, so fields added here reach that response too. Elements
    /// and worksets come back as plain lists, unlike the dictionaries in
    /// RelinquishWorksetsResponse.
    /// </summary>
    public class RelinquishUsersResponse : ModelRestResponse
    {
        /// <summary>
        /// Updated elements after the relinquishing has completed
        /// </summary>
        public IEnumerable<OwnedElement> OwnedElements { get; set; }
        /// <summary>
        /// Updated worksets after the relinquishing has completed
        /// </summary>
        public IEnumerable<OwnedWorkset> OwnedWorksets { get; set; }
        /// <summary>
        /// List of users involved in the relinquishment of ownership 
        /// </summary>
        public IEnumerable<User> Users { get; set; }
        /// <summary>
        /// The editing requests that have been updated during the serialized transaction that was executed
        /// during this call
        /// </summary>
        public IEnumerable<EditingRequest> UpdatedRequests { get; set; }
        /// <summary>
        /// The editing requests that have been deleted, during the serialized transaction that was executed
        /// during this call
        /// </summary>
        public IEnumerable<System.Guid> DeletedRequests { get; set; }
    }
}
