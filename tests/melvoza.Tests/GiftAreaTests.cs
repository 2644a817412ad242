/*
 * Drives the phone UI for gift cards and courses through TestHub's phone session. Commands such as
 * tap, type, check, go and back are sent with Send, and each returns the resulting screen as text,
 * which the asserts then search. Home starts a fresh phone for an account code, can log Jane in,
 * and runs an optional setup step before the app starts. PayCheckout completes a hosted checkout
 * by posting the card to the checkout server directly and pointing the web view at the redirect;
 * accounts without a hosted checkout pay on MakePaymentPage through TestHub.PayWithNewCard. Most
 * taps use numbers from the screen listing, while others find the element by its text with
 * TestHub.Input.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using melvoza.Models;
using melvoza.Services;
using melvoza.ViewModels;
using Microsoft.Maui.Controls;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>Gift cards and courses on the phone: buying one through the hosted checkout, my gift cards, a card's details, the log-in prompt.</summary>
    public class GiftAreaTests
    {
        /// <summary>
        /// Returns the phone, which the caller must dispose, together with the text of the first
        /// screen shown.
        /// </summary>
        static async Task<(PhoneSession Phone, string Screen)> Home(bool loggedIn, Func<Task> before = null, string accountCode = "dem001")
        {
            TestHub.NewPhone(accountCode);
            // The log-in goes through ClientDataService before StartApp, so the app opens with
            // Jane already logged in.
            if (loggedIn)
                Assert.True((await ClientDataService.LogIn(new API_LogIn_Data { Email = "jane@example.com", Password = "password1" })).IsLoggedIn);
            // before runs ahead of StartApp, so any values it reads are taken before the app
            // changes anything.
            if (before != null) await before();
            var phone = TestHub.StartApp(out var screen);
            return (phone, screen);
        }

        /// <summary>Pays the hosted checkout on screen with the card, as its web page would, and lets the web view follow where it ends
        /// (waiting here: this thread's awaits would resume on the phone's UI loop, which runs only while the phone settles).</summary>
        static string PayCheckout(PhoneSession phone, string screen, string card)
        {
            // The checkout URL is the first run of non-space characters after "CustomWebView " in
            // the screen text.
            var url = new Uri(Regex.Match(screen, @"CustomWebView (\S+)").Groups[1].Value);
            var query = System.Web.HttpUtility.ParseQueryString(url.Query);
            // Redirects are not followed, so the answer's Location header, naming where the
            // checkout sends the buyer next, can be handed to the web view.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            // Posts to /Checkout/ExternalPayment on the checkout's own host, with te in the query
            // string and the data value plus the card details as form fields.
            var answer = http.PostAsync(new Uri(url, "/Checkout/ExternalPayment?te=" + Uri.EscapeDataString(query["te"])), new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["data"] = query["data"], ["cardnumber"] = card, ["expiry"] = "12/30", ["cvc"] = "123",
            })).GetAwaiter().GetResult();
            // go sends the web view to that Location, and the screen it settles on is returned.
            return phone.Send("go " + answer.Headers.Location);
        }

        [Fact]
        public async Task A_paid_e_gift_card_lands_on_my_gift_cards_with_the_new_balance()
        {
            double before = 0;
            // The balance total is read before the app starts, so the later check holds whatever
            // cards Jane already had.
            var (phone, _) = await Home(true, async () => before = (await ClientDataService.GetMyGiftCards("cl-0001")).MyGiftCardList.Sum(g => g.Balance));
            using var _p = phone;

            phone.Send("tap 7");                              // GIFT CARDS
            Assert.Contains("\"BUY NOW - £25.00\"", phone.Send("tap 4"));
            // tap 5 opens the hosted checkout in a web view, and PayCheckout completes it with a
            // card that is accepted.
            var screen = PayCheckout(phone, phone.Send("tap 5"), "4242424242424242");

            Assert.StartsWith("== MyGiftCardsPage ==", screen);
            // F2 writes the sum with two decimals: a prior total of 35 would need "Balance:
            // £60.00".
            Assert.Contains($"Label \"Balance: £{before + 25:F2}\"", screen);
            // A new card expires 365 days from today, shown as day, full month name and year in
            // the invariant culture.
            Assert.Contains($"Label \"Expires: {DateTime.Today.AddDays(365).ToString("dd MMMM yyyy", CultureInfo.InvariantCulture)}\"", screen);
        }

        [Fact]
        public async Task A_postal_gift_card_for_someone_else_goes_to_a_looked_up_address_and_is_paid_by_card()
        {
            var (phone, home) = await Home(loggedIn: true, accountCode: "cll001");   // postal gift cards, no hosted checkout
            using var _p = phone;

            // Taps GIFT CARDS, then the £25 Gift Card on the screen that follows.
            var buy = phone.Send("tap " + TestHub.Input(phone.Send("tap " + TestHub.Input(home, "Label \"GIFT CARDS\"")), "£25 Gift Card"));
            Assert.Contains("Entry \"1 Park Lane\"", buy);               // jane's own address first
            // Ticking the check box switches the form to a recipient other than Jane.
            buy = phone.Send("check " + TestHub.Input(buy, "CheckBox"));  // for someone else
            phone.Send($"type {TestHub.Input(buy, "(Their name)")} Sam");
            phone.Send($"type {TestHub.Input(buy, "(First name)")} Sam");
            phone.Send($"type {TestHub.Input(buy, "(Last name)")} Smith");
            phone.Send($"type {TestHub.Input(buy, "(AA11 1AA)")} BA1 2BB");
            // FIND ADDRESS lists the addresses for the postcode typed above, and picking one fills
            // in the address entries.
            var addresses = phone.Send("tap " + TestHub.Input(buy, "FIND ADDRESS"));
            buy = phone.Send("tap " + TestHub.Input(addresses, "2 PARK LANE, BATH"));
            Assert.Contains("Entry \"2 Park Lane\"", buy);

            var form = phone.Send("tap " + TestHub.Input(buy, "BUY NOW - £25.00"));
            Assert.StartsWith("== MakePaymentPage ==", form);
            // The card payment counts as successful when the next screen contains the "Touchless
            // experience" text.
            Assert.Contains("Touchless experience", TestHub.PayWithNewCard(phone, form, "4242424242424242"));
            var cards = phone.Send("tap 2");                                // maybe later
            Assert.StartsWith("== MyGiftCardsPage ==", cards);
            Assert.Contains($"Label \"Expires: {DateTime.Today.AddDays(365).ToString("dd MMMM yyyy", CultureInfo.InvariantCulture)}\"", cards);
        }

        [Fact]
        public async Task A_gift_card_that_costs_less_than_it_is_worth_says_what_it_is_worth_once()
        {
            TestHub.NewPhone();
            // Builds the view model directly from core data, without starting the phone UI.
            var appViewModel = new EXAppViewModel(false) { CoreData = await CoreDataService.Get() };

            // A card with a FaceValue of 60 that sells for an ActualValue of 50.
            var title = new BuySingleItemViewModel(appViewModel, MakePaymentType.GiftCard, new API_SalonGiftCard { FaceValue = 60, ActualValue = 50 }).PageTitle;

            // The title is three lines, with "Worth: £60.00" appearing once and "Costs: £50.00"
            // after it.
            Assert.Equal(["Buy a gift card", "Worth: £60.00", "Costs: £50.00"], title.Split(Environment.NewLine));
        }

        [Fact]
        public async Task Leo001_s_gift_card_shows_its_value_on_its_picture()
        {
            var (phone, home) = await Home(false, accountCode: "leo001");
            using var _p = phone;
            phone.Send("tap 2");                                                  // NOT NOW: the update prompt

            var buy = phone.Send("tap " + TestHub.Input(phone.Send("tap 9"), "£25 Gift Card"));

            // The value label must come straight after the square cached picture, and the plain
            // giftcard image must not be drawn at all.
            Assert.Contains("CachedImage giftcard_sq\nLabel \"£25.00\"", buy);
            Assert.DoesNotContain("Image giftcard\n", buy);
        }

        [Fact]
        public async Task Pay_with_Klarna_opens_the_Klarna_checkout_for_a_gift_card()
        {
            var (phone, _) = await Home(loggedIn: true);
            using var _p = phone;

            phone.Send("tap 7");
            var card = phone.Send("tap 8");                  // £100: Klarna is offered from £30
            // The checkout link carries the JSON "requestedpaymentmethod":"klarna" URL-encoded,
            // with quotes as %22 and the colon as %3A.
            Assert.Contains("%22requestedpaymentmethod%22%3A%22klarna%22", phone.Send("tap " + TestHub.Input(card, "PAY WITH KLARNA")));
        }

        [Fact]
        public async Task A_declined_card_says_why_and_leaves_the_buyer_on_the_gift_card()
        {
            var (phone, _) = await Home(loggedIn: true);
            using var _p = phone;

            phone.Send("tap 7");
            phone.Send("tap 4");
            // This card number is declined, and the checkout's reason appears as a label.
            Assert.Contains("Label \"Your card was declined.\"", PayCheckout(phone, phone.Send("tap 5"), "4000000000000002"));
            // tap 1 dismisses the message and lands back on the buy page.
            Assert.StartsWith("== BuySingleItemPage ==", phone.Send("tap 1"));
        }

        [Fact]
        public async Task My_gift_cards_from_the_avatar_open_a_card_s_details()
        {
            var (phone, _) = await Home(loggedIn: true);
            using var _p = phone;

            phone.Send("tap 1");                              // avatar
            Assert.StartsWith("== MyGiftCardsPage ==", phone.Send("tap 3"));
            var details = phone.Send("tap 4");                // Jane's birthday card

            Assert.StartsWith("== GiftCardViewPage ==", details);
            Assert.Contains("Label \"Balance: £35.00\"", details);
            Assert.Contains("Label \"Reference: GC-100234\"", details);
            Assert.Contains("Label \"Birthday present\"", details);

            Assert.StartsWith("== MyGiftCardsPage ==", phone.Send("back"));   // drawn again: a row each for the balance and each card
            // MainGrid is read from the live page after going back.
            var cards = Screen.CurrentPage(Application.Current).FindByName<Grid>("MainGrid");
            // Equal counts show that the redraw replaced the rows instead of adding a second set.
            Assert.Equal(cards.Children.Count, cards.RowDefinitions.Count);
        }

        [Fact]
        public async Task A_course_is_bought_through_the_hosted_checkout_and_the_app_goes_home()
        {
            var (phone, _) = await Home(loggedIn: true);
            using var _p = phone;

            Assert.Contains("Label \"Three Treatments\"", phone.Send("tap 8"));   // COURSES
            Assert.Contains("\"BUY NOW - £50.00\"", phone.Send("tap 4"));
            var checkout = phone.Send("tap 5");
            // The course ID is encoded twice in the checkout link, so it reads as course-treat-3
            // only after two unescapes.
            Assert.Contains("course-treat-3", Uri.UnescapeDataString(Uri.UnescapeDataString(checkout)));

            // A paid course sends the app to the home page.
            Assert.StartsWith("== MainPage2 ==", PayCheckout(phone, checkout, "4242424242424242"));
        }

        [Fact]
        public async Task A_course_paid_by_card_goes_home()
        {
            var (phone, home) = await Home(loggedIn: true, accountCode: "cll001");   // no hosted checkout
            using var _p = phone;

            var course = phone.Send("tap " + TestHub.Input(phone.Send("tap " + TestHub.Input(home, "Label \"COURSES\"")), "Three Treatments"));
            var form = phone.Send("tap " + TestHub.Input(course, "BUY NOW - £50.00"));
            // The payment form shows the course price on its pay label.
            Assert.Contains("Label \"Pay £50.00\"", form);
            TestHub.PayWithNewCard(phone, form, "4242424242424242");
            Assert.StartsWith("== MainPage2 ==", phone.Send("tap 2"));   // maybe later
        }

        [Fact]
        public async Task Logged_out_the_buy_page_asks_to_log_in_and_offers_the_form_after()
        {
            var (phone, _) = await Home(loggedIn: false);
            using var _p = phone;

            phone.Send("tap 7");
            var buy = phone.Send("tap 4");
            // When logged out, the buy page shows the log-in prompt and no BUY NOW button.
            Assert.Contains("Please log in or register to continue", buy);
            Assert.DoesNotContain("BUY NOW", buy);

            // tap 4 is the prompt's log-in button; on LoginPage, inputs 4 and 5 take the email and
            // password, and 6 submits them.
            Assert.StartsWith("== LoginPage ==", phone.Send("tap 4"));
            phone.Send("type 4 jane@example.com");
            phone.Send("type 5 password1");
            buy = phone.Send("tap 6");
            // After logging in, the app returns to the same buy page, now with BUY NOW at position
            // 5.
            Assert.StartsWith("== BuySingleItemPage ==", buy);
            Assert.Contains("[5] AnimButton \"BUY NOW - £25.00\"", buy);
        }
    }
}
