/*
 * Validates the entered email and password, logs the client in through ClientDataService and tells
 * the page the outcome through Action. Every failure, from validation or from the service's Error,
 * is thrown and caught in one place, where the inner exception's message picks the field to mark.
 * On success the shared Client is set before Action is raised, so the page's handler already sees
 * the logged-in client.
 */
using melvoza.Models;
using melvoza.Services;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class LogInPageViewModel : BaseViewModel
    {
        public LogInPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            LogInCommand = new Command(async () => await ProcessLogIn(true));
        }

        public EventHandler<LoginFormActionArgs> Action;
        public ICommand LogInCommand { get; }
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

        public async Task ProcessLogIn(bool fromButton)
        {
            Loading = true;

            try
            {
                if (!APPServices.IsValidEmail(Username?.Trim()))
                    throw new Exception("Please enter a valid email address", new Exception("1"));

                if (string.IsNullOrEmpty(Password))
                    throw new Exception("Please enter your password", new Exception("2"));

                // The username is trimmed, but the password is sent exactly as typed.
                var client = await ClientDataService.LogIn(new API_LogIn_Data { Email = Username.Trim(), Password = Password });
                // A server error, such as a wrong password, is shown on the password field.
                if (!string.IsNullOrEmpty(client.Error))
                    throw new Exception(client.Error, new Exception("2"));

                Base.Client = client;
                Action?.Invoke(this, new LoginFormActionArgs { Success = true });
            }
            catch (Exception ex)
            {
                // An exception thrown by the service call itself carries no "1" inner message, so
                // it also lands on the password field.
                Action?.Invoke(this, new LoginFormActionArgs
                {
                    Success = false,
                    Message = ex.Message,
                    FieldType = ex.InnerException?.Message == "1" ? LoginFormFieldType.Username : LoginFormFieldType.Password
                });
            }
            finally
            {
                // Runs after success and failure alike, so Loading does not stay on once the
                // attempt ends.
                Loading = false;
            }
        }
    }
}
