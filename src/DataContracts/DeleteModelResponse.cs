/*
 * Response to DeleteModelAsync; it adds no members beyond RestResponse.
 */
using Autodesk.Http;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class DeleteModelResponse : RestResponse { }
}
