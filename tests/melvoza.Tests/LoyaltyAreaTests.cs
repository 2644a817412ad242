/*
 * Drives the app through a PhoneSession, whose Send takes text commands such as "tap N", "type N
 * text", "scan code", "back" and "screen" and answers with the new screen as text. The tests cover
 * the loyalty area: the login gate in front of the stamp card and points tiles, stamps added by
 * scanned codes, the card's expiry reminder, and brand-specific perks and offers pages. Each test
 * calls TestHub.NewPhone to pick the brand and hub before StartApp. Input numbers are looked up by
 * their visible text with TestHub.Input, and stamp counts are read from the live view tree through
 * Screen.Of rather than from the text.
 */
using System.Text.Json.Nodes;
using BookingHub;
using melvoza.Services;
using melvoza.Views;
using Microsoft.Maui.Controls;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>Loyalty on the phone: the stamp card behind the login prompt, a stamp by QR code, points, offers, the card's expiry reminder.</summary>
    public class LoyaltyAreaTests
    {
        /// <summary>Logged out, the tile asks to log in; jane logs in through the popup and is back on the home page.</summary>
        static string LogInThrough(PhoneSession phone, string home, string tile)
        {
            // Tapping the tile while logged out gives the prompt screen, which is then searched
            // for the number of its LOGIN button.
            var prompt = phone.Send("tap " + TestHub.Input(home, $"Label \"{tile}\""));
            Assert.Contains("You need to be logged in to see our loyalty perks", prompt);
            Assert.StartsWith("== popup LoginPopUp ==", phone.Send("tap " + TestHub.Input(prompt, "\"LOGIN\"")));
            // The popup's two fields and its submit button are addressed as 1, 2 and 3, the
            // numbers the popup screen gives them.
            phone.Send("type 1 jane@example.com");
            phone.Send("type 2 password1");
            // The screen after submitting is returned so callers replace their home text with it,
            // and later lookups search the logged-in page.
            return phone.Send("tap 3");
        }

        /// <summary>The stamps drawn on the card on screen.</summary>
        static int Stamps() => Screen.Of(Application.Current).Shown.OfType<LoyaltyStampView>().Count(s => s.Children.Count > 3);

        [Fact]
        public void Loyalty_asks_to_log_in_then_a_scanned_code_adds_a_stamp_and_an_unknown_one_is_refused()
        {
            // NewPhone must run before StartApp: it sets the brand code, the hub URL and a fresh
            // data folder that the app reads as it starts.
            TestHub.NewPhone("dem001");
            using var phone = TestHub.StartApp(out var home);
            home = LogInThrough(phone, home, "LOYALTY");

            var card = phone.Send("tap " + TestHub.Input(home, "Label \"LOYALTY\""));
            Assert.Contains("== LoyaltyPage ==", card);
            Assert.Contains("Label \"Blow Dry Card\"", card);
            Assert.Contains("TintedImage back_alt", card);   // BasePage's header, its way back
            // The baseline comes from the view tree, so the test holds whatever stamps the demo
            // data already has, as long as there is at least one.
            var stamps = Stamps();
            Assert.True(stamps > 0);

            Assert.StartsWith("== BarcodeScanningPage ==", phone.Send("tap " + TestHub.Input(card, "SCAN QR CODE")));
            // A known code returns to the card, and the count must rise by exactly one.
            Assert.Contains("== LoyaltyPage ==", phone.Send("scan DEMO-STAMP"));
            Assert.Equal(stamps + 1, Stamps());

            // The button's number is still taken from the card screen captured before any scan.
            phone.Send("tap " + TestHub.Input(card, "SCAN QR CODE"));
            var refused = phone.Send("scan NOT-A-CARD");
            // An unknown code leaves an alert on screen; its only input, 1, closes it, and the
            // count must not have moved.
            Assert.Contains("Label \"This QR code is not valid\"", refused);
            phone.Send("tap 1");
            Assert.Equal(stamps + 1, Stamps());

            // If the card already shows five or more stamps, the loop does not run and the check
            // below uses the stamps already drawn.
            while (Stamps() < 5)                             // up to the first reward's stamp: its logo is tinted once, in the stamp's colour
            {
                phone.Send("tap " + TestHub.Input(card, "SCAN QR CODE"));
                phone.Send("scan DEMO-STAMP");
            }
            // The first TintedImage inside a stamp view is taken as the reward logo. It must carry
            // exactly one behaviour, an IconTintColorBehavior whose TintColor equals the image's
            // Colour, so no tint or a second tint fails.
            var reward = Screen.Of(Application.Current).Shown.OfType<melvoza.Controls.TintedImage>().First(i => i.Parent is LoyaltyStampView);
            Assert.Equal(reward.Colour, Assert.IsType<CommunityToolkit.Maui.Behaviors.IconTintColorBehavior>(Assert.Single(reward.Behaviors)).TintColor);
        }

        [Fact]
        public void A_code_read_on_two_frames_adds_one_stamp()
        {
            TestHub.NewPhone("dem001");
            using var phone = TestHub.StartApp(out var home);
            // The screen returned by logging in feeds straight into the lookup for the LOYALTY
            // tile.
            var card = phone.Send("tap " + TestHub.Input(LogInThrough(phone, home, "LOYALTY"), "Label \"LOYALTY\""));
            var stamps = Stamps();
            phone.Send("tap " + TestHub.Input(card, "SCAN QR CODE"));

            // the camera's thread reads the code again before the page stops detecting
            var camera = Screen.Of(Application.Current).Shown.OfType<ZXing.Net.Maui.Controls.CameraBarcodeReaderView>().Single();
            // Both detections run on a worker thread, as the camera's would, and Wait blocks until
            // both calls return; only one stamp may result.
            Task.Run(() => { camera.SendBarcodeDetected("DEMO-STAMP"); camera.SendBarcodeDetected("DEMO-STAMP"); }).Wait();

            // "screen" re-reads the current screen without acting on it.
            Assert.StartsWith("== LoyaltyPage ==", phone.Send("screen"));
            Assert.Equal(stamps + 1, Stamps());
        }

        [Fact]
        public void Points_asks_to_log_in_then_shows_the_clients_balance()
        {
            TestHub.NewPhone("dem001");
            using var phone = TestHub.StartApp(out var home);
            home = LogInThrough(phone, home, "POINTS");

            var points = phone.Send("tap " + TestHub.Input(home, "Label \"POINTS\""));

            Assert.StartsWith("== LoyaltyPage ==", points);
            // The balance must appear as three DynamicLabels on adjacent lines at the same
            // two-space indent, in this order.
            Assert.Contains("DynamicLabel \"YOU HAVE\"\n  DynamicLabel \"120\"\n  DynamicLabel \"POINTS\"", points);
            // The points view uses the same LoyaltyPage but offers no scanning.
            Assert.DoesNotContain("SCAN QR CODE", points);
        }

        [Fact]
        public async Task First_stamp_on_a_card_about_to_expire_brings_the_reminder_on_the_next_start()
        {
            // a hub whose demo card lasts 30 days and on which jane has no stamp yet
            var data = JsonNode.Parse(File.ReadAllText(HubServer.DefaultDataFile));
            // Copies the default data and changes the first tenant's first loyalty card to last 30
            // days.
            data["tenants"][0]["loyaltyCards"][0]["ValidityinDays"] = 30;
            // Clears the first client's stamps, so the scan below is the card's first.
            data["tenants"][0]["clients"][0]["Stamps"] = new JsonObject();
            // The edited data goes to a temp file and a hub of its own on a free port, leaving the
            // shared hub's data as it was for other tests.
            var file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToJsonString());
            var (hub, url) = await HubServer.StartOnFreePortAsync(file);
            try
            {
                // Passing the URL points this phone at the private hub instead of the shared one.
                TestHub.NewPhone("dem001", url);
                using (var phone = TestHub.StartApp(out var home))
                {
                    home = LogInThrough(phone, home, "LOYALTY");
                    var card = phone.Send("tap " + TestHub.Input(home, "Label \"LOYALTY\""));
                    Assert.Contains("Label \"Book now to start collecting stamps\"", card);

                    phone.Send("tap " + TestHub.Input(card, "SCAN QR CODE"));
                    var stamped = phone.Send("scan DEMO-STAMP");
                    // The reminder is set two months before expiry at midnight. For example, if
                    // today were 10 May, expiry would be 9 June and the reminder 9 April 00:00,
                    // which lies in the past.
                    Assert.Contains($"[notification] #1 at {DateTime.Today.AddDays(30).AddMonths(-2):yyyy-MM-dd HH:mm}: Blow Dry Card expires in two months!", stamped);
                    Assert.Contains($"Label \"Valid until: {DateTime.Today.AddDays(30):d MMMM yyyy}\"", stamped);
                }

                // StartApp again without NewPhone keeps the phone's storage, so this start sees
                // the stamped card and shows the expiry alert; tapping 1 closes it.
                using (var phone = TestHub.StartApp(out var home))
                {
                    Assert.Contains("Label \"Yikes! Blow Dry Card card and stamps will expire in 30 days.", home);
                    phone.Send("tap 1");
                }
                // A third start must go straight to MainPage2, so the alert has been recorded as
                // shown.
                using (var phone = TestHub.StartApp(out var home))
                    Assert.StartsWith("== MainPage2 ==", home);   // shown once
            }
            finally
            {
                // The private hub is stopped and its temp file deleted even when an assertion
                // above fails.
                await hub.DisposeAsync();
                File.Delete(file);
            }
        }

        [Fact]
        public void Reg001_perks_popup_at_log_in_and_the_rewards_page_date_the_last_perks_service()
        {
            // LoggedInAt gives the phone and the screen shown right after login; the discard
            // variable only ties the phone to a using scope.
            var (phone, perks) = BasketTests.LoggedInAt("reg001");       // jane's blow dry two weeks ago
            using var _ = phone;
            // The expected date is 14 days before today in the current culture's "d MMMM" form,
            // and the same line must appear on both the popup and the rewards page.
            var last = $"Your most recent Northfield Perks Service was booked at {DateTime.Today.AddDays(-14):d MMMM}";

            Assert.StartsWith("== popup PerksReminderPopUp ==", perks);
            Assert.Contains(last, perks);
            // The inner tap 2 closes the popup; the REWARDS tile is then looked up on the screen
            // that returns.
            Assert.Contains(last, phone.Send("tap " + TestHub.Input(phone.Send("tap 2"), "Label \"REWARDS\"")));
        }

        [Fact]
        public void Hob003_home_shows_the_blow_dry_club_then_opens_its_offers_subscriptions_and_browsing()
        {
            TestHub.NewPhone("hob003");
            // For this brand, the first screen is a club alert; tapping 1 closes it and gives the
            // home page.
            using var phone = TestHub.StartApp(out var alert);
            Assert.Contains("Join THE BLOW DRY CLUB today", alert);
            var home = phone.Send("tap 1");

            var offers = phone.Send("tap " + TestHub.Input(home, "Label \"OUR OFFERS\""));
            Assert.Contains("Label \"I ❤ MONDAYS\\n(for new and existing clients)\"", offers);
            Assert.Contains("Label \"FOR HIM\"", offers);
            // Back returns to the home page, so numbers found in the home text still apply.
            phone.Send("back");

            var salon = phone.Send("tap " + TestHub.Input(home, "Image external"));   // SUBSCRIBE NOW to the Blow Dry Club
            Assert.Contains("CachedImage bdc3", salon);
            // The launcher report must carry the salon ID and tab=subscriptions in the booking
            // portal's query string.
            Assert.Contains("[launcher] https://booking.example/BookingPortal/dist/?salonid=d1a7c0de-0001-4000-8000-000000000001&tab=subscriptions",
                phone.Send("tap " + TestHub.Input(salon, "Choose your subscription here")));
            phone.Send("back");

            Assert.StartsWith("== BrowseServicesPage ==", phone.Send("tap " + TestHub.Input(home, "Image booknow")));
        }
    }
}
