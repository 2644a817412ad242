using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class SECheckoutViewModel : BaseViewModel
    {
        public SECheckoutViewModel(EXAppViewModel basePageViewModel, MakePaymentType type, string savedUrl) : base(basePageViewModel)
        {
        }

        public EventHandler<string> WebviewSourceGenerated;
        public EventHandler<ServicesPageStateChangedArgs> StateChanged;
        string _LoadingText;
        public string LoadingText
        {
            get
            {
                return _LoadingText;
            }
            set
            {
                _LoadingText = value;
                OnPropertyChanged();
            }
        }

        public Task OnAppearing() => throw new NotImplementedException();
        public Task<BoolPlusString> ProcessStripeResponse(string url) => throw new NotImplementedException();
    }
}
