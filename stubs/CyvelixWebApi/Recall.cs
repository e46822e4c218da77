// Stand-in for the product's web API: the recall entries routes that CybeNo's service and the
// recall screens call (RecallService). An entry posted gets its id and a recall process, both kept
// in memory; a patient's entries are read back with their process, and a process posted back
// (an appointment assigned to it) replaces the one kept. A new process reaches the RecallHub
// clients as OnRecallProcessCreated. The processes are listed by practitioner, due date and
// status, and cancelled.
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

    /// <summary>
    /// An entry by its id, the processes by practitioner, due date and status (as 029's
    /// GetRecallStatus computes it), and the processes cancelled (removed with their entries).
    /// </summary>
    public static void MapRecallProcesses(this WebApplication app)
    {
        app.MapGet("/api/recall/entry/{id:int}", (int id) => _entries.TryGetValue(id, out var entry) ? Results.Json(entry) : Results.NotFound());

        app.MapGet("/api/recall", (HttpRequest request, int? practitionerPosition, DateTime? recallDueDateStart, DateTime? recallDueDateTo) =>
        {
            string[] names = { "FAILED", "FUTURE", "BOOKED", "COMPLETED" };
            var statuses = request.Query["processStatus"].Select(n => Array.IndexOf(names, n)).ToList();
            string Status(JsonObject entry)
            {
                var assigned = entry["RecallProcess"]?["AssignedAppointement"];
                if (assigned == null)
                    return Due(entry).Date > DateTime.Now.Date ? "FUTURE" : "FAILED";
                return DateTime.Parse(assigned.ToString()) > DateTime.Now ? "BOOKED" : "COMPLETED";
            }
            var found = _entries.OrderBy(e => e.Key).Select(e => e.Value)
                .Where(e => practitionerPosition == null || (int?)e["PractitionerPosition"] == practitionerPosition)
                .Where(e => recallDueDateStart == null || Due(e).Date >= recallDueDateStart.Value.Date)
                .Where(e => recallDueDateTo == null || Due(e).Date <= recallDueDateTo.Value.Date)
                .Where(e => statuses.Count == 0 || statuses.Contains(Array.IndexOf(names, Status(e))));
            return Results.Json(found.Select(e =>
            {
                var process = e["RecallProcess"].DeepClone().AsObject();
                process["RecallEntry"] = Entry(e);
                return process;
            }).ToList());
        });

        app.MapDelete("/api/recall", (HttpRequest request) =>
        {
            var cancelled = new List<int>();
            foreach (var id in request.Query["processIds"].Select(v => int.TryParse(v, out var n) ? n : 0))
            {
                var entry = _entries.FirstOrDefault(e => (int?)e.Value["RecallProcess"]?["RecallProcessId"] == id);
                if (entry.Value != null && _entries.TryRemove(entry.Key, out _))
                    cancelled.Add(id);
            }
            return Results.Json(cancelled);
        });
    }

    private static DateTime Due(JsonObject entry) => DateTime.TryParse(entry["RecallDate_locale"]?.ToString(), out var d) ? d : DateTime.MinValue;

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
