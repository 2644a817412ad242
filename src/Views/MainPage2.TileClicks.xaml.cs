/*
 * Handles the home page's tile taps and builds the page's layout in code. Each handler picks its
 * action from App.AccountCode or App.mySalonPopUpType. It then opens an external link through
 * Launcher, pushes a page onto the navigation stack, or shows a Mopups popup. Several handlers
 * read the shared shoplink field, which the My Salon handler also treats as a salon ID.
 */
using melvoza.Views.PopUps;
using CommunityToolkit.Maui.Views;
using static Microsoft.Maui.ApplicationModel.Permissions;
using melvoza.Models;
using System;
using melvoza.Services;
using static melvoza.App;
using Microsoft.Maui.Controls;

namespace melvoza.Views;

public partial class MainPage2 : BasePage
{
    public MainPage2() : this(new ViewModels.EXAppViewModel(false))
    {
        this.SetValue(NavigationPage.HasNavigationBarProperty, false);
    }

    /// <summary>
    /// Row 0 (auto height) holds a hidden PageTitle, and row 1 (star height) holds a scroll view
    /// around MainGrid, so content added to MainGrid scrolls below the title; PageGrid then goes
    /// into BasePageContent.
    /// </summary>
    private void InitializeComponent()
    {
        this.SetValue(NavigationPage.HasNavigationBarProperty, false);

        PageGrid = new Grid
        {
            AutomationId = "kooMainPage",
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };

        PageTitle = new melvoza.Controls.PageTitle { IsVisible = false };
        PageGrid.Children.Add(PageTitle);

        MainGrid = new Grid();
        melvoza.Controls.SafeScrollView scrollView = new melvoza.Controls.SafeScrollView { Content = MainGrid };
        Grid.SetRow(scrollView, 1);
        PageGrid.Children.Add(scrollView);

        BasePageContent.Add(PageGrid);
    }

    async void ShopClicked(object s, EventArgs e) {
        // Only these four accounts check the online-selling setting: with it off they get a
        // "Coming soon" alert and stop, while other accounts skip the check.
        if(App.AccountCode == "tay002" || App.AccountCode == "tbe002" || App.AccountCode == "vgl001" || App.AccountCode == "pps001") {
            if (!ViewModel.Base.CoreData.Settings.SellProductsOnline) {
                await Mopups.Services.MopupService.Instance.PushAsync(new melvoza.Views.PopUps.AlertPopup("Coming soon", "Ok"), true);
                return;
            }
        }

        // cho001 always opens a fixed store address and ignores shoplink; tri003 with no link gets
        // the alert; any other account opens a non-empty shoplink, and an empty one does nothing.
        if (App.AccountCode == "cho001") {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://store.example/");
        }
        else if (App.AccountCode == "tri003" && string.IsNullOrEmpty(shoplink)) {
            await Mopups.Services.MopupService.Instance.PushAsync(new melvoza.Views.PopUps.AlertPopup("Coming soon", "Ok"), true);
        }
        else if (!string.IsNullOrEmpty(shoplink)) {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(shoplink);
        }
    }

    async void MySalonClicked(object s, EventArgs e) {
        if (App.AccountCode == "gie001" && !string.IsNullOrEmpty(shoplink)) {
            // If shoplink already equals the stored salon ID, ServicesPage opens at once;
            // otherwise the ID is saved, SalonChanged is raised, and GieBookNow is subscribed so
            // it runs on a later GieStateChanged.
            if ((await LocalStorageService.SelectedSalonIDStorage.Get()) == shoplink) {
                await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString { Success = false, Message = "" }));
            }
            else {
                LocalStorageService.SelectedSalonIDStorage.Save(shoplink);
                ViewModel.Base.SalonChanged?.Invoke(null, null);
                ViewModel.GieStateChanged += GieBookNow;
            }
        }
        else if (App.AccountCode == "rhb003" && !App.IsJALMETRAApp) {

            SelectSalonPage page = new SelectSalonPage(ViewModel.Base);
            // The subscription is made only after SelectSalonPage raises Completed, not when the
            // page is pushed.
            page.Completed += (sender, args) =>
            {
                ViewModel.Base.SalonChanged?.Invoke(null, null);
                ViewModel.GieStateChanged += GieBookNow;

            };
            await Navigation.PushAsync(page);
        }
        else if (App.mySalonPopUpType == App.MySalonPopUpType.LEO) {
            await Mopups.Services.MopupService.Instance.PushAsync(new melvoza.Views.PopUps.LEO_MySalonPopUp(ViewModel.Base), true);
        }
        else if (App.mySalonPopUpType == App.MySalonPopUpType.ORIGINAL) {
            MySalonPopUp pop = new MySalonPopUp(ViewModel.Base);
            await Mopups.Services.MopupService.Instance.PushAsync(pop, true);


        }

        else if (App.mySalonPopUpType == App.MySalonPopUpType.ALT) {
            await Mopups.Services.MopupService.Instance.PushAsync(new melvoza.Views.PopUps.ALT_MySalonPopUp(ViewModel.Base), true);
        }
    }

    async void MyDetailsClicked(object s, EventArgs e) {
        await Navigation.PushAsync(new MyDetailsPage(ViewModel.Base));
    }
    async void LoginClicked(object s, EventArgs e) {
        await Navigation.PushAsync(new LoginPage(ViewModel.Base));
    }
    async void RegisterClicked(object s, EventArgs e) {

        await Navigation.PushAsync(new RegisterPage(ViewModel.Base));
    }
    async void MeetTheTeamClicked(object sender, System.EventArgs ea) {
        // When a link is set, thh001 opens shoplink in place of the team page.
        if (App.AccountCode == "thh001" && !string.IsNullOrEmpty(shoplink)) {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(shoplink);
            return;
        }
        await Navigation.PushAsync(new MeetTheTeamPage(ViewModel.Base));
    }

    async void SocialMediaClicked(object sender, System.EventArgs ea) {
        // dic001 opens the home salon's FacebookPage directly; every other account gets
        // SocialPopUp.
        if (App.AccountCode == "dic001") {
            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(ViewModel.Base.CoreData.HomeSalon.Salon.FacebookPage);
        }
        else {
            await Mopups.Services.MopupService.Instance.PushAsync(new SocialPopUp(ViewModel.Base), true);
        }
           
    }
}
