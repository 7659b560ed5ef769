/*
 * Model record returned one at a time by GetModelResponse and as a list by GetAllModelsResponse,
 * holding identity, naming, last edit, type, deletion and lineage fields.
 */
using System;
using Autodesk.Http.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class Model
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string LogicalPath { get; set; }

        public string LastUserEdited { get; set; }

        public DateTime LastTimeModified { get; set; }

        // serialization will be customized via solution specific Serialization provider
        public ModelType ModelType { get; set; }

        /// <summary>
        /// Nullable, so a model with no deletion time can leave it null;
        /// GetAllModelsRequest.IncludeDeletedModels asks for deleted models to be listed too.
        /// </summary>
        public DateTime? DeletedTime { get; set; }

        public string DeletedBy { get; set; }

        public string[] Users { get; set; }

        public string LineageURN { get; set; }

        public string ParentURN { get; set; }
    }
}
