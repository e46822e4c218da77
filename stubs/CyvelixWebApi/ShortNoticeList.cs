// Stand-in for the short-notice list part of the product's web API and of its "OblaDorProcessHub"
// (called by ShortNoticeListPresentation's services and by OblaDorHubClient): entries of the list, the
// areas (freed appointment slots), the processes run on them with their entries and settings, and
// the patients to call back, kept in memory; the practitioners' settings of the list come from the
// practice's file ("ShortNoticeSettings" by practitioner position, Practice.cs). Every change of
// an entry or of a patient to call back is pushed to the connected clients under the names
// OblaDorHubClient listens to.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR;

static class ShortNoticeList
{
    // Numbers of PeltaTro.OblaDor's enums, as the client sends and reads them.
    const int ProcessStarted = 2, ProcessCanceled = 5, ProcessEnded = 6;
    const int EntryNew = 11;
    const int WarningListEmpty = 2, WarningNoFreeEntries = 3;

    static readonly ConcurrentDictionary<int, JsonObject> Entries = new();
    static readonly ConcurrentDictionary<int, JsonObject> Areas = new();
    static int _lastEntryId, _lastAreaId, _lastProcessEntryId;

    public static void MapShortNoticeList(this WebApplication app)
    {
        const string entries = "/api/entries";

        app.MapGet($"{entries}/{{position:int}}", (int position) =>
            Results.Json(Entries.Values.Where(e => Int(e, "PractitionerPosition") == position).OrderBy(e => Int(e, "EntryId")).ToList()));

        // The values of a new entry: those of the practitioner's last changed entry (and the
        // patient's own details when an entry of that patient is known).
        IResult Default(int position, int? patientIndex)
        {
            var ofPractitioner = Entries.Values.Where(e => Int(e, "PractitionerPosition") == position).ToList();
            var last = ofPractitioner.OrderByDescending(e => (string)e["UpdatedAt"] ?? (string)e["CreatedAt"]).FirstOrDefault();
            if (last == null)
                return Results.NotFound(new JsonObject { ["error"] = "Aucune entrée pour ce praticien" });
            var entry = new JsonObject
            {
                ["PractitionerPosition"] = position,
                ["Criticity"] = last["Criticity"]?.DeepClone(),
                ["Duration_minute"] = last["Duration_minute"]?.DeepClone(),
                ["TargetDate_locale"] = last["TargetDate_locale"]?.DeepClone()
            };
            var patient = patientIndex.HasValue ? Entries.Values.FirstOrDefault(e => Int(e, "ExternalId") == patientIndex.Value) : null;
            if (patient != null)
            {
                foreach (var field in new[] { "ExternalId", "Civility", "Name", "FirstName", "PhoneNumber", "Email" })
                    entry[field] = patient[field]?.DeepClone();
            }
            return Results.Json(entry);
        }

        app.MapGet($"{entries}/{{position:int}}/default", (int position) => Default(position, null));
        app.MapGet($"{entries}/{{position:int}}/default/{{patientIndex:int}}", (int position, int patientIndex) => Default(position, patientIndex));

        app.MapPost(entries, async (HttpRequest request, IHubContext<OblaDorProcessHub> hub) =>
        {
            var entry = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            var refused = Refused(entry);
            if (refused != null)
                return Results.BadRequest(new JsonObject { ["error"] = refused });
            var id = Interlocked.Increment(ref _lastEntryId);
            entry["EntryId"] = id;
            entry["CreatedAt"] = DateTime.UtcNow;
            entry.Remove("UpdatedAt");
            if (entry["Availability"] is JsonObject availability)
                availability["EntryId"] = id;
            Entries[id] = entry;
            await hub.Clients.All.SendAsync("OnEntryCreated", entry);
            return Results.Json(entry);
        });

        app.MapPut($"{entries}/{{id:int}}", async (int id, HttpRequest request, IHubContext<OblaDorProcessHub> hub) =>
        {
            if (!Entries.TryGetValue(id, out var stored))
                return Results.NotFound(new JsonObject { ["error"] = "Entrée inconnue" });
            var entry = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            var refused = Refused(entry);
            if (refused != null)
                return Results.BadRequest(new JsonObject { ["error"] = refused });
            entry["EntryId"] = id;
            entry["CreatedAt"] = stored["CreatedAt"]?.DeepClone();
            entry["UpdatedAt"] = DateTime.UtcNow;
            Entries[id] = entry;
            await hub.Clients.All.SendAsync("OnEntryUpdated", entry);
            return Results.Json(entry);
        });

        app.MapDelete($"{entries}/{{id:int}}", async (int id, IHubContext<OblaDorProcessHub> hub) =>
        {
            if (!Entries.TryRemove(id, out _))
                return Results.NotFound(new JsonObject { ["error"] = "Entrée inconnue" });
            await hub.Clients.All.SendAsync("OnEntryDeleted", id);
            return Results.NoContent();
        });

        const string areas = "/api/areas";

        app.MapPost(areas, async (HttpRequest request) =>
            Results.Json(AddArea(JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject())));

        app.MapGet($"{areas}/{{id:int}}", (int id, bool? bWithNavProperties) =>
            Areas.TryGetValue(id, out var area) ? Results.Json(View(area, bWithNavProperties == true)) : Results.NotFound());

        app.MapGet(areas, (HttpRequest request) =>
        {
            string Query(string name) => request.Query[name].ToString().Trim();
            int? Number(string name) => int.TryParse(Query(name), out var n) ? n : null;
            DateTime? Date(string name) => DateTime.TryParse(Query(name), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : null;
            var practitioner = Number("idPractitioner");
            var fauteuil = Number("nFauteuilId");
            var from = Date("from_utc");
            var to = Date("to_utc");
            var duration = Number("nDurationInMinutes");
            var found = Areas.Values
                .Where(a => practitioner == null || Int(a, "PractitionerPosition") == practitioner)
                .Where(a => fauteuil == null || Int(a, "FauteuilId") == fauteuil)
                .Where(a => from == null || StartAt(a) >= from)
                .Where(a => to == null || StartAt(a) <= to)
                .Where(a => duration == null || Int(a, "Duration_minute") == duration)
                .OrderByDescending(StartAt);
            IEnumerable<JsonObject> page = found;
            if (Number("pageSize") is int size && size > 0)
                page = found.Skip((Number("pageIndex") ?? 0) * size).Take(size);
            return Results.Json(page.Select(a => View(a, Query("bWithNavProperties") == "True" || Query("bWithNavProperties") == "true")).ToList());
        });

        MapProcesses(app);
    }

    static readonly string[] ProcessStatus = { "CREATED", "READY_TO_START", "STARTED", "WAVES_FINISHED", "ASK_CANCEL", "CANCELED", "ENDED",
        "EXPIRATED", "ERROR", "FATAL_ERROR", "NEW_CAMPAGNE", "WAIT_FOR_RESPONSE", "WAIT_FOR_RESPONSE_ACCEPTED" };
    static readonly string[] EntryStatus = { "ERROR_SMS", "IN_LIST", "IN_STACK", "IN_POOL", "WAIT_FOR_RESPONSE", "WAIT_FOR_RESPONSE_TIMEOUT",
        "WAIT_FOR_RESPONSE_DENIED", "WAIT_FOR_RESPONSE_ACCEPTED", "LOST", "WIN", "WaitingForProcess", "NEW_ENTRY", "STARTED" };
    static readonly ConcurrentDictionary<int, JsonObject> ProcessSettings = new();
    static readonly ConcurrentDictionary<int, JsonObject> CallBacks = new();
    static int _lastCallBackId;

    /// <summary>
    /// The statuses named in the query (EAreaProcess[Entry]Status names), as numbers; null when none.
    /// </summary>
    static int[] Statuses(HttpRequest request, string name, string[] names, int first) =>
        request.Query.ContainsKey(name) ? request.Query[name].Select(n => Array.IndexOf(names, n) + first).ToArray() : null;

    static IEnumerable<JsonObject> Processes => Areas.Values.Select(a => a["Process"] as JsonObject).Where(p => p != null).OrderBy(p => Int(p, "AreaId"));

    static IEnumerable<T> Page<T>(IEnumerable<T> items, HttpRequest request) =>
        int.TryParse(request.Query["pageSize"], out var size) && size > 0
            ? items.Skip((int.TryParse(request.Query["pageIndex"], out var index) ? index : 0) * size).Take(size) : items;

    static void MapProcesses(WebApplication app)
    {
        // The processes of the areas, with their entries only when the navigation properties are asked for.
        JsonObject Process(JsonObject process, bool withNavProperties)
        {
            var copy = process.DeepClone().AsObject();
            copy["AreaProcessId"] = Int(process, "AreaId");
            if (!withNavProperties)
                copy.Remove("ProcessEntries");
            return copy;
        }

        app.MapGet("/api/process/{areaId:int}", (int areaId) =>
            Areas.TryGetValue(areaId, out var area) && area["Process"] is JsonObject process ? Results.Json(Process(process, true)) : Results.NotFound());

        app.MapGet("/api/process", (HttpRequest request, bool? withNavProperties, int? id) =>
        {
            var statuses = Statuses(request, "processStatus", ProcessStatus, 0);
            return Results.Json(Page(Processes.Where(p => (id == null || Int(p, "AreaId") == id) && (statuses == null || statuses.Contains(Int(p, "Status"))))
                .Select(p => Process(p, withNavProperties == true)), request).ToList());
        });

        // Made on first ask from the practitioner's settings of the list.
        app.MapGet("/api/process/{areaId:int}/settings", (int areaId) =>
        {
            if (!Areas.TryGetValue(areaId, out var area))
                return Results.NotFound();
            return Results.Json(ProcessSettings.GetOrAdd(areaId, _ =>
            {
                var practitioner = Practice.At(Practice.Settings(), Int(area, "PractitionerPosition").ToString()) as JsonObject ?? new JsonObject();
                return new JsonObject
                {
                    ["AreaId"] = areaId,
                    ["NbOfEntriesByWave"] = Int(practitioner, "NbOfEntriesByWave") is int byWave && byWave > 0 ? byWave : 1,
                    ["NbOfWaves"] = Int(practitioner, "NbOfWaves") is int waves && waves > 0 ? waves : 4,
                    ["CanExecute"] = area["Process"] is JsonObject process && Int(process, "Status") == ProcessStarted,
                    ["StartProcessAt_local"] = DateTime.Now
                };
            }));
        });

        app.MapGet("/api/processEntries", (HttpRequest request, int? areaId) =>
        {
            var statuses = Statuses(request, "processEntryStatus", EntryStatus, -2);
            return Results.Json(Page(Processes.Where(p => areaId == null || Int(p, "AreaId") == areaId)
                .SelectMany(p => (p["ProcessEntries"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                .Where(e => statuses == null || statuses.Contains(Int(e, "Status"))), request).Select(e => e.DeepClone()).ToList());
        });

        // The entries sent replace those of the same id; each change reaches the clients.
        app.MapPost("/api/processEntries/Update", async (HttpRequest request, IHubContext<OblaDorProcessHub> hub) =>
        {
            var updated = new List<JsonNode>();
            foreach (var sent in (await JsonNode.ParseAsync(request.Body)).AsArray().OfType<JsonObject>())
            {
                var entries = Processes.Select(p => p["ProcessEntries"] as JsonArray).FirstOrDefault(l => l != null && l.OfType<JsonObject>()
                    .Any(e => Int(e, "AreaProcessEntryId") == Int(sent, "AreaProcessEntryId")));
                if (entries == null)
                    continue;
                var index = entries.Select((e, i) => (e, i)).First(x => Int(x.e.AsObject(), "AreaProcessEntryId") == Int(sent, "AreaProcessEntryId")).i;
                var entry = sent.DeepClone().AsObject();
                entry["UpdatedAt"] = DateTime.UtcNow;
                entries[index] = entry;
                updated.Add(entry.DeepClone());
                await hub.Clients.All.SendAsync("UpdateAreaProcessEntry", entry);
            }
            return Results.Json(updated);
        });

        // --- Patients to call back ---
        const string callBacks = "/api/callBackPatients";
        app.MapGet($"{callBacks}/{{id:int}}", (int id) => CallBacks.TryGetValue(id, out var found) ? Results.Json(found) : Results.NotFound());
        app.MapGet($"{callBacks}/{{to}}", (string to, int? practitionerPosition, int? areaId, bool? onlyNotCalledBackYet, bool? bwithDeletedValue, DateTime? eventDate_utc) =>
        {
            var until = DateTime.Parse(to, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            return Results.Json(CallBacks.Values
                .Where(c => (practitionerPosition == null || Int(c, "PractitionerId") == practitionerPosition) && (areaId == null || Int(c, "AreaId") == areaId))
                .Where(c => onlyNotCalledBackYet != true || c["CallBackAt_utc"] == null)
                .Where(c => bwithDeletedValue == true || c["IsDeleted"]?.GetValue<bool>() != true)
                .Where(c => !DateTime.TryParse(c["EventOriginated_utc"]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var at)
                            || (at <= until && (eventDate_utc == null || at >= eventDate_utc.Value.ToUniversalTime())))
                .OrderBy(c => Int(c, "CallBackPatientId")).ToList());
        });
        app.MapPost(callBacks, async (HttpRequest request, IHubContext<OblaDorProcessHub> hub) =>
        {
            var callBack = (await JsonNode.ParseAsync(request.Body)).AsObject();
            callBack["CallBackPatientId"] = Interlocked.Increment(ref _lastCallBackId);
            CallBacks[Int(callBack, "CallBackPatientId")] = callBack;
            await hub.Clients.All.SendAsync("CallBackPatientCreated", callBack);
            return Results.Json(callBack);
        });
        app.MapPut($"{callBacks}/{{id:int}}", async (int id, HttpRequest request, IHubContext<OblaDorProcessHub> hub) =>
        {
            if (!CallBacks.ContainsKey(id))
                return Results.NotFound();
            var callBack = (await JsonNode.ParseAsync(request.Body)).AsObject();
            callBack["CallBackPatientId"] = id;
            CallBacks[id] = callBack;
            await hub.Clients.All.SendAsync("CallBackPatientUpdated", callBack);
            return Results.Json(callBack);
        });
        // A patient removed from the list is kept, marked deleted, for those who ask for them.
        app.MapDelete($"{callBacks}/{{id:int}}", async (int id, IHubContext<OblaDorProcessHub> hub) =>
        {
            if (!CallBacks.TryGetValue(id, out var callBack))
                return Results.NotFound();
            callBack["IsDeleted"] = true;
            callBack["UpdatedAt"] = DateTime.UtcNow;
            await hub.Clients.All.SendAsync("CallBackPatientUpdated", callBack);
            return Results.Ok();
        });

        // The practitioner's settings of the list, under the path the client builds.
        app.MapGet("/api/cyvelix/practitioners/api/settings/{position:int}", (int position) =>
            Practice.At(Practice.Settings(), position.ToString()) is JsonObject settings ? Results.Json(settings) : Results.NotFound());
    }

    /// <summary>
    /// Why the server refuses an entry, or null: it names the patient and gives a phone number
    /// (at least six digits once the separators are removed), as the client's forms require.
    /// </summary>
    static string Refused(JsonObject entry)
    {
        if (string.IsNullOrWhiteSpace((string)entry["Name"]))
            return "Le nom doit être renseigné";
        var phone = Regex.Replace((string)entry["PhoneNumber"] ?? "", @"[.\-\+\(\)\s]", "");
        if (!Regex.IsMatch(phone, "^[0-9]{6,}$"))
            return "Merci de saisir un numéro de téléphone valide";
        return null;
    }

    static JsonObject AddArea(JsonObject area)
    {
        var id = Interlocked.Increment(ref _lastAreaId);
        area["AreaId"] = id;
        area["CreatedAt"] = DateTime.UtcNow;
        Areas[id] = area;
        return area;
    }

    /// <summary>
    /// The area as sent to a client: with its process (and the process's entries) only when the
    /// navigation properties are asked for.
    /// </summary>
    static JsonObject View(JsonObject area, bool withNavProperties)
    {
        var copy = area.DeepClone().AsObject();
        if (!withNavProperties)
            copy.Remove("Process");
        return copy;
    }

    /// <summary>
    /// A cancelled appointment frees its slot: an area is made for it and a process is started on
    /// the practitioner's entries whose appointment fits in it; each client hears of it (NewProcess),
    /// or of why none could be started (WarnUnableNewProcess).
    /// </summary>
    public static async Task CancellationArisen(IHubCallerClients clients, DateTime areaDate_utc, int duration_min, int practitionerIndex, int fauteuilIndex,
        string originExternalId, string originName, string originFirstName, string originPhoneNumber)
    {
        var area = AddArea(new JsonObject
        {
            ["StartAt"] = DateTime.SpecifyKind(areaDate_utc, DateTimeKind.Utc),
            ["Duration_minute"] = duration_min,
            ["FauteuilId"] = fauteuilIndex,
            ["PractitionerPosition"] = practitionerIndex,
            ["AutoCreated"] = true
        });
        var origin = new JsonObject
        {
            ["ExternalId"] = int.TryParse(originExternalId, out var externalId) ? externalId : 0,
            ["Name"] = originName,
            ["FirstName"] = originFirstName,
            ["PhoneNumber"] = originPhoneNumber
        };

        var ofPractitioner = Entries.Values.Where(e => Int(e, "PractitionerPosition") == practitionerIndex).ToList();
        var fitting = ofPractitioner.Where(e => Int(e, "Duration_minute") <= duration_min).ToList();
        if (fitting.Count == 0)
        {
            var warning = new JsonObject
            {
                ["Kind"] = ofPractitioner.Count == 0 ? WarningListEmpty : WarningNoFreeEntries,
                ["Title"] = ofPractitioner.Count == 0 ? "Liste d'attente vide" : "Aucune entrée ne convient"
            };
            await clients.All.SendAsync("WarnUnableNewProcess", area, origin, warning);
            return;
        }

        var order = 0;
        area["ProcessId"] = area["AreaId"]!.GetValue<int>();
        area["Process"] = new JsonObject
        {
            ["AreaId"] = area["AreaId"]!.GetValue<int>(),
            ["Status"] = ProcessStarted,
            ["CreatedAt"] = DateTime.UtcNow,
            ["ProcessEntries"] = new JsonArray(fitting.Select(e => (JsonNode)new JsonObject
            {
                ["AreaProcessEntryId"] = Interlocked.Increment(ref _lastProcessEntryId),
                ["AreaProcessId"] = area["AreaId"]!.GetValue<int>(),
                ["EntryId"] = Int(e, "EntryId"),
                ["OrderCountByArea"] = ++order,
                ["Status"] = EntryNew,
                ["CreatedAt"] = DateTime.UtcNow
            }).ToArray())
        };
        await clients.All.SendAsync("NewProcess", View(area, false), origin);
    }

    /// <summary>
    /// The freed slot was taken again by a confirmed appointment: the process running on it ends.
    /// </summary>
    public static Task ConfirmationArisen(IHubCallerClients clients, DateTime areaDate_utc, int duration_min, int practitionerIndex, int fauteuilIndex)
    {
        var utc = DateTime.SpecifyKind(areaDate_utc, DateTimeKind.Utc);
        var area = Areas.Values.FirstOrDefault(a => StartAt(a) == utc && Int(a, "PractitionerPosition") == practitionerIndex
                                                    && Int(a, "FauteuilId") == fauteuilIndex && a["Process"] != null);
        return area == null ? Task.CompletedTask : SetStatus(clients, area, ProcessEnded);
    }

    /// <summary>
    /// Resumes (status started) or cancels the process of an area and tells every client.
    /// </summary>
    public static Task ChangeProcess(IHubCallerClients clients, int areaId, bool resume)
    {
        if (!Areas.TryGetValue(areaId, out var area) || area["Process"] == null)
            throw new HubException($"Aucun processus pour l'area {areaId}");
        return SetStatus(clients, area, resume ? ProcessStarted : ProcessCanceled);
    }

    static Task SetStatus(IHubCallerClients clients, JsonObject area, int status)
    {
        var process = area["Process"].AsObject();
        process["Status"] = status;
        process["UpdatedAt"] = DateTime.UtcNow;
        var sent = process.DeepClone().AsObject();
        sent.Remove("ProcessEntries");
        return clients.All.SendAsync("UpdateAreaProcess", sent);
    }

    static int Int(JsonObject item, string name) => item[name] is JsonValue value && value.TryGetValue<int>(out var n) ? n : 0;

    static DateTime StartAt(JsonObject area) => DateTime.TryParse(area["StartAt"]?.ToString(), CultureInfo.InvariantCulture,
        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : DateTime.MinValue;
}

/// <summary>
/// The short-notice process methods of "OblaDorProcessHub" (the SMS credit is in Program.cs).
/// </summary>
partial class OblaDorProcessHub
{
    public Task ConfirmationArisen(DateTime areaDate_utc, int duration_min, int practitionerIndex, int fauteuilIndex, string originExternalId,
        string originName, string originFirstName, string originPhoneNumber, int smsId)
        => ShortNoticeList.ConfirmationArisen(Clients, areaDate_utc, duration_min, practitionerIndex, fauteuilIndex);

    public Task CancellationArisen(DateTime areaDate_utc, int duration_min, int practitionerIndex, int fauteuilIndex, string originExternalId,
        string originName, string originFirstName, string originPhoneNumber, string originId)
        => ShortNoticeList.CancellationArisen(Clients, areaDate_utc, duration_min, practitionerIndex, fauteuilIndex, originExternalId, originName, originFirstName, originPhoneNumber);

    public Task ResumeProcess(int areaId) => ShortNoticeList.ChangeProcess(Clients, areaId, true);

    public Task CancelProcess(int areaId) => ShortNoticeList.ChangeProcess(Clients, areaId, false);
}
