/*
 * Identifies a workset by integer id; subclasses add either a deleted flag with its modifying
 * episode, or an owner id.
 */
namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class Workset
    {
        public int WorksetId { get; set; }
    }

    public class ActiveWorkset : Workset
    {
        public int ModifiedAtEpisodeId { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class OwnedWorkset : Workset
    {
        public int Owner { get; set; }
    }
}
