/*
 * Defines the request and response shapes for booking, rebooking, gift card purchase and e-gift
 * card sending, card payments, saved cards, deposits, postcode lookup and image upload. Most
 * responses derive from BASE_API_Response and expose a typed Data object derived from
 * BASE_API_Data. The postcode response and the upload data stand outside that hierarchy. Several
 * models add read-only Formatted properties that join AppConstants.GetCurrency() with the amount
 * printed to two decimals in invariant culture. Apart from those formatting getters, the models
 * hold no logic of their own.
 */
using melvoza.Services.Constants;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace melvoza.Models;

public class API_MakeBookingResponse : BASE_API_Response
{
    public API_MakeBookingData Data { get; set; }
}

public class API_MakeBookingData : BASE_API_Data
{
    /// <summary>
    /// The outcome is carried as a plain string with no further structure in this model.
    /// </summary>
    public string Result { get; set; }
}


public class API_Rebook_Response : BASE_API_Response
{
    public API_Rebook_Data Data { get; set; }
}

public class API_Rebook_Data : BASE_API_Data
{
    /// <summary>
    /// Each entry names one service together with a team member and a salon; ServiceID and
    /// TeamMemberID use the same names as on Basket_AppointmentItem.
    /// </summary>
    public List<API_Rebook_Service> Services { get; set; }
    public bool AllowSalonChange { get; set; }
}

public class API_Rebook_Service
{
    public string ServiceID { get; set; }
    public string TeamMemberID { get; set; }
    public string SalonID { get; set; }
}

public class APIRequest_BuyGiftCard
{
    public string ClientID { get; set; }
    public string GiftCardID { get; set; }
    public string StripeTokenID { get; set; }
    public string CardID { get; set; }
    public bool NewCard { get; set; }
    public bool SaveCard { get; set; }
    /// <summary>
    /// Uses the basket's own gift card address type, so the address held in Basket_GiftCard.Address
    /// can be assigned here without conversion.
    /// </summary>
    public Basket_GiftCardAddress Address { get; set; }

}

public class APIRequest_SendEGC
{
    public string ClientID { get; set; }
    public string ToEmail { get; set; }
    public string GCReference { get; set; }
    public string Fromname { get; set; }
    public string ToName { get; set; }
    public string Message { get; set; }
}



public class APIRequest_CreatePaymentIntent
{
    public string ShippingAddress { get; set; }
    public string ShippingNotes { get; set; }
    /// <summary>
    /// The amount travels as a string here, unlike ExternalPayment_Request.amount, which is a
    /// double, so any conversion happens outside these models.
    /// </summary>
    public string Amount { get; set; }
    public string BookingMemo { get; set; }
    public string ClientEmail { get; set; }
    public string ClientID { get; set; }
    public string PromoCode { get; set; }
    public string SalonID { get; set; }
    public string Type { get; set; }
    public ExternalPayment_AppointmentItems Items { get; set; }
}


/// <summary>
/// Property names are lowercase, so a serializer using default naming writes them exactly as
/// spelled here; renaming a property changes its payload key.
/// </summary>
public class ExternalPayment_Request
{
    public double amount { get; set; }
    public bool enableklarna { get; set; }
    public string requestedpaymentmethod { get; set; }
    public string selectedsalonid { get; set; }
    public string currencysign { get; set; }
    public string orderid { get; set; }
    /// <summary>
    /// Items is a plain string here, whereas APIRequest_CreatePaymentIntent.Items is a typed
    /// ExternalPayment_AppointmentItems object.
    /// </summary>
    public string items { get; set; }
    public string bookingmemo { get; set; }
    public string promocode { get; set; }
    public string shippingaddress { get; set; }
    public string shippingnotes { get; set; }
    public string stripepublishablekey { get; set; }
    public string spid { get; set; }

    public ExternalPayment_Client client { get; set; }
    public bool allowsetup { get; set; }
}

public class ExternalPayment_Client
{
    public string id { get; set; }
    public string firstname { get; set; }
    public string lastname { get; set; }
    public string email { get; set; }
    public string mobile { get; set; }
    public ExternalPayment_Client_Address address { get; set; }
}

public class ExternalPayment_Client_Address
{
    public string address1 { get; set; }
    public string address2 { get; set; }
    public string town { get; set; }
    public string county { get; set; }
    public string postcode { get; set; }
}
public class APIRequest_MakePayment
{
    /// <summary>
    /// The whole booking selection is sent with the payment, alongside the separate ClientID and
    /// SalonID fields.
    /// </summary>
    public APIRequest_BookingBase SelectedOptions { get; set; }
    public string ClientID { get; set; }
    public string SalonID { get; set; }
    public string StripeTokenID { get; set; }
    public bool NewCard { get; set; }
    public string CardID { get; set; }
    public string Amount { get; set; }
    public string PromoCode { get; set; }
    public string Memo { get; set; }
    public bool SaveCard { get; set; }
    public string OrderID { get; set; }
}

public class API_GetSavedCards_Response : BASE_API_Response
{
    public API_SavedCards_Data Data { get; set; }
}


public class API_SavedCards_Data : BASE_API_Data
{
    public List<API_SavedCard> Cards { get; set; }
}

public class API_SavedCard
{
    public string Last4 { get; set; }
    public string ExpirationMonth { get; set; }
    public string ExpirationYear { get; set; }
    public string CardID { get; set; }
}

public class API_GetGiftCards_Response : BASE_API_Response
{
    public API_GetGiftCards_Data Data { get; set; }
}

public class API_GetGiftCards_Data : BASE_API_Data
{
    public string GiftcardTandC { get; set; }
    public List<API_SalonGiftCard> Denomination { get; set; }
}

public class API_SalonGiftCard
{
    public string GCDenominationId { get; set; }
    public double ActualValue { get; set; }
    public double FaceValue { get; set; }
    public int Sequence { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string DMImage { get; set; }
    public int ExpiryDays { get; set; }
    public bool LimitOnlineVisibility { get; set; }
    public string OnlineFromDate { get; set; }
    public string OnlineToDate { get; set; }
    public string SakImgCounter { get; set; }

    /// <summary>
    /// Currency sign plus the amount with exactly two decimals and a dot separator whatever the
    /// device locale; an ActualValue of 25 gives the currency sign followed by 25.00.
    /// </summary>
    public string FormattedActualValue
    {
        get
        {
            return AppConstants.GetCurrency() + ActualValue.ToString("F", CultureInfo.InvariantCulture);
        }
    }
    public string FormattedFaceValue
    {
        get
        {
            return AppConstants.GetCurrency() + FaceValue.ToString("F", CultureInfo.InvariantCulture);
        }
    }
}


/// <summary>
/// Deposit quote for an appointment basket; Basket.SetDepositData stores it and sets the basket's
/// appointment state to AllSet.
/// </summary>
public class DepositData: BASE_API_Data
{
    public double AutoDiscount { get; set; }
    public double DepositAmount { get; set; }
    public string FormattedDeposit
    {
        get
        {
            return AppConstants.GetCurrency() + DepositAmount.ToString("F", CultureInfo.InvariantCulture);
        }
    }
    public double FullAmount { get; set; }
    public string FormattedFullAmount
    {
        get
        {
            return AppConstants.GetCurrency() + FullAmount.ToString("F", CultureInfo.InvariantCulture);
        }
    }
    public string Discountdescription { get; set; }
    public bool IsSetupFlow { get; set; }
    public bool ShowKlarnaButton { get; set; }
}

/// <summary>
/// Sits outside the BASE_API_Response hierarchy and carries its own Error string instead.
/// </summary>
public class API_PostCode_Response
{
    public string Error { get; set; }
    public string PostCode { get; set; }
    public string Town { get; set; }
    public string PostalCounty { get; set; }

    public string TraditionalCounty { get; set; }

    public List<API_PostCode_AddressList> AddressInfoList { get; set; }
}

public class API_PostCode_AddressList
{
    public string Organisation { get; set; }

    public string Departments { get; set; }

    public string Address1 { get; set; }

    public string Address2 { get; set; }

    public string ShortAddress { get; set; }
}

public class API_UploadImage_Response : BASE_API_Response
{
    public API_UploadImage_Data Data { get; set; }
}

/// <summary>
/// Unlike the other Data types it does not derive from BASE_API_Data, so it carries only the link.
/// </summary>
public class API_UploadImage_Data
{
    public string ImageLink { get; set; }
}
