using System;
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// ProjectId and ModelId fill the route placeholders by name, so these property names must
    /// match the template.
    /// </summary>
    public class DeleteModelRequest : RestRequest
    {
        /// <summary>
        /// RESTful API: Project Id that the model is in
        /// </summary>
        public Guid ProjectId { get; set; }
        /// <summary>
        /// RESTful API: Model Id of the model to delete
        /// </summary>
        public Guid ModelId { get; set; }
    }
}
