using System;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// RequestGuid is the value that update and retract requests take as RequestId. Deleted
    /// requests are reported by this Guid alone.
    /// </summary>
    public class EditingRequest
    {
        /// <summary>
        /// Unique GUID for the request.
        /// </summary>
        public Guid RequestGuid { get; set; }
        /// <summary>
        /// OE Id of requesting user
        /// </summary>
        public int RequestorId { get; set; }
        /// <summary>
        /// Date request was placed
        /// </summary>
        public DateTime DateRequested { get; set; }
        /// <summary>
        /// Elements for the request
        /// </summary>
        public IEnumerable<OwnedElement> Elements { get; set; }
    }
}
