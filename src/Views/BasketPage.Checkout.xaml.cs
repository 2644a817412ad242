/*
 * Runs the checkout actions behind the basket page: sundry orders, express checkout and adding
 * upgrades. Each payment flow builds a payment page, subscribes to its Completed event and then
 * pushes the page onto the navigation stack. Results arrive as BoolPlusString: success goes to
 * Success, and failure shows a message. Upgrade buttons carry the upgrade identifier in
 * AutomationId, and that identifier is passed to the view model.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Mopups.Services;
using ZXing.Net.Maui;
using static melvoza.ViewModels.BasketViewModel;

namespace melvoza.Views
{
	public partial class BasketPage : BasePage
	{

		/// <summary>
		/// Shared completion handler. The alert popup is pushed only when the popup stack is empty,
		/// so repeated failures do not stack alerts.
		/// </summary>
		private async void OnPaymentCompleted(object se, BoolPlusString ea, MakePaymentType type)
		{
			if (ea.Success)
			{
				await Success("", type);
			}
			else if (!string.IsNullOrEmpty(ea.Message) && MopupService.Instance.PopupStack.Count < 1)
			{
				await MopupService.Instance.PushAsync(new AlertPopup(ea.Message, "Ok"), true);
			}
		}

		private async void OnSundryOrder(object se, EventArgs ea)
		{
			try
			{
				SetLoading(true);
				BoolPlusString orderID = await ViewModel.GetNewSundriesOrderID();
				if (!orderID.Success) 	
				{
					await DisplayMessage(orderID.Message);
				}
				else
				{
					MakePaymentPage payPage = new MakePaymentPage(ViewModel.Base, MakePaymentType.SundriesOrder);
					// Subscribed before the page is pushed so that its result is caught when
					// Completed is raised.
					payPage.Completed += async (s, ea) => 
					{ 
						if (ea.Success)
						{
							await Success("Thank you for your order");	
						}
						else if (!string.IsNullOrEmpty(ea.Message))
						{
							await DisplayMessage(ea.Message);
						}
						
					};
					await Navigation.PushAsync(payPage);
				} 
			}
			catch (Exception ex)
			{
				Services.Constants.DEBUG.WriteLine(new DebugMessage { Location = "OnSundryOrder", Message = ex.Message, Type = DebugMessageType.Exception });
				await DisplayMessage(ex.Message);
			}
			finally
			{
				// Runs after success, failure or an exception, so the loading indicator is cleared
				// on every path.
				SetLoading(false);
			}
		}

		private async void OnSundryOrderConfirm(object sender, EventArgs e)
		{
			SetLoading(true);
			BoolPlusString orderID = await ViewModel.GetNewSundriesOrderID();
			if (!orderID.Success)
			{
				await DisplayMessage(orderID.Message);
			}
			else
			{
				await Success("Thank you for your order");
			}
		}

		private async void OnKlarnaCheckout(object s, EventArgs e)
		{
			// Marks the basket for this payment route before the checkout page is created.
			ViewModel.Base.Basket.Data.IsKlarnaPayment = true;
			StripeExpressCheckoutPage payPage = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentFull);
			// The lambda passes MakePaymentType.Payment to the shared handler, whatever type the
			// page was built with.
			payPage.Completed += (s, ea) => OnPaymentCompleted(s, ea, MakePaymentType.Payment);
			await Navigation.PushAsync(payPage);
		}

		private void OnAddUpgradeToBasket(object se, EventArgs ea)
		{
			var button = ((Button)se);

			// A button with an empty or null AutomationId is ignored.
			if (!string.IsNullOrEmpty(button.AutomationId))
			{
				ViewModel.AddUpgradeToBasket(button.AutomationId);
			}
		}

		private async void OnUpgradeToBasketWithPrice(object se, EventArgs ea)
		{
			Button button = (Button)se;

			if (!string.IsNullOrEmpty(button.AutomationId))
			{
				await ViewModel.AddUpgradeToBasketWithPrice(button.AutomationId);
			}
		}
	}
}
