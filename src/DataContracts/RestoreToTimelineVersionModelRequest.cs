using Autodesk.Http.Reflection;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class RestoreToTimelineVersionModelRequest : ModelBasedRequest
    {
        /// <summary>
        /// Model Timeline Version to restore to
        /// </summary>
        public int ToTimelineVersion { get; set; }
        /// <summary>
        /// Free text. The response returns a Comment field as well.
        /// </summary>
        public string Comment { get; set; }
    }
}
