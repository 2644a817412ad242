/*
 * Drives the demo build's account area through a PhoneSession: each test sends text commands such
 * as "tap N" or "type N TEXT" and asserts on the screen text that comes back. Home and NewPhone
 * clear any open popups and build a fresh phone for account "dem001"; with newClient, a new client
 * is registered and logged in before the app starts, so the app comes up logged in. Num finds an
 * input's number from text near it, while the fixed numbers elsewhere depend on each page's
 * layout. The last two tests build their pages directly on an EXAppViewModel they can inspect.
 */
using System.Reflection;
using BookingHub;
using melvoza.Models;
using melvoza.Services;
using melvoza.ViewModels;
using melvoza.Views;
using Microsoft.Maui.Controls;
using Mopups.Services;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>The account on the phone: log in, register, forgot password, log out, my details (postcode, photo, delete), About.</summary>
    public class AccountAreaTests
    {
        // the demo build from its home page; a new client is registered and logged in first when asked.
        // The tests stay synchronous: the phone's UI loop runs on the test's thread while it sends commands.
        static (PhoneSession Phone, string Screen, API_LogIn_Data Client) Home(bool newClient = false, string hubUrl = null)
        {
            NewPhone(hubUrl);
            API_LogIn_Data client = null;
            if (newClient)
            {
                // The Guid makes each email unique, so no run registers an address the hub already
                // holds, even when its state was kept in a file.
                client = new API_LogIn_Data { Firstname = "Ann", Lastname = "Lee", Email = $"ann{Guid.NewGuid():N}@example.com", Mobile = "07700900999", Password = "secret1" };
                // Runs the async register and log-in on a pool thread and blocks until both
                // finish. The app is not started yet, so it reads the stored log-in when it
                // starts.
                Task.Run(async () => { await ClientDataService.Register(client); await ClientDataService.LogIn(client); }).Wait();
            }
            var phone = TestHub.StartApp(out var screen);
            return (phone, screen, client);
        }

        // a fresh phone, without the popups an earlier test left open
        static App NewPhone(string hubUrl = null)
        {
            MopupService.Instance.PopAllAsync().Wait();
            return TestHub.NewPhone("dem001", hubUrl);
        }

        // the number of the input whose line (or one of the two under it) holds the text
        static string Num(string screen, string text)
        {
            var lines = screen.Split('\n');
            // Takes the last line that starts with '[' and has the text on it or on one of the
            // next two lines. Because it tests StartsWith('['), only unindented numbered lines
            // count, and Last throws if none match. For example, "[3] Button" followed by "  Label
            // \"LOGIN\"" gives index 0 of that pair and yields "3".
            var at = Enumerable.Range(0, lines.Length).Last(i => lines[i].StartsWith('[') && lines.Skip(i).Take(3).Any(l => l.Contains(text)));
            return lines[at].Split(']')[0].TrimStart('[');
        }

        static string LogIn(PhoneSession phone, string password = "password1")
        {
            // Assumes the log-in page's layout: [4] is the email, [5] the password and [6] the
            // log-in button. It returns the screen printed after the tap.
            phone.Send("type 4 jane@example.com");
            phone.Send("type 5 " + password);
            return phone.Send("tap 6");
        }

        [Fact]
        public void Login_tile_refuses_a_wrong_password_then_logs_in()
        {
            var (phone, screen, _) = Home();
            using var _p = phone;

            phone.Send("tap " + Num(screen, "\"LOGIN\""));
            Assert.Contains("The email address or password you entered is incorrect", LogIn(phone, "password2"));
            // Taps [1] on the error screen before trying the right password, which uses [4] to [6]
            // again.
            phone.Send("tap 1");
            var home = LogIn(phone);

            Assert.Contains("== MainPage2 ==", home);                          // the reminders of coming bookings may print first
            Assert.Contains("\"MY ACCOUNT\"", home);
            Assert.Equal("cl-0001", LocalStorageService.APIClientData.Get().Result.Cid);
        }

        [Fact]
        public void Avatar_logs_in_and_the_account_menu_logs_out()
        {
            var (phone, _, _) = Home();
            using var _p = phone;

            phone.Send("tap 1");
            // The first tap opens the avatar's menu, and the second picks its LOG IN entry.
            phone.Send("tap 1");                                  // LOG IN
            LogIn(phone);
            var menu = phone.Send("tap 1");
            Assert.Contains("Label \"Jane Doe\"", menu);

            var home = phone.Send("tap " + Num(menu, "\"LOG OUT\""));
            Assert.Contains("\"LOGIN\"", home);
            Assert.False(LocalStorageService.APIClientData.Get().Result.IsLoggedIn);
        }

        [Fact]
        public void Register_tile_registers_a_client_with_the_picked_country_code()
        {
            var (phone, screen, _) = Home();
            using var _p = phone;
            var email = $"rhys{Guid.NewGuid():N}@example.com";

            phone.Send("tap " + Num(screen, "\"REGISTER\""));
            // [8] opens the country choice. The next tap takes entry [2], and the screen then
            // shows "(+353)".
            phone.Send("tap 8");
            Assert.Contains("\"(+353)\"", phone.Send("tap 2"));   // IRELAND
            foreach (var (n, text) in new[] { (4, "Rhys"), (5, "Owen"), (6, email), (9, "0871234567"), (10, "secret1"), (11, "secret1") })
                phone.Send($"type {n} {text}");
            Assert.Contains("\"MY ACCOUNT\"", phone.Send("tap 16"));

            var client = LocalStorageService.APIClientData.Get().Result;
            // The stored mobile joins the country code with the typed number minus its leading
            // zero: "0871234567" becomes "+353871234567".
            Assert.Equal((email, "+353871234567"), (client.Email, client.Mobile));
        }

        [Fact]
        public void Forgot_password_sends_the_link_and_returns_to_log_in()
        {
            var (phone, screen, _) = Home();
            using var _p = phone;

            phone.Send("tap " + Num(screen, "\"LOGIN\""));
            phone.Send("type 4 jane@example.com");
            // Tapping [7] (forgot password) keeps the typed email in its entry. [5] then sends the
            // link.
            Assert.Contains("Entry \"jane@example.com\"", phone.Send("tap 7"));
            Assert.Contains("We have sent an email to jane@example.com", phone.Send("tap 5"));

            var login = phone.Send("tap 1");
            Assert.StartsWith("== LoginPage ==", login);
            Assert.Contains("[4] Entry \"jane@example.com\"", login);
        }

        [Fact]
        public void Forgot_password_shows_a_newer_message_for_its_own_five_seconds()
        {
            var (phone, screen, _) = Home();
            using var _p = phone;
            phone.Send("tap " + Num(screen, "\"LOGIN\""));
            phone.Send("tap 7");

            phone.Send("type 4 jane");
            Assert.Contains("Please enter a valid email address", phone.Send("tap 5"));
            // The first message appears at 0 s and the second at 3 s. After 5.5 s the first
            // message's five seconds have passed but the newer one's have not, so the screen must
            // still equal what the second tap printed.
            Thread.Sleep(3000);
            var newer = phone.Send("tap 5");
            Thread.Sleep(2500);                                    // the first message's five seconds are over

            Assert.Equal(newer, phone.Send("screen"));
        }

        [Fact]
        public void Saved_details_are_there_after_logging_out_and_in_again()
        {
            var (phone, screen, client) = Home(newClient: true);
            using var _p = phone;

            phone.Send("tap " + Num(screen, "\"MY ACCOUNT\""));
            phone.Send("type 5 Annie");
            phone.Send("date 9 1991-04-15");
            Assert.Contains("Your details have been saved", phone.Send("tap 20"));
            // Leaves My details and goes back home. The account menu then logs out, and the home
            // tiles log in again with the new client's details.
            phone.Send("tap 1");
            phone.Send("back");
            phone.Send("tap 1");
            phone.Send("tap 7");                                  // LOG OUT
            phone.Send("tap 14");                                 // LOGIN
            phone.Send("type 4 " + client.Email);
            phone.Send("type 5 " + client.Password);
            phone.Send("tap 6");

            var details = phone.Send("tap 14");                   // MY ACCOUNT
            Assert.Contains("[5] Entry \"Annie\"", details);
            // The name and the date survive logging out because they were saved to the hub, not
            // kept only on the page.
            Assert.Contains("[9] DatePicker 1991-04-15", details);
        }

        [Fact]
        public void Client_registered_before_the_hub_restarts_on_its_state_file_saves_their_details()
        {
            // A state file in a new temporary folder belongs to this test alone; both hubs are
            // started on it.
            var state = Path.Combine(Directory.CreateTempSubdirectory().FullName, "hub-state.json");
            var (first, firstUrl) = HubServer.StartOnFreePortAsync(HubServer.DefaultDataFile, state).Result;
            // The client is registered and logged in against the first hub, and the phone is
            // closed before that hub stops.
            Home(newClient: true, hubUrl: firstUrl).Phone.Dispose();
            first.StopAsync().Wait();

            var (second, url) = HubServer.StartOnFreePortAsync(HubServer.DefaultDataFile, state).Result;
            using var _h = second;
            // Points the app at the second hub. Saving the details there works only if that hub
            // loaded the client from the shared state file.
            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", url);
            using var phone = TestHub.StartApp(out var screen);
            phone.Send("tap " + Num(screen, "\"MY ACCOUNT\""));
            phone.Send("type 5 Annie");
            Assert.Contains("Your details have been saved", phone.Send("tap 20"));
            phone.Send("tap 1");                                  // no popup left for the next test
        }

        [Fact]
        public void Postcode_lookup_fills_the_picked_address()
        {
            var (phone, screen, _) = Home(newClient: true);
            using var _p = phone;

            phone.Send("tap " + Num(screen, "\"MY ACCOUNT\""));
            phone.Send("type 14 ba1 2bb");
            // [15] looks up the typed postcode and opens a popup of addresses. Tapping [2] there
            // fills the address entries checked below.
            Assert.StartsWith("== popup SelectAddressPopUp ==", phone.Send("tap 15"));
            var details = phone.Send("tap 2");

            foreach (var field in new[] { "[10] Entry \"2 Park Lane\"", "[12] Entry \"Bath\"", "[13] Entry \"Somerset\"", "[14] Entry \"BA1 2BB\"" })
                Assert.Contains(field, details);
        }

        [Fact]
        public void Picked_photo_is_uploaded_and_shown_in_the_header()
        {
            var (phone, screen, _) = Home(newClient: true);
            using var _p = phone;
            var photo = Path.Combine(Directory.CreateTempSubdirectory().FullName, "me.png");
            File.WriteAllBytes(photo, [0x89, 0x50, 0x4E, 0x47]);

            phone.Send("tap " + Num(screen, "\"MY ACCOUNT\""));
            phone.Send("tap 4");                                  // the pencil
            Assert.Contains("== MyDetailsPage ==", phone.Send("tap 2"));     // nothing picked: no message
            phone.Send("tap 4");
            // Sets the photo the host's picker will return. The following tap on BROWSE PHOTOS
            // uploads it, and the image then points at the hub's ClientImages path.
            phone.Send("photo " + photo);
            Assert.Matches("CircleImage http://.*/hubapp/ClientImages/.*\\.png", phone.Send("tap 2"));   // BROWSE PHOTOS

            // Going back to the previous page shows the new photo in its header Grid, which is
            // input [1]. Line endings are normalised so the pattern's "\n" matches on every
            // platform.
            Assert.Matches("\\[1\\] Grid\n  CircleImage http://.*\\.png", phone.Send("back").ReplaceLineEndings("\n"));
        }

        [Fact]
        public void Deleted_account_is_logged_out_and_cannot_log_in()
        {
            var (phone, screen, client) = Home(newClient: true);
            using var _p = phone;

            phone.Send("tap " + Num(screen, "\"MY ACCOUNT\""));
            // [21] asks to delete the account, and [1] confirms. The next "tap 1" dismisses the
            // message, and LOGIN is looked up on the screen that tap prints.
            phone.Send("tap 21");
            Assert.Contains("Your account has been deleted", phone.Send("tap 1"));
            phone.Send("tap " + Num(phone.Send("tap 1"), "\"LOGIN\""));
            phone.Send("type 4 " + client.Email);
            phone.Send("type 5 " + client.Password);
            Assert.Contains("The email address or password you entered is incorrect", phone.Send("tap 6"));
            phone.Send("tap 1");                                  // no popup left for the next test
        }

        [Fact]
        public void About_and_terms_open_their_links()
        {
            var (phone, _, _) = Home();
            using var _p = phone;

            phone.Send("tap 1");
            Assert.Contains("[launcher] https://booking-portal.example/terms-conditions", phone.Send("tap 4"));   // TERMS & CONDITIONS
            phone.Send("tap 1");
            Assert.StartsWith("== AboutPage ==", phone.Send("tap 5"));
            Assert.Contains("[launcher] https://fabrikam.example/privacy/", phone.Send("tap 4"));
            Assert.Contains("[launcher] https://fabrikam.example/terms/", phone.Send("tap 5"));
        }

        [Fact]
        public void Closed_account_menus_and_left_pages_stop_following_the_client()
        {
            var app = NewPhone();
            var viewModel = new EXAppViewModel(false);
            var phone = new PhoneSession(TextWriter.Null);
            using var _p = phone;
            phone.Start(() => { app.MainPage = new NavigationPage(new MainPage2(viewModel, false)); return app; });
            // Counts the handlers on a private event by reading the compiler-generated field
            // behind it through reflection. A field holding null counts as 0.
            int Following(string clientEvent) => ((Delegate)typeof(EXAppViewModel).GetField(clientEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewModel))?.GetInvocationList().Length ?? 0;
            var before = (Following("ClientChanged"), Following("ClientInitiated"));

            // Each round opens the account menu and closes it, then opens the log-in page and goes
            // back. If every round left one handler subscribed, the counts would end two above
            // before and the assertion would fail.
            for (var i = 0; i < 2; i++)
            {
                phone.Send("tap " + Num(phone.Send("tap 1"), "\"CLOSE\""));
                phone.Send("tap " + Num(phone.Send("screen"), "\"LOGIN\""));
                phone.Send("back");
            }

            Assert.Equal(before, (Following("ClientChanged"), Following("ClientInitiated")));
        }

        [Fact]
        public void Logging_in_from_the_basket_keeps_the_basket()
        {
            var app = NewPhone();
            // CoreData is loaded on a pool thread and waited for before the view model is used.
            var viewModel = new EXAppViewModel(false) { CoreData = Task.Run(() => CoreDataService.Get()).Result };
            viewModel.Basket.Add(new Basket_AppointmentItem { ServiceID = "svc-cut-m", TeamMemberID = "tm-0002", Price = 25 });
            var phone = new PhoneSession(TextWriter.Null);
            using var _p = phone;
            phone.Start(() =>
            {
                app.MainPage = new NavigationPage(new BasketPage(viewModel));
                // The push is not awaited. The UI loop finishes it while Start waits for the app's
                // work to settle, so the log-in page sits above the basket.
                app.MainPage.Navigation.PushAsync(new LoginPage(viewModel, "", ""));   // the basket's LOG IN (once a date is picked)
                return app;
            });

            // After logging in, the app returns to the basket, which still lists the Gents Cut.
            Assert.Contains("Label \"Gents Cut\"", LogIn(phone));
            Assert.Equal("svc-cut-m", Assert.Single(viewModel.Basket.Data.Appointments.ApptItems).ServiceID);
            // Logging in stamps the basket with the client's id, and the basket still holds one
            // item.
            Assert.Equal(("cl-0001", 1), (viewModel.Basket.Data.ClientID, viewModel.BasketCount));
        }
    }
}
