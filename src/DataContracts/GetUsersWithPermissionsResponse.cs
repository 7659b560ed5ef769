/*
 * Response listing users, carrying ModelRestResponse's Code and Message too.
 */
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class GetUsersWithPermissionsResponse : ModelRestResponse
    {
        public IEnumerable<User> Users { get; set; }
    }
}
