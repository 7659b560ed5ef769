using System;
using Autodesk.Http;
using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// A request intended for a model. The Project GUID, Model GUID and local model version and 
    /// episode guid are required parameters. Also, the client model GUID and local machine name are
    /// used for tracking co-session owner internally. 
    /// </summary>
    public class ModelBasedRequest : RestRequest
    {
        /// <summary>
        /// ProjectGuid and ModelGuid carry MarshalIgnore. The four fields below go out as
        /// x-ads-rvt-* headers instead.
        /// </summary>
        [MarshalIgnore]
        public Guid ProjectGuid { get; set; }

        [MarshalIgnore]
        public Guid ModelGuid { get; set; }
        /// <summary>
        /// The version of the model that the client is operating on
        /// </summary>
        [MarshalHeader(HeaderName = "x-ads-rvt-localModelVersion")]
        public int LocalModelVersion { get; set; }
        /// <summary>
        /// The GUID of the model as the plugin has it. Used in conjunction with the local machine name to create
        /// the co-session owner string.
        /// </summary>
        [MarshalHeader(HeaderName = "x-ads-rvt-clientModelGuid")]
        public Guid ClientModelGuid { get; set; }

        /// <summary>
        /// These header names start with "x-ads", so the logging handler records all four values,
        /// including the machine name, in every request event. None of them is on its redaction
        /// list.
        /// </summary>
        [MarshalHeader(HeaderName = "x-ads-rvt-localLatestEpisodeGuid")]
        public Guid LatestEpisodeGuid { get; set; }
        /// <summary>
        /// The machine name that the plugin is running on. Used in conjunction with the client model GUID to create
        /// the co-session owner string.
        /// </summary>
        [MarshalHeader(HeaderName = "x-ads-rvt-localMachineName")]
        public string LocalMachineName { get; set; }
    }
}
