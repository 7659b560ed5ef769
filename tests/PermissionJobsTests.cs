/*
 * Drives the model permission client on one model of the shared service: element and workset
 * checkout, relinquishing, editing requests and paged permission reads. The On helper fills a
 * request with the fixture's project and model. Elements turns ids into elements in workset 1, and
 * Checkout sends a checkout as a named user, optionally allowing an editing request for elements
 * someone else holds. User ids are not fixed: tests read them from the Users list of a checkout
 * response and then compare owners against them. An owner of 0 marks an element or workset that
 * nobody holds.
 */
using System.Net;
using Autodesk.C4R.Model.Client;
using Autodesk.C4R.Model.Client.DataContracts;
using Xunit;
using static BackEnd.Tests.ServiceFixture;

namespace BackEnd.Tests
{
    /// <summary>
    /// Each test works on its own elements, worksets and users of the shared stand-in.
    /// </summary>
    [Collection("service")]
    public class PermissionJobsTests
    {
        private readonly ServiceFixture _service;

        public PermissionJobsTests(ServiceFixture service)
        {
            _service = service;
        }

        /// <summary>
        /// The new() constraint lets one helper create any model-based request type with project
        /// and model already set; callers then add the type-specific fields.
        /// </summary>
        private static T On<T>() where T : ModelBasedRequest, new() => new T { ProjectGuid = Project, ModelGuid = Architecture };

        /// <summary>
        /// Every element is placed in workset 1; a test that needs another workset builds its
        /// elements by hand.
        /// </summary>
        private static Element[] Elements(params int[] ids) => ids.Select(id => new Element { ElementId = id, WorksetId = 1 }).ToArray();

        /// <summary>
        /// A fresh client is built on each call, authorized as the given user, so the service sees
        /// that user as the caller.
        /// </summary>
        private IModelPermissionClient Client(string user) => _service.Client<IModelPermissionClient>(user);

        /// <summary>
        /// When editingRequestAllowed is true, elements another user holds are not taken but are
        /// placed in an editing request from the caller.
        /// </summary>
        private Task<CheckoutElementsResponse> Checkout(string user, bool editingRequestAllowed, params int[] ids)
        {
            var request = On<CheckoutElementsRequest>();
            request.ElementsToCheckout = Elements(ids);
            request.EditingRequestAllowed = editingRequestAllowed;
            return Client(user).CheckoutElementsAsync(request, CancellationToken.None);
        }

        /// <summary>
        /// Single throws if the name is absent or repeated, so the response must list the named
        /// user exactly once.
        /// </summary>
        private static int UserId(CheckoutElementsResponse response, string name) => response.Users.Single(u => u.UserName == name).UserId;

        [Fact]
        public async Task Reads_one_page_or_every_page_joined()
        {
            var alice = UserId(await Checkout("alice", false, 11, 12, 13), "alice");

            // A single call returns only the first page: two owned elements, with HasMoreItems set
            // to show that more remain.
            var page = await Client("alice").GetAllPermissionsAsync(On<GetAllPermissionsRequest>(), CancellationToken.None);
            Assert.Equal(2, page.Ownership.OwnedElements.Count());
            Assert.True(page.HasMoreItems);

            // The helper keeps fetching while HasPagedResult returns true and joins the pages into
            // AggregatedPageResponse, so the empty loop only drives it to the last page.
            var helper = new GetAllPermissionsHelper(Client("alice"), On<GetAllPermissionsRequest>());
            while (await helper.HasPagedResult())
            {
            }

            var joined = helper.AggregatedPageResponse;
            Assert.True(joined.IsSuccessStatusCode);
            // Other tests may own elements too, so only this user's elements with ids 11 to 13 are
            // compared.
            Assert.Equal(new[] { 11, 12, 13 }, joined.Ownership.OwnedElements.Where(e => e.Owner == alice).Select(e => e.ElementId).Where(id => id > 10 && id < 14).OrderBy(id => id));
            Assert.Contains(joined.Users, u => u.UserName == "alice");
        }

        [Fact]
        public async Task An_unchanged_etag_answers_not_modified()
        {
            await Checkout("alice", false, 15);
            var first = await Client("alice").GetAllPermissionsAsync(On<GetAllPermissionsRequest>(), CancellationToken.None);
            var again = On<GetAllPermissionsRequest>();
            // Sending the first response's ETag back as If-None-Match asks the service to skip a
            // result that has not changed.
            again.Headers["If-None-Match"] = first.Headers["ETag"];

            var response = await Client("alice").GetAllPermissionsAsync(again, CancellationToken.None);

            Assert.Equal(HttpStatusCode.NotModified, response.StatusCode);
            // 304 does not count as success, so a caller must look at StatusCode rather than rely
            // on IsSuccessStatusCode alone.
            Assert.False(response.IsSuccessStatusCode);
        }

        [Fact]
        public async Task Checks_out_elements_and_requests_those_others_hold()
        {
            var alice = UserId(await Checkout("alice", false, 21), "alice");

            // The second user asks for 21, which the first user holds, and 22, which is free, with
            // editing requests allowed.
            var response = await Checkout("bob", true, 21, 22);

            var bob = UserId(response, "bob");
            // Element 21 stays with its owner, so its entry is null, while 22 goes to the
            // requester.
            Assert.Null(response.ElementInformation[21]);
            Assert.Equal(bob, response.ElementInformation[22].OwnedElement.Owner);
            Assert.Equal(bob, response.EditingRequestPlaced.RequestorId);
            // The placed request lists the contested element together with its current owner.
            Assert.Equal(alice, response.EditingRequestPlaced.Elements.Single(e => e.ElementId == 21).Owner);
            // Without permission to request, no editing request is placed for an element someone
            // else holds.
            Assert.Null((await Checkout("carol", false, 21)).EditingRequestPlaced);
        }

        [Fact]
        public async Task Relinquishes_elements()
        {
            await Checkout("alice", false, 31);
            var request = On<RelinquishElementsRequest>();
            request.ElementsToRelinquish = Elements(31);

            var response = await Client("alice").RelinquishElementsAsync(request, CancellationToken.None);

            // After relinquishing, the element's owner is reported as 0.
            Assert.Equal(0, response.UpdatedOwnedElements.Single(e => e.ElementId == 31).Owner);
        }

        [Fact]
        public async Task Checks_out_worksets_all_or_none_when_asked()
        {
            // Local builder for workset checkout requests; AllOrNone decides whether a partial
            // grant is accepted.
            CheckoutWorksetsRequest Worksets(bool allOrNone, params int[] ids)
            {
                var request = On<CheckoutWorksetsRequest>();
                request.WorksetsToCheckout = ids.Select(id => new Workset { WorksetId = id }).ToArray();
                request.AllOrNone = allOrNone;
                return request;
            }

            Assert.True((await Client("alice").CheckoutWorksetsAsync(Worksets(false, 101), CancellationToken.None)).WorksetInformation.ContainsKey(101));

            // Workset 101 is already held by the first user, so with all-or-none nothing is
            // granted, not even the free 102.
            Assert.Empty((await Client("bob").CheckoutWorksetsAsync(Worksets(true, 101, 102), CancellationToken.None)).WorksetInformation);
            var some = await Client("bob").CheckoutWorksetsAsync(Worksets(false, 101, 102), CancellationToken.None);
            // Without all-or-none the free workset 102 is granted and the held 101 is left out.
            Assert.Equal(new[] { 102 }, some.WorksetInformation.Keys);
        }

        [Fact]
        public async Task Relinquishes_worksets_keeping_listed_elements()
        {
            var ownerRequest = On<CheckoutElementsRequest>();
            // These elements use workset 201 instead of the helper's workset 1, so they belong to
            // the workset relinquished below.
            ownerRequest.ElementsToCheckout = new[] { new Element { ElementId = 41, WorksetId = 201 }, new Element { ElementId = 42, WorksetId = 201 } };
            var hank = UserId(await Client("hank").CheckoutElementsAsync(ownerRequest, CancellationToken.None), "hank");
            var worksets = On<CheckoutWorksetsRequest>();
            worksets.WorksetsToCheckout = new[] { new Workset { WorksetId = 201 } };
            await Client("hank").CheckoutWorksetsAsync(worksets, CancellationToken.None);
            var request = On<RelinquishWorksetsRequest>();
            request.WorksetsToRelinquish = worksets.WorksetsToCheckout;
            // ElementsToKeep lists the elements the user keeps while giving up the workset; 41 is
            // not listed and so is released.
            request.ElementsToKeep = new[] { new Element { ElementId = 42, WorksetId = 201 } };

            var response = await Client("hank").RelinquishWorksetsAsync(request, CancellationToken.None);

            Assert.Equal(0, response.WorksetInformation[201].OwnedWorkset.Owner);
            Assert.Equal(new[] { 42 }, response.ElementInformation.Keys);
            Assert.Equal(hank, response.ElementInformation[42].OwnedElement.Owner);
            // Another user can now check out 41, showing it was released together with the
            // workset.
            Assert.NotNull((await Checkout("ivan", false, 41)).ElementInformation[41]);
        }

        [Fact]
        public async Task Relinquishes_all_that_one_user_holds()
        {
            var request = On<RelinquishAllMineRequest>();
            // The user id is taken from the checkout response because the service assigns ids.
            request.UserId = UserId(await Checkout("dave", false, 51, 52), "dave");

            var response = await Client("dave").RelinquishAllMineAsync(request, CancellationToken.None);

            Assert.Equal(new[] { 51, 52 }, response.OwnedElements.Select(e => e.ElementId).OrderBy(id => id));
            // Both elements come back with owner 0.
            Assert.All(response.OwnedElements, e => Assert.Equal(0, e.Owner));
        }

        [Fact]
        public async Task Relinquishes_what_other_users_hold()
        {
            var erin = UserId(await Checkout("erin", false, 61), "erin");
            // The second user requests the first user's element 61 and takes the free 62, which
            // leaves one pending editing request.
            var frank = UserId(await Checkout("frank", true, 61, 62), "frank");
            var request = On<RelinquishUsersRequest>();
            request.Users = new[] { erin, frank };

            // A third user relinquishes for both, freeing 61 and 62 and removing the pending
            // request; Users names the two users in the order they were asked for.
            var response = await Client("alice").RelinquishUsersAsync(request, CancellationToken.None);

            Assert.Equal(new[] { 61, 62 }, response.OwnedElements.Select(e => e.ElementId).OrderBy(id => id));
            Assert.Single(response.DeletedRequests);
            Assert.Equal(new[] { "erin", "frank" }, response.Users.Select(u => u.UserName));
        }

        [Fact]
        public async Task Answers_editing_requests_by_grant_or_deny()
        {
            await Checkout("kim", false, 71, 72, 73);
            var granted = (await Checkout("lee", true, 71, 72)).EditingRequestPlaced;
            var denied = (await Checkout("lee", true, 73)).EditingRequestPlaced;
            var grant = On<EditingRequestUpdateRequest>();
            grant.RequestId = granted.RequestGuid;
            grant.RequestStatus = EditingRequestStatus.Grant;
            // Granting with 72 excluded hands over only 71, yet the whole request is removed, as
            // DeletedRequests shows.
            grant.ElementIdsToExclude = new[] { 72 };

            var response = await Client("kim").UpdateEditingRequestAsync(grant, CancellationToken.None);

            Assert.Equal(granted.RequestorId, response.OwnedElements.Single().Owner);
            Assert.Equal(71, response.OwnedElements.Single().ElementId);
            Assert.Equal(new[] { granted.RequestGuid }, response.DeletedRequests);
            var deny = On<EditingRequestUpdateRequest>();
            deny.RequestId = denied.RequestGuid;
            deny.RequestStatus = EditingRequestStatus.Deny;
            // Denying hands over nothing, so no owned elements change.
            Assert.Empty((await Client("kim").UpdateEditingRequestAsync(deny, CancellationToken.None)).OwnedElements);
        }

        [Fact]
        public async Task Retracts_an_own_editing_request_once()
        {
            await Checkout("mia", false, 81);
            var request = On<RetractEditingRequestRequest>();
            request.RequestId = (await Checkout("ned", true, 81)).EditingRequestPlaced.RequestGuid;

            Assert.True((await Client("ned").RetractEditingRequestAsync(request, CancellationToken.None)).IsSuccessStatusCode);

            // A second retraction of the same request gives 404 with an error code and a message
            // naming the request id.
            var again = await Client("ned").RetractEditingRequestAsync(request, CancellationToken.None);
            Assert.Equal(HttpStatusCode.NotFound, again.StatusCode);
            Assert.Equal("EditingRequestNotFound", again.Code);
            Assert.Contains(request.RequestId.ToString(), again.Message);
        }

        [Fact]
        public async Task Lists_the_users_who_hold_elements_or_worksets()
        {
            var olga = UserId(await Checkout("olga", false, 91), "olga");

            var response = await Client("alice").GetUsersWithPermissionsAsync(new GetUsersWithPermissionsRequest { ProjectGuid = Project, ModelGuid = Architecture }, CancellationToken.None);

            // Holding a single element is enough to appear among the users with permissions.
            Assert.Contains(response.Users, u => u.UserId == olga && u.UserName == "olga");
        }
    }
}
