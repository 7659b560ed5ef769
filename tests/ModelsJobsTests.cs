/*
 * Covers the registrations for the models clients and the models data client's list, read, update,
 * delete and internal-model calls. The registration tests build their own providers. AddModel
 * gives factories whose CreateBare makes a client from explicit options. AddModelDefault resolves
 * clients from configured ModelOptions, and AddModelCustomBuilt resolves them from
 * ModelBareOptions. Options are checked only when a client is resolved, so missing options or a
 * missing authorization show up as ArgumentNullException at that point. The other tests use the
 * fixture's per-user clients, so the user passed in decides who is recorded as editor or deleter.
 */
using Autodesk.C4R.Model.Client;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Http;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static BackEnd.Tests.ServiceFixture;

namespace BackEnd.Tests
{
    [Collection("service")]
    public class ModelsJobsTests
    {
        private readonly ServiceFixture _service;

        public ModelsJobsTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task Registration_gives_factories_bare_and_default_clients()
        {
            var factories = new ServiceCollection().AddModel().BuildServiceProvider();
            // CreateBare takes its options directly, with null as the second argument, so the
            // container needs no configured options for it.
            var bare = factories.GetRequiredService<IModelsDataClientFactory>().CreateBare(new RestClientOptions { BaseAddress = _service.BaseAddress, Authorization = "Bearer alice" }, null);
            Assert.Equal("Architecture", (await bare.GetModelAsync(new GetModelRequest { ProjectId = Project, ModelId = Architecture })).Model.Name);
            Assert.NotNull(factories.GetRequiredService<IModelPermissionClientFactory>());
            Assert.NotNull(factories.GetRequiredService<IModelDataClientFactory>());

            // AddModelDefault takes the base address and bearer authorization from the configured
            // ModelOptions.
            var defaults = new ServiceCollection()
                .Configure<ModelOptions>(o => o.RestClientOptions = new RestClientOptions { BaseAddress = _service.BaseAddress, Authorization = "Bearer alice" })
                .AddModelDefault()
                .BuildServiceProvider();
            var history = await defaults.GetRequiredService<IModelDataClient>().GetCompleteModelHistoryAsync(
                new GetCompleteModelHistoryQueryRequest { ProjectGuid = Project, ModelGuid = Structure, Limit = 1 }, CancellationToken.None);
            // Limit 1 caps the history at a single entry.
            Assert.Single(history.Result);
            // Resolving the default data client twice from the same provider returns one shared
            // instance.
            Assert.Same(defaults.GetRequiredService<IModelsDataClient>(), defaults.GetRequiredService<IModelsDataClient>());
            Assert.True((await defaults.GetRequiredService<IModelPermissionClient>().GetUsersWithPermissionsAsync(
                new GetUsersWithPermissionsRequest { ProjectGuid = Project, ModelGuid = Architecture }, CancellationToken.None)).IsSuccessStatusCode);
        }

        [Fact]
        public void Registration_refuses_missing_options_when_a_client_is_resolved()
        {
            // No ModelBareOptions are configured, yet building the provider succeeds; the failure
            // appears only when a client is resolved.
            var custom = new ServiceCollection().AddModelCustomBuilt().BuildServiceProvider();
            Assert.Throws<ArgumentNullException>(() => custom.GetRequiredService<IModelsDataClient>());

            // A base address without Authorization is enough to build the provider, but resolving
            // a client then throws ArgumentNullException.
            var unsigned = new ServiceCollection()
                .Configure<ModelOptions>(o => o.RestClientOptions = new RestClientOptions { BaseAddress = new Uri("http://localhost/") })
                .AddModelDefault()
                .BuildServiceProvider();
            Assert.Throws<ArgumentNullException>(() => unsigned.GetRequiredService<IModelPermissionClient>());
        }

        [Fact]
        public async Task Lists_models_with_filters()
        {
            var client = _service.Client<IModelsDataClient>("alice");
            // Local helper that sets the project id as a string, requires a success status and
            // returns the lineage URNs sorted, so the assertions do not depend on response order.
            async Task<string[]> List(GetAllModelsRequest request)
            {
                request.ProjectId = Project.ToString();
                var response = await client.GetAllModelsAsync(request);
                Assert.True(response.IsSuccessStatusCode);
                return response.Models.Select(m => m.LineageURN).OrderBy(u => u).ToArray();
            }

            Assert.Contains("urn:model:architecture", await List(new GetAllModelsRequest()));
            // Deleted models are left out by default, so the site model appears only once
            // IncludeDeletedModels is set.
            Assert.DoesNotContain("urn:model:site", await List(new GetAllModelsRequest()));
            Assert.Contains("urn:model:site", await List(new GetAllModelsRequest { IncludeDeletedModels = true }));
            // Filters combine: with deleted models included, Source narrows the list to a single
            // model.
            Assert.Equal(new[] { "urn:model:structure" }, await List(new GetAllModelsRequest { IncludeDeletedModels = true, Source = "web" }));
            // ExternalService keeps only the models linked to that service, here one live model
            // and one deleted one.
            Assert.Equal(new[] { "urn:model:architecture", "urn:model:site" }, await List(new GetAllModelsRequest { IncludeDeletedModels = true, ExternalService = "exchange" }));
            // Ids selects models by lineage URN, and still returns a deleted one because
            // IncludeDeletedModels is set.
            Assert.Equal(new[] { "urn:model:site", "urn:model:structure" }, await List(new GetAllModelsRequest { IncludeDeletedModels = true, Ids = new[] { "urn:model:site", "urn:model:structure" } }));
        }

        [Fact]
        public async Task Reads_a_model()
        {
            var response = await _service.Client<IModelsDataClient>("alice").GetModelAsync(new GetModelRequest { ProjectId = Project, ModelId = Architecture });

            Assert.Equal(Architecture, response.Model.Id);
            Assert.Equal("Architecture", response.Model.Name);
        }

        [Fact]
        public async Task Updates_a_model()
        {
            // The update is made as a different user so that LastUserEdited can be checked against
            // the caller.
            var client = _service.Client<IModelsDataClient>("gina");
            var model = (await client.GetModelAsync(new GetModelRequest { ProjectId = Project, ModelId = Architecture })).Model;
            model.LogicalPath = "/Harbour Tower/Moved";

            // Sends back the whole model read above with only LogicalPath changed; both the
            // response and a fresh read must carry the new path.
            var response = await client.UpdateModelAsync(new UpdateModelRequest { ProjectId = Project, Model = model });

            Assert.Equal("/Harbour Tower/Moved", response.Model.LogicalPath);
            Assert.Equal("gina", response.Model.LastUserEdited);
            Assert.Equal("/Harbour Tower/Moved", (await client.GetModelAsync(new GetModelRequest { ProjectId = Project, ModelId = Architecture })).Model.LogicalPath);
        }

        [Fact]
        public async Task Deletes_a_model()
        {
            var client = _service.Client<IModelsDataClient>("carol");

            var response = await client.DeleteModelAsync(new DeleteModelRequest { ProjectId = Project, ModelId = Structure });

            Assert.True(response.IsSuccessStatusCode);
            // A deleted model can still be read by id and records who deleted it and when, but it
            // drops out of the default list.
            var model = (await client.GetModelAsync(new GetModelRequest { ProjectId = Project, ModelId = Structure })).Model;
            Assert.Equal("carol", model.DeletedBy);
            Assert.NotNull(model.DeletedTime);
            Assert.DoesNotContain((await client.GetAllModelsAsync(new GetAllModelsRequest { ProjectId = Project.ToString() })).Models, m => m.Id == Structure);
        }

        [Fact]
        public async Task Lists_exchanged_models_with_the_project()
        {
            // The internal-models call takes an external project id string and answers with the
            // hub, the project name and the matching project GUID.
            var response = await _service.Client<IModelsDataClient>("alice").GetAllInternalModelsAsync(new GetInternalModelsRequest { ProjectId = "project-1" });

            Assert.Equal("hub-1", response.HubId);
            Assert.Equal("Harbour Tower", response.ProjectName);
            Assert.Equal(Project, response.C4RProjectGuid);
            // Only the models linked to that external project are listed; names are sorted for a
            // stable comparison.
            Assert.Equal(new[] { "Architecture", "Site" }, response.C4RModels.Select(m => m.Name).OrderBy(n => n));
        }
    }
}
