using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class LoyaltyViewModel : BaseViewModel
    {
        public LoyaltyViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        public EventHandler<BaseStateChangedEventArgs> StateChanged;
        public ICommand RefreshCommand { get; }
        public SalonLoyalty SalonLoyalty { get; set; }
        public Task GetData(string message) => throw new NotImplementedException();
        public Task<BoolPlusString> SendQRCode(string qrCode) => throw new NotImplementedException();
    }
}
