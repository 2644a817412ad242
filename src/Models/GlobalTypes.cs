/*
 * Holds the app's shared model types: device details, page and state-change event arguments, theme
 * colours and fonts read from application resources, and the shopping basket. Basket wraps one
 * BasketData, and BasketData.Type tracks the single kind of purchase it holds. Most mutating
 * methods call ResetBasketData when the purchase type changes. They then call Changed, which
 * raises BasketChanged with the item count and writes Data to
 * LocalStorageService.BasketDataStorage. Basket_Appointments.State moves from Empty through NoDate
 * and NoDeposit to AllSet as items, a time slot and a deposit quote are supplied. Adding or
 * removing items sends it back to NoDate.
 */
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Color = Microsoft.Maui.Graphics.Color;
namespace melvoza.Models;



public class PlatformDetails
{
    public string os { get; set; }
    public string osVersion { get; set; }
    public string sdkVersion { get; set; }
    public string uuid { get; set; }
    public string model { get; set; }
    public string deviceType { get; set; }
    public string language { get; set; }
    public string region { get; set; }
    public string screen { get; set; }
    public string deviceName { get; set; }
    public string manufacturer { get; set; }
    public string modelVersion { get; set; }
}


public class DeviceDetails
{
    public string Name { get; set; }
    public string Manufacturer { get; set; }
    public int ScreenWidth { get; set; }
    public int ScreenHeight { get; set; }

}

public class PhysicalScreenSize
{
    public int Width { get; set; }
    public int Height { get; set; }
}

public class BoolPlusString
{
    public bool Success { get; set; }
    public string Message { get; set; }
}
public class BasePageData
{
    public EXAppViewModel BasePageViewModel { get; set; }

    public bool IsChild { get; set; }

    public bool HideBasket { get; set; }

    public bool BackToRoot { get; set; }

    public bool FirstLaunch { get; set; }

}
public class LogInCompletedArgs
{
    public string Username { get; set; }
    public string Message { get; set; }
}

public class LoginFormActionArgs: BoolPlusString
{
    public LoginFormFieldType FieldType { get; set; }
    public bool AlreadyRegistered { get; set; }
}

public class BuySingleItemActionArgs : LoginFormActionArgs
{
    public MakePaymentType Type { get; set; }
    public bool IsStripeExpressPayment { get; set; }
    public bool IsKlarnaPayment { get; set; }
}

// State changes

public class BaseStateChangedEventArgs
{
    public PageStateType State { get; set; }
    public string Error { get; set; }
}

public class MainPageStateChangedArgs : BaseStateChangedEventArgs
{
    public MainPageData Data { get; set; }
}

public class ServicesPageStateChangedArgs: BaseStateChangedEventArgs
{
    public List<ServiceCategory> Data { get; set; }
}

public class SundriesPageStateChangedArgs : BaseStateChangedEventArgs
{
    public Sundries Data { get; set; }
}

public class TimeSlotsPopUpStateChangedEventArgs : BaseStateChangedEventArgs
{
    public List<string> Data { get; set; }
}

public class MyBookingsPageStateChangedEventArgs :BaseStateChangedEventArgs
{
    public ClientBookings Data { get; set; }
}

// APP Data
public class AppSettings
{
    public string AppName { get; set; }
}

public class HomeSalonSettings
{
    public string HomeSalonID { get; set; }
    public string Name { get; set; }
    public string SalonSequence { get; set; }
	public bool IsMultiSite { get; set; }
	public string CancelOnlineBookingsNoticePeriod { get; set; }

	public string OnlineGiftCardSaleType { get; set; }
    public string SkinTestDays { get; set; }
}
public class AppColors
{
    /// <summary>
    /// Each colour is read from Application.Current.Resources when an instance is constructed, so
    /// instances must be created after the app resources are loaded; the hard cast throws if a key
    /// holds something other than a Color.
    /// </summary>
    public Color Primary = (Color)Application.Current.Resources["Primary"];

    public Color TextOnPrimary = (Color)Application.Current.Resources["TextOnPrimary"];

    public Color Background = (Color)Application.Current.Resources["Background"];

    public Color TextOnBackground = (Color)Application.Current.Resources["TextOnBackground"];

    public Color Button = (Color)Application.Current.Resources["Button"];

    public Color TextOnButton = (Color)Application.Current.Resources["TextOnButton"];

    public Color Badge = (Color)Application.Current.Resources["Badge"];

    public Color TextOnBadge = (Color)Application.Current.Resources["TextOnBadge"];

    public Color Title = (Color)Application.Current.Resources["Title"];
}

public class AppFonts
{
    /// <summary>
    /// Font family names are read from application resources at construction, the same way
    /// AppColors reads its colours; a resource that is not a string makes the cast throw.
    /// </summary>
    public string Regular = (string)Application.Current.Resources["RegFont"];

    public string Bold = (string)Application.Current.Resources["BoldFont"];

    public string Italic = (string)Application.Current.Resources["ItalicFont"];

    public string Button = (string)Application.Current.Resources["ButtonFont"];

    public string CounterButton = (string)Application.Current.Resources["CounterFont"];

    // the brands have no light font: the regular one
    public string Light = (string)Application.Current.Resources["RegFont"];
}

public class LabelFontSizes
{
	/// <summary>
	/// Evaluated once per instance from App.AccountCode: the two listed account codes get 17, any
	/// other account gets 15.
	/// </summary>
	public double Medium = (App.AccountCode == "vgl001" || App.AccountCode == "pps001") ? 17 : 15;

	public double Large = 20;
    public double Small = 12;
}

/// <summary>
/// Data is replaced wholesale by Init and its sections are rebuilt by ResetBasketData, so
/// references to a section taken earlier can go stale.
/// </summary>
public class Basket
{
    public BasketData Data;

    /// <summary>
    /// Invoked by Changed with a null sender and the result of GetCount as argument; it is a public
    /// field rather than an event, so any holder can assign or invoke it.
    /// </summary>
    public EventHandler<int> BasketChanged;

    public Basket(BasketData data = null)
    {
        // A null argument yields new BasketData(""), which starts with empty sections and Type
        // NONE because the ID is not "error".
        Data = data != null ? data : new BasketData("");
    }

    /// <summary>
    /// Keeps the saved basket only when it belongs to the given client; an empty ID, a different
    /// stored ClientID or the ID "error" start a fresh basket for that ID instead. Being async
    /// void, it cannot be awaited, and Data keeps its previous value until the storage read
    /// completes.
    /// </summary>
    internal async void Init(string clientID)
    {
        var currData = await LocalStorageService.BasketDataStorage.Get();

        if (!string.IsNullOrEmpty(clientID) && currData.ClientID == clientID && clientID != "error")
        {
            Data = currData;
        }
        else
        {
            Data = new BasketData(clientID);
        }

    }

    public int GetCount()
    {
        // Counts appointment items, or for sundries the sum of quantities, so quantities 2 and 3
        // give 5; any other type reaches a branch that returns 0.
        switch (Data.Type)
        {
            case Basket_Type.NONE:
                return 0;

            case Basket_Type.Appointment:

                // An appointment basket in state Empty reports 0 even if its list holds items.
                if (Data.Appointments.State == Basket_AppointmentState.Empty)
                {
                    return 0;
                }

                return Data.Appointments.ApptItems.Count;

            case Basket_Type.Sundries:

                if (Data.Sundries.Sundries == null)
                {
                    return 0;
                }

                int count = 0;
                foreach (var sundry in Data.Sundries.Sundries)
                {
                    count += sundry.Quantity;
                }

                return count;
           
            default:
                return 0;
        }
    }

    public void SetClient(string clientID)
    {
        Data.ClientID = clientID;
        Changed();
    }

    // add methods
    public void Add(Basket_AppointmentItem apptItem)
    {
        if (Data.Type != Basket_Type.Appointment)
        {
            // Switching to an appointment basket discards any sundries, gift card or course data,
            // because ResetBasketData rebuilds every section.
            Data.ResetBasketData(Basket_Type.Appointment);
        }

        Data.Appointments.ApptItems.Add(apptItem);
        // Passing true returns the appointment state to NoDate, so the time slot and deposit steps
        // apply again after the list changes.
        Changed(true);
    }

    public void Add(API_Sundry item, int quantity)
    {
        if (Data.Type != Basket_Type.Sundries)
        {
            Data.ResetBasketData(Basket_Type.Sundries);
        }
        // A positive quantity sets or inserts the item; zero or a negative quantity removes it by
        // SundriesID.
        if(quantity > 0)
        {
            UpdateQty(item, quantity);
            return;
        }

        Remove(item.SundriesID);
    }

    /// <summary>
    /// Sets the quantity on the first item with a matching SundriesID. Otherwise it appends a
    /// converted copy, which the converter starts at Quantity 1, and then overwrites that with qty.
    /// </summary>
    private void UpdateQty(API_Sundry newItem, int qty)
    {
        bool exists = false;
        foreach (var item in Data.Sundries.Sundries)
        {
            if (item.SundriesID == newItem.SundriesID)
            {
                item.Quantity = qty;
                exists = true;
                break;
            }
        }

        if (exists == false)
        {
            Data.Sundries.Sundries.Add(GetBasketSundriesItemFromAPISundriesItem(newItem));
            Data.Sundries.Sundries.Last().Quantity = qty;
        }

        Changed();
    }
    /// <summary>
    /// Mutates the object the caller passes in, so the basket reflects the change only if that
    /// object is one of the entries in Data.Sundries.Sundries.
    /// </summary>
    public void ChangeSundriesQuantity(Basket_SundriesItem sundriesItem, int quantity)
    {
        sundriesItem.Quantity = quantity;
        Changed();
    }

    public void Add(Basket_GiftCard giftCard)
    {
        if (Data.Type != Basket_Type.GiftCard)
        {
            Data.ResetBasketData(Basket_Type.GiftCard);
        }

        // Only one gift card is held; adding another replaces the previous one.
        Data.GiftCard = giftCard;
        Changed();
    }

    public void Add(Basket_CourseData course)
    {
        if (Data.Type != Basket_Type.Course)
        {
            Data.ResetBasketData(Basket_Type.Course);

        }
        // The course replaces any previously held one.
        Data.Course = course;
    }

    // remove methods
    public void Remove(string sundriesIDtoRemove)
    {
        if (Data.Sundries.Sundries.Count == 1)
        {
            Data.ResetBasketData(Basket_Type.Sundries);
        }
        else
        {
            // Builds a new list that leaves out every entry carrying the given SundriesID, so
            // duplicates of that ID all go.
            List<Basket_SundriesItem> newList = new();
            foreach (var item in Data.Sundries.Sundries)
            {
                if (item.SundriesID != sundriesIDtoRemove)
                {
                    newList.Add(item);
                }
            }

            Data.Sundries.Sundries = newList;

        }

        Changed();
    }

    public void Remove(Basket_AppointmentItem apptItem)
    {
        // For any basket type other than Appointment the call does nothing.
        if (Data.Type == Basket_Type.Appointment)
        {
            if (Data.Appointments.ApptItems.Count == 1)
            {
                // Removing the last item empties the whole basket and sets Type to NONE.
                RemoveAll();
            }
            else
            {
                List<Basket_AppointmentItem> newApptItems = new();
                foreach (Basket_AppointmentItem item in Data.Appointments.ApptItems)
                {
                    // Compares references, so only the exact object taken from the list is
                    // removed.
                    if (item != apptItem)
                    {
                        newApptItems.Add(item);
                    }
                }
                Data.Appointments.ApptItems = newApptItems;
                Changed(true);
            }
        }
    }

    public void Rebook(List<Basket_AppointmentItem> appointments)
    {
        if (Data.Type != Basket_Type.Appointment)
        {
            Data.ResetBasketData(Basket_Type.Appointment);
        }

        // Stores the caller's list object itself, so later changes the caller makes to that list
        // show up in the basket.
        Data.Appointments.ApptItems = appointments;

        Changed(true);
    }

    public void Reschedule(List<Basket_AppointmentItem> appointments, string BookingID)
    {
        if (Data.Type != Basket_Type.Appointment)
        {
            Data.ResetBasketData(Basket_Type.Appointment);
        }

        Data.Appointments.ApptItems = appointments;
        // Same as Rebook, plus the booking ID kept in RescheduleID; without a type change, other
        // appointment fields such as Memo and Promocode keep their values.
        Data.Appointments.RescheduleID = BookingID;

        Changed(true);
    }

    public void RemoveAll()
    {
        // ResetBasketData sets the appointment state to Empty, and Changed(true) then moves it to
        // NoDate; GetCount still returns 0 because Type is NONE.
        Data.ResetBasketData(Basket_Type.NONE);
        Changed(true);
    }

    /// <summary>
    /// Copies the chosen slot onto basket items by ServiceID: start and end times always, team
    /// member and price when they differ, and room only when the slot names one. Each option
    /// updates only the first item with its ServiceID.
    /// </summary>
    public void SetAppointmentDate(SelectedTimeSlot timeSlot)
    {
        Data.Appointments.SelectedDate = timeSlot.SelectedDate;

        foreach(SelectedTimeSlotOptions item in timeSlot.Options)
        {
			foreach (var basketItem in Data.Appointments.ApptItems)
			{
                if(item.ServiceID == basketItem.ServiceID)
                {
                    basketItem.StartTimeString = item.StartTimeString;
                    basketItem.EndTimeString = item.EndTimeString;
                    if(item.TeamMemberID != basketItem.TeamMemberID)
                    {
                        basketItem.TeamMemberID = item.TeamMemberID;
                    }
                    if(item.Price != basketItem.Price)
                    {
                        basketItem.Price = item.Price;
                    }

                    if(!String.IsNullOrEmpty(item.RoomID) && basketItem.RoomID != item.RoomID)
                    {
                        basketItem.RoomID = item.RoomID;
                    }
                    break;
                }
			}
        }

        // Reorders items by start time, for example 09:30 (9.30) before 14:05 (14.05).
        Data.Appointments.ApptItems = Data.Appointments.ApptItems.OrderBy(x => x.TimeValueToOrder).ToList();

        Data.Appointments.State = Basket_AppointmentState.NoDeposit;
        // Called without a reset, so the NoDeposit state set above survives.
        Changed();
        
    }

    /// <summary>
    /// Sets the state to AllSet whatever it was before, alongside the stored quote.
    /// </summary>
    public void SetDepositData(DepositData data)
    {
        Data.Appointments.DepositData = data;
        Data.Appointments.State = Basket_AppointmentState.AllSet;
    }

    /// <summary>
    /// Copies the display and pricing fields and starts the quantity at 1; UpdateQty overwrites
    /// that quantity straight afterwards.
    /// </summary>
    public Basket_SundriesItem GetBasketSundriesItemFromAPISundriesItem(API_Sundry api_item)
    {
        return new()
        {
            Description = api_item.Description,
            Image = api_item.Image,
            Quantity = 1,
            RRP = api_item.RRP,
            SundriesCategoryID = api_item.SundriesCategoryID,
            SundriesID = api_item.SundriesID,
            Title = api_item.Title
        };
    }

    /// <summary>
    /// Shared tail of most changes: optionally reset the appointment state, notify listeners with
    /// the current count, then save Data.
    /// </summary>
    private void Changed(bool resetApptState = false)
    {
        if (resetApptState)
        {
            Data.Appointments.State = Basket_AppointmentState.NoDate;
        }
        BasketChanged?.Invoke(null, GetCount());
        LocalStorageService.BasketDataStorage.Save(Data);
    }

}



/// <summary>
/// Holds one section per purchase kind, of which only the one matching Type is filled by Basket.
/// </summary>
public class BasketData
{
    public Basket_Appointments Appointments { get; set; }

    public Basket_Sundries Sundries { get; set; }

    public Basket_GiftCard GiftCard { get; set; }

    public Basket_CourseData Course { get; set; }

    public Basket_Type Type { get; set; }

    public string Error { get; set; }

    public string ClientID { get; set; }

    public bool IsKlarnaPayment { get; set; }

    public BasketData(string clientID)
    {
        ClientID = clientID;

        // For the ID "error" the reset is skipped, so the four sections stay null and Type keeps
        // its default value.
        if (clientID != "error")
        {
            ResetBasketData(Basket_Type.NONE);
        }

    }

    public bool IsMandatoryService(string serviceID)
    {
        // True when any appointment item has this ServiceID and a non-empty MandatoryServiceFor.
        return Appointments.ApptItems.Any(x => x.ServiceID == serviceID && !string.IsNullOrEmpty(x.MandatoryServiceFor));
    }

    /// <summary>
    /// Rebuilds every section regardless of the new type and clears IsKlarnaPayment, leaving
    /// ClientID and Error unchanged.
    /// </summary>
    public void ResetBasketData(Basket_Type type)
    {
        Appointments = new Basket_Appointments();
        GiftCard = new Basket_GiftCard();
        Course = new();
        Sundries = new();
        IsKlarnaPayment = false;
        Type = type;
    }

}

public class Basket_Appointments
{
    public List<Basket_AppointmentItem> ApptItems { get; set; }

    public DateTime SelectedDate { get; set; }

    public DepositData DepositData { get; set; }

    public Basket_AppointmentState State { get; set; }

    public bool QuestionsAnswered { get; set; }

    public string RescheduleID { get; set; }

    public string Memo { get; set; }

    public string Promocode { get; set; }

    public bool CanGoBackAndAddMore { get; set; }

    public double RunningDiscount { get; set; }

    public bool IsDepositCalculationOnlySummingUpItems { get; set; }

    public Basket_Appointments()
    {
        State = Basket_AppointmentState.Empty;
        ApptItems = new List<Basket_AppointmentItem>();
    }
}

public class Basket_Sundries
{
    public List<Basket_SundriesItem> Sundries { get; set; }

    public string OrderID { get; set; }

    public Basket_Sundries()
    {
        Sundries = new List<Basket_SundriesItem>();
    }
    /// <summary>
    /// Recomputed on every read; quantities 2 at 5.00 and 1 at 3.50 give Count 3 and Total 13.5.
    /// </summary>
    public SundriesTotal SundriesTotal
    {
        get
        {
            if (Sundries.Count > 0)
            {
                int Count = 0;
                double Total = 0.0;
                foreach (var item in Sundries)
                {
                    Count += item.Quantity;

                    Total += item.Quantity * item.RRP;
                }
                return new SundriesTotal { Count = Count, Total = Total };
            }
            return new SundriesTotal() { Count = 0, Total = 0 };

        }
    }
}
public class Basket_SundriesItem
{
    public string Title { get; set; }
    public string Description { get; set; }
    public string SundriesCategoryID { get; set; }
    public double RRP { get; set; }
    public string SundriesID { get; set; }
    public string Image { get; set; }
    public int Quantity { get; set; }

    public double Total => RRP * Quantity;

    public string FormattedPrice
    {
        get
        {
            return $"{AppConstants.GetCurrency()}{RRP.ToString("F", CultureInfo.InvariantCulture)}";
        }
    }
    public string FormattedTotal
    {
        get
        {
            // Returns an empty string for zero or negative quantities instead of a zero amount.
            if (Quantity > 0)
            {
                double t = RRP * Quantity;
                return $"{AppConstants.GetCurrency()}{t.ToString("F", CultureInfo.InvariantCulture)}";
            }
            return "";
        }
    }
}

public class Basket_CourseData
{
    public bool KlarnaCourse { get; set; }
    public string Spid { get; set; }
    public APICourse Course { get; set; }
}


public class Basket_GiftCard
{
    public bool Transfer { get; set; }
    public API_SalonGiftCard GiftCard { get; set; }
    public Basket_GiftCardSendEGC SendEGC { get; set; }
    public Basket_GiftCardAddress Address { get; set; }
}
public class Basket_GiftCardAddress
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string Town { get; set; }
    public string County { get; set; }
    public string Postcode { get; set; }
}

public class Basket_GiftCardSendEGC
{
    public bool ShouldSend { get; set; }
    public string Reference { get; set; }
    public string EmailAddress { get; set; }
    public string Fromname { get; set; }
    public string Toname { get; set; }
    public string Message { get; set; }
}

public class Basket_AppointmentItem
{
    public string ServiceID { get; set; }
    public string TeamMemberID { get; set; }
    public double Price { get; set; }
    public string FormattedPrice
    {
        get
        {
            return GetFormattedPrice();
        }
    }
    public string StartTimeString { get; set; }
    public string EndTimeString { get; set; }
    public string UpgradeServiceID { get; set; }

    public string RoomID { get; set; }
    public bool IsSkinTestRequired { get; set; }

    public string MandatoryServiceFor { get; set; }

    public List<string> UpgradeServiceIDs {  get; set; }    

    public double Deposit { get; set; }

    public int Duration { get; set; }

    public int DurationM5 { get; set; }

    public DateTime StartTime { get; set; }

    public int ProcessingTime
    {
        
        get // time in minutes
        {
            // Minutes between the parsed start and end strings, for example 10:00 to 10:45 gives
            // 45. A missing or unparseable value gives 0, and parsing follows the current culture.
            if (!string.IsNullOrEmpty(StartTimeString) && !string.IsNullOrEmpty(EndTimeString))
            {
                DateTime start;
                Boolean passedStart = DateTime.TryParse(StartTimeString, out start);

                DateTime end;
                Boolean passedEnd = DateTime.TryParse(EndTimeString, out end);

                if (passedStart && passedEnd)
                {
                    TimeSpan diff = end.Subtract(start);
                    return (int)diff.TotalMinutes;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Turns an "HH:mm" start time into hours plus minutes/100, so 09:30 becomes 9.30; because
    /// minutes stay below 60 the values sort in clock order. A missing string, or one without a
    /// colon, ends in the catch and gives 0, and a part that fails to parse counts as 0.
    /// </summary>
    public double TimeValueToOrder
    {
        get
        {
            try
            {
                if (!string.IsNullOrEmpty(StartTimeString))
                {
					string[] parts = StartTimeString.Split(":");

					double first;
					double.TryParse(parts[0], out first);

					double second;
					double.TryParse(parts[1], out second);

					return first + (0.01 * second);
				}
				else
				{
					throw new Exception();
				}                
            }
            catch
            {
                return 0;
            }

        }
    }

    private string GetFormattedPrice()
    {
        return $"{AppConstants.GetCurrency()}{Price.ToString("F", CultureInfo.InvariantCulture)}";
    }

}

public class UpgradeService
{
    public string ServiceID { get; set; }
    public double Price { get; set; }

    public string FormattedPrice
    {
        get
        {
            return $"{AppConstants.GetCurrency()}{Price.ToString("F", CultureInfo.InvariantCulture)}";
        }
    }
}

public class SundriesTotal
{
    public double Total { get; set; }
    public int Count { get; set; }

    public string FormattedTotal
    {
        get
        {
            return $"{AppConstants.GetCurrency()}{Total.ToString("F", CultureInfo.InvariantCulture)}";
        }
    }

    public string FormattedCount
    {
        get
        {
            // Singular only for exactly one: 1 item, 0 items, 3 items.
            string itemtext = Count == 1 ? "item" : "items";
            return $"{Count.ToString()} {itemtext}";
        }
    }
}
