// Stand-in for the web API's third-party routes that LordaLin's Feedji jobs call (through
// Cyvelix.WebApi.Client's ThirdPartyService and PatientService): the documents the applications
// file (a patient's insurer documents among them), and the Feedji quotes: added (signalled to the
// FeedjiHub clients as OnNewDevis), updated with the status Feedji gives back (OnChangeDevis), read
// one by one or as a list. Kept in memory for the server's life.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

static class ThirdPartyRoutes
{
    private static readonly ConcurrentDictionary<(int, int, int), JsonObject> Devis = new();
    private static readonly ConcurrentQueue<JsonObject> Documents = new();
    private static int _lastDocumentId;

    private static int Int(JsonNode node) => node?.GetValue<int>() ?? 0;

    private static (int, int, int) Key(JsonObject devis) => (Int(devis["PractitionerId"]), Int(devis["PatientId"]), Int(devis["DevisId"]));

    // FeedjiDevisResource, as the client reads one quote back.
    private static JsonObject Resource(JsonObject devis) => new JsonObject
    {
        ["PractitionerPosition"] = Int(devis["PractitionerId"]),
        ["PatientId"] = Int(devis["PatientId"]),
        ["DevisId"] = Int(devis["DevisId"]),
        ["DevisKind"] = Int(devis["Kind"]),
        ["Status"] = Int(devis["Status"]),
        ["ErrorMessage"] = devis["ErrorMessage"]?.DeepClone(),
        ["CreatedAt_utc"] = devis["CreatedAt_utc"]?.DeepClone(),
        ["UpdatedAt_utc"] = devis["UpdatedAt_utc"]?.DeepClone(),
    };

    public static void MapThirdParty(this WebApplication app)
    {
        const string Feedji = "/api/ThirdParty/Feedji/Devis";

        app.MapPost(Feedji, async (HttpRequest request, IHubContext<FeedjiHub> hub) =>
        {
            var devis = (await JsonNode.ParseAsync(request.Body)).AsObject();
            devis["Status"] = 0; // PENDING until Feedji answers
            devis["CreatedAt_utc"] = DateTime.UtcNow;
            devis["UpdatedAt_utc"] = null;
            Devis[Key(devis)] = devis;
            await hub.Clients.All.SendAsync("OnNewDevis", devis);
            return Results.Json(devis);
        });

        app.MapPut(Feedji, async (HttpRequest request, IHubContext<FeedjiHub> hub) =>
        {
            var update = (await JsonNode.ParseAsync(request.Body)).AsObject();
            if (!Devis.TryGetValue(Key(update), out var devis))
                return Results.Json(false);
            devis["Status"] = Int(update["Status"]);
            devis["ErrorMessage"] = update["ErrorMessage"]?.DeepClone();
            devis["UpdatedAt_utc"] = DateTime.UtcNow;
            await hub.Clients.All.SendAsync("OnChangeDevis", devis);
            return Results.Json(true);
        });

        app.MapGet(Feedji + "/{practitioner:int}/{patient:int}/{devis:int}", (int practitioner, int patient, int devis)
            => Devis.TryGetValue((practitioner, patient, devis), out var found) ? Results.Json(Resource(found)) : Results.NotFound());

        app.MapGet(Feedji, (int? practitionerPosition, int? patientId, int? pageIndex, int? pageSize) =>
        {
            var size = pageSize ?? 50;
            return Results.Json(new JsonArray(Devis.Values
                .Where(d => practitionerPosition == null || Int(d["PractitionerId"]) == practitionerPosition)
                .Where(d => patientId == null || Int(d["PatientId"]) == patientId)
                .OrderBy(d => Int(d["DevisId"]))
                .Skip((pageIndex ?? 0) * size).Take(size)
                .Select(d => (JsonNode)Resource(d)).ToArray()));
        });

        app.MapPost("/api/ThirdParty/Documents", async (HttpRequest request) =>
        {
            foreach (var document in (await JsonNode.ParseAsync(request.Body)).AsArray().Select(d => d.AsObject()))
            {
                document["DocumentId"] = Interlocked.Increment(ref _lastDocumentId);
                document["CreatedAt_utc"] = DateTime.UtcNow;
                Documents.Enqueue(document.DeepClone().AsObject());
            }
            return Results.Json(true);
        });

        app.MapGet("/api/ThirdParty/Documents", (int? patientId, int? practitionerPosition) => Results.Json(new JsonArray(Documents
            .Where(d => patientId == null || d["PatientId"]?.GetValue<int>() == patientId)
            .Where(d => practitionerPosition == null || d["PractitionerPosition"]?.GetValue<int>() == practitionerPosition)
            .Select(d => d.DeepClone()).ToArray())));

        // The insurer documents (kind MUTUELLE, 0) filed for a patient, by their file paths.
        app.MapGet("/api/cyvelix/patients/{id:int}/Mutuelles", (int id) => Results.Json(Documents
            .Where(d => d["PatientId"]?.GetValue<int>() == id && Int(d["Kind"]) == 0)
            .Select(d => (string)d["FileFullPath"]).ToArray()));
    }
}
