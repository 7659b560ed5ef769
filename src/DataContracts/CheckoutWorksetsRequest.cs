using System.Collections.Generic;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// AllOrNone carries MarshalIgnore, unlike WorksetsToCheckout, so it is not marshalled with the
    /// worksets.
    /// </summary>
    public class CheckoutWorksetsRequest : ModelBasedRequest
    {
        /// <summary>
        /// Worksets to checkout; ModelVersion not used
        /// </summary>
        public IEnumerable<Workset> WorksetsToCheckout { get; set; }
        
        /// <summary>
        /// Whether or not the request should fail if any workset fails
        /// </summary>
        [MarshalIgnore]
        public bool AllOrNone { get; set; }
    }
}
