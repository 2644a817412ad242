/*
 * Plain data-transfer classes that Json.NET turns to and from the JSON of the app's HTTP API. They
 * cover settings, login, bookings, sundries, gift cards, loyalty cards, team members, appointment
 * search, booking and deposit requests, and external payment payloads. Most responses follow one
 * pattern: a class derived from BASE_API_Response holds a Data property, and that property's type
 * derives from BASE_API_Data. Requests are built by nesting wrapper classes, so each class name
 * decides a level of the JSON tree. The one member with logic is API_Sundry.FormattedPrice. Every
 * other member is an auto-property, so renaming one changes the wire format unless it carries a
 * JsonProperty attribute.
 */
using melvoza.Services.Constants;
using System.Collections.Generic;
using System.Linq;

namespace melvoza.Models
{
    /// <summary>
    /// Settings payload deserialized from a JSON object. Most keys carry a BA_ prefix that the
    /// attributes strip from the C# names. Colours, links, image references and version strings all
    /// arrive as plain strings with no parsing or checking here, so any conversion happens wherever
    /// they are read.
    /// </summary>
    public class APISettings : BASE_API_Data
    {
        /// <summary>
        /// The attribute string, not the property name, is the JSON key. Renaming the property is
        /// harmless, but editing the string breaks the match with what the server sends.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BA_FacebookLink")]
        public string FacebookLink { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_TwitterLink")]
        public string TwitterLink { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_PinterestLink")]
        public string PinterestLink { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_InstagramLink")]
        public string InstaLink { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ShowCategory")]
        public bool ShowCategories { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_AppName")]
        public string AppName { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_IOSAppversion")]
        public string IOSAppversion { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_AndroidAppversion")]
        public string AndroidAppversion { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_HeaderLineColor")]
        public string HeaderLineColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_PrimaryAppColor")]
        public string PrimaryAppColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_HighlightTextColor")]
        public string HighlightTextColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_HighlightTextColorReverse")]
        public string HighlightTextColorReverse { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_SubmitButton")]
        public string SubmitButton { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_LinkColour")]
        public string LinkColour { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_SecondaryAppColor")]
        public string SecondaryAppColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ButtonNoColor")]
        public string ButtonNoColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_TextColor")]
        public string TextColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_LightTextColor")]
        public string LightTextColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_BasketItemsTextColor")]
        public string BasketItemsTextColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactOpeningHoursColor")]
        public string ContactOpeningHoursColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactOpeningDirectionsColor")]
        public string ContactOpeningDirectionsColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactOpeningCallColor")]
        public string ContactOpeningCallColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactOpeningShareColor")]
        public string ContactOpeningShareColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_BadgeBackgroundColor")]
        public string BadgeBackgroundColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactTeamMember1Color")]
        public string ContactTeamMember1Color { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactTeamMember2Color")]
        public string ContactTeamMember2Color { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactTeamMember3Color")]
        public string ContactTeamMember3Color { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_BackgroundColour")]
        public string BackgroundColour { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_LogoImage")]

        public string LogoImage { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_BackgroundImage")]
        public string BackgroundImage { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_FacebookAppId")]
        public string FacebookAppId { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_FacebookAppSecret")]
        public string FacebookAppSecret { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_GoogleMapsAPIKey")]
        public string GoogleMapsAPIKey { get; set; }

        /// <summary>
        /// This key has no BA_ prefix and is lower case, unlike its neighbours. It must stay
        /// exactly as written for the value to be filled.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("currency")]
        public string Currency { get; set; }
        /// <summary>
        /// Properties from here down to IsPointsEnabled carry no attribute. Json.NET matches them
        /// by the property name itself, so a rename here silently stops the value from arriving and
        /// leaves the default: 0, false or null.
        /// </summary>
        public int OnlineGCSaleType { get; set; }

        public string GCSalonID { get; set; }

        public bool EnablePostcodeLookup { get; set; }

        public string StripePublishableKey { get; set; }

        public string RefreshedOn { get; set; }

        public bool IsPointsEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_TermsLink")]
        public string TermsLink { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_PrivacyLink")]
        public string PrivacyLink { get; set; }

        /// <summary>
        /// The key starts with a lower-case "placeholder". When reading, Json.NET falls back to a
        /// case-insensitive match, so casing only matters when this class is written back out.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BA_placeholderColor")]
        public string PlaceholderColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_HeaderColor")]
        public string HeaderColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_FooterColor")]
        public string FooterColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_BadgeTextColor")]
        public string BadgeTextColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_BackInHeaderColor")]
        public string BackInHeaderColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_TimeSlotsLeftRightArrowColor")]
        public string TimeSlotsLeftRightArrowColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_MeInBottomMenuColor")]
        public string MeInBottomMenuColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_BookInBottomMenuColor")]
        public string BookInBottomMenuColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_GiftCardInBottomMenuColor")]
        public string GiftCardInBottomMenuColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactInBottomMenuColor")]
        public string ContactInBottomMenuColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactLeftRightArrowColor")]
        public string ContactLeftRightArrowColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactDetailsIconColor")]
        public string ContactDetailsIconColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactDirectionsIconColor")]
        public string ContactDirectionsIconColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactCallIconColor")]
        public string ContactCallIconColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_ContactShareIconColor")]
        public string ContactShareIconColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_StarColor")]
        public string StarColor { get; set; }

        [Newtonsoft.Json.JsonProperty("BA_SelectedInBottomTabColor")]
        public string SelectedInBottomTabColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_WebsiteLink")]

        public string WebsiteLink { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ContactSendEmailTextColor")]
        public string ContactSendEmailTextColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ContactMakeBookingBackgroundColor")]
        public string ContactMakeBookingBackgroundColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ChangeDetailsProfileBGColor")]
        public string ChangeDetailsProfileBGColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ContactCloseImageTintColor")]
        public string ContactCloseImageTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ContactWebsiteImageTintColor")]
        public string ContactWebsiteImageTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ContactMakeBookingTintColor")]
        public string ContactMakeBookingTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_CheckBoxTintColor")]
        public string CheckBoxTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_RadioBoxTintColor")]
        public string RadioBoxTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCDenomination1Color")]
        public string GCDenomination1Color { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCDenomination2Color")]
        public string GCDenomination2Color { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCDenomination3Color")]
        public string GCDenomination3Color { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_LoginScreenDividerLineTintColor")]
        public string LoginScreenDividerLineTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCSettingCloseTintColor")]
        public string GCSettingCloseTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCMailTintColor")]
        public string GCMailTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCBarcodeTintColor")]
        public string GCBarcodeTintColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCListLeftTopBGColor")]
        public string GCListLeftTopBGColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_GCListLeftBottomBGColor")]
        public string GCListLeftBottomBGColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_ButtonColor")]
        public string ButtonColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_LoyaltyBottomMenuColor")]
        public string LoyaltyBottomMenuColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_LoyaltyTitleTextColor")]
        public string LoyaltyTitleTextColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_LoyaltyBGColor")]
        public string LoyaltyBackgroundColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_LoyaltyTitleBGcolor")]
        public string LoyaltyTitleBackgroundColor { get; set; }
        [Newtonsoft.Json.JsonProperty("BA_LoyaltyEmptyStampColor")]
        public string LoyaltyEmptyStampColor { get; set; }
        /// <summary>
        /// The key is spelled "StampTine" while the property says "StampTint". Deserialization
        /// depends on the key as written, so correcting the spelling in the attribute would leave
        /// LoyaltyStampTintColor null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("BA_LoyaltyStampTineColor")]
        public string LoyaltyStampTintColor { get; set; }


        /// <summary>
        /// From here to the end of the class no attribute is used. BA_IOSAPPLink, BA_AndroidAPPLink
        /// and BA_ShareMessage keep the prefix in the property name itself so that the default name
        /// matching still finds the prefixed key.
        /// </summary>
        public bool SellProductsOnLine { get; set; }

        public string ShopLink { get; set; }

        public bool EnableSundries { get; set; }

        public string BA_IOSAPPLink { get; set; }

        public string BA_AndroidAPPLink { get; set; }

        public string GiftcardImage { get; set; }

        public string BA_ShareMessage { get; set; }
        public bool FromPriceEnabledOnline { get; set; }

        public bool DisableOnlineBookingIfNoValidSkinTest { get; set; }
        public bool IsQuareZa
        {
            get; set;
        }

    }
    /// <summary>
    /// Login request body. The credentials sit one level down, under a "Register" key, not at the
    /// root of the JSON.
    /// </summary>
    public class API_LogIn_Request
    {
        public API_LogIn_Data Register { get; set; }
    }
    /// <summary>
    /// Fields for login or registration. Which of them are filled depends on the caller, since
    /// nothing here requires any field.
    /// </summary>
    public class API_LogIn_Data
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public string Fid { get; set; }

        public string Faccesstoken { get; set; }

        /// <summary>
        /// Firstname and Lastname are written as "FirstName" and "LastName". Only the attribute
        /// keeps that casing in the outgoing JSON.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("FirstName")]
        public string Firstname { get; set; }

        [Newtonsoft.Json.JsonProperty("LastName")]
        public string Lastname { get; set; }

        public string FBemail { get; set; }
        /// <summary>
        /// The opt-out flags are value types, so they are always present on the object as false
        /// unless set. Whether false is written to the JSON depends on serializer settings outside
        /// these classes.
        /// </summary>
        public bool EmailOptout { get; set; }
        public bool SmsOptout { get; set; }
        public string Mobile { get; set; }

        /// <summary>
        /// Serialized under the lower-case key "platformDetails" while the property keeps its
        /// Pascal-case name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("platformDetails")]
        public PlatformDetails PlatformDetails { get ; set ; }
    }

    /// <summary>
    /// Typical response wrapper: the shared response fields come from BASE_API_Response and the
    /// payload sits in Data. Data is null when the JSON has no Data key.
    /// </summary>
    public class API_LogIn_Response : BASE_API_Response
    {
        public API_LogIn_Response_Data Data { get; set; }
    }

    /// <summary>
    /// Response keys differ in case from the properties ("userid", "Missingdetails"). Each
    /// attribute pins the exact spelling for output, and reading also accepts other casings.
    /// </summary>
    public class API_LogIn_Response_Data : BASE_API_Data
    {
        [Newtonsoft.Json.JsonProperty("Message")]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("userid")]
        public string UserId { get; set; }

        public string EmailAddress { get; set; }

        public string MobilePhoneNumber { get; set; }
        [Newtonsoft.Json.JsonProperty("Missingdetails")]
        public bool MissingDetails { get; set; }
    }

    public class API_Generic_Response : BASE_API_Response
    {
        public API_Generic_Data Data { get; set; }
    }
    public class API_Generic_Data : BASE_API_Data
    {
        public string Message { get; set; }
    }
    /// <summary>
    /// Same wrapper pattern, but Data is typed as API_CheckIn_Data so a check-in reply can also
    /// expose an order identifier.
    /// </summary>
    public class API_CheckIn_Response : BASE_API_Response
    {
        public API_CheckIn_Data Data { get; set; }
    }

    /// <summary>
    /// Inherits Message from API_Generic_Data, so a check-in payload carries Message and OrderID
    /// together.
    /// </summary>
    public class API_CheckIn_Data : API_Generic_Data
    {
        public string OrderID { get; set; }
    }


    public class API_GetShopLink_Response : BASE_API_Response
    {
        public API_GetShopLink_Data Data { get; set; }
    }
    public class API_GetShopLink_Data : BASE_API_Data
    {
        public string ShopUrl { get; set; }
    }

    public class API_GetMyBookings_Response : BASE_API_Response
    {
        public API_GetMyBookings_Data Data { get; set; }
    }
    /// <summary>
    /// Both lists stay null, not empty, when their keys are absent. Code that iterates Bookings or
    /// Sundries needs a null check.
    /// </summary>
    public class API_GetMyBookings_Data : BASE_API_Data
    {
        public List<API_MyBooking> Bookings { get; set; }
        public List<API_OrderSundries> Sundries { get; set; }
    }

    /// <summary>
    /// One sundry line on an order. OrderID links it to an API_MyBooking with the same OrderID.
    /// Status arrives both as a number and, in StatusD, as a string.
    /// </summary>
    public class  API_OrderSundries
    {
        public string SundriesID { get; set; }
        public string Title { get; set; }
        public int Quantity { get; set; }
        public string OrderID { get; set; }
        public int Status { get; set; }
        public string StatusD { get; set; }
        public string SundriesOrderID { get; set; }
    }
    public class API_MyBooking
    {
        public string OrderID { get; set; }
        /// <summary>
        /// The mapped key ends in a trailing space. Json.NET compares names character for character
        /// apart from case, so this property is filled only from a key spelled with that space.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("AmountToPay ")]
        public double AmountToPay { get; set; }
        public string BookingID { get; set; }
        public string BookingDate { get; set; }
        /// <summary>
        /// Timestamps in this file are int. A JSON number above 2,147,483,647 cannot be held and
        /// makes deserialization fail instead of storing a truncated value.
        /// </summary>
        public int BookingDateTimeStamp { get; set; }
        public string Salon { get; set; }
        public string TaskToBePerform { get; set; }
       
        public List<API_MyBookingLine> BookingLines { get; set; }
        /// <summary>
        /// No attribute marks this or BookingDateToCompare as ignored, so both are read from and
        /// written to JSON like any other property.
        /// </summary>
        public double BookingListHeight { get; set; }
        public string BookingDateToCompare { get; set; }
    }
    /// <summary>
    /// One line of a booking. The start and end appear twice, as int stamps and as preformatted
    /// strings, and nothing here keeps the two forms in step.
    /// </summary>
    public class API_MyBookingLine
    {
        public string BookingLineId { get; set; }
        public int StartTimeStamp { get; set; }
        public int EndTimeStamp { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Description { get; set; }
        public string TeamMember { get; set; }
        public string TMImageURL { get; set; }
        public string TaskToBePerform { get; set; }
    }

    public class API_GetSundries_Response : BASE_API_Response
    {
        public API_GetSundries_Data Data { get; set; }
    }
    public class API_GetSundries_Data : BASE_API_Data
    {
        public List<API_Sundry> Sundries { get; set; }
    }

    public class API_Sundry
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string SundriesCategoryID { get; set; }
        public double RRP { get; set; }
        public string SundriesID { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// The price is formatted with "F" under the invariant culture, which gives two decimals
        /// and a dot whatever the device locale. RRP 12.5 becomes "12.50" and RRP 3 becomes "3.00",
        /// and either is appended to whatever GetCurrency returns. A negative RRP keeps its minus
        /// sign after the currency text.
        /// </summary>
        public string FormattedPrice => AppConstants.GetCurrency() + RRP.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
    }

    public class API_GetSundriesCategories_Response : BASE_API_Response
    {
        public API_GetSundriesCategories_Data Data { get; set; }
    }
    public class API_GetSundriesCategories_Data : BASE_API_Data
    {
        public List<API_SundriesCategory> SundriesCategories { get; set; }
    }
    public class API_SundriesCategory
    {
        public string Title { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// Sundries link to their category through this ID. API_Sundry.SundriesCategoryID holds the
        /// same value, which is how items can be grouped under a category.
        /// </summary>
        public string SundriesCategoryID { get; set; }
    }

    public class API_MyGiftCards_Response : BASE_API_Response
    {
        public API_MyGiftCards_Data Data { get; set; }
    }
    public class API_MyGiftCards_Data : BASE_API_Data
    {
        public List<API_MyGiftCard> GiftCards { get; set; }
    }
    public class API_MyGiftCard
    {
        public string Reference { get; set; }
        /// <summary>
        /// Value and Balance are doubles, so sums of amounts can pick up binary rounding. Round
        /// before comparing or displaying them.
        /// </summary>
        public double Value { get; set; }
        public double Balance { get; set; }
        public int ValidFromDate { get; set; }
        public int ExpiryDate { get; set; }
        public string Notes { get; set; }
    }

    public class API_GetLoyalty_Response : BASE_API_Response
    {
        public API_GetLoyalty_Data Data { get; set; }
    }
    public class API_GetLoyalty_Data : BASE_API_Data
    {
        public List<API_LoyaltyCard> LoyaltyCards { get; set; }
    }
    public class API_LoyaltyCard
    {
        public string LoyaltyCardID { get; set; }
        public string LoyaltyCardName { get; set; }
        /// <summary>
        /// Each of the four stamp counts pairs by its number with the text of the same number. The
        /// class does not enforce any relation between them and TotalStampCount or
        /// ClientStampsCollected.
        /// </summary>
        public int PromotionStamp1 { get; set; }
        public int PromotionStamp2 { get; set; }
        public int PromotionStamp3 { get; set; }
        public int PromotionStamp4 { get; set; }
        public string PromotionText1 { get; set; }
        public string PromotionText2 { get; set; }
        public string PromotionText3 { get; set; }
        public string PromotionText4 { get; set; }
        public int TotalStampCount { get; set; }
        public int ValidityinDays { get; set; }
        public string LastUpdatedBy { get; set; }
        public int LastUpdatedDate { get; set; }
        public string LoyaltyClientID { get; set; }
        public int ClientStampsCollected { get; set; }
        public string SalonID { get; set; }
        public string SalonName { get; set; }

    }

    public class API_GetTMsForService_Response : BASE_API_Response
    {
        public API_GetTMsForService_Data Data { get; set; }
    }
    public class API_GetTMsForService_Data : BASE_API_Data
    {
        public List<API_TeamMember> TeamMembers { get; set; }
    }
    /// <summary>
    /// Price and Duration come as strings and Order as a double. Any sorting by Order or arithmetic
    /// on price has to be done by the caller.
    /// </summary>
    public class API_TeamMember
    {
        public string TeamMember { get; set; }
        public string ImageLink { get; set; }
        public double Order { get; set; }
        public string TeamMemberID { get; set; }
        public string Duration { get; set; }
        public string Price { get; set; }
        public bool Disablenewclientbookingonline { get; set; }
    }

    /// <summary>
    /// Appointment search request: a salon, a first date as a string, and one item per service to
    /// place. Each item can name a team member and a room.
    /// </summary>
    public class APIREQUEST_FindAppointments
    {

        public string SalonID { get; set; }
        public string FirstDate { get; set; }
        public List<APIREQUEST_FindAppointmentItem> Items { get; set; }

    }

    public class APIREQUEST_FindAppointmentItem
    {

        public string ServiceID { get; set; }
        public string TeammemberID { get; set; }
        public string RoomID { get; set; }
    }

    public class API_FindAppointments_Response : BASE_API_Response
    {
        public API_FindAppointments_Data Data { get; set; }
    }
    public class API_FindAppointments_Data : BASE_API_Data
    {
        /// <summary>
        /// A list of lists, matching a JSON array of arrays. Each inner list is one group of slots.
        /// ServiceID, TeamMemberID and RoomID on each slot let a group be matched back to the
        /// request items it answers.
        /// </summary>
        public List<List<API_TimeSlot>> Slots { get; set; }
    }
    public class API_TimeSlot
    {
        public string BookingOptionId { get; set; }
        public int FinishDate { get; set; }
        public int StartDate { get; set; }
        public double Price { get; set; }
        public string ServiceID { get; set; }
        public string TeamMemberID { get; set; }
        public string TeamMemberNickname { get; set; }
        public string TeamMemberImage { get; set; }
        public string ServiceDescription { get; set; }
        public string RoomID { get; set; }
    }



    /// <summary>
    /// Booking item in the older request shape, with separate SelectedDate and StartDateTime
    /// strings. APIRequest_NewBookingItem carries the start in one StartDateD field instead.
    /// </summary>
    public class APIRequest_BookingItem
    {
        public string SalonID { get; set; }
        public string ServiceID { get; set; }
        public string TeamMemberID { get; set; }
        public string SelectedDate { get; set; }
        public string StartDateTime { get; set; }
        /// <summary>
        /// RoomID is object, so it is written as whatever was assigned: null, a string, a number or
        /// a nested object. When read back, Json.NET gives primitives or JSON tokens, not a
        /// specific type.
        /// </summary>
        public object RoomID { get; set; }
    }

    public class APIRequest_NewBookingItem
    {
        public string ServiceId { get; set; }
        public string TeamMemberId { get; set; }
        public string StartDateD { get; set; }
        public object RoomID { get; set; }
    }

    public class APIRequest_NewBookingItems
    {
        /// <summary>
        /// The lower-case names in the wrapper classes below ("services", "courses", "giftcards",
        /// "items", "email", "to", "from") are the JSON keys as written. They must keep their case
        /// for the server-facing JSON to stay the same.
        /// </summary>
        public List<APIRequest_NewBookingItem> services { get; set; }
    }

    public class ExternalPayment_AppointmentItems
    {
        public List<ExternalPayment_AppointmentItem> services { get; set; }
    }

    public class ExternalPayment_CourseItems
    {
        public List<ExternalPayment_CourseItem> courses { get; set; }
    }

    public class ExternalPayment_GiftCardItems
    {
        public List<ExternalPayment_GiftCard> giftcards { get; set; }
    }
    
    /// <summary>
    /// One gift card purchase, pairing the chosen denomination with the buyer and recipient details
    /// under the keys "denomination" and "clientdata".
    /// </summary>
    public class ExternalPayment_GiftCard
    {
        public ExternalPayment_GiftCardDenomination denomination { get; set; }
        public ExternalPayment_GiftCardClientData clientdata { get; set; }
    }
    
    public class ExternalPayment_GiftCardDenomination
    {
        public string GCDenominationId { get; set; }
        /// <summary>
        /// FaceValue and ActualValue are separate doubles, so what the card is worth and what is
        /// charged can differ. Nothing here checks their order.
        /// </summary>
        public double FaceValue { get; set; }
        public double ActualValue { get; set; }
        public int ValidFromDate { get; set; }
        public int ValidToDate { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DMImageURL { get; set; }
    }
    
    public class ExternalPayment_GiftCardClientData
    {
        public string email { get; set; }
        public string to { get; set; }
        public string from { get; set; }
        public string message { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
    }

    public class ExternalPayment_CourseItem
    {
        public string Description { get; set; }
        public int CourseQuantity { get; set; }
        public string DetailedDescription { get; set; }
        public string CourseID { get; set; }
        public double DefaultPrice { get; set; }
        public bool showDetailedDescription { get; set; }
    }
    
    /// <summary>
    /// Like APIRequest_NewBookingItem but also carries FinishDateD, so the full span of each
    /// appointment is sent with the payment.
    /// </summary>
    public class ExternalPayment_AppointmentItem
    {
        public string ServiceId { get; set; }
        public string TeamMemberId { get; set; }
        public string StartDateD { get; set; }
        public string FinishDateD { get; set; }
        public object RoomID { get; set; }
    }

    public class APIRequest_BookingSelectedOption
    {
        public List<APIRequest_BookingItem> Options { get; set; }
    }

    /// <summary>
    /// Holds its items under "items", while APIRequest_BookingSelectedOptions uses "Options" for
    /// the same item type. Swapping the two classes changes the key the server receives.
    /// </summary>
    public class APIRequest_BookingSelectedItems
    {
        public List<APIRequest_BookingItem> items { get; set; }
        public string ClientID { get; set; }
    }

    public class APIRequest_BookingSelectedOptions
    {
        public List<APIRequest_BookingItem> Options { get; set; }
        public string ClientID { get; set; }
    }

    /// <summary>
    /// Wraps the selected items under "SelectedOptions", the same key used by
    /// APIRequest_MakeBookingBase even though the inner class differs.
    /// </summary>
    public class APIRequest_BookingBase
    {
        public APIRequest_BookingSelectedItems SelectedOptions { get; set; }
    }

    public class APIRequest_MakeBookingBase
    {
        public APIRequest_BookingSelectedOptions SelectedOptions { get; set; }
    }

    /// <summary>
    /// Through inheritance this request serializes Items, ClientID, SalonID and PromoCode from the
    /// deposit request, plus its own BookingDate. A change to the base class changes both requests.
    /// </summary>
    public class APIRequest_IsSkinTestRequired_Obj: APIRequest_GetDepositAmountExpress_Obj
    {
        public string BookingDate { get; set; }
    }
    public class APIRequest_GetDepositAmountExpress_Obj
    {
        /// <summary>
        /// The services sit two levels down: Items then "services". The JSON root therefore never
        /// holds the list directly.
        /// </summary>
        public APIRequest_NewBookingItems Items { get; set; }
        public string ClientID { get; set; }
        public string SalonID { get; set; }
        public string PromoCode { get; set; }

    }

    /// <summary>
    /// Deposit request with three levels: Request, then SelectedOptions, then items. ClientID
    /// appears both at the top and inside SelectedOptions, and nothing here keeps the two values
    /// equal.
    /// </summary>
    public class APIRequest_GetDepositAmount_Obj
    {
        public APIRequest_BookingBase Request { get; set; }
        public string ClientID { get; set; }
        public string SalonID { get; set; }
        public string PromoCode { get; set; }
    }

    /// <summary>
    /// Booking request with the same nesting as the deposit request, but the innermost list is
    /// keyed "Options". It also carries RescheduleID, which is simply left null when not set.
    /// </summary>
    public class APIRequest_MakeBooking_Obj
    {
        public APIRequest_MakeBookingBase Request { get; set; }
        public string ClientID { get; set; }
        public string SalonID { get; set; }
        public string PromoCode { get; set; }
        public string RescheduleID { get; set; }
    }

    /// <summary>
    /// Unlike the other response wrappers, Data here is typed as DepositData, not as a class
    /// declared alongside it.
    /// </summary>
    public class API_GetDepositAmount_Response : BASE_API_Response
    {
        public DepositData Data { get; set; }

    }
}
