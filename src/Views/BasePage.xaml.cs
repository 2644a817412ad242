/*
 * Builds the shared header and body frame that app pages sit in. The constructor reads a
 * BasePageData to choose the view model, the platform padding, which header icons show (back arrow
 * or user image, basket or home), and per-account logo and icon styling. Pages put their own views
 * into ContentGrid through BasePageContent. Header taps push pages or Mopups popups. The user
 * image follows the view model's ClientInitiated event, which is subscribed in the constructor,
 * re-subscribed each time the page appears, and dropped when it disappears.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;
using melvoza.Controls;
using melvoza.Converters;
using melvoza.Models;
using melvoza.Services;
using melvoza.ViewModels;
using melvoza.Views.PopUps;

namespace melvoza.Views;

public partial class BasePage : ContentPage
{
    /// <summary>
    /// Handed to every page and popup opened from the header, so basket count, client and core data
    /// are the same instance across them. When the caller passes no view model, a new
    /// EXAppViewModel(false) is used.
    /// </summary>
    private EXAppViewModel viewModel;

    /// <summary>
    /// Read when the back arrow is tapped, not at construction. Changing it after the page is built
    /// still decides whether back pops one page or returns to the root.
    /// </summary>
    public bool BackToRoot;
    /// <summary>
    /// When true, tapping the logo does nothing; TapGestureRecognizer_Tapped checks it on every
    /// tap.
    /// </summary>
    public bool DisableLogo;
    /// <summary>
    /// Set to the XAML HeaderBar in the constructor and exposed so callers can restyle or disable
    /// the header after construction.
    /// </summary>
    public Grid HeaderGrid;
    /// <summary>
    /// This is the live child list of ContentGrid, so adding to it places views in the page body.
    /// On the koo001 account each addition also raises ContentGridChildAdded.
    /// </summary>
    public IList<IView> BasePageContent => ContentGrid.Children;

    public BasePage(BasePageData data)
    {
        InitializeComponent();

        viewModel = data.BasePageViewModel ?? new EXAppViewModel(false);

        // safe area insets and padding not needed as of iOS 14
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            // On iOS the page opts out of safe-area layout. Only Android gets the extra 25 units
            // of top padding on the header below; other platforms keep the XAML padding.
            On<iOS>().SetUseSafeArea(false);
        }
        else if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            HeaderBar.Padding = new Thickness(0, 25, 0, 0);
        }

        BackToRoot = data.BackToRoot;
        HeaderGrid = HeaderBar;
        if (data.FirstLaunch)
        {
            // On first launch the whole header is disabled, so none of its tap gestures respond.
            HeaderGrid.IsEnabled = false;
        }

        // hide user image and show back arrow if view is a sub-page
        if (data.IsChild)
        {
            TapGestureRecognizer backTap = new TapGestureRecognizer();

            // BackToRoot is read inside the handler, so its value at tap time decides between
            // PopToRootAsync and PopAsync.
            backTap.Tapped += async (s, e) =>
            {
                if (BackToRoot)
                {
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await Navigation.PopAsync();
                }
            };

            BackImage.GestureRecognizers.Add(backTap);
            // Sub-pages swap the user image for the back arrow. Top-level pages keep the user
            // image, whose tap opens the account popup in Button_Clicked.
            UserImage.IsVisible = false;
            BackImage.IsVisible = true;
        }
        else
        {
            // add tap gesture to user image 
            TapGestureRecognizer userImageTap = new TapGestureRecognizer();
            userImageTap.Tapped += Button_Clicked;
            UserImage.GestureRecognizers.Add(userImageTap);

            BackImage.IsVisible = false;
        }

        // Three exclusive cases decide the right-hand icon. The JALMETRA app shows neither basket
        // nor home, the default shows the basket, and HideBasket shows the home icon instead.
        if (App.IsJALMETRAApp)
        {
            Home.IsVisible = false;
            Basket.IsVisible = false;
        }
        else if (!data.HideBasket)
        {
            // hide home image - looks messy but no time to revise layout
            Home.IsVisible = false;

            // add tap gesture to basket image 
            TapGestureRecognizer basketTap = new TapGestureRecognizer();
            basketTap.Tapped += async (s, e) =>
            {
                // The basket page opens when the count is above zero, or always for account
                // "reg001", so that account can open an empty basket. Any other case shows an
                // alert popup instead.
                if (viewModel.BasketCount > 0 || App.AccountCode == "reg001")
                {
                    await Navigation.PushAsync(new BasketPage(viewModel));
                }
                else
                {
                    AlertPopup alert = new AlertPopup("Your basket is empty", "Ok");
                    await MopupService.Instance.PushAsync(alert);
                }
            };

            // add basket image to container
            Basket.GestureRecognizers.Add(basketTap);
        }
        else
        {
            Home.IsVisible = true;

            // add tap gesture to home image 
            TapGestureRecognizer homeTap = new TapGestureRecognizer();
            homeTap.Tapped += async (s, e) =>
            {
                await Navigation.PopToRootAsync();
            };

            Home.GestureRecognizers.Add(homeTap);
            Basket.IsVisible = false;
        }

        // account specific changes
        if (App.AccountCode == "leo001")
        {
            // The user frame becomes 28 by 28 with a corner radius of 14, half its side, so it
            // draws as a circle. The 26-unit images inside leave 1 unit on each side.
            CartImage.Source = "basket_leo";
            CartImage.WidthRequest = 28;
            CartImage.HeightRequest = 28;
            UserImgFrame.HeightRequest = 28;
            UserImgFrame.WidthRequest = 28;
            UserImgFrame.StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(14) }; ;
            PlaceholderImg.WidthRequest = 26;
            PlaceholderImg.HeightRequest = 26;
            UserImg.WidthRequest = 26;
            UserImg.HeightRequest = 26;
            UserImg.ErrorPlaceholder = "user_placeholder";
            LogoImg.HeightRequest = 15;
            LogoImg.Margin = new Thickness(15, 12, 17, 20);
            LogoImg.VerticalOptions = LayoutOptions.CenterAndExpand;
        }

        // The account blocks below are separate if statements, so several can apply to one
        // account. For example, koo001 gets a tint colour, ShouldTint and a width of 200.
        if (App.AccountCode == "smh003" || App.AccountCode == "sak003")
        {
            LogoImg.Colour = Colors.White;
            LogoImg.ShouldTint = true;
        }
        else if (App.AccountCode == "hgl001")
        {
            LogoImg.ShouldTint = true;
            LogoImg.Colour = Color.FromArgb("#7f807f");
        }

        if (App.AccountCode == "tay002")
        {
            LogoImg.HeightRequest = 30;
        }

        if (App.AccountCode == "oct002")
        {
            LogoImg.ShouldTint = false;
        }

        if (App.AccountCode == "tva001")
        {
            LogoImg.Scale = 1.1;
        }

        if (App.AccountCode == "hab002")
        {
            LogoImg.WidthRequest = 200;
        }
        
        if (App.AccountCode == "koo001")
        {
            LogoImg.Colour = Color.FromArgb("#f47f54");
            LogoImg.ShouldTint = true;
            LogoImg.WidthRequest = 200;
        }

        if (App.HasBgImage)
        {
            // With a background image, the body and header backgrounds go transparent so bgImage
            // shows through. A transparent value is also stored for the "Title" app colour through
            // CoreDataService.
            ContentGrid.BackgroundColor = Colors.Transparent;
            HeaderGrid.BackgroundColor = Colors.Transparent;
            CoreDataService.SetAppColor("Title", "#00000000");
            bgImage.IsVisible = true;
        }

        if (App.AccountCode == "koo001")
        {
            // account specific visibility change
            this.ContentGrid.ChildAdded += new EventHandler<ElementEventArgs>(ContentGridChildAdded);
        }

        // add notifications to the client image
        viewModel.ClientInitiated += ClientChanged;
        // Called once immediately so the user image matches the current login state without
        // waiting for the event.
        ClientChanged(null, null);
    }

    private void ContentGridChildAdded(object sender, ElementEventArgs e)
    {
        if (e != null && e.Element.AutomationId == "kooMainPage")
        {
            ContentGrid.BackgroundColor = Colors.Transparent;
            HeaderGrid.BackgroundColor = Color.FromArgb("#fbe6bb");
            bgImage.IsVisible = true;
        }
    }

    // this method is used on login, logout and register
    private void ClientChanged(object sender, EventArgs e)
    {
        // show client image if user is logged in
        if (viewModel.HasClientImage && viewModel.Client.IsLoggedIn)
        {
            // The real user image shows only when the client both has an image and is logged in;
            // otherwise the placeholder shows. Both flags are set on every call, so the swap works
            // in either direction.
            this.PlaceholderImg.IsVisible = false;
            this.UserImg.IsVisible = true;
        }
        else
        {
            this.UserImg.IsVisible = false;
            this.PlaceholderImg.IsVisible = true;
        }
    }

    // swap out logo for alt where necessary
    internal void SetAltLogo()
    {
        // The salon name is compared after ToLower, so matching ignores case. For example, ggh001
        // with a home salon named "Covent Garden London" gives "covent garden london", which
        // contains "london", so the logo becomes "logo2". Accounts other than ggh001 and wkb001
        // leave the logo untouched. If reading the salon name throws, the empty catch leaves the
        // logo as it was.
        try
        {
            if (App.AccountCode == "ggh001" && viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("london"))
            {
                LogoImg.Source = "logo2";
            }
            else if (App.AccountCode == "ggh001" && !viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("london"))
            {
                LogoImg.Source = "LOGO";
            }
            else if (App.AccountCode == "wkb001" && viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("original"))
            {
                LogoImg.Source = "LOGO2";
            }
            else if (App.AccountCode == "wkb001" && !viewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("original"))
            {
                LogoImg.Source = "LOGO";
            }
        }
        catch { }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // the header follows the client again while the page is shown, from what changed while it was not
        viewModel.ClientInitiated -= ClientChanged;
        viewModel.ClientInitiated += ClientChanged;
        // Events raised while the page was hidden were not received, so the image is brought up to
        // date here.
        ClientChanged(null, null);
        if(App.AccountCode == "ggh001" || App.AccountCode == "wkb001")
        {
            // The alt logo is chosen on each appearance, so a home salon change made on another
            // page is reflected on return.
            SetAltLogo();
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Pairs with OnAppearing, so a hidden page stops reacting to client changes until it is
        // shown again.
        viewModel.ClientInitiated -= ClientChanged;
    }

    // user button clicked
    private async void Button_Clicked(object sender, EventArgs eventArgs)
    {
        // The account popup opens only when the view model, its settings, home salon and client
        // are all present; otherwise the tap does nothing.
        if (viewModel != null && viewModel.CoreData.Settings != null && viewModel.CoreData.HomeSalon != null && viewModel.Client != null)
        {
            // show popup
            AccountPopUp accountPopUp = new AccountPopUp(viewModel, false);

            // navigation
            accountPopUp.Completed += async (s, e) =>
            {
                // Close, and any action not listed in the switch, leaves navigation unchanged.
                if (e != AccountPopUpActionType.Close)
                {
                    switch (e)
                    {
                        case AccountPopUpActionType.LogIn:
                            await Navigation.PushAsync(new LoginPage(viewModel));
                            break;

                        case AccountPopUpActionType.Register:
                            await Navigation.PushAsync(new RegisterPage(viewModel));
                            break;

                        case AccountPopUpActionType.MyDetails:

                            await Navigation.PushAsync(new MyDetailsPage(viewModel));
                            break;

                        case AccountPopUpActionType.MyBookings:

                            await Navigation.PushAsync(new MyBookingsPage(viewModel));
                            break;

                        case AccountPopUpActionType.MySalon:

                            // wait for any open popups to close first
                            while(MopupService.Instance.PopupStack.Count > 0)
                            {
                                // Polls every 100 ms until the Mopups stack is empty, so the salon
                                // popup goes up only after the account popup has closed. There is
                                // no time limit; it keeps waiting while any popup stays open.
                                await Task.Delay(100); // give it a bit of time
                            }

                            // leo001 always gets the LEO popup, whatever mySalonPopUpType holds.
                            // Other accounts choose ALT or the standard popup from
                            // mySalonPopUpType, the same choice as a logo tap.
                            if (App.AccountCode == "leo001" || App.mySalonPopUpType == App.MySalonPopUpType.LEO)
                            {
                                await MopupService.Instance.PushAsync(new LEO_MySalonPopUp(viewModel), true);
                            }
                            else if (App.mySalonPopUpType == App.MySalonPopUpType.ALT)
                            {
                                await MopupService.Instance.PushAsync(new ALT_MySalonPopUp(viewModel), true);
                            }
                            else
                            {
                                await MopupService.Instance.PushAsync(new MySalonPopUp(viewModel), true);
                            }
                            break;

                        case AccountPopUpActionType.ChangeMySalon:

                            if (App.IsJALMETRAApp)
                            {
                                // In the JALMETRA app, changing salon means logging out, resetting
                                // colours and returning to the root page rather than opening salon
                                // selection.
                                ClientDataService.LogOut();
                                CoreDataService.ResetColors();
                                await Navigation.PopToRootAsync();
                            }
                            else
                            {
                                // salon selection page
                                SelectSalonPage selectSalonPage = new SelectSalonPage(viewModel);
                                // When selection completes, the view model's SalonChanged event is
                                // raised. The null-conditional call does nothing if no handler is
                                // attached.
                                selectSalonPage.Completed += (se, ea) =>
                                {
                                    // resubscribe to any notifications
                                    viewModel.SalonChanged?.Invoke(null, null);
                                };

                                await Navigation.PushAsync(selectSalonPage);
                            }
                            break;
                        case AccountPopUpActionType.MyGiftCards:

                            await Navigation.PushAsync(new MyGiftCardsPage(viewModel));
                            break;

                        case AccountPopUpActionType.TCs:

                            // Opens the terms link from the settings with the system launcher,
                            // outside the app's navigation stack.
                            await Launcher.OpenAsync(viewModel.CoreData.Settings.TermsAndConditionsLink);
                            break;

                        case AccountPopUpActionType.About:

                            await Navigation.PushAsync(new AboutPage(viewModel));
                            break;
                    }
                }
            };

            await MopupService.Instance.PushAsync(accountPopUp, true);
        }
    }

    private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // Waits for open popups to close the same way as the MySalon action, then applies the same
        // rule for choosing the salon popup.
        if (!DisableLogo)
        {
            while (MopupService.Instance.PopupStack.Count > 0)
            {
                await Task.Delay(100); // give it a bit of time
            }

            // either show standard popup or the account specific popup
            if (App.AccountCode == "leo001" || App.mySalonPopUpType == App.MySalonPopUpType.LEO)
            {
                await MopupService.Instance.PushAsync(new LEO_MySalonPopUp(viewModel), true);
            }
            else if (App.mySalonPopUpType == App.MySalonPopUpType.ALT)
            {
                await MopupService.Instance.PushAsync(new ALT_MySalonPopUp(viewModel), true);
            }
            else
            {
                var popup = new MySalonPopUp(viewModel);
                await MopupService.Instance.PushAsync(popup, true);
            }
        }
    }
}
