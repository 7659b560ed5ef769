using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Relinquishing a workset can move its elements, so list in ElementsToKeep every element that
    /// must stay where it is.
    /// </summary>
    public class RelinquishWorksetsRequest : ModelBasedRequest
    {
        /// <summary>
        /// Worksets being relinquished
        /// </summary>
        public IEnumerable<Workset> WorksetsToRelinquish { get; set; }
        /// <summary>
        /// ElementIds that should remain with the current worksets instead of being assigned to the open
        /// or fallback workset
        /// </summary>
        public IEnumerable<Element> ElementsToKeep { get; set; }
        
    }
}
