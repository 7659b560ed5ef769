/*
 * Model-based request naming the elements, each by element id and workset id, to relinquish.
 */
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class RelinquishElementsRequest : ModelBasedRequest
    {
        /// <summary>
        /// Elements being relinquished
        /// </summary>
        public IEnumerable<Element> ElementsToRelinquish { get; set; }
        
    }
}
