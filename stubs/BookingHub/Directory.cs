// Replacement of the salon platform's server: the salon directory that the multi-salon directory build (App.IsJALMETRAApp)
// searches through BSGAPIService, before any salon (and so any tenant token) is chosen. It answers to the directory's own
// token and lists the tenants' salons named in hub.json's "directory".
using System.Globalization;
using System.Text.Json.Nodes;

namespace BookingHub
{
    public static partial class HubServer
    {
        static readonly Dictionary<string, Func<HubCall, JsonObject>> DirectoryEndpoints = new(StringComparer.OrdinalIgnoreCase)
        {
            // nearby: sorted by distance from the given location; a search text keeps the salons whose name, town or postcode holds it
            ["GetSalonsNearby"] = c =>
            {
                var here = double.TryParse(c["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    & double.TryParse(c["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon);
                var text = (c["searchtext"] ?? "").Trim();
                var salons = DirectorySalons(c.Data)
                    .Where(d => text.Length == 0 || new[] { "Name", "Address2", "Address3", "Address4", "PostCode" }
                        .Any(k => ((string)d.Salon[k] ?? "").Replace(" ", "").Contains(text.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)))
                    .Select(d => new JsonObject
                    {
                        ["SalonID"] = (string)d.Salon["SalonID"], ["Name"] = (string)d.Salon["Name"], ["Address1"] = (string)d.Salon["Address1"],
                        ["Address2"] = (string)d.Salon["Address2"], ["Address3"] = (string)d.Salon["Address3"], ["Address4"] = (string)d.Salon["Address4"],
                        ["PostCode"] = (string)d.Salon["PostCode"], ["ImageLink"] = (string)d.Salon["ImageLink"],
                        ["GeocodeLatitude"] = ((double)d.Salon["GeocodeLatitude"]).ToString(CultureInfo.InvariantCulture),
                        ["GeocodeLongitude"] = ((double)d.Salon["GeocodeLongitude"]).ToString(CultureInfo.InvariantCulture),
                        ["DistanceM"] = here ? Math.Round(DistanceMiles(lat, lon, (double)d.Salon["GeocodeLatitude"], (double)d.Salon["GeocodeLongitude"]), 2) : 0,
                        ["LastUpdatedDate"] = (string)d.Tenant["refreshedOn"], ["AccountCode"] = (string)d.Tenant["accountCode"],
                    })
                    .OrderBy(s => (double)s["DistanceM"]);
                return Ok(new JsonObject { ["Salons"] = new JsonArray(salons.ToArray()) });
            },
            ["GetSalonTokenID"] = c => DirectorySalons(c.Data).FirstOrDefault(d => (string)d.Salon["SalonID"] == c["salonid"]) is ({ } tenant, _)
                ? Ok(new JsonObject { ["TokenID"] = (string)tenant["token"], ["BA_AppName"] = (string)tenant["settings"]["BA_AppName"] })
                : Fail("Unknown salon"),
        };

        static IEnumerable<(JsonObject Tenant, JsonObject Salon)> DirectorySalons(HubData data) =>
            from entry in data.Root["directory"]["salons"].AsArray()
            from tenant in data.Tenants.Where(t => (string)t["accountCode"] == (string)entry["AccountCode"])
            from salon in Objects(tenant, "salons").Where(s => (string)s["SalonID"] == (string)entry["SalonID"])
            select (tenant, salon);

        /// <summary>Great-circle distance in miles, as the app labels DistanceM.</summary>
        static double DistanceMiles(double lat1, double lon1, double lat2, double lon2)
        {
            double Rad(double deg) => deg * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 2 * 3958.8 * Math.Asin(Math.Sqrt(a));
        }
    }
}
