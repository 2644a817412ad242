/*
 * Gives each page view model the shared EXAppViewModel it was built with, a Loading flag and
 * change notification for bindings. Loading notifies only when its value changes, so setting true
 * twice raises PropertyChanged once.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace melvoza.ViewModels
{
    /// <summary>Base of the page view models: the app-wide view model they work on, a loading flag, change notification.</summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public BaseViewModel(EXAppViewModel basePageViewModel)
        {
            Base = basePageViewModel;
        }

        public EXAppViewModel Base { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this without
        /// arguments.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        bool _Loading;
        public bool Loading
        {
            get
            {
                return _Loading;
            }
            set
            {
                if (_Loading != value)
                {
                    _Loading = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
