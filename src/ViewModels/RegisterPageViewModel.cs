/*
 * Backs the registration form: the text fields and opt-in switches bind to its properties, and
 * RegisterCommand runs ProcessRegister. ProcessRegister checks the fields in order and stops at
 * the first fault. It registers the client, then logs in with the same data. Every outcome,
 * including each field fault, is reported through the Action event, which the page uses to show
 * messages and mark the field at fault. The country chosen through ShowPopupCommand supplies the
 * mobile number's dialling prefix.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Views.PopUps;
using Mopups.Services;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class RegisterPageViewModel : BaseViewModel
    {
        public RegisterPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // The first country is the default, so SelectedCountry is set before any registration
            // builds the mobile number.
            SelectedCountry = Country.All[0];

            RegisterCommand = new Command(async () => await ProcessRegister());

            ShowPopupCommand = new Command(async () =>
            {
                var popup = new SelectCountryPopUp(Country.All);
                // A null result, as when the popup is left without a choice, keeps the current
                // country.
                popup.Completed += (s, country) =>
                {
                    if (country != null)
                        SelectedCountry = country;
                };

                await MopupService.Instance.PushAsync(popup);
            });
        }

        /// <summary>
        /// The page's only channel for results: a failure carries the message and field, while a
        /// success carries either the registration message or "loggedin".
        /// </summary>
        public EventHandler<LoginFormActionArgs> Action;
        public ICommand RegisterCommand { get; }
        public ICommand ShowPopupCommand { get; }
        string _Username;
        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                _Username = value;
                OnPropertyChanged();
            }
        }

        string _FirstName;
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                OnPropertyChanged();
            }
        }

        string _LastName;
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                OnPropertyChanged();
            }
        }

        string _Mobile;
        public string Mobile
        {
            get
            {
                return _Mobile;
            }
            set
            {
                _Mobile = value;
                OnPropertyChanged();
            }
        }

        string _Password;
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
                OnPropertyChanged();
            }
        }

        string _ConfirmPassword;
        public string ConfirmPassword
        {
            get
            {
                return _ConfirmPassword;
            }
            set
            {
                _ConfirmPassword = value;
                OnPropertyChanged();
            }
        }

        bool _EmailOpt;
        public bool EmailOpt
        {
            get
            {
                return _EmailOpt;
            }
            set
            {
                _EmailOpt = value;
                OnPropertyChanged();
            }
        }

        bool _SmsOpt;
        public bool SmsOpt
        {
            get
            {
                return _SmsOpt;
            }
            set
            {
                _SmsOpt = value;
                OnPropertyChanged();
            }
        }

        Country _SelectedCountry;
        public Country SelectedCountry
        {
            get
            {
                return _SelectedCountry;
            }
            set
            {
                _SelectedCountry = value;
                OnPropertyChanged();
            }
        }

        public async Task ProcessRegister()
        {
            // The finally block clears Loading on every path, including the early returns and the
            // caught faults.
            Loading = true;

            try
            {
                if (string.IsNullOrWhiteSpace(FirstName))
                    throw new Exception("Please enter your first name", new Exception("1"));

                if (string.IsNullOrWhiteSpace(LastName))
                    throw new Exception("Please enter your last name", new Exception("2"));

                if (!APPServices.IsValidEmail(Username?.Trim()))
                    throw new Exception("Please enter a valid email address", new Exception("3"));

                if (!APPServices.IsMobileValid(Mobile?.Trim()))
                    throw new Exception("Please enter a valid mobile number", new Exception("4"));

                if (string.IsNullOrEmpty(Password))
                    throw new Exception("Please enter a password", new Exception("5"));

                // Checked only after Password is known to be non-empty; a null ConfirmPassword
                // against a typed password also fails here.
                if (Password != ConfirmPassword)
                    throw new Exception("Your passwords do not match", new Exception("6"));

                var data = new API_LogIn_Data
                {
                    Firstname = FirstName.Trim(),
                    Lastname = LastName.Trim(),
                    Email = Username.Trim(),
                    Mobile = "+" + SelectedCountry.CountryCode + Mobile.Trim().TrimStart('0'),
                    Password = Password,
                    EmailOptout = !EmailOpt,
                    SmsOptout = !SmsOpt
                };

                var result = await ClientDataService.Register(data);
                if (!result.Success)
                {
                    Action?.Invoke(this, new LoginFormActionArgs
                    {
                        Success = false,
                        Message = result.Message,
                        AlreadyRegistered = result.Message?.ToLower().Contains("already") == true
                    });
                    return;
                }

                // Logs in with the same data just registered; a non-empty Error means the account
                // exists but the session did not start.
                var client = await ClientDataService.LogIn(data);
                if (!string.IsNullOrEmpty(client.Error))
                {
                    // registered, but not logged in: the page shows the registration's message
                    Action?.Invoke(this, new LoginFormActionArgs { Success = true, Message = result.Message });
                    return;
                }

                // The client is stored on the shared base model before "loggedin" is raised, so
                // handlers see the signed-in client.
                Base.Client = client;
                Action?.Invoke(this, new LoginFormActionArgs { Success = true, Message = "loggedin" });
            }
            catch (Exception ex)
            {
                // Faults thrown by the service calls carry no coded inner exception, so they stay
                // at NONE and mark no field.
                LoginFormFieldType fieldType = LoginFormFieldType.NONE;
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message == "1")
                        fieldType = LoginFormFieldType.Firstname;
                    else if (ex.InnerException.Message == "2")
                        fieldType = LoginFormFieldType.Lastname;
                    else if (ex.InnerException.Message == "3")
                        fieldType = LoginFormFieldType.Username;
                    else if (ex.InnerException.Message == "4")
                        fieldType = LoginFormFieldType.Mobile;
                    else if (ex.InnerException.Message == "5")
                        fieldType = LoginFormFieldType.Password;
                    else if (ex.InnerException.Message == "6")
                        fieldType = LoginFormFieldType.ConfirmPassword;
                }

                Action?.Invoke(this, new LoginFormActionArgs { Success = false, Message = ex.Message, FieldType = fieldType });
            }
            finally
            {
                Loading = false;
            }
        }
    }
}
