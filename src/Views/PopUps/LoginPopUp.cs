/*
 * Wraps a LogInPageViewModel, built from the app view model, in a popup card. The card's e-mail
 * and password entries bind two-way to that view model, and a spinner shows while it is loading.
 * An attempt starts from the password field's return key or from the Log in button's command. The
 * view model reports outcomes through its Action event: success removes the popup and then raises
 * LoggedIn, while failure pushes an alert over it and leaves the form open for another try.
 */
using melvoza.Models;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>The log-in form of LoginPage in a popup (same view model); closes and raises LoggedIn once the client is logged in.</summary>
    public class LoginPopUp : Mopups.Pages.PopupPage
    {
        public EventHandler LoggedIn;

        readonly LogInPageViewModel ViewModel;

        public LoginPopUp(EXAppViewModel appViewModel)
        {
            BackgroundColor = Color.FromArgb("#80000000");
            BindingContext = ViewModel = new LogInPageViewModel(appViewModel);
            // This subscription is the only path by which the outcome of an attempt reaches the
            // popup.
            ViewModel.Action += DisplayAction;

            var username = new Entry { Placeholder = "Email", Keyboard = Keyboard.Email, TextColor = AppConstants.GetColors().TextOnBackground };
            username.SetBinding(Entry.TextProperty, nameof(LogInPageViewModel.Username), BindingMode.TwoWay);
            var password = new Entry { Placeholder = "Password", IsPassword = true, TextColor = AppConstants.GetColors().TextOnBackground };
            password.SetBinding(Entry.TextProperty, nameof(LogInPageViewModel.Password), BindingMode.TwoWay);
            username.Completed += (s, e) => password.Focus();
            // Return on the password field starts an attempt directly, without going through
            // LogInCommand.
            password.Completed += async (s, e) => await ViewModel.ProcessLogIn(false);

            var loading = new ActivityIndicator { Color = AppConstants.GetColors().TextOnBackground };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, nameof(LogInPageViewModel.Loading));
            // Binding visibility to Loading as well keeps the idle spinner out of the layout.
            loading.SetBinding(IsVisibleProperty, nameof(LogInPageViewModel.Loading));

            var login = PopUpCard.Button("Log in", true);
            login.SetBinding(Button.CommandProperty, nameof(LogInPageViewModel.LogInCommand));

            var cancel = PopUpCard.Button("Cancel", false);
            cancel.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);

            Content = PopUpCard.Create("Log in", username, password, loading, login, cancel);
        }

        async void DisplayAction(object sender, LoginFormActionArgs e)
        {
            if (e.Success)
            {
                // Removal is awaited before LoggedIn is raised, so handlers act after the popup is
                // gone.
                await MopupService.Instance.RemovePageAsync(this);
                LoggedIn?.Invoke(this, EventArgs.Empty);
                return;
            }

            await MopupService.Instance.PushAsync(new AlertPopup(e.Message, "Ok"), true);
        }
    }
}
