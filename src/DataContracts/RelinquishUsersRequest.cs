using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Users holds int user ids, not User objects.
    /// </summary>
    public class RelinquishUsersRequest : ModelBasedRequest
    {
        /// <summary>
        /// User whose ownership should be relinquished
        /// </summary>
        public IEnumerable<int> Users { get; set; }
    }
}
