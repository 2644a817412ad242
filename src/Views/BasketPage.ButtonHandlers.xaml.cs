/*
 * Handles the basket page's buttons. Login and register open their pages. Booking and rescheduling
 * call the view model's MakeBooking, then show either a success or the returned message. The two
 * pay buttons open a payment page: the salon's EnablePayment flag chooses the Stripe express
 * checkout page over MakePaymentPage. A Completed handler is attached before the page is pushed,
 * so OnPaymentCompleted runs when payment finishes.
 */
using melvoza.Models;
using CommunityToolkit.Maui.Alerts;
using Microsoft.Maui.Layouts;

namespace melvoza.Views;

public partial class BasketPage : BasePage {
    /// <summary>
    /// Kinds of bottom button the basket page distinguishes.
    /// </summary>
    private enum BottomButtonType {
        NONE,
        NoDate,
        HasDate,
        LogIn,
        Register,
        PayFull,
        PayDeposit,
        Upgrade,
        Complete,
        Klarna,
        PaySundries,
        OrderSundries,
        BookNow,
        CardCapture,
        Reschedule,
        AddServices
    }

    #region Public and private methods

    private async void BtnLogin_OnClicked(object sender, EventArgs e) {
        await Navigation.PushAsync(new LoginPage(ViewModel.Base, "", ""));
    }

    private async void BtnRegister_OnClicked(object sender, EventArgs e) {
        await Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));
    }

    /// <summary>
    /// Passes an empty ID where the reschedule handler passes the basket's RescheduleID, and
    /// SetLoading is turned off before either outcome is shown.
    /// </summary>
    private async void BtnMakeBooking_OnClicked(object sender, EventArgs e) {
        SetLoading(true);
        var result = await ViewModel.MakeBooking("");
        SetLoading(false);
        if (result.Success) {
            await Success("Booking completed", MakePaymentType.Booking);
        }
        else {
            await DisplayMessage(result.Message);
        }
    }

    private async void BtnPayFullPrice_OnClicked(object sender, EventArgs e) {
        if (ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment) {
            // Cleared before the Stripe checkout opens, so the basket no longer marks this payment
            // as Klarna.
            ViewModel.Base.Basket.Data.IsKlarnaPayment = false;
            var p = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentFull, "");
            // The handler is subscribed before the push so completion reaches this page, and full
            // payment completion is reported as MakePaymentType.Payment rather than
            // AppointmentFull.
            p.Completed += (s, ea) => OnPaymentCompleted(s, ea, MakePaymentType.Payment);
            await Navigation.PushAsync(p);
        }
        else {
            var p = new MakePaymentPage(ViewModel.Base, MakePaymentType.AppointmentFull, "");
            p.Completed += (s, ea) => OnPaymentCompleted(s, ea, MakePaymentType.Payment);
            await Navigation.PushAsync(p);
        }
    }

    private async void BtnPayDeposit_OnClicked(object sender, EventArgs e) {
        if (ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment) {
            ViewModel.Base.Basket.Data.IsKlarnaPayment = false;
            var p = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentDeposit, "");
            // Deposit completion is reported with AppointmentDeposit, the same type given to the
            // page.
            p.Completed += (s, ea) => OnPaymentCompleted(s, ea, MakePaymentType.AppointmentDeposit);
            await Navigation.PushAsync(p);
        }
        else {
            var p = new MakePaymentPage(ViewModel.Base, MakePaymentType.AppointmentDeposit, "");
            p.Completed += (s, ea) => OnPaymentCompleted(s, ea, MakePaymentType.AppointmentDeposit);
            await Navigation.PushAsync(p);
        }
    }

    private async void BtnReschedule_OnClicked(object sender, EventArgs e) {
        SetLoading(true);
        var result = await ViewModel.MakeBooking(ViewModel.Base.Basket.Data.Appointments.RescheduleID);
        SetLoading(false);
        if (result.Success) {
            await Success("Booking completed", MakePaymentType.Booking);
        }
        else {
            await DisplayMessage(result.Message);
        }
    }

    #endregion
}
