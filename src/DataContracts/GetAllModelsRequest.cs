using Autodesk.Http;
using Autodesk.Http.Reflection;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// ProjectId is a string here but a Guid in GetModelRequest and DeleteModelRequest. Each
    /// property fills its placeholder in the path or query template by name. Ids is a collection,
    /// yet it feeds the single ids= parameter.
    /// </summary>
    public class GetAllModelsRequest : RestRequest
    {
        /// <summary>
        /// RESTful API: Project Id that the models are in
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// RESTful API Query parameter: If true, also include models previously marked as deleted.
        /// </summary>
        public bool IncludeDeletedModels { get; set; }

        /// <summary>
        /// RESTful API Query parameter: Optional, when present asks service to only return 
        /// models to service name as used by other services as reported in the url. That is,
        /// if another service refers to C4R as 'c4r', then use that string.
        /// </summary>
        public string ExternalService { get; set; }

        /// <summary>
        /// RESTful API Query parameter: Optional, when present asks service to only return
        /// the models who's URN matches any present in the set.
        /// </summary>
        public ICollection<string> Ids { get; set; }
        /// <summary>
        /// RESTful API Query parameter: Optional, when present asks service to only return
        /// models who's source field matches the value provided. Conceptually, this refers to 
        /// the source service that the model was created by. For example, 'c4r'
        /// </summary>
        public string Source { get; set; }
    }
}
