using System;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Pairs resource metadata with the signed URI from which the resource itself is downloaded.
    /// </summary>
    public class DownloadableResourceInfo
    {
        /// <summary>
        /// Resource information to present to the client
        /// </summary>
        public ModelResource ResourceInfo { get; set; }
        /// <summary>
        /// Signed Uri from the document store to be used for downloading the actual 
        /// resource from azure storage
        /// </summary>
        public Uri SignedUri { get; set; }
    }
}
