using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class MyDetailsViewModel : BaseViewModel
    {
        public MyDetailsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        public EventHandler<LoginFormActionArgs> Action;
        public EventHandler<AddressList> AddressesRetrieved;
        public EventHandler GetForgetMeConfirmation;
        public ICommand SubmitCommand { get; }
        public ICommand PostCodeCommand { get; }
        public ICommand ForgetMeCommand { get; }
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

        string _AddressLine1;
        public string AddressLine1
        {
            get
            {
                return _AddressLine1;
            }
            set
            {
                _AddressLine1 = value;
                OnPropertyChanged();
            }
        }

        string _AddressLine2;
        public string AddressLine2
        {
            get
            {
                return _AddressLine2;
            }
            set
            {
                _AddressLine2 = value;
                OnPropertyChanged();
            }
        }

        string _Town;
        public string Town
        {
            get
            {
                return _Town;
            }
            set
            {
                _Town = value;
                OnPropertyChanged();
            }
        }

        string _County;
        public string County
        {
            get
            {
                return _County;
            }
            set
            {
                _County = value;
                OnPropertyChanged();
            }
        }

        string _PostCode;
        public string PostCode
        {
            get
            {
                return _PostCode;
            }
            set
            {
                _PostCode = value;
                OnPropertyChanged();
            }
        }

        DateTime _DOB;
        public DateTime DOB
        {
            get
            {
                return _DOB;
            }
            set
            {
                _DOB = value;
                OnPropertyChanged();
            }
        }

        Color _DobColor;
        public Color DobColor
        {
            get
            {
                return _DobColor;
            }
            set
            {
                _DobColor = value;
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

        bool _HasPostCodeLookup;
        public bool HasPostCodeLookup
        {
            get
            {
                return _HasPostCodeLookup;
            }
            set
            {
                _HasPostCodeLookup = value;
                OnPropertyChanged();
            }
        }

        bool _PostCodeLoading;
        public bool PostCodeLoading
        {
            get
            {
                return _PostCodeLoading;
            }
            set
            {
                _PostCodeLoading = value;
                OnPropertyChanged();
            }
        }

        public Task ExecuteForgetMe() => throw new NotImplementedException();
        public Task UploadImage(string fileName, byte[] bytes) => throw new NotImplementedException();
    }
}
