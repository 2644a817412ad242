/*
 * Enumerations shared across the app, covering account pop-up actions, page states, basket
 * contents and appointment readiness, login form fields, and payment and gift card kinds. Most of
 * them give NONE the value 0, which is what an unassigned enum field holds, so a default reads as
 * unset. Members carry explicit numbers, so each integer stays fixed regardless of member order.
 */
namespace melvoza.Models
{
    #region Account Popups

    public enum AccountPopUpActionType
    {
        NONE = 0,

        LogIn = 1,
        Register = 2,

        LogOut = 3,


        MyDetails = 4,
        MyBookings = 5,
        MySalon = 6,
        ChangeMySalon = 7,



        MyGiftCards = 8,

        TCs = 9,
        About = 10,

        Close = 11
    }

    #endregion

    #region Page States

    public enum PageStateType
    {
        NONE = 0,

        Refreshing = 1,

        Loading = 2,

        Success = 3,

        Error = 4,
        SelectSalon = 5
    }

    #endregion

    #region Basket

    public enum Basket_Type
    {
        NONE = 0,
        Appointment = 1,
        GiftCard = 2,
        Course = 3,
        Products = 4,
        Sundries = 5
    }

    public enum Basket_AppointmentState
    {
        NONE = 0,

        Empty = 1,
        NoDate = 2,
        NoDeposit = 3,
        AllSet = 4,
        AutoHeal = 5
    }

    #endregion

    #region Login Form

    /// <summary>
    /// Values run from 1 to 17 without gaps after NONE, one per form field.
    /// </summary>
    public enum LoginFormFieldType
    {
        NONE = 0,

        Username = 1,
        Password = 2,
        ConfirmPassword = 3,

        Mobile = 4,
        Firstname = 5,
        Lastname = 6,
        Address1 = 7,
        Address2 = 8,
        Town = 9,
        County = 10,
        PostCode = 11,

        GiftCardToEmail = 12,
        GiftCardFromName = 13,
        GiftCardToName = 14,
        EGCUsername = 15,
        EGCToName = 16,
        EGCToEmail = 17
    }

    #endregion

    #region make payment

    public enum MakePaymentType
    {
        NONE = 0,
        AppointmentDeposit = 1,
        AppointmentFull = 2,

        SundriesOrder = 3,

        AppointmentOrder = 4,
        GiftCard = 5,
        Courses = 6,
        Payment = 7,
        Booking = 8
    }

    /// <summary>
    /// This enum has no explicit values: DISABLED is 0 and so the default, eGiftCard is 1 and
    /// Postal is 2.
    /// </summary>
    public enum GiftCardType
    {
        DISABLED,
        eGiftCard,
        Postal
    }

    #endregion
}
