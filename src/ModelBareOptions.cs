using Autodesk.Http;
using Autodesk.Http.Pipeline;

namespace Autodesk.C4R.Model.Client
{
    /// <summary>
    /// ModelBareOptions is a class that wraps options for rest client.
    /// </summary>
    public class ModelBareOptions
    {
        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        public RestClientOptions RestClientOptions { get; set; }

        /// <summary>
        /// Gets or sets the optional builder
        /// </summary>
        /// <value>
        /// The builder.
        /// </value>
        public IRestClientPipelineBuilder Builder { get; set; }
    }
}
