using System.Collections.Generic;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Elements need only ElementId and WorksetId. Project and model come from the base request
    /// along with its version headers.
    /// </summary>
    public class CheckoutElementsRequest : ModelBasedRequest
    {
        /// <summary>
        /// Elements to checkout; ModelVersion not used
        /// </summary>
        public IEnumerable<Element> ElementsToCheckout { get; set; }
        
        /// <summary>
        /// Whether or not ORES approached checkout should occur if elements are owned by other users
        /// </summary>
        public bool EditingRequestAllowed { get; set; }
        /// <summary>
        /// Whether or not these are coming from a precheckout person-wide scan
        /// </summary>
        public bool Precheckout { get; set; }
        
    }
}
