/*
 * Lets a logged-in client edit their own details. The constructor copies Base.Client into bindable
 * fields, and Submit validates them. Submit then sends an updated copy to the API and, on success,
 * stores it locally and makes it the app-wide client. Results and errors reach the page through
 * the Action event, whose FieldType tells the page which entry to point at. A postcode lookup
 * fills town, county and postcode, and account deletion and photo upload also end by replacing
 * Base.Client, which runs that setter's basket and ClientChanged work.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.Services.SiQAPIService;
using Newtonsoft.Json;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class MyDetailsViewModel : BaseViewModel
    {
        public MyDetailsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            SubmitCommand = new Command(async () => await Submit());
            PostCodeCommand = new Command(async () => await GetAddresses());
            // Only raises GetForgetMeConfirmation; the account is deleted in ExecuteForgetMe, a
            // separate public call.
            ForgetMeCommand = new Command(() => GetForgetMeConfirmation?.Invoke(this, EventArgs.Empty));

            // The fields are read from Base.Client once, here; a later change to Base.Client does
            // not refill them.
            var client = Base.Client;
            FirstName = client.FirstName;
            LastName = client.LastName;
            Username = client.Email;
            Mobile = client.Mobile;
            AddressLine1 = client.Address1;
            AddressLine2 = client.Address2;
            Town = client.Town;
            County = client.County;
            PostCode = client.Postcode;
            // The switches show consent, the reverse of the stored opt-out flags; Submit flips
            // them back.
            EmailOpt = !client.EmailOptout;
            SmsOpt = !client.SmsOptout;

            // 1 Jan 1900 stands for "no date of birth given"
            try { DOB = new DateTime(client.BYear, client.BMonth, client.BDay); }
            catch { DOB = new DateTime(1900, 1, 1); }

            // Without loaded core data or settings, the lookup stays hidden.
            HasPostCodeLookup = Base.CoreData?.Settings?.IsPostcodeLookupEnabled ?? false;
        }

        async Task Submit()
        {
            Loading = true;

            try
            {
                // Each check throws with an inner exception whose message is a code, from "1" to
                // "4", that the catch block maps to the field to highlight; the checks run in
                // field order, so only the first failing one is reported.
                if (string.IsNullOrWhiteSpace(FirstName))
                    throw new Exception("Please enter your first name", new Exception("1"));

                if (string.IsNullOrWhiteSpace(LastName))
                    throw new Exception("Please enter your last name", new Exception("2"));

                // Username holds the email address, checked and later saved trimmed.
                if (!APPServices.IsValidEmail(Username?.Trim()))
                    throw new Exception("Please enter a valid email address", new Exception("3"));

                if (!APPServices.IsMobileValid(Mobile?.Trim()))
                    throw new Exception("Please enter a valid mobile number", new Exception("4"));

                // A JSON round trip gives a separate copy, so the edits touch Base.Client only
                // after the API accepts them; a failed update leaves the shown client as it was.
                var client = JsonConvert.DeserializeObject<APIClient>(JsonConvert.SerializeObject(Base.Client));
                client.FirstName = FirstName.Trim();
                client.LastName = LastName.Trim();
                client.Email = Username.Trim();
                client.Mobile = Mobile.Trim();
                client.Address1 = AddressLine1;
                client.Address2 = AddressLine2;
                client.Town = Town;
                client.County = County;
                client.Postcode = PostCode;
                client.EmailOptout = !EmailOpt;
                client.SmsOptout = !SmsOpt;

                // While the date of birth is still the 1 Jan 1900 placeholder, the copy keeps the
                // client's existing birthday fields.
                if (DOB != new DateTime(1900, 1, 1))
                {
                    client.BDay = DOB.Day;
                    client.BMonth = DOB.Month;
                    client.BYear = DOB.Year;
                }

                var result = await ClientDataAPIService.API_UpdateClient(client);
                // A rejected update is rethrown with the server's message; with no inner code it
                // reaches the page as ConfirmPassword, an error tied to no field.
                if (!result.Success)
                    throw new Exception(result.Message);

                LocalStorageService.APIClientData.Save(client);
                // The setter reinitialises the basket for this client and raises ClientInitiated
                // and ClientChanged.
                Base.Client = client;

                Action?.Invoke(this, new LoginFormActionArgs { Success = true, Message = result.Message });
            }
            catch (Exception ex)
            {
                // ConfirmPassword: an error of no field, the page stays as it is
                LoginFormFieldType fieldType = LoginFormFieldType.ConfirmPassword;
                // For example, a blank last name throws with inner message "2", which selects
                // Lastname; any other exception, such as a network error, keeps ConfirmPassword.
                if (ex.InnerException?.Message == "1")
                    fieldType = LoginFormFieldType.Firstname;
                else if (ex.InnerException?.Message == "2")
                    fieldType = LoginFormFieldType.Lastname;
                else if (ex.InnerException?.Message == "3")
                    fieldType = LoginFormFieldType.Username;
                else if (ex.InnerException?.Message == "4")
                    fieldType = LoginFormFieldType.Mobile;

                Action?.Invoke(this, new LoginFormActionArgs { Success = false, Message = ex.Message, FieldType = fieldType });
            }
            finally
            {
                // Runs on success and on every error, so the busy state always clears.
                Loading = false;
            }
        }

        async Task GetAddresses()
        {
            PostCodeLoading = true;

            // The lookup uses the trimmed postcode; a null postcode is passed on as null.
            var addressList = await ClientDataService.GetAddressList(Base.Client.Cid, PostCode?.Trim());
            if (string.IsNullOrEmpty(addressList.Error))
            {
                // The lookup's own town, county and postcode replace what was typed; the address
                // lines are left for the page to fill from the list it receives.
                Town = addressList.Town;
                County = addressList.County;
                PostCode = addressList.PostCode;
                AddressesRetrieved?.Invoke(this, addressList);
            }
            else
            {
                // the page focuses the post code entry for the Password field type
                Action?.Invoke(this, new LoginFormActionArgs { Success = false, Message = addressList.Error, FieldType = LoginFormFieldType.Password });
            }

            // Cleared after either branch, once the lookup has returned.
            PostCodeLoading = false;
        }

        /// <summary>
        /// Success, Message and FieldType tell the page what to show: a field type marks the entry
        /// in error, ConfirmPassword marks an error of no field, Password focuses the post code
        /// entry and NONE sends the page home.
        /// </summary>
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
                // The 1 Jan 1900 placeholder is drawn in the text colour faded with AddAlpha(50),
                // so an unset birthday looks like a hint; any real date uses the plain colour.
                DobColor = value == new DateTime(1900, 1, 1) ? AppConstants.GetColors().TextOnBackground.AddAlpha(50) : AppConstants.GetColors().TextOnBackground;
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

        public async Task ExecuteForgetMe()
        {
            Loading = true;

            var result = await ClientDataAPIService.API_ForgetMe(Base.Client.Cid);
            // On success the local session is cleared and an empty guest client takes its place,
            // so the setter resets the basket as a guest's.
            if (result.Success)
            {
                ClientDataService.LogOut();
                Base.Client = new APIClient { IsLoggedIn = false };

                // NONE: the page goes back to the home page
                Action?.Invoke(this, new LoginFormActionArgs { Success = false, Message = "Your account has been deleted", FieldType = LoginFormFieldType.NONE });
            }
            else
            {
                // A failure keeps the client logged in and reports the server's message as
                // ConfirmPassword, so the page stays open.
                Action?.Invoke(this, new LoginFormActionArgs { Success = false, Message = result.Message, FieldType = LoginFormFieldType.ConfirmPassword });
            }

            Loading = false;
        }

        public async Task UploadImage(string fileName, byte[] bytes)
        {
            Loading = true;

            // On success, the result's Message carries the new image reference that is stored on
            // the client.
            var result = await ClientDataAPIService.API_UploadClientImage(Base.Client.Cid, fileName, bytes);
            if (result.Success)
            {
                Base.Client.Clientimage = result.Message;
                // The client is saved locally before the reassignment below, so the stored copy
                // matches what the header will show.
                LocalStorageService.APIClientData.Save(Base.Client);

                // raises ClientChanged, which shows the new photo here and in the header
                Base.Client = Base.Client;
            }
            else
            {
                // The photo stays unchanged when the upload fails.
                Action?.Invoke(this, new LoginFormActionArgs { Success = false, Message = result.Message, FieldType = LoginFormFieldType.ConfirmPassword });
            }

            Loading = false;
        }
    }
}
