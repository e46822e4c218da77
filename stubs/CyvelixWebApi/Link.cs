// Stand-in for the web API's routes of the practice's machines and installs (LinkService): the
// hosts known from the diagnostics the machines send, their last diagnostic, the programs and the
// upgrades run on the hosts with their nodes, kept in memory for the server's life.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;
using static Practice;

static class LinkRoutes
{
    public static void MapLink(this WebApplication app)
    {
        var hosts = new Table("HostNodeId");
        var diagnostics = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        var programs = new Table("ProgramId");
        var upgrades = new Table("UpgradeId");
        var nodes = new Table("UpgradeNodeId");

        JsonObject Host(string machineId) => hosts.All.FirstOrDefault(h => Same(Text(h["MachineId"]), machineId));

        // An upgrade with its host and its nodes.
        JsonObject Upgrade(JsonObject upgrade)
        {
            var copy = upgrade.DeepClone().AsObject();
            copy["Host"] = hosts.Find(Int(upgrade["HostId"]))?.DeepClone();
            copy["Nodes"] = new JsonArray(nodes.All.Where(n => Int(n["UpgradeId"]) == Int(upgrade["UpgradeId"])).Select(n => n.DeepClone()).ToArray());
            return copy;
        }

        app.MapGet("/api/host", () => Json(hosts.All));
        app.MapGet("/api/host/{machineId:guid}", (Guid machineId) => Host(machineId.ToString()) is JsonObject host ? Results.Json(host) : Results.NotFound());

        // A machine's diagnostic: its host is known from then on.
        app.MapPut("/api/host", async (HttpRequest request) =>
        {
            var diagnostic = (await JsonNode.ParseAsync(request.Body)).AsObject();
            var host = diagnostic["Host"]?.DeepClone().AsObject() ?? new JsonObject();
            var machineId = Text(host["MachineId"]);
            host["LastCommunication_locale"] = DateTime.Now;
            host.Remove("Upgrades");
            var saved = hosts.Save(host, h => Same(Text(h["MachineId"]), machineId));
            diagnostic["Host"] = saved.DeepClone();
            diagnostics[machineId ?? ""] = diagnostic;
            return Results.Ok();
        });
        app.MapGet("/api/link/{machineId:guid}", (Guid machineId) =>
            diagnostics.TryGetValue(machineId.ToString(), out var diagnostic) ? Results.Json(diagnostic) : Results.NotFound());

        app.MapGet("/api/program/{id:int}", (int id) => programs.Find(id) is JsonObject program ? Results.Json(program) : Results.NotFound());
        app.MapGet("/api/program", (string programName) => Json(programs.All
            .Where(p => (Text(p["Name"]) ?? "").Contains(programName ?? "", StringComparison.OrdinalIgnoreCase))));
        app.MapPost("/api/program", async (HttpRequest request) =>
        {
            var program = (await JsonNode.ParseAsync(request.Body)).AsObject();
            program["ProgramId"] = 0;
            program["CreatedAt"] = DateTime.Now;
            return Results.Json(programs.Save(program));
        });

        app.MapGet("/api/upgrade/runnings", () => Results.Json(new JsonArray(upgrades.All
            .Where(u => u["InstalledAt_locale"] == null && u["ErrorCode"] == null).Select(u => (JsonNode)Upgrade(u)).ToArray())));
        app.MapGet("/api/upgrade/{id:int}", (int id) => upgrades.Find(id) is JsonObject upgrade ? Results.Json(Upgrade(upgrade)) : Results.NotFound());

        // In a period (dates) or between two versions (JSON strings), on the machines named.
        app.MapGet("/api/upgrade", (HttpRequest request) =>
        {
            string from = request.Query["from"], to = request.Query["to"];
            var machines = request.Query["machineIds"].Select(m => m).ToList();
            bool ByDate(string value, out DateTime date) => DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            Version AsVersion(string value) => Version.TryParse((value ?? "").Trim('"'), out var v) ? v : null;
            bool Kept(JsonObject u)
            {
                if (machines.Count > 0 && !machines.Any(m => Same(Text(hosts.Find(Int(u["HostId"]))?["MachineId"]), m)))
                    return false;
                var started = Date(u["StartedAt_locale"]);
                var version = AsVersion(Text(u["Version"]));
                if (from != null && (ByDate(from, out var f) ? started < f : version == null || version < AsVersion(from)))
                    return false;
                if (to != null && (ByDate(to, out var t) ? started >= t.AddDays(1) : version == null || version > AsVersion(to)))
                    return false;
                return true;
            }
            return Results.Json(new JsonArray(upgrades.All.Where(Kept).Select(u => (JsonNode)Upgrade(u)).ToArray()));
        });

        app.MapPost("/api/upgrade", async (HttpRequest request) =>
        {
            var upgrade = (await JsonNode.ParseAsync(request.Body)).AsObject();
            if (Int(upgrade["HostId"]) <= 0)
            {
                var host = Host(Text(At(upgrade, "Host", "MachineId")));
                if (host == null)
                    return Results.BadRequest(new JsonObject { ["error"] = "Hôte inconnu" });
                upgrade["HostId"] = host["HostNodeId"]?.DeepClone();
            }
            upgrade.Remove("Host");
            upgrade.Remove("Nodes");
            upgrade["UpgradeId"] = 0;
            upgrade["StartedAt_locale"] = DateTime.Now;
            return Results.Json(Upgrade(upgrades.Save(upgrade)));
        });

        // Closes an upgrade: installed, with its error if any.
        app.MapPost("/api/upgrade/{id:int}", (int id, int? errorCode, string errorMessage) =>
        {
            if (upgrades.Find(id) is not JsonObject upgrade)
                return Results.NotFound();
            upgrade["InstalledAt_locale"] = DateTime.Now;
            upgrade["ErrorCode"] = errorCode;
            upgrade["ErrorMessage"] = errorMessage;
            return Results.Json(Upgrade(upgrade));
        });

        app.MapPost("/api/upgrade/node", async (HttpRequest request) =>
        {
            var node = (await JsonNode.ParseAsync(request.Body)).AsObject();
            if (upgrades.Find(Int(node["UpgradeId"])) == null)
                return Results.BadRequest(new JsonObject { ["error"] = "Mise à jour inconnue" });
            node.Remove("Upgrade");
            node.Remove("Program");
            node["UpgradeNodeId"] = 0;
            return Results.Json(nodes.Save(node));
        });
    }
}
