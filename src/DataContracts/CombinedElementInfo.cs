namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Pairs an element's ownership record with its client-side state for one dictionary entry.
    /// </summary>
    public class CombinedElementInfo
    {
        /// <summary>
        /// Ownership information for the element.
        /// </summary>
        public OwnedElement OwnedElement { get; set; }
        /// <summary>
        /// Client side information about the state of the element.
        /// </summary>
        public ActiveElement ActiveElement { get; set; }
    }
}
