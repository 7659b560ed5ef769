using Autodesk.Http;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// An empty UpdatedOwnedElements means failure. Read Code and Message before treating an empty
    /// list as "nothing owned". Both request collections come from the same transaction.
    /// </summary>
    public class RelinquishElementsResponse : ModelRestResponse
    {
        /// <summary>
        /// If the Relinquish was successful, gives a complete listing of the owned elements, including ones that were
        /// not relinquished (previously owned by someone else). This information can be used to assume ownership of 
        /// these elements. An empty list indicates the relinquish was unsuccessful.
        /// </summary>
        public IEnumerable<OwnedElement> UpdatedOwnedElements { get; set; }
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
