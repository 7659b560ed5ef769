using Autodesk.Http;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    /// <summary>
    /// Baseline response used for conveying a "C4RError" to clients in lieu of/in addition to using
    /// http response codes only.
    /// </summary>
    public class ModelRestResponse : RestResponse
    {
        /// <summary>
        /// The strongly typed error code, if set. This can be used for polymorphic conditional logic in lieu of
        /// exceptions.
        /// </summary>
        /// <remarks>
        /// It is recommended that application logic given here, but due to the polymorphic deserialization, there
        /// might be a need for a generic handler in rem to allow for new/unknown codes.
        /// </remarks>
        public string Code { get; set; }
        /// <summary>
        /// The message associated with the code; human-readable.
        /// </summary>
        public string Message { get; set; }
    }
}
