// Stand-in for the online agenda's sign-in server and account service (called by AgendaLib's
// CabDetailManager, CreationCompteViewModel and AccountManager): the password grant and user info
// of an OAuth server, and the accounts of a licence, kept in memory. Practitioner positions are
// written on the agenda's side, not by the client: they are read from the JSON file named by
// --Agenda:Positions ({ "licence": ["name", ...] }), if any.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

static class AgendaAccounts
{
    const string Cabinet = "Cabinet", Praticien = "Praticien", Assistante = "Assistante";

    static readonly ConcurrentDictionary<string, JsonObject> accounts = new();
    static readonly ConcurrentDictionary<string, string> tokens = new();

    public static void MapAgendaAccounts(this WebApplication app)
    {
        var positionsFile = app.Configuration["Agenda:Positions"];
        var positions = string.IsNullOrEmpty(positionsFile) ? new JsonObject() : JsonNode.Parse(File.ReadAllText(positionsFile)).AsObject();

        app.MapPost("/connect/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            if (form["grant_type"] != "password")
                return Results.Json(new JsonObject { ["error"] = "unsupported_grant_type" }, statusCode: 400);
            var account = FindByUserName(form["username"]);
            if (account == null || (string)account["Password"] != form["password"])
                return Results.Json(new JsonObject { ["error"] = "invalid_grant" }, statusCode: 400);
            // Tokens stay valid until the process stops, whatever expires_in says, and the
            // refresh_token is neither stored nor accepted, since only the password grant is
            // served; an OAuth 2.0 server stops taking an access token once its expires_in seconds
            // have passed, and it takes back the refresh tokens it issues through the
            // refresh_token grant.
            var access = Guid.NewGuid().ToString("N");
            tokens[access] = (string)account["Id"];
            return Results.Json(new JsonObject
            {
                ["access_token"] = access,
                ["refresh_token"] = Guid.NewGuid().ToString("N"),
                ["token_type"] = "Bearer",
                ["expires_in"] = 3600
            });
        });

        app.MapGet("/connect/userinfo", (HttpRequest request) =>
        {
            var user = SignedIn(request);
            if (user == null)
                return Results.Unauthorized();
            return Results.Json(new JsonObject
            {
                ["sub"] = (string)user["Id"],
                ["email"] = (string)user["Email"],
                ["role"] = (string)user["RoleVM"]?["RoleCode"],
                ["numclient_cab"] = (string)user["LicenceCyvelix"],
                ["guid_cab"] = (string)user["CabinetGuid"]
            });
        });

        app.MapPost("/api/Account/Register", async (HttpRequest request) =>
        {
            var data = (await JsonNode.ParseAsync(request.Body)).AsObject();
            string email = (string)data["Email"], licence = (string)data["LicenceCyvelix"];
            if ((string)data["Password"] != (string)data["ConfirmPassword"])
                return Refused("ConfirmPassword", "Les mots de passe ne sont pas identiques.");
            if (FindByUserName(email) != null)
                return Refused("Email", "Un compte existe déjà pour cet email.");
            if (OfLicence(licence).Any(a => (string)a["RoleVM"]?["RoleCode"] == Cabinet))
                return Refused("LicenceCyvelix", "Le cabinet a déjà son compte d'administration.");
            var account = new JsonObject
            {
                ["UserName"] = email,
                ["LastName"] = (string)data["Nom"],
                ["FirstName"] = (string)data["Prenom"],
                ["Email"] = email,
                ["Password"] = (string)data["Password"],
                ["LicenceCyvelix"] = licence,
                ["RoleVM"] = new JsonObject { ["RoleCode"] = Cabinet, ["RoleName"] = Cabinet },
                ["CabinetGuid"] = Guid.NewGuid().ToString(),
                ["IsValidate"] = true,
                ["EmailConfirmed"] = false
            };
            return Results.Json(Add(account));
        });

        app.MapPost("/api/Account/ForgotPassword", async (HttpRequest request) =>
        {
            var email = (string)(await JsonNode.ParseAsync(request.Body))["Email"];
            return accounts.Values.Any(a => string.Equals((string)a["Email"], email, StringComparison.OrdinalIgnoreCase))
                ? Results.Ok() : Results.Json(new JsonObject { ["Message"] = "Aucun compte pour cet email." }, statusCode: 404);
        });

        app.MapGet("/api/Account/Roles", (HttpRequest request) => SignedIn(request) == null ? Results.Unauthorized() : Results.Json(new JsonArray(
            new JsonObject { ["RoleCode"] = Cabinet, ["RoleName"] = Cabinet },
            new JsonObject { ["RoleCode"] = Praticien, ["RoleName"] = Praticien },
            new JsonObject { ["RoleCode"] = Assistante, ["RoleName"] = Assistante })));

        app.MapGet("/api/Account/Users", (HttpRequest request, string licence) =>
        {
            var user = SignedIn(request);
            if (user == null || (string)user["LicenceCyvelix"] != licence)
                return Results.Unauthorized();
            return Results.Json(new JsonArray(OfLicence(licence).Select(a =>
            {
                var copy = a.DeepClone().AsObject();
                copy.Remove("Password");
                copy.Remove("ConfirmPassword");
                return (JsonNode)copy;
            }).ToArray()));
        });

        app.MapGet("/api/Account/PraticiensPos", (HttpRequest request, string licence) =>
        {
            if (SignedIn(request) == null)
                return Results.Unauthorized();
            var names = positions[licence]?.AsArray().Select(n => (string)n).ToList() ?? new List<string>();
            return Results.Json(new JsonArray(names.Select((n, i) => (JsonNode)new JsonObject
            {
                ["PraticienPosVMId"] = (i + 1).ToString(),
                ["PraticienPosVMNom"] = n
            }).ToArray()));
        });

        app.MapPost("/api/Account", async (HttpRequest request) =>
        {
            if (SignedIn(request) == null)
                return Results.Unauthorized();
            var account = (await JsonNode.ParseAsync(request.Body)).AsObject();
            if (FindByUserName((string)account["UserName"]) != null)
                return Refused("UserName", "Cet identifiant est déjà utilisé.");
            if (string.IsNullOrEmpty((string)account["Password"]))
                return Refused("Password", "Le mot de passe est requis.");
            if ((string)account["Password"] != (string)account["ConfirmPassword"])
                return Refused("ConfirmPassword", "Les mots de passe ne sont pas identiques.");
            return Results.Json(Add(account));
        });

        app.MapPost("/api/Account/{id}", async (string id, HttpRequest request) =>
        {
            if (SignedIn(request) == null)
                return Results.Unauthorized();
            if (!accounts.TryGetValue(id, out var stored))
                return Results.NotFound();
            var account = (await JsonNode.ParseAsync(request.Body)).AsObject();
            account["Id"] = id;
            if ((string)account["Password"] != (string)account["ConfirmPassword"])
                return Refused("ConfirmPassword", "Les mots de passe ne sont pas identiques.");
            if (string.IsNullOrEmpty((string)account["Password"]))
                account["Password"] = (string)stored["Password"];
            accounts[id] = account;
            return Results.Json(id);
        });

        app.MapPost("/api/Account/{id}/Delete", (string id, HttpRequest request) =>
        {
            if (SignedIn(request) == null)
                return Results.Unauthorized();
            return accounts.TryRemove(id, out _) ? Results.Json(id) : Results.NotFound();
        });
    }

    static string Add(JsonObject account)
    {
        var id = Guid.NewGuid().ToString();
        account["Id"] = id;
        accounts[id] = account;
        return id;
    }

    static JsonObject FindByUserName(string userName) =>
        accounts.Values.FirstOrDefault(a => string.Equals((string)a["UserName"], userName, StringComparison.OrdinalIgnoreCase));

    static IEnumerable<JsonObject> OfLicence(string licence) =>
        accounts.Values.Where(a => (string)a["LicenceCyvelix"] == licence);

    /// <summary>
    /// The account of the request's bearer token, or null.
    /// </summary>
    static JsonObject SignedIn(HttpRequest request)
    {
        string header = request.Headers.Authorization;
        // Only the exact prefix "Bearer " is accepted here, whereas HTTP authentication scheme
        // names are case-insensitive, so a compliant server also takes "bearer ".
        if (header == null || !header.StartsWith("Bearer "))
            return null;
        return tokens.TryGetValue(header.Substring(7), out var id) && accounts.TryGetValue(id, out var account) ? account : null;
    }

    static IResult Refused(string field, string message) =>
        Results.Json(new JsonObject { ["ModelState"] = new JsonObject { [field] = new JsonArray(message) } }, statusCode: 400);
}
