using Autodesk.Http;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Both dictionaries empty means failure. Read Code and Message to tell that apart from a
    /// successful call, and test Count as well as null.
    /// </summary>
    public class RelinquishWorksetsResponse : ModelRestResponse
    {
        /// <summary>
        /// If the Relinquish was successful, gives a complete listing of the owned elements and worksets, including ones
        /// that were not relinquished (previously owned by someone else). 
        /// This information can be used to assume ownership of these elements. An empty list indicates
        /// the relinquish was unsuccessful.
        /// </summary>
        public IDictionary<int, CombinedElementInfo> ElementInformation { get; set; }
        
        /// <summary>
        /// If the Relinquish was successful, gives a complete listing of the worksets and active workset information, including ones
        /// that were not relinquished (previously owned by someone else). 
        /// This information can be used to assume ownership of these worksets. An empty list indicates
        /// the relinquish was unsuccessful.
        /// </summary>
        public IDictionary<int, CombinedWorksetInfo> WorksetInformation { get; set; }

        /// <summary>
        /// Users involved in the relinquish, as in the other ownership responses.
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
