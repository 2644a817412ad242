using melvoza.Models;
using melvoza.Services;
using melvoza.ViewModels;
using melvoza.Views;
using melvoza.Views.PopUps;
using Microsoft.Maui.Controls;
using Mopups.Services;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>Booking on the phone: services, team members, skin-test questions, mandatory services, time slots, team bios.</summary>
    public class BookingAreaTests
    {
        static async Task<(PhoneSession Phone, string Screen, EXAppViewModel ViewModel)> Show(Func<EXAppViewModel, Page> page, Func<EXAppViewModel, Task> before = null)
        {
            var app = TestHub.NewPhone("dem001");
            var viewModel = new EXAppViewModel(false) { CoreData = await CoreDataService.Get() };
            if (before != null) await before(viewModel);
            var phone = new PhoneSession(TextWriter.Null);
            var screen = phone.Start(() => { app.MainPage = new NavigationPage(page(viewModel)); return app; });
            return (phone, screen, viewModel);
        }

        /// <summary>The number of the first input whose second line down (a calendar cell's week day, a month arrow) is the text.</summary>
        static string Tap(string screen, string text)
        {
            var lines = screen.Split('\n');
            var at = Enumerable.Range(0, lines.Length - 1).FirstOrDefault(i => lines[i].StartsWith('[') && lines.Skip(i + 1).Take(2).Any(l => l.Trim() == $"Label \"{text}\""), -1);
            return at < 0 ? null : lines[at].Split(']')[0].TrimStart('[');
        }

        static List<Basket_AppoointmentItem> Items(EXAppViewModel viewModel) => viewModel.Basket.Data.Appointments.ApptItems;

        [Fact]
        public async Task Services_list_by_category_and_add_with_the_chosen_team_member()
        {
            var (phone, screen, viewModel) = await Show(v => new ServicesPage(v, new BoolPlusString { Success = false, Message = "" }));
            using var _ = phone;

            Assert.Contains("Label \"Full Head Colour\"", screen);
            Assert.DoesNotContain("Toner", screen);   // only booked with Full Head Colour
            Assert.Contains("[5] AnimButton \"ADD\"", screen);

            var choose = phone.Send("tap 5");          // Ladies Cut & Finish: any or one of the four
            Assert.StartsWith("== popup SelectTMPopUp ==", choose);
            Assert.Contains("Label \"Any team member\"", choose);
            Assert.Contains("Label \"60 mins\"", choose);
            Assert.Contains("Label \"£45.00\"", choose);

            Assert.Contains("\"GO TO BASKET (1)\"", phone.Send("tap 2"));
            Assert.Equal(("svc-cut-l", "tm-0001", 45.0), (Items(viewModel)[0].ServiceID, Items(viewModel)[0].TeamMemberID, Items(viewModel)[0].Price));

            phone.Send("tap 5");
            phone.Send("tap 3");                         // the same service again is not added
            Assert.Single(Items(viewModel));
        }

        [Fact]
        public async Task Skin_test_questions_refuse_a_wrong_answer_and_the_mandatory_service_comes_along()
        {
            var (phone, _, viewModel) = await Show(v => new ServicesPage(v, new BoolPlusString { Success = true, Message = "Colour" }));
            using var __ = phone;

            Assert.Contains("\"CONTINUE\" (disabled)", phone.Send("tap 7"));   // Full Head Colour
            phone.Send("tap 1");                                                // Yes, a reaction before
            Assert.Contains("answered one  or more questions incorrectly", phone.Send("tap 3"));
            phone.Send("tap 1");
            Assert.Empty(Items(viewModel));

            phone.Send("tap 7");
            phone.Send("tap 2");                                                // No
            Assert.StartsWith("== popup SelectTMPopUp ==", phone.Send("tap 3"));
            Assert.Contains("added to your basket automatically", phone.Send("tap 2"));
            Assert.Equal(new[] { "svc-col-full tm-0001 ", "svc-col-toner 0 svc-col-full" },
                Items(viewModel).Select(i => $"{i.ServiceID} {i.TeamMemberID} {i.MandatoryServiceFor}"));
        }

        [Fact]
        public async Task Time_slots_show_closed_days_find_the_next_available_day_and_set_the_basket()
        {
            TimeSlots slots = null;
            var (phone, _, viewModel) = await Show(v => new ContentPage { Title = "Basket" }, async v =>
            {
                v.Basket.Add(new Basket_AppoointmentItem { ServiceID = "svc-cut-l", TeamMemberID = "0", Price = 45 });
                slots = await DataServices.GetTimeSlots(new APIREQUEST_FindAppointments
                {
                    SalonID = v.CoreData.HomeSalon.Salon.SalonID,
                    FirstDate = DateTime.Today.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    Items = [new() { ServiceID = "svc-cut-l", TeammemberID = "0" }],
                }, true);
            });
            using var __ = phone;
            var popUp = new TimeSlotsPopUp(viewModel, slots);
            TimeSlotsPopUp completed = null;
            popUp.Completed += (s, e) => completed = s as TimeSlotsPopUp;
            var viewModelOf = popUp.BindingContext as TimeSlotsViewModel;
            _ = MopupService.Instance.PushAsync(popUp);

            var screen = phone.Send("screen");
            Assert.Contains("AnimButton \"SELECT\"", screen);
            if (Tap(screen, "SUN") == null)
                screen = phone.Send("tap " + Tap(screen, ">"));   // no Sunday left this month
            screen = phone.Send("tap " + Tap(screen, "SUN"));
            var sunday = viewModelOf.SelectedDate;
            Assert.Equal(DayOfWeek.Sunday, sunday.DayOfWeek);
            Assert.Contains("Label \"No appointments\"", screen);
            Assert.Contains("Label \"Salon is closed\"", screen);

            screen = phone.Send("tap 1");                 // find next available day: the Monday
            Assert.Contains("Label \"09:00 - 10:00\"", screen);
            Assert.Contains("with Alice", screen);

            phone.Send("tap 1");
            Assert.Same(popUp, completed);
            Assert.Equal("09:00 - 10:00", completed.Selected.Text);
            Assert.Equal(sunday.AddDays(1), viewModel.Basket.Data.Appointments.SelectedDate);
            Assert.Equal(("09:00", "10:00", "tm-0001"), (Items(viewModel)[0].StartTimeString, Items(viewModel)[0].EndTimeString, Items(viewModel)[0].TeamMemberID));
            Assert.Equal(Basket_AppointmentState.NoDeposit, viewModel.Basket.Data.Appointments.State);
        }

        [Fact]
        public async Task Team_page_shows_a_bio_and_books_with_the_stylist()
        {
            var (phone, _, viewModel) = await Show(v => new MeetTheTeamPage(v));
            using var __ = phone;
            phone.Send("tap 1");                         // the favourite-stars hint

            var bio = phone.Send("tap 4");
            Assert.StartsWith("== popup BioPopUp ==", bio);
            Assert.Contains("Label \"Alice Morgan\"", bio);
            Assert.Contains("Label \"Colour specialist\"", bio);
            phone.Send("tap 1");

            var services = phone.Send("tap 9");          // BOOK with Ben: his services, no team member choice
            Assert.Contains("== ServicesPage ==", services);
            Assert.DoesNotContain("Full Head Colour", services);
            phone.Send("tap 7");                         // Gents Cut
            Assert.Equal(("svc-cut-m", "tm-0002"), (Items(viewModel)[0].ServiceID, Items(viewModel)[0].TeamMemberID));
        }

        [Fact]
        public async Task Team_members_for_a_service_come_with_price_and_duration()
        {
            TestHub.NewPhone("dem001");
            var viewModel = new EXAppViewModel(false) { CoreData = await CoreDataService.Get() };

            var tms = await viewModel.GetTMsForService("svc-col-full");

            Assert.Equal(new[] { "Alice", "Chloe" }, tms.Select(t => t.FirstName));
            Assert.All(tms, t => Assert.Equal((75.0, "90 mins"), (t.PriceDouble, t.Duration)));
            Assert.Empty(await viewModel.GetTMsForService("no-such-service"));
        }
    }
}
