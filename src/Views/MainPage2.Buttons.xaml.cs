/*
 * Handles the main page's buttons and tiles. Refresh and back reload data through the view model,
 * and the store links open the platform's store URL from settings. Book-now chooses between
 * opening an external shop link and pushing a services page, based on the app flavor, tile flags
 * and account code. The handlers share only the ViewModel and the App static values.
 */
using System;
using System.Threading.Tasks;
using System.Security.Cryptography;

using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Mopups.Services;
using ZXing.Net.Maui;
using TextDecoration = Microsoft.Maui.TextDecorations;

using melvoza.Models;
using Newtonsoft.Json;
using Microsoft.Maui.LifecycleEvents;
using Plugin.LocalNotification;

using melvoza;
using FFImageLoading.Maui;
using Font = Microsoft.Maui.Font;
using Color = Microsoft.Maui.Graphics.Color;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls.Shapes;
using System.Net.Mail;
using Microsoft.Maui.Graphics;
using System.Net.Http.Json;
using Plugin.Maui.CalendarStore;
using ZXing.Net.Maui.Controls;
using Paint = Microsoft.Maui.Graphics.Paint;


namespace melvoza.Views;

public partial class MainPage2 : BasePage
{

    async Task RedrawTiles(MainPageStateChangedArgs e)
    {
        await DrawTiles(e.Data);
    }

    async void Refresh_Clicked(object s, EventArgs ea)
    {
        // The back handler makes the same reload call when not in the JALMETRA app.
        await ViewModel.GetData("", true);
    }

    async void StoreLink_Clicked(object s, EventArgs ea, bool isAndroid)
    {
        string storeLink = isAndroid ? ViewModel.Base.CoreData.Settings.PlayStoreAPPLink : ViewModel.Base.CoreData.Settings.AppStoreAPPLink;
        // A null or empty link for the chosen platform skips the launch silently.
        if (!string.IsNullOrEmpty(storeLink))
        {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(storeLink);
        }
    }

    #region launch pages from tiles

    async void BookNowClicked(object sender, EventArgs eventArgs, bool isCllTips, bool isWooTips, bool isLeo, string shoplink)
    {
        // Tip tiles open the shop link only outside the JALMETRA app; there, for example,
        // isCllTips true falls through and pushes ServicesPage instead.
        if ((isCllTips || isWooTips) && !App.IsJALMETRAApp)
        {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(shoplink);
            return;
        }
        
        // This check comes before every account-code check, so account codes never change routing
        // in the JALMETRA app.
        if (App.IsJALMETRAApp)
        {
            await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString() { Success = false, Message = "" }));
        }

        else if (isLeo || App.AccountCode == "vgl001" || App.AccountCode == "rhb003" || App.AccountCode == "fgs002" || App.AccountCode == "jah001" ||
            App.AccountCode == "sak003" || App.AccountCode == "uff001" || App.AccountCode == "thb002" || App.AccountCode == "tbr001" || App.AccountCode == "thg001" || App.AccountCode == "ico001" || App.AccountCode == "rua001")
        {
            await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString() { Success = false }));
        }
        else if (App.AccountCode == "mad003" && !string.IsNullOrEmpty(shoplink))
        {
            // A mad003 tile with no shop link fails this test and ends at the default
            // ServicesPage.
            await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString() { Success = true, Message = shoplink }));
        }
        else if (App.AccountCode.StartsWith("hob") || App.AccountCode == "bts002")
        {
            await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));
        }
        else
        {
            await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString() { Success = false, Message = "" }));
        }
    }

    async void ButtonBack_Clicked(object buttonAsSender, EventArgs args, Button button)
    {
        // The button is hidden before the awaited navigation or reload, so it disappears at once
        // whatever follows.
        button.IsVisible = false;

        if (App.IsJALMETRAApp)
        {
            await Navigation.PopToRootAsync();
        }
        else
        {
            await ViewModel.GetData("", true);
        }
    }
}
#endregion
