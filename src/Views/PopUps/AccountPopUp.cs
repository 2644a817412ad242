/*
 * Shows a modal account menu whose option buttons depend on whether the client is logged in and on
 * the view model's gift card and multi-site flags; the view model's Action event rebuilds the
 * buttons. Each button records its choice and then closes the popup. The choice reaches the owner
 * only through Completed, which is raised when the page disappears, so a dismissal without a
 * button still reports Close, the default. Log out is the only choice acted on here, and it
 * happens before the popup closes.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>The account menu of the header's avatar: the options for a logged-in or a logged-out client, raising Completed with the chosen one once closed (log out is done here).</summary>
    public class AccountPopUp : Mopups.Pages.PopupPage
    {
        public event EventHandler<AccountPopUpActionType> Completed;

        readonly AccountPopUpViewModel ViewModel;
        readonly StackLayout OptionsStk = new() { Spacing = 10 };
        /// <summary>
        /// Stays Close unless a button sets it; OnDisappearing reads it.
        /// </summary>
        AccountPopUpActionType Chosen = AccountPopUpActionType.Close;

        public AccountPopUp(EXAppViewModel appViewModel, bool isMainLoading)
        {
            BackgroundColor = Color.FromArgb("#80000000");
            BindingContext = ViewModel = new AccountPopUpViewModel(appViewModel, isMainLoading);
            // Any Action raised by the view model redraws the options from its current flags.
            ViewModel.Action += (s, e) => DisplayOptions();

            var name = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = AppConstants.GetColors().TextOnBackground,
                FontFamily = AppConstants.GetFonts().Bold,
                FontSize = AppConstants.GetLabelFontSizes().Large
            };
            name.SetBinding(Label.TextProperty, nameof(AccountPopUpViewModel.ClientName));

            Content = new Border
            {
                Margin = new Thickness(30),
                Padding = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = AppConstants.GetColors().Background,
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
                Content = new StackLayout { Spacing = 15, Children = { name, OptionsStk } }
            };

            DisplayOptions();
        }

        void DisplayOptions()
        {
            // Cleared first so that a rebuild replaces the buttons instead of adding a second set.
            OptionsStk.Children.Clear();

            if (ViewModel.IsClientLoggedIn)
            {
                AddOption("My details", AccountPopUpActionType.MyDetails);
                AddOption("My bookings", AccountPopUpActionType.MyBookings);
                if (ViewModel.SellGiftCard)
                    AddOption("My gift cards", AccountPopUpActionType.MyGiftCards);
            }
            else
            {
                AddOption("Log in", AccountPopUpActionType.LogIn);
                AddOption("Register", AccountPopUpActionType.Register);
            }

            AddOption("My salon", AccountPopUpActionType.MySalon);
            if (ViewModel.MultiSite)
                AddOption("Change my salon", AccountPopUpActionType.ChangeMySalon);
            AddOption("Terms & conditions", AccountPopUpActionType.TCs);
            AddOption("About", AccountPopUpActionType.About);
            if (ViewModel.IsClientLoggedIn)
                AddOption("Log out", AccountPopUpActionType.LogOut);
            AddOption("Close", AccountPopUpActionType.Close);
        }

        void AddOption(string text, AccountPopUpActionType type)
        {
            // The second argument is false only for Close, so every other option gets the first
            // button style.
            var button = PopUpCard.Button(text, type != AccountPopUpActionType.Close);
            button.Clicked += async (s, e) =>
            {
                Chosen = type;
                // The logout happens before the popup is removed, so both the SalonChanged
                // handlers and the Completed handler already see a logged-out client.
                if (type == AccountPopUpActionType.LogOut)
                {
                    // the home page reloads for a logged-out client
                    ClientDataService.LogOut();
                    ViewModel.Base.Client = new APIClient { IsLoggedIn = false };
                    ViewModel.Base.SalonChanged?.Invoke(null, null);
                }
                await MopupService.Instance.RemovePageAsync(this);
            };
            OptionsStk.Add(button);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.Release();
            // Raised here rather than in the click handler so that it also fires when the popup
            // closes without a button press; the view model is released just before.
            Completed?.Invoke(this, Chosen);
        }
    }
}
