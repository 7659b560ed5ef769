/*
 * Tests the helper that pages through GetAllPermissions calls. A fake client hands out canned
 * pages and records each request it gets. The tests then check the merged response, the cursors
 * and headers the helper carries from one page to the next, and that the caller's own request
 * object is left unchanged.
 */
using System.Net;
using Autodesk.C4R.Model.Client;
using Autodesk.C4R.Model.Client.DataContracts;
using Xunit;

namespace BackEnd.Tests
{
    public class GetAllPermissionsHelperTests
    {
        /// <summary>
        /// Answers each call with the next page and keeps the requests it was sent.
        /// </summary>
        private sealed class PagesClient : IModelPermissionClient
        {
            /// <summary>
            /// Pages go out first in, first out. A call after the last page makes Dequeue throw
            /// InvalidOperationException, so the test fails if the helper asks for more pages than
            /// it was given.
            /// </summary>
            private readonly Queue<GetAllPermissionsResponse> _pages;

            public PagesClient(params GetAllPermissionsResponse[] pages)
            {
                _pages = new Queue<GetAllPermissionsResponse>(pages);
            }

            public List<GetAllPermissionsRequest> Requests { get; } = new();

            public Task<GetAllPermissionsResponse> GetAllPermissionsAsync(GetAllPermissionsRequest request, CancellationToken token)
            {
                // The request is recorded before the page is dequeued, so it is counted even when
                // the queue has run out.
                Requests.Add(request);
                return Task.FromResult(_pages.Dequeue());
            }

            /// <summary>
            /// Any call other than GetAllPermissionsAsync throws NotSupportedException and fails
            /// the test.
            /// </summary>
            public Task<CheckoutElementsResponse> CheckoutElementsAsync(CheckoutElementsRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<RelinquishElementsResponse> RelinquishElementsAsync(RelinquishElementsRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<CheckoutWorksetsResponse> CheckoutWorksetsAsync(CheckoutWorksetsRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<RelinquishWorksetsResponse> RelinquishWorksetsAsync(RelinquishWorksetsRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<RelinquishAllMineResponse> RelinquishAllMineAsync(RelinquishAllMineRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<RelinquishUsersResponse> RelinquishUsersAsync(RelinquishUsersRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<EditingRequestUpdateResponse> UpdateEditingRequestAsync(EditingRequestUpdateRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<RetractEditingRequestResponse> RetractEditingRequestAsync(RetractEditingRequestRequest request, CancellationToken token) => throw new NotSupportedException();
            public Task<GetUsersWithPermissionsResponse> GetUsersWithPermissionsAsync(GetUsersWithPermissionsRequest request, CancellationToken token) => throw new NotSupportedException();
        }

        /// <summary>
        /// Every page claims HasMoreItems and snapshot version 5, so paging stops only when the
        /// test stops calling the helper. Later requests can be checked for
        /// BaseModelVersionForAeSnapshots 5, and the single user name shows which page the
        /// non-paged items came from.
        /// </summary>
        private static GetAllPermissionsResponse Page(string etag, string user, int latestOeElementId, OwnedElement[] elements, params OwnedWorkset[] worksets)
        {
            var page = new GetAllPermissionsResponse
            {
                Ownership = new Ownership { OwnedElements = elements, OwnedWorksets = worksets },
                Users = new[] { new User { UserName = user } },
                EditingRequests = new[] { new EditingRequest { Elements = new OwnedElement[0] } },
                ActiveElementsSnapshotInfos = new DownloadableResourceInfo[0],
                LatestVersionForAeSnapshots = 5,
                LatestOeElementId = latestOeElementId,
                HasMoreItems = true
            };
            // The ETag is set in the headers dictionary after construction, and later requests
            // echo it back as NonPagedItemsETag.
            page.Headers["ETag"] = etag;
            return page;
        }

        /// <summary>
        /// WorksetId is left at its default because only id and owner are compared.
        /// </summary>
        private static OwnedElement Element(int id, int owner) => new OwnedElement { ElementId = id, Owner = owner };

        [Fact]
        public async Task Joins_pages_and_carries_the_cursors_forward()
        {
            // Pages 1 and 2 share ETag a and pages 3 and 4 share b. Page 3 reports
            // LatestOeElementId -1 and carries no items.
            var client = new PagesClient(
                Page("a", "alice", 2, new[] { Element(1, 1), Element(2, 1) }, new OwnedWorkset { WorksetId = 9, Owner = 1 }),
                Page("a", "bob", 3, new[] { Element(2, 2), Element(3, 2) }, new OwnedWorkset { WorksetId = 9, Owner = 2 }),
                Page("b", "carol", -1, new OwnedElement[0]),
                Page("b", "dave", 4, new[] { Element(4, 1) }));
            var request = new GetAllPermissionsRequest();
            request.Headers["If-None-Match"] = "a";
            var helper = new GetAllPermissionsHelper(client, request);

            Assert.True(await helper.HasPagedResult());
            Assert.True(await helper.HasPagedResult());
            // Bob's page had the same ETag as alice's, so the users from page 1 are kept. Carol's
            // page brings a new ETag and its users replace them, while dave's page, with b again,
            // does not.
            Assert.Equal("alice", helper.AggregatedPageResponse.Users.Single().UserName);
            Assert.True(await helper.HasPagedResult());
            Assert.Equal("carol", helper.AggregatedPageResponse.Users.Single().UserName);
            Assert.True(await helper.HasPagedResult());
            var joined = helper.AggregatedPageResponse;

            // Element 2 and workset 9 appear on two pages, and the later page wins with owner 2.
            // Pages with no worksets leave workset 9 in place.
            Assert.Equal(new[] { (1, 1), (2, 2), (3, 2), (4, 1) }, joined.Ownership.OwnedElements.Select(e => (e.ElementId, e.Owner)).OrderBy(e => e));
            Assert.Equal(2, joined.Ownership.OwnedWorksets.Single().Owner);
            Assert.Equal("carol", joined.Users.Single().UserName);
            // The merged ETag stays that of the first page, even though later pages carried b.
            Assert.Equal("a", joined.Headers["ETag"]);
            // The first request goes out with the default -1. Each later request uses the previous
            // page's LatestOeElementId, 2 and then 3, and page 3's -1 leaves the cursor at 3.
            Assert.Equal(new[] { -1, 2, 3, 3 }, client.Requests.Select(r => r.BaseOeElementId));
            Assert.Equal(new[] { "a", "a", "b" }, client.Requests.Skip(1).Select(r => r.Headers["NonPagedItemsETag"]));
            Assert.All(client.Requests.Skip(1), r => Assert.False(r.Headers.ContainsKey("If-None-Match")));
            Assert.All(client.Requests.Skip(1), r => Assert.Equal(5, r.BaseModelVersionForAeSnapshots));
            // The helper sends its own copies of the request, so the caller's request keeps its
            // cursor and headers.
            Assert.Equal(-1, request.BaseOeElementId);
            Assert.Equal("a", request.Headers["If-None-Match"]);
            Assert.False(request.Headers.ContainsKey("NonPagedItemsETag"));
        }

        [Fact]
        public async Task A_failed_page_stops_the_paging()
        {
            // The failed page still carries data, element 3, which must not reach the merged
            // result.
            var failed = Page("a", "bob", 3, new[] { Element(3, 2) });
            failed.StatusCode = HttpStatusCode.InternalServerError;
            var client = new PagesClient(Page("a", "alice", 2, new[] { Element(1, 1) }), failed);
            var helper = new GetAllPermissionsHelper(client, new GetAllPermissionsRequest());

            Assert.True(await helper.HasPagedResult());
            Assert.False(await helper.HasPagedResult());
            // After a page fails, later calls return false without asking the client again, as the
            // count of two requests shows.
            Assert.False(await helper.HasPagedResult());

            Assert.Equal(2, client.Requests.Count);
            Assert.False(helper.AggregatedPageResponse.IsSuccessStatusCode);
            Assert.Equal(new[] { 1 }, helper.AggregatedPageResponse.Ownership.OwnedElements.Select(e => e.ElementId));
        }
    }
}
