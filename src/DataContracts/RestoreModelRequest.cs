using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// ToVersion is a model version. RestoreToTimelineVersionModelRequest restores by timeline
    /// version instead.
    /// </summary>
    public class RestoreModelRequest : ModelBasedRequest
    {
        /// <summary>
        /// Model to restore version to
        /// </summary>
        public int ToVersion { get; set; }
    }
}
