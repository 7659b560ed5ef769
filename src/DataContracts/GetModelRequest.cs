using System;
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Both ids are Guids and fill the route placeholders by name.
    /// </summary>
    public class GetModelRequest : RestRequest
    {
        /// <summary>
        /// RESTful API: Project Id that the model is in
        /// </summary>
        public Guid ProjectId { get; set; }
        /// <summary>
        /// RESTful API: Model Id of the model to retrieve
        /// </summary>
        public Guid ModelId { get; set; }

    }
}
