using melvoza.Models;
using melvoza.Services;
using melvoza.Services.SiQAPIService;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    /// <summary>The loyalty page's data: the client's stamp cards for the salon, a stamp collected by QR code, and (points, reg001) the client and their bookings.</summary>
    public class LoyaltyViewModel : BaseViewModel
    {
        public LoyaltyViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // The command parameter is the mode, such as "Points".
            RefreshCommand = new Command<string>(async (mode) => await GetData(mode));
        }

        public EventHandler<BaseStateChangedEventArgs> StateChanged;
        public ICommand RefreshCommand { get; }
        public SalonLoyalty SalonLoyalty { get; set; }

        /// <summary>"Points" (and reg001, whose page shows its perks) reloads the client and their bookings; otherwise the stamp cards.</summary>
        public async Task GetData(string mode)
        {
            // Every path below ends in either Error or Success.
            SetState(new BaseStateChangedEventArgs { State = PageStateType.Loading });

            // reg001 always takes this branch whatever the mode, so its stamp cards are not loaded
            // here.
            if (mode == "Points" || App.AccountCode == "reg001")
            {
                var client = await ClientDataService.GetClient(true);
                if (!string.IsNullOrEmpty(client.Error))
                {
                    SetState(new BaseStateChangedEventArgs { State = PageStateType.Error, Error = client.Error });
                    return;
                }
                // Runs the app view model's Client setter, which re-initialises the basket and
                // raises the client events.
                Base.Client = client;

                if (App.AccountCode == "reg001")
                {
                    // If this fails, Base.Client is already the fresh client but ClientBookings is
                    // left as before.
                    var bookings = await DataServices.GetAPIMyBookings(client.Cid);
                    if (!string.IsNullOrEmpty(bookings.Error))
                    {
                        SetState(new BaseStateChangedEventArgs { State = PageStateType.Error, Error = bookings.Error });
                        return;
                    }
                    Base.ClientBookings = bookings;
                }
            }
            else
            {
                var loyalty = await ClientDataService.GetLoyalty(Base.Client.Cid, Base.CoreData.HomeSalon.Salon.SalonID);
                if (!loyalty.Success)
                {
                    SetState(new BaseStateChangedEventArgs { State = PageStateType.Error, Error = loyalty.Message });
                    return;
                }
                SalonLoyalty = loyalty;
            }

            SetState(new BaseStateChangedEventArgs { State = PageStateType.Success });
        }

        /// <summary>Sends a scanned stamp code; on success the cards are reloaded so the new stamp shows.</summary>
        public async Task<BoolPlusString> SendQRCode(string qrCode)
        {
            var result = await ClientDataAPIService.API_GetQRResponse(Base.Client.Cid, qrCode);
            // A failed scan returns the hub's result unchanged and leaves the cards as they were.
            if (!result.Success)
                return result;

            var loyalty = await ClientDataService.GetLoyalty(Base.Client.Cid, Base.CoreData.HomeSalon.Salon.SalonID);
            // A failed reload is returned in place of the scan's success, and SalonLoyalty keeps
            // the old cards.
            if (!loyalty.Success)
                return loyalty;

            SalonLoyalty = loyalty;
            return result;
        }

        void SetState(BaseStateChangedEventArgs args)
        {
            StateChanged?.Invoke(this, args);
        }
    }
}
