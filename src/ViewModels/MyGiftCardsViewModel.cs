/*
 * Loads the signed-in client's gift cards, showing Loading meanwhile, then raises DataReady with
 * an empty string for the page to draw them.
 */
using melvoza.Models;
using melvoza.Services;

namespace melvoza.ViewModels
{
    public class MyGiftCardsViewModel : BaseViewModel
    {
        public MyGiftCardsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        public EventHandler<string> DataReady;
        public MyGiftCards MyGiftCards { get; set; }

        public async Task OnAppearing()
        {
            Loading = true;
            MyGiftCards = await ClientDataService.GetMyGiftCards(Base.Client.Cid);
            Loading = false;
            DataReady?.Invoke(this, "");
        }
    }
}
