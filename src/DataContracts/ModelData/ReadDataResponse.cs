/*
 * Result of a model data read: base and target versions with their timeline versions, whether the
 * target is active and latest, the data resources and an access token.
 */
using System.Collections.Generic;

namespace Autodesk.C4R.Model.Client.DataContracts.ModelData
{
    public class ReadDataResponse : ModelRestResponse
    {
        public int BaseVersion { get; set; }

        public int BaseTimelineVersion { get; set; }

        public int TargetVersion { get; set; }

        public int TargetTimelineVersion { get; set; }

        public bool IsTargetActive { get; set; }

        public bool IsTargetLatest { get; set; }

        public bool ClientHadSwcWithoutSaveError { get; set; }
        
        /// <summary>
        /// Each integer key maps to its own list of resources.
        /// </summary>
        public IDictionary<int, IList<DataResource>> DataResources { get; set; }

        public DataAccessToken DataAccessToken { get; set; }
    }
}
