/*
 * Pairs an access GUID with a GUID for the model creation episode.
 */
using System;

namespace Autodesk.C4R.Model.Client.DataContracts.ModelData
{
    public class DataAccessToken
    {
        public Guid AccessGuid { get; set; }
        public Guid ModelCreationEpisode { get; set; }
    }
}
