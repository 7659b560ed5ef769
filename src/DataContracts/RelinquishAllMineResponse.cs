/*
 * Relinquish-all response with exactly the fields of RelinquishUsersResponse.
 */
using Autodesk.Http;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class RelinquishAllMineResponse : RelinquishUsersResponse { }
}
