/*
 * Checks the logging handler that can sit in a client pipeline, and the event builder behind it,
 * against the running service and against a closed port. One test makes a successful call and
 * inspects the single log entry's fields and rendered message. Another makes a call that cannot
 * connect and expects an error entry carrying the thrown exception. The last builds an event
 * directly from a hand-made request context to see which headers and fields survive.
 */
using System.Net;
using System.Net.Sockets;
using Autodesk.C4R.Model.Client;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.C4R.Model.Client.Logging;
using Autodesk.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;
using static BackEnd.Tests.ServiceFixture;

namespace BackEnd.Tests
{
    [Collection("service")]
    public class LoggingTests
    {
        private readonly ServiceFixture _service;

        public LoggingTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task Logs_every_call_with_its_x_ads_headers_and_status()
        {
            var logger = new ListLogger();
            // CustomBuilt puts the handler into the pipeline, so every request the permission
            // client sends passes through it and is recorded in the list logger.
            var client = CustomBuilt(_service.BaseAddress, "alice", new ModelLoggingHandler(logger)).GetRequiredService<IModelPermissionClient>();

            await client.GetAllPermissionsAsync(new GetAllPermissionsRequest { ProjectGuid = Project, ModelGuid = Architecture, LocalMachineName = "desk-7" }, CancellationToken.None);

            var entry = Assert.Single(logger.Entries);
            Assert.Equal(LogLevel.Information, entry.Level);
            Assert.Equal("GET", entry.Fields[HttpLoggingFields.Method]);
            Assert.Contains("/permissions?", entry.Fields[HttpLoggingFields.Url].ToString());
            // The local machine name reaches the log as an x-ads header, while the Bearer
            // authorization the client adds must not appear among the logged headers.
            Assert.Contains("x-ads-rvt-localMachineName=desk-7", (string)entry.Fields[HttpLoggingFields.RequestHeaders]);
            Assert.DoesNotContain("Bearer", (string)entry.Fields[HttpLoggingFields.RequestHeaders]);
            Assert.Equal(HttpStatusCode.OK, entry.Fields[HttpLoggingFields.ResponseCode]);
            // The rendered message must contain the URL field's name, so the formatter writes
            // field names and not only their values.
            Assert.Contains(HttpLoggingFields.Url, entry.Message);
        }

        [Fact]
        public async Task A_failing_call_is_logged_at_error_and_rethrown()
        {
            // Binding to port 0 lets the operating system pick a free port; stopping the listener
            // right away leaves a loopback address where nothing accepts, so the connection fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closed = new Uri($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/");
            listener.Stop();
            var logger = new ListLogger();
            var client = CustomBuilt(closed, "alice", new ModelLoggingHandler(logger)).GetRequiredService<IModelsDataClient>();

            var thrown = await Assert.ThrowsAsync<HttpRequestException>(() => client.GetModelAsync(new GetModelRequest { ProjectId = Project, ModelId = Architecture }));

            var entry = Assert.Single(logger.Entries);
            Assert.Equal(LogLevel.Error, entry.Level);
            // The logged exception must be the very instance the caller catches, so the handler
            // logs it and rethrows it unwrapped.
            Assert.Same(thrown, entry.Exception);
            // No response arrived, so no status code field is written.
            Assert.False(entry.Fields.ContainsKey(HttpLoggingFields.ResponseCode));
        }

        [Fact]
        public void Event_keeps_only_x_ads_headers_less_secrets()
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/x");
            request.Headers.Add("x-ads-kept", "1");
            request.Headers.Add("x-ads-gateway-secret", "s");
            request.Headers.Add("x-ads-developer-email", "e");
            request.Headers.Add("X-ADS-upper", "u");
            request.Headers.Add("Authorization", "Bearer alice");
            var context = new RestClientContext(request);
            context.ResponseContext.HttpResponse = new HttpResponseMessage(HttpStatusCode.OK);
            context.ResponseContext.HttpResponse.Headers.Add("x-ads-gateway-secret", "s");

            // A duration of 0 leaves the Duration field out, while a non-zero value such as 7 is
            // stored as a long, as the last assertion checks.
            var fields = new ModelClientEventBuilder().BuildEvent(context, 0);

            // Of the five request headers only x-ads-kept remains: Authorization lacks the prefix,
            // the secret and email headers are removed, and X-ADS-upper is dropped too, so the
            // prefix test treats case as significant.
            Assert.Equal("{x-ads-kept=1}", fields[HttpLoggingFields.RequestHeaders]);
            Assert.False(fields.ContainsKey(HttpLoggingFields.Duration));
            // The response carries only the secret header, so once that is removed nothing is left
            // and ResponseHeaders is omitted entirely.
            Assert.False(fields.ContainsKey(HttpLoggingFields.ResponseHeaders));
            Assert.Equal(7L, new ModelClientEventBuilder().BuildEvent(context, 7)[HttpLoggingFields.Duration]);
        }
    }
}
