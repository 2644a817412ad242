using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class MyGiftCardsViewModel : BaseViewModel
    {
        public MyGiftCardsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        public EventHandler<string> DataReady;
        public MyGiftCards MyGiftCards { get; set; }
        public Task OnAppearing() => throw new NotImplementedException();
    }
}
