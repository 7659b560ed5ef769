// Stands in for the maker's outside library (Autodesk.Http.Pipeline), which no registry serves.
using Autodesk.Extensions;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// Holds the handlers that every call of a client passes through, in the order they were added.
    /// </summary>
    public interface IRestClientPipelineBuilder
    {
        IRestClientPipelineBuilder Add(RestClientPipelineDelegatingHandler handler);

        /// <summary>
        /// Runs the call through the handlers and then sends it.
        /// </summary>
        Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken);
    }

    public class RestClientPipelineBuilder : IRestClientPipelineBuilder
    {
        private RestClientPipelineDelegatingHandler _first;
        private RestClientPipelineDelegatingHandler _last;

        public IRestClientPipelineBuilder Add(RestClientPipelineDelegatingHandler handler)
        {
            Check.IsNotNull(handler, nameof(handler));
            if (_last == null) _first = handler;
            else _last.Next = handler;
            _last = handler;
            return this;
        }

        public Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
            => _first != null
                ? _first.InvokeAsync(context, cancellationToken)
                : RestClientPipelineDelegatingHandler.SendAsync(context, cancellationToken);
    }

    /// <summary>
    /// One step of a pipeline. InvokeAsync calls the next step; after the last one the request is
    /// sent and the response set on the context.
    /// </summary>
    public abstract class RestClientPipelineDelegatingHandler
    {
        internal RestClientPipelineDelegatingHandler Next { get; set; }

        public virtual Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
            => Next != null ? Next.InvokeAsync(context, cancellationToken) : SendAsync(context, cancellationToken);

        internal static async Task SendAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            var transport = ((RestClientContext)context).Transport;
            context.ResponseContext.HttpResponse = await transport(context.RequestContext.HttpRequest, cancellationToken).ConfigureAwait(false);
        }
    }
}
