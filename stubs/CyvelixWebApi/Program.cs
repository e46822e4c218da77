// Stand-in for the product's web API and its SignalR hubs (the server that Cyvelix.WebApi.Client
// and the hub clients call). It serves only the routes and hub methods the client calls, keeps
// what it is sent in memory and answers from it, and relays hub calls to the other connected
// clients under the names the client's handlers listen to. Here: token, version, patients, news
// and workstations, the hubs. Beside it: the practice's own records (act settings, CCAM acts,
// cabinet details, quotes, treatments, agenda, SMS accounts and models, waiting room, bridges),
// read from the JSON file named by --Cyvelix:Practice (Practice.cs); what the clients write and
// read back (Kept.cs); recall entries, processes, settings and contact points (Recall.cs); the short-notice list
// (ShortNoticeList.cs); Feedji quotes and third-party documents (ThirdParty.cs); machines and
// upgrades (Link.cs); the online agenda's sign-in and accounts (AgendaAccounts.cs). The news come
// from --Dynamik:News, the agenda's practitioner positions from --Agenda:Positions. The licence
// route always refuses.
// Start (dotnet run starts it in its own folder, where the file paths are taken from):
// dotnet run --project stubs/CyvelixWebApi -- --urls http://127.0.0.1:5080 --Cyvelix:Practice=practice.json
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.AddSignalR();
builder.Services.AddSingleton<Store>();
var app = builder.Build();
app.UseWebSockets();

// --- Token and version -------------------------------------------------------------------------

app.MapPost("/api/token", () => Results.Json(new JsonObject
{
    ["access_token"] = Guid.NewGuid().ToString("N"),
    ["expires_in"] = 3600
}));

app.MapGet("/api/version", () => Results.Text("\"stand-in\"", "application/json"));

// --- Patients (PatientService) -----------------------------------------------------------------

const string Patients = "/api/cyvelix/patients";

// Fields a patient is written with, by the query names the client sends and the PatientV3
// properties it reads back.
var patientFields = new (string query, string property)[]
{
    ("title", "Civ"), ("lastname", "Nom"), ("firstname", "Prenom"), ("numTelSms", "TelephoneSMS"),
    ("email", "Email"), ("adresse1", "Adresse1"), ("adresse2", "Adresse2"), ("cp", "CodePostal"),
    ("ville", "Ville")
};

app.MapPut($"{Patients}/insert", (HttpRequest request, Store store) =>
{
    var patient = new JsonObject();
    foreach (var (query, property) in patientFields)
    {
        if (request.Query.TryGetValue(query, out var value))
            patient[property] = value.ToString();
    }
    return Results.Json(store.AddPatient(patient));
});

app.MapPost($"{Patients}/{{id:int}}/update", (int id, HttpRequest request, Store store) =>
{
    var updated = store.UpdatePatient(id, patient =>
    {
        foreach (var (query, property) in patientFields)
        {
            if (request.Query.TryGetValue(query, out var value))
                patient[property] = value.ToString();
        }
    });
    return Results.Json(updated);
});

app.MapGet($"{Patients}/first", (Store store) => Results.Json(store.AllPatients().FirstOrDefault()));

app.MapGet($"{Patients}/hasChanged/{{ticks:long}}", (long ticks, Store store) => Results.Json(new JsonObject
{
    ["LastChange"] = store.LastPatientChange,
    ["HasChanged"] = store.LastPatientChange > ticks
}));

app.MapGet($"{Patients}/{{id:int}}", (int id, Store store) =>
    store.GetPatient(id) is JsonObject patient ? Results.Json(patient) : Results.NotFound());

app.MapGet(Patients, (HttpRequest request, int? startPatientId, int? pageSize, Store store) =>
{
    string NameOrFirstName = request.Query["NameOrFirstName"];
    var found = store.AllPatients()
        .Where(p => string.IsNullOrEmpty(NameOrFirstName)
                    || ((string)p["Nom"] ?? "").StartsWith(NameOrFirstName, StringComparison.OrdinalIgnoreCase)
                    || ((string)p["Prenom"] ?? "").StartsWith(NameOrFirstName, StringComparison.OrdinalIgnoreCase))
        .Where(p => (int)p["Id"] >= (startPatientId ?? 0));
    if (pageSize > 0)
        found = found.Take(pageSize.Value);
    return Results.Json(found.ToList());
});

app.MapPost($"{Patients}/In", async (HttpRequest request, int? indexInList, int? pageSize, Store store) =>
{
    var ids = await JsonSerializer.DeserializeAsync<List<int>>(request.Body) ?? new List<int>();
    var found = ids.Select(store.GetPatient).Where(p => p != null).Skip(indexInList ?? 0);
    if (pageSize > 0)
        found = found.Take(pageSize.Value);
    return Results.Json(found.ToList());
});

// --- Workstations and news (Manager_Dynamik's Requeteur) -------------------------------------------

// The news are written by the editors of the news server, not by the client: the stand-in reads
// them from the JSON file named by --Dynamik:News, if any.
var newsFile = app.Configuration["Dynamik:News"];
var news = string.IsNullOrEmpty(newsFile) ? new JsonArray() : JsonNode.Parse(File.ReadAllText(newsFile)).AsArray();

app.MapGet("/api/DynamikActusApi", (int IdPoste, Store store) =>
    store.GetPoste(IdPoste) is null ? Results.NotFound() : Results.Json(news));

// The client sends unquoted keys and single-quoted values: kept as sent.
app.MapPost("/api/DynamikActuPostsApi", async (HttpRequest request, Store store) =>
{
    store.AddRead(await new StreamReader(request.Body).ReadToEndAsync());
    return Results.Ok();
});

app.MapPost("/api/PosteInfo", async (HttpRequest request, Store store) =>
    Results.Json(store.AddPoste(JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject())));

app.MapPut("/api/PosteInfo/{id:int}", async (int id, HttpRequest request, Store store) =>
    store.ReplacePoste(id, JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject()) is JsonObject poste
        ? Results.Json(poste) : Results.NotFound());

// The licence is not handed out by the stand-in.
app.MapGet("/api/Cyvelix/Cabinet", () => Results.NotFound());

app.MapThirdParty(); // Feedji quotes and third-party documents: ThirdParty.cs
app.MapRecall(); // recall entries, processes, settings and contact points: Recall.cs
app.MapPractice(); // the practice's records, from the file named by --Cyvelix:Practice: Practice.cs
app.MapKept(); // what the clients write and read back: Kept.cs
app.MapLink(); // the machines' diagnostics, programs and upgrades: Link.cs

// --- Hubs ----------------------------------------------------------------------------------------

app.MapAgendaAccounts();

app.MapHub<CyvelixHub>("/CyvelixHub");
app.MapHub<OblaDorProcessHub>("/OblaDorProcessHub");
app.MapShortNoticeList();
app.MapHub<InstallHub>("/InstallHub");
app.MapHub<RecallHub>("/RecallHub");
app.MapHub<FeedjiHub>("/FeedjiHub");
app.MapHub<OblaDorWaitingRoomHub>("/OblaDorWaitingRoomHub");

app.Run();

/// <summary>
/// What the clients sent, kept in memory for the server's life.
/// </summary>
class Store
{
    private readonly ConcurrentDictionary<int, JsonObject> _patients = new();
    private int _lastPatientId;

    public long LastPatientChange { get; private set; }

    public JsonObject AddPatient(JsonObject patient)
    {
        var id = Interlocked.Increment(ref _lastPatientId);
        patient["Id"] = id;
        _patients[id] = patient;
        LastPatientChange = DateTime.UtcNow.Ticks;
        return patient;
    }

    public bool UpdatePatient(int id, Action<JsonObject> update)
    {
        if (!_patients.TryGetValue(id, out var patient))
            return false;
        lock (patient)
            update(patient);
        LastPatientChange = DateTime.UtcNow.Ticks;
        return true;
    }

    public JsonObject GetPatient(int id) => _patients.TryGetValue(id, out var patient) ? patient : null;

    public IEnumerable<JsonObject> AllPatients() => _patients.OrderBy(p => p.Key).Select(p => p.Value);

    private readonly ConcurrentDictionary<int, JsonObject> _postes = new();
    private int _lastPosteId;
    private readonly ConcurrentQueue<string> _reads = new();

    public JsonObject AddPoste(JsonObject poste)
    {
        var id = Interlocked.Increment(ref _lastPosteId);
        poste["id"] = id;
        _postes[id] = poste;
        return poste;
    }

    public JsonObject ReplacePoste(int id, JsonObject poste)
    {
        if (!_postes.ContainsKey(id))
            return null;
        poste["id"] = id;
        _postes[id] = poste;
        return poste;
    }

    public JsonObject GetPoste(int id) => _postes.TryGetValue(id, out var poste) ? poste : null;

    public void AddRead(string read) => _reads.Enqueue(read);
}

/// <summary>
/// "CyvelixHub": agenda and patient events, passed on to the other clients under the names the
/// client's handlers listen to.
/// </summary>
class CyvelixHub : Hub
{
    // The client sends (position, preset, day, machine) and listens to (position, day, preset, machine).
    public Task ShowAgenda(JsonElement practitionerPosition, JsonElement preset, JsonElement showDay, JsonElement machineId)
        => Clients.Others.SendAsync("OnOpenAgenda", practitionerPosition, showDay, preset, machineId);

    public Task AppointementCreated(JsonElement appointement)
        => Clients.Others.SendAsync("OnNewAppointement", appointement);

    public Task AppointementUpdated(JsonElement oldAppointement, JsonElement newAppointement)
        => Clients.Others.SendAsync("OnUpdateAppointement", oldAppointement, newAppointement);

    public Task StatusOfAppointementUpdated(JsonElement appointement, JsonElement oldStatus)
        => Clients.Others.SendAsync("OnStatusUpdateAppointement", appointement, oldStatus);

    public Task AppointementDeleted(JsonElement appointement)
        => Clients.Others.SendAsync("OnDeleteAppointement", appointement);

    public Task ShowPatientFolder(JsonElement patientId, JsonElement machineId)
        => Clients.Others.SendAsync("OnOpenPatientFolder", patientId, machineId);

    public Task PatientCreated(JsonElement patientId)
        => Clients.Others.SendAsync("OnCreatePatient", patientId);

    public Task PatientUpdated(JsonElement patientId, JsonElement newPatientId)
        => Clients.Others.SendAsync("OnUpdatePatient", patientId, newPatientId);

    public Task PatientDeleted(JsonElement patientId)
        => Clients.Others.SendAsync("OnDeletePatient", patientId);
}

/// <summary>
/// "OblaDorProcessHub": the SMS credit a client pushes becomes the practitioner's account credit and
/// reaches the others as SmsCreditChanged.
/// </summary>
partial class OblaDorProcessHub : Hub
{
    public Task SmsCreditUpdate(JsonElement practitionerIndex, JsonElement credit)
    {
        Practice.SetSmsCredit(practitionerIndex.GetInt32(), credit.GetInt32());
        return Clients.Others.SendAsync("SmsCreditChanged", practitionerIndex, credit);
    }
}

/// <summary>
/// "InstallHub": the progress a machine reports reaches the others as one install step.
/// </summary>
class InstallHub : Hub
{
    public Task ProgressArisen(Guid fromMachineId, JsonElement appId, JsonElement state, int progression, string error)
        => Clients.Others.SendAsync("OnInstallStepChanged", new JsonObject
        {
            ["Id"] = Guid.NewGuid(),
            ["Application"] = JsonNode.Parse(appId.GetRawText()),
            ["MachineId"] = fromMachineId,
            ["Status"] = JsonNode.Parse(state.GetRawText()),
            ["Progression_percent"] = progression,
            ["ErrorMessage"] = error
        });
}

/// <summary>
/// Receive-only hubs: the clients connect and listen, and call no method.
/// </summary>
class RecallHub : Hub { }

class FeedjiHub : Hub { }

class OblaDorWaitingRoomHub : Hub { }
