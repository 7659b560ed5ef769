using Autodesk.Http;
using Autodesk.Http.Reflection;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// At most 200 models come back per call, and a 204 status signals more. Models alone therefore
    /// may not be the full set.
    /// </summary>
    public class GetAllModelsResponse : RestResponse
    {
        /// <summary>
        /// An enumerable containing all the models queried for
        /// </summary>
        [MarshalTarget]
        public IEnumerable<Model> Models { get; set; }
    }
}
