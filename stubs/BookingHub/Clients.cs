// Replacement of the salon platform's server: the client account API that ClientDataAPIService posts (log-in, registration,
// details, loyalty stamps, gift cards, postcode look-up, photo upload), over the tenant's clients kept in memory.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace BookingHub
{
    public static partial class HubServer
    {
        static readonly string[] EditableDetails = { "FirstName", "LastName", "Mobile", "Home", "Work", "Email", "Gender", "BDay", "BMonth", "BYear",
            "Address1", "Address2", "Town", "County", "Postcode", "Reminderoptout", "SmsOptout", "EmailOptout" };

        static readonly Dictionary<string, Func<HubCall, JsonObject>> ClientEndpoints = new(StringComparer.OrdinalIgnoreCase)
        {
            ["LogmeIn"] = c =>
            {
                var login = JsonNode.Parse(c["data"])?["Register"];
                var client = ClientByEmail(c, (string)login?["Email"]);
                return client != null && (string)client["Password"] == (string)login["Password"]
                    ? Ok(LogInData(client)) : Fail("The email address or password you entered is incorrect");
            },
            ["Register"] = c =>
            {
                var form = JsonNode.Parse(c["data"])?["Register"];
                if (string.IsNullOrEmpty((string)form?["Email"]) || string.IsNullOrEmpty((string)form["Password"]))
                    return Fail("Please enter your email address and a password");
                if (ClientByEmail(c, (string)form["Email"]) != null)
                    return Fail("This email address is already registered");
                var client = new JsonObject { ["Cid"] = Guid.NewGuid().ToString(), ["Isnew"] = true };
                foreach (var key in new[] { "Email", "Password", "FirstName", "LastName", "Mobile", "SmsOptout", "EmailOptout" })
                    client[key] = form[key]?.DeepClone();
                ArrayOf(c.Tenant, "clients").Add(client);
                return Ok(LogInData(client), "Thank you for registering");
            },
            ["GetMyDetails"] = c => Client(c, c["clientid"]) is { } client
                ? Ok(new JsonObject { ["Clients"] = new JsonArray(Details(c, client)) }) : Fail("Unknown client"),
            ["forgetme"] = c => Client(c, c["clientid"]) is { } client && ArrayOf(c.Tenant, "clients").Remove(client)
                ? Ok(null, "Your details have been removed") : Fail("Unknown client"),
            ["SaveMyDetails"] = c =>
            {
                var client = Client(c, c["clientid"]);
                var update = JsonNode.Parse(c["Data"] ?? "null")?["Register"];
                if (client == null || update == null)
                    return Fail("Unknown client");
                if (ClientByEmail(c, (string)update["Email"]) is { } other && other != client)
                    return Fail("This email address is already registered");
                foreach (var key in EditableDetails.Where(k => update[k] != null))
                    client[key] = update[key].DeepClone();
                return Ok(new JsonObject { ["Message"] = "Your details have been saved" }, "Your details have been saved");
            },
            ["GetMyLCards"] = c => Client(c, c["clientid"]) is not { } client ? Fail("Unknown client") : Ok(new JsonObject
            {
                ["LoyaltyCards"] = new JsonArray(Objects(c.Tenant, "loyaltyCards")
                    .Where(l => (string)l["SalonID"] == "ALL" || (string)l["SalonID"] == c["salonid"])
                    .Select(l =>
                    {
                        var card = Without(l, "QRCode").AsObject();
                        card["LoyaltyClientID"] = (string)client["Cid"];
                        card["ClientStampsCollected"] = (int?)client["Stamps"]?[(string)l["LoyaltyCardID"]] ?? 0;
                        return (JsonNode)card;
                    }).ToArray())
            }),
            ["SendQRCode"] = c =>
            {
                var client = Client(c, c["clientid"]);
                var card = Objects(c.Tenant, "loyaltyCards").FirstOrDefault(l => !string.IsNullOrEmpty(c["qrcode"]) && (string)l["QRCode"] == c["qrcode"]);
                if (client == null || card == null)
                    return Fail(client == null ? "Unknown client" : "This QR code is not valid");
                var stamps = client["Stamps"] as JsonObject ?? (JsonObject)(client["Stamps"] = new JsonObject());
                var id = (string)card["LoyaltyCardID"];
                var collected = (int?)stamps[id] ?? 0;
                if (collected >= (int)card["TotalStampCount"])
                    return Fail("Your loyalty card is already complete");
                stamps[id] = collected + 1;
                return Ok(null, "Your stamp has been added");
            },
            ["GetMyGiftCards"] = c => Client(c, c["clientid"]) is not { } client ? Fail("Unknown client") : Ok(new JsonObject
            {
                ["GiftCards"] = new JsonArray(Objects(client, "GiftCards").Select(g => (JsonNode)new JsonObject
                {
                    ["Reference"] = (string)g["Reference"], ["Value"] = (double)g["Value"], ["Balance"] = (double)g["Balance"],
                    ["ValidFromDate"] = Unix(DateTime.Parse((string)g["ValidFrom"], CultureInfo.InvariantCulture)),
                    ["ExpiryDate"] = Unix(DateTime.Parse((string)g["Expiry"], CultureInfo.InvariantCulture)), ["Notes"] = (string)g["Notes"],
                }).ToArray())
            }),
            ["ForgotPassword"] = c => ClientByEmail(c, c["emailaddress"]) != null
                ? Ok(new JsonObject { ["Message"] = $"We have sent an email to {c["emailaddress"]} with a link to reset your password." })
                : Fail("We could not find an account for this email address"),
            ["GetProductsLink"] = c =>
            {
                var shop = (string)c.Tenant["settings"]["ShopLink"];
                return Client(c, c["clientid"]) == null || string.IsNullOrEmpty(shop) ? Fail("There is no online shop for this salon")
                    : Ok(new JsonObject { ["ShopUrl"] = shop + (shop.Contains('?') ? "&" : "?") + "clientid=" + c["clientid"] });
            },
        };

        /// <summary>The routes outside the enveloped BookingApp answers: the postcode look-up (a bare answer) and the client photos.</summary>
        static void MapClientRoutes(WebApplication app, HubData data)
        {
            app.MapPost("/BookingApp/GetAddressesForPostcode", async (HttpRequest request) =>
            {
                var call = new HubCall(data, await request.ReadFormAsync());
                var postcode = (call["postcode"] ?? "").Replace(" ", "").ToUpperInvariant();
                var found = data.Root["postcodes"]?.AsArray().FirstOrDefault(p => ((string)p["PostCode"]).Replace(" ", "").ToUpperInvariant() == postcode);
                var text = call.Tenant == null || found == null
                    // the platform's refusal of this call starts with "{  \"Status\":", which the app looks for
                    ? "{  \"Status\": \"failed\", \"Message\": " + JsonValue.Create(call.Tenant == null ? "Invalid token" : "No address found for this postcode").ToJsonString() + ", \"Type\": 1 }"
                    : found.ToJsonString();
                return Results.Text(text, "application/json");
            });

            app.MapPost("/hubapp/UploadHUBImage", async (HttpRequest request) =>
            {
                var tenant = data.Tenants.FirstOrDefault(t => (string)t["token"] == request.Query["APITokenID"]);
                var clientID = QueryHelpers.ParseQuery(new Uri("http://x" + request.Query["URL"]).Query).GetValueOrDefault("ClientID").ToString();
                var section = await new MultipartReader(HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(request.ContentType).Boundary).Value, request.Body).ReadNextSectionAsync();
                var bytes = new MemoryStream();
                if (section != null)
                    await section.Body.CopyToAsync(bytes);
                lock (data)
                {
                    var client = tenant == null ? null : Objects(tenant, "clients").FirstOrDefault(x => (string)x["Cid"] == clientID);
                    if (client == null || bytes.Length == 0)
                        return Results.Json(Fail(client == null ? "Unknown client" : "No image"));
                    var name = Guid.NewGuid() + Path.GetExtension(ContentDispositionHeaderValue.Parse(section.ContentDisposition).FileName.Value?.Trim('"'));
                    data.Images[name] = bytes.ToArray();
                    client["Clientimage"] = $"{request.Scheme}://{request.Host}/hubapp/ClientImages/{name}";
                    return Results.Json(Ok(new JsonObject { ["ImageLink"] = (string)client["Clientimage"] }));
                }
            });

            app.MapGet("/hubapp/ClientImages/{name}", (string name) =>
            {
                lock (data)
                    return data.Images.TryGetValue(name, out var bytes)
                        ? Results.Bytes(bytes, new FileExtensionContentTypeProvider().TryGetContentType(name, out var type) ? type : "application/octet-stream")
                        : Results.NotFound();
            });
        }

        static JsonObject Client(HubCall c, string id) => Objects(c.Tenant, "clients").FirstOrDefault(x => !string.IsNullOrEmpty(id) && (string)x["Cid"] == id);

        static JsonObject ClientByEmail(HubCall c, string email) =>
            Objects(c.Tenant, "clients").FirstOrDefault(x => !string.IsNullOrEmpty(email) && string.Equals((string)x["Email"], email.Trim(), StringComparison.OrdinalIgnoreCase));

        static JsonObject LogInData(JsonObject client) => new()
        {
            ["Message"] = "success", ["userid"] = (string)client["Cid"], ["EmailAddress"] = (string)client["Email"], ["MobilePhoneNumber"] = (string)client["Mobile"],
            ["Missingdetails"] = new[] { "FirstName", "LastName", "Mobile" }.Any(k => string.IsNullOrEmpty((string)client[k])),
        };

        /// <summary>A client as GetMyDetails answers it: the stored details, without what only the hub keeps, with their bookings counted.</summary>
        static JsonObject Details(HubCall c, JsonObject client)
        {
            var details = Without(client, "Password", "Stamps", "GiftCards").AsObject();
            var starts = Objects(c.Tenant, "bookings").Where(b => (string)b["ClientID"] == (string)client["Cid"]).Select(b => Time(b["Lines"][0]["Start"])).ToList();
            details["FutureBookings"] = starts.Count(s => s > DateTime.Now);
            details["HasBookings"] = starts.Count > 0;
            return details;
        }

        /// <summary><paramref name="node"/>'s array <paramref name="key"/>, added empty when the data file has none.</summary>
        static JsonArray ArrayOf(JsonNode node, string key) => node[key] as JsonArray ?? (JsonArray)(node[key] = new JsonArray());

        static IEnumerable<JsonObject> Objects(JsonNode node, string key) => ArrayOf(node, key).Select(x => x.AsObject());
    }
}
