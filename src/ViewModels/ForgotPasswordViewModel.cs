/*
 * Checks the entered email and asks the API to send a password reset, telling the page each
 * outcome through Action. An invalid address is reported against the username field with no call
 * and no change to Loading; otherwise Loading is on during the call and Action carries the API's
 * success flag and message.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.SiQAPIService;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        public ForgotPasswordViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            ForgotPasswordCommand = new Command(async () => await ProcessForgotPassword());
        }

        public EventHandler<LoginFormActionArgs> Action;
        public ICommand ForgotPasswordCommand { get; }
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

        public async Task ProcessForgotPassword()
        {
            if (!APPServices.IsValidEmail(Username?.Trim()))
            {
                Action?.Invoke(this, new LoginFormActionArgs { Success = false, Message = "Please enter a valid email address", FieldType = LoginFormFieldType.Username });
                return;
            }

            Loading = true;

            // The trimmed address is sent, so spaces typed around it in the entry do not reach the
            // API.
            var result = await ClientDataAPIService.API_ForgotPassword(Username.Trim());
            Action?.Invoke(this, new LoginFormActionArgs { Success = result.Success, Message = result.Message });

            Loading = false;
        }
    }
}
