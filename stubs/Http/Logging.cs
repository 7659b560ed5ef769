// Stands in for the maker's outside library (Autodesk.Logging), which no registry serves.
using Autodesk.Http;

namespace Autodesk.Logging
{
    /// <summary>
    /// Builds the logging scope of one call.
    /// </summary>
    public interface IContextBuilder
    {
        object BuildContext(IRestClientContext context);
    }

    /// <summary>
    /// The scope is the request's method and URL.
    /// </summary>
    public class DefaultContextBuilder : IContextBuilder
    {
        public object BuildContext(IRestClientContext context)
        {
            var request = context.RequestContext.HttpRequest;
            return $"{request.Method} {request.RequestUri}";
        }
    }

    /// <summary>
    /// Builds the fields logged for one call.
    /// </summary>
    public interface IEventBuilder
    {
        Dictionary<string, object> BuildEvent(IRestClientContext clientContext);

        Dictionary<string, object> BuildEvent(IRestClientContext clientContext, long durationInMilliseconds);
    }
}
