using Autodesk.Http;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// ProjectId fills the {ProjectId} placeholder of the v2 projects route.
    /// </summary>
    public class GetInternalModelsRequest : RestRequest
    {
        /// <summary>
        /// RESTful API: Project Id that the models are in
        /// </summary>
        public string ProjectId { get; set; }
    }
}
