/*
 * Core app data carried as one model: app settings, the home salon with its categorised services,
 * questions, courses and sundries, gift cards, tile image URLs, and the details for the salon
 * pop-up. Most members are plain properties. The logic sits in computed getters: social link
 * checks, category image checks, a leading-number sort key used for one account, gift card
 * formatting and expiry, and a transfer lookup that reads local storage synchronously.
 */
using melvoza.Models;
using System;
using System.Collections.Generic;

namespace melvoza.Models
{
    public class CoreDataModel
    {
        public string Error { get; set; }
        public APPSettings Settings { get; set; }
        public HomeSalon HomeSalon { get; set; }
        public API_GetGiftCards_Data GiftCards { get; set; }
        /// <summary>
        /// ImageURLs is the only initialised member, so it is never null on a fresh instance,
        /// unlike Settings, HomeSalon and GiftCards.
        /// </summary>
        public ImageURLs ImageURLs { get; set; } = new();
    }

    public class ImageURLs
    {
        public string TilesShowMenuButton { get; set; }
        public string TilesEditAppointmentButton { get; set; }
    }

    public class APPSettings
    {
        public bool IsAppUptoDate { get; set; }
        public string? AppStoreAPPLink { get; set; }
        public string? PlayStoreAPPLink { get; set; }
        public string? TermsAndConditionsLink { get; set; }
        public string? PrivacyPolicyLink { get; set; }
        public string? LogoImageLink { get; set; }
        public string? BackgroundImageLink { get; set; }
        public string? WebsiteLink { get; set; }
        public string? FacebookLink { get; set; }
        public bool HasFacebookLink { get { return !string.IsNullOrEmpty(FacebookLink) && !FacebookLink.ToLower().EndsWith(".com"); } }
        public string? InstagramLink { get; set; }
        public bool HasInstagramLink { get { return !string.IsNullOrEmpty(InstagramLink) && !InstagramLink.ToLower().EndsWith(".com"); } }
        public string? TwitterLink { get; set; }
        public bool HasTwitterLink { get { return !string.IsNullOrEmpty(TwitterLink) && !TwitterLink.ToLower().EndsWith(".com"); }}
        public string? PinterestLink { get; set; }
        public bool HasPinterestLink { get { return !string.IsNullOrEmpty(PinterestLink) && !PinterestLink.ToLower().EndsWith(".com"); }}
        public string? ShopLink { get; set; }
        public bool SellProductsOnline { get; set; }
        public bool IsSundriesEnabled { get; set; }
        public GiftCardType GiftCardType { get; set; }
        public string? GiftCardSalonID { get; set; }
        public bool IsPostcodeLookupEnabled { get; set; }
        public string? StripePublishableKey { get; set; }
        public bool IsPointsEnabled { get; set; }
        public string WebsiteMessage { get; set; }
        public string GiftCardImageLink { get; set; }
        public string NocPointTitle { get; set; }
        public string NocPointMessage { get; set; }
        public bool FromPriceEnabledOnline { get; set; }
        public string AndroidAppVersion { get; set; }
        public string IosAppVersion { get; set; }
        public bool IsBEU002Ralnero { get; set; }
        public bool DisableOnlineBookingIfNoValidSkinTest { get; set; }

    }

    public class HomeSalon
    {
        public APISalon? Salon { get; set; }
        public bool IsMultiSite { get; set; }
        public List<ServiceCategory>? CategorisedServices { get; set; }
        public List<APIQuestion>? Questions { get; set; }
        public API_GetCourses_Data? Courses { get; set; }
        public Sundries? Sundries { get; set; }
        public string Error { get; set; }
    }

    public class ServiceCategory
    {
        public string CategoryName { get; set; }
        public string CategoryID { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Stored order value, separate from the computed CategoryOrder below.
        /// </summary>
        public int CllCategoryOrder { get; set; }
        public bool HasImage
        {
            // An image counts as absent when it is empty or contains "noimage" in any letter case.
            get { return !string.IsNullOrEmpty(Image) && !Image.ToLower().Contains("noimage"); }
        }
        public List<APIService>? Services { get; set; }

        /// <summary>
        /// Computed on every read rather than stored.
        /// </summary>
        public int CategoryOrder
        {
            get
            {
                try
                {
                    // Every other account gets 0, so their categories all share the same key.
                    if (App.AccountCode != "zig001") { return 0; } //Only this account orders categories by their leading number
			        string numericPart = "";
			        // Collects the digits at the very start of the trimmed name; e.g. "12 Cuts"
			        // gives "12" and "Cuts 12" gives "". A null CategoryName throws here, and the
			        // catch turns that into 0.
			        foreach (char c in CategoryName.Trim())
			        {
				        if ("0123456789".Contains(c))
				        {
					        numericPart += c;
				        }
				        else
				        {
					        break; // Stop at the first non-numeric character
				        }
			        }

			        // TryParse leaves num at 0 when there are no leading digits or the digits
			        // overflow int, so both cases sort as 0.
			        int.TryParse(numericPart, out int num);
			        return num;
		        }
		        catch
		        {
			        return 0;
		        }
            }
        }
    }


    public class MyGiftCard
    {
        public string Reference { get; set; }
        public double Value { get; set; }
        public double Balance { get; set; }
        public DateTime ValidFromDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Compares against DateTime.Today, so a card whose ExpiryDate falls on today is not yet
        /// expired; it counts as expired from the next day.
        /// </summary>
        public bool IsExpired { get { return DateTime.Today > this.ExpiryDate; } }
        public string FormattedValue
        {
            get
            {
                // Same two-decimal invariant format as booking amounts; e.g. a Value of 25 gives
                // currency + "25.00". FormattedBalance below does the same with Balance.
                return Services.Constants.AppConstants.GetCurrency() + Value.ToString("F", System.Globalization.CultureInfo.InvariantCulture); //Locale dependant - force us culture so always uses the same. Right?
            }
        }
        public string FormattedBalance
        {
            get
            {
                return Services.Constants.AppConstants.GetCurrency() + Balance.ToString("F", System.Globalization.CultureInfo.InvariantCulture); //Locale dependant - force us culture so always uses the same. Right?
            }
        }

        public string TransferredTo
        {
            get
            {
                // Looks up this card's Reference in local transfer storage and waits on the task's
                // Result, so each read of the property blocks the calling thread until storage
                // answers.
                return Services.LocalStorageService.GCTransferStorage.Get(Reference).Result;
            }
        }

    }

    public class MyGiftCards
    {
        /// <summary>
        /// The list is nullable and travels with an Error string instead of an exception.
        /// </summary>
        public List<MyGiftCard>? MyGiftCardList { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// Display-ready details for the salon pop-up; everything is held as text or lists, with no
    /// computed members.
    /// </summary>
    public class HomeSalonPopUpModel
    {
        public string Error { get; set; }
        public bool IsMultiSite { get; set; }
        public string Name { get; set; }
        public string Name2 { get; set; }
        public string ImageSource { get; set; }
        public string AboutUs { get; set; }
        public string PhoneNo { get; set; }
        public string EmailAddress { get; set; }
        public HomeSalonAddress Address { get; set; }
        public List<HomeSalonTeamMember> Team { get; set; }
        public List<HomeSalonSocialMediaView> SocialMediaViews { get; set; }
        public List<HomeSalonOpeningTime> OpeningTimes { get; set; }
    }

    public class HomeSalonTeamMember
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NickName { get; set; }
        public string ImgSource { get; set; }
        public string Notes { get; set; }
    }

    public class HomeSalonAddress
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string AddressLine4 { get; set; }
        public string PostCode { get; set; }
        public string Town { get; set; }
        /// <summary>
        /// Coordinates are kept as strings, so callers must parse them before using them as
        /// numbers.
        /// </summary>
        public string GeoLang { get; set; }
        public string GeoLong { get; set; }
    }

    public class HomeSalonSocialMediaView
    {
        public string ImgSource { get; set; }
        public string DisplayName { get; set; }
        public string URL { get; set; }
        public string Color { get; set; }
        public string Title { get; set; }
    }

    public class HomeSalonOpeningTime
    {
        public string DayName { get; set; }
        /// <summary>
        /// Opening and closing times are preformatted strings, so no time arithmetic is possible on
        /// them here.
        /// </summary>
        public string OpeningTimeString { get; set; }
        public string ClosingTimeString { get; set; }
    }
    
}
