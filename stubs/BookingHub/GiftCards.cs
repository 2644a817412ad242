// Replacement of the salon platform's server: what a paid gift card or course gives the client. The checkout's payment
// calls these once the payment succeeds; GetMyGiftCards then lists the new card.
using System.Globalization;
using System.Text.Json.Nodes;

namespace BookingHub
{
    public static partial class HubServer
    {
        /// <summary>Issues a card of the tenant's denomination <paramref name="denominationID"/> to the client: worth its face value,
        /// valid from today for its ExpiryDays. Returns the card as the client keeps it, or null for an unknown client or denomination.</summary>
        static JsonObject IssueGiftCard(HubCall c, string clientID, string denominationID, string notes = "")
        {
            var client = Client(c, clientID);
            var denomination = Objects(c.Tenant["giftCards"], "Denomination").FirstOrDefault(d => (string)d["GCDenominationId"] == denominationID);
            if (client == null || denomination == null)
                return null;
            var card = new JsonObject
            {
                ["Reference"] = "GC-" + Random.Shared.Next(100000, 1000000), ["Value"] = (double)denomination["FaceValue"], ["Balance"] = (double)denomination["FaceValue"],
                ["ValidFrom"] = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["Expiry"] = DateTime.Today.AddDays((int?)denomination["ExpiryDays"] ?? 365).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ["Notes"] = notes ?? "",
            };
            ArrayOf(client, "GiftCards").Add(card);
            return card;
        }

        /// <summary>Gives the client the course <paramref name="courseID"/> of one of the tenant's salons, with all its sessions left
        /// (kept in the tenant's "clientCourses"). Returns the purchase, or null for an unknown client or course.</summary>
        static JsonObject IssueCourse(HubCall c, string clientID, string courseID)
        {
            var course = c.Salons.SelectMany(s => Objects(s, "Courses")).FirstOrDefault(x => (string)x["CourseID"] == courseID);
            if (Client(c, clientID) == null || course == null)
                return null;
            var purchase = new JsonObject
            {
                ["ClientID"] = clientID, ["CourseID"] = courseID, ["Description"] = (string)course["Description"],
                ["Quantity"] = (int)course["CourseQuantity"], ["Remaining"] = (int)course["CourseQuantity"],
                ["PurchasedOn"] = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            };
            ArrayOf(c.Tenant, "clientCourses").Add(purchase);
            return purchase;
        }
    }
}
