/*
 * Model-based relinquish request that names a single user through UserId.
 */
namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class RelinquishAllMineRequest : ModelBasedRequest
    {
        public int UserId { get; set; }
    }
}
