using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class RegisterPageViewModel : BaseViewModel
    {
        public RegisterPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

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

        public Task ProcessRegister() => throw new NotImplementedException();
    }
}
