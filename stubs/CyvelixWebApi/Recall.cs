// Stand-in for the product's web API: the recall routes that CybeNo's service and the recall
// screens call (RecallService). An entry posted gets its id and a recall process, both kept in
// memory (a new process reaches the RecallHub clients as OnRecallProcessCreated); a patient's
// entries are read back with their process, and a process posted back (an appointment assigned to
// it) replaces the one kept. The recall page lists a practitioner's processes by due date and
// status, counts them by month and status, creates their contact points from the practitioner's
// recall settings (answered pending, then their media made, a message a point named by the point:
// read again, a point is no longer pending and carries that id; no SMS reaches the SMS server),
// updates and removes the points not yet due, and cancels processes. A practitioner's recall
// settings are kept as posted (not found until then; signalled to the RecallHub clients).
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

static class RecallRoutes
{
    private static readonly ConcurrentDictionary<int, JsonObject> _entries = new();
    private static readonly ConcurrentDictionary<int, JsonObject> _processes = new();
    internal static readonly ConcurrentDictionary<int, JsonObject> _settings = new();
    private static int _lastEntryId, _lastSettingsId, _lastContactPointId;

    public static void MapRecall(this WebApplication app)
    {
        app.MapPost("/api/recall/entry", async (HttpRequest request, IHubContext<RecallHub> hub) =>
        {
            var entry = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            var id = Interlocked.Increment(ref _lastEntryId);
            entry["RecallEntryId"] = id;
            _entries[id] = entry;
            var process = new JsonObject
            {
                ["RecallProcessId"] = id,
                ["PractitionerPosition"] = entry["PractitionerPosition"]?.DeepClone(),
                ["RecallEntryId"] = id,
                ["RecallEntry"] = entry.DeepClone(),
                ["RecallContactPoints"] = new JsonArray()
            };
            _processes[id] = process;
            await hub.Clients.All.SendAsync("OnRecallProcessCreated", process.DeepClone());
            return Results.Json(process.DeepClone());
        });

        app.MapGet("/api/recall/entry/patient/{externalId:int}", (int externalId) =>
            Results.Json(_entries.OrderBy(e => e.Key).Select(e => e.Value)
                .Where(e => (int?)e["ExternalId"] == externalId).Select(WithProcess).ToList()));

        app.MapGet("/api/recall/entry/{id:int}", (int id) => _entries.TryGetValue(id, out var entry) ? Results.Json(WithProcess(entry)) : Results.NotFound());

        // The process of an entry, as the client sends it back: it replaces the one kept, with the
        // contact points kept.
        app.MapPost("/api/recall", async (HttpRequest request) =>
        {
            var process = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            lock (_processes)
            {
                if (!_processes.TryGetValue((int?)process["RecallProcessId"] ?? 0, out var kept) || IsDeleted(kept))
                    return Results.NotFound();
                process["RecallContactPoints"] = kept["RecallContactPoints"].DeepClone();
                if (process["RecallEntry"] is not JsonObject)
                    process["RecallEntry"] = kept["RecallEntry"].DeepClone();
                _processes[(int)process["RecallProcessId"]] = process;
                return Results.Ok();
            }
        });

        app.MapGet("/api/recall/{id:int}", (int id) =>
            _processes.TryGetValue(id, out var process) && !IsDeleted(process) ? Results.Json(process.DeepClone()) : Results.NotFound());

        // Processes of a practitioner whose recall falls between two dates (both included), of the
        // statuses asked for.
        app.MapGet("/api/recall", (HttpRequest request, int? practitionerPosition, DateTime? recallDueDateStart, DateTime? recallDueDateTo) =>
        {
            var statuses = request.Query["processStatus"].ToList();
            lock (_processes)
                return Results.Json(Live().Where(p =>
                    (practitionerPosition == null || (int?)p["PractitionerPosition"] == practitionerPosition)
                    && (recallDueDateStart == null || DueDate(p).Date >= recallDueDateStart.Value.Date)
                    && (recallDueDateTo == null || DueDate(p).Date <= recallDueDateTo.Value.Date)
                    && (statuses.Count == 0 || statuses.Contains(Status(p))))
                    .Select(p => p.DeepClone()).ToList());
        });

        app.MapDelete("/api/recall", ([Microsoft.AspNetCore.Mvc.FromQuery] int[] processIds) =>
        {
            lock (_processes)
            {
                var cancelled = processIds.Where(id => _processes.TryGetValue(id, out var p) && !IsDeleted(p)).ToArray();
                foreach (var id in cancelled)
                    _processes[id]["IsDeleted"] = true;
                return Results.Json(cancelled);
            }
        });

        app.MapGet("/api/recall/settings/{practitionerPosition:int}", (int practitionerPosition) =>
            _settings.TryGetValue(practitionerPosition, out var s) ? Results.Json(s) : Results.NotFound());

        app.MapPost("/api/recall/settings", async (HttpRequest request, IHubContext<RecallHub> hub) =>
        {
            var settings = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            if (((int?)settings["RecallSettingsId"] ?? 0) <= 0)
                settings["RecallSettingsId"] = Interlocked.Increment(ref _lastSettingsId);
            foreach (var point in (settings["ContactPoints"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                if (((int?)point["ContactPointId"] ?? 0) <= 0)
                    point["ContactPointId"] = Interlocked.Increment(ref _lastContactPointId);
                point["RecallSettingsId"] = settings["RecallSettingsId"].DeepClone();
            }
            _settings[(int)settings["PractitionerPosition"]] = settings;
            await hub.Clients.All.SendAsync("OnRecallSettingsChanged", settings.DeepClone());
            return Results.Json(settings);
        });

        // Counts of each month's processes by status: failed, to come, booked, honoured.
        app.MapGet("/api/recall/statistics/{practitionerPosition:int}", (int practitionerPosition) =>
        {
            lock (_processes)
                return Results.Json(Live().Where(p => (int?)p["PractitionerPosition"] == practitionerPosition)
                    .GroupBy(p => new DateTime(DueDate(p).Year, DueDate(p).Month, 1))
                    .OrderBy(g => g.Key)
                    .Select(g => new JsonObject
                    {
                        ["Months"] = g.Key,
                        ["PractitionerPosition"] = practitionerPosition,
                        ["PatientsWithoutFutureAppointementAndWithoutRecall"] = 0,
                        ["PatientsWithoutAppointementAndWithRecallInThePast"] = g.Count(p => Status(p) == "FAILED"),
                        ["PatientsWithoutAppointementAndWithRecallInTheFuture"] = g.Count(p => Status(p) == "FUTURE"),
                        ["PatientsWithAppointementCreatedFromARecall"] = g.Count(p => Status(p) == "BOOKED"),
                        ["PatientsWhoAttentedTheirAppointementsCreatedFromARecall"] = g.Count(p => Status(p) == "COMPLETED")
                    }).ToList());
        });

        // A process's contact points, one per contact point of its practitioner's settings whose
        // media the patient can be reached by, sent the given number of days from the due date
        // (tomorrow when that day has passed). The answer lists those created.
        app.MapGet("/api/recall/contact/{id:int}", (int id) =>
        {
            lock (_processes)
                return Points().Where(x => (int?)x.Point["RecallContactPointId"] == id).Select(x => x.Point.DeepClone()).FirstOrDefault() is JsonNode found
                    ? Results.Json(found) : Results.NotFound();
        });

        // Contact points by id, or of a practitioner sent between two days (both included).
        app.MapGet("/api/recall/contact", (HttpRequest request, int? practitionerPosition, DateTime? sendFrom, DateTime? sendTo) =>
        {
            var ids = request.Query["ids"].Select(i => int.TryParse(i, out var n) ? n : 0).ToList();
            lock (_processes)
                return Results.Json(Points().Where(x => (ids.Count == 0 || ids.Contains((int?)x.Point["RecallContactPointId"] ?? 0))
                    && (practitionerPosition == null || (int?)x.Process["PractitionerPosition"] == practitionerPosition)
                    && (sendFrom == null || ((DateTime)x.Point["SendAt_locale"]).Date >= sendFrom.Value.Date)
                    && (sendTo == null || ((DateTime)x.Point["SendAt_locale"]).Date <= sendTo.Value.Date))
                    .Select(x => x.Point.DeepClone()).ToList());
        });

        app.MapPost("/api/recall/contact", async (HttpRequest request) =>
        {
            var sent = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            lock (_processes)
            {
                // A contact point posted back replaces the one kept.
                if (sent.ContainsKey("RecallContactPointId"))
                {
                    var kept = Points().FirstOrDefault(x => (int?)x.Point["RecallContactPointId"] == (int?)sent["RecallContactPointId"]);
                    if (kept.Point == null)
                        return Results.NotFound();
                    var list = kept.Process["RecallContactPoints"].AsArray();
                    list[list.IndexOf(kept.Point)] = sent;
                    return Results.Json(true);
                }
                if (!_processes.TryGetValue((int)sent["RecallProcessId"], out var process) || IsDeleted(process))
                    return Results.NotFound();
                var entry = process["RecallEntry"];
                var points = process["RecallContactPoints"].AsArray();
                var created = new JsonArray();
                if (_settings.TryGetValue((int)process["PractitionerPosition"], out var settings))
                {
                    foreach (var cp in (settings["ContactPoints"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                        .Where(cp => !((bool?)cp["IsDeleted"] ?? false)).OrderBy(cp => (int?)cp["Order"] ?? 0))
                    {
                        var media = (int?)cp["Media"] ?? 0;
                        var reachable = media == 0 ? !string.IsNullOrWhiteSpace((string)entry?["PhoneNumber"])
                            : media == 1 && !string.IsNullOrWhiteSpace((string)entry?["Email"]);
                        if (!reachable || points.Any(x => (int?)x["ContactPointId"] == (int?)cp["ContactPointId"]))
                            continue;
                        var sendAt = DueDate(process).AddDays((int?)cp["NbOfDaysFromDueDay"] ?? 0);
                        var point = new JsonObject
                        {
                            ["RecallContactPointId"] = Interlocked.Increment(ref _lastContactPointId),
                            ["RecallProcessId"] = process["RecallProcessId"].DeepClone(),
                            ["ContactPointId"] = cp["ContactPointId"].DeepClone(),
                            ["Media"] = media,
                            ["MediaTemplateId"] = cp["MediaTemplateId"]?.DeepClone(),
                            ["SendAt_locale"] = sendAt < DateTime.Now ? DateTime.Today.AddDays(1) : sendAt,
                            ["PendingMediaCreate"] = true,
                            ["CreatedAt"] = DateTime.Now
                        };
                        points.Add(point);
                        created.Add(point.DeepClone());
                        // Its media is made once it is answered: its message is named by the point.
                        point["PendingMediaCreate"] = false;
                        point["MessageId"] = point["RecallContactPointId"].DeepClone();
                    }
                }
                return Results.Json(created);
            }
        });

        app.MapDelete("/api/recall/contact/{id:int}", (int id) =>
        {
            lock (_processes)
            {
                foreach (var points in _processes.Values.Select(p => p["RecallContactPoints"].AsArray()))
                {
                    var point = points.FirstOrDefault(x => (int?)x["RecallContactPointId"] == id);
                    if (point == null) continue;
                    if ((DateTime)point["SendAt_locale"] <= DateTime.Now) return Results.Json(false);
                    points.Remove(point);
                    return Results.Json(true);
                }
                return Results.Json(false);
            }
        });
    }

    private static IEnumerable<(JsonObject Process, JsonObject Point)> Points() =>
        _processes.Values.SelectMany(p => p["RecallContactPoints"].AsArray().OfType<JsonObject>().Select(c => (p, c))).ToList();

    // An entry with its process as it stands, without the entry again.
    private static JsonObject WithProcess(JsonObject entry)
    {
        var copy = entry.DeepClone().AsObject();
        if (_processes.TryGetValue((int)entry["RecallEntryId"], out var process))
        {
            var kept = process.DeepClone().AsObject();
            kept.Remove("RecallEntry");
            copy["RecallProcess"] = kept;
        }
        return copy;
    }

    private static IEnumerable<JsonObject> Live() => _processes.OrderBy(p => p.Key).Select(p => p.Value).Where(p => !IsDeleted(p));

    private static bool IsDeleted(JsonObject process) => (bool?)process["IsDeleted"] ?? false;

    private static DateTime DueDate(JsonObject process) => (DateTime?)process["RecallEntry"]?["RecallDate_locale"] ?? DateTime.MinValue;

    /// <summary>
    /// The process's status as the client computes it: without an appointment, to come until its
    /// due day and failed from it; with one, booked until it and honoured after.
    /// </summary>
    private static string Status(JsonObject process)
    {
        var appointment = (DateTime?)process["AssignedAppointement"];
        if (appointment == null)
            return DueDate(process).Date > DateTime.Today ? "FUTURE" : "FAILED";
        return appointment > DateTime.Now ? "BOOKED" : "COMPLETED";
    }
}
