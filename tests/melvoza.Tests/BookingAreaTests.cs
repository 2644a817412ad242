/*
 * Books services through the home page by tapping inputs at known numbers or looking them up with
 * TestHub.Input and Tap. Each test first points the phone at an account, or at a hub with changed
 * data, through TestHub.NewPhone. It then starts the app with TestHub.StartApp or Home. The checks
 * cover the skin-test question that refuses or allows a colour, add-ons booked with it, a closed
 * day in the slot calendar, and a favourite kept across visits.
 */
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using melvoza.ViewModels;
using melvoza.Views;
using Microsoft.Maui.Controls;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>Booking on the phone from the home page (BOOK NOW [6], MEET THE TEAM [11]; on ServicesPage the header takes [1]-[3]): services, team members, skin-test questions, mandatory services, time slots, team bios and favourites.</summary>
    public class BookingAreaTests
    {
        /// <summary>
        /// Starts the app directly rather than through TestHub.StartApp, so no first screen is
        /// returned; the phone's output goes to the caller's writer, or is discarded without one.
        /// </summary>
        static PhoneSession Home(TextWriter output = null)
        {
            TestHub.NewPhone("dem001");
            var phone = new PhoneSession(output ?? TextWriter.Null);
            phone.Start(() => MauiProgram.CreateMauiApp().CreateApplication());
            return phone;
        }

        /// <summary>The number of the first input whose second line down (a calendar cell's week day, a month arrow) is the text.</summary>
        static string Tap(string screen, string text)
        {
            var lines = screen.Split('\n');
            // Checks the two lines after each input for an exact, trimmed Label "text", so "SUN"
            // finds a calendar cell and ">" a month arrow; unlike N it returns null when nothing
            // matches.
            var at = Enumerable.Range(0, lines.Length - 1).FirstOrDefault(i => lines[i].StartsWith('[') && lines.Skip(i + 1).Take(2).Any(l => l.Trim() == $"Label \"{text}\""), -1);
            return at < 0 ? null : lines[at].Split(']')[0].TrimStart('[');
        }

        [Fact]
        public void Scrolling_tay002_s_services_past_their_see_all_button_selects_the_last_category()
        {
            TestHub.NewPhone("tay002");
            using var phone = TestHub.StartApp(out _);
            phone.Send("tap 2");                                  // CLOSE: the new booking system's alert
            // Tap 6 is BOOK NOW.
            Assert.Contains("AnimButton \"SEE ALL SERVICES\"", phone.Send("tap 6"));

            var page = Screen.CurrentPage(Application.Current);
            // The scroll is posted onto the UI loop and runs while the following "screen" command
            // lets the phone settle; 300 down takes the list past SEE ALL SERVICES.
            Microsoft.Maui.Dispatching.UiLoop.Post(() => page.FindByName<ScrollView>("MainScroll").ScrollToAsync(0, 300, false));
            Assert.DoesNotContain("[exception]", phone.Send("screen"));
            // Exactly one header item is selected, and it is the last category, Treatments.
            Assert.Equal("Treatments", Screen.Of(Application.Current).Shown.OfType<melvoza.Controls.CategoryScrollHeader.ItemView>().Single(v => v.IsSelected).Text);
        }

        [Fact]
        public void Book_now_adds_a_cut_with_a_stylist_and_a_colour_after_its_questions_with_its_toner()
        {
            using var phone = Home();
            var services = phone.Send("tap 6");
            Assert.Contains("Label \"Full Head Colour\"", services);
            Assert.DoesNotContain("Toner", services);   // only booked with Full Head Colour

            var choose = phone.Send("tap 8");            // Ladies Cut & Finish: any or one of the four
            Assert.StartsWith("== popup SelectTMPopUp ==", choose);
            Assert.Contains("Label \"Any team member\"", choose);
            // Each team member option shows its duration and price.
            Assert.Contains("Label \"60 mins\"\n  Label \"£45.00\"", choose);
            // Tap 3 picks the option the basket later shows as Ben.
            Assert.Contains("\"GO TO BASKET (1)\"", phone.Send("tap 3"));
            phone.Send("tap 8");
            Assert.Contains("\"GO TO BASKET (1)\"", phone.Send("tap 3"));   // the same service again is not added

            Assert.Contains("\"CONTINUE\" (disabled)", phone.Send("tap 10"));   // Full Head Colour: the skin-test question
            phone.Send("tap 1");                                                // Yes, a reaction before
            // Answering yes refuses the colour; tap 1 closes the message and the question is
            // opened again.
            Assert.Contains("answered one  or more questions incorrectly", phone.Send("tap 3"));
            phone.Send("tap 1");
            phone.Send("tap 10");
            phone.Send("tap 2");                                                // No
            // With No, CONTINUE leads to the team member choice.
            Assert.StartsWith("== popup SelectTMPopUp ==", phone.Send("tap 3"));
            Assert.Contains("added to your basket automatically", phone.Send("tap 2"));   // Alice
            // Three items: the cut, the colour and the toner added automatically with it.
            Assert.Contains("\"GO TO BASKET (3)\"", phone.Send("tap 1"));

            var basket = phone.Send("tap 16");
            Assert.Contains("Label \"Ladies Cut & Finish\"\nLabel \"£45.00\"\n[4] TintedImage close_crc\nLabel \"with Ben\"", basket);
            Assert.Contains("Label \"Full Head Colour\"\nLabel \"£75.00\"\n[5] TintedImage close_crc\nLabel \"with Alice\"", basket);
            Assert.Contains("Label \"Toner\"\nLabel \"£15.00\"\n[6] TintedImage close_crc\nLabel \"with Any team member\"", basket);
            // £45.00 + £75.00 + £15.00 = £135.00; the toner has no team member chosen.
            Assert.Contains("Label \"From £135.00\"", basket);
        }

        /// <summary>From BOOK NOW, a Root Tint with Alice after its skin-test question: the screen that follows.</summary>
        static string RootTintWithAlice(PhoneSession phone, string home, string addButton)
        {
            var services = phone.Send("tap " + TestHub.Input(home, "Image booknow"));
            // The add button is the first after the Root Tint label, named ADD or BOOK depending
            // on the brand.
            phone.Send("tap " + Regex.Match(services[services.IndexOf("Label \"Root Tint\"")..], $@"\[(\d+)\] AnimButton ""{addButton}""").Groups[1].Value);
            phone.Send("tap 2");                                                // No
            // Tap 3 is CONTINUE after the No answer, leading to the team member choice where Alice
            // is picked.
            return phone.Send("tap " + TestHub.Input(phone.Send("tap 3"), "Alice"));
        }

        [Fact]
        public void A_colour_with_two_add_ons_asks_which_one_goes_with_it()
        {
            TestHub.NewPhone("reg001");                   // its Root Tint takes a Toner or a Gloss
            using var phone = TestHub.StartApp(out var home);
            var choice = RootTintWithAlice(phone, home, "ADD");
            Assert.StartsWith("== popup SelectMandatoryServicePopUp ==", choice);
            Assert.Contains("Label \"Toner\"", choice);
            // Picking Gloss and then GO TO BASKET (2) books the tint with Gloss instead of Toner.
            var basket = phone.Send("tap " + TestHub.Input(phone.Send("tap " + TestHub.Input(choice, "Label \"Gloss\"")), "GO TO BASKET (2)"));
            Assert.Contains("Label \"Root Tint\"\nLabel \"£50.00\"", basket);
            Assert.Contains("Label \"Gloss\"\nLabel \"£18.00\"", basket);
        }

        [Fact]
        public void Rhb003_opens_the_basket_once_the_add_on_is_picked()
        {
            // Adds a tenant with its own token and account code, and with "like" set to reg001, to
            // the hub's data before the phone is pointed at it; it then offers the same Root Tint
            // choice with BOOK buttons.
            TestHub.NewPhone("rhb003", TestHub.StartHub(d => d["tenants"].AsArray().Add(new JsonObject { ["token"] = "<API_TOKEN_RHB003>", ["accountCode"] = "rhb003", ["like"] = "reg001" })));
            using var phone = TestHub.StartApp(out var home);
            var choice = RootTintWithAlice(phone, home, "BOOK");
            Assert.StartsWith("== popup SelectMandatoryServicePopUp ==", choice);
            // While the add-on choice is open the basket has not been opened; picking Gloss opens
            // it.
            Assert.IsNotType<BasketPage>(Screen.CurrentPage(Application.Current));

            var basket = phone.Send("tap " + TestHub.Input(choice, "Label \"Gloss\""));
            Assert.StartsWith("== BasketPage ==", basket);
            Assert.Contains("Label \"Gloss\"\nLabel \"£18.00\"", basket);
        }

        [Fact]
        public void A_service_under_a_pound_shows_its_price()
        {
            // The hub's data is changed before the app starts so one service costs 0.50, which the
            // list must show in full.
            TestHub.NewPhone("dem001", TestHub.StartHub(d => d["tenants"][0]["salons"][0]["Services"][1]["DefaultPrice"] = "0.50"));
            using var phone = TestHub.StartApp(out var home);

            Assert.Contains("Label \"Gents Cut\"\nLabel \"£0.50\"", phone.Send("tap " + TestHub.Input(home, "Image booknow")));
        }

        [Fact]
        public void Basket_date_picks_a_slot_after_a_closed_sunday_and_shows_it()
        {
            using var phone = Home();
            phone.Send("tap 6");
            phone.Send("tap 9");                         // Gents Cut
            phone.Send("tap 2");                         // Ben
            // Tap 16 opens the basket, where input 5 is SELECT A DATE.
            Assert.Contains("[5] AnimButton \"SELECT A DATE\"", phone.Send("tap 16"));

            var screen = phone.Send("tap 5");
            // The next Sunday counting today; when it falls in the next month, the calendar is
            // first moved on with its > arrow.
            var sunday = Enumerable.Range(0, 7).Select(d => DateTime.Today.AddDays(d)).First(d => d.DayOfWeek == DayOfWeek.Sunday);
            if (sunday.Month != DateTime.Today.Month)
                screen = phone.Send("tap " + Tap(screen, ">"));
            screen = phone.Send("tap " + Tap(screen, "SUN"));
            Assert.Contains("Label \"No appointments\"", screen);
            Assert.Contains("Label \"Salon is closed\"", screen);

            screen = phone.Send("tap 1");                // find next available day: the Monday
            Assert.Contains("with Benny", screen);
            // The third line of the slot list dump is the first slot's time range, checked as
            // HH:mm - HH:mm and reused against the basket.
            var slot = screen.Split('\n')[2];
            Assert.Matches("^Label \"[0-9:]{5} - [0-9:]{5}\"$", slot);

            var basket = phone.Send("tap 1");
            // The basket shows the Monday after the closed Sunday, the chosen slot, and CHANGE
            // DATE at the number SELECT A DATE had.
            Assert.Contains($"Label \"{sunday.AddDays(1):d MMMM yyyy}\"\n{slot}\n[5] AnimButton \"CHANGE DATE\"", basket);
        }

        [Fact]
        public void Meet_the_team_keeps_a_favourite_shows_a_bio_and_books_with_the_stylist()
        {
            // Captures the phone's output so the end of the test can check that no exception was
            // logged.
            var output = new StringWriter();
            using var phone = Home(output);
            // The first visit shows a hint about the stars; tap 1 closes it.
            Assert.Contains("Click on the stars", phone.Send("tap 11"));
            phone.Send("tap 1");
            Assert.Contains("[8] TintedImage star_full", phone.Send("tap 8"));   // Ben
            phone.Send("back");
            var team = phone.Send("tap 11");             // no hint the second time; the star stays
            Assert.StartsWith("== MeetTheTeamPage ==", team);
            Assert.Contains("[8] TintedImage star_full", team);

            // Tap 7 opens Ben's bio, next to his star at 8.
            var bio = phone.Send("tap 7");
            Assert.StartsWith("== popup BioPopUp ==", bio);
            Assert.Contains("Label \"Ben Carter\"\nLabel \"Cutting and styling\"", bio);
            phone.Send("tap 1");

            var services = phone.Send("tap 9");          // BOOK with Ben: his services, no team member choice
            Assert.Contains("== ServicesPage ==", services);
            Assert.DoesNotContain("Full Head Colour", services);
            Assert.Contains("\"GO TO BASKET (1)\"", phone.Send("tap 10"));   // Gents Cut
            // Tap 14 opens the basket, holding Gents Cut at £25.00 with Ben.
            Assert.Contains("Label \"Gents Cut\"\nLabel \"£25.00\"\n[4] TintedImage close_crc\nLabel \"with Ben\"", phone.Send("tap 14"));
            Assert.DoesNotContain("[exception]", output.ToString());
        }
    }
}
