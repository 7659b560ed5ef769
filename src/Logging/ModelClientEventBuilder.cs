/*
 * Turns a REST call's context into a dictionary of logging fields: start time, method, URL and
 * request headers, plus duration, status code and response headers when available. Header
 * collections are flattened into name-to-value maps, filtered to names starting with the x-ads
 * prefix, stripped of a few sensitive names, and rendered as one brace-wrapped, comma-separated
 * string. ModelLoggingHandler calls the two-argument overload once the pipeline call ends, passing
 * the elapsed milliseconds.
 */
using Autodesk.Http;
using Autodesk.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Autodesk.Extensions;

namespace Autodesk.C4R.Model.Client.Logging
{
    /// <summary>
    /// Implements IEventBuilder to create relevant httpevent from current context
    /// </summary>
    public class ModelClientEventBuilder : IEventBuilder
    {
        /// <summary>
        /// Only headers whose names start with this prefix are logged; the check is case-sensitive,
        /// so X-ADS-Foo would be left out.
        /// </summary>
        private static readonly string _headerPrefix = "x-ads";

        /// <inheritdoc />
        public Dictionary<string, object> BuildEvent(IRestClientContext clientContext)
        {
            // Passing -1 adds no duration field and makes the start time now, because Math.Max(-1,
            // 0) is 0.
            return BuildEvent(clientContext, -1);
        }

        /// <inheritdoc />
        public Dictionary<string, object> BuildEvent(IRestClientContext clientContext, long durationInMilliseconds)
        {
            Check.IsNotNull(clientContext, nameof(clientContext));

            HttpRequestMessage httpRequestMessage = clientContext.RequestContext.HttpRequest;
            // ResponseContext may be null; the null-conditional then yields null, and the response
            // block below is skipped.
            HttpResponseMessage httpResponseMessage = clientContext.ResponseContext?.HttpResponse;

            var data = new Dictionary<string, object>
            {
                // The event is built once the call has ended, so a known duration is taken back off.
                { HttpLoggingFields.StartTime, DateTime.UtcNow.AddMilliseconds(-Math.Max(durationInMilliseconds, 0)) },
                { HttpLoggingFields.Method, httpRequestMessage.Method?.Method},
                { HttpLoggingFields.Url, httpRequestMessage.RequestUri },
                { HttpLoggingFields.RequestHeaders, ToHeadersString(HeadersToMap(httpRequestMessage.Headers), _headerPrefix) }
            };

            // Zero counts as unknown, so a call timed at 0 ms gets no duration field.
            if (durationInMilliseconds > 0)
            {
                data.Add(HttpLoggingFields.Duration, durationInMilliseconds);
            }

            if (httpResponseMessage != null)
            {
                data.Add(HttpLoggingFields.ResponseCode, clientContext.ResponseContext?.HttpResponse?.StatusCode);
                // Response headers go through the same prefix filter and redaction as request
                // headers.
                var responseHeaders = ToHeadersString(HeadersToMap(httpResponseMessage.Headers), _headerPrefix);
                // Request headers are always added, even as an empty string, but response headers
                // are left out when nothing survives the filter.
                if (!string.IsNullOrWhiteSpace(responseHeaders))
                {
                    data.Add(HttpLoggingFields.ResponseHeaders, responseHeaders);
                }
            }

            return data;
        }

        private static IDictionary<string, string> HeadersToMap(HttpHeaders headers)
        {
            // Multi-valued headers are joined with semicolons, so the values a and b become a;b.
            return headers?.ToDictionary(
                h => h.Key,
                h => string.Join(";", h.Value));
        }

        private static string ToHeadersString(IDictionary<string, string> headers, string headerPrefix)
        {
            var headerList = headers?.Select(header =>
            {
                if (headerPrefix != null && !header.Key.StartsWith(headerPrefix)) return null;

                // A null from the redaction check drops the whole header rather than masking its
                // value.
                var value = RedactedHeaderValue(header.Key, header.Value);
                if (value == null) return null;

                // Each kept header becomes name=value, for example x-ads-foo=1.
                return $"{header.Key}={value}";
            }).Where(s => s != null);

            return BuildHeaderString(headerList);
        }

        private static string BuildHeaderString(IEnumerable<string> list)
        {
            // With no headers left the result is an empty string, not {}.
            if (list == null || !list.Any()) return string.Empty;
            // For example, two kept headers give {x-ads-a=1,x-ads-b=2}.
            return "{" + string.Join(",", list) + "}";
        }

        // provides minimal redaction service for specific tokens/secrets
        private static string RedactedHeaderValue(string name, string value)
        {
            // Names are compared ignoring case, so AUTHORIZATION is caught as well as
            // Authorization.
            if (name.Equals("x-ads-gateway-secret", StringComparison.OrdinalIgnoreCase) ||
                name.Equals("x-ads-developer-email", StringComparison.OrdinalIgnoreCase) ||
                name.Equals("x-forwarded-for", StringComparison.OrdinalIgnoreCase) ||
                name.Equals("Authorization", StringComparison.OrdinalIgnoreCase)) return null;
            return value;
        }
    }
}
