using Autodesk.Http;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Failures differ between the two maps: a failed element has a null value, while a failed
    /// workset has no key at all. Test each map accordingly.
    /// </summary>
    public class CheckoutWorksetsResponse : ModelRestResponse
    {
        /// <summary>
        /// The dictionary of combined information (from the ActiveElements
        /// and the OwnedElements) for each of the checked out elements. Failed checkouts are <code>null</code>.
        /// </summary>
        public IDictionary<int, CombinedElementInfo> ElementInformation { get; set; }
        
        /// <summary>
        /// Dictionary of combined workset and active workset info for each workset checked out. 
        /// Failed checkouts do not have entries.
        /// </summary>
        public IDictionary<int, CombinedWorksetInfo> WorksetInformation { get; set; }
        
        /// <summary>
        /// List of users whose element ownership was involved in worksets being checked out.
        /// </summary>
        public IEnumerable<User> Users { get; set; }
    }
}
