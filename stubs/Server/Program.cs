// Stand-in for the company's server: the routes Synchro calls, seed data from data.json, kept in memory.
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;

ServerApp.Build(args, Path.Combine(AppContext.BaseDirectory, "data.json")).Run();

public class Store
{
    public JsonObject Data;
    public JsonArray Schedules => Data["schedules"].AsArray();
    public List<JsonObject> Interventions = new();
    public List<(int intervention_id, string type, string path)> Photos = new();
    public string PhotoDir;
}

public static class ServerApp
{
    public static Store Store;

    public static WebApplication Build(string[] args, string dataPath)
    {
        var store = Store = new Store
        {
            Data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject(),
            PhotoDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataPath)), "photos")
        };
        var b = WebApplication.CreateBuilder(args);
        b.Logging.SetMinimumLevel(LogLevel.Warning);
        b.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping);
        var app = b.Build();

        app.Use(async (ctx, next) =>
        {
            string h = ctx.Request.Headers.Authorization;
            JsonNode user = null;
            if (h != null && h.StartsWith("Basic "))
            {
                var p = Encoding.UTF8.GetString(Convert.FromBase64String(h[6..])).Split(':', 2);
                user = store.Data["users"].AsArray().FirstOrDefault(u => (string)u["login"] == p[0] && (string)u["password"] == p[^1]);
                if (user == null && ctx.Request.Path == "/api/users/check.json")
                {
                    await ctx.Response.WriteAsJsonAsync(new { result = false });
                    return;
                }
            }
            if (user == null)
            {
                ctx.Response.StatusCode = 401;
                ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"Volcan\"";
                return;
            }
            ctx.Items["user"] = user;
            await next();
        });

        app.MapPost("/api/users/check.json", (HttpContext ctx) =>
            Results.Json(new { result = true, team = new { id = (int)((JsonNode)ctx.Items["user"])["team"] } }));

        app.MapGet("/api/schedules/liste/{team}.json", (int team) =>
            store.Schedules.Where(s => (int?)s["team_id"] == team && (bool?)s["closed"] != true));

        foreach (var n in new[] { "categoryServices", "services", "gammes", "paths", "engins", "agents", "teams", "categoryParts", "parts" })
            app.MapGet($"/api/{n}/liste.json", () => store.Data[n]);

        app.MapPost("/api/engins/directions/{lat}/{lng}/{id}.json", (string lat, string lng, int id) =>
        {
            var e = store.Data["engins"].AsArray().FirstOrDefault(x => (int)x["id"] == id);
            if (e?["lat"] == null) return Results.NotFound();
            double r = Math.PI / 180, la1 = double.Parse(lat, CultureInfo.InvariantCulture) * r, lo1 = double.Parse(lng, CultureInfo.InvariantCulture) * r;
            double la2 = (double)e["lat"] * r, dl = (double)e["lng"] * r - lo1;
            double a = Math.Pow(Math.Sin((la2 - la1) / 2), 2) + Math.Cos(la1) * Math.Cos(la2) * Math.Pow(Math.Sin(dl / 2), 2);
            double deg = Math.Atan2(Math.Sin(dl) * Math.Cos(la2), Math.Cos(la1) * Math.Sin(la2) - Math.Sin(la1) * Math.Cos(la2) * Math.Cos(dl)) / r;
            return Results.Json(new
            {
                lat = (double)e["lat"],
                lng = (double)e["lng"],
                dt_tracker = (string)e["dt_tracker"],
                distance = Math.Round(2 * 6371 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)), 3),
                fleche = (int)Math.Round(deg + 360) % 360
            });
        });

        app.MapPost("/api/interventions/add.json", async (HttpRequest req) =>
        {
            var i = (await JsonNode.ParseAsync(req.Body)).AsObject();
            var s = store.Schedules.FirstOrDefault(x => (int)x["id"] == (int?)i["schedule_id"]);
            if (s == null) return Results.Json(new { status = 1 });
            if ((bool?)i["solde_schedule"] == true) s["closed"] = true;
            store.Interventions.Add(i);
            i["id"] = store.Interventions.Count;
            return Results.Json(new { status = 0, intervention_id = store.Interventions.Count });
        });

        app.MapPost("/api/photos/add.json", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            int id = int.Parse(f["intervention_id"]);
            if (id < 1 || id > store.Interventions.Count) return Results.Json(new { status = 1 });
            var file = f.Files["photo"];
            Directory.CreateDirectory(store.PhotoDir);
            var path = Path.Combine(store.PhotoDir, $"{store.Photos.Count + 1}_{Path.GetFileName(file.FileName)}");
            using (var fs = File.Create(path)) await file.CopyToAsync(fs);
            store.Photos.Add((id, f["type"], path));
            return Results.Json(new { status = 0 });
        });

        return app;
    }
}
