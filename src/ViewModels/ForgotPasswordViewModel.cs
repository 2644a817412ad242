using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        public ForgotPasswordViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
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

        public Task ProcessForgotPassword() => throw new NotImplementedException();
    }
}
