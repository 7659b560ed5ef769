/*
 * Identifies one model resource by revision, number, file name and episode GUID;
 * DownloadableResourceInfo pairs it with a download Uri.
 */
using System;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Describes a model resource
    /// </summary>
    public class ModelResource
    {
        public uint ResourceRevision { get; set; }

        public uint ResourceNumber { get; set; }

        public string ResourceFileName { get; set; }

        public Guid LatestEpisodeGuid { get; set; }
    }
}
