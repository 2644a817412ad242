using melvoza.Models;
using melvoza.Services;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    /// <summary>The client's bookings (today's, upcoming and past), loaded through states Loading, Error and Success, and what they can do with them.</summary>
    public class MyBookingsViewModel : BaseViewModel
    {
        public MyBookingsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // Refresh always goes to the server, even when bookings are already held on Base.
            RefreshCommand = new Command(async () => await GetData("", true));
        }

        public EventHandler<MyBookingsPageStateChangedEventArgs> StateChanged;
        public ICommand RefreshCommand { get; }

        // the bookings may have changed while another page was open (a booking rescheduled or made from the basket)
        public Task OnAppearing() => GetData("", true);

        /// <summary>
        /// Reports Loading first, then Error or Success. Without forced, the bookings already on
        /// Base are reused and fetched only when there are none.
        /// </summary>
        public async Task GetData(string message, bool forced = false)
        {
            SetState(new MyBookingsPageStateChangedEventArgs { State = PageStateType.Loading });

            if (forced || Base.ClientBookings == null)
            {
                var bookings = await DataServices.GetAPIMyBookings(Base.Client.Cid);
                // On error the bookings held on Base are left as they were, so a later unforced
                // call still shows them.
                if (!string.IsNullOrEmpty(bookings.Error))
                {
                    SetState(new MyBookingsPageStateChangedEventArgs { State = PageStateType.Error, Error = bookings.Error });
                    return;
                }
                Base.ClientBookings = bookings;
            }

            SetState(new MyBookingsPageStateChangedEventArgs { State = PageStateType.Success, Data = Base.ClientBookings });
        }

        /// <summary>
        /// The bookings shown are not reloaded here; the result is passed back as the service gave
        /// it.
        /// </summary>
        public Task<BoolPlusString> CancelBooking(string bookingID)
        {
            return RensanorAPIService.API_CancelBooking(bookingID, Base.Client.Cid);
        }

        // the booking's services again, in a new appointment basket
        public async Task<BoolPlusString> Rebook(string bookingID)
        {
            var (result, items) = await GetBasketItems(bookingID, "This appointment cannot be rebooked right now.");
            if (result.Success)
            {
                // a new basket: nothing left of an earlier one (a booking it was to replace, a promo code)
                Base.Basket.Data.ResetBasketData(Basket_Type.Appointment);
                // Only after all items were built, so a failed rebook leaves the current basket
                // untouched.
                Base.Basket.Rebook(items);
            }
            return result;
        }

        // the booking's services in a basket that replaces the booking once a new time is booked
        public async Task<BoolPlusString> Reschedule(string bookingID)
        {
            var (result, items) = await GetBasketItems(bookingID, "This appointment cannot be rescheduled right now.");
            // Unlike Rebook, the basket is not reset first; the booking ID goes with the items so
            // the new time replaces that booking.
            if (result.Success)
                Base.Basket.Reschedule(items, bookingID);
            return result;
        }

        public async Task CheckIn(double distanceMetres)
        {
            // Checks in at the home salon. On failure the page gets the Error state with no
            // reload; on success the bookings are fetched again.
            var checkIn = await RensanorAPIService.API_CheckIn(Base.CoreData.HomeSalon.Salon.SalonID, Base.Client.Cid, distanceMetres);
            if (!string.IsNullOrEmpty(checkIn.Error))
            {
                SetState(new MyBookingsPageStateChangedEventArgs { State = PageStateType.Error, Error = checkIn.Error });
                return;
            }
            await GetData("", true);
        }

        // basket items for the booking's services, each with its team member if they still work at the salon (else any team member);
        // none if a service was at another salon or is no longer offered
        async Task<(BoolPlusString, List<Basket_AppointmentItem>)> GetBasketItems(string bookingID, string unavailable)
        {
            var data = await RensanorAPIService.API_GetRebookData(bookingID, Base.Client.Cid);
            if (!string.IsNullOrEmpty(data.Error))
                return (new BoolPlusString { Success = false, Message = data.Error }, null);

            var items = new List<Basket_AppointmentItem>();
            foreach (var service in data.Services)
            {
                var serv = Base.GetServiceForID(service.ServiceID);
                // One service at another salon, or one with no ServiceId found, fails the whole
                // booking rather than dropping that service.
                if (service.SalonID != Base.CoreData.HomeSalon.Salon.SalonID || string.IsNullOrEmpty(serv.ServiceId))
                    return (new BoolPlusString { Success = false, Message = unavailable }, null);

                items.Add(new Basket_AppointmentItem
                {
                    Price = serv.Price,
                    ServiceID = serv.ServiceId,
                    TeamMemberID = Base.GetTeamMemberForID(service.TeamMemberID).TeamMemberID,
                    UpgradeServiceIDs = serv.UpgradeServices,
                    MandatoryServiceFor = ""
                });
            }
            // A booking with no services gives Success false with the unavailable message, and an
            // empty list rather than null.
            return (new BoolPlusString { Success = items.Count > 0, Message = items.Count > 0 ? "" : unavailable }, items);
        }

        void SetState(MyBookingsPageStateChangedEventArgs args)
        {
            StateChanged?.Invoke(this, args);
        }
    }
}
