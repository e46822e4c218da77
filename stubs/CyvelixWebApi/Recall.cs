// Stand-in for the product's web API: the recall entries routes that CybeNo's service and the
// recall screens call (RecallService). An entry posted gets its id and a recall process, both kept
// in memory; a patient's entries are read back from them. A practitioner's recall settings are kept
// as posted (null until then).
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

static class RecallRoutes
{
    private static readonly ConcurrentDictionary<int, JsonObject> _entries = new();
    private static readonly ConcurrentDictionary<int, JsonObject> _settings = new();
    private static int _lastEntryId;

    public static void MapRecall(this WebApplication app)
    {
        app.MapPost("/api/recall/entry", async (HttpRequest request) =>
        {
            var entry = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            var id = Interlocked.Increment(ref _lastEntryId);
            entry["RecallEntryId"] = id;
            _entries[id] = entry;
            return Results.Json(new JsonObject
            {
                ["RecallProcessId"] = id,
                ["PractitionerPosition"] = entry["PractitionerPosition"]?.DeepClone(),
                ["RecallEntryId"] = id,
                ["RecallEntry"] = entry.DeepClone()
            });
        });

        app.MapGet("/api/recall/entry/patient/{externalId:int}", (int externalId) =>
            Results.Json(_entries.OrderBy(e => e.Key).Select(e => e.Value)
                .Where(e => (int?)e["ExternalId"] == externalId).ToList()));

        app.MapPost("/api/recall/settings", async (HttpRequest request) =>
        {
            var settings = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()).AsObject();
            var position = (int)settings["PractitionerPosition"];
            if ((int?)settings["RecallSettingsId"] is null or <= 0)
                settings["RecallSettingsId"] = position + 2;  // -1 is the cabinet's
            _settings[position] = settings;
            return Results.Json(settings);
        });

        app.MapGet("/api/recall/settings/{practitionerPosition:int}", (int practitionerPosition) =>
            Results.Json(_settings.GetValueOrDefault(practitionerPosition)));
    }
}
