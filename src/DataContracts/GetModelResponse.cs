/*
 * Response to GetModelAsync, holding the single Model read for the requested project and model.
 */
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class GetModelResponse : RestResponse
    {
        /// <summary>
        /// Model instance
        /// </summary>
        [MarshalTarget]
        public Model Model { get; set; }
    }
}
