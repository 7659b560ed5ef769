using Autodesk.Http;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Pairs a workset's ownership record with its client-side state for one dictionary entry.
    /// </summary>
    public class CombinedWorksetInfo
    {
        /// <summary>
        /// Ownership information for the workset
        /// </summary>
        public OwnedWorkset OwnedWorkset { get; set; }
        /// <summary>
        /// Client side information about the state of the workset.
        /// </summary>
        public ActiveWorkset ActiveWorkset { get; set; }
    }
}
