// Stand-in for the product's web API: the recall entries routes that CybeNo's service and the
// recall screens call (RecallService). An entry posted gets its id and a recall process, both kept
// in memory; a patient's entries are read back with their process, and a process posted back
// (an appointment assigned to it) replaces the one kept. A new process reaches the RecallHub
// clients as OnRecallProcessCreated.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

static class RecallRoutes
{
    private static readonly ConcurrentDictionary<int, JsonObject> _entries = new();
    private static int _lastEntryId;

    public static void MapRecall(this WebApplication app)
    {
        app.MapPost("/api/recall/entry", async (HttpRequest request, IHubContext<RecallHub> hub) =>
        {
            var entry = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            var id = Interlocked.Increment(ref _lastEntryId);
            entry["RecallEntryId"] = id;
            var process = new JsonObject
            {
                ["RecallProcessId"] = id,
                ["PractitionerPosition"] = entry["PractitionerPosition"]?.DeepClone(),
                ["RecallEntryId"] = id,
                ["RecallEntry"] = entry.DeepClone()
            };
            entry["RecallProcess"] = Process(process);
            _entries[id] = entry;
            await hub.Clients.All.SendAsync("OnRecallProcessCreated", process);
            return Results.Json(process);
        });

        // The process of an entry, as the client sends it back.
        app.MapPost("/api/recall", async (HttpRequest request) =>
        {
            var process = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            var id = process["RecallEntryId"]?.GetValue<int>() ?? 0;
            if (!_entries.TryGetValue(id, out var entry) || (int?)entry["RecallProcess"]?["RecallProcessId"] != (int?)process["RecallProcessId"])
                return Results.NotFound();
            entry["RecallProcess"] = Process(process);
            return Results.Ok();
        });

        app.MapGet("/api/recall/{id:int}", (int id) =>
        {
            var entry = _entries.Values.FirstOrDefault(e => (int?)e["RecallProcess"]?["RecallProcessId"] == id);
            if (entry == null)
                return Results.NotFound();
            var process = entry["RecallProcess"].DeepClone().AsObject();
            process["RecallEntry"] = Entry(entry);
            return Results.Json(process);
        });

        app.MapGet("/api/recall/entry/patient/{externalId:int}", (int externalId) =>
            Results.Json(_entries.OrderBy(e => e.Key).Select(e => e.Value)
                .Where(e => (int?)e["ExternalId"] == externalId).ToList()));
    }

    // A process kept on its entry, without the entry again.
    private static JsonObject Process(JsonObject process)
    {
        var kept = process.DeepClone().AsObject();
        kept.Remove("RecallEntry");
        return kept;
    }

    // An entry as its process carries it, without the process again.
    private static JsonObject Entry(JsonObject entry)
    {
        var copy = entry.DeepClone().AsObject();
        copy.Remove("RecallProcess");
        return copy;
    }
}
