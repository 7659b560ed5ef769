namespace Autodesk.C4R.Model.Client.Logging
{
    /// <summary>
    /// http fields relevant to logging
    /// </summary>
    public static class HttpLoggingFields
    {
        /// <summary>
        /// Start time of event
        /// </summary>
        public static readonly string StartTime    = "start_time";
        
        /// <summary>
        /// Duration in milliseconds
        /// </summary>
        public static readonly string Duration     = "duration";
        
        /// <summary>
        /// Http method used in event
        /// </summary>
        public static readonly string Method       = "http_method";
        
        /// <summary>
        /// Http headers in request
        /// </summary>
        public static readonly string RequestHeaders  = "http_request_headers";
        
        /// <summary>
        /// Http response code returned
        /// </summary>
        public static readonly string ResponseCode = "http_response_code";
        
        /// <summary>
        /// Http headers in response
        /// </summary>
        public static readonly string ResponseHeaders = "http_response_headers";
        
        /// <summary>
        /// Http request uri
        /// </summary>
        public static readonly string Url          = "http_url";
    }
}
