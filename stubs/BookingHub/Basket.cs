// Replacement of the salon platform's server: promo codes on the deposit, and payments, in test mode, kept in memory. A new card is handed over for a token
// (CreateCardToken) and may be saved (GetSavedCards); MakePayment and BuyGiftCard charge a card and do what the payment is for:
// a booking, a refreshment order or a booking's bill, a course, a gift card issued to the client. The hosted checkout
// (GET /Checkout/ExternalPayment?te=&data=, the app's ExternalPayment_Request) takes a card or Klarna and ends on
// http://payment/?result=success|failed|cancelled&message=&reference=. Stripe's test cards decide: 4000000000000002 is declined,
// 4000000000009995 has insufficient funds, 4000002500003155 asks for 3-D Secure (GET /Checkout/ThreeDSecure, ending on
// payments-example://stripe-redirect?payment_intent=&redirect_status=succeeded|failed), any other valid number pays.
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace BookingHub
{
    public static partial class HubServer
    {
        const string CardAuthRedirect = "payments-example://stripe-redirect";

        static readonly Dictionary<string, Func<HubCall, JsonObject>> BasketEndpoints = new(StringComparer.OrdinalIgnoreCase)
        {
            // the deposit as BookingEndpoints answers it, less the tenant's promoCodes entry (Code, Percent, Description) that the PromoCode names
            ["GetDepositAmountExpress"] = c =>
            {
                var answer = BookingEndpoints["GetDepositAmountExpress"](c);
                var code = (string)JsonNode.Parse(c["data"])["PromoCode"];
                var promo = Objects(c.Tenant, "promoCodes").FirstOrDefault(p => !string.IsNullOrEmpty(code) && string.Equals((string)p["Code"], code.Trim(), StringComparison.OrdinalIgnoreCase));
                if (promo != null && answer["Data"] is JsonObject deposit)
                {
                    var full = (double)deposit["FullAmount"];
                    var discount = Math.Round(full * (double)promo["Percent"] / 100, 2);
                    deposit["AutoDiscount"] = discount;
                    deposit["FullAmount"] = full - discount;
                    deposit["DepositAmount"] = Math.Round((full - discount) * ((double?)c.Tenant["depositPercent"] ?? 0) / 100, 2);
                    deposit["Discountdescription"] = (string)promo["Description"];
                }
                return answer;
            },
            ["GetSavedCards"] = c => Client(c, c["clientid"]) == null ? Fail("Unknown client") : Ok(new JsonObject
            {
                ["Cards"] = new JsonArray(Objects(c.Tenant, "savedCards").Where(s => (string)s["ClientID"] == c["clientid"])
                    .Select(s => Without(s, "ClientID", "Number")).ToArray())
            }),
            ["CreateCardToken"] = c =>
            {
                var card = Card(c["cardnumber"], c["expiry"], c["cvc"], out var error);
                if (card == null)
                    return Fail(error);
                card["Token"] = "tok_" + Guid.NewGuid().ToString("N");
                ArrayOf(c.Tenant, "cardTokens").Add(card);
                return Ok(new JsonObject { ["Message"] = (string)card["Token"] });
            },
        };

        /// <summary>The payment routes that answer with a page's address or are pages: card payments (a 3-D Secure page on this
        /// host), the hosted checkout and the 3-D Secure page.</summary>
        static void MapBasketRoutes(WebApplication app, HubData data)
        {
            app.MapPost("/BookingApp/MakePayment", async (HttpRequest http) => PayByCard(data, http, await http.ReadFormAsync(), false));
            app.MapPost("/BookingApp/BuyGiftCard", async (HttpRequest http) => PayByCard(data, http, await http.ReadFormAsync(), true));

            app.MapGet("/Checkout/ExternalPayment", (HttpRequest http) =>
            {
                lock (data)
                {
                    var c = Call(data, http.Query["te"]);
                    var request = ParseOrNull(http.Query["data"]);
                    var salon = c.Tenant == null || request == null ? null : SalonByID(c, (string)request["selectedsalonid"]);
                    if (salon == null)
                        return Page("Checkout", "<p>This checkout is not valid.</p>", 400);
                    var order = CheckoutOrder(request);
                    var klarna = (string)request["requestedpaymentmethod"] == "klarna";
                    var amount = $"{WebUtility.HtmlEncode((string)request["currencysign"])}{(double?)request["amount"] ?? 0:F2}";
                    var pay = (bool?)request["allowsetup"] == true ? "Save card" : $"Pay {amount}";
                    var lines = Objects(order, "Options").Select(o => $"{Service(salon, (string)o["ServiceID"])?["Service"]} on {o["StartDateTime"]}")
                        .Concat(Objects(order, "GiftCards").Select(g => (string)Objects(c.Tenant["giftCards"], "Denomination").FirstOrDefault(d => (string)d["GCDenominationId"] == (string)g["GCDenominationId"])?["Name"]))
                        .Concat(Objects(order, "Courses").Select(x => (string)Objects(salon, "Courses").FirstOrDefault(k => (string)k["CourseID"] == (string)x["CourseID"])?["Description"]))
                        .Concat(string.IsNullOrEmpty((string)order["OrderID"]) ? Array.Empty<string>() : new[] { $"Order {order["OrderID"]}" });
                    return Page("Checkout",
                        $"<h1>{WebUtility.HtmlEncode((string)salon["Name"])}</h1>"
                        + string.Concat(lines.Select(l => $"<p>{WebUtility.HtmlEncode(l)}</p>"))
                        + $"<form method=\"post\" action=\"/Checkout/ExternalPayment?te={Uri.EscapeDataString(http.Query["te"])}\">"
                        + $"<input type=\"hidden\" name=\"data\" value=\"{WebUtility.HtmlEncode(http.Query["data"])}\">"
                        + (klarna ? "<p>Pay with Klarna</p>"
                            : "<label>Card number <input name=\"cardnumber\" inputmode=\"numeric\"></label> <label>Expiry (MM/YY) <input name=\"expiry\"></label> <label>CVC <input name=\"cvc\"></label>")
                        + $"<button type=\"submit\">{pay}</button></form><p><a href=\"http://payment/?result=cancelled\">Cancel</a></p>");
                }
            });

            app.MapPost("/Checkout/ExternalPayment", async (HttpRequest http) =>
            {
                var form = await http.ReadFormAsync();
                lock (data)
                {
                    static string End(string result, string message, string reference = "") =>
                        $"http://payment/?result={result}&message={Uri.EscapeDataString(message ?? "")}&reference={Uri.EscapeDataString(reference ?? "")}";
                    var c = Call(data, http.Query["te"]);
                    var request = ParseOrNull(form["data"]);
                    var client = c.Tenant == null || request == null ? null : Client(c, (string)request["client"]?["id"]);
                    if (client == null)
                        return Redirect(http, End("failed", c.Tenant == null || request == null ? "This checkout is not valid." : "Please log in to pay."));
                    var klarna = (string)request["requestedpaymentmethod"] == "klarna";
                    JsonObject card = null;
                    if (!klarna)
                    {
                        card = Card(form["cardnumber"], form["expiry"], form["cvc"], out var error);
                        error ??= Declined((string)card["Number"]);
                        if (error != null)
                            return Redirect(http, End("failed", error));
                    }
                    // a card capture ("allowsetup") saves the card and takes no money
                    var setup = (bool?)request["allowsetup"] == true && !klarna;
                    var payment = Payment(client, setup ? 0 : (double?)request["amount"] ?? 0, klarna ? "klarna" : "card", card, CheckoutOrder(request), setup);
                    var done = Complete(c, payment);
                    return (string)done["Status"] == "success"
                        ? Redirect(http, End("success", "Thank you for your payment", (string)payment["Reference"]))
                        : Redirect(http, End("failed", (string)done["Message"]));
                }
            });

            app.MapGet("/Checkout/ThreeDSecure", (HttpRequest http) =>
            {
                lock (data)
                {
                    var c = Call(data, http.Query["te"]);
                    var payment = c.Tenant == null ? null : Objects(c.Tenant, "pendingPayments").FirstOrDefault(p => (string)p["PaymentID"] == http.Query["id"]);
                    if (payment == null)
                        return Page("3-D Secure", "<p>This payment is not waiting for authentication.</p>", 404);
                    var action = $"/Checkout/ThreeDSecure?te={Uri.EscapeDataString(http.Query["te"])}&id={Uri.EscapeDataString(http.Query["id"])}";
                    return Page("3-D Secure",
                        $"<p>Authenticate the payment of {(double)payment["Amount"]:F2} with the card ending {payment["Last4"]}.</p>"
                        + $"<form method=\"post\" action=\"{action}\"><button name=\"outcome\" value=\"succeeded\">Complete authentication</button>"
                        + "<button name=\"outcome\" value=\"failed\">Fail authentication</button></form>");
                }
            });

            app.MapPost("/Checkout/ThreeDSecure", async (HttpRequest http) =>
            {
                var form = await http.ReadFormAsync();
                lock (data)
                {
                    var c = Call(data, http.Query["te"]);
                    var payment = c.Tenant == null ? null : Objects(c.Tenant, "pendingPayments").FirstOrDefault(p => (string)p["PaymentID"] == http.Query["id"]);
                    if (payment == null)
                        return Page("3-D Secure", "<p>This payment is not waiting for authentication.</p>", 404);
                    ArrayOf(c.Tenant, "pendingPayments").Remove(payment);
                    var succeeded = form["outcome"] == "succeeded" && (string)Complete(c, payment)["Status"] == "success";
                    return Redirect(http, $"{CardAuthRedirect}?payment_intent={payment["PaymentID"]}&redirect_status={(succeeded ? "succeeded" : "failed")}");
                }
            });
        }

        /// <summary>MakePayment (an APIRequest_MakePayment) or BuyGiftCard (an APIRequest_BuyGiftCard): charges the token's or the
        /// saved card; a card that asks for 3-D Secure waits, and the answer is the page to authenticate on.</summary>
        static IResult PayByCard(HubData data, HttpRequest http, IFormCollection form, bool giftCard)
        {
            lock (data)
            {
                var c = new HubCall(data, form);
                if (c.Tenant == null)
                    return Results.Json(Fail("Invalid token"));
                var request = ParseOrNull(c["data"]);
                var client = request == null ? null : Client(c, (string)request["ClientID"]);
                if (client == null)
                    return Results.Json(Fail("Unknown client"));
                var token = (string)request["StripeTokenID"];
                var card = string.IsNullOrEmpty(token)
                    ? Objects(c.Tenant, "savedCards").FirstOrDefault(s => (string)s["CardID"] == (string)request["CardID"] && (string)s["ClientID"] == (string)client["Cid"])
                    : Objects(c.Tenant, "cardTokens").FirstOrDefault(t => (string)t["Token"] == token);
                if (card == null)
                    return Results.Json(Fail("Please enter your card details"));
                if (!string.IsNullOrEmpty(token))
                    ArrayOf(c.Tenant, "cardTokens").Remove(card);
                if (Declined((string)card["Number"]) is { } declined)
                    return Results.Json(Fail(declined));

                JsonObject order;
                double amount;
                if (giftCard)
                {
                    var denomination = Objects(c.Tenant["giftCards"], "Denomination").FirstOrDefault(d => (string)d["GCDenominationId"] == (string)request["GiftCardID"]);
                    order = new JsonObject { ["GiftCards"] = new JsonArray(new JsonObject { ["GCDenominationId"] = (string)request["GiftCardID"] }) };
                    amount = (double?)denomination?["ActualValue"] ?? 0;
                }
                else
                {
                    order = PaymentOrder(c, request);
                    double.TryParse((string)request["Amount"], NumberStyles.Float, CultureInfo.InvariantCulture, out amount);
                }
                var payment = Payment(client, amount, "card", card, order, (bool?)request["SaveCard"] == true && !string.IsNullOrEmpty(token));

                if (new[] { "4000002500003155", "4000002760003184" }.Contains((string)card["Number"]))
                {
                    ArrayOf(c.Tenant, "pendingPayments").Add(payment);
                    return Results.Json(Ok(new JsonObject
                    {
                        ["Message"] = $"{http.Scheme}://{http.Host}/Checkout/ThreeDSecure?te={Uri.EscapeDataString(c["tokenid"])}&id={payment["PaymentID"]}"
                    }, "Please authenticate your payment"));
                }
                return Results.Json(Complete(c, payment));
            }
        }

        static JsonObject Payment(JsonObject client, double amount, string method, JsonObject card, JsonObject order, bool saveCard) => new()
        {
            ["PaymentID"] = "pi_" + Guid.NewGuid().ToString("N"), ["ClientID"] = (string)client["Cid"], ["Amount"] = Math.Round(amount, 2), ["Method"] = method,
            ["Last4"] = (string)card?["Last4"], ["Card"] = saveCard ? card.DeepClone() : null, ["Order"] = order,
        };

        /// <summary>Does what the payment is for and keeps it (and the card, when it is to be saved); a refusal has Type 2: the
        /// purchase cannot be made (the time is taken, the order is unknown), so nothing was charged.</summary>
        static JsonObject Complete(HubCall c, JsonObject payment)
        {
            var client = Client(c, (string)payment["ClientID"]);
            var order = payment["Order"].AsObject();
            var references = new List<string>();

            if (Objects(order, "Options").Any())
            {
                var booked = MakeBooking(Call(c.Data, c["tokenid"], ("data", new JsonObject
                {
                    ["SalonID"] = (string)order["SalonID"], ["ClientID"] = (string)client["Cid"], ["PromoCode"] = (string)order["PromoCode"], ["RescheduleID"] = "",
                    ["Request"] = new JsonObject { ["SelectedOptions"] = new JsonObject { ["Options"] = order["Options"].DeepClone(), ["ClientID"] = (string)client["Cid"] } },
                }.ToJsonString()), ("memo", (string)order["Memo"] ?? "")));
                if ((string)booked["Status"] != "success")
                    return Refused((string)booked["Message"]);
                references.Add((string)booked["Data"]["Result"]);
            }
            foreach (var item in Objects(order, "GiftCards"))
            {
                var giftCard = IssueGiftCard(c, (string)client["Cid"], (string)item["GCDenominationId"], string.IsNullOrEmpty((string)item["To"]) ? "" : $"For {item["To"]}: {item["Message"]}");
                if (giftCard == null)
                    return Refused("Unknown gift card");
                references.Add((string)giftCard["Reference"]);
            }
            foreach (var item in Objects(order, "Courses"))
            {
                if (IssueCourse(c, (string)client["Cid"], (string)item["CourseID"]) == null)
                    return Refused("Unknown course");
                references.Add((string)item["CourseID"]);
            }
            if (!string.IsNullOrEmpty((string)order["OrderID"]))
            {
                var orderID = (string)order["OrderID"];
                if (!Objects(c.Tenant, "bookings").Concat(Objects(c.Tenant, "sundriesOrders"))
                        .Any(o => (string)o["ClientID"] == (string)client["Cid"] && ((string)o["OrderID"] == orderID || (string)o["BookingID"] == orderID)))
                    return Refused("Unknown order");
                references.Add(orderID);
            }
            if (references.Count == 0)
                return Refused("There is nothing to pay for");

            payment["Reference"] = string.Join(",", references);
            payment["Date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            if (payment["Card"] is JsonObject card)
            {
                payment.Remove("Card");
                if (!Objects(c.Tenant, "savedCards").Any(s => (string)s["ClientID"] == (string)client["Cid"] && (string)s["Number"] == (string)card["Number"]))
                    ArrayOf(c.Tenant, "savedCards").Add(new JsonObject
                    {
                        ["CardID"] = "card_" + Guid.NewGuid().ToString("N"), ["ClientID"] = (string)client["Cid"], ["Number"] = (string)card["Number"],
                        ["Last4"] = (string)card["Last4"], ["ExpirationMonth"] = (string)card["ExpirationMonth"], ["ExpirationYear"] = (string)card["ExpirationYear"],
                    });
            }
            ArrayOf(c.Tenant, "payments").Add(payment);
            return Ok(new JsonObject { ["Message"] = "" }, "Thank you for your payment");
        }

        /// <summary>What an APIRequest_MakePayment pays for: its booking items, or its OrderID (a course of the salon, or else an order).</summary>
        static JsonObject PaymentOrder(HubCall c, JsonNode request)
        {
            var orderID = (string)request["OrderID"];
            var isCourse = !string.IsNullOrEmpty(orderID) && c.Salons.Any(s => Objects(s, "Courses").Any(x => (string)x["CourseID"] == orderID));
            return new JsonObject
            {
                ["SalonID"] = (string)request["SalonID"], ["PromoCode"] = (string)request["PromoCode"], ["Memo"] = (string)request["Memo"],
                ["Options"] = request["SelectedOptions"]?["SelectedOptions"]?["items"]?.DeepClone() ?? new JsonArray(),
                ["Courses"] = isCourse ? new JsonArray(new JsonObject { ["CourseID"] = orderID }) : new JsonArray(),
                ["OrderID"] = isCourse ? null : orderID,
            };
        }

        /// <summary>What an ExternalPayment_Request pays for: its items (services, gift cards or courses) or its order.</summary>
        static JsonObject CheckoutOrder(JsonNode request)
        {
            var items = ParseOrNull((string)request["items"]) ?? new JsonObject();
            return new JsonObject
            {
                ["SalonID"] = (string)request["selectedsalonid"], ["PromoCode"] = (string)request["promocode"], ["Memo"] = (string)request["bookingmemo"],
                ["OrderID"] = (string)request["orderid"],
                ["Options"] = new JsonArray((items["services"] as JsonArray ?? new JsonArray()).Select(s => (JsonNode)new JsonObject
                {
                    ["SalonID"] = (string)request["selectedsalonid"], ["ServiceID"] = (string)s["ServiceId"], ["TeamMemberID"] = (string)s["TeamMemberId"], ["StartDateTime"] = (string)s["StartDateD"],
                }).ToArray()),
                ["GiftCards"] = new JsonArray((items["giftcards"] as JsonArray ?? new JsonArray()).Select(g => (JsonNode)new JsonObject
                {
                    ["GCDenominationId"] = (string)g["denomination"]?["GCDenominationId"], ["To"] = (string)g["clientdata"]?["to"], ["Message"] = (string)g["clientdata"]?["message"],
                }).ToArray()),
                ["Courses"] = new JsonArray((items["courses"] as JsonArray ?? new JsonArray()).Select(x => (JsonNode)new JsonObject { ["CourseID"] = (string)x["CourseID"] }).ToArray()),
            };
        }

        /// <summary>A card from its number, expiry ("MMYY", or "MM/YY") and security code, or null and why it is not valid.</summary>
        static JsonObject Card(string number, string expiry, string cvc, out string error)
        {
            static string Digits(string text) => new((text ?? "").Where(char.IsDigit).ToArray());
            number = Digits(number);
            expiry = Digits(expiry);
            error = null;
            if (number.Length < 12 || number.Length > 19 || number.Select((d, i) => (d - '0') * ((number.Length - i) % 2 == 0 ? 2 : 1)).Sum(d => d > 9 ? d - 9 : d) % 10 != 0)
                error = "Your card number is incorrect.";
            else if (expiry.Length != 4 || int.Parse(expiry[..2]) is < 1 or > 12)
                error = "Your card's expiration date is invalid.";
            else if (new DateTime(2000 + int.Parse(expiry[2..]), int.Parse(expiry[..2]), 1).AddMonths(1) <= DateTime.Today)
                error = "Your card has expired.";
            else if (Digits(cvc).Length is < 3 or > 4)
                error = "Your card's security code is incorrect.";
            return error != null ? null : new JsonObject
            {
                ["Number"] = number, ["Last4"] = number[^4..], ["ExpirationMonth"] = expiry[..2], ["ExpirationYear"] = "20" + expiry[2..],
            };
        }

        /// <summary>
        /// Only these two numbers are declined in this stub. Stripe's test mode also declines other
        /// test cards, such as 4000000000000069 (expired card) and 4000000000000127 (incorrect
        /// CVC), but this stub lets them pay.
        /// </summary>
        static string Declined(string number) => number switch
        {
            "4000000000000002" => "Your card was declined.",
            "4000000000009995" => "Your card has insufficient funds.",
            _ => null,
        };

        static JsonObject Refused(string message)
        {
            var refused = Fail(message);
            refused["Type"] = 2;
            return refused;
        }

        /// <summary>A call as the tenant of <paramref name="token"/> makes it, with the given form fields.</summary>
        static HubCall Call(HubData data, string token, params (string Key, string Value)[] fields)
        {
            var form = fields.ToDictionary(f => f.Key, f => new StringValues(f.Value));
            form["tokenid"] = token ?? "";
            return new HubCall(data, new FormCollection(form));
        }

        static JsonNode ParseOrNull(string json)
        {
            try { return string.IsNullOrEmpty(json) ? null : JsonNode.Parse(json); }
            catch (System.Text.Json.JsonException) { return null; }
        }

        static IResult Page(string title, string body, int status = 200) => Results.Content(
            $"<!DOCTYPE html><html><head><meta name=\"viewport\" content=\"width=device-width\"><title>{title}</title></head><body>{body}</body></html>",
            "text/html", null, status);

        /// <summary>Sends the web view on to <paramref name="url"/>; the page also shows it, for a host that does not follow redirects.</summary>
        static IResult Redirect(HttpRequest http, string url)
        {
            http.HttpContext.Response.Headers.Location = url;
            return Page("Payment", $"<p>Continue: <a href=\"{WebUtility.HtmlEncode(url)}\">{WebUtility.HtmlEncode(url)}</a></p>", 302);
        }
    }
}
