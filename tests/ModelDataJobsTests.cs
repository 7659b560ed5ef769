/*
 * Exercises the model data client against the shared service: reading a model's history with
 * ordering and paging, restoring a model either to an earlier version or as a new timeline entry,
 * and reading data resources at a timeline version. Every call goes through a client authorized as
 * the same user. The History helper wraps the paged history query so each test can vary the model,
 * order, offset and limit.
 */
using Autodesk.C4R.Model.Client;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.C4R.Model.Client.DataContracts.ModelData;
using Xunit;
using static BackEnd.Tests.ServiceFixture;

namespace BackEnd.Tests
{
    [Collection("service")]
    public class ModelDataJobsTests
    {
        private readonly IModelDataClient _client;

        public ModelDataJobsTests(ServiceFixture service)
        {
            // xUnit creates a new class instance for each test, so each test gets its own client
            // from the shared fixture.
            _client = service.Client<IModelDataClient>("alice");
        }

        /// <summary>
        /// Offset skips entries after sorting and Limit caps how many come back, so offset 1 with
        /// limit 2 on an ascending timeline returns versions 2 and 3.
        /// </summary>
        private Task<GetCompleteModelHistoryResponse> History(Guid model, ModelHistoryOrder order, int offset, int limit)
            => _client.GetCompleteModelHistoryAsync(new GetCompleteModelHistoryQueryRequest { ProjectGuid = Project, ModelGuid = model, OrderBy = order, Offset = offset, Limit = limit }, CancellationToken.None);

        [Fact]
        public async Task Reads_history_ordered_and_paged()
        {
            var response = await History(Architecture, ModelHistoryOrder.TimelineVersionAscending, 1, 2);

            Assert.Equal(new[] { 2, 3 }, response.Result.Select(h => h.TimelineVersion));
            // The first entry on that page, version 2, was made by a user other than the caller.
            Assert.Equal("bob", response.Result.First().UserName);
            Assert.Equal(ModelHistoryOrder.TimelineVersionAscending, response.Criteria.Order);
            Assert.Equal(1, response.Criteria.Offset);
            // Ordering by user descending puts names in reverse alphabetical order, so the same
            // two users come back in the opposite order.
            Assert.Equal(new[] { "bob", "alice" }, (await History(Architecture, ModelHistoryOrder.UserDescending, 0, 2)).Result.Select(h => h.UserName));
        }

        [Fact]
        public async Task Restores_to_an_earlier_version_and_refuses_an_unknown_one()
        {
            // Restoring to version 1 cuts the history back, leaving only timeline version 1, as
            // the next assertion checks.
            var response = await _client.RestoreModelAsync(new RestoreModelRequest { ProjectGuid = Project, ModelGuid = Structure, ToVersion = 1 }, CancellationToken.None);

            Assert.True(response.IsSuccessStatusCode);
            Assert.Equal(new[] { 1 }, (await History(Structure, ModelHistoryOrder.TimelineVersionAscending, 0, 10)).Result.Select(h => h.TimelineVersion));
            // An unknown target version gives a failed response rather than an exception, with an
            // error code and a message quoting the requested version.
            var unknown = await _client.RestoreModelAsync(new RestoreModelRequest { ProjectGuid = Project, ModelGuid = Structure, ToVersion = 99 }, CancellationToken.None);
            Assert.False(unknown.IsSuccessStatusCode);
            Assert.Equal("VersionNotFound", unknown.Code);
            Assert.Contains("99", unknown.Message);
        }

        [Fact]
        public async Task Restores_to_a_timeline_version_as_a_new_entry()
        {
            // The current latest version is read first, because other tests in the collection may
            // already have added entries to this model.
            var latest = (await History(Architecture, ModelHistoryOrder.TimelineVersionDescending, 0, 1)).Result.Single().TimelineVersion;

            var response = await _client.RestoreModelToVersionAsync(new RestoreToTimelineVersionModelRequest { ProjectGuid = Project, ModelGuid = Architecture, ToTimelineVersion = 1, Comment = "Back to the start" }, CancellationToken.None);

            // Restoring to a timeline version appends an entry: if the latest was 4, the new entry
            // is 5, with parent 1 and the caller's name and comment.
            Assert.Equal(latest + 1, response.TimelineVersion);
            Assert.Equal(1, response.ParentTimelineVersion);
            Assert.Equal("alice", response.UserName);
            Assert.Equal("Back to the start", response.Comment);
            Assert.Equal(latest + 1, (await History(Architecture, ModelHistoryOrder.TimelineVersionDescending, 0, 1)).Result.Single().TimelineVersion);
        }

        [Fact]
        public async Task Reads_data_resources_at_a_timeline_version()
        {
            // LocalModelVersion comes back as BaseVersion, target 2 is not the latest, and the
            // resources are keyed by their DataResourceType cast to int.
            var response = await _client.ReadDataAtTimelineVersionAsync(new ReadDataRequest { ProjectGuid = Project, ModelGuid = Architecture, TargetVersion = 2, LocalModelVersion = 1 }, CancellationToken.None);

            Assert.Equal(2, response.TargetTimelineVersion);
            Assert.Equal(1, response.BaseVersion);
            Assert.False(response.IsTargetLatest);
            Assert.Equal(new[] { (int)DataResourceType.GlobalData, (int)DataResourceType.ElementStream }, response.DataResources.Keys.OrderBy(k => k));
            Assert.Equal("stream-2.dat", response.DataResources[(int)DataResourceType.ElementStream].Single().FileName);
        }
    }
}
