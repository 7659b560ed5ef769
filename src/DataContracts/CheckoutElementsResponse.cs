using Autodesk.Http;
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Inherits Code and Message, so a service error can arrive in the body as well as through the
    /// status code. Expect null values in ElementInformation.
    /// </summary>
    public class CheckoutElementsResponse : ModelRestResponse
    {
        /// <summary>
        /// The dictionary of combined information (from the ActiveElements
        /// and the OwnedElements) for each of the checked out elements. Failed checkouts are <code>null</code>.
        /// </summary>
        public IDictionary<int, CombinedElementInfo> ElementInformation { get; set; }
        /// <summary>
        /// The Worksets that were created by this call
        /// </summary>
        public IEnumerable<OwnedWorkset> OwnedWorksets { get; set; }
        /// <summary>
        /// If the ORES approach was used to get the elements instead of immediately checking them out,
        /// this describes that request
        /// </summary>
        public EditingRequest EditingRequestPlaced { get; set; }
        
        /// <summary>
        /// List of users whose Element ownership was involved in the elements being checked.
        /// </summary>
        public IEnumerable<User> Users { get; set; }
    }
}
