/*
 * Shows a login form bound to a LogInPageViewModel built from the shared app view model,
 * optionally prefilling the username and showing a message popup. The view model reports outcomes
 * through its Action event: success pops this page, while failure shows the message and focuses
 * the field it names. The forgot-password and register pages are pushed on top, and when they
 * complete they hand a username and message back to this page.
 */
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Mopups.Services;
using melvoza.Models;

namespace melvoza.Views;

public partial class LoginPage : BasePage
{
    LogInPageViewModel ViewModel;

    public LoginPage(EXAppViewModel basePageViewModel, string email = null, string message = null) : base(new BasePageData
    {
        BasePageViewModel = basePageViewModel,
        HideBasket = true,
        IsChild = true,
        BackToRoot = false,
    })
	{
        InitializeComponent();

        BindingContext = ViewModel = new LogInPageViewModel(basePageViewModel);
        if (!string.IsNullOrEmpty(email))
        {
            ViewModel.Username = email;
        }
        if (!string.IsNullOrEmpty(message))
        {
            DisplayMessage(message);
        }

        // The header binds to the shared base view model, not the login view model.
        this.HeaderGrid.BindingContext = ViewModel.Base;
        ViewModel.Action += DisplayAction;

        this.ForgotBtn.Clicked += async (s, e) =>
        {
            var p = new ForgotPasswordPage(ViewModel.Base, ViewModel.Username);
            p.Completed += (se, ea) => {
                this.ViewModel.Username = ea.Username;
                this.DisplayMessage(ea.Message);
            };
            await Navigation.PushAsync(p);
        };
        this.RegisterBtn.Clicked += async (s, e) =>
        {
            var p = new RegisterPage(ViewModel.Base, true, ViewModel.Username);
            p.Completed += (se, ea) => {
                this.ViewModel.Username = ea.Username;
                this.DisplayMessage(ea.Message);
            };
            await Navigation.PushAsync(p);
        };

        if (App.AccountCode == "vgl001")
        {
            ForgotBtn.BackgroundColor = Colors.Transparent;
            RegisterBtn.BackgroundColor = Colors.Transparent;
        }

    }

    /// <summary>
    /// async void means callers such as the constructor carry on without waiting for the popup.
    /// </summary>
    private async void DisplayMessage(string message)
    {
        await MopupService.Instance.PushAsync(new AlertPopup(message, "Ok"), true);
    }

    private void DisplayAction(object sender, LoginFormActionArgs e)
    {
        if (e.Success)
        {
            // Returning here means a successful login shows no message.
            this.Navigation.PopAsync();
            return;
        }

        this.DisplayMessage(e.Message);

        // Field types other than Username and Password show the message but leave focus where it
        // is.
        switch (e.FieldType)
        {
            case LoginFormFieldType.Username:

                this.UsernameEntry.Focus();
                break;

            case LoginFormFieldType.Password:

                this.PasswordEntry.Focus();
                break;
        }

    }

    private void UsernameCompleted(object sender, EventArgs e)
    {
        this.PasswordEntry.Focus();
    }

    /// <summary>
    /// Pressing Enter in the password entry submits the login, just as Enter in the username entry
    /// moves focus here.
    /// </summary>
    private async void PasswordCompleted(object sender, EventArgs e)
    {
        await ViewModel.ProcessLogIn(false);
    }

}
