/*
 * Handles taps and layout loads for the main page's gift card, shop, booking and loyalty tiles. On
 * load, a handler may swap a tile's image. On tap, a handler pushes an app page, opens an external
 * link or shows a popup. Branches are tested in a fixed order against the app flags, the account
 * code and the page fields isHob, isCll and shoplink, so the first match wins. The login prompts
 * give UserLoggedIn to the login popup, which lets a completed login raise the base view model's
 * SalonChanged event.
 */
using Mopups.Pages;
using Mopups.Services;
using melvoza.Views.PopUps;
using static melvoza.Controls.MainPageTile;

namespace melvoza.Views;

public partial class MainPage2 : BasePage
{
	private void layoutGiftCards_Loaded(object? s, EventArgs e)
	{
		// This is the same test as the fallback in OnGiftCardTileTapped: gift cards are disabled
		// in settings, or no denominations exist.
		if (ViewModel.Base.CoreData.Settings.GiftCardType == Models.GiftCardType.DISABLED || ViewModel.Base.CoreData.GiftCards.Denomination.Count < 1)
		{ 
			giftCardTile.ImageSrc = "giftcard.png";
		}
	}

    private void layoutShop_Loaded(object? s, EventArgs e)
    {
        // Only isHob pages whose shop link contains "hob", compared in lower case, get the logo.
        // Otherwise the tile keeps its current image.
        if (!isHob) return;
        if (string.IsNullOrEmpty(shoplink)) return;
        if (shoplink.ToLower().Contains("hob")) shoptile.ImageSrc = "hob_logo.png";
    }

    private async void OnGiftCardTileTapped(object? s, EventArgs e)
	{
		// Order matters here. The JALMETRA flag overrides every account check. The four listed
		// account codes open the shop link only when it is set; with an empty link they fall
		// through to the isHob and later checks.
		if(App.IsJALMETRAApp)
		{
			await Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));
		}
		else if ((App.AccountCode == "gie001" || App.AccountCode == "hus002" || App.AccountCode == "zen004" || App.AccountCode == "tsy001") && !string.IsNullOrEmpty(shoplink))
		{
			await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(shoplink);
		}
        else if (isHob)
        {
			// With no shop link, isHob still browses gift cards directly and skips the coming-soon
			// check used by the final branch.
			if(!string.IsNullOrEmpty(shoplink))
			{
				await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(shoplink);
            }
			else await Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));
        }
		else if (App.AccountCode == "hcb001") 
		{
			// No Luck for giftcards, just return
		}
		else
		{
			// When gift cards are disabled or there are zero denominations, a coming-soon alert is
			// shown instead of the browse page.
			if (ViewModel.Base.CoreData.Settings.GiftCardType == Models.GiftCardType.DISABLED || ViewModel.Base.CoreData.GiftCards.Denomination.Count < 1)
				await MopupService.Instance.PushAsync(new melvoza.Views.PopUps.AlertPopup("Coming soon", "Ok"));
			else await Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));
        }
	}

	private async void OnBookingTileTapped(object? s, EventArgs e)
	{
		await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));
	}

	private void UserLoggedIn(object sender, EventArgs args)
	{
        // The event is raised with a null sender and the login popup's args, so SalonChanged
        // listeners cannot rely on the sender.
        ViewModel.Base.SalonChanged?.Invoke(null, args);
    }

	private void layoutLoyalty_Loaded(object? s, EventArgs e)
	{
        if (App.IsJALMETRAApp)
        {
            // Only a logged-in client on the JALMETRA app gets the loyalty image; a logged-out
            // client keeps whatever image the tile already has.
            if(ViewModel.Base.Client.IsLoggedIn ==  true) loyaltyTile.ImageSrc = "loyalty.png";
        }
        else if (isCll)
        {
            loyaltyTile.ImageSrc = "clubloyalty.png";
        }
    }

    private async void OnLoyaltyTileTapped(object? s, EventArgs e)
    {
        // The JALMETRA flag and isCll are checked before any account code, so the per-account
        // branches apply only when both are false.
        if(App.IsJALMETRAApp)
        {
			if (ViewModel.Base.Client.IsLoggedIn == true)
			{
				await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.LOYALTY));
			}
			else
			{
				var alertPopup = new melvoza.Views.PopUps.ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
				// The login popup opens only after the user confirms the prompt. Cancel adds no
				// further step.
				alertPopup.Confirmed += async (s, e) =>
				{
					await MopupService.Instance.PushAsync(new LoginPopUp(ViewModel.Base) { LoggedIn = UserLoggedIn });
				};
				await MopupService.Instance.PushAsync(alertPopup);
			}
		}
        else if (isCll)
        {
            await Navigation.PushAsync(new CLLTheSalonPage(ViewModel.Base));
        }
		else if (App.AccountCode == "iwb001")
		{
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://salon-one.example/savings");
        }
		else if (App.AccountCode == "tay002" || App.AccountCode == "hcb001")
		{
            await MopupService.Instance.PushAsync(new melvoza.Views.PopUps.AlertPopup("Coming soon", "Ok"));
        }
        else if (App.AccountCode == "spo002")
        {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://salon-two.example/loyalty.html");
        }
        else if (App.AccountCode == "hab002")
        {
            await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.POINTS));
        }
        else if (App.AccountCode == "hus002")
        {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://salon-three.example/links");
        }
        else
        {
            if (ViewModel.Base.Client.IsLoggedIn == true)
            {
                LoyaltyPage loyaltyPage = new LoyaltyPage(ViewModel.Base, LoyaltyPageType.LOYALTY);
                await Navigation.PushAsync(loyaltyPage);
                return;
            }
            else
            {
                // A logged-out beu002 client whose home salon name contains the given text gets
                // the tile image changed instead of the login prompt.
                if(App.AccountCode == "beu002" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("cholsey"))
                {
                    loyaltyTile.ImageSrc = "loyalty_c";
                    return;
                }
                var alertPopup = new melvoza.Views.PopUps.ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                alertPopup.Confirmed += async (s, e) =>
                {
                    await MopupService.Instance.PushAsync(new LoginPopUp(ViewModel.Base) { LoggedIn = UserLoggedIn });
                };
                await MopupService.Instance.PushAsync(alertPopup);
            }
        }
    }

    /// <summary>
    /// Returns a tap handler bound to one tile's data. The title is read when the tile is tapped,
    /// so a tile titled "COMING SOON" shows the alert even to a logged-in client.
    /// </summary>
    private EventHandler CreatePointsTileTapped(MainPageTileData tileData)
    {
        return async (s, e) =>
        {
            if (tileData.Title == "COMING SOON")
            {
                var comingSoonPopup = new melvoza.Views.PopUps.AlertPopup("Coming soon, please check back later", "Ok");
                await MopupService.Instance.PushAsync(comingSoonPopup);
            }
            else if (ViewModel.Base.Client.IsLoggedIn == true)
            {
                await Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.POINTS));
            }
            else
            {
                var alertPopup = new melvoza.Views.PopUps.ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                alertPopup.Confirmed += async (sender, args) =>
                {
                    await MopupService.Instance.PushAsync(new LoginPopUp(ViewModel.Base) { LoggedIn = UserLoggedIn });
                };
                await MopupService.Instance.PushAsync(alertPopup);
            }
        };
    }
}
