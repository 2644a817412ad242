using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class LogInPageViewModel : BaseViewModel
    {
        public LogInPageViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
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

        public Task ProcessLogIn(bool fromButton) => throw new NotImplementedException();
    }
}
