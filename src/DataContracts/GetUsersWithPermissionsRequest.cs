using Autodesk.Http;
using Autodesk.Http.Reflection;
using System;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Retrieves the unique users that either have Elements or Worksets checked out in the model.
    /// </summary>
    public class GetUsersWithPermissionsRequest : RestRequest
    {
        /// <summary>
        /// Both ids carry MarshalIgnore. Unlike ModelBasedRequest, this request sends no local
        /// version headers.
        /// </summary>
        [MarshalIgnore]
        public Guid ProjectGuid { get; set; }

        [MarshalIgnore]
        public Guid ModelGuid { get; set; }
    }
}
