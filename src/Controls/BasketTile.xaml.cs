/*
 * Fills a basket summary tile from the basket held in ViewModel.Base.Basket. BuildTile first
 * resets the labels. It then totals the item count, price and pay-now amount, using rules chosen
 * by basket type, appointment state and App.AccountCode. From those totals it sets row heights,
 * visibility and the text of each label it fills. It raises OnAddMoreFilled once after an add-more
 * flow produces items, and for a sundries basket with a zero total it pushes a SundriesPage.
 * ViewModel must be assigned before BuildTile runs, because every step reads through it.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace melvoza.Controls;

public partial class BasketTile : ContentView
{
    /// <summary>
    /// Raised from BuildTile when App.FromAddMore is set and the recomputed basket has counted
    /// items. BuildTile clears the flag before invoking, so one add-more flow raises this once.
    /// </summary>
    public EventHandler OnAddMoreFilled;

    /// <summary>
    /// Source of all basket data for the tile. BuildTile dereferences it throughout, so it must be
    /// assigned before BuildTile is called.
    /// </summary>
    public BasketViewModel ViewModel { get; set; }

    /// <summary>
    /// Set by BuildTile. It is true only when a menu image is shown, and it is forced back to false
    /// for "fro001".
    /// </summary>
    public bool IsTappable { get; set; }

    public BasketTile()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Recomputes the tile from the current basket. Most labels are reset or overwritten first, so
    /// it can be called again after the basket changes. It is asynchronous because the zero-total
    /// sundries case awaits a page push.
    /// </summary>
    public async Task BuildTile()
    {
        AppFonts fonts = AppConstants.GetFonts();
        AppColors colors = AppConstants.GetColors();
        LabelFontSizes fontSizes = AppConstants.GetLabelFontSizes();

        string menuItemImage = "";

        // Only these two accounts get a menu image. Any other account keeps the empty string and
        // takes the no-image layout below.
        if(App.AccountCode=="rit002")
        {
            menuItemImage = ViewModel.Base.CoreData.ImageURLs.TilesShowMenuButton;
        }
        if (App.AccountCode == "fro001")
        {
            menuItemImage = ViewModel.Base.CoreData.ImageURLs.TilesEditAppointmentButton;
        }

        bool hasMenuImage = !string.IsNullOrEmpty(menuItemImage);
        // With an image, its row sizes to its content and the tile becomes tappable. Without one,
        // the row collapses to height 0 and taps are off.
        if(hasMenuImage)
        {
            MenuImageRow.Height = GridLength.Auto;
            IsTappable = true;
            // The image is loaded from the base URL returned by APPServices.GetURL(), followed by
            // the Content/Images/ folder and the configured file name.
            MenuImage.Source = @$"{APPServices.GetURL()}Content/Images/{menuItemImage}";
        }
        else
        {
            MenuImageRow.Height = 0;
            IsTappable = false;
        }
        // Header height comes from three screen-size-dependent values. Each is 10 smaller when the
        // menu image row takes space, for example 30 instead of 40 for the first value.
        HeaderRow.Height = hasMenuImage ? AppConstants.GetValueByScreenSize(30, 25, 20) : AppConstants.GetValueByScreenSize(40, 35, 30);

        int totalItems = 0;
        double totalPrice = 0;
        double totalPayNow = 0;
        double totalDiscount = 0;
        // When from-prices are enabled, prices get a "From " prefix further down. For appointments
        // that are not yet all set, items are then not counted at all.
        bool fromPriceEnabledOnline = ViewModel.Base.CoreData.Settings.FromPriceEnabledOnline;

        //Clear
        ItemCount.Text = "0";
        // Reset before totalling so that a repeated call does not leave figures from an earlier
        // basket. The discount row stays hidden unless the checks further down show it.
        TotalPrice.Text = $"{AppConstants.GetCurrency()}0.00";
        TotalPayNow.Text = $"{AppConstants.GetCurrency()}0.00";
        DiscountAmount.Text = $"{AppConstants.GetCurrency()}0.00";
        DiscountGrid.IsVisible = false;

        // Covers appointment baskets for every account except "fro001". A "fro001" appointment
        // basket falls through to its own branch further down.
        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment && App.AccountCode != "fro001")
        {
            // All set: items are counted and both price and deposit are summed. For "sch001" an
            // item is counted only when DurationM5 equals Duration, but its price and deposit are
            // still added. For example, three items with one mismatch give a count of 2 and the
            // price of all three.
            if (ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet)
            {
                foreach (var item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                {
                    if(App.AccountCode != "sch001" || item.DurationM5 == item.Duration)
                    {
                        totalItems += 1;
                    }
                    totalPrice += item.Price;
                    totalPayNow += item.Deposit;
                }
            }
            else if (ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AutoHeal)
            {
                totalItems = 0;
                // AutoHeal shows no items and no pay-now amount. The price is RunningDiscount when
                // it is positive and 0 otherwise, so a RunningDiscount of -3 shows 0.00.
                totalPrice = ViewModel.Base.Basket.Data.Appointments.RunningDiscount > 0 ? ViewModel.Base.Basket.Data.Appointments.RunningDiscount : 0;
                totalPayNow = 0;
            }
            else
            {
                // Any other appointment state: prices are summed but deposits are not, so the
                // pay-now amount stays 0. Items are counted only when from-prices are off and the
                // service is not mandatory in this basket.
                foreach (var item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                {
                    if (!fromPriceEnabledOnline && !ViewModel.Base.Basket.Data.IsMandatoryService(item.ServiceID))
                    {
                        totalItems += 1;
                    }
                    totalPrice += item.Price;
                }
            }
            // The taster label follows the AutoHeal state on each rebuild of an appointment
            // basket. For other basket types it keeps the visibility it already had.
            TasterLbl.IsVisible = ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AutoHeal;
        }
        else if(ViewModel.Base.Basket.Data.Type == Basket_Type.Sundries)
        {
            // Sundries are counted by quantity, so two lines with quantities 3 and 1 give 4 items.
            // The price is the sum of each line's Total.
            foreach (var item in ViewModel.Base.Basket.Data.Sundries.Sundries)
            {
                totalItems += item.Quantity;
                totalPrice += item.Total;
            }
        }
        else if(App.AccountCode == "reg001")
        {
            // Reached only when the basket is neither an appointment basket nor a sundries basket.
            // All totals stay at zero.
            totalItems = 0;
            totalPrice = 0;
            totalPayNow = 0;
        }
        else if(App.AccountCode == "fro001")
        {
            // Totals use every appointment item, with no state check. The header row is then
            // collapsed and taps are turned off, overriding the menu-image settings made above.
            totalItems = ViewModel.Base.Basket.Data.Appointments.ApptItems.Count;
            totalPrice = ViewModel.Base.Basket.Data.Appointments.ApptItems.Sum(x => x.Price);
            totalPayNow = ViewModel.Base.Basket.Data.Appointments.ApptItems.Sum(x => x.Deposit);

            HeaderRow.Height = 0;
            IsTappable = false;
        }

        ItemCount.Text = totalItems.ToString();
        // Fires only when an add-more flow is pending and the basket is AutoHeal or AllSet with at
        // least one counted item. App.FromAddMore is cleared before invoking, so later rebuilds do
        // not fire again.
        if (App.FromAddMore && ((ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AutoHeal && totalItems > 0) || (ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet && totalItems > 0)))
        {
            App.FromAddMore = false;
            OnAddMoreFilled?.Invoke(this, EventArgs.Empty);
        }

        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment && ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet && totalDiscount > 0)
        {
            DiscountAmount.Text = $"{AppConstants.GetCurrency()}{totalDiscount}";
            DiscountGrid.IsVisible = true;
        }

        // An AllSet appointment basket hides the subtotal and may offer adding more.
        // App.FromAddMore is read after it may have been cleared above, so the build that raised
        // OnAddMoreFilled can still show this grid.
        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment && ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet)
        {
            SubTotalGrid.IsVisible = false;
            AcceptMoreGrid.IsVisible = ViewModel.Base.Basket.Data.Appointments.CanGoBackAndAddMore && !App.FromAddMore;
        }
        else
        {
            AcceptMoreGrid.IsVisible = false;
            SubTotalGrid.IsVisible = true;
            // The "F" format with the invariant culture gives two decimals and a dot separator, so
            // 12.5 becomes "12.50".
            SubTotal.Text = AppConstants.GetCurrency() + totalPrice.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
        }

        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment && ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet && totalDiscount > 0)
        {
            DiscountAmount.Text = $"{AppConstants.GetCurrency()}{totalDiscount}";
            DiscountGrid.IsVisible = true;
        }

        //On a Sundries empty basket, go back onto Sundries page
        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Sundries && totalPrice == 0)
        {
            // The push is awaited, and the rest of BuildTile runs after it completes. The new page
            // is created with ReloadSundries set to false.
            await App.PushPage(new SundriesPage() { ReloadSundries = false });
        }

        // Declared without values. Each switch case assigns the ones it reads before reading them.
        string dateString, startString, endString, toAddString;
        double toAdd;
        bool perService;

        // Only three accounts get a styled time line; every other account gets the plain heading.
        // Each case hides onlyPaysDepositText.
        switch (App.AccountCode)
        {
            case "fro001":
                // Style specification handed to APPServices.StyleCommaString together with each
                // time string; that method reads its format.
                dateString = $"{fonts.Regular}:||{fonts.Bold}:{fontSizes.Medium}:{colors.TextOnBackground}:,,,{fonts.Regular}:||{fontSizes.Small}:{fonts.Light}:{colors.TextOnBackground}";
                if (ViewModel.Base.Basket.Data.Appointments.ApptItems.Count > 0)
                {
                    // The range runs from the first item's start time to the last item's end time,
                    // so the order of ApptItems decides what is shown. The pay-now stack is then
                    // hidden and the date grid is shown.
                    startString = APPServices.StyleCommaString(ViewModel.Base.Basket.Data.Appointments.ApptItems.First().StartTimeString, dateString);
                    endString = APPServices.StyleCommaString(ViewModel.Base.Basket.Data.Appointments.ApptItems.Last().EndTimeString, dateString);
                    BasketText.Text = $"Your appointment on ,,,|<0>~|{startString}|~|</0>| until |<1>~|{endString}|~|</1>";
                    
                    PayNowStk.IsVisible = false;
                    DateGrid.IsVisible = true;
                }
                else
                {
                    BasketText.Text = "Not On Appointment!";
                }
                onlyPaysDepositText.IsVisible = false;
                break;

            case "nat005":
                dateString = $"{fonts.Bold}:{fonts.Regular}:||{fonts.Bold}:{fontSizes.Medium}:{colors.TextOnBackground}:,,,{fonts.Bold}:{fonts.Bold}:||{fontSizes.Small}:{fonts.Regular}:{fonts.Bold}:{fontSizes.Medium}:{colors.TextOnBackground}";
                if (ViewModel.Base.Basket.Data.Appointments.ApptItems.Count > 0)
                {
                    // With from-prices enabled no fixed times are shown, and the date grid is
                    // hidden.
                    if (!fromPriceEnabledOnline)
                    {
                        startString = APPServices.StyleCommaString(ViewModel.Base.Basket.Data.Appointments.ApptItems.First().StartTimeString, dateString);
                        endString = APPServices.StyleCommaString(ViewModel.Base.Basket.Data.Appointments.ApptItems.Last().EndTimeString, dateString);
                        BasketText.Text = $"Appointment from ,,,|<0>~|{startString}|</0> until ||<1>~|{endString}|</1>";
                        DateGrid.IsVisible = true;
                    }
                    else
                    {
                        BasketText.Text = "Your appointment is flexible";
                        DateGrid.IsVisible = false;
                    }
                    PayNowStk.IsVisible = false;
                }
                else
                {
                    BasketText.Text = "Basket is currently empty";
                }
                onlyPaysDepositText.IsVisible = false;
                break;

            case "mic002":
                // A start time is required only when fewer than three items are counted. For
                // example, two items with an empty first StartTimeString show the reminder instead
                // of times. This branch runs only when there is a price or a pay-now amount.
                bool requiresStartTime = totalItems < 3;
                if (totalPrice > 0 || totalPayNow > 0)
                {
                    if (requiresStartTime && string.IsNullOrEmpty(ViewModel.Base.Basket.Data.Appointments.ApptItems[0].StartTimeString))
                    {
                        BasketText.Text = "Don't forget to select a time";
                        startString = "";
                        endString = "";
                    }
                    else
                    {
                        // Any count other than one shows an end time taken from the last item.
                        // Exactly one item shows only its own styled start time.
                        if (totalItems != 1)
                        {
                            dateString = $"{fonts.Bold}:{fonts.Regular}:||{fonts.Bold}:{fontSizes.Medium}:{colors.TextOnBackground}:,,,{fonts.Bold}:{fonts.Bold}:||{fontSizes.Small}:{fonts.Regular}:{fonts.Bold}:{fontSizes.Medium}:{colors.TextOnBackground}";
                            startString = "Finishing from |<0>~||</0>|~|";
                            endString = APPServices.StyleCommaString(ViewModel.Base.Basket.Data.Appointments.ApptItems.Last().EndTimeString, dateString);
                            BasketText.Text = $"{startString} until ||<0>~|{endString}|</0>";
                        }
                        else
                        {
                            startString = APPServices.StyleCommaString(ViewModel.Base.Basket.Data.Appointments.ApptItems[0].StartTimeString, $"{fonts.Bold}:{fonts.Regular}:||{fonts.Bold}:{fontSizes.Medium}:{colors.TextOnBackground}");
                            BasketText.Text = $"{startString}";
                        }
                    }
                    DateGrid.IsVisible = true;
                }
                else
                {
                    BasketText.Text = "Basket is currently empty";
                }
                onlyPaysDepositText.IsVisible = false;
                break;
            default:
                BasketText.Text = "Your basket";
                onlyPaysDepositText.IsVisible = false;
                break;
        }

        //Rules throughout
        TotalPrice.Text = AppConstants.GetCurrency() + totalPrice.ToString("F", System.Globalization.CultureInfo.InvariantCulture);

        if (fromPriceEnabledOnline) 
        {
            TotalPrice.Text = "From " + TotalPrice.Text;
            SubTotal.Text = "From " + SubTotal.Text;        
        }

        if (App.AccountCode == "fox002")
        {
            TotalPrice.Text = "From " + TotalPrice.Text;
            SubTotal.Text = "From " + SubTotal.Text;
        }

        // Amounts under 1 count as nothing to pay now. A deposit of 0.50 therefore shows the
        // full-cost stack instead of the to-pay stack.
        if (totalPayNow < 1)
        {
            ToPayStk.IsVisible = false;
            FullCostStk.IsVisible = true;
        }
        else
        {
            ToPayStk.IsVisible = true;
            FullCostStk.IsVisible = false;
        }

        // Tests whether the label has any text, not whether it is visible; every account case
        // above set its visibility to false.
        if(!string.IsNullOrEmpty(onlyPaysDepositText.Text))
        {
            // When the deposit is only a sum of per-item deposits, the pay-now figure is
            // recomputed per service instead of using totalPayNow.
            if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment && ViewModel.Base.Basket.Data.Appointments.IsDepositCalculationOnlySummingUpItems)
            {
                toAdd = 0;
                foreach (var item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                {
                    APIService service = ViewModel.Base.GetServiceForID(item.ServiceID);
                    if (service != null)
                    {
                        // Only the out string is used. "Missing" adds nothing, and any other value
                        // goes through double.Parse, which uses the current culture and throws on
                        // text it cannot parse.
                        perService = service.IsDepositPerService(out toAddString);
                        if (string.Equals(toAddString, "Missing"))
                        {
                            toAdd += 0;
                        }
                        else
                        {
                            toAdd += double.Parse(toAddString);
                        }
                    }
                    else
                    {
                        // A single item whose service lookup returns null resets the sum and stops
                        // the loop, so the label shows 0.00. For example, deposits of 5 and 10
                        // followed by an unknown service give 0.00, not 15.00.
                        toAdd = 0;
                        break;
                    }
                }
                TotalPayNow.Text = AppConstants.GetCurrency() + toAdd.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                TotalPayNow.Text = AppConstants.GetCurrency() + totalPayNow.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
        {
            TotalPayNow.Text = AppConstants.GetCurrency() + totalPayNow.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
        }
        
    }
}
