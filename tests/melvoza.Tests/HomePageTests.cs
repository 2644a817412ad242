/*
 * Starts the app as TestHub.StartApp does, for different account codes and build flags, and checks
 * which page appears first and what it offers: tiles, menu buttons, the directory, the salon
 * choice, prompts, and the connection error with its retry. Static switches such as
 * App.mainPageType, App.IsJALMETRAApp, PhoneHost.Location and the culture are set before the app
 * starts and put back in finally blocks, since they would otherwise outlast the test. A few tests
 * build a single control directly, a tile or the nearby-salons view, instead of running the app.
 */
using System.Globalization;
using melvoza.Controls;
using melvoza.Models;
using melvoza.Views;
using Microsoft.Maui.Controls;
using melvoza.Services;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.StandIn;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>The app starts as the phone starts it, on each home: tiles, menu, directory, salon choice, error and retry.</summary>
    public class HomePageTests
    {
        [Fact]
        public void Demo_salon_shows_the_header_and_its_tiles()
        {
            TestHub.NewPhone("dem001");
            using var phone = TestHub.StartApp(out var screen);

            Assert.StartsWith("== MainPage2 ==", screen);
            Assert.Contains("TintedImage basket_alt", screen);          // BasePage's header
            // Each tile's title must appear as a label.
            foreach (var tile in new[] { "MY SALON", "BOOK NOW", "GIFT CARDS", "COURSES", "LOGIN" })
                Assert.Contains($"Label \"{tile}\"", screen);
        }

        [Fact]
        public void Mad003_tile_title_is_in_title_case_with_a_space_after_each_word()
        {
            TestHub.NewPhone("mad003");

            // The tile is built directly from its data with no app started, and for mad003 its
            // upper-case title comes out in title case.
            var tile = new MainPageTile(new MainPageTile.MainPageTileData { HasTitle = true, Title = "SALON TO SALON", ImageSrc = "mysalon", Height = 100, Width = 100 });

            Assert.Equal("Salon To Salon", tile.Title);
        }

        [Fact]
        public void Menu_home_shows_its_buttons()
        {
            TestHub.NewPhone("dem001");
            // mainPageType is static, so it must be reset to TILES in finally or later tests would
            // start on the menu.
            App.mainPageType = App.MainPageType.MENU;
            try
            {
                using var phone = TestHub.StartApp(out var screen);

                Assert.StartsWith("== MainPage3 ==", screen);
                Assert.Contains("AnimButton \"BOOK NOW\"", screen);
                Assert.Contains("AnimButton \"LOGIN\"", screen);
            }
            finally { App.mainPageType = App.MainPageType.TILES; }
        }

        [Fact]
        public void Directory_build_starts_on_the_directory()
        {
            TestHub.NewPhone("");
            App.IsJALMETRAApp = true;
            try
            {
                using var phone = TestHub.StartApp(out var screen);

                Assert.StartsWith("== JALMETRAHomePage ==", screen);
                Assert.Contains("\"SEARCH DIRECTORY\"", screen);
            }
            finally { App.IsJALMETRAApp = false; }
        }

        [Fact]
        public void Directory_opens_each_salon_on_its_own_home()
        {
            TestHub.NewPhone("");
            App.IsJALMETRAApp = true;
            // Gives the phone a fixed position, which is put back to null in finally.
            PhoneHost.Location = new Location(51.48, -3.18);
            try
            {
                using var phone = TestHub.StartApp(out var screen);
                phone.Send("tap " + TestHub.Input(screen, "SEARCH DIRECTORY"));
                var found = phone.Send("tap 2");                                 // salons near the phone
                // Opening Cardiff shows its name, and back returns to the list for the next
                // choice.
                Assert.Contains("Label \"SIQ Hair Cardiff\"", phone.Send("tap " + TestHub.Input(found, "SIQ Hair Cardiff")));
                phone.Send("back");

                var home = phone.Send("tap " + TestHub.Input(found, "SIQ Hair Bristol"));
                Assert.Contains("Label \"SIQ Hair Bristol\"", home);
                // Bristol's home must show nothing left over from Cardiff.
                Assert.DoesNotContain("Cardiff", home);
            }
            finally { App.IsJALMETRAApp = false; PhoneHost.Location = null; }
        }

        [Fact]
        public void Directory_finds_the_salons_near_a_phone_in_German()
        {
            TestHub.NewPhone("");
            App.IsJALMETRAApp = true;
            PhoneHost.Location = new Location(51.48, -3.18);
            var (culture, threadCulture) = (CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture);
            // The default thread culture is set too, so threads the app starts also run in German.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // 51,48
            try
            {
                using var phone = TestHub.StartApp(out var screen);
                phone.Send("tap " + TestHub.Input(screen, "SEARCH DIRECTORY"));

                // The distance still prints with a decimal point, "0.12 miles away", so it does
                // not follow the German culture.
                Assert.Contains("Label \"SIQ Hair Cardiff\"\n  Label \"0.12 miles away\"", phone.Send("tap 2"));
            }
            finally
            {
                App.IsJALMETRAApp = false;
                PhoneHost.Location = null;
                (CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture) = (culture, threadCulture);
            }
        }

        [Fact]
        public void Directory_pages_count_the_salons_they_show_from_one()
        {
            TestHub.NewPhone("");

            // Twelve salons at ten a page make two pages, and the first page shows salons 1 to 10
            // of 12.
            var view = new SalonsNearbyView(Enumerable.Range(1, 12).Select(i => new JALMETRA_SalonNearby { Name = $"Salon {i}" }).ToList(), 10);

            Assert.Contains(view.Children.OfType<Label>(), l => l.Text == "Page: 1 / 2, Showing: 1 - 10 / 12");
        }

        [Fact]
        public async Task Two_salon_tenant_asks_for_a_salon_and_remembers_it()
        {
            TestHub.NewPhone("siq001");
            // The first run is disposed before the second starts, so the second start relies only
            // on what was stored.
            using (var phone = TestHub.StartApp(out var screen))
            {
                Assert.StartsWith("== SelectSalonPage ==", screen);
                var home = phone.Send("tap " + TestHub.Input(screen, "SIQ Hair Cardiff"));
                Assert.Contains("== MainPage2 ==", home);
                Assert.Contains("Label \"MY SALON\"", home);
            }

            // Picking Cardiff saved its salon ID.
            Assert.Equal("51q00002-0000-4000-8000-000000000002", await LocalStorageService.SelectedSalonIDStorage.Get());
            // On the next start, the stored choice skips SelectSalonPage.
            using (var phone = TestHub.StartApp(out var screen))
                Assert.StartsWith("== MainPage2 ==", screen);
        }

        [Fact]
        public void Tay002_asks_a_logged_out_client_to_register_on_the_new_booking_system()
        {
            TestHub.NewPhone("tay002");
            // For tay002, the first screen is the prompt instead of a home page.
            using var phone = TestHub.StartApp(out var alert);

            Assert.Contains("This is the new booking system.", alert);
            Assert.StartsWith("== RegisterPage ==", phone.Send("tap " + TestHub.Input(alert, "REGISTER")));
        }

        [Fact]
        public void A_newer_app_is_offered_then_leo001_s_logo_opens_its_salon_popup()
        {
            TestHub.NewPhone("leo001");
            using var phone = TestHub.StartApp(out var update);

            Assert.Contains("A new version is available, please update your app.", update);
            // Tapping the store button hands the store link to the launcher, which is echoed in
            // the screen text.
            Assert.Contains("[launcher] https://play.google.example/demosalon", phone.Send("tap " + TestHub.Input(update, "OPEN IN PLAY STORE")));
            // screen re-reads the current page, so the LOGO can be found once the prompt is gone.
            var salon = phone.Send("tap " + TestHub.Input(phone.Send("screen"), "TintedImage LOGO"));
            Assert.StartsWith("== popup LEO_MySalonPopUp ==", salon);
            Assert.Contains("Label \"Leo Salon\"", salon);
        }

        [Fact]
        public void Shop_tile_of_a_salon_that_sells_online_opens_the_shop()
        {
            TestHub.NewPhone("cll001");
            using var phone = TestHub.StartApp(out var home);

            // For cll001, the ONLINE SHOP tile opens the shop site through the launcher.
            Assert.Contains("[launcher] https://shop.cllsalon.example/", phone.Send("tap " + TestHub.Input(home, "Label \"ONLINE SHOP\"")));
        }

        [Fact]
        public void Unreachable_hub_shows_the_error_and_its_button_retries()
        {
            // Nothing listens on port 9 of the local machine, so the first load fails.
            TestHub.NewPhone("dem001", hubUrl: "http://127.0.0.1:9/");
            using var phone = TestHub.StartApp(out var screen);

            // The error is shown as a button whose text begins with "Connection refused".
            Assert.Contains("Button \"Connection refused", screen);

            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", TestHub.Url);
            // The button is found on the error screen captured earlier, and tapping it loads again
            // against the hub that can now be reached.
            var retried = phone.Send("tap " + TestHub.Input(screen, "Connection refused"));

            Assert.Contains("Label \"BOOK NOW\"", retried);
        }
    }
}
