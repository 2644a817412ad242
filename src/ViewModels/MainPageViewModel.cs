using melvoza.Models;
using melvoza.Services;

namespace melvoza.ViewModels
{
    /// <summary>The home page's data: the salon's core data and the client, loaded through states Loading, SelectSalon, Error and Success.</summary>
    public class MainPageViewModel : BaseViewModel
    {
        public EventHandler<MainPageStateChangedArgs> StateChanged;
        public EventHandler<MainPageStateChangedArgs> GieStateChanged;

        bool HasAppeared;
        bool ShownLoggedIn;

        public MainPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            Base.SalonChanged += async (s, e) => await GetData("", true);
        }

        public async Task OnAppearing()
        {
            if (!HasAppeared)
            {
                HasAppeared = true;
                // a salon opened from the directory: its own data, not the cached data of the salon opened before it
                await GetData("", App.IsJALMETRAApp);
            }
            // back from a page that logged the client in or out: the home page shows the client's other options
            else if (Base.Client.IsLoggedIn != ShownLoggedIn)
            {
                await GetData("", false);
            }
        }

        public void OnSizeAllocated(double width)
        {
            Base.PageWidth = width;
        }

        public async Task GetData(string salonID, bool forced = false)
        {
            SetState(new MainPageStateChangedArgs { State = PageStateType.Loading });

            if (!string.IsNullOrEmpty(salonID))
                await LocalStorageService.SelectedSalonIDStorage.Save(salonID);

            var coreData = await CoreDataService.Get(forced);
            if (coreData.Error == "selectsalon")
            {
                SetState(new MainPageStateChangedArgs { State = PageStateType.SelectSalon, Error = coreData.Error });
                return;
            }

            // "update": the data loaded, but a newer version of the app is out
            if (!string.IsNullOrEmpty(coreData.Error) && coreData.Error != "update")
            {
                SetState(new MainPageStateChangedArgs { State = PageStateType.Error, Error = coreData.Error });
                return;
            }

            Base.CoreData = coreData;
            Base.Client = await ClientDataService.GetClient();
            await Base.GetClientBookings();
            ShownLoggedIn = Base.Client.IsLoggedIn;

            var salon = coreData.HomeSalon.Salon;
            SetState(new MainPageStateChangedArgs
            {
                State = PageStateType.Success,
                Data = new MainPageData
                {
                    Error = coreData.Error,
                    Name = salon.Name,
                    BookingMessage = CoreDataService.FormatBookingMessage(salon.OnlineBookingsBookingScreenMessage ?? ""),
                    Client = Base.Client,
                    ServiceCategories = coreData.HomeSalon.CategorisedServices,
                    TeamMembers = salon.Team,
                    HasOnlineShop = coreData.Settings.SellProductsOnline,
                    OnlineShopLink = coreData.Settings.ShopLink,
                    SalonGiftCards = coreData.GiftCards,
                    Sundries = coreData.HomeSalon.Sundries,
                    Courses_Data = coreData.HomeSalon.Courses
                }
            });
        }

        public async void LogoutClient()
        {
            ClientDataService.LogOut();
            Base.Client = new APIClient { IsLoggedIn = false };
            await GetData("", false);
        }

        void SetState(MainPageStateChangedArgs args)
        {
            StateChanged?.Invoke(this, args);
            GieStateChanged?.Invoke(this, args);
        }
    }
}
