/*
 * Request to update a model within a project.
 */
using System;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class UpdateModelRequest : Http.RestRequest
    {
        public Guid ProjectId { get; set; }

        /// <summary>
        /// Reads Model.Id, so this throws NullReferenceException while Model is null.
        /// </summary>
        public Guid ModelId => Model.Id;

        [MarshalTarget]
        public Model Model { get; set; }
    }
}
