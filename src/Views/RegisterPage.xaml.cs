/*
 * Code-behind for a registration form. It builds a RegisterPageViewModel from the shared app view
 * model and binds the form to it, and it chains each entry's Completed event to focus the next
 * field, so the last field submits. The view model reports each outcome through its Action event,
 * which DisplayAction turns into navigation or a popup message. The route depends on whether
 * registration succeeded, whether the message is "loggedin", whether the page was opened from
 * login, and whether the account already exists.
 */
using Microsoft.Maui.ApplicationModel;
using Mopups.Pages;
using Mopups.Services;
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;
using melvoza.Views.PopUps;

namespace melvoza.Views
{
    public partial class RegisterPage : BasePage
    {

        /// <summary>
        /// Raised only on a successful result whose message is not "loggedin" when the page was
        /// opened with fromLogin; it carries that message and the entered username.
        /// </summary>
        public EventHandler<LogInCompletedArgs> Completed;
        RegisterPageViewModel ViewModel;
        bool FromLogin;

        public RegisterPage(EXAppViewModel basePageViewModel, bool fromLogin = false, string email = ""):
            base(new BasePageData() { BasePageViewModel = basePageViewModel, HideBasket = true, IsChild = true, BackToRoot = false })
        {
            InitializeComponent();
            ViewModel = new RegisterPageViewModel(basePageViewModel);
            BindingContext = ViewModel;
            FromLogin = fromLogin;
            if (!string.IsNullOrEmpty(email))
            {
                // A null or empty email leaves the view model's default username untouched.
                ViewModel.Username = email;
            }

            // The header binds to the shared base view model rather than the page's own view
            // model.
            HeaderGrid.BindingContext = ViewModel.Base;

            ViewModel.Action += async (s, e) =>
            {
                await DisplayAction(e);
            };

            // Shown only when the account code starts with "hob", compared case-sensitively.
            HOBInfoLbl.IsVisible = (App.AccountCode.StartsWith("hob"));

            MarketingStk.IsVisible = (App.AccountCode != "bce001");
        }

        void FirstnameCompleted(object s, EventArgs e)
        {
            LastnameEntry.Focus();
        }

        void LastnameCompleted(object s, EventArgs e)
        {
            UsernameEntry.Focus();
        }

        void UsernameCompleted(object s, EventArgs e)
        {
            MobileEntry.Focus();
        }

        void MobileCompleted(object s, EventArgs e)
        {
            PasswordEntry.Focus();
        }

        void PasswordCompleted(object s, EventArgs e)
        {
            ConfirmPasswordEntry.Focus();
        }

        /// <summary>
        /// Return on the last field submits the form, and the result comes back through
        /// ViewModel.Action rather than from this call.
        /// </summary>
        async void ConfirmPasswordCompleted(object s, EventArgs e)
        {
            await ViewModel.ProcessRegister();
        }

        void TermsTapped(object s, EventArgs e)
        {
            Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.TermsAndConditionsLink);
        }

        void PrivacyTapped(object s, EventArgs e)
        {
            Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.PrivacyPolicyLink);
        }

        /// <summary>
        /// Callers do not await this, so the popup can appear while a navigation call is still
        /// running.
        /// </summary>
        async void DisplayMessage(string message)
        {
            AlertPopup alert = new AlertPopup(message, "Ok");

            await MopupService.Instance.PushAsync(alert);
        }

        async Task DisplayAction(LoginFormActionArgs args)
        {
            if (args.Success)
            {
                // Registration also signed the user in, so the whole stack is unwound instead of
                // returning to the previous page.
                if (args.Message == "loggedin")
                {
                    await Navigation.PopToRootAsync();
                }
                else if (FromLogin)
                {
                    // The page is popped before Completed fires, so the subscriber handles the
                    // result with this page already off the stack.
                    await Navigation.PopAsync();
                    Completed?.Invoke(this, new LogInCompletedArgs { Message = args.Message, Username = ViewModel.Username });
                }
                else
                {
                    DisplayMessage(args.Message);
                }
            }
            else
            {
                if (args.AlreadyRegistered)
                {
                    // ForgotPasswordPage is inserted beneath this page and this page is then
                    // popped, so the user lands on it with the username prefilled.
                    Navigation.InsertPageBefore(new ForgotPasswordPage(ViewModel.Base, ViewModel.Username), this);
                    await Navigation.PopAsync();
                    DisplayMessage(args.Message);
                }
                else
                {
                    DisplayMessage(args.Message);

                    // Focus moves to the field the view model flagged, and any other field type
                    // leaves focus where it is.
                    switch (args.FieldType)
                    {
                        case LoginFormFieldType.Firstname:
                            FirstnameEntry.Focus();
                            break;
                        case LoginFormFieldType.Lastname:
                            LastnameEntry.Focus();
                            break;
                        case LoginFormFieldType.Username:
                            UsernameEntry.Focus();
                            break;
                        case LoginFormFieldType.Mobile:
                            MobileEntry.Focus();
                            break;
                        case LoginFormFieldType.Password:
                            PasswordEntry.Focus();
                            break;
                        case LoginFormFieldType.ConfirmPassword:
                            ConfirmPasswordEntry.Focus();
                            break;
                    }
                }
            }
        }
    }
}
