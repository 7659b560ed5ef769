/*
 * Retract response holding only ModelRestResponse's Code and Message.
 */
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class RetractEditingRequestResponse : ModelRestResponse
    {
    }
}
