// Replacement of the salon platform's server: the booking calls of the services page (who does a service, at what price and
// for how long).
using System.Globalization;
using System.Text.Json.Nodes;

namespace BookingHub
{
    public static partial class HubServer
    {
        static readonly Dictionary<string, Func<HubCall, JsonObject>> Booking2Endpoints = new(StringComparer.OrdinalIgnoreCase)
        {
            // the salon's team members who do the service, in booking order, with the service's price and duration
            ["GetTMsForService"] = c =>
            {
                var service = c.Salon == null ? null : Service(c.Salon, c["serviceid"]);
                return service == null ? Fail("Unknown salon or service") : Ok(new JsonObject
                {
                    ["TeamMembers"] = new JsonArray(Objects(c.Salon, "Team").Where(tm => Does(service, (string)tm["TeamMemberID"]))
                        .OrderBy(tm => (double?)tm["AppointmentBookOrder"] ?? 0)
                        .Select(tm => (JsonNode)new JsonObject
                        {
                            ["TeamMember"] = NickName(tm), ["ImageLink"] = (string)tm["Imageurl"], ["Order"] = (double?)tm["AppointmentBookOrder"] ?? 0,
                            ["TeamMemberID"] = (string)tm["TeamMemberID"], ["Duration"] = $"{(int)service["DurationMinutes"]} mins",
                            ["Price"] = Price(service).ToString("F", CultureInfo.InvariantCulture),
                            ["Disablenewclientbookingonline"] = (bool?)tm["Disablenewclientbookingonline"] ?? false,
                        }).ToArray()),
                });
            },
        };
    }
}
