namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Used for reporting data attributes for an element checked out.
    /// </summary>
    public class ActiveElement : Element
    {
        /// <summary>
        /// Id of the episode at which the element was modified
        /// </summary>
        public int ModifiedAtEpisodeId { get; set; }
        /// <summary>
        /// Latest version where element last modified
        /// </summary>
        public int ModelVersion { get; set; }
        /// <summary>
        /// Id of user that last modified the element
        /// </summary>
        public int ModificationUserId { get; set; }
        /// <summary>
        /// set to true if element has been deleted after the x version indicated.
        /// </summary>
        public bool IsDeleted { get; set; }
    }
}
