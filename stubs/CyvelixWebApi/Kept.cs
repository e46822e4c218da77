// Stand-in for the web API's routes whose records the clients write and read back, kept in memory
// for the server's life: the CCAM assistant's settings of each machine and practitioner
// (AssistantCCAMSettingsService) and its favourites and groups (AssistantCCAMFavorisService), the
// quotes' extra information (DevisExtrasInfoService), the carte Vitale links to patient folders
// (CarteVitaleService), the third-party applications' activations, authorizations and Feedji
// patient insurers (ThirdPartyService), the 2018 agreement progressions and codes
// (Agreement2018Service), the online appointment service's settings (CyvelixRdvService), the
// recall settings of each machine and the recall initializer's settings (RecallService), the
// SMS messages and recipients (SmsService), the patients' activation for SMS (PatientService) and the practitioners' multi-criteria searches (PractitionerService). A record sent with its id 0 gets
// the next id; one sent with the id of a record kept replaces it.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;
using static Practice;

/// <summary>
/// Records of one kind, by id.
/// </summary>
class Table
{
    private readonly ConcurrentDictionary<int, JsonObject> _rows = new();
    private readonly string _id;
    private int _last;

    public Table(string id) => _id = id;

    public IEnumerable<JsonObject> All => _rows.OrderBy(r => r.Key).Select(r => r.Value);

    public JsonObject Find(int id) => _rows.TryGetValue(id, out var row) ? row : null;

    public JsonObject Save(JsonObject row)
    {
        var id = Int(row[_id]);
        if (id <= 0 || !_rows.ContainsKey(id))
        {
            id = Interlocked.Increment(ref _last);
            row[_id] = id;
        }
        _rows[id] = row;
        return row;
    }

    /// <summary>
    /// Saves the row under the id of the kept row it matches, if any.
    /// </summary>
    public JsonObject Save(JsonObject row, Func<JsonObject, bool> same)
    {
        var kept = All.FirstOrDefault(same);
        if (kept != null)
            row[_id] = kept[_id]?.DeepClone();
        return Save(row);
    }

    public bool Remove(int id) => _rows.TryRemove(id, out _);

    public void RemoveWhere(Func<JsonObject, bool> which)
    {
        foreach (var row in _rows.Where(r => which(r.Value)).ToList())
            _rows.TryRemove(row.Key, out _);
    }
}

static class Kept
{
    static async Task<JsonObject> Body(HttpRequest request) => (await JsonNode.ParseAsync(request.Body)).AsObject();

    static IResult JsonOrNull(JsonObject row) => Results.Json((JsonNode)row?.DeepClone());

    public static void MapKept(this WebApplication app)
    {
        // --- CCAM assistant's settings ---
        const string settings = "/api/AssistantCCAMSettings";
        var machines = new Table("SettingsId");
        var praticiens = new Table("SettingsId");
        app.MapGet($"{settings}/{{machineId:guid}}", (Guid machineId) => JsonOrNull(machines.All.FirstOrDefault(s => Same(Text(s["MachineId"]), machineId.ToString()))));
        app.MapPost(settings, async (HttpRequest request) =>
        {
            var row = await Body(request);
            return Results.Json(machines.Save(row, s => Same(Text(s["MachineId"]), Text(row["MachineId"]))));
        });
        app.MapGet($"{settings}/praticien/{{id:int}}", (int id) => JsonOrNull(praticiens.All.FirstOrDefault(s => Int(s["PraticienId"]) == id)));
        app.MapPost($"{settings}/praticien", async (HttpRequest request) =>
        {
            var row = await Body(request);
            return Results.Json(praticiens.Save(row, s => Int(s["PraticienId"]) == Int(row["PraticienId"])));
        });

        // --- CCAM assistant's favourites, alone or in groups ---
        const string favoris = "/api/AssistantCCAMFavoris";
        var containers = new Table("ContainerId");
        var groups = new Table("GroupId");
        app.MapGet($"{favoris}/{{prat:int}}", (int prat) => Json(containers.All.Where(c => Int(c["PraticienId"]) == prat)));
        app.MapGet($"{favoris}/{{prat:int}}/lonely", (int prat) => Json(containers.All.Where(c => Int(c["PraticienId"]) == prat && Int(c["GroupId"]) == 0)));
        app.MapGet($"{favoris}/{{prat:int}}/groups", (int prat) => Json(groups.All.Where(g => Int(g["PraticienId"]) == prat).Select(g =>
        {
            var group = g.DeepClone().AsObject();
            group["Favoris"] = new JsonArray(containers.All.Where(c => Int(c["GroupId"]) == Int(g["GroupId"])).Select(c => (JsonNode)c.DeepClone()).ToArray());
            return group;
        })));
        app.MapPost(favoris, async (HttpRequest request) => Results.Json(containers.Save(await Body(request))));
        app.MapPost($"{favoris}/groups", async (HttpRequest request) =>
        {
            var group = await Body(request);
            group.Remove("Favoris");
            return Results.Json(groups.Save(group));
        });
        app.MapDelete($"{favoris}/groups/{{id:int}}", (int id) =>
        {
            if (!groups.Remove(id))
                return Results.NotFound();
            foreach (var c in containers.All.Where(c => Int(c["GroupId"]) == id))
                c["GroupId"] = null;
            return Results.Ok();
        });
        app.MapDelete($"{favoris}/{{id:int}}", (int id) => containers.Remove(id) ? Results.Ok() : Results.NotFound());

        // --- Quotes' extra information, one per quote ---
        var devisInfos = new Table("DevisID");
        app.MapGet("/api/DevisInfo", (int? praticienIndex, int? patientID, int? devisIndex) => Json(devisInfos.All
            .Where(d => (praticienIndex == null || Int(d["PractitionerIndex"]) == praticienIndex) && (patientID == null || Int(d["PatientId"]) == patientID)
                        && (devisIndex == null || Int(d["DevisIndex"]) == devisIndex))));
        app.MapPost("/api/DevisInfo", async (HttpRequest request) =>
        {
            var info = await Body(request);
            devisInfos.Save(info, d => Int(d["PractitionerIndex"]) == Int(info["PractitionerIndex"]) && Int(d["PatientId"]) == Int(info["PatientId"])
                                       && Int(d["DevisIndex"]) == Int(info["DevisIndex"]));
            return Results.Json(true);
        });

        // --- Carte Vitale links to patient folders ---
        const string cartes = "/api/CarteVitaleDossier";
        var dossiers = new Table("CarteVitaleDossierId");
        app.MapGet($"{cartes}/{{dossierId:int}}", (int dossierId) => Json(dossiers.All.Where(d => Int(d["DossierId"]) == dossierId)));
        app.MapGet(cartes, (string Nom, string Prenom, DateTime? DateNaissance, string NumSS) => Json(dossiers.All
            .Where(d => (Nom == null || Same(Text(d["Nom"]), Nom)) && (Prenom == null || Same(Text(d["Prenom"]), Prenom))
                        && (DateNaissance == null || Date(d["DateNaissance"]).Date == DateNaissance.Value.Date) && (NumSS == null || Same(Text(d["NumSS"]), NumSS)))));
        app.MapPost(cartes, async (HttpRequest request) => Results.Json(dossiers.Save(await Body(request))));
        app.MapDelete($"{cartes}/{{id:int}}", (int id) => dossiers.Remove(id) ? Results.Ok() : Results.NotFound());

        // --- Third-party applications (by their EThirdPartyApplication name in the route) ---
        const string thirdParty = "/api/ThirdParty";
        var activations = new ConcurrentDictionary<(string, int?), JsonObject>();
        var authorizations = new ConcurrentDictionary<(string, int), string>();
        var feedjiPatients = new ConcurrentDictionary<int, JsonObject>();

        // Active when an activation of the application for this practitioner (or for every one)
        // covers today.
        app.MapGet(thirdParty + "/{application}/Active", (string application, int? practitionerPosition) =>
        {
            var activation = activations.TryGetValue((application.ToUpperInvariant(), practitionerPosition), out var own) ? own
                : activations.TryGetValue((application.ToUpperInvariant(), null), out var all) ? all : null;
            var now = DateTime.Now;
            return Results.Json(activation != null
                && (activation["ActivationPeriodFrom_locale"] == null || Date(activation["ActivationPeriodFrom_locale"]) <= now)
                && (activation["ActivationPeriodTo_locale"] == null || Date(activation["ActivationPeriodTo_locale"]) >= now));
        });
        app.MapPost(thirdParty + "/{application}/Activation", async (string application, HttpRequest request) =>
        {
            var activation = await Body(request);
            activation["LastChangedAt_utc"] = DateTime.UtcNow;
            int? position = activation["PractitionerPosition"] == null ? null : Int(activation["PractitionerPosition"]);
            activations[(application.ToUpperInvariant(), position)] = activation;
            if (!string.IsNullOrEmpty(Text(activation["AuthenticationJsonContainer"])) && position != null)
                authorizations[(application.ToUpperInvariant(), position.Value)] = Text(activation["AuthenticationJsonContainer"]);
            return Results.Json(true);
        });
        app.MapPut(thirdParty + "/{application}/{position:int}/Authorization", async (string application, int position, HttpRequest request) =>
        {
            authorizations[(application.ToUpperInvariant(), position)] = Text(await JsonNode.ParseAsync(request.Body));
            return Results.Json(true);
        });
        app.MapGet(thirdParty + "/{application}/{position:int}/Token", (string application, int position) =>
            Results.Json(authorizations.TryGetValue((application.ToUpperInvariant(), position), out var token) ? token : null));

        // A patient's insurer, with the patient's own details when the API holds the patient.
        app.MapGet(thirdParty + "/Feedji/Patient/{id:int}", (int id, Store store) =>
        {
            if (!feedjiPatients.TryGetValue(id, out var insurer))
                return Results.Json((object)null);
            var patient = store.GetPatient(id);
            var resource = new JsonObject
            {
                ["PatientId"] = id,
                ["SupportedByOrganismId"] = insurer["SupportedByOrganismId"]?.DeepClone(),
                ["AgreementDate_locale"] = insurer["AgreementDate_locale"]?.DeepClone(),
                ["ExternalId"] = id,
                ["Name"] = patient?["Nom"]?.DeepClone(),
                ["FirstName"] = patient?["Prenom"]?.DeepClone(),
                ["PhoneNumber"] = patient?["TelephoneSMS"]?.DeepClone(),
                ["Email"] = patient?["Email"]?.DeepClone()
            };
            return Results.Json(resource);
        });
        app.MapPut(thirdParty + "/Feedji/Patient", async (HttpRequest request) =>
        {
            var insurer = await Body(request);
            feedjiPatients[Int(insurer["PatientId"])] = insurer;
            return Results.Json(true);
        });

        // --- 2018 agreement: progression of each practitioner (by the agreement id asked) and codes ---
        const string agreement = "/api/agreement";
        var progressions = new ConcurrentDictionary<(string, int), JsonObject>();
        var codes = new Table("CodeId");
        const string firstStep = "ddd0c23e-0669-4ffd-b60d-0480ed86fa2c";
        app.MapGet($"{agreement}/progressions", (string agreementId) =>
            Json(progressions.Where(p => Same(p.Key.Item1, agreementId ?? firstStep)).OrderBy(p => p.Key.Item2).Select(p => p.Value)));
        app.MapGet($"{agreement}/progressions/{{position:int}}", (int position, string agreementId) =>
            JsonOrNull(progressions.TryGetValue(((agreementId ?? firstStep).ToLowerInvariant(), position), out var found) ? found : null));
        app.MapPost($"{agreement}/progressions", async (HttpRequest request) =>
        {
            var progression = await Body(request);
            var id = Text(progression["AgreementId"]) ?? firstStep;
            progressions[(id.ToLowerInvariant(), Int(progression["PractitionerPosition"]))] = progression;
            return Results.Ok();
        });
        app.MapGet($"{agreement}/{{position:int}}", (int position) => Json(codes.All.Where(c => Int(c["NumeroCabinet"]) == position)));
        app.MapPost(agreement, async (HttpRequest request) =>
        {
            foreach (var code in (await JsonNode.ParseAsync(request.Body)).AsArray().OfType<JsonObject>())
                codes.Save(code.DeepClone().AsObject());
            return Results.Json(true);
        });

        // --- Online appointment service's settings ---
        const string rdv = "/api/CyvelixRdv";
        var history = new ConcurrentQueue<JsonObject>();
        var options = new ConcurrentDictionary<string, JsonObject>();
        var unwanted = new ConcurrentDictionary<string, JsonObject>();
        var globals = new ConcurrentDictionary<(string, string), JsonObject>();
        JsonObject miniUrl = null, site = null;

        // The online appointment service itself (a program of the server) is not here.
        app.MapGet(rdv, () => Results.Json(new JsonObject { ["IsInstalled"] = false, ["IsRunning"] = false }));
        app.MapGet($"{rdv}/HistoriqueRdvs", () => Json(history));
        // The appointment in the query, its information in the body.
        app.MapPost($"{rdv}/HistoriqueRdvs", async (HttpRequest request) =>
        {
            var entry = new JsonObject();
            foreach (var (key, value) in request.Query)
                entry[key] = value.ToString();
            entry["info"] = await JsonNode.ParseAsync(request.Body);
            history.Enqueue(entry);
            return Results.Ok();
        });
        app.MapGet($"{rdv}/OptionsRdv", () => Json(options.OrderBy(o => o.Key).Select(o => o.Value)));
        IResult SaveOptions(JsonObject option)
        {
            options[Text(option["IdPraticien"]) ?? ""] = option;
            return Results.Ok();
        }
        app.MapPost($"{rdv}/OptionsRdv", async (HttpRequest request) => SaveOptions(await Body(request)));
        app.MapPut($"{rdv}/OptionsRdv", async (HttpRequest request) => SaveOptions(await Body(request)));
        app.MapGet($"{rdv}/PatientIndesirable", () => Json(unwanted.Values));
        IResult SaveUnwanted(JsonObject patient)
        {
            unwanted[$"{Text(patient["Nom"])} {Text(patient["Prenom"])}".ToUpperInvariant()] = patient;
            return Results.Ok();
        }
        app.MapPost($"{rdv}/PatientIndesirable", async (HttpRequest request) => SaveUnwanted(await Body(request)));
        app.MapPut($"{rdv}/PatientIndesirable", async (HttpRequest request) => SaveUnwanted(await Body(request)));
        app.MapGet($"{rdv}/UrlCourte", () => JsonOrNull(miniUrl));
        app.MapPost($"{rdv}/UrlCourte", async (HttpRequest request) => { miniUrl = await Body(request); return Results.Ok(); });
        app.MapDelete($"{rdv}/UrlCourte", () => { miniUrl = null; return Results.Ok(); });
        app.MapGet($"{rdv}/site", () => JsonOrNull(site));
        app.MapPost($"{rdv}/site", async (HttpRequest request) => { site = await Body(request); return Results.Ok(); });
        app.MapGet($"{rdv}/global/{{category}}/{{code}}", (string category, string code) =>
            JsonOrNull(globals.TryGetValue((category.ToUpperInvariant(), code.ToUpperInvariant()), out var found) ? found : null));
        app.MapPost($"{rdv}/global", async (HttpRequest request) =>
        {
            var configuration = await Body(request);
            globals[((Text(configuration["Category"]) ?? "").ToUpperInvariant(), (Text(configuration["Code"]) ?? "").ToUpperInvariant())] = configuration;
            return Results.Json(configuration);
        });

        // --- Recall settings of each machine (a practitioner's are in Recall.cs) ---
        var machineSettings = new ConcurrentDictionary<Guid, JsonObject>();
        // The recall initializer's settings of each practitioner.
        var initializers = new Table("RecallInitializerSettingsId");
        app.MapGet("/api/recall/{position:int}/ini", (int position) => JsonOrNull(initializers.All.FirstOrDefault(r => Int(r["PractitionerPosition"]) == position)));
        app.MapPost("/api/recall/ini/{position:int}", async (int position, HttpRequest request) =>
        {
            var row = await Body(request);
            row["PractitionerPosition"] = position;
            initializers.Save(row, r => Int(r["PractitionerPosition"]) == position);
            return Results.Ok();
        });

        // The waiting room's settings: the recall settings of the practitioners.
        app.MapGet("/api/WaitingRoom/settings", () => Results.Json(new JsonObject { ["RecallSettingsUsedInWaitingRoom"] = new JsonArray(RecallRoutes._settings.Values.Select(r => r.DeepClone()).ToArray()) }));
        app.MapGet("/api/WaitingRoom/{position:int}/settings", (int position) => Results.Json(new JsonObject
        {
            ["RecallSettingsUsedInWaitingRoom"] = new JsonArray(RecallRoutes._settings.Values.Where(r => Int(r["PractitionerPosition"]) == position).Select(r => r.DeepClone()).ToArray())
        }));
        app.MapGet("/api/recall/machinesettings/{machineId:guid}", (Guid machineId) => JsonOrNull(machineSettings.TryGetValue(machineId, out var found) ? found : null));
        app.MapPut("/api/recall/machinesettings", async (HttpRequest request) =>
        {
            var row = await Body(request);
            machineSettings[Guid.Parse(Text(row["RecallMachineSettingsId"]))] = row;
            return Results.Ok();
        });

        // --- SMS messages (SmsBody, by their Sms.IdSMS) and recipients ---
        var messages = new ConcurrentDictionary<long, JsonObject>();
        var recipients = new ConcurrentQueue<JsonObject>();
        long lastSmsId = 0;
        string[] smsTypes = { "NONE", "REMINDER", "MULTICRITERIA", "FIRST_DATE", "CONFIRMATION", "INVITATION", "UNAVAILABILITY", "REMINDER_ONE_WEEK_BEFORE",
            "RECALL", "UNKNOWN", "AppointmentReminder", "Budget", "ConfirmationFirstReminder", "ConfirmationSecondReminder", "Individual", "InternalReminder",
            "Recall", "ConfirmationRecall", "ShortNoticeList", "RappelAvecReponse", "RappelSansReponse", "RappelMultiple", "VcardVisio", "Invitation", "Libre", "Anonymise" };
        // EMessageStatus of a message's logical status, as PeltaTro's MessageStatus reads it.
        static string SmsStatus(JsonObject body) => Int(At(body, "Sms", "StatutLogique")) switch
        {
            13002 => "FINISHED",
            11220 => "INSUFFICIENT_FUNDS",
            1000 or 2000 or 3000 => "WAITING",
            13004 or 4000 => "CANCELED",
            13211 => "OUT_OF_DATE",
            _ => "ERROR"
        };
        static long SmsId(JsonObject body) => At(body, "Sms", "IdSMS") is JsonValue v && v.TryGetValue<long>(out var id) ? id : 0;

        app.MapPost("/api/sms", async (HttpRequest request) =>
        {
            var body = await Body(request);
            var id = SmsId(body);
            if (id <= 0 || !messages.ContainsKey(id))
            {
                id = Interlocked.Increment(ref lastSmsId);
                if (body["Sms"] is not JsonObject sms)
                    body["Sms"] = sms = new JsonObject();
                sms["IdSMS"] = id;
            }
            messages[id] = body;
            return Results.Json(body);
        });
        app.MapGet("/api/sms/{id:long}", (long id) => JsonOrNull(messages.TryGetValue(id, out var found) ? found : null));
        app.MapDelete("/api/sms/{id:long}", (long id) => messages.TryRemove(id, out _) ? Results.Ok() : Results.NotFound());
        app.MapGet("/api/sms", (HttpRequest request) => Json(request.Query["ids"].Select(i => long.TryParse(i, out var n) ? n : 0)
            .Select(i => messages.TryGetValue(i, out var found) ? found : null).Where(m => m != null)));
        // The practitioner's messages (its transmitter's Cyvelix id), sent between the dates given,
        // of the statuses and types named, a page of them.
        app.MapGet("/api/sms/search/{position:int}", (int position, HttpRequest request, int? pageIndex, int? pageSize) =>
        {
            DateTime? Day(string name) => DateTime.TryParseExact(request.Query[name].ToString(), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
            var from = Day("from");
            var to = Day("to");
            var statuses = request.Query["status"].ToList();
            var types = request.Query["type"].Select(t => Array.IndexOf(smsTypes, t)).ToList();
            var size = pageSize ?? 50;
            return Json(messages.OrderBy(m => m.Key).Select(m => m.Value)
                .Where(m => Int(At(m, "Emetteur", "IdCyvelix")) == position)
                .Where(m => (from == null || Date(At(m, "Sms", "DateEnvoiProgrammé")).Date >= from) && (to == null || Date(At(m, "Sms", "DateEnvoiProgrammé")).Date <= to))
                .Where(m => statuses.Count == 0 || statuses.Contains(SmsStatus(m)))
                .Where(m => types.Count == 0 || types.Contains(Int(At(m, "Sms", "Type"))))
                .Skip((pageIndex ?? 0) * size).Take(size));
        });
        app.MapPost("/api/sms/recipient", async (HttpRequest request) =>
        {
            foreach (var recipient in (await JsonNode.ParseAsync(request.Body)).AsArray().OfType<JsonObject>())
                recipients.Enqueue(recipient.DeepClone().AsObject());
            return Results.Ok();
        });

        // --- Patients' activation for SMS: the patients the API holds, registered once activated ---
        var registered = new ConcurrentDictionary<int, JsonObject>();
        var activations2 = new ConcurrentDictionary<Guid, JsonObject>();
        app.MapGet("/api/cyvelix/patients/activPatient", (int? pageIndex, int? pageSize, Store store) =>
        {
            var size = pageSize ?? 200;
            return Json(store.AllPatients().Skip((pageIndex ?? 0) * size).Take(size).Select(p =>
            {
                var id = Int(p["Id"]);
                var phone = new string((Text(p["TelephoneSMS"]) ?? "").Where(char.IsDigit).ToArray());
                return new JsonObject
                {
                    ["PatientId"] = id,
                    ["Name"] = Text(p["Nom"]),
                    ["FirstName"] = Text(p["Prenom"]),
                    ["MobilePhoneNumber"] = Text(registered.TryGetValue(id, out var done) ? done["ProposedPhoneNumberForActivation"] : null) ?? Text(p["TelephoneSMS"]),
                    ["IsRegistered"] = registered.ContainsKey(id),
                    // A French mobile number: ten digits, 06 or 07.
                    ["MobilePhoneNumberIsValid"] = phone.Length == 10 && (phone.StartsWith("06") || phone.StartsWith("07"))
                };
            }));
        });
        app.MapPost("/api/cyvelix/patients/activPatient", async (HttpRequest request) =>
        {
            var patients = (await JsonNode.ParseAsync(request.Body)).AsArray().OfType<JsonObject>().ToList();
            foreach (var patient in patients)
                registered[Int(patient["PatientId"])] = patient;
            var id = Guid.NewGuid();
            activations2[id] = new JsonObject
            {
                ["ActivPatientId"] = id,
                ["PatientsAlreadyProcessed"] = patients.Count,
                ["TotalPatientsToProcess"] = patients.Count,
                ["StartedAt_locale"] = DateTime.Now,
                ["FinishedAt_locale"] = DateTime.Now
            };
            return Results.Json(id);
        });
        app.MapGet("/api/cyvelix/patients/activationPatientProgression/{id:guid}", (Guid id) =>
            activations2.TryGetValue(id, out var progression) ? Results.Json(progression) : Results.NotFound());

        // --- Practitioners' multi-criteria searches over the treatments' labels ---
        const string practitioners = "/api/cyvelix/practitioners";
        var searches = new Table("Index");
        app.MapGet($"{practitioners}/MultiCriteriaSearch", (HttpRequest request) =>
        {
            // The client sends "?id=..." as its argument string, after its own "?".
            var id = request.Query.TryGetValue("id", out var value) || request.Query.TryGetValue("?id", out value) ? Int(JsonValue.Create(value.ToString())) : (int?)null;
            return Json(searches.All.Where(s => id == null || Int(s["Cabinet"]) == id));
        });
        app.MapPut($"{practitioners}/{{position:int}}/MultiCriteriaSearch/Soins/{{label}}/{{**query}}", (int position, string label, HttpRequest request) =>
        {
            // The search is named by the practitioner; its criteria (the treatment's label and the
            // dates) are the server's own encoding, kept beside its header as sent.
            var search = new JsonObject
            {
                ["Cabinet"] = position,
                ["Description"] = request.Query["searchName"].ToString(),
                ["SoinLabel"] = label,
                ["DateFrom"] = request.Query["dateFrom"].ToString(),
                ["DateTo"] = request.Query["dateTo"].ToString()
            };
            searches.Save(search);
            return Results.Json(true);
        });
    }
}
