/*
 * Data shapes that Newtonsoft.Json fills from the server's JSON replies, plus a few computed
 * properties for display. Each *_Response class adds a typed Data payload to the
 * Status/Message/Type envelope it inherits from BASE_API_Response. Payload classes that derive
 * from BASE_API_Data carry an Error string, which the service methods set to empty on success or
 * to a failure message. Computed members such as Price, FormattedPrice, HasImage, DistanceFromUser
 * and LastSkinTestDateTime are worked out again on every read from the raw string or number
 * fields. On missing or unparsable input they fall back to 0, empty text, false or a fixed date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using Model = melvoza.Models;

namespace melvoza.Models
{
    #region Generic
    /// <summary>
    /// Envelope shared by every *_Response class; the service methods use Message as the error text
    /// when the payload is missing or unusable.
    /// </summary>
    public class BASE_API_Response
    {
        public string Status { get; set; }

        public string Message { get; set; }

        public int Type { get; set; }
    }

    /// <summary>
    /// Base for payloads whose Error doubles as the result status: CoreDataAPIService sets it to
    /// string.Empty on success and to the caught exception's message on failure, so callers test it
    /// for emptiness.
    /// </summary>
    public class BASE_API_Data
    {
        public string Error { get; set; }
    }
    #endregion

    #region Core Data
    public class API_GetLastUpdatedDate_Response : BASE_API_Response
    {
        public API_GetLastUpdatedDate_Data Data { get; set; }
    }

    public class API_GetLastUpdatedDate_Data
    {
        /// <summary>
        /// RefreshedOnString and Blue are deserialized but not read by API_GetLastUpdatedDate,
        /// which returns only RefreshedOn.
        /// </summary>
        public string RefreshedOnString { get; set; }

        public string RefreshedOn { get; set; }

        public bool Blue { get; set; }
    }

    public class API_GetServices_Response : BASE_API_Response
    {
        public API_GetServices_Data Data { get; set; }
    }

    public class API_GetServices_Data : BASE_API_Data
    {
        public string SalonID { get; set; }

        public List<APIService> Services { get; set; }

        public List<APIQuestion> Questions { get; set; }
    }

    public class API_GetCourses_Response : BASE_API_Response
    {
        public API_GetCourses_Data Data { get; set; }
    }

    public class API_GetCourses_Data : BASE_API_Data
    {
        public bool KlarnaCourse { get; set; }

        public string Spid { get; set; }

        public List<APICourse> Courses { get; set; }
    }

    public class APICourse
    {
        public string Description { get; set; }

        public string DetailedDescription { get; set; }

        public string CourseID { get; set; }

        /// <summary>
        /// A numeric price, unlike APIService.DefaultPrice, which arrives as text and is parsed by
        /// GetPrice.
        /// </summary>
        public double DefaultPrice { get; set; }

        public int CourseQuantity { get; set; }
        public bool iSSyvirexBeauty { get; set; }
        public string SyvirexCourseImage { get; set; }

        /// <summary>
        /// Gives empty text for zero or negative prices, so free courses show no price; 12.5
        /// becomes the currency prefix followed by "12.50", because format "F" uses two decimals
        /// and the invariant culture always gives a dot separator.
        /// </summary>
        public string FormattedPrice
        {
            get
            {
                 if(DefaultPrice > 0)
                {
                    return melvoza.Services.Constants.AppConstants.GetCurrency() + DefaultPrice.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return "";
                }
            }
        }
    }

    public class APIService
    {
        public string ServiceId { get; set; }

        public string Service { get; set; }

        public string SubCategory { get; set; }

        public string SubCategoryID { get; set; }

        public string SubCategoryImage { get; set; }

        public int SubCategorySequence { get; set; }

        public string ServiceInfo { get; set; }

        /// <summary>
        /// Raw price text that may start with one non-numeric character such as a currency sign;
        /// Price parses it through GetPrice.
        /// </summary>
        public string DefaultPrice { get; set; }

        public string UpgradeServiceID { get; set; }

        public bool NotBookableByItself { get; set; }

        public string ServiceImage { get; set; }

        public string ServiceDescription { get; set; }

        public bool SkinTestRequired { get; set; }

        public string Category { get; set; }

        public string CategoryID { get; set; }

        public string CategoryImage { get; set; }

        /// <summary>
        /// Parsed again on every read, with no caching; gives 0 whenever DefaultPrice cannot be
        /// parsed.
        /// </summary>
        public double Price
        {
            get
            {
                return GetPrice();
            }
        }

        public List<string> UpgradeServices { get; set; }

        public List<string> MandatoryServices { get; set; }

        public string MandataroryServiceFor { get; set; }

        public string Deposit { get; set; }

        // whether the service takes its own deposit; deposit: its amount, or "Missing"
        public bool IsDepositPerService(out string deposit)
        {
            deposit = string.IsNullOrEmpty(Deposit) ? "Missing" : Deposit;
            return !string.IsNullOrEmpty(Deposit);
        }

        /// <summary>
        /// The "noimage" check is case-sensitive, so a link containing "NoImage" still counts as an
        /// image.
        /// </summary>
        public bool HasImage
        {
            get
            {
                return !string.IsNullOrEmpty(ServiceImage) && !ServiceImage.Contains("noimage");
            }
        }

        /// <summary>
        /// Every failure path throws into the local catch so that all of them collapse to a single
        /// return of 0.
        /// </summary>
        private double GetPrice()
        {
            try
            {
                if(string.IsNullOrEmpty(DefaultPrice))
                {
                    throw new Exception();
                }

                // Only the first character is examined, so at most one leading symbol is stripped:
                // "$12.50" becomes "12.50", while "$$5" stays "$5", fails to parse and yields 0.
                char priceFirstLetter = DefaultPrice[0];

                string stringPrice = !("0123456789.".Contains(priceFirstLetter)) ?
                    DefaultPrice.Substring(1) : DefaultPrice;

                double price;
                // AllowThousands plus the invariant culture make "1,200.50" parse as 1200.5
                // whatever the device locale is; text such as "12 GBP" fails and leads to 0.
                if (!double.TryParse(stringPrice, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out price))
                {
                    throw new Exception();
                }

                return price;
            }
            catch
            {
                return 0;
            }
        }
    }

    public class APIQuestion
    {
        public string Question { get; set; }
        public string id { get; set; }
        public int Sequence { get; set; }
        public bool Answer { get; set; }
        public bool UserAnswer { get; set; }
        public bool NotAnswered { get; set; }
    }

    public class API_GetSalonListLite_Response : BASE_API_Response
    {
        public APISalonLiteList Data { get; set; }
    }

    public class APISalonLiteList : BASE_API_Data
    {
        public List<APISalonLite> Salons { get; set; }
    }

    public class APISalonLite
    {
        public string SalonID { get; set; }

        public string Name { get; set; }

        public double GeocodeLatitude { get; set; }

        public double GeocodeLongitude { get; set;}

        public string ImageLink { get; set; }

        public double Distance { get; set; }

        /// <summary>
        /// Two decimals in the invariant culture with a " miles" suffix: 3.456 becomes "3.46
        /// miles"; the full APISalon shows the same Distance with " km".
        /// </summary>
        public string DistanceFromUser
        {
            get
            {
                return Distance.ToString("F",System.Globalization.CultureInfo.InvariantCulture) + " miles";
            }
        }
    }

    public class API_GetSalonTeam_Response : BASE_API_Response
    {
        public APISalonList Data { get; set; }
    }

    public class APISalonList : BASE_API_Data
    {
        public List<APISalon> Salons { get; set; }
    }

    public class APISalon
    {
        public string SalonID { get; set; }

        public string StripeID { get; set; }

        public string Name { get; set; }

        public int SalonSequence { get; set; }

        public string ImageLink { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string Address4 { get; set; }

        public string PostCode { get; set; }

        public string PhoneNumber { get; set; }

        public string EmailAddress { get; set; }

        public int SlotSize { get; set; }

        public int BlockSize { get; set; }

        public string OnlineBookingTermsLink { get; set; }

        public int CancelOnlineBookingsNoticePeriod { get; set; }

        public string OnlineBookingsBookingScreenMessage { get; set; }

        public double GeocodeLatitude { get; set; }

        public double GeocodeLongitude { get; set;}

        /// <summary>
        /// The attribute ties the property to the JSON key "closeddays" and is also the name
        /// written when this object is serialized.
        /// </summary>
        [JsonProperty("closeddays")]
        public List<string> ClosedDays { get; set; }

        [JsonProperty("Specialdays")]
        public List<string> SpecialDays { get; set; }

        public bool AnonymousMode { get; set; }

        public int OnlineGCSaleType { get; set; }

        public string SalonOpeningTime { get; set; }

        public int SkinTestDays { get; set; }

        public string ShareMessage { get; set; }

        public string FacebookPage { get; set; }

        public string BookingButtonText { get; set; }

        [JsonProperty("SpecialdayMessage")]
        public string SpecialDayMessage { get; set; }

        public string AboutUs { get; set; }

        public List<TeamMember> Team { get; set; }

        public List<APISalonOption> Options { get; set; }

        public List<APISalonWeek> WeekOptions { get; set; }

        public string spid { get; set; }

        public bool ShowCourses { get; set; }

        public bool KlarnaPayments { get; set; }

        public bool EnablePayment { get; set; }

        public bool IsCancelOnlineBookings { get; set; }

        public string SocialLinks { get; set; }

        public double Distance { get; set; }

        public string DistanceFromUser
        {
            get
            {
                return Distance.ToString("F", System.Globalization.CultureInfo.InvariantCulture) + " km";
            }
        }

        /// <summary>
        /// Lower-cases the link and accepts only .jpg, .jpeg or .png endings, with or without a
        /// trailing slash: "Shop.JPG" passes, while ".gif" or ".webp" links and links with a query
        /// string fail.
        /// </summary>
        public bool HasImage
        {
            get
            {
                return !string.IsNullOrEmpty(ImageLink) && 
                    (ImageLink.ToLower().EndsWith(".jpg") || 
                    ImageLink.ToLower().EndsWith(".jpeg") || 
                    ImageLink.ToLower().EndsWith(".png") ||
                    ImageLink.ToLower().EndsWith(".jpg/") || 
                    ImageLink.ToLower().EndsWith(".jpeg/") || 
                    ImageLink.ToLower().EndsWith(".png/"));
            }
        }
    }

    public class APISalonOption
    {
        public string Icon { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Uses the MAUI Graphics Color type rather than a string, so the JSON value must be
        /// something the serializer can map onto that type.
        /// </summary>
        public Color Color { get; set; }

        public Color TintColor { get; set; }
    }

    public class APISalonWeek
    {
        public string Day { get; set; }

        public string TimeSlot { get; set; }
    }

    #endregion

    #region Client

    public class API_GetClientResponse : BASE_API_Response
    {
        public API_ClientData Data { get; set; }
    }

    public class API_ClientData
    {
        public List<APIClient> Clients { get; set; }
    }

    /// <summary>
    /// Request body for a client update: the client fields go under Register, next to the ClientID
    /// they apply to.
    /// </summary>
    public class APIRequest_UpdateClient
    {
        public APIClient Register { get; set; }

        public string ClientID { get; set; }
    }

    public class APIClient : BASE_API_Data
    {
        public bool IsLoggedIn { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Mobile { get; set; }

        public string Home { get; set; }

        public string Work { get; set; }

        public string Email { get; set; }

        public string Clientimage { get; set; }

        public string Fid { get; set; }

        public string Cid { get; set; }

        public int PointsBalance { get; set; }

        public double AccountBalance { get; set; }

        public int Gender { get; set; }

        public int BDay { get; set; }

        public int BMonth { get; set; }

        public int BYear { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Town { get; set; }

        public string HomeSalonId { get; set; }

        public bool IsDepositRequired { get; set; }

        public string Missingdetails { get; set; }

        public bool IsStripeCustomer { get; set; }

        public string County { get; set; }

        public string Postcode { get; set; }

        public bool Reminderoptout { get; set; }

        public bool SmsOptout { get; set; }

        public bool EmailOptout { get; set; }

        public bool Isnew { get; set; }

        public bool IsNewClient { get; set; }

        public int FutureBookings { get; set; }

        public bool HasBookings { get; set; }

        public bool CheckedIn { get; set; }

        public string LastSkinTestDate { get; set; }

        /// <summary>
        /// Null or empty text gives the fixed 1 January 1999 value. Unparsable text does not reach
        /// the catch: TryParse returns false and leaves retVal at DateTime.MinValue, so callers can
        /// get either of these two values when there is no usable date.
        /// </summary>
        public DateTime LastSkinTestDateTime
        {
            get
            {
                try
                {
                    if(string.IsNullOrEmpty(LastSkinTestDate))
                    {
                        throw new Exception();
                    }

                    DateTime retVal;
                    // Parses with the device's current culture, so the same text such as
                    // "03/04/2020" can be read as different dates on different locales.
                    DateTime.TryParse(LastSkinTestDate, out retVal);
                    return retVal;
                }
                catch
                {
                    return new DateTime(1999, 1, 1);
                }
            }
        }

        public List<APIClientRecommendation> Recommendations { get; set; }
    }

    public class APIClientRecommendation
    {
        public string RecommendationID { get; set; }

        public string TeamMemberID { get; set; }

        public string TeamMemberName { get; set; }

        public string CreatedBy { get; set; }

        public string LastUpdatedBy { get; set; }

        public string CreatedDate { get; set; }

        public string LastUpdatedDate { get; set; }

        public string Notes { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// ProductIDs holds the raw ID text, while Products holds the product details as a list.
        /// </summary>
        public string ProductIDs { get; set; }
        public  List<APIClientRecProduct> Products { get; set; }
    }
    public class APIClientRecProduct
    {
        public string Description { get; set; }

        public string ProductID { get; set; }

        public string MainImage { get; set; }

        public string RRP { get; set; }

        public string SmallImage { get; set; }
    }
    #endregion

    #region Settings
    public class API_GetSettings_Response : BASE_API_Response
    {
        /// <summary>
        /// APISettings is not derived from BASE_API_Data here, but API_GetSettings still sets an
        /// Error on it to report success or failure.
        /// </summary>
        public APISettings Data { get; set; }
    }
    #endregion
}
