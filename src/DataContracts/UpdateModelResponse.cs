/*
 * Response holding the model returned by an update.
 */
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class UpdateModelResponse : Http.RestResponse
    {
        [MarshalTarget]
        public Model Model { get; set; }
    }
}
