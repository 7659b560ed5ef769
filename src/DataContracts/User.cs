/*
 * Pairs a user's numeric id with their user name.
 */
namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class User
    {
        public int UserId { get; set; }

        public string UserName { get; set; }
    }
}
