// Replacement of the salon platform's server: the booking API that RensanorAPIService posts (free time slots, deposits,
// bookings, refreshment orders). Free slots come from the salon's opening hours, closed days, slot size, the services'
// durations and the team's bookings. Times travel as unix seconds of the salon's wall clock, which the app reads as UTC.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace BookingHub
{
    public static partial class HubServer
    {
        /// <summary>One service of a booking option: who does it, from when to when.</summary>
        record Line(JsonObject Service, JsonObject TeamMember, DateTime Start, DateTime End);

        const string NoSlots = "No appointments can be found";

        /// <summary>Days that a search for the next availability looks through.</summary>
        const int NextAvailabilityDays = 60;

        static readonly Dictionary<string, Func<HubCall, JsonObject>> BookingEndpoints = new(StringComparer.OrdinalIgnoreCase)
        {
            ["FindAppointments"] = FindAppointments,
            ["GetMyBookings"] = c => Client(c, c["clientid"]) == null ? Fail("Unknown client") : Ok(new JsonObject
            {
                ["Bookings"] = new JsonArray(Objects(c.Tenant, "bookings").Where(b => (string)b["ClientID"] == c["clientid"]).Select(b => (JsonNode)MyBooking(c, b)).ToArray()),
                ["Sundries"] = new JsonArray(Objects(c.Tenant, "sundriesOrders").Where(o => (string)o["ClientID"] == c["clientid"]).SelectMany(o => OrderLines(c, o)).ToArray()),
            }),
            ["GetServicesForTeamMember"] = c => c.Salon == null || TeamMember(c.Salon, c["teammemberid"]) == null ? Fail("Unknown team member") : Ok(new JsonObject
            {
                ["SalonID"] = c["salonid"],
                ["Services"] = new JsonArray(Objects(c.Salon, "Services").Where(s => Does(s, c["teammemberid"])).Select(s => s.DeepClone()).ToArray()),
            }),
            ["GetDepositAmountExpress"] = c =>
            {
                var request = JsonNode.Parse(c["data"]);
                var salon = SalonByID(c, (string)request["SalonID"]);
                var services = request["Items"]?["services"]?.AsArray().Select(i => salon == null ? null : Service(salon, (string)i["ServiceId"])).ToList();
                if (services == null || services.Count == 0 || services.Contains(null))
                    return Fail("Unknown salon or service");
                var full = services.Sum(Price);
                return Ok(new JsonObject
                {
                    ["AutoDiscount"] = 0, ["DepositAmount"] = Math.Round(full * ((double?)c.Tenant["depositPercent"] ?? 0) / 100, 2), ["FullAmount"] = full,
                    ["Discountdescription"] = "", ["IsSetupFlow"] = (bool?)c.Tenant["setupFlow"] ?? false, ["ShowKlarnaButton"] = (bool?)salon["KlarnaPayments"] ?? false,
                });
            },
            ["MakeBooking"] = MakeBooking,
            ["MakeSundriesOrder"] = c => OrderSundries(c, null),
            ["AddSundriesToOrder"] = c => OrderSundries(c, c["orderid"]),
        };

        /// <summary>The booking options of the first day (or, for the next availability, the first day with one) from FirstDate.</summary>
        static JsonObject FindAppointments(HubCall c)
        {
            var request = JsonNode.Parse(c["data"]);
            var salon = SalonByID(c, (string)request["SalonID"]);
            var items = request["Items"]?.AsArray().Select(i => ((string)i["ServiceID"], (string)i["TeammemberID"])).ToList();
            if (salon == null || items == null || items.Count == 0 || items.Any(i => Service(salon, i.Item1) == null))
                return Fail("Unknown salon or service");
            if (!DateTime.TryParseExact((string)request["FirstDate"], "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var first))
                return Fail("Invalid date");

            for (var day = first; day <= first.AddDays(c["nextavailability"] == "true" ? NextAvailabilityDays : 0); day = day.AddDays(1))
            {
                var hours = Hours(salon, day);
                var slots = new JsonArray();
                for (var at = hours?.Open ?? day; at < hours?.Close; at = at.AddMinutes((int)salon["SlotSize"]))
                    foreach (var option in Options(c, salon, items, at))
                        slots.Add(new JsonArray(option.Select(l => (JsonNode)new JsonObject
                        {
                            ["BookingOptionId"] = $"{string.Join("|", option.Select(o => o.TeamMember["TeamMemberID"]))}|{option[0].Start:yyyyMMddHHmm}",
                            ["StartDate"] = Unix(l.Start), ["FinishDate"] = Unix(l.End), ["Price"] = Price(l.Service),
                            ["ServiceID"] = (string)l.Service["ServiceId"], ["ServiceDescription"] = (string)l.Service["Service"],
                            ["TeamMemberID"] = (string)l.TeamMember["TeamMemberID"], ["TeamMemberNickname"] = NickName(l.TeamMember),
                            ["TeamMemberImage"] = (string)l.TeamMember["Imageurl"], ["RoomID"] = "",
                        }).ToArray()));
                if (slots.Count > 0)
                    return Ok(new JsonObject { ["Slots"] = slots });
            }
            return Fail(NoSlots);
        }

        /// <summary>The options starting at <paramref name="start"/>: the services one after another, each with its team member free
        /// for it. "Any team member" (TeamMemberID "0") gives one option per team member free for all such services.</summary>
        static List<List<Line>> Options(HubCall c, JsonObject salon, List<(string ServiceID, string TeamMemberID)> items, DateTime start, string ignoreBookingID = null)
        {
            var options = new List<List<Line>>();
            var anyOf = items.Any(i => IsAny(i.TeamMemberID)) ? Objects(salon, "Team").ToList() : new List<JsonObject> { null };
            foreach (var any in anyOf)
            {
                var option = new List<Line>();
                foreach (var (serviceID, teamMemberID) in items)
                {
                    var service = Service(salon, serviceID);
                    var tm = IsAny(teamMemberID) ? any : TeamMember(salon, teamMemberID);
                    var at = option.Count > 0 ? option[^1].End : start;
                    var end = at.AddMinutes((int)service["DurationMinutes"]);
                    if (tm == null || !Does(service, (string)tm["TeamMemberID"]) || !Free(c, salon, (string)tm["TeamMemberID"], at, end, ignoreBookingID))
                    {
                        option = null;
                        break;
                    }
                    option.Add(new Line(service, tm, at, end));
                }
                if (option != null)
                    options.Add(option);
            }
            return options;
        }

        /// <summary>Whether the team member can take a client from start to end: the salon open, the time to come, no booking of theirs in the way.</summary>
        static bool Free(HubCall c, JsonObject salon, string teamMemberID, DateTime start, DateTime end, string ignoreBookingID)
        {
            var hours = Hours(salon, start.Date);
            return hours != null && start >= hours.Value.Open && end <= hours.Value.Close && start > DateTime.Now
                && !Objects(c.Tenant, "bookings").Where(b => (string)b["SalonID"] == (string)salon["SalonID"] && (string)b["BookingID"] != ignoreBookingID)
                    .SelectMany(b => Objects(b, "Lines"))
                    .Any(l => (string)l["TeamMemberID"] == teamMemberID && Time(l["Start"]) < end && Time(l["End"]) > start);
        }

        /// <summary>The salon's opening hours on a day (from its WeekOptions, "09:00 - 17:30"), or null when it is closed.</summary>
        static (DateTime Open, DateTime Close)? Hours(JsonObject salon, DateTime day)
        {
            if (salon["closeddays"].AsArray().Any(d => (string)d == day.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)))
                return null;
            var week = Objects(salon, "WeekOptions").FirstOrDefault(w => (string)w["Day"] == day.DayOfWeek.ToString());
            var hours = ((string)week?["TimeSlot"] ?? "Closed").Split('-', StringSplitOptions.TrimEntries);
            return hours.Length == 2 ? (day.Date + TimeSpan.Parse(hours[0]), day.Date + TimeSpan.Parse(hours[1])) : null;
        }

        /// <summary>Books the chosen options after checking each is still free; a rescheduled booking gives way to the new one.
        /// The booking has no OrderID yet: the visit's order opens when the client checks in.</summary>
        static JsonObject MakeBooking(HubCall c)
        {
            var request = JsonNode.Parse(c["data"]);
            var salon = SalonByID(c, (string)request["SalonID"]);
            var client = Client(c, (string)request["ClientID"]);
            var chosen = request["Request"]?["SelectedOptions"]?["Options"]?.AsArray();
            if (salon == null || client == null || chosen == null || chosen.Count == 0)
                return Fail("Unknown salon, client or service");
            var rescheduled = Objects(c.Tenant, "bookings").FirstOrDefault(b => (string)b["BookingID"] == (string)request["RescheduleID"] && (string)b["ClientID"] == (string)client["Cid"]);

            var lines = new List<Line>();
            foreach (var item in chosen)
            {
                var formats = new[] { "dd/MM/yyyy HH:mm", "dd/MM/yyyy H:mm" };
                if (Service(salon, (string)item["ServiceID"]) == null
                    || !DateTime.TryParseExact((string)item["StartDateTime"], formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var start))
                    return Fail("Unknown service or time");
                var line = Options(c, salon, new() { ((string)item["ServiceID"], (string)item["TeamMemberID"]) }, start, (string)rescheduled?["BookingID"])
                    .Select(o => o[0]).FirstOrDefault(o => lines.All(l => l.TeamMember != o.TeamMember || l.End <= o.Start || l.Start >= o.End));
                if (line == null)
                    return Fail("Sorry, that time is no longer available. Please choose another time.");
                lines.Add(line);
            }

            var bookingID = Guid.NewGuid().ToString();
            ArrayOf(c.Tenant, "bookings").Add(new JsonObject
            {
                ["BookingID"] = bookingID, ["SalonID"] = (string)salon["SalonID"], ["ClientID"] = (string)client["Cid"], ["Memo"] = c["memo"],
                ["Lines"] = new JsonArray(lines.Select((l, i) => (JsonNode)new JsonObject
                {
                    ["BookingLineId"] = $"{bookingID}-{i + 1}", ["ServiceID"] = (string)l.Service["ServiceId"], ["TeamMemberID"] = (string)l.TeamMember["TeamMemberID"],
                    ["Start"] = l.Start.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), ["End"] = l.End.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                }).ToArray()),
            });
            if (rescheduled != null)
                ArrayOf(c.Tenant, "bookings").Remove(rescheduled);
            return Ok(new JsonObject { ["Result"] = bookingID }, "Thank you for your booking");
        }

        /// <summary>A refreshment order: added to the given order, or else to the order of the client's visit today at the salon,
        /// or else to a new order. Answers the order ID.</summary>
        static JsonObject OrderSundries(HubCall c, string orderID)
        {
            var items = (c["items"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (c.Salon == null || Client(c, c["clientid"]) == null || items.Length == 0 || items.Any(id => !Objects(c.Salon, "Sundries").Any(s => (string)s["SundriesID"] == id)))
                return Fail("Unknown salon, client or refreshment");
            var visits = Objects(c.Tenant, "bookings").Where(b => (string)b["ClientID"] == c["clientid"] && (string)b["SalonID"] == c["salonid"]);
            if (orderID != null && !visits.Concat(Objects(c.Tenant, "sundriesOrders")).Any(o => (string)o["OrderID"] == orderID && (string)o["ClientID"] == c["clientid"]))
                return Fail("Unknown order");
            orderID ??= (string)visits.FirstOrDefault(b => Time(b["Lines"][0]["Start"]).Date == DateTime.Today)?["OrderID"] ?? Guid.NewGuid().ToString();
            ArrayOf(c.Tenant, "sundriesOrders").Add(new JsonObject
            {
                ["SundriesOrderID"] = Guid.NewGuid().ToString(), ["OrderID"] = orderID, ["SalonID"] = c["salonid"], ["ClientID"] = c["clientid"],
                ["Items"] = new JsonArray(items.Select(i => (JsonNode)i).ToArray()),
            });
            return Ok(new JsonObject { ["Message"] = orderID }, "Thank you for your order");
        }

        /// <summary>A booking as GetMyBookings answers it; the amount to pay is its services' and refreshments' prices.</summary>
        static JsonObject MyBooking(HubCall c, JsonObject booking)
        {
            var salon = SalonByID(c, (string)booking["SalonID"]);
            var lines = Objects(booking, "Lines").Select(l => new Line(Service(salon, (string)l["ServiceID"]), TeamMember(salon, (string)l["TeamMemberID"]), Time(l["Start"]), Time(l["End"]))).ToList();
            var sundries = Objects(c.Tenant, "sundriesOrders").Where(o => (string)o["OrderID"] == (string)booking["OrderID"]).SelectMany(o => ArrayOf(o, "Items"))
                .Sum(i => (double)Objects(salon, "Sundries").First(s => (string)s["SundriesID"] == (string)i)["RRP"]);
            return new JsonObject
            {
                ["OrderID"] = (string)booking["OrderID"], ["AmountToPay "] = lines.Sum(l => Price(l.Service)) + sundries, ["BookingID"] = (string)booking["BookingID"],
                ["BookingDate"] = lines[0].Start.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), ["BookingDateTimeStamp"] = Unix(lines[0].Start),
                ["Salon"] = (string)salon["Name"], ["TaskToBePerform"] = "", ["BookingListHeight"] = 0,
                ["BookingDateToCompare"] = lines[0].Start.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
                ["BookingLines"] = new JsonArray(lines.Select((l, i) => (JsonNode)new JsonObject
                {
                    ["BookingLineId"] = (string)booking["Lines"][i]["BookingLineId"], ["StartTimeStamp"] = Unix(l.Start), ["EndTimeStamp"] = Unix(l.End),
                    ["StartTime"] = l.Start.ToString("HH:mm"), ["EndTime"] = l.End.ToString("HH:mm"), ["Description"] = (string)l.Service["Service"],
                    ["TeamMember"] = NickName(l.TeamMember), ["TMImageURL"] = (string)l.TeamMember["Imageurl"], ["TaskToBePerform"] = "",
                }).ToArray()),
            };
        }

        /// <summary>A refreshment order as GetMyBookings lists it: one line a refreshment, with its quantity.</summary>
        static IEnumerable<JsonNode> OrderLines(HubCall c, JsonObject order) =>
            ArrayOf(order, "Items").GroupBy(i => (string)i).Select(g => (JsonNode)new JsonObject
            {
                ["SundriesID"] = g.Key, ["Title"] = (string)Objects(SalonByID(c, (string)order["SalonID"]), "Sundries").First(s => (string)s["SundriesID"] == g.Key)["Title"],
                ["Quantity"] = g.Count(), ["OrderID"] = (string)order["OrderID"], ["Status"] = 0, ["StatusD"] = "Ordered", ["SundriesOrderID"] = (string)order["SundriesOrderID"],
            });

        static JsonObject SalonByID(HubCall c, string id) => c.Salons.FirstOrDefault(s => (string)s["SalonID"] == id);

        static JsonObject Service(JsonObject salon, string id) => Objects(salon, "Services").FirstOrDefault(s => (string)s["ServiceId"] == id);

        static JsonObject TeamMember(JsonObject salon, string id) => Objects(salon, "Team").FirstOrDefault(t => (string)t["TeamMemberID"] == id);

        static bool IsAny(string teamMemberID) => string.IsNullOrEmpty(teamMemberID) || teamMemberID == "0";

        /// <summary>Whether the team member does the service: its TeamMemberIDs (hub only) name them, or it has none.</summary>
        static bool Does(JsonObject service, string teamMemberID) => service["TeamMemberIDs"] is not JsonArray ids || ids.Any(id => (string)id == teamMemberID);

        static string NickName(JsonObject tm) => string.IsNullOrEmpty((string)tm["_NickName"]) ? (string)tm["FirstName"] : (string)tm["_NickName"];

        /// <summary>A service's price from its DefaultPrice ("£45.00").</summary>
        static double Price(JsonObject service) =>
            double.TryParse(Regex.Replace((string)service["DefaultPrice"] ?? "", "[^0-9.]", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out var price) ? price : 0;

        static DateTime Time(JsonNode value) => DateTime.ParseExact((string)value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

        static int Unix(DateTime wallClock) => (int)(wallClock - DateTime.UnixEpoch).TotalSeconds;
    }
}
