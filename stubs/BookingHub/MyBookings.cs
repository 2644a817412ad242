// Replacement of the salon platform's server: the calls of the app's "my bookings" page that RensanorAPIService posts
// (cancel a booking, the services of a booking to book again or move, check in on arrival) and the client's feedback,
// over the tenant's bookings (see Bookings.cs) and a feedback list kept in memory.
using System.Globalization;
using System.Text.Json.Nodes;

namespace BookingHub
{
    public static partial class HubServer
    {
        /// <summary>How near the salon (in metres) a client must be to check in.</summary>
        const double CheckInDistanceMetres = 500;

        static readonly Dictionary<string, Func<HubCall, JsonObject>> MyBookingsEndpoints = new(StringComparer.OrdinalIgnoreCase)
        {
            // a cancelled booking is removed, which frees its team members' time
            ["CancelBooking"] = c =>
            {
                var booking = ClientBooking(c);
                if (booking == null)
                    return Fail("Unknown booking");
                var start = Time(booking["Lines"][0]["Start"]);
                var notice = (int?)SalonByID(c, (string)booking["SalonID"])?["CancelOnlineBookingsNoticePeriod"] ?? 0;
                if (start < DateTime.Now.AddHours(notice))
                    return Fail($"This booking can only be cancelled online up to {notice} hours before it starts. Please call the salon.");
                ArrayOf(c.Tenant, "bookings").Remove(booking);
                return Ok(new JsonObject { ["Message"] = "Your booking has been cancelled" });
            },
            ["GetRebookData"] = c => ClientBooking(c) is not { } booking ? Fail("Unknown booking") : Ok(new JsonObject
            {
                ["Services"] = new JsonArray(Objects(booking, "Lines").Select(l => (JsonNode)new JsonObject
                {
                    ["ServiceID"] = (string)l["ServiceID"], ["TeamMemberID"] = (string)l["TeamMemberID"], ["SalonID"] = (string)booking["SalonID"],
                }).ToArray()),
                ["AllowSalonChange"] = c.Salons.Count() > 1,
            }),
            // the client's first booking today at the salon not checked in yet; checking in opens the visit's order (its OrderID,
            // which the app reads as "checked in")
            ["CheckIn"] = c =>
            {
                var booking = Objects(c.Tenant, "bookings")
                    .Where(b => (string)b["ClientID"] == c["clientid"] && (string)b["SalonID"] == c["salonid"] && Time(b["Lines"][0]["Start"]).Date == DateTime.Today)
                    .OrderBy(b => Time(b["Lines"][0]["Start"])).FirstOrDefault(b => string.IsNullOrEmpty((string)b["OrderID"]));
                if (booking == null)
                    return Fail("You have no booking to check in for today");
                if (!double.TryParse(c["distance"], NumberStyles.Float, CultureInfo.InvariantCulture, out var distance) || distance > CheckInDistanceMetres)
                    return Fail("We cannot check you in, you are too far away.");
                booking["OrderID"] = Guid.NewGuid().ToString();
                return Ok(new JsonObject { ["Message"] = "You are checked in", ["OrderID"] = (string)booking["OrderID"] });
            },
            ["LeaveFeedback"] = c =>
            {
                if (c.Salon == null || !int.TryParse(c["rating"], out var rating) || rating < 1 || rating > 5)
                    return Fail("Unknown salon or rating");
                ArrayOf(c.Tenant, "feedback").Add(new JsonObject
                {
                    ["SalonID"] = c["salonid"], ["ClientID"] = c["clientid"], ["Rating"] = rating, ["Feedback"] = c["feedback"],
                    ["Date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                });
                return Ok(new JsonObject { ["Message"] = "Thank you for your feedback!" });
            },
        };

        /// <summary>The booking that bookingid names, if it is the client's.</summary>
        static JsonObject ClientBooking(HubCall c) =>
            Objects(c.Tenant, "bookings").FirstOrDefault(b => (string)b["BookingID"] == c["bookingid"] && (string)b["ClientID"] == c["clientid"] && !string.IsNullOrEmpty(c["clientid"]));
    }
}
