/*
 * Keeps the account popup's bindable state, meaning login status, display name and two feature
 * flags, in step with the shared client held on Base. The constructor reads the multi-site and
 * gift-card flags once and subscribes GetData to Base.ClientChanged. Each later client change
 * re-derives the login state and name and then raises Action. Release must be called when the
 * popup closes to drop that subscription.
 */
using melvoza.Views.PopUps;
using System;

namespace melvoza.ViewModels
{
    public class AccountPopUpViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with a null EventArgs after each refresh; it is still null during the
        /// constructor's own GetData call, so subscribers only hear about later client changes.
        /// </summary>
        public EventHandler Action;

        public AccountPopUpViewModel(EXAppViewModel basePageViewModel, bool isMainLoading = false) : base(basePageViewModel) 
        {
            MultiSite = App.IsJALMETRAApp || Base.CoreData.HomeSalon.IsMultiSite;
            SellGiftCard = Base.CoreData.Settings.GiftCardType != Models.GiftCardType.DISABLED;

            Base.ClientChanged += GetData;

            // With isMainLoading the first load is skipped, and the name and login state keep
            // their defaults until ClientChanged fires.
            if(!isMainLoading)
                GetData(null, null);
        }

        // the popup has closed: it no longer follows the client
        public void Release()
        {
            Base.ClientChanged -= GetData;
        }

        private void GetData(object sender, EventArgs e)
        {            
            IsClientLoggedIn = Base.Client.IsLoggedIn;

            if (IsClientLoggedIn)
            {
                ClientName = Base.Client.FirstName + " " + Base.Client.LastName;
            }
            else
            {
                ClientName = "Please log in or register";
            }

            Action?.Invoke(this, null);
        }

        private bool _IsClientLoggedIn;
        public bool IsClientLoggedIn
        {
            get
            {
                return _IsClientLoggedIn;
            }
            set
            {              
                _IsClientLoggedIn = value;
                OnPropertyChanged("IsClientLoggedIn");
            }
        }

        private string _ClientName;
        public string ClientName
        {
            get
            {
                return _ClientName;
            }
            set
            {
                // Only a changed name raises PropertyChanged, unlike the other setters here, which
                // raise on every assignment.
                if (_ClientName != value)
                {
                    _ClientName = value;
                    OnPropertyChanged("ClientName");
                }
            }
        }

        private bool _MultiSite;
        public bool MultiSite
        {
            get
            {
                return _MultiSite;
            }
            set
            {
                _MultiSite = value;
                OnPropertyChanged("MultiSite");
            }
        }

        private bool _SellGiftCard;
        public bool SellGiftCard
        {
            get
            {
                return _SellGiftCard;
            }
            set
            {
                _SellGiftCard = value;
                OnPropertyChanged("SellGiftCard");
            }
        }
    }
}
