using System;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// RequestId is marshalled here, whereas EditingRequestUpdateRequest marks its RequestId
    /// MarshalIgnore.
    /// </summary>
    public class RetractEditingRequestRequest : ModelBasedRequest
    {
        /// <summary>
        /// ID of editing request to retract
        /// </summary>
        public Guid RequestId { get; set; }
    }
}
