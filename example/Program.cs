// One short example of the library, used as a caller would: run it against the stand-in service.
using Autodesk.C4R.Model.Client;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.C4R.Model.Client.Logging;
using Autodesk.Http;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

// Both the service base address and the user are required; with fewer arguments the program prints
// its usage and exits with code 1.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: example <service base address> <user>");
    return 1;
}

using var loggerFactory = LoggerFactory.Create(logging => logging.AddSimpleConsole(o => o.SingleLine = true));
using var services = new ServiceCollection()
    .Configure<ModelBareOptions>(o =>
    {
        // The user argument becomes a bearer credential, so for a user u1 the value is "Bearer
        // u1".
        o.RestClientOptions = new RestClientOptions { BaseAddress = new Uri(args[0]), Authorization = "Bearer " + args[1] };
        // The pipeline given here holds a single handler, a ModelLoggingHandler whose logger is
        // named Model.
        o.Builder = new RestClientPipelineBuilder().Add(new ModelLoggingHandler(loggerFactory.CreateLogger("Model")));
    })
    .AddModelCustomBuilt()
    .BuildServiceProvider();

// The seeded project.
var project = Guid.Parse("5b0c6a5e-2f43-4f5e-9d38-0c1e6a7b9a01");
var models = (await services.GetRequiredService<IModelsDataClient>().GetAllModelsAsync(new GetAllModelsRequest { ProjectId = project.ToString() })).Models.ToList();
Console.WriteLine("Models: " + string.Join(", ", models.Select(m => m.Name)));

// If the project has no models, models[0] throws ArgumentOutOfRangeException, so the project must
// hold at least one model.
var model = models[0].Id;
var permissions = services.GetRequiredService<IModelPermissionClient>();
var checkout = await permissions.CheckoutElementsAsync(new CheckoutElementsRequest
{
    ProjectGuid = project,
    ModelGuid = model,
    ElementsToCheckout = new[] { new Element { ElementId = 1, WorksetId = 1 }, new Element { ElementId = 2, WorksetId = 1 } }
}, CancellationToken.None);
// A null value means the element stays with another user; any other value means the caller now has
// it checked out.
Console.WriteLine("Checkout: " + string.Join(", ", checkout.ElementInformation.Select(e => $"{e.Key} {(e.Value == null ? "held by another user" : "checked out")}")));

var helper = new GetAllPermissionsHelper(permissions, new GetAllPermissionsRequest { ProjectGuid = project, ModelGuid = model });
// All the work is in the awaited HasPagedResult calls. The loop stops at the first false, and only
// then is AggregatedPageResponse read.
while (await helper.HasPagedResult())
{
}

var all = helper.AggregatedPageResponse;
// Owners get their names by matching Owner against UserId in Users. If an owner is missing from
// Users, the ?. yields null and the name prints empty.
Console.WriteLine("Permissions: " + string.Join(", ", all.Ownership.OwnedElements.OrderBy(e => e.ElementId)
    .Select(e => $"{e.ElementId} held by {all.Users.FirstOrDefault(u => u.UserId == e.Owner)?.UserName}")));

// Limit = 10 asks for at most ten history entries, with the oldest timeline version first.
var history = await services.GetRequiredService<IModelDataClient>().GetCompleteModelHistoryAsync(
    new GetCompleteModelHistoryQueryRequest { ProjectGuid = project, ModelGuid = model, OrderBy = ModelHistoryOrder.TimelineVersionAscending, Limit = 10 }, CancellationToken.None);
Console.WriteLine("History: " + string.Join(", ", history.Result.Select(h => $"{h.TimelineVersion} by {h.UserName} ({h.Comment})")));
return 0;
