// Stand-in for the product's web API: the recall routes that CybeNo's service and the recall
// screens call (RecallService). An entry posted gets its id and a recall process, both kept in
// memory; a patient's entries are read back from them. The recall page lists a practitioner's
// processes by due date, counts them by month and status, creates their contact points from the
// practitioner's recall settings (the message itself is left to the SMS side: the point stays
// pending), removes the points not yet due, and cancels processes. A practitioner's recall
// settings are kept as posted (not found until then).
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

static class RecallRoutes
{
    private static readonly ConcurrentDictionary<int, JsonObject> _entries = new();
    private static readonly ConcurrentDictionary<int, JsonObject> _processes = new();
    private static readonly ConcurrentDictionary<int, JsonObject> _settings = new();
    private static int _lastEntryId, _lastSettingsId, _lastContactPointId;

    public static void MapRecall(this WebApplication app)
    {
        app.MapPost("/api/recall/entry", async (HttpRequest request) =>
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
            return Results.Json(process.DeepClone());
        });

        app.MapGet("/api/recall/entry/patient/{externalId:int}", (int externalId) =>
            Results.Json(_entries.OrderBy(e => e.Key).Select(e => e.Value)
                .Where(e => (int?)e["ExternalId"] == externalId).ToList()));

        // Processes of a practitioner whose recall falls between two dates (both included).
        app.MapGet("/api/recall", (int? practitionerPosition, DateTime? recallDueDateStart, DateTime? recallDueDateTo) =>
        {
            lock (_processes)
                return Results.Json(Live().Where(p =>
                    (practitionerPosition == null || (int?)p["PractitionerPosition"] == practitionerPosition)
                    && (recallDueDateStart == null || DueDate(p).Date >= recallDueDateStart.Value.Date)
                    && (recallDueDateTo == null || DueDate(p).Date <= recallDueDateTo.Value.Date))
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

        app.MapPost("/api/recall/settings", async (HttpRequest request) =>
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
        app.MapPost("/api/recall/contact", async (HttpRequest request) =>
        {
            var sent = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            lock (_processes)
            {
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
