// Stands in for the maker's outside library (Autodesk.Http.CircuitBreaker), which no registry serves.
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;

namespace Autodesk.Http.CircuitBreaker
{
    /// <summary>
    /// FailureThreshold failures in a row make later calls fail at once, without sending, until
    /// BreakDuration has passed.
    /// </summary>
    public class CircuitBreakerConfig
    {
        public int FailureThreshold { get; set; } = 5;

        public TimeSpan BreakDuration { get; set; } = TimeSpan.FromSeconds(30);
    }

    internal sealed class CircuitBreakerHandler : RestClientPipelineDelegatingHandler
    {
        private readonly object _lock = new object();
        private readonly CircuitBreakerConfig _config;
        private int _failures;
        private DateTime _openUntil;

        public CircuitBreakerHandler(CircuitBreakerConfig config)
        {
            _config = config;
        }

        public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            lock (_lock)
            {
                if (DateTime.UtcNow < _openUntil) throw new HttpRequestException($"The circuit is open until {_openUntil:O}.");
            }

            try
            {
                await base.InvokeAsync(context, cancellationToken).ConfigureAwait(false);
            }
            catch (HttpRequestException)
            {
                Record(true);
                throw;
            }

            Record(RetryHandler.IsTransient(context.ResponseContext.HttpResponse));
        }

        private void Record(bool failed)
        {
            lock (_lock)
            {
                _failures = failed ? _failures + 1 : 0;
                if (_failures < _config.FailureThreshold) return;
                _openUntil = DateTime.UtcNow + _config.BreakDuration;
                _failures = 0;
            }
        }
    }
}
