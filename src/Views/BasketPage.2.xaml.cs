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

		private async void OnCardItemChanged(object se, BoolPlusString ea)
		{
			if (ea.Success)
			{
				await Success("");
			}
			else if (!string.IsNullOrEmpty(ea.Message) && MopupService.Instance.PopupStack.Count < 1)
			{
				await MopupService.Instance.PushAsync(new AlertPopup(ea.Message, "Ok"), true);
			}
		}

		private void OnRewardsBtnClick(object se, EventArgs ea)
		{
			AppVM.Base.TransitionForward(DataRefType.RewardsDropDownInBasket, ViewModel.OnRewardBtnClick);
		}

		private async void OnRezgoDropDownEnd(object sender, EventArgs e)
		{
			SetBottomStk();
		} 

		private async void OnAppDropDownEnd(object sender, EventArgs e)
		{
			SetBottomStk();
		} 



		private async void OnPromoCodeCancel(object se, EventArgs ea)
		{
			SetBottomStk();
		}

		private async void OnContinueForPayment(object se, EventArgs ea)
		{
			SetBottomStk();
			if (AppVM.Base.Basket.Data.Appointments.State == PayButtonState.None
			&& AppVM.Base.Client.GetNavPageType() == ClientNavPage.BasketPage)
			{
				await ScrollToAppointments();
				SetBottomStk();
			}
			else
			{
				await Navigation.PopToRootAsync(true);
			}
		}

		private async Task ScrollToAppointments()
		{
			await bodyScrollview.ScrollToAsync(appointmentsFrame,ScrollToPosition.Start,true);
		}

		private async void OnSalonCreditClick(object se, EventArgs ea)
		{
			bodyScrollview.ScrollTo(creditCardView, ScrollToPosition.Start, animated: true);
		}


		private async void OnSundryOrder(object se, EventArgs ea)
		{
			try
			{
				SetLoading(true);
				BoolPlusString klarnaID = await ViewModel.GetNewSundriesOrderID();
				if (!klarnaID.Success) 	
				{
					await DisplayMessage(klarnaID.Message);
				}
				else
				{
					MakePaymentPage payPage = new MakePaymentPage(ViewModel.Base, MakePaymentType.SundriesOrder);
					payPage.Completed += async (s, ea) => 
					{ 
						if (ea.Success)
						{
							await Success("Thank you for your order");	
						}
						
					};
					await Navigation.PushAsync(payPage);
				} 
			}
			catch (Exception ex)
			{
				LogException("OnSundryOrder", ex);
		
			}
			finally
			{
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

		private async void OnMakePayment(object se, EventArgs ea)
		{
			try
			{
				SetLoading(true);
				if (ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment)
				{
					ViewModel.Base.Basket.Data.IsKlarnaPayment = false;
					StripeExpressCheckoutPage payPage = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentFull);
					payPage.Completed += async (s, ea) =>
					{
					};
					await Navigation.PushAsync(payPage);
				}
				else
				{
					MakePaymentPage payPage = new MakePaymentPage(ViewModel.Base, MakePaymentType.AppointmentFull);
					payPage.Completed += async (s, ea) =>
					{
					};
					await Navigation.PushAsync(payPage);
					
				}
			}
			catch (Exception ex)
			{
				LogException("OnMakePayment", ex);
		
			}
			finally
			{
				SetLoading(false);
			}
		}

		private async void OnKlarnaCheckout(object s, EventArgs e)
		{
			ViewModel.Base.Basket.Data.IsKlarnaPayment = true;
			StripeExpressCheckoutPage payPage = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentFull);
			payPage.Completed += async (se, ea) =>
			{
			};
			await Navigation.PushAsync(payPage);
		}

		private void OnFullAmount(object se, EventArgs ea)
		{
			AppVM.Base.TransitionForward(DataRefType.BasketBtnFullAmount, () =>
			{
			});
		}

		private void OnAmountBalance(object se, EventArgs ea)
		{
			AppVM.Base.TransitionForward(DataRefType.BasketBtnRemainingAmount, () =>
			{
			});
		}

		private void OnAmountOther(object se, EventArgs ea)
		{
			AppVM.Base.TransitionForward(DataRefType.BasketBtnCustomAmount, () =>
			{
			});
		}

		private void OnAuthorsured(object se, EventArgs ea)
		{
			App.SetInputPanel(IAppVMParent.InputPage.None);
			AppVM.Base.TransitionBackward();
		}

		private async void OnConsentPopUpConfirm(object se, EventArgs ea)
		{
			SetLoading(true);
			if (await AppVM.Base.ValdiateBasket())
			{
				if (await AppVM.Base.ShowingOptionalConsentsPage())
				{
					if (await AppVM.Base.ShowingRequiredConsentsPage())
					{
						if (AppVM.Base.CoreData.PayKlarna.Enabled)
						{
							await AppVM.Base.MakeAppointmentDeposit();
						}
						else
						{
							await AppVM.Base.BookAppointment();
						}
					}
				}
			}
			SetLoading(false);
		}

		private void OnAddUpgradeToBasket(object se, EventArgs ea)
		{
			var button = ((Button)se);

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
				await ViewModel.AppUpgradeToBasketWithPrice(button.AutomationId);
			}
		}
	}
}
