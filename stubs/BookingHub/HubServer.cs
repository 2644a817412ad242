// Replacement of the salon platform's server ("the hub"): serves the BookingApp API that the app's API clients post to,
// from the tenants in hub.json, and keeps what the app changes (clients, bookings, orders ...) in memory and, given a state
// file, in that file from one start to the next.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace BookingHub
{
    public static partial class HubServer
    {
        /// <summary>Builds the hub on <paramref name="url"/> (e.g. http://127.0.0.1:0 for a free port); call StartAsync or Run.
        /// Given a <paramref name="stateFile"/>, it starts from the changes saved there and saves them after each post.</summary>
        public static WebApplication Create(string url, string dataFile, string stateFile = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            // "{today-14}" in the data file is the date 14 days before today, so dated data never goes stale
            var text = Regex.Replace(File.ReadAllText(dataFile), @"\{today([+-]\d+)?\}", m => DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0).ToString("yyyy-MM-dd"));
            var data = new HubData(JsonNode.Parse(text).AsObject());
            if (File.Exists(stateFile))
                LoadState(data, stateFile);
            app.Use((context, next) =>
            {
                if (stateFile != null && HttpMethods.IsPost(context.Request.Method))   // saved once the call is done, before it is answered
                    context.Response.OnStarting(() => { lock (data) SaveState(data, stateFile); return Task.CompletedTask; });
                return next(context);
            });

            app.MapPost("/BookingApp/{method}", async (string method, HttpRequest request) =>
            {
                var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
                var call = new HubCall(data, form);
                lock (data)
                {
                    if (DirectoryEndpoints.TryGetValue(method, out var directory) && call["tokenid"] == (string)data.Root["directory"]?["token"])
                        return Results.Text(directory(call).ToJsonString(), "application/json");
                    if (call.Tenant == null)
                        return Results.Json(Fail("Invalid token"));
                    var endpoint = new[] { Endpoints, ClientEndpoints, BasketEndpoints, BookingEndpoints, Booking2Endpoints, MyBookingsEndpoints }.Select(e => e.GetValueOrDefault(method)).FirstOrDefault(e => e != null);
                    return endpoint != null
                        ? Results.Text(endpoint(call).ToJsonString(), "application/json")
                        : Results.NotFound();
                }
            });
            MapClientRoutes(app, data);
            MapBasketRoutes(app, data);
            return app;
        }

        /// <summary>Starts a hub on a free loopback port and returns it with its base URL ("http://127.0.0.1:PORT/").</summary>
        public static async Task<(WebApplication App, string Url)> StartOnFreePortAsync(string dataFile, string stateFile = null)
        {
            var app = Create("http://127.0.0.1:0", dataFile, stateFile);
            await app.StartAsync();
            return (app, app.Urls.First().TrimEnd('/') + "/");
        }

        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "hub.json");

        /// <summary>The tenants' lists that the app's calls change: what a state file keeps, per tenant by its accountCode.</summary>
        static readonly string[] StateKeys = { "clients", "bookings", "sundriesOrders", "savedCards", "cardTokens", "pendingPayments", "payments", "feedback", "clientCourses" };

        static void SaveState(HubData data, string stateFile) => File.WriteAllText(stateFile, new JsonObject(data.Tenants.Select(t => KeyValuePair.Create(
            (string)t["accountCode"], (JsonNode)new JsonObject(StateKeys.Where(k => t[k] != null).Select(k => KeyValuePair.Create(k, t[k].DeepClone())))))).ToJsonString());

        /// <summary>Puts the saved lists over the data file's, leaving the file's other tenants and settings as they are.</summary>
        static void LoadState(HubData data, string stateFile)
        {
            var saved = JsonNode.Parse(File.ReadAllText(stateFile)).AsObject();
            foreach (var tenant in data.Tenants.Where(t => saved[(string)t["accountCode"]] != null))
                foreach (var (key, value) in saved[(string)tenant["accountCode"]].AsObject())
                    tenant[key] = value.DeepClone();
        }

        /// <summary>The endpoints of /BookingApp/, by method name as the app posts it.</summary>
        static readonly Dictionary<string, Func<HubCall, JsonObject>> Endpoints = new(StringComparer.OrdinalIgnoreCase)
        {
            ["getLastUpdatedDate"] = c => Ok(new JsonObject { ["RefreshedOn"] = (string)c.Tenant["refreshedOn"], ["RefreshedOnString"] = (string)c.Tenant["refreshedOn"] }),
            ["GetSettings"] = c => Ok(c.Tenant["settings"].DeepClone()),
            ["GetSalonListLite"] = c => Ok(new JsonObject
            {
                ["Salons"] = new JsonArray(c.Salons.Select(s => (JsonNode)new JsonObject
                {
                    ["SalonID"] = (string)s["SalonID"], ["Name"] = (string)s["Name"], ["ImageLink"] = (string)s["ImageLink"],
                    ["GeocodeLatitude"] = (double)s["GeocodeLatitude"], ["GeocodeLongitude"] = (double)s["GeocodeLongitude"],
                }).ToArray())
            }),
            ["GetSalonTeamForSalonID"] = c => Ok(new JsonObject
            {
                ["Salons"] = new JsonArray(c.Salons.Where(s => string.IsNullOrEmpty(c["salonid"]) || (string)s["SalonID"] == c["salonid"])
                    .Select(s => Without(s, "Services", "Courses", "Sundries", "Questions", "KlarnaCourse")).ToArray())
            }),
            ["GetServices"] = c => c.Salon == null ? Fail("Unknown salon") : Ok(new JsonObject
            {
                ["SalonID"] = c["salonid"], ["Services"] = c.Salon["Services"].DeepClone(), ["Questions"] = c.Salon["Questions"]?.DeepClone() ?? new JsonArray()
            }),
            ["GetCourses"] = c => c.Salon == null ? Fail("Unknown salon") : Ok(new JsonObject
            {
                ["KlarnaCourse"] = (bool?)c.Salon["KlarnaCourse"] ?? false, ["Spid"] = (string)c.Salon["spid"], ["Courses"] = c.Salon["Courses"]?.DeepClone() ?? new JsonArray()
            }),
            ["GetSundriesforSalon"] = c => c.Salon == null ? Fail("Unknown salon") : Ok(new JsonObject { ["Sundries"] = c.Salon["Sundries"]?.DeepClone() ?? new JsonArray() }),
            ["GetSundriesCategories"] = c => Ok(new JsonObject { ["SundriesCategories"] = c.Tenant["sundriesCategories"]?.DeepClone() ?? new JsonArray() }),
            ["GetMyDenominations"] = c => Ok(c.Tenant["giftCards"].DeepClone()),
        };

        static JsonObject Ok(JsonNode data, string message = "success") =>
            new() { ["Status"] = "success", ["Message"] = message, ["Type"] = 0, ["Data"] = data };

        /// <summary>A refused request as the platform answers it: no data, the reason in Message.</summary>
        static JsonObject Fail(string message) =>
            new() { ["Status"] = "failed", ["Message"] = message, ["Type"] = 1, ["Data"] = null };

        static JsonNode Without(JsonNode node, params string[] keys)
        {
            var copy = node.DeepClone().AsObject();
            foreach (var key in keys) copy.Remove(key);
            return copy;
        }
    }

    /// <summary>The hub's state: the data file's tenants, changed in memory as the app works.</summary>
    public class HubData
    {
        public HubData(JsonObject root)
        {
            Root = root;
            Tenants = root["tenants"].AsArray().Select(t => t.AsObject()).ToList();
            // a tenant "like" another takes a copy of its data, with its own fields over it
            for (var i = 0; i < Tenants.Count; i++)
                if ((string)Tenants[i]["like"] is { } like)
                {
                    var copy = Tenants.First(t => (string)t["accountCode"] == like).DeepClone().AsObject();
                    Merge(copy, Tenants[i]);
                    Tenants[i] = copy;
                }
        }

        /// <summary>Puts <paramref name="from"/>'s fields into <paramref name="into"/>: objects field by field; an array of objects item by
        /// item, into the item whose first field (its ID) has the same value, or else added; any other value replaces.</summary>
        static void Merge(JsonObject into, JsonObject from)
        {
            foreach (var (key, value) in from)
                if (value is JsonObject fields && into[key] is JsonObject target)
                    Merge(target, fields);
                else if (value is JsonArray items && into[key] is JsonArray list && items.Count > 0 && items.All(x => x is JsonObject))
                    foreach (var item in items.Select(x => x.AsObject()))
                    {
                        var id = item.First();
                        if (list.OfType<JsonObject>().FirstOrDefault(x => x.Count > 0 && x.First().Key == id.Key && JsonNode.DeepEquals(x.First().Value, id.Value)) is { } match)
                            Merge(match, item);
                        else
                            list.Add(item.DeepClone());
                    }
                else
                    into[key] = value?.DeepClone();
        }

        public JsonObject Root { get; }
        public List<JsonObject> Tenants { get; }
        /// <summary>Uploaded client photos by file name, served under /hubapp/ClientImages/.</summary>
        public Dictionary<string, byte[]> Images { get; } = new();
    }

    /// <summary>One request: its form fields and the tenant its token picks.</summary>
    public class HubCall
    {
        readonly IFormCollection form;

        public HubCall(HubData data, IFormCollection form)
        {
            this.form = form;
            Data = data;
            Tenant = data.Tenants.FirstOrDefault(t => (string)t["token"] == this["tokenid"] && !string.IsNullOrEmpty(this["tokenid"]));
        }

        public HubData Data { get; }
        public JsonObject Tenant { get; }
        public string this[string field] => form != null && form.TryGetValue(field, out var v) ? v.ToString() : null;
        public IEnumerable<JsonObject> Salons => Tenant["salons"].AsArray().Select(s => s.AsObject());
        public JsonObject Salon => Salons.FirstOrDefault(s => (string)s["SalonID"] == this["salonid"]);
    }
}
