using System;
using System.Collections.Generic;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// RequestId carries MarshalIgnore, so it is not marshalled with RequestStatus.
    /// ElementIdsToExclude takes bare element ids, not Element objects.
    /// </summary>
    public class EditingRequestUpdateRequest : ModelBasedRequest
    {
        /// <summary>
        /// The GUID of the editing request being updated
        /// </summary>
        [MarshalIgnore]
        public Guid RequestId { get; set; }
        /// <summary>
        /// The latest status of the request being updated
        /// </summary>
        public EditingRequestStatus RequestStatus { get; set; }
        /// <summary>
        /// List of elements to exclude from the ORES request
        /// </summary>
        public IEnumerable<int> ElementIdsToExclude { get; set; }

    }
}
