/*
 * Drives the app through a PhoneSession whose text commands (tap, type, go, back, screen) each
 * return a dump of the resulting screen, where inputs appear as numbered lines such as [5]
 * AnimButton "SELECT". The tests find those numbers with N or regexes instead of fixing them.
 * LoggedInAt resets the phone for an account before LoggedIn starts the app, and Add and WithDate
 * then fill and date the basket. Post plays the web view's part in checkout forms, and its
 * redirect is fed back with go. When reads the basket's slot in the same shape Bookings formats
 * hub bookings, so a substring check suffices.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using melvoza.Services;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>The basket: review, promo code, notes, upgrades, booking without payment, the hosted checkout, the card form
    /// with 3-D Secure, the refreshments basket.</summary>
    public class BasketTests
    {
        /// <summary>The app from the demo salon's home, logged in as jane, with the given services added (name and team member) from BOOK NOW.</summary>
        internal static (PhoneSession Phone, string Screen) LoggedInWith(params (string Service, string TeamMember)[] services) => LoggedInAt("dem001", services);

        /// <summary>The app from a brand's home, logged in as jane, with the given services added from BOOK NOW.</summary>
        internal static (PhoneSession Phone, string Screen) LoggedInAt(string accountCode, params (string Service, string TeamMember)[] services)
        {
            // The phone must be pointed at the account before StartApp, which opens the home of
            // whatever brand the phone was last set to.
            TestHub.NewPhone(accountCode);
            return LoggedIn(services);
        }

        /// <summary>The app from the home of the phone's brand and hub, logged in as jane, with the given services added from BOOK NOW.</summary>
        static (PhoneSession Phone, string Screen) LoggedIn(params (string Service, string TeamMember)[] services)
        {
            var phone = TestHub.StartApp(out var screen);
            // A home that shows a LOGIN label is tapped directly; otherwise the login is reached
            // through input 1's menu, which holds LOG IN.
            if (screen.Contains("Label \"LOGIN\""))
                phone.Send("tap " + N(screen, "LOGIN"));
            else
                phone.Send("tap " + N(phone.Send("tap 1"), "LOG IN"));     // the avatar's account menu
            // Inputs 4 and 5 are taken as the login form's email and password; SUBMIT is then
            // looked up in a fresh dump taken after both are filled.
            phone.Send("type 4 jane@example.com");
            phone.Send("type 5 password1");
            screen = phone.Send("tap " + N(phone.Send("screen"), "SUBMIT"));
            // With no services the logged-in home is returned as it is, which the refreshments
            // test relies on.
            return (phone, services.Length > 0 ? Add(phone, screen, services) : screen);
        }

        /// <summary>Adds the services from the home's BOOK NOW.</summary>
        static string Add(PhoneSession phone, string home, params (string Service, string TeamMember)[] services)
        {
            // The BOOK NOW tile is recognised by the booknow image on the line below its number;
            // Groups[1] is that number.
            var screen = phone.Send("tap " + Regex.Match(home, @"\[(\d+)\] MainPageTile\n  Image booknow").Groups[1].Value);
            foreach (var (service, teamMember) in services)
            {
                // Searching from the service's label onward makes the first ADD after it the
                // service's own button; tapping it opens the team member choice, where N finds the
                // named member before the next pass.
                var add = Regex.Match(screen[screen.IndexOf($"Label \"{service}\"")..], @"\[(\d+)\] AnimButton ""ADD""").Groups[1].Value;
                screen = phone.Send("tap " + N(phone.Send("tap " + add), teamMember));
            }
            return screen;
        }

        /// <summary>The number of the first input showing the text (or placeholder) on its line or on a line of its content below it.</summary>
        internal static string N(string screen, string text)
        {
            var lines = screen.Split('\n');
            // Takes each line starting with '[' (an input) with the indented lines below it, and
            // accepts the first where any line holds a quote followed by the text, matching a
            // label or button by its start, or ends with the text in parentheses, as a placeholder
            // shows. So "GO TO BASKET" would also match "GO TO BASKET (2)". First throws when
            // nothing matches, failing the test at the lookup.
            var at = Enumerable.Range(0, lines.Length).First(i => lines[i].StartsWith('[') && lines.Skip(i).Take(1).Concat(lines.Skip(i + 1).TakeWhile(l => l.StartsWith(' '))).Any(l => l.Contains($"\"{text}") || l.EndsWith($"({text})")));
            // The number is the text between '[' and the first ']', returned as a string ready to
            // append to "tap ".
            return lines[at].Split(']')[0].TrimStart('[');
        }

        /// <summary>Picks the first free time slot from the basket's "select a date".</summary>
        internal static string WithDate(PhoneSession phone, string screen) => phone.Send("tap " + N(phone.Send("tap " + N(screen, "SELECT A DATE")), "SELECT"));

        /// <summary>The web view's page is posted as the user fills it in; returns where it sends the web view.</summary>
        static string Post(string screen, string page, params (string Name, string Value)[] fields)
        {
            // Takes the first link to /Checkout/ followed by the page name; the name goes into the
            // regex unescaped, so it is used only with plain words such as ExternalPayment and
            // ThreeDSecure.
            var url = Regex.Match(screen, @"http://\S*/Checkout/" + page + @"\S*").Value;
            var form = fields.ToDictionary(f => f.Name, f => f.Value);
            // For ExternalPayment the data query parameter moves into the form body and is cut off
            // the URL, so the post carries it with the card fields; cutting at "&data=" expects
            // data not to be the first parameter.
            if (page == "ExternalPayment")
            {
                var query = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query);
                form["data"] = query["data"];
                url = url[..url.IndexOf("&data=")];
            }
            // Redirects are not followed, so the response's Location header, where the checkout
            // would send the web view next, comes back for the test to hand to the phone with go.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            return http.PostAsync(url, new FormUrlEncodedContent(form)).Result.Headers.Location.ToString();
        }

        /// <summary>jane's coming bookings in the hub, one line each (off the UI loop, which only runs while the phone settles).</summary>
        static List<string> Bookings() => Task.Run(() => DataServices.GetAPIMyBookings("cl-0001")).Result is var b
            ? b.TodayBookings.Concat(b.FutureBookings).SelectMany(x => x.Lines.Select(l => $"{x.DateTime:d MMMM yyyy} {l.StartTime.PadLeft(5, '0')} - {l.EndTime.PadLeft(5, '0')} {l.Description}")).ToList() : null;

        /// <summary>
        /// Joins the basket's date and time labels, which sit on consecutive lines, into "d MMMM
        /// yyyy HH:mm - HH:mm". Bookings pads its times to five characters, turning 9:00 into
        /// 09:00, so "{when} Service" can be found among its lines.
        /// </summary>
        static string When(string screen) => Regex.Match(screen, @"Label ""(\d+ \w+ \d{4})""\nLabel ""(\d\d:\d\d - \d\d:\d\d)""").Result("$1 $2");

        [Fact]
        public void Basket_with_an_upgrade_and_a_removed_item_books_without_payment()
        {
            // Two services with Chloe, of which the basket offers Blow Dry once as the treatment's
            // upgrade.
            var (phone, screen) = LoggedInWith(("Skin Test", "Chloe"), ("Conditioning Treatment", "Chloe"));
            using var _ = phone;

            screen = phone.Send("tap " + N(screen, "GO TO BASKET (2)"));
            Assert.Single(Regex.Matches(screen, "Label \"Add Blow Dry\""));   // the upgrade of the treatment, once
            screen = phone.Send("tap " + N(screen, "Add Blow Dry"));
            // Accepting the upgrade adds Blow Dry to the total and takes the offer away.
            Assert.Contains("Label \"From £48.00\"", screen);
            Assert.DoesNotContain("Add Blow Dry", screen);

            foreach (var service in new[] { "Conditioning Treatment", "Blow Dry" })
            {
                // The remove button is the first close_crc image after the service's label; its
                // tap asks for confirmation, which tap 1 accepts.
                var remove = Regex.Match(screen[screen.IndexOf($"Label \"{service}\"")..], @"\[(\d+)\] TintedImage close_crc").Groups[1].Value;
                Assert.Contains($"remove \\n{service} from your basket?", phone.Send("tap " + remove));
                screen = phone.Send("tap 1");
            }
            // Only Skin Test remains, at £0.00, so the booking goes through COMPLETE BOOKING with
            // no payment step.
            Assert.Contains("Label \"From £0.00\"", screen);

            screen = WithDate(phone, screen);
            Assert.Contains("Please arrive five minutes before your appointment.", screen);
            screen = phone.Send("tap " + N(screen, "Read more"));
            Assert.Contains("\"Collapse\"", screen);
            // The notes' close button is told apart from the items' remove buttons, which are
            // followed by a "with ..." label, by the negative lookahead.
            screen = phone.Send("tap " + Regex.Match(screen, @"\[(\d+)\] TintedImage close_crc\n(?!Label ""with)").Groups[1].Value);
            Assert.DoesNotContain("Please arrive", screen);
            var when = When(screen);

            Assert.Contains("Label \"Booking completed\"", phone.Send("tap " + N(screen, "COMPLETE BOOKING")));
            Assert.Contains("THANK YOU FOR YOUR BOOKING!", phone.Send("tap 2"));   // the review page
            // The hub's record of jane's bookings holds the same date and slot the basket showed.
            Assert.Contains($"{when} Skin Test", Bookings());
        }

        [Fact]
        public void A_phone_in_German_prices_the_basket_books_the_slot_and_adds_it_to_the_calendar()
        {
            var (culture, threadCulture) = (CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture);
            // Both cultures are set so that code on other threads, such as Bookings' Task.Run,
            // formats as de-DE too; the finally restores both so later tests keep their culture.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // 12,50 and 31.12.2026
            try
            {
                var (phone, screen) = LoggedInWith(("Skin Test", "Chloe"), ("Conditioning Treatment", "Chloe"));
                using var _ = phone;
                screen = phone.Send("tap " + N(screen, "GO TO BASKET (2)"));
                // Prices stay in pounds with a point under de-DE; the two services together come
                // to £20.00.
                Assert.Contains("Label \"From £20.00\"", screen);
                // Removing the treatment leaves only the free Skin Test, so the booking completes
                // without payment.
                phone.Send("tap " + Regex.Match(screen[screen.IndexOf("Label \"Conditioning Treatment\"")..], @"\[(\d+)\] TintedImage close_crc").Groups[1].Value);
                screen = WithDate(phone, phone.Send("tap 1"));
                var when = When(screen);

                Assert.Contains("Label \"Booking completed\"", phone.Send("tap " + N(screen, "COMPLETE BOOKING")));
                // when[..^8] drops the eight characters " - HH:mm", leaving "d MMMM yyyy HH:mm",
                // which ParseExact reads with the current culture; the calendar entry must start
                // with that moment as yyyy-MM-dd HH:mm followed by a dash.
                Assert.Contains($"[calendar] Skin Test at Demo Salon: {DateTime.ParseExact(when[..^8], "d MMMM yyyy HH:mm", null):yyyy-MM-dd HH:mm}-", phone.Send("tap 1"));
                Assert.Contains($"{when} Skin Test", Bookings());
            }
            finally
            {
                (CultureInfo.CurrentCulture, CultureInfo.DefaultThreadCurrentCulture) = (culture, threadCulture);
            }
        }

        [Fact]
        public void Two_services_go_into_the_calendar_event_a_line_each()
        {
            // The hub is started with one service's DefaultPrice changed before the phone is
            // pointed at it, so both services can be booked through COMPLETE BOOKING.
            TestHub.NewPhone("dem001", TestHub.StartHub(d => d["tenants"][0]["salons"][0]["Services"][8]["DefaultPrice"] = "0.00"));   // a free treatment
            // LoggedIn rather than LoggedInWith keeps this phone and hub instead of resetting to
            // the default one.
            var (phone, screen) = LoggedIn(("Skin Test", "Chloe"), ("Conditioning Treatment", "Chloe"));
            using var _ = phone;
            screen = WithDate(phone, phone.Send("tap " + N(screen, "GO TO BASKET (2)")));
            phone.Send("tap " + N(screen, "COMPLETE BOOKING"));

            // The calendar event lists each service with its team member, every line ended by
            // Environment.NewLine.
            Assert.Contains("Skin Test with Chloe" + Environment.NewLine + "Conditioning Treatment with Chloe" + Environment.NewLine, phone.Send("tap 1"));
        }

        [Fact]
        public void Any_team_member_then_a_named_one_offers_an_option_per_team_member()
        {
            var (phone, screen) = LoggedInWith(("Ladies Cut & Finish", "Any team member"), ("Conditioning Treatment", "Chloe"));
            using var _ = phone;

            var slots = phone.Send("tap " + N(phone.Send("tap " + N(screen, "GO TO BASKET (2)")), "SELECT A DATE"));
            // Picks the SELECT button in the slot block labelled "with Dan"; [^\[]* stops the
            // match from crossing another input.
            var basket = phone.Send("tap " + Regex.Match(slots, @"Label ""with Dan""[^\[]*\[(\d+)\] AnimButton ""SELECT""").Groups[1].Value);

            // The chosen slot puts Dan on the cut that was booked with any team member.
            Assert.Contains("Label \"Ladies Cut & Finish\"\nLabel \"£45.00\"\n[4] TintedImage close_crc\nLabel \"with Dan\"", basket);
        }

        [Fact]
        public void Time_slot_calendar_notes_the_day_booked_in_the_same_run()
        {
            var (phone, screen) = LoggedInWith(("Skin Test", "Chloe"));
            using var _ = phone;
            screen = WithDate(phone, phone.Send("tap " + N(screen, "GO TO BASKET (1)")));
            // The day of the month without a leading zero, as the calendar cells label it.
            var day = When(screen).Split(' ')[0];
            phone.Send("tap " + N(screen, "COMPLETE BOOKING"));
            phone.Send("tap 2");

            // Back on the home, the same service is added again within the same run.
            screen = Add(phone, phone.Send("back"), ("Skin Test", "Chloe"));
            var calendar = phone.Send("tap " + N(phone.Send("tap " + N(screen, "GO TO BASKET (1)")), "SELECT A DATE"));
            // Parsed as (label == day) == booked: with false it returns the first cell of another
            // day, with true the booked day's cell.
            string Cell(string screen, bool booked) => Regex.Matches(screen, @"\[(\d+)\] CellView\n  Label ""(\d+)""").First(c => c.Groups[2].Value == day == booked).Groups[1].Value;
            // A different day is selected first, so the next tap moves the selection onto the
            // booked day, whose slot list carries the note.
            var other = phone.Send("tap " + Cell(calendar, false));
            Assert.Contains("Label \"You already have a booking today\"", phone.Send("tap " + Cell(other, true)));
        }

        [Fact]
        public void Promo_code_then_a_declined_deposit_and_a_Klarna_payment_through_the_hosted_checkout()
        {
            var (phone, screen) = LoggedInWith(("Ladies Cut & Finish", "Alice"));
            using var _ = phone;
            screen = WithDate(phone, phone.Send("tap " + N(screen, "GO TO BASKET (1)")));

            // An unknown code shows an error, closed with tap 1, before a valid one is typed into
            // the same field.
            phone.Send($"type {N(screen, "Promo code")} BOGUS");
            Assert.Contains("Label \"Invalid promo code.\"", phone.Send("tap " + N(screen, "APPLY")));
            phone.Send("tap 1");
            phone.Send($"type {N(screen, "Promo code")} WELCOME10");
            Assert.Contains("Promotion WELCOME10 has been applied successfully.", phone.Send("tap " + N(screen, "APPLY")));
            screen = phone.Send("tap 1");
            // WELCOME10 takes £4.50, a tenth, off the £45.00 subtotal, leaving £40.50.
            Assert.Contains("Label \"Subtotal: \"\nLabel \"£45.00\"\nLabel \"Applied promotion: \"\nLabel \"-£4.50\"", screen);
            var when = When(screen);

            var checkout = phone.Send("tap " + N(screen, "PAY DEPOSIT £8.10"));
            Assert.Contains("== StripeExpressCheckoutPage ==", checkout);
            // The URL-encoded data carries "amount":8.1; £8.10 is a fifth of £40.50.
            Assert.Contains("%22amount%22%3A8.1%2C", checkout);
            // The card posted here is one the test expects to be declined; go sends the web view
            // to the redirect, which shows the decline.
            var declined = phone.Send("go " + Post(checkout, "ExternalPayment", ("cardnumber", "4000000000000002"), ("expiry", "12/30"), ("cvc", "123")));
            Assert.Contains("Label \"Your card was declined.\"", declined);
            screen = phone.Send("tap 1");

            // After the decline the basket offers a Klarna button; its checkout asks for klarna
            // and is posted with no card fields.
            checkout = phone.Send("tap " + Regex.Match(screen, @"\[(\d+)\] AnimImageButton klarnabtn").Groups[1].Value);
            Assert.Contains("%22requestedpaymentmethod%22%3A%22klarna%22", checkout);
            Assert.Contains("Label \"Thank you for your booking!\"", phone.Send("go " + Post(checkout, "ExternalPayment")));
            // The first tap 1 adds the appointment to the calendar, the next one moves on to the
            // review page.
            var calendar = phone.Send("tap 1");
            Assert.Contains("[calendar] Ladies Cut & Finish at Demo Salon:", calendar);
            Assert.Contains("Appointment added to your calendar successfully.", calendar);
            Assert.Contains("THANK YOU FOR YOUR PAYMENT!", phone.Send("tap 1"));
            Assert.Contains($"{when} Ladies Cut & Finish", Bookings());
        }

        [Fact]
        public void Card_form_reports_a_failed_3D_Secure_pays_with_a_saved_new_card_then_offers_it()
        {
            var (phone, screen) = LoggedInAt("cll001", ("Gents Cut", "Dan"));   // a salon without the hosted checkout
            using var _ = phone;
            screen = WithDate(phone, phone.Send("tap " + N(screen, "GO TO BASKET (1)")));
            var when = When(screen);

            // £5.00 is a fifth of Gents Cut's £25.00; cll001 shows an in-app card form instead of
            // a web checkout.
            var form = phone.Send("tap " + N(screen, "PAY DEPOSIT £5.00"));
            Assert.Contains("Label \"Pay £5.00\"", form);
            TestHub.PayWithNewCard(phone, form, "4000 0025 0000 3155");
            var secure = phone.Send("tap 2");                               // touchless: maybe later
            Assert.StartsWith("== popup WebViewPopUp ==", secure);
            Assert.StartsWith("== popup WebViewPopUp ==", phone.Send("back"));   // the back button leaves 3-D Secure open
            // Posting outcome=failed to ThreeDSecure gives a redirect the phone reports as
            // unauthenticated; tap 1 then returns to the basket.
            Assert.Contains("could not be authenticated", phone.Send("go " + Post(secure, "ThreeDSecure", ("outcome", "failed"))));
            screen = phone.Send("tap 1");
            Assert.Contains("== BasketPage ==", screen);

            form = phone.Send("tap " + N(screen, "PAY IN FULL £25.00"));
            Assert.Contains("Label \"Pay £25.00\"", form);
            // save: true keeps the new card, which the next booking offers by its last four
            // digits.
            Assert.Contains("Label \"Thank you for your booking!\"", TestHub.PayWithNewCard(phone, form, "4242 4242 4242 4242", save: true));
            Assert.Contains($"{when} Gents Cut", Bookings());

            Assert.Contains("THANK YOU FOR YOUR PAYMENT!", phone.Send("tap 2"));   // the review page
            screen = WithDate(phone, phone.Send("tap " + N(Add(phone, phone.Send("back"), ("Blow Dry", "Chloe")), "GO TO BASKET (1)")));
            var payment = phone.Send("tap " + N(screen, "PAY DEPOSIT £5.60"));
            Assert.Contains("AnimButton \"PAY WITH SAVED CARD 1\\n\\nXXXX - XXXX - XXXX - 4242", payment);
            Assert.Contains("Label \"Thank you for your booking!\"", phone.Send("tap " + N(payment, "PAY WITH SAVED CARD 1")));
            // When(screen) reads the new basket's slot, not the earlier one held in when.
            Assert.Contains($"{When(screen)} Blow Dry", Bookings());
        }

        [Fact]
        public void Reserving_by_card_books_and_saves_the_card_at_the_checkout_without_payment_and_asks_for_a_review()
        {
            var (phone, screen) = LoggedInAt("hab002", ("Blow Dry", "Chloe"));
            using var _ = phone;
            screen = WithDate(phone, phone.Send("tap " + N(screen, "GO TO BASKET (1)")));
            var when = When(screen);

            var checkout = phone.Send("tap " + N(screen, "RESERVE BY CARD"));
            // The checkout data sets allowsetup to true, so the card is set up with no payment
            // taken.
            Assert.Contains("%22allowsetup%22%3Atrue", checkout);
            var done = phone.Send("go " + Post(checkout, "ExternalPayment", ("cardnumber", "4242424242424242"), ("expiry", "12/30"), ("cvc", "123")));
            Assert.Contains("Please leave a review!", done);
            // The review link opens outside the app, which the phone logs as [launcher] with its
            // URL.
            Assert.Contains("[launcher] https://reviews.example/review", phone.Send("tap " + N(done, "LEAVE A REVIEW")));
            Assert.Contains($"{when} Blow Dry", Bookings());
            // The saved card is read back from the service off the UI loop, as Bookings does.
            Assert.Equal("4242", Task.Run(() => RensanorAPIService.API_GetSavedCards("cl-0001")).Result.Cards.Single().Last4);
        }

        [Fact]
        public void Refreshments_basket_changes_quantities_and_pays_by_card_with_3D_Secure()
        {
            var (phone, home) = LoggedInAt("cll001");
            using var _ = phone;
            var screen = phone.Send("tap " + N(home, "REFRESHMENTS"));
            // Counter closes over screen, so it searches whatever page screen holds at the call
            // for the + or - label after the item's name: first the refreshments page, later the
            // basket.
            string Counter(string item, string sign) => Regex.Match(screen[screen.IndexOf($"Label \"{item}\"")..], $@"\[(\d+)\] Label ""{Regex.Escape(sign)}""").Groups[1].Value;
            phone.Send("tap " + Counter("Tea", "+"));
            phone.Send("tap " + Counter("Latte", "+"));
            screen = phone.Send("tap " + N(screen, "GO TO BASKET"));
            // One Tea and one Latte come to £5.70; one more Tea makes £8.20, so Tea is £2.50 and
            // Latte £3.20; removing the Latte leaves two Teas at £5.00.
            Assert.Contains("Label \"2 items - £5.70\"", screen);

            screen = phone.Send("tap " + Counter("Tea", "+"));
            Assert.Contains("Label \"3 items - £8.20\"", screen);
            // Going below one Latte asks to remove it, confirmed with tap 1.
            Assert.Contains("remove \\nLatte from your basket?", phone.Send("tap " + Counter("Latte", "-")));
            screen = phone.Send("tap 1");
            Assert.Contains("Label \"2 items - £5.00\"", screen);

            // Pay reads screen, the basket, so it can run again after the failed attempt; tap 2
            // reaches the 3-D Secure popup, and the post's redirect is fed back with go.
            string Pay(string outcome)
            {
                TestHub.PayWithNewCard(phone, phone.Send("tap " + N(screen, "PAY £5.00")), "4000 0025 0000 3155");
                return phone.Send("go " + Post(phone.Send("tap 2"), "ThreeDSecure", ("outcome", outcome)));
            }
            Assert.Contains("could not be authenticated", Pay("failed"));
            screen = phone.Send("tap 1");
            Assert.Contains("Label \"Thank you for your order\"", Pay("succeeded"));
            // Once the order is done, tap 2 returns to the home page, MainPage2.
            Assert.StartsWith("== MainPage2 ==", phone.Send("tap 2"));
        }
    }
}
