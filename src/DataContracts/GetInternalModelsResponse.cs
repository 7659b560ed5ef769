using Autodesk.Http;
using Autodesk.Http.Reflection;
using System;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Derives from RestResponse, not ModelRestResponse, so it has no Code or Message. ProjectId is
    /// a string, while C4RProjectGuid is a Guid.
    /// </summary>
    public class GetInternalModelsResponse : RestResponse
    {
        /// <summary>
        /// Mandatory Hub ID
        /// </summary>
        public string HubId { get; set; }
        /// <summary>
        /// Project ID
        /// </summary>
        public string ProjectId { get; set; }
        /// <summary>
        /// Friendly Project Name
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// C4R Project guid
        /// </summary>
        public Guid C4RProjectGuid { get; set; }

        /// <summary>
        /// C4RModels returned
        /// </summary>
        public IEnumerable<InternalModelDto> C4RModels { get; set; }
    }

    /// <summary>
    /// Mirrors Model without Users or ParentURN. ModelType is a plain string here rather than the
    /// ModelType type. DeletedTime is null when there is no deletion time.
    /// </summary>
    public class InternalModelDto
    {
        /// <summary>
        /// Unique ID of the model
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Friendly Model Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// URN of the model
        /// </summary>
        public string LineageURN { get; set; }
        /// <summary>
        /// Logical path of the model
        /// </summary>
        public string LogicalPath { get; set; }
        /// <summary>
        /// Last person to edit the model
        /// </summary>
        public string LastUserEdited { get; set; }
        /// <summary>
        /// Last time the model was edited
        /// </summary>
        public DateTime LastTimeModified { get; set; }
        /// <summary>
        /// Type of the model
        /// </summary>
        public string ModelType { get; set; }
        /// <summary>
        /// Time it was deleted if it was deleted
        /// </summary>
        public DateTime? DeletedTime { get; set; }
        /// <summary>
        /// ID of the user that deleted the model
        /// </summary>
        public string DeletedBy { get; set; }
    }
}
