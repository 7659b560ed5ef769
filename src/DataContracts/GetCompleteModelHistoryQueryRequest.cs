using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Offset and Limit page through episodes in OrderBy order. The response reports them back in
    /// Criteria.
    /// </summary>
    public class GetCompleteModelHistoryQueryRequest : ModelBasedRequest
    {
        /// <summary>
        /// Ordering of query
        /// </summary>
        public ModelHistoryOrder OrderBy { get; set; }
        /// <summary>
        /// number of episodes to skip
        /// </summary>
        public int Offset { get; set; }
        /// <summary>
        /// max queryresults desired
        /// </summary>
        public int Limit { get; set; }
    }
}
