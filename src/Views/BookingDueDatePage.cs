using melvoza.Models;
using melvoza.ViewModels;

namespace melvoza.Views
{
    /// <summary>Where the BOOK NOW tile starts a booking: the services (of the tile's category for mad003), or the category and stylist choice for hob*/bts002.</summary>
    public static class BookingDueDatePage
    {
        public static async Task Push(INavigation navigation, EXAppViewModel viewModel, string shoplink)
        {
            if (App.AccountCode == "mad003" && !string.IsNullOrEmpty(shoplink))
            {
                await navigation.PushAsync(new ServicesPage(viewModel, new BoolPlusString { Success = true, Message = shoplink }));
            }
            else if (App.AccountCode.StartsWith("hob") || App.AccountCode == "bts002")
            {
                await navigation.PushAsync(new BrowseServicesPage(viewModel));
            }
            else
            {
                await navigation.PushAsync(new ServicesPage(viewModel, new BoolPlusString { Success = false, Message = "" }));
            }
        }
    }
}
