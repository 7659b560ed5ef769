using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.Pipeline;
using Autodesk.Logging;
using Microsoft.Extensions.Logging;

namespace Autodesk.C4R.Model.Client.Logging
{
    /// <summary>
    /// A RestClientPipelineDelegatingHandler that performs logging operations. This handler uses
    /// the context, event and Logger based on the current invocation instance.
    /// </summary>
    public class ModelLoggingHandler : RestClientPipelineDelegatingHandler
    {
        private readonly ILogger _logger;
        private readonly IContextBuilder _contextBuilder;
        private readonly IEventBuilder _eventBuilder;

        /// <summary>
        /// Creates a LoggingHandler using the supplied Logger, IContextBulder and IEventBuilder
        /// </summary>
        /// <param name="logger">Logger used by Handler</param>
        /// <param name="contextBuilder">ContextBuilder used by the Handler</param>
        /// <param name="eventBuilder">EventBuilder used by the Handler</param>
        public ModelLoggingHandler(ILogger logger, IContextBuilder contextBuilder, IEventBuilder eventBuilder)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(contextBuilder, nameof(contextBuilder));
            Check.IsNotNull(eventBuilder, nameof(eventBuilder));

            _logger = logger;
            _contextBuilder = contextBuilder;
            _eventBuilder = eventBuilder;
        }

        /// <summary>
        /// Creates a LoggingHandler using supplied Logger and standard ContextBuilder and EventBuilder
        /// </summary>
        /// <param name="logger">Logger used by Handler</param>
        public ModelLoggingHandler(ILogger logger)
            : this(logger, new DefaultContextBuilder(), new ModelClientEventBuilder())
        {
        }

        /// <inheritdoc />
        public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            // Started before the scope is built, so building the scope counts toward the duration.
            var stopwatch = Stopwatch.StartNew();

            var scope = _contextBuilder.BuildContext(context);
            //avoid using await within the catch block.
            ExceptionDispatchInfo caughtException = null;
            // The scope stays open through the finally block, so both the success entry and the
            // error entry carry its context.
            using (_logger.BeginScope(scope))
            {
                try
                {
                    // Nothing after this needs the caller's synchronization context.
                    await base.InvokeAsync(context, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Captured rather than rethrown, so the event is built and logged first.
                    // Capture keeps the original stack trace for the later rethrow.
                    caughtException = ExceptionDispatchInfo.Capture(ex);
                }
                finally
                {
                    stopwatch.Stop();
                    // Whole milliseconds, so a call under 1 ms gives 0, and the builder then omits
                    // the duration.
                    var eventData = _eventBuilder.BuildEvent(context, stopwatch.ElapsedMilliseconds);
                    if (caughtException != null)
                    {
                        // Failures log at Error with the exception and successes at Information.
                        // The event id is always 0.
                        _logger.Log(LogLevel.Error, 0, eventData, caughtException.SourceException, (state, exception) => string.Join(", ", state));
                        // Rethrows the original exception with its stack, after logging, while
                        // still inside the scope.
                        caughtException.Throw();
                    }
                    else
                    {
                        _logger.Log(LogLevel.Information, 0, eventData, null, (state, exception) => string.Join(", ", state));
                    }
                }
            }
        }
    }

}
