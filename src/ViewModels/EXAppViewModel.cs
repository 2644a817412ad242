using System.ComponentModel;
using System.Runtime.CompilerServices;
using melvoza.Models;
using melvoza.Services;

namespace melvoza.ViewModels
{
    /// <summary>The app-wide view model handed from page to page: the salon's data, the client and the basket.</summary>
    public class EXAppViewModel : INotifyPropertyChanged
    {
        public EventHandler SalonChanged;

        public event EventHandler ClientInitiated;
        public event EventHandler ClientChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public EXAppViewModel(bool fromQRScan)
        {
            FromQRScan = fromQRScan;
            CoreData = new CoreDataModel();
            _Client = new APIClient { IsLoggedIn = false };

            // The stored basket is read synchronously here, so Basket (get-only) is never null
            // once the view model exists.
            Basket = new Basket(LocalStorageService.BasketDataStorage.Get().Result);
            // Keeps BasketCount in step with every later basket change; the field below is set
            // directly, so construction raises no PropertyChanged.
            Basket.BasketChanged += (s, count) => BasketCount = count;
            _BasketCount = Basket.GetCount();

            AnyTeamMember = new TeamMember
            {
                TeamMemberID = "0",
                FirstName = "Any team member",
                LastName = "",
                Imageurl = ""
            };
        }

        // the directory build's "scan a salon's code" start
        public bool FromQRScan { get; }

        public CoreDataModel CoreData { get; set; }

        public Basket Basket { get; }

        public ClientBookings ClientBookings { get; set; }

        public TeamMember AnyTeamMember { get; }

        public double PageWidth { get; set; }

        APIClient _Client;
        public APIClient Client
        {
            get
            {
                return _Client;
            }
            set
            {
                // A null client becomes a logged-out one, so readers of Client never see null.
                _Client = value ?? new APIClient { IsLoggedIn = false };
                // a guest's filled basket goes with them when they log in; otherwise the stored basket is restored only for its own client
                if (_Client.IsLoggedIn && string.IsNullOrEmpty(Basket.Data.ClientID) && Basket.GetCount() > 0)
                    Basket.SetClient(_Client.Cid);
                else
                    Basket.Init(_Client.IsLoggedIn ? _Client.Cid : "");
                // Re-read after Init or SetClient, since either can change the basket's contents.
                BasketCount = Basket.GetCount();
                ClientImage = _Client.IsLoggedIn ? _Client.Clientimage : null;
                // Client's own change is raised before ClientInitiated and ClientChanged. All
                // three fire on every set, even for the same client.
                OnPropertyChanged();
                ClientInitiated?.Invoke(this, EventArgs.Empty);
                ClientChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        string _ClientImage;
        public string ClientImage
        {
            get
            {
                return _ClientImage;
            }
            set
            {
                _ClientImage = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasClientImage));
            }
        }

        /// <summary>
        /// False for a null or empty image, or for one whose link contains "noimage" in any case.
        /// </summary>
        public bool HasClientImage => !string.IsNullOrEmpty(ClientImage) && !ClientImage.ToLower().Contains("noimage");

        int _BasketCount;
        public int BasketCount
        {
            get
            {
                return _BasketCount;
            }
            set
            {
                // Raises only on a real change, so a repeated count from BasketChanged stays
                // silent.
                if (_BasketCount != value)
                {
                    _BasketCount = value;
                    OnPropertyChanged();
                }
            }
        }

        int _AccountNotification;
        public int AccountNotification
        {
            get
            {
                return _AccountNotification;
            }
            set
            {
                if (_AccountNotification != value)
                {
                    _AccountNotification = value;
                    OnPropertyChanged();
                }
            }
        }

        public APIService GetServiceForID(string serviceID)
        {
            // With no core data or home salon, this loops over an empty list.
            foreach (var category in CoreData?.HomeSalon?.CategorisedServices ?? new List<ServiceCategory>())
                foreach (var service in category.Services)
                    if (service.ServiceId == serviceID)
                        return service;

            // An unknown ID gives an empty APIService rather than null.
            return new APIService();
        }

        public TeamMember GetTeamMemberForID(string teamMemberID)
        {
            // An unknown ID, or no team loaded, gives AnyTeamMember, whose ID is "0".
            return CoreData?.HomeSalon?.Salon?.Team?.FirstOrDefault(x => x.TeamMemberID == teamMemberID) ?? AnyTeamMember;
        }

        // the client's rating (1 to 5) and comments on their visit, sent to the salon
        public Task<BoolPlusString> LeaveFeedback(int rating, string text)
        {
            // Needs the home salon loaded; it is dereferenced without a null check.
            return RensanorAPIService.API_LeaveFeedback(CoreData.HomeSalon.Salon.SalonID, Client.Cid, rating, text);
        }

        // the client again from the hub (after a booking or an order), keeping the basket as it is now
        public async Task SetClient()
        {
            // Saved before Client is set, because the setter passes the basket through Init or
            // SetClient.
            await LocalStorageService.BasketDataStorage.Save(Basket.Data);
            Client = await ClientDataService.GetClient(true);
            // Runs after Client is set, so it uses the new client's Cid.
            await GetClientBookings();
        }

        // a logged-in client's bookings, which the home (reg001's perks) and the time-slot calendar read
        public async Task GetClientBookings()
        {
            // Null for a logged-out client, so readers must allow for no bookings.
            ClientBookings = Client.IsLoggedIn ? await DataServices.GetAPIMyBookings(Client.Cid) : null;
        }

        // the free time slots for the basket's services from fromDate (with nextAvailability: from its first day that has one)
        public Task<TimeSlots> GetTimeSlots(bool nextAvailability, DateTime fromDate)
        {
            // Day-first date. Invariant culture keeps the separator a slash whatever the device's
            // culture.
            var request = new APIREQUEST_FindAppointments
            {
                SalonID = CoreData.HomeSalon.Salon.SalonID,
                FirstDate = fromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                Items = Basket.Data.Appointments.ApptItems.Select(x => new APIREQUEST_FindAppointmentItem { ServiceID = x.ServiceID, TeammemberID = x.TeamMemberID, RoomID = x.RoomID }).ToList()
            };
            return DataServices.GetTimeSlots(request, nextAvailability);
        }

        // reg001 "Northfield Perks": 10% off when the next perks service is booked within 42 days of the last one.
        // Success: Message is the date of the most recent perks booking; "dontshow": one is booked already; "today": none recent.
        public BoolPlusString GetRegisBookingData()
        {
            bool Qualifies(ClientBooking booking) => booking.Lines.Any(line => IsRegServiceQualify(line.Description));

            // A future perks booking hides the offer before past ones are looked at.
            if (ClientBookings?.FutureBookings?.Any(Qualifies) == true)
                return new BoolPlusString { Success = false, Message = "dontshow" };

            // Today's and past bookings together, newest first. Either list may be missing.
            var recent = (ClientBookings?.TodayBookings ?? []).Concat(ClientBookings?.PastBookings ?? [])
                .Where(Qualifies).OrderByDescending(x => x.DateTime).FirstOrDefault();

            // Dates only. A perks booking 42 days ago still qualifies, one 43 days ago does not.
            // Message uses the sortable "s" form, yyyy-MM-ddTHH:mm:ss.
            if (recent != null && recent.DateTime.Date.AddDays(42) >= DateTime.Today)
                return new BoolPlusString { Success = true, Message = recent.DateTime.ToString("s") };

            return new BoolPlusString { Success = false, Message = "today" };
        }

        // a perks service is one of the salon's own services (booking lines carry the service's name)
        public bool IsRegServiceQualify(string lineDescription)
        {
            foreach (var category in CoreData?.HomeSalon?.CategorisedServices ?? new List<ServiceCategory>())
                foreach (var service in category.Services)
                    if (string.Equals(service.Service?.Trim(), lineDescription?.Trim(), StringComparison.OrdinalIgnoreCase))
                        return true;

            return false;
        }

        // the home salon and the settings of the loaded core data (the tile home reads them off the app-wide view model)
        public HomeSalon HomeSalon => CoreData.HomeSalon;
        public APPSettings Settings => CoreData.Settings;

        /// <summary>The team members who do the service, with their price and duration for it; none when the hub cannot say.</summary>
        public async Task<List<TeamMember>> GetTMsForService(string serviceID)
        {
            var data = await RensanorAPIService.API_GetTMsForService(CoreData.HomeSalon.Salon.SalonID, serviceID);
            // Any error gives an empty list, the same as a service nobody does.
            if (!string.IsNullOrEmpty(data.Error))
            {
                return new List<TeamMember>();
            }

            // In the hub's Order. FormattedPrice appends Price to the currency with no number
            // formatting.
            return data.TeamMembers.OrderBy(x => x.Order).Select(x => new TeamMember
            {
                TeamMemberID = x.TeamMemberID,
                FirstName = x.TeamMember,
                LastName = "",
                Imageurl = x.ImageLink,
                AppointmentBookOrder = x.Order,
                Duration = x.Duration,
                Price = x.Price,
                FormattedPrice = Services.Constants.AppConstants.GetCurrency() + x.Price,
                Disablenewclientbookingonline = x.Disablenewclientbookingonline
            }).ToList();
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
