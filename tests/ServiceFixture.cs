using Autodesk.C4R.Model.Client;
using Autodesk.Http;
using Autodesk.Http.Pipeline;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ModelService;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// One stand-in service, hosted in-process on a free loopback port, shared by the tests that
    /// call it; they run one at a time.
    /// </summary>
    public sealed class ServiceFixture : IAsyncLifetime
    {
        public static readonly Guid Project = Guid.Parse("5b0c6a5e-2f43-4f5e-9d38-0c1e6a7b9a01");
        public static readonly Guid Architecture = Guid.Parse("a1000000-0000-4000-8000-000000000001");
        public static readonly Guid Structure = Guid.Parse("a1000000-0000-4000-8000-000000000002");

        private WebApplication _app;

        public Uri BaseAddress { get; private set; }

        public async Task InitializeAsync()
        {
            _app = ModelServiceProgram.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _app.StartAsync();
            BaseAddress = new Uri(_app.Urls.First());
        }

        public async Task DisposeAsync() => await _app.DisposeAsync();

        /// <summary>
        /// The clients as AddModelCustomBuilt gives them to the user, over a pipeline holding the handlers.
        /// </summary>
        public static ServiceProvider CustomBuilt(Uri baseAddress, string user, params RestClientPipelineDelegatingHandler[] handlers)
        {
            var builder = new RestClientPipelineBuilder();
            foreach (var handler in handlers) builder.Add(handler);
            return new ServiceCollection()
                .Configure<ModelBareOptions>(o =>
                {
                    o.RestClientOptions = new RestClientOptions { BaseAddress = baseAddress, Authorization = "Bearer " + user };
                    o.Builder = builder;
                })
                .AddModelCustomBuilt()
                .BuildServiceProvider();
        }

        public T Client<T>(string user) => CustomBuilt(BaseAddress, user).GetRequiredService<T>();
    }

    [CollectionDefinition("service")]
    public class ServiceCollectionDefinition : ICollectionFixture<ServiceFixture>
    {
    }

    /// <summary>
    /// Keeps what is logged, with the message that the formatter renders.
    /// </summary>
    public class ListLogger : ILogger
    {
        public List<(LogLevel Level, Dictionary<string, object> Fields, Exception Exception, string Message)> Entries { get; } = new();

        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            => Entries.Add((logLevel, state as Dictionary<string, object>, exception, formatter(state, exception)));
    }
}
