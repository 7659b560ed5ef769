/*
 * Request to read model data at a chosen target version.
 */
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts.ModelData
{
    public class ReadDataRequest : ModelBasedRequest
    {
        [MarshalIgnore]
        public int TargetVersion { get; set; }
    }
}
