using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class MyBookingsViewModel : BaseViewModel
    {
        public MyBookingsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        public EventHandler<MyBookingsPageStateChangedEventArgs> StateChanged;
        public ICommand RefreshCommand { get; }
        public Task OnAppearing() => throw new NotImplementedException();
        public Task GetData(string message, bool forced = false) => throw new NotImplementedException();
        public Task<BoolPlusString> CancelBooking(string bookingID) => throw new NotImplementedException();
        public Task<BoolPlusString> Rebook(string bookingID) => throw new NotImplementedException();
        public Task<BoolPlusString> Reschedule(string bookingID) => throw new NotImplementedException();
        public Task CheckIn(double distanceMetres) => throw new NotImplementedException();
    }
}
