// Stand-in for the web API's routes over the practice's own records, which the product's server
// reads from the practice's database and the client never writes there: the act settings
// (ActeParamService: ActeParamV3, families, ActeParam2V3, act context), the CCAM acts
// (CcamSRTService), the cabinet details (CabinetService), the patients' quotes (DevisService)
// and treatments (SoinService), the practitioners and their agenda (PractitionerService,
// PatientService's appointments), the SMS accounts, models and reminder settings (SmsService; the
// reminders of an appointment are planned from them and kept), the waiting room
// (WaitingRoomServiceController) and the imaging bridges installed (BridgesService). They are read from the JSON file named by
// --Cyvelix:Practice (stubs/CyvelixWebApi/practice.json is a small one), in the entities' own
// shape; the appointments created, changed or removed through the API change that copy in memory
// and are logged in the agenda's log.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;

static class Practice
{
    static JsonObject Data = new();

    static JsonArray List(string name) => Data[name] as JsonArray ?? new JsonArray();

    static IEnumerable<JsonObject> Items(string name) => List(name).OfType<JsonObject>();

    public static JsonNode At(JsonNode node, params string[] path) => path.Aggregate(node, (n, p) => n is JsonObject o ? o[p] : null);

    public static int Int(JsonNode node) => node is JsonValue v && v.TryGetValue<int>(out var n) ? n
        : int.TryParse(node?.ToString(), out n) ? n : 0;

    public static string Text(JsonNode node) => node is JsonValue v && v.TryGetValue<string>(out var s) ? s : node?.ToString();

    public static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    public static DateTime Date(JsonNode node) => node is JsonValue v && v.TryGetValue<DateTime>(out var kept) ? kept
        : DateTime.TryParse(Text(node), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;

    public static IResult Json(IEnumerable<JsonObject> items) => Results.Json(new JsonArray(items.Select(i => (JsonNode)i.DeepClone()).ToArray()));

    static string[] Codes(HttpRequest request, string name) => request.Query[name].SelectMany(v => (v ?? "").Split(','))
        .Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();

    /// <summary>
    /// An ActeParamV3 of the cabinet answers a code by its CCAM code or its NGAP (social security) code.
    /// </summary>
    static bool HasCode(JsonObject acte, string[] codes) =>
        codes.Any(c => Same(Text(At(acte, "DepassementCMU", "CodeCCAM")), c) || Same(Text(acte["CodeSecu"]), c));

    public static void MapPractice(this WebApplication app)
    {
        var file = app.Configuration["Cyvelix:Practice"];
        if (!string.IsNullOrEmpty(file))
            Data = JsonNode.Parse(File.ReadAllText(file)).AsObject();

        // --- Act settings (ActeParamService) ---
        const string actes = "/api/cyvelix/actes";
        IEnumerable<JsonObject> Actes(int cabinet) => Items("Actes").Where(a => Int(a["NumeroCabinet"]) == cabinet);

        app.MapGet($"{actes}/context", () => Data["ActeContext"] is JsonObject context ? Results.Json(context) : Results.NotFound());
        app.MapGet($"{actes}/{{cabinet:int}}", (int cabinet) => Json(Actes(cabinet)));
        app.MapGet($"{actes}/{{cabinet:int}}/familles", (int cabinet) => Json(Items("Familles").Where(f => Int(f["NumeroCabinet"]) == cabinet)));
        app.MapGet($"{actes}/{{cabinet:int}}/familles/{{famille}}", (int cabinet, string famille) => Json(Actes(cabinet).Where(a => Same(Text(a["CodeFamille"]), famille))));
        app.MapGet($"{actes}/{{cabinet:int}}/codes", (int cabinet, HttpRequest request) => Json(Actes(cabinet).Where(a => HasCode(a, Codes(request, "codes")))));
        app.MapGet($"{actes}/{{cabinet:int}}/cyvelix/{{code}}", (int cabinet, string code) => Json(Actes(cabinet).Where(a => Same(Text(a["CodeActeParam"]), code))));
        app.MapGet($"{actes}/{{cabinet:int}}/param2", (int cabinet, HttpRequest request) => Json(Items("ActesParam2")
            .Where(a => Int(a["NumeroCabinet"]) == cabinet && Codes(request, "codes").Any(c => Same(Text(a["CodeActeParam"]), c)))));

        // --- CCAM acts (CcamSRTService): "Ccam" holds each act by its code, with one member per
        // resource the client asks for (LibelleCourt, CodeRegroupement, Notes...) ---
        const string ccam = "/api/cyvelix/acteccam";
        JsonObject Ccam(string code) => (Data["Ccam"] as JsonObject)?.FirstOrDefault(c => Same(c.Key, code)).Value as JsonObject;

        IResult ByCode(HttpRequest request, Func<JsonObject, JsonNode> value)
        {
            var result = new JsonObject();
            foreach (var code in Codes(request, "codeCcam"))
            {
                var found = Ccam(code) is JsonObject acte ? value(acte) : null;
                if (found != null)
                    result[code] = found.DeepClone();
            }
            return Results.Json(result);
        }

        app.MapGet(ccam + "/ActeSRT/{position:int}/{code}/{**rest}", (int position, string code) =>
            Ccam(code) is JsonObject acte ? Results.Json(new JsonObject { ["Code"] = code.ToUpperInvariant() }.Merge(acte, "ActeSRT")) : Results.Json((object)null));
        app.MapGet(ccam + "/MajorationDOM/{date}/{caisse}/codes", (string caisse, HttpRequest request) => ByCode(request, a => At(a, "MajorationDOM", caisse)));
        app.MapGet(ccam + "/PrixUnitaireBase/{position:int}/{date}/{context}/codes", (string context, HttpRequest request) => ByCode(request, a => At(a, "PrixUnitaireBase", context)));
        app.MapGet(ccam + "/{resource}/{date}/codes", (string resource, HttpRequest request) => ByCode(request, a => a[resource]));

        // The acts no longer valid at a date (their CreationFin's end before it), with the acts
        // that replace them (their Alternatives).
        app.MapGet("/api/agreement/former/{date:datetime}", (DateTime date) => Results.Json(new JsonArray((Data["Ccam"] as JsonObject ?? new JsonObject())
            .Where(c => At(c.Value, "CreationFin", "Item2") is JsonNode end && Date(end) != DateTime.MinValue && Date(end) < date)
            .Select(c => (JsonNode)new JsonObject { ["NoMoreValidCcamCode"] = c.Key, ["Alternatives"] = At(c.Value, "Alternatives")?.DeepClone() }).ToArray())));

        // --- Cabinet details (the licence route stays refused, in Program.cs) ---
        app.MapGet("/api/Cyvelix/Cabinet/Details", () => Data["Cabinet"] is JsonObject cabinet ? Results.Json(cabinet) : Results.NotFound());

        // --- Quotes (DevisV3, keyed by the first line of their first proposal) and treatments ---
        const string devis = "/api/cyvelix/devis";
        IEnumerable<JsonObject> Devis(int position, int patient) => Items("Devis").Where(d =>
        {
            var first = At(d, "Propositions")?.AsArray().FirstOrDefault();
            var line = At(first, "Lignes")?.AsArray().FirstOrDefault();
            return Int(At(line, "Devis1", "NumeroCabinet")) == position && Int(At(line, "Devis1", "NumeroClient")) == patient;
        });
        static int NumeroDevis(JsonObject d) => Int(At(At(At(d, "Propositions")?.AsArray().FirstOrDefault(), "Lignes")?.AsArray().FirstOrDefault(), "Devis1", "NumeroDevis"));

        app.MapGet($"{devis}/{{position:int}}/{{patient:int}}", (int position, int patient) => Json(Devis(position, patient)));
        app.MapGet($"{devis}/{{position:int}}/{{patient:int}}/{{numero:int}}", (int position, int patient, int numero) =>
            Devis(position, patient).FirstOrDefault(d => NumeroDevis(d) == numero) is JsonObject found ? Results.Json(found) : Results.NotFound());

        IEnumerable<JsonObject> Soins(int patient) => Items("Soins").Where(s => Int(At(s, "Soin1", "NumeroClient")) == patient);
        app.MapGet("/api/cyvelix/soins/{patient:int}", (int patient) => Json(Soins(patient)));
        app.MapGet("/api/cyvelix/soins/{patient:int}/{dent:int}", (int patient, int dent) => Json(Soins(patient).Where(s => Dents(At(s, "Soin1")).Contains(dent))));

        // --- Practitioners and their agenda ---
        const string practitioners = "/api/cyvelix/practitioners";
        app.MapGet(practitioners, () => Json(Items("Practitioners")));
        app.MapGet($"{practitioners}/{{position:int}}", (int position) =>
            Items("Practitioners").FirstOrDefault(p => Int(p["PractitionerId"]) == position) is JsonObject p ? Results.Json(p) : Results.NotFound());

        IEnumerable<JsonObject> Rdv() => Items("Rdv").OrderBy(r => Date(r["DateRdv"]));
        app.MapGet($"{practitioners}/{{position:int}}/rdv/{{from:datetime}}/{{to:datetime?}}", (int position, DateTime from, DateTime? to, int? pageIndex, int? pageSize) =>
        {
            var size = pageSize ?? 1000;
            return Json(Rdv().Where(r => Int(r["NumeroCabinet"]) == position && Date(r["DateRdv"]) >= from && (to == null || Date(r["DateRdv"]) < to.Value.AddDays(1)))
                .Skip((pageIndex ?? 0) * size).Take(size));
        });

        app.MapGet("/api/cyvelix/patients/{patient:int}/rdv", (int patient, int? practitionerPosition, DateTime? from, DateTime? to) =>
            Json(Rdv().Where(r => Int(r["NumeroClient"]) == patient && (practitionerPosition == null || Int(r["NumeroCabinet"]) == practitionerPosition)
                                  && (from == null || Date(r["DateRdv"]) >= from) && (to == null || Date(r["DateRdv"]) <= to))));

        // The free slots of a chair: the practitioner's work time of each day (WorkTime's
        // Monday...Sunday, morning and afternoon) less the appointments on that chair.
        app.MapGet($"{practitioners}/{{position:int}}/rdv/availabilities/{{fauteuil:int}}/{{from:datetime}}/{{to:datetime}}", (int position, int fauteuil, DateTime from, DateTime to) =>
        {
            var slots = new JsonArray();
            for (var day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                if (At(Data, "Agenda", position.ToString(), "WorkTime", day.DayOfWeek.ToString()) is not JsonObject work)
                    continue;
                foreach (var (open, close, isOpen) in new[] { ("OpenAtAM", "CloseAtAM", "IsOpenAM"), ("OpenAtPM", "CloseAtPM", "IsOpenPM") })
                {
                    if (work[isOpen]?.GetValue<bool>() == false || !TimeSpan.TryParse(Text(work[open]), out var start) || !TimeSpan.TryParse(Text(work[close]), out var end))
                        continue;
                    var begin = day + start;
                    foreach (var rdv in Rdv().Where(r => Int(r["NumeroCabinet"]) == position && Int(r["NumeroFauteuil"]) == fauteuil
                                                         && Date(r["DateRdv"]) < day + end && Date(r["DateRdv"]).AddMinutes(Int(r["Duree"])) > begin))
                    {
                        if (Date(rdv["DateRdv"]) > begin)
                            slots.Add(Slot(position, fauteuil, begin, Date(rdv["DateRdv"])));
                        begin = Date(rdv["DateRdv"]).AddMinutes(Int(rdv["Duree"]));
                    }
                    if (begin < day + end)
                        slots.Add(Slot(position, fauteuil, begin, day + end));
                }
            }
            return Results.Json(slots);
        });

        // A new appointment of the patient sent (PersonBaseModel); the notes, status and colours in the query.
        app.MapPut($"{practitioners}/{{position:int}}/rdv/{{fauteuil:int}}/{{date}}/{{duration:int}}", async (int position, int fauteuil, string date, int duration, HttpRequest request) =>
        {
            var patient = (await JsonNode.ParseAsync(request.Body)) as JsonObject ?? new JsonObject();
            var rdv = new JsonObject
            {
                ["NumeroCabinet"] = position,
                ["DateRdv"] = DateTime.Parse(Uri.UnescapeDataString(date), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                ["Duree"] = duration,
                ["NumeroFauteuil"] = fauteuil,
                ["NumeroClient"] = Int(patient["ExternalId"]),
                ["NomClient"] = Text(patient["Name"]),
                ["PrenomClient"] = Text(patient["FirstName"]),
                ["TelephoneSMS"] = Text(patient["PhoneNumber"]),
                ["Observation"] = request.Query["notes"].ToString(),
                ["RdvFlags"] = int.TryParse(request.Query["status"], out var status) ? status : 0,
                ["Colors"] = int.TryParse(request.Query["colors"], out var colors) ? colors : 0
            };
            lock (Data)
            {
                if (Data["Rdv"] is not JsonArray all)
                    Data["Rdv"] = all = new JsonArray();
                all.Add(rdv);
                Log(position, Insert, rdv, null);
            }
            return Results.Json(rdv);
        });

        // The appointment named by its place, date and patient gets the changes sent (RdvChanges).
        app.MapPost($"{practitioners}/{{position:int}}/rdv/{{fauteuil:int}}/{{date}}/{{duration}}/{{**patient}}", async (int position, int fauteuil, string date, string patient, HttpRequest request) =>
        {
            var at = DateTime.Parse(Uri.UnescapeDataString(date), CultureInfo.InvariantCulture);
            var who = patient.Trim('/').Split('/');
            var changes = (await JsonNode.ParseAsync(request.Body)).AsObject();
            lock (Data)
            {
                var rdv = Items("Rdv").FirstOrDefault(r => Int(r["NumeroCabinet"]) == position && Int(r["NumeroFauteuil"]) == fauteuil && Date(r["DateRdv"]) == at
                    && (who[0] == "unregistred" ? Same(Text(r["NomClient"]), who.ElementAtOrDefault(1)) && Same(Text(r["PrenomClient"]), who.ElementAtOrDefault(2))
                                                : Int(r["NumeroClient"]) == Int(who[0])));
                if (rdv == null)
                    return Results.NotFound();
                var old = rdv.DeepClone().AsObject();
                foreach (var (change, member) in new[] { ("Status", "RdvFlags"), ("DateRdv", "DateRdv"), ("Duration_min", "Duree"), ("PatientId", "NumeroClient"),
                                                         ("PatientName", "NomClient"), ("PatientFirstName", "PrenomClient"), ("Observation", "Observation") })
                {
                    if (changes[change] != null)
                        rdv[member] = changes[change].DeepClone();
                }
                Log(position, Date(rdv["DateRdv"]) != Date(old["DateRdv"]) ? Deplacement : Modification, rdv, old);
            }
            return Results.Json(true);
        });

        app.MapDelete($"{practitioners}/{{position:int}}/rdv/{{fauteuil:int}}/{{date}}/{{duration:int}}", (int position, int fauteuil, string date, int duration) =>
        {
            var at = DateTime.Parse(Uri.UnescapeDataString(date), CultureInfo.InvariantCulture);
            lock (Data)
            {
                var found = Items("Rdv").FirstOrDefault(r => Int(r["NumeroCabinet"]) == position && Int(r["NumeroFauteuil"]) == fauteuil && Date(r["DateRdv"]) == at);
                if (found == null)
                    return Results.NotFound();
                List("Rdv").Remove(found);
                Log(position, Supression, null, found);
            }
            return Results.Ok();
        });

        // The agenda's log ("AgendaLogs" of the file, then the changes made through the API): of
        // a day, or of a period by the log's day or the appointment's (kind).
        IEnumerable<JsonObject> Logs(int? position) => Items("AgendaLogs").Where(l => position == null || Int(l["NumeroCabinet"]) == position);
        IResult OfDay(int? position, DateTime day) => Json(Logs(position).Where(l => Int(l["JourLog"]) == ShortDate(day)));
        IResult InPeriod(int? position, DateTime from, DateTime? to, string kind)
        {
            var day = kind == "ByRdvDate" ? "JourRDV" : "JourLog";
            return Json(Logs(position).Where(l => Int(l[day]) >= ShortDate(from) && (to == null || Int(l[day]) <= ShortDate(to.Value))));
        }
        app.MapGet($"{practitioners}/rdv/log/{{day:datetime}}", (DateTime day) => OfDay(null, day));
        app.MapGet($"{practitioners}/{{position:int}}/rdv/log/{{day:datetime}}", (int position, DateTime day) => OfDay(position, day));
        app.MapGet($"{practitioners}/rdv/log/period/{{from:datetime}}/{{to:datetime?}}", (DateTime from, DateTime? to, string kind) => InPeriod(null, from, to, kind));
        app.MapGet($"{practitioners}/{{position:int}}/rdv/log/period/{{from:datetime}}/{{to:datetime?}}", (int position, DateTime from, DateTime? to, string kind) => InPeriod(position, from, to, kind));

        // The agenda's settings of each practitioner: "Agenda" holds them by practitioner position.
        foreach (var (route, member) in new[] { ("worktime", "WorkTime"), ("colors", "Colors"), ("specialDays", "SpecialDays"), ("TreatementSlots", "TreatementSlots") })
            app.MapGet($"{practitioners}/{{position:int}}/{route}", (int position) =>
                At(Data, "Agenda", position.ToString(), member) is JsonNode found ? Results.Json(found) : Results.NotFound());

        app.MapPost($"{practitioners}/{{position:int}}/TreatementSlots", async (int position, HttpRequest request) =>
        {
            var slots = await JsonNode.ParseAsync(request.Body);
            lock (Data)
            {
                if (Data["Agenda"] is not JsonObject agenda)
                    Data["Agenda"] = agenda = new JsonObject();
                if (agenda[position.ToString()] is not JsonObject own)
                    agenda[position.ToString()] = own = new JsonObject();
                own["TreatementSlots"] = slots;
            }
            return Results.Json(true);
        });

        // --- SMS account and reminder settings of each practitioner ("Sms": "Accounts" and
        // "Configurations" by practitioner position); the credit follows SmsCreditUpdate ---
        app.MapGet("/api/sms/account/{position:int}", (int position) => Results.Json(At(Data, "Sms", "Accounts", position.ToString())));
        app.MapGet("/api/sms/configuration/{position:int}", (int position) => Results.Json(At(Data, "Sms", "Configurations", position.ToString())));

        // The SMS models of each practitioner, by ESmsType name ("Sms": "Models": position: type), of the types asked.
        app.MapGet("/api/sms/models/{position:int}", (int position, HttpRequest request) =>
            Json((At(Data, "Sms", "Models", position.ToString()) as JsonObject ?? new JsonObject())
                .Where(t => request.Query["types"].Any(asked => Same(asked, t.Key)))
                .SelectMany(t => (t.Value as JsonArray ?? new JsonArray()).OfType<JsonObject>())));

        // --- Reminders of an appointment, planned by the practitioner's reminder settings: one SMS
        // a reminder service active (its delay before the appointment; the confirmation its
        // delay after the booking), with the text of the practitioner's first REMINDER model ---
        const string reminder = "/api/sms/reminder/{position:int}/{date}/{fauteuil:int}";
        static DateTime Meeting(string date) => DateTime.Parse(Uri.UnescapeDataString(date), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        static bool Of(JsonObject sms, int position, DateTime date, int fauteuil, HttpRequest request) =>
            Int(sms["IdPraticien"]) == position && Date(sms["MeetingDate"]) == date && Int(sms["FauteuilIndex"]) == fauteuil
            && (!request.Query.ContainsKey("personId") || Int(sms["IdClient"]) == Int(JsonValue.Create(request.Query["personId"].ToString())));

        app.MapGet(reminder, (int position, string date, int fauteuil, HttpRequest request) =>
            Json(Reminders.Values.Where(r => Of(r, position, Meeting(date), fauteuil, request)).OrderBy(r => Date(r["SentAt"]))));

        app.MapPut(reminder, async (int position, string date, int fauteuil, int? duration_minute, HttpRequest request) =>
        {
            var person = (await JsonNode.ParseAsync(request.Body)) as JsonObject ?? new JsonObject();
            var meeting = Meeting(date);
            var configuration = At(Data, "Sms", "Configurations", position.ToString()) as JsonObject;
            if (configuration == null || configuration["Activ"]?.GetValue<bool>() != true)
                return Results.Json(new JsonArray());
            var text = Text(At((At(Data, "Sms", "Models", position.ToString(), "REMINDER") as JsonArray)?.FirstOrDefault(), "Text"));
            var planned = new List<JsonObject>();
            foreach (var service in (configuration["Services"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(c => c["Activ"]?.GetValue<bool>() == true))
            {
                DateTime? sentAt = Text(service["service"]) switch
                {
                    "FIRST_REMINDER" or "LAST_REMINDER" => meeting.AddHours(-Int(service["Delay_hour"])),
                    "CONFIRMATION" => DateTime.Now.AddMinutes(Int(service["ConfirmationDelay_minute"])),
                    _ => null
                };
                if (sentAt == null)
                    continue;
                var id = Interlocked.Increment(ref _lastSmsId);
                var sms = new JsonObject
                {
                    ["IdSms"] = id,
                    ["IdPraticien"] = position,
                    ["IdClient"] = Int(person["ExternalId"]),
                    ["Content"] = (text ?? "").Replace("{date}", meeting.ToString("dd/MM/yyyy HH:mm")),
                    ["CreatedAt"] = DateTime.Now,
                    ["SentAt"] = sentAt,
                    ["MeetingDate"] = meeting,
                    ["FauteuilIndex"] = fauteuil,
                    ["Duration_min"] = duration_minute ?? 0,
                    ["Name"] = Text(person["Name"]),
                    ["FirstName"] = Text(person["FirstName"]),
                    ["DisplayName"] = $"{Text(person["Name"])} {Text(person["FirstName"])}".Trim(),
                    ["TargetPhoneNumber"] = Text(person["PhoneNumber"]),
                    ["Status"] = 2, // WAITING
                    ["StrStatus"] = "WAITING"
                };
                Reminders[id] = sms;
                planned.Add(sms);
            }
            return Json(planned);
        });

        app.MapDelete(reminder, (int position, string date, int fauteuil, HttpRequest request) =>
        {
            var cancelled = Reminders.Values.Where(r => Of(r, position, Meeting(date), fauteuil, request)).ToList();
            foreach (var sms in cancelled)
            {
                Reminders.TryRemove(Int(sms["IdSms"]), out _);
                sms["Status"] = 4; // CANCELED
                sms["StrStatus"] = "CANCELED";
            }
            return Json(cancelled);
        });

        // --- Waiting room of each practitioner ("WaitingRoom" by position), or of them all ---
        app.MapGet("/api/WaitingRoom", () =>
        {
            var rooms = (Data["WaitingRoom"] as JsonObject ?? new JsonObject()).Select(r => r.Value).OfType<JsonObject>().ToList();
            return Results.Json(new JsonObject
            {
                ["PatientRdvWaitingRoom"] = new JsonArray(rooms.SelectMany(r => (r["PatientRdvWaitingRoom"] as JsonArray ?? new JsonArray()).Select(p => p?.DeepClone())).ToArray()),
                ["Recalls"] = new JsonArray(rooms.SelectMany(r => (r["Recalls"] as JsonArray ?? new JsonArray()).Select(p => p?.DeepClone())).ToArray())
            });
        });
        app.MapGet("/api/WaitingRoom/{position:int}", (int position) => Results.Json(At(Data, "WaitingRoom", position.ToString())));

        // --- Imaging bridges installed on the server ---
        const string bridges = "/api/Bridges";
        app.MapGet(bridges, () => Json(Items("Bridges")));
        app.MapGet($"{bridges}/IsShortCutImage", (string path) => Json(Items("Bridges")
            .Where(b => !string.IsNullOrEmpty(Text(b["BridgePath"])) && (path ?? "").StartsWith(new Uri(Text(b["BridgePath"])).AbsolutePath, StringComparison.OrdinalIgnoreCase))));
        // A patient sent to a bridge (the first one when none is named) or a shortcut launched
        // through it is kept; false when no such bridge is installed.
        IResult ToBridge(string key, JsonObject sent)
        {
            var bridge = string.IsNullOrEmpty(key) ? Items("Bridges").FirstOrDefault() : Items("Bridges").FirstOrDefault(b => Same(Text(b["Id"]), key));
            if (bridge == null)
                return Results.Json(false);
            sent["Bridge"] = Text(bridge["Id"]);
            Sent.Enqueue(sent);
            return Results.Json(true);
        }
        app.MapPost($"{bridges}/Send/{{patient:int}}", (int patient) => ToBridge(null, new JsonObject { ["PatientId"] = patient }));
        app.MapPost($"{bridges}/{{key}}/Send/{{patient:int}}", (string key, int patient) => ToBridge(key, new JsonObject { ["PatientId"] = patient }));
        app.MapPost($"{bridges}/{{key}}/Launch", (string key, string path) => ToBridge(key, new JsonObject { ["Path"] = path }));
    }

    static readonly ConcurrentQueue<JsonObject> Sent = new();
    static readonly ConcurrentDictionary<int, JsonObject> Reminders = new();
    static int _lastSmsId;

    /// <summary>
    /// The practitioners' settings of the short-notice list, by position.
    /// </summary>
    public static JsonObject Settings() => Data["ShortNoticeSettings"] as JsonObject;

    public static void SetSmsCredit(int position, int credit)
    {
        lock (Data)
        {
            if (At(Data, "Sms", "Accounts", position.ToString()) is JsonObject account)
                account["Credit"] = credit;
        }
    }

    // AgendaActionType of the log.
    const int Insert = 1, Modification = 2, Supression = 4, Deplacement = 8;

    /// <summary>
    /// A short date: days since 1980-01-01.
    /// </summary>
    static int ShortDate(DateTime day) => (int)(day.Date - new DateTime(1980, 1, 1)).TotalDays;

    static JsonObject RdvV3(JsonObject rdv) => rdv == null ? null : new JsonObject
    {
        ["NumeroFauteuil"] = Int(rdv["NumeroFauteuil"]),
        ["DateRdv"] = Date(rdv["DateRdv"]),
        ["Duree"] = Int(rdv["Duree"]),
        ["NumeroClient"] = Int(rdv["NumeroClient"]),
        ["NomPatient"] = Text(rdv["NomClient"]),
        ["PrenomPatient"] = Text(rdv["PrenomClient"]),
        ["FlagsRdv"] = Int(rdv["RdvFlags"]),
        ["Colors"] = Int(rdv["Colors"])
    };

    /// <summary>
    /// Logs a change of the agenda made through the API (called with Data locked).
    /// </summary>
    static void Log(int position, int type, JsonObject rdv, JsonObject old)
    {
        if (Data["AgendaLogs"] is not JsonArray logs)
            Data["AgendaLogs"] = logs = new JsonArray();
        logs.Add(new JsonObject
        {
            ["NumeroCabinet"] = position,
            ["JourLog"] = ShortDate(DateTime.Now),
            ["HeureLog"] = DateTime.Now.ToString("HH:mm"),
            ["JourRDV"] = ShortDate(Date((rdv ?? old)["DateRdv"])),
            ["TypeLog"] = type,
            ["RDV"] = RdvV3(rdv),
            ["RDVold"] = RdvV3(old)
        });
    }

    static JsonObject Slot(int position, int fauteuil, DateTime begin, DateTime end) => new()
    {
        ["PractitionerPosition"] = position,
        ["FauteuilIndex"] = fauteuil,
        ["BeginAt_local"] = begin,
        ["EndAt_local"] = end
    };

    /// <summary>
    /// The teeth of a treatment: its mask, bit 31 down to bit 0 for teeth 48..41, 38..31, 28..21, 18..11.
    /// </summary>
    static IEnumerable<int> Dents(JsonNode soin1)
    {
        var mask = At(soin1, "disjointes") is JsonValue v && v.TryGetValue<long>(out var m) ? (uint)m : 0u;
        for (int i = 32; i > 0; i--)
        {
            if ((mask & (1u << (i - 1))) != 0)
                yield return i > 24 ? 40 + i - 24 : i > 16 ? 30 + i - 16 : i > 8 ? 20 + i - 8 : 10 + i;
        }
    }

    /// <summary>
    /// The members of the object named, added to this one.
    /// </summary>
    static JsonObject Merge(this JsonObject target, JsonObject source, string name)
    {
        if (source[name] is JsonObject members)
        {
            foreach (var member in members)
                target[member.Key] = member.Value?.DeepClone();
        }
        return target;
    }
}
