// Stand-in for the app's REST backend, which can't be had here: every answer is built at request
// time from the JSON data file, with the shapes and snake_case names of src/Models. A request
// without the key of the ApiKey setting in its x-authorization header gets 401, an unknown id 404.
using System.Globalization;
using System.Text.Json.Nodes;

var app = BackendApp.Create(args);
app.Run();

public static class BackendApp
{
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var app = builder.Build();
        var data = new Backend(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, app.Configuration["DataFile"]))));
        string key = app.Configuration["ApiKey"];

        app.Use(async (context, next) =>
        {
            if (context.Request.Path.StartsWithSegments("/api") && context.Request.Headers["x-authorization"] != key)
                context.Response.StatusCode = 401;
            else
                await next();
        });

        IResult answer(HttpContext context, JsonNode node) =>
            node == null ? Results.NotFound() : Results.Text(node.ToJsonString().Replace("{base}", context.Request.Scheme + "://" + context.Request.Host), "application/json");

        app.MapGet("/api/v1/attraction/{id:int}", (HttpContext c, int id) => answer(c, data.Attraction(id, "attractions")));
        app.MapGet("/api/v1/attraction/sungpath/{id:int}", (HttpContext c, int id) => answer(c, data.Attraction(id, "sungpaths")));
        app.MapGet("/api/v1/structure/{id:int}", (HttpContext c, int id) => answer(c, data.Structure(id)));
        app.MapGet("/api/v1/event/{id:int}", (HttpContext c, int id) => answer(c, data.Event(id)));
        app.MapGet("/api/v1/event/occurrence/{id:int}", (HttpContext c, int id) => answer(c, data.Occurrence(id)));
        app.MapGet("/api/v1/atypes", (HttpContext c) => answer(c, data.List("atypes")));
        app.MapGet("/api/v1/organizations", (HttpContext c) => answer(c, data.List("organizations")));
        app.MapGet("/api/v1/attractions", (HttpContext c) => answer(c, data.Attractions("attractions", a => true)));
        app.MapGet("/api/v1/attractions/sungpaths", (HttpContext c) => answer(c, data.Attractions("sungpaths", a => true)));
        app.MapGet("/api/v1/events", (HttpContext c) => answer(c, data.Events(e => true)));
        app.MapGet("/api/v1/attractions/types", (HttpContext c, string ids, int city, string distance, string u_position) =>
        {
            var typeIds = (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToHashSet();
            return answer(c, data.Attractions("attractions", a => typeIds.Contains((int)a["type_id"]) && Backend.Near(a, city, distance, u_position)));
        });
        app.MapGet("/api/v1/events/between", (HttpContext c, string from, string to, int city, string distance, string u_position) =>
            answer(c, data.Events(e => data.HasOccurrenceBetween(e, from, to) && Backend.Near(e, city, distance, u_position))));
        app.MapGet("/media/{name}.wav", (string name) => data.Wave(name));
        return app;
    }
}

public class Backend
{
    readonly JsonNode data;

    public Backend(JsonNode data)
    {
        this.data = data;
    }

    IEnumerable<JsonNode> all(string list) => data[list].AsArray();
    JsonNode find(string list, int id) => all(list).FirstOrDefault(n => (int)n["id"] == id);

    // A copy of the record without the keys that only link records together in the data file.
    static JsonObject copy(JsonNode node)
    {
        var result = new JsonObject();
        foreach (var field in node.AsObject().Where(f => !f.Key.EndsWith("_id") && !f.Key.EndsWith("_ids")))
            result[field.Key] = field.Value?.DeepClone();
        return result;
    }

    static JsonArray array(IEnumerable<JsonNode> nodes) => new JsonArray(nodes.ToArray());

    public JsonArray List(string list) => array(all(list).Select(copy));

    JsonArray organizations(JsonNode node) => array(node["organization_ids"].AsArray().Select(id => copy(find("organizations", (int)id))));

    JsonObject typed(JsonNode node, string types)
    {
        var result = copy(node);
        result["type"] = node["type_id"] == null ? null : copy(find(types, (int)node["type_id"]));
        return result;
    }

    // A structure with its children, two levels at most as in the data.
    JsonObject plainStructure(JsonNode node)
    {
        var result = typed(node, "stypes");
        result["children"] = array(all("structures").Where(s => (int?)s["parent_id"] == (int)node["id"]).Select(plainStructure));
        return result;
    }

    JsonObject attraction(JsonNode node)
    {
        var result = typed(node, "atypes");
        result["organizations"] = organizations(node);
        result["structures"] = array(all("structures").Where(s => (int)s["attraction_id"] == (int)node["id"] && s["parent_id"] == null).Select(plainStructure));
        result["events"] = array(all("events").Where(e => e["attraction_id"] != null && (int)e["attraction_id"] == (int)node["id"]).Select(@event));
        return result;
    }

    JsonObject @event(JsonNode node)
    {
        var result = typed(node, "atypes");
        result["organizations"] = organizations(node);
        result["occurrences"] = array(all("occurrences").Where(o => (int)o["event_id"] == (int)node["id"]).Select(copy));
        return result;
    }

    public JsonNode Attraction(int id, string list) => find(list, id) is JsonNode node ? attraction(node) : null;

    public JsonArray Attractions(string list, Func<JsonNode, bool> filter) => array(all(list).Where(filter).Select(attraction));

    public JsonNode Structure(int id)
    {
        var node = find("structures", id);
        if (node == null)
            return null;
        var result = plainStructure(node);
        result["parent"] = node["parent_id"] == null ? null : plainStructure(find("structures", (int)node["parent_id"]));
        var owner = find("attractions", (int)node["attraction_id"]) ?? find("sungpaths", (int)node["attraction_id"]);
        result["attraction"] = attraction(owner);
        return result;
    }

    public JsonNode Event(int id) => find("events", id) is JsonNode node ? @event(node) : null;

    public JsonNode Occurrence(int id)
    {
        var node = find("occurrences", id);
        if (node == null)
            return null;
        var result = copy(node);
        result["event"] = @event(find("events", (int)node["event_id"]));
        return result;
    }

    public JsonArray Events(Func<JsonNode, bool> filter) => array(all("events").Where(filter).Select(@event));

    // An empty bound is no bound; dates are compared as yyyy-MM-dd text.
    public bool HasOccurrenceBetween(JsonNode @event, string from, string to) =>
        all("occurrences").Any(o => (int)o["event_id"] == (int)@event["id"]
            && (string.IsNullOrEmpty(from) || string.CompareOrdinal((string)o["date"], from) >= 0)
            && (string.IsNullOrEmpty(to) || string.CompareOrdinal((string)o["date"], to) <= 0));

    // Organization -1 is any; a distance applies only with a position, given as "LAT;LON" with
    // '.' or ',' as decimal separator.
    public static bool Near(JsonNode node, int city, string distance, string u_position)
    {
        if (city != -1 && !node["organization_ids"].AsArray().Any(id => (int)id == city))
            return false;
        if (string.IsNullOrEmpty(distance) || string.IsNullOrEmpty(u_position))
            return true;
        if (node["position"] == null)
            return false;
        var parts = u_position.Split(';').Select(p => double.Parse(p.Replace(',', '.'), CultureInfo.InvariantCulture)).ToArray();
        return metres(parts[0], parts[1], (double)node["position"]["latitude"], (double)node["position"]["longitude"])
            <= double.Parse(distance.Replace(',', '.'), CultureInfo.InvariantCulture);
    }

    // Great-circle distance on a sphere of the Earth's mean radius.
    static double metres(double lat1, double lon1, double lat2, double lon2)
    {
        double rad(double degrees) => degrees * Math.PI / 180;
        double a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
    }

    // A silent WAV (8 kHz, 8 bit, mono) as long as the data file says.
    public IResult Wave(string name)
    {
        if (data["media"][name] == null)
            return Results.NotFound();
        int size = (int)data["media"][name] * 8000;
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        writer.Write("RIFF"u8.ToArray()); writer.Write(36 + size); writer.Write("WAVEfmt "u8.ToArray());
        writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(8000);
        writer.Write((short)1); writer.Write((short)8); writer.Write("data"u8.ToArray()); writer.Write(size);
        writer.Write(Enumerable.Repeat((byte)128, size).ToArray());
        return Results.Bytes(stream.ToArray(), "audio/wav");
    }
}
