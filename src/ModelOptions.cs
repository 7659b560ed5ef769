/*
 * Settings for AddModelDefault; a positive Retries enables retry with that count, and the default
 * is three.
 */
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;

namespace Autodesk.C4R.Model.Client
{
    public class ModelOptions
    {
        public RestClientOptions RestClientOptions { get; set; }

        public int Retries { get; set; } = 3;

        public bool RetryAfter { get; set; } = true;

        public CircuitBreakerConfig CircuitBreaker { get; set; }
    }
}
