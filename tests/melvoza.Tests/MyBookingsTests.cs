/*
 * Checks the client's bookings area end to end: listing, cancelling, rebooking, rescheduling and
 * checking in, refreshments paid against today's booking, a tapped booking reminder, feedback
 * after a booking, and the toast popup closing only itself. Helpers set up state at the hub
 * directly through the app's own services, or start a hub of its own on edited JSON data, and the
 * tests then drive the phone screen by screen. Buttons are located by their text below a booking's
 * date label, so a list holding several bookings resolves to the right one. Hub checks that await
 * run after the phone's using block has ended.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using BookingHub;
using melvoza.Models;
using melvoza.Services;
using melvoza.Views.PopUps;
using Microsoft.AspNetCore.Builder;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.StandIn;
using Mopups.Services;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>Jane's bookings on the phone: view, cancel, rebook, reschedule, check in; refreshments; feedback.</summary>
    public class MyBookingsTests
    {
        /// <summary>
        /// The salon ID used in every direct hub call and in the booking injected into the private
        /// hub's data.
        /// </summary>
        const string Salon = "d1a7c0de-0001-4000-8000-000000000001";

        /// <summary>The app started on the home page, Jane logged in from the LOGIN tile.</summary>
        static PhoneSession LogIn(int loginTile = 14)
        {
            // The default tile number, 14, suits the default brand's home page; the refreshments
            // test passes 12 for its brand.
            var phone = TestHub.StartApp(out _);
            phone.Send($"tap {loginTile}");
            // The login page's two fields are inputs 4 and 5 and its submit is 6.
            phone.Send("type 4 jane@example.com");
            phone.Send("type 5 password1");
            phone.Send("tap 6");
            return phone;
        }

        /// <summary>Avatar → AccountPopUp → MY BOOKINGS.</summary>
        static string MyBookings(PhoneSession phone)
        {
            // Asserting that MY BOOKINGS is input 2 before tapping it stops a changed popup from
            // sending the tap to another button.
            Assert.Contains("[2] AnimButton \"MY BOOKINGS\"", phone.Send("tap 1"));
            return phone.Send("tap 2");
        }

        /// <summary>The number of the first button with the text (below the label, if one is given).</summary>
        static string Button(string screen, string label, string text)
        {
            // With a label, lines are skipped up to the first one that equals Label "label" once
            // trimmed; with null, nothing is skipped. If the label never appears, every line is
            // skipped and First throws.
            var lines = screen.Split('\n').SkipWhile(l => label != null && l.Trim() != $"Label \"{label}\"");
            // A line such as "  [7] AnimButton \"REBOOK\"" is trimmed and cut at ']' to give "7".
            return lines.First(l => l.Trim().EndsWith($"] AnimButton \"{text}\"")).Trim().Split(']')[0].TrimStart('[');
        }

        /// <summary>Books Dan for a Gents Cut as Jane, straight at the hub.</summary>
        static async Task<string> Book(DateTime start)
        {
            // Books at the hub directly, bypassing the UI, with the start time written as
            // dd/MM/yyyy HH:mm in the invariant culture.
            var booked = await RensanorAPIService.API_MakeBooking(new APIRequest_MakeBooking_Obj
            {
                SalonID = Salon, ClientID = "cl-0001", RescheduleID = "",
                Request = new() { SelectedOptions = new() { ClientID = "cl-0001", Options = [new() { SalonID = Salon, ServiceID = "svc-cut-m", TeamMemberID = "tm-0004", StartDateTime = start.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) }] } },
            }, "");
            Assert.True(booked.Success, booked.Message);
            // On success the Message is returned; the reschedule test compares it with booking
            // IDs.
            return booked.Message;
        }

        /// <summary>A hub of its own whose data has a booking of Jane's today at the brand, under way (checked in: with the visit's order).</summary>
        static async Task<WebApplication> HubWithTodaysBooking(string accountCode, bool checkedIn)
        {
            var data = JsonNode.Parse(File.ReadAllText(HubServer.DefaultDataFile));
            var tenant = data["tenants"].AsArray().First(t => (string)t["accountCode"] == accountCode);
            // The later of midnight and thirty minutes ago, so the booking has started but stays
            // within today.
            var start = new[] { DateTime.Today, DateTime.Now.AddMinutes(-30) }.Max();
            // The earlier of 23:59 and thirty minutes ahead. At 00:10 this gives 00:00 to 00:40,
            // and at 23:50 it gives 23:20 to 23:59.
            var end = new[] { DateTime.Today.AddMinutes(1439), DateTime.Now.AddMinutes(30) }.Min();
            (tenant["bookings"] ??= new JsonArray()).AsArray().Add(new JsonObject
            {
                ["BookingID"] = "bk-today", ["OrderID"] = checkedIn ? "ord-today" : null, ["SalonID"] = Salon, ["ClientID"] = "cl-0001", ["Memo"] = "",
                ["Lines"] = new JsonArray(new JsonObject
                {
                    ["BookingLineId"] = "bk-today-1", ["ServiceID"] = "svc-blow", ["TeamMemberID"] = "tm-0003",
                    ["Start"] = start.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), ["End"] = end.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                }),
            });
            var file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToJsonString());
            // The caller owns the returned hub and disposes it; NewPhone then points a fresh phone
            // at it.
            var (hub, url) = await HubServer.StartOnFreePortAsync(file);
            TestHub.NewPhone(accountCode, url);
            return hub;
        }

        [Fact]
        public void My_bookings_list_past_bookings_and_offer_rebook_only_with_no_order_to_pay()
        {
            TestHub.NewPhone();
            using var phone = LogIn();

            var screen = MyBookings(phone);

            Assert.Contains("== MyBookingsPage ==", screen);
            // Everything from the Past bookings label on, so the checks below ignore today's and
            // future bookings.
            var past = screen.Substring(screen.IndexOf("Label \"Past bookings\""));
            Assert.Contains("Label \"Quantity: 2\"", past);                             // 20 November: tea on its order, £50 to pay
            // Exactly one line in the past section may end in a REBOOK button.
            Assert.Single(past.Split('\n'), l => l.EndsWith("AnimButton \"REBOOK\""));
            // That REBOOK must come after the 16 October label, so it belongs to the booking that
            // has no order.
            Assert.True(past.IndexOf("\"REBOOK\"") > past.IndexOf("On 16 October 2026"));  // no order

            Assert.Contains("Label \"Past bookings\"", phone.Send("tap 4"));                  // pulled to refresh: drawn again, a row each
            // The grid is read from the live page. Equal counts of children and row definitions
            // show the refresh rebuilt the rows rather than adding to the old ones.
            var bookings = Screen.CurrentPage(Microsoft.Maui.Controls.Application.Current).FindByName<Microsoft.Maui.Controls.Grid>("MyBookingsGrid");
            Assert.Equal(bookings.Children.Count, bookings.RowDefinitions.Count);
        }

        [Fact]
        public void My_bookings_of_leo001_show_the_bookings_and_their_buttons()
        {
            TestHub.NewPhone("leo001");
            using var phone = TestHub.StartApp(out _);
            phone.Send("tap 2");                                   // NOT NOW: the update prompt, at start and after logging in
            // Login tile, fields and submit are reached by fixed numbers for this brand's layout.
            phone.Send("tap 7");
            phone.Send("type 4 jane@example.com");
            phone.Send("type 5 password1");
            phone.Send("tap 6");
            phone.Send("tap 2");

            var screen = phone.Send("tap 7");
            Assert.Contains("Label \"On 16 October 2026\"", screen);
            Assert.Contains("AnimButton \"REBOOK\"", screen);
        }

        [Fact]
        public async Task Cancel_a_future_booking_and_its_slot_is_free_again()
        {
            TestHub.NewPhone();
            // A date far ahead, so the booking lists as future whenever the test runs.
            var start = new DateTime(2034, 3, 15, 11, 0, 0);
            await Book(start);
            using (var phone = LogIn())   // the UI loop runs only while it is used: awaits come after
            {
                var screen = MyBookings(phone);
                // The first tap 1 confirms the cancellation; the second closes the result and
                // gives back the list, which must no longer hold the booking.
                Assert.Contains("Would you like to cancel this booking?", phone.Send("tap " + Button(screen, "On 15 March 2034", "CANCEL BOOKING")));
                Assert.Contains("Label \"Booking cancelled\"", phone.Send("tap 1"));
                Assert.DoesNotContain("On 15 March 2034", phone.Send("tap 1"));
            }

            // Asks the hub for that day's slots for the same service and team member; the freed
            // 11:00 start must be offered again.
            var slots = await DataServices.GetTimeSlots(new APIREQUEST_FindAppointments
            {
                SalonID = Salon, FirstDate = "15/03/2034", Items = [new() { ServiceID = "svc-cut-m", TeammemberID = "tm-0004" }],
            });
            Assert.Contains(slots.TimeSlotDays.Single().TimeSlots, t => t.StartTime == start);
        }

        [Fact]
        public void Rebook_a_past_booking_fills_the_basket_with_its_services_and_team_member()
        {
            TestHub.NewPhone();
            using var phone = LogIn();
            var screen = MyBookings(phone);

            screen = phone.Send("tap " + Button(screen, "On 16 October 2026", "REBOOK"));

            Assert.Contains("== BasketPage ==", screen);
            Assert.Contains("Label \"Root Tint\"", screen);
            Assert.Contains("Label \"Blow Dry\"", screen);
            Assert.Equal(2, screen.Split("Label \"with Chloe\"").Length - 1);
            Assert.Contains("AnimButton \"SELECT A DATE\"", screen);
        }

        [Fact]
        public async Task Reschedule_a_future_booking_to_a_new_slot_replaces_it()
        {
            TestHub.NewPhone();
            // Keeps the returned booking ID to check below that it is gone.
            var old = await Book(new DateTime(2034, 3, 16, 14, 0, 0));
            using (var phone = LogIn())
            {
                var screen = phone.Send("tap " + Button(MyBookings(phone), "On 16 March 2034", "RESCHEDULE BOOKING"));
                Assert.Contains("Label \"with Dan\"", screen);
                Assert.Contains("== popup TimeSlotsPopUp ==", phone.Send("tap 5"));   // SELECT A DATE: the first day with a free slot
                // Tapping 1 picks the first slot offered and gives back the booking screen, whose
                // RESCHEDULE button is then found with no label.
                Assert.Contains("AnimButton \"RESCHEDULE BOOKING\"", screen = phone.Send("tap 1"));
                Assert.Contains("Label \"Booking completed\"", phone.Send("tap " + Button(screen, null, "RESCHEDULE BOOKING")));
                // Closes the completion screen before the phone is disposed.
                phone.Send("tap 2");
            }

            var bookings = await DataServices.GetAPIMyBookings("cl-0001");
            // The old booking ID must be gone from today's and future bookings.
            Assert.DoesNotContain(bookings.TodayBookings.Concat(bookings.FutureBookings), b => b.BookingID == old);
            // A single-line Gents Cut booking with the same team member must exist before 2034,
            // earlier than the old one, since the first free slot was chosen.
            Assert.Contains(bookings.TodayBookings.Concat(bookings.FutureBookings), b => b.Lines.Single() is { Description: "Gents Cut", TeamMember: "Dan" } && b.DateTime < new DateTime(2034, 1, 1));
        }

        [Fact]
        public async Task Check_in_at_the_salon_for_todays_booking()
        {
            // With no order on today's booking, check in is offered; await using stops the private
            // hub when the test ends.
            await using var hub = await HubWithTodaysBooking("dem001", checkedIn: false);
            using var phone = LogIn();
            var screen = MyBookings(phone);
            Assert.Contains("Label \"Check in available\"", screen);

            // The phone host reports this fixed location for the check in; the finally block
            // resets it to null so later tests get no location.
            PhoneHost.Location = new Location(51.3811, -2.3590);
            try
            {
                // The current hub URL is saved so it can be put back after the failed attempt.
                var url = Environment.GetEnvironmentVariable("BOOKINGHUB_URL");
                Environment.SetEnvironmentVariable("BOOKINGHUB_URL", "http://127.0.0.1:9/");    // the hub out of reach: the check in fails
                var failed = phone.Send("tap " + Button(screen, "Today's booking", "CHECK IN"));
                Assert.Contains("Connection refused", failed);
                Assert.DoesNotContain("Successful check in", failed);
                Environment.SetEnvironmentVariable("BOOKINGHUB_URL", url);
                // With the URL restored, TRY AGAIN on the failure screen gives back the list,
                // where CHECK IN is tried again.
                screen = phone.Send("tap " + Button(failed, null, "TRY AGAIN"));
                Assert.Contains("Label \"Successful check in\"", phone.Send("tap " + Button(screen, "Today's booking", "CHECK IN")));
            }
            finally
            {
                PhoneHost.Location = null;
            }
            // After the result is closed, the booking must read Checked in and offer no CHECK IN.
            screen = phone.Send("tap 1");
            Assert.Contains("Label \"Checked in\"", screen);
            Assert.DoesNotContain("\"CHECK IN\"", screen);
        }

        [Fact]
        public async Task Refreshments_ordered_from_the_tile_and_paid_show_on_todays_booking()
        {
            // The injected booking carries an order, and the refreshments paid below must then
            // show on today's booking.
            await using var hub = await HubWithTodaysBooking("cll001", checkedIn: true);
            using var phone = LogIn(loginTile: 12);

            Assert.Contains("== SundriesPage ==", phone.Send("tap 9"));           // REFRESHMENTS
            phone.Send("tap 5");
            phone.Send("tap 5");
            phone.Send("tap 9");                                                // tea, tea, sparkling water
            // The basket line shows the item count and the total from the hub's prices.
            Assert.Contains("Label \"3 items - £6.80\"", phone.Send("tap 12"));
            var form = phone.Send("tap 8");
            Assert.Contains("== MakePaymentPage ==", form);
            // Pays with a new card that is not saved.
            TestHub.PayWithNewCard(phone, form, "4242424242424242");
            Assert.Contains("Label \"Thank you for your order\"", phone.Send("tap 2"));
            phone.Send("tap 2");

            var today = MyBookings(phone);
            // Cuts the text at Past bookings, so only today's and future sections are searched.
            today = today.Substring(0, today.IndexOf("Past bookings"));
            // Each item's name and quantity must sit on adjacent lines.
            Assert.Contains("Label \"Tea\"\n  Label \"Quantity: 2\"", today);
            Assert.Contains("Label \"Sparkling Water\"\n  Label \"Quantity: 1\"", today);
        }

        [Fact]
        public async Task A_tapped_booking_reminder_opens_my_bookings_from_the_menu_home()
        {
            TestHub.NewPhone();
            await Book(new DateTime(2034, 3, 17, 10, 0, 0));
            // Logs in at service level before the app starts, so the app begins logged in.
            Assert.True((await ClientDataService.LogIn(new API_LogIn_Data { Email = "jane@example.com", Password = "password1" })).IsLoggedIn);
            // The main page type is static, so the finally block restores TILES for the tests that
            // follow.
            App.mainPageType = App.MainPageType.MENU;
            try
            {
                using var phone = TestHub.StartApp(out var home);
                Assert.Contains("[notification] #1 at ", home);                  // the reminder of the coming booking
                // "notification 1" opens the first reported notification.
                Assert.Contains("== MyBookingsPage ==", phone.Send("notification 1"));
            }
            finally { App.mainPageType = App.MainPageType.TILES; }
        }

        [Fact]
        public void Thumbs_down_after_a_booking_sends_private_feedback_and_goes_home()
        {
            // LoggedInWith logs in with one service and team member chosen; WithDate picks a date
            // on the basket screen; N finds an input's number by its text.
            var (phone, screen) = BasketTests.LoggedInWith(("Skin Test", "Chloe"));
            using var _ = phone;
            screen = BasketTests.WithDate(phone, phone.Send("tap " + BasketTests.N(screen, "GO TO BASKET (1)")));
            phone.Send("tap " + BasketTests.N(screen, "COMPLETE BOOKING"));
            // Tapping 2 after completing the booking brings the feedback question.
            Assert.Contains("HOW DID WE DO TODAY?", phone.Send("tap 2"));

            Assert.Contains("== InternalReviewPage ==", phone.Send("tap 4"));   // thumbs down
            // Input 4 is the review page's text field, and input 5 sends the feedback.
            phone.Send("type 4 The wait was long");

            Assert.Contains("Label \"Thank you for your feedback!\"", phone.Send("tap 5"));
            Thread.Sleep(5200);                                                 // the toast goes after 5 s
            Assert.StartsWith("== MainPage2 ==", phone.Send("screen"));
        }

        [Fact]
        public void A_toast_closes_itself_and_no_other_popup()
        {
            TestHub.NewPhone();
            using var phone = TestHub.StartApp(out _);

            // a popup opens over the toast
            ToastPopUpService.Toast("Thank you for your feedback!", 200).Wait();
            MopupService.Instance.PushAsync(new AlertPopup("Over the toast", "Ok")).Wait();
            // By 400 ms the toast's timer has run. The alert must still be on screen and the toast
            // gone from the stack, so the timer closed only the toast.
            Thread.Sleep(400);
            Assert.StartsWith("== popup AlertPopup ==", phone.Send("screen"));
            Assert.DoesNotContain(MopupService.Instance.PopupStack, p => p is ToastPopUp);

            // the toast is closed by other code before its time, then a popup opens
            MopupService.Instance.PopAllAsync().Wait();
            ToastPopUpService.Toast("Thank you for your feedback!", 200).Wait();
            MopupService.Instance.PopAllAsync().Wait();
            // An alert pushed afterwards must survive the toast's timer running out.
            MopupService.Instance.PushAsync(new AlertPopup("After the toast", "Ok")).Wait();
            Thread.Sleep(400);
            Assert.StartsWith("== popup AlertPopup ==", phone.Send("screen"));

            ToastPopUpService.Toast("Thank you for your feedback!", 200).Wait();
            // A toast that has just been shown is on the stack; PopAll then leaves the stack empty
            // for the next test.
            Assert.Contains(MopupService.Instance.PopupStack, p => p is ToastPopUp);
            MopupService.Instance.PopAllAsync().Wait();
        }
    }
}
