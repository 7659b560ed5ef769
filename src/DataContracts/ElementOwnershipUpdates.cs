using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Both lists use the base Element type, so no owner or version is carried. Only ElementId and
    /// WorksetId matter.
    /// </summary>
    public class ElementOwnershipUpdates
    {
        /// <summary>
        /// The elements that are being checked out by the user. These should only contain the ElementId
        /// and the WorksetId
        /// </summary>
        public IEnumerable<Element> Checkout { get; set; }
        /// <summary>
        /// The elements that are being relinquished by the user. These should only contain the ElementId
        /// and the WorksetId
        /// </summary>
        public IEnumerable<Element> Relinquish { get; set; }
    }
}
