/*
 * Response to a paged model history query: Result holds the episodes, and Criteria holds an order,
 * offset and limit, matching GetCompleteModelHistoryQueryRequest's OrderBy, Offset and Limit.
 */
using Autodesk.Http;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class GetCompleteModelHistoryResponse : ModelRestResponse
    {
        public CompleteModelHistoryQueryCriteria Criteria { get; set; }

        public IEnumerable<CompleteModelHistoryDto> Result { get; set; }

        public class CompleteModelHistoryQueryCriteria
        {
            public ModelHistoryOrder Order { get; set; }
            public int Offset { get; set; }
            public int Limit { get; set; }
        }
    }
}
