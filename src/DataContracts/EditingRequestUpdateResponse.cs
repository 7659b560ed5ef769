using Autodesk.Http;
using System;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Reports what one server transaction changed. Apply UpdatedRequests, DeletedRequests and
    /// OwnedElements together, so local state matches that single transaction.
    /// </summary>
    public class EditingRequestUpdateResponse : ModelRestResponse
    {
        /// <summary>
        /// The GUID of the request that was updated.
        /// </summary>
        public Guid RequestId { get; set; }
        
        /// <summary>
        /// Optionally, messages from including/excluding adjacent elements that the caller should display to the user.
        /// </summary>
        public string UpdateMessage { get; set; }

        /// <summary>
        /// Users involved in this update, as in the other ownership responses.
        /// </summary>
        public IEnumerable<User> Users { get; set; }
        
        /// <summary>
        /// Information about elements after they've been updated.
        /// </summary>
        public IEnumerable<OwnedElement> OwnedElements { get; set; }
        /// <summary>
        /// The editing requests that has been updated during the serialized transaction that was executed
        /// during this call
        /// </summary>
        public IEnumerable<EditingRequest> UpdatedRequests { get; set; }
        /// <summary>
        /// The editing requests that have been deleted, during the serialized transaction that was executed
        /// during this call
        /// </summary>
        public IEnumerable<Guid> DeletedRequests { get; set; }
    }
}
