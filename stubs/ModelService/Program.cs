// Stands in for the model service, which can't be had here. It answers only the routes that the
// clients call, from state that it keeps in memory, seeded from the file that the Seed setting
// names. Every request must carry an Authorization header whose credential names the user; this
// stands in for sign-in.
using System.Text;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.C4R.Model.Client.DataContracts.ModelData;
using Newtonsoft.Json;

namespace ModelService
{
    public static class ModelServiceProgram
    {
        private const int RestoreOperation = 2;

        public static Task Main(string[] args) => Build(args).RunAsync();

        /// <summary>
        /// Builds the service; tests start it in-process.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var app = builder.Build();
            var state = JsonConvert.DeserializeObject<ServiceState>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, app.Configuration["Seed"])));
            var pageSize = app.Configuration.GetValue("PermissionsPageSize", 2);
            var gate = new SemaphoreSlim(1);

            // One request at a time, each from a named user.
            app.Use(async (context, next) =>
            {
                var credential = context.Request.Headers.Authorization.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                if (credential == null)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }

                await gate.WaitAsync();
                try
                {
                    context.Items["user"] = state.UserNamed(credential);
                    await next(context);
                }
                finally
                {
                    gate.Release();
                }
            });

            var api = app.MapGroup("/ModelService2015/api");
            MapModels(api, state);

            var model = api.MapGroup("projects/{projectId}/models/{modelId}").AddEndpointFilter(async (context, next) =>
            {
                var values = context.HttpContext.Request.RouteValues;
                var found = state.IsProject((string)values["projectId"])
                    ? state.Models.FirstOrDefault(m => string.Equals(m.Model.Id.ToString(), (string)values["modelId"], StringComparison.OrdinalIgnoreCase))
                    : null;
                if (found == null) return Error(404, "ModelNotFound", "No such project or model.");
                context.HttpContext.Items["model"] = found;
                return await next(context);
            });
            MapModel(model, state);
            MapHistory(model);
            MapPermissions(model.MapGroup("permissions"), state, pageSize);
            return app;
        }

        private static void MapModels(RouteGroupBuilder api, ServiceState state)
        {
            api.MapGet("projects/{projectId}/models", (string projectId, bool deletedModels = false, string externalService = null, string source = null, string ids = null) =>
            {
                if (!state.IsProject(projectId)) return Error(404, "ProjectNotFound", "No such project.");
                var lineages = ids?.Split(',');
                return Json(state.Models
                    .Where(m => deletedModels || m.Model.DeletedTime == null)
                    .Where(m => source == null || m.Source == source)
                    .Where(m => externalService == null || m.ExternalServices.Contains(externalService))
                    .Where(m => lineages == null || lineages.Contains(m.Model.LineageURN))
                    .Select(m => m.Model));
            });

            api.MapGet("v2/projects/{projectId}", (string projectId) => !state.IsProject(projectId)
                ? Error(404, "ProjectNotFound", "No such project.")
                : Json(new GetInternalModelsResponse
                {
                    HubId = state.Project.HubId,
                    ProjectId = state.Project.ProjectId,
                    ProjectName = state.Project.Name,
                    C4RProjectGuid = state.Project.Guid,
                    C4RModels = state.Models.Where(m => m.ExternalServices.Count > 0).Select(m => new InternalModelDto
                    {
                        Id = m.Model.Id,
                        Name = m.Model.Name,
                        LineageURN = m.Model.LineageURN,
                        LogicalPath = m.Model.LogicalPath,
                        LastUserEdited = m.Model.LastUserEdited,
                        LastTimeModified = m.Model.LastTimeModified,
                        ModelType = m.Model.ModelType.ToString(),
                        DeletedTime = m.Model.DeletedTime,
                        DeletedBy = m.Model.DeletedBy
                    }).ToList()
                }));
        }

        private static void MapModel(RouteGroupBuilder model, ServiceState state)
        {
            model.MapGet("", (HttpContext context) => Json(ModelOf(context).Model));

            model.MapPut("", async (HttpContext context) =>
            {
                var sent = await Body<Model>(context);
                var stored = ModelOf(context).Model;
                stored.Name = sent.Name;
                stored.LogicalPath = sent.LogicalPath;
                stored.ModelType = sent.ModelType;
                stored.Users = sent.Users;
                stored.LastUserEdited = Caller(context).UserName;
                stored.LastTimeModified = DateTime.UtcNow;
                return Json(stored);
            });

            model.MapDelete("", (HttpContext context) =>
            {
                var stored = ModelOf(context).Model;
                stored.DeletedTime = DateTime.UtcNow;
                stored.DeletedBy = Caller(context).UserName;
                return Results.NoContent();
            });
        }

        private static void MapHistory(RouteGroupBuilder model)
        {
            model.MapGet("versions", (HttpContext context, ModelHistoryOrder orderBy = ModelHistoryOrder.TimelineVersionAscending, int offset = 0, int limit = 0) =>
            {
                var history = ModelOf(context).History;
                var ordered = orderBy switch
                {
                    ModelHistoryOrder.UserAscending => history.OrderBy(h => h.UserName).ThenBy(h => h.TimelineVersion),
                    ModelHistoryOrder.UserDescending => history.OrderByDescending(h => h.UserName).ThenBy(h => h.TimelineVersion),
                    ModelHistoryOrder.TimelineVersionDescending => history.OrderByDescending(h => h.TimelineVersion),
                    _ => history.OrderBy(h => h.TimelineVersion)
                };
                return Json(new GetCompleteModelHistoryResponse
                {
                    Criteria = new GetCompleteModelHistoryResponse.CompleteModelHistoryQueryCriteria { Order = orderBy, Offset = offset, Limit = limit },
                    Result = ordered.Skip(offset).Take(limit).Select(Dto).ToList()
                });
            });

            model.MapDelete("versions", (HttpContext context, int afterVersion) =>
            {
                var history = ModelOf(context).History;
                if (history.All(h => h.TimelineVersion != afterVersion)) return Error(404, "VersionNotFound", $"Version {afterVersion} does not exist.");
                history.RemoveAll(h => h.TimelineVersion > afterVersion);
                return Json(new RestoreModelResponse());
            });

            model.MapPost("versions/restore", async (HttpContext context, int toTimelineVersion) =>
            {
                var stored = ModelOf(context);
                var source = stored.History.FirstOrDefault(h => h.TimelineVersion == toTimelineVersion);
                if (source == null) return Error(404, "VersionNotFound", $"Timeline version {toTimelineVersion} does not exist.");
                var user = Caller(context).UserName;
                var entry = new HistoryEntry
                {
                    TimelineVersion = stored.LatestVersion + 1,
                    ParentTimelineVersion = toTimelineVersion,
                    Operation = RestoreOperation,
                    UserName = user,
                    SSOUserId = user,
                    Time = DateTime.UtcNow,
                    Comment = (await Body<RestoreToTimelineVersionModelRequest>(context)).Comment,
                    Resources = source.Resources
                };
                stored.History.Add(entry);
                return Json(Dto(entry));
            });

            model.MapGet("timelineVersions/{version:int}", (HttpContext context, int version) =>
            {
                var stored = ModelOf(context);
                var entry = stored.History.FirstOrDefault(h => h.TimelineVersion == version);
                if (entry == null) return Error(404, "VersionNotFound", $"Timeline version {version} does not exist.");
                int.TryParse(context.Request.Headers["x-ads-rvt-localModelVersion"], out var baseVersion);
                return Json(new ReadDataResponse
                {
                    BaseVersion = baseVersion,
                    TargetVersion = version,
                    TargetTimelineVersion = version,
                    IsTargetLatest = version == stored.LatestVersion,
                    DataResources = entry.Resources.GroupBy(r => (int)r.Type).ToDictionary(g => g.Key, g => (IList<DataResource>)g.ToList()),
                    DataAccessToken = new DataAccessToken { AccessGuid = stored.Model.Id, ModelCreationEpisode = stored.Model.Id }
                });
            });
        }

        private static void MapPermissions(RouteGroupBuilder permissions, ServiceState state, int pageSize)
        {
            permissions.MapGet("", (HttpContext context, int baseVersionForAeSnapshots = 0, int baseOeElementId = -1) =>
            {
                var stored = ModelOf(context);
                var etag = stored.ETag;
                if (baseOeElementId == -1 && context.Request.Headers.IfNoneMatch == etag) return Results.StatusCode(StatusCodes.Status304NotModified);
                var owned = stored.Elements.Values.Where(e => e.Owner != 0 && e.ElementId > baseOeElementId).ToList();
                var page = owned.Take(pageSize).Select(ModelState.Copy).ToList();
                var latestOeElementId = page.Count == 0 ? -1 : page[^1].ElementId;
                var snapshots = baseVersionForAeSnapshots < 1 ? new List<DownloadableResourceInfo>() : new List<DownloadableResourceInfo>
                {
                    new DownloadableResourceInfo
                    {
                        ResourceInfo = new ModelResource { ResourceRevision = (uint)stored.LatestVersion, ResourceNumber = (uint)Math.Max(latestOeElementId, 0), ResourceFileName = $"active-elements-{baseOeElementId}-{latestOeElementId}.dat" },
                        SignedUri = new Uri($"{context.Request.Scheme}://{context.Request.Host}/snapshots/{stored.Model.Id}/{stored.LatestVersion}/{latestOeElementId}")
                    }
                };
                context.Response.Headers.ETag = etag;
                return Json(new GetAllPermissionsResponse
                {
                    Ownership = new Ownership { OwnedElements = page, OwnedWorksets = stored.Worksets.Values.Where(w => w.Owner != 0).ToList() },
                    EditingRequests = stored.Requests,
                    ActiveElementsSnapshotInfos = snapshots,
                    Users = state.UsersWithIds(stored.Holders),
                    LatestVersionForAeSnapshots = baseVersionForAeSnapshots < 1 ? 0 : stored.LatestVersion,
                    LatestOeElementId = latestOeElementId,
                    HasMoreItems = owned.Count > pageSize
                });
            });

            permissions.MapPost("elements", async (HttpContext context) =>
            {
                var stored = ModelOf(context);
                var request = await Body<CheckoutElementsRequest>(context);
                var me = Caller(context).UserId;
                var information = new Dictionary<int, CombinedElementInfo>();
                var held = new List<OwnedElement>();
                foreach (var element in request.ElementsToCheckout ?? Enumerable.Empty<Element>())
                {
                    var owned = stored.Element(element);
                    if (owned.Owner == 0 || owned.Owner == me)
                    {
                        owned.Owner = me;
                        information[owned.ElementId] = stored.Combined(owned);
                    }
                    else
                    {
                        information[owned.ElementId] = null;
                        held.Add(ModelState.Copy(owned));
                    }
                }

                EditingRequest placed = null;
                if (held.Count > 0 && request.EditingRequestAllowed)
                {
                    placed = new EditingRequest { RequestGuid = Guid.NewGuid(), RequestorId = me, DateRequested = DateTime.UtcNow, Elements = held };
                    stored.Requests.Add(placed);
                }

                return Json(new CheckoutElementsResponse
                {
                    ElementInformation = information,
                    OwnedWorksets = new List<OwnedWorkset>(),
                    EditingRequestPlaced = placed,
                    Users = state.UsersWithIds(held.Select(e => e.Owner).Append(me))
                });
            });

            permissions.MapPost("elements/relinquish", async (HttpContext context) =>
            {
                var stored = ModelOf(context);
                var request = await Body<RelinquishElementsRequest>(context);
                var me = Caller(context).UserId;
                var updated = new List<OwnedElement>();
                foreach (var element in request.ElementsToRelinquish ?? Enumerable.Empty<Element>())
                {
                    var owned = stored.Element(element);
                    if (owned.Owner == me) owned.Owner = 0;
                    updated.Add(ModelState.Copy(owned));
                }

                return Json(new RelinquishElementsResponse
                {
                    UpdatedOwnedElements = updated,
                    Users = state.UsersWithIds(updated.Select(e => e.Owner).Append(me)),
                    UpdatedRequests = new List<EditingRequest>(),
                    DeletedRequests = new List<Guid>()
                });
            });

            permissions.MapPost("worksets", async (HttpContext context, bool allOrNone = false) =>
            {
                var stored = ModelOf(context);
                var request = await Body<CheckoutWorksetsRequest>(context);
                var me = Caller(context).UserId;
                var worksets = (request.WorksetsToCheckout ?? Enumerable.Empty<Workset>()).Select(w => stored.Workset(w.WorksetId)).ToList();
                var free = worksets.Where(w => w.Owner == 0 || w.Owner == me).ToList();
                if (allOrNone && free.Count < worksets.Count) free.Clear();
                free.ForEach(w => w.Owner = me);
                return Json(new CheckoutWorksetsResponse
                {
                    ElementInformation = new Dictionary<int, CombinedElementInfo>(),
                    WorksetInformation = free.ToDictionary(w => w.WorksetId, stored.Combined),
                    Users = state.UsersWithIds(worksets.Select(w => w.Owner).Append(me))
                });
            });

            permissions.MapPost("worksets/relinquish", async (HttpContext context) =>
            {
                var stored = ModelOf(context);
                var request = await Body<RelinquishWorksetsRequest>(context);
                var me = Caller(context).UserId;
                var worksets = (request.WorksetsToRelinquish ?? Enumerable.Empty<Workset>()).Select(w => stored.Workset(w.WorksetId)).ToList();
                var keep = (request.ElementsToKeep ?? Enumerable.Empty<Element>()).Select(e => e.ElementId).ToHashSet();
                foreach (var workset in worksets.Where(w => w.Owner == me))
                {
                    workset.Owner = 0;
                    foreach (var element in stored.Elements.Values.Where(e => e.WorksetId == workset.WorksetId && e.Owner == me && !keep.Contains(e.ElementId)))
                    {
                        element.Owner = 0;
                    }
                }

                return Json(new RelinquishWorksetsResponse
                {
                    ElementInformation = stored.Elements.Values.Where(e => keep.Contains(e.ElementId)).ToDictionary(e => e.ElementId, stored.Combined),
                    WorksetInformation = worksets.ToDictionary(w => w.WorksetId, stored.Combined),
                    Users = state.UsersWithIds(new[] { me }),
                    UpdatedRequests = new List<EditingRequest>(),
                    DeletedRequests = new List<Guid>()
                });
            });

            permissions.MapDelete("users", (HttpContext context, string userIds) =>
                Json(ModelOf(context).Relinquish(state, userIds.Split(',').Select(int.Parse).ToList())));

            permissions.MapDelete("users/{userId:int}", (HttpContext context, int userId) =>
                Json(ModelOf(context).Relinquish(state, new[] { userId })));

            permissions.MapGet("users", (HttpContext context) =>
                Json(new GetUsersWithPermissionsResponse { Users = state.UsersWithIds(ModelOf(context).Holders) }));

            permissions.MapPut("editing-requests/{requestId:guid}", async (HttpContext context, Guid requestId) =>
            {
                var stored = ModelOf(context);
                var request = stored.Requests.FirstOrDefault(r => r.RequestGuid == requestId);
                if (request == null) return Error(404, "EditingRequestNotFound", $"Editing request {requestId} does not exist.");
                var update = await Body<EditingRequestUpdateRequest>(context);
                var exclude = update.ElementIdsToExclude ?? Enumerable.Empty<int>();
                var previousOwners = request.Elements.Select(e => stored.Elements[e.ElementId].Owner).ToList();
                var moved = new List<OwnedElement>();
                if (update.RequestStatus == EditingRequestStatus.Grant)
                {
                    foreach (var element in request.Elements.Where(e => !exclude.Contains(e.ElementId)))
                    {
                        stored.Elements[element.ElementId].Owner = request.RequestorId;
                        moved.Add(ModelState.Copy(stored.Elements[element.ElementId]));
                    }
                }

                stored.Requests.Remove(request);
                return Json(new EditingRequestUpdateResponse
                {
                    RequestId = requestId,
                    Users = state.UsersWithIds(previousOwners.Append(request.RequestorId)),
                    OwnedElements = moved,
                    UpdatedRequests = new List<EditingRequest>(),
                    DeletedRequests = new List<Guid> { requestId }
                });
            });

            permissions.MapDelete("editing-requests/{requestId:guid}", (HttpContext context, Guid requestId) =>
                ModelOf(context).Requests.RemoveAll(r => r.RequestGuid == requestId) == 0
                    ? Error(404, "EditingRequestNotFound", $"Editing request {requestId} does not exist.")
                    : Json(new RetractEditingRequestResponse()));
        }

        private static ModelState ModelOf(HttpContext context) => (ModelState)context.Items["model"];

        private static User Caller(HttpContext context) => (User)context.Items["user"];

        private static CompleteModelHistoryDto Dto(HistoryEntry entry) => new CompleteModelHistoryDto
        {
            TimelineVersion = entry.TimelineVersion,
            ParentTimelineVersion = entry.ParentTimelineVersion,
            Operation = entry.Operation,
            UserName = entry.UserName,
            SSOUserId = entry.SSOUserId,
            Time = entry.Time,
            Comment = entry.Comment
        };

        private static async Task<T> Body<T>(HttpContext context)
            => JsonConvert.DeserializeObject<T>(await new StreamReader(context.Request.Body).ReadToEndAsync());

        private static IResult Json(object value, int status = StatusCodes.Status200OK)
            => Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);

        private static IResult Error(int status, string code, string message) => Json(new ModelRestResponse { Code = code, Message = message }, status);
    }
}
