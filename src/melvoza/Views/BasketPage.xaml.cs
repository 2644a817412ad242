using melvoza.Views.PopUps;
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace melvoza.Views;

public partial class BasketPage : BasePage
{
	public BasketPage()
	{
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        TitleLbl = new PageTitle();

        MainGrid = new Grid();
        Grid.SetRow(MainGrid, 0);

        BottomStk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Spacing = 10,
            Orientation = StackOrientation.Vertical,
            Margin = new Thickness(0, 20, 0, 30)
        };
        Grid.SetRow(BottomStk, 1);

        ViewGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            }
        };
        ViewGrid.Children.Add(MainGrid);
        ViewGrid.Children.Add(BottomStk);

        MainScroll = new SafeScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            Margin = new Thickness(15, 0),
            Content = ViewGrid
        };
        Grid.SetRow(MainScroll, 1);

        Grid pageGrid = new()
        {
            Margin = new Thickness(0),
            RowSpacing = 20,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        pageGrid.Children.Add(TitleLbl);
        pageGrid.Children.Add(MainScroll);

        BasePageContent.Add(pageGrid);
    }

    void RemoveButton_Clicked(object sender, EventArgs e)
    {
        string StaffID = ((AnimButton)sender).Id;
        StaffAppt s = ViewModel.Base.Basket.Data.Appointments.StaffAppts
            .FirstOrDefault(x => x.StaffID == StaffID) ??
            ViewModel.Base.Basket.Data.Appointments.StaffAppts
            .FirstOrDefault(x => x.StaffID == "0");
        ViewModel.Base.Basket.Remove(s);
        DisplayContent();
    }

    void RemoveAllButton_Clicked(object sender, EventArgs e)
    {
        ViewModel.Base.Basket.RemoveAll();
        BackToRoot = false;
        LoadBasketItems();
    }

    void RemoveServiceButton_Clicked(object sender, TappedEventArgs e, Basket_AppoointmentItem item, APIService service)
    {
        if (!string.IsNullOrEmpty(service.MandataroryServiceFor))
        {
            APIService s = ViewModel.Base.GetServiceForID(service.MandataroryServiceFor);
            ConfirmPopUp confirmPopUp = new("Are you sure you want to remove " +
                Environment.NewLine + service.Service +
                " and " + Environment.NewLine + s.Service + " from your basket?", "Remove", "Cancel");
            confirmPopUp.Confirmed += async (se, ea) =>
            {
                if (ViewModel.Base.Basket.GetCount() > 2)
                {
                    Basket_AppoointmentItem mandatoryItem = new();
                    foreach (var c in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                    {
                        if (c.ServiceID == service.MandataroryServiceFor)
                        {
                            mandatoryItem = c;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(mandatoryItem.ServiceID))
                    {
                        ViewModel.Base.Basket.Remove(mandatoryItem);
                    }
                    ViewModel.Base.Basket.Remove(item);
                    DisplayContent();
                }
                else
                {
                    ViewModel.Base.Basket.RemoveAll();
                    if (BackToRoot) await Navigation.PopToRootAsync();
                    else await Navigation.PopAsync();
                }
            };
            MopupService.Instance.PushAsync(confirmPopUp);
        }
        else
        {
            ConfirmPopUp confirmPopUp = new("Are you sure you want to remove " +
                Environment.NewLine + service.Service + " from your basket?", "Remove", "Cancel");
            confirmPopUp.Confirmed += async (se, ea) =>
            {
                if (ViewModel.Base.Basket.GetCount() > 1)
                {
                    ViewModel.Base.Basket.Remove(item);
                    DisplayContent();
                }
                else
                {
                    ViewModel.Base.Basket.RemoveAll();
                    if (BackToRoot) await Navigation.PopToRootAsync();
                    else await Navigation.PopAsync();
                }
            };
            MopupService.Instance.PushAsync(confirmPopUp);
        }
    }

    async void RemoveSundryButton_Clicked(object sender, TappedEventArgs e)
    {
        string Id = e.Parameter.ToString();
        Basket_SundriesItem sundriesBasketItem = ViewModel.Base.Basket.Data.Sundries.SundriesItems.FirstOrDefault(x=>x.SundriesID == Id);
        ViewModel.Base.Basket.Remove(sundriesBasketItem.SundriesID);
        if (ViewModel.Base.Basket.Data.Sundries.SundriesTotal.Count < 1)
        {
            if (BackToRoot)
                await Navigation.PopToRootAsync();
            else await Navigation.PopAsync();
        }
        else DisplayContent();
    }

    async void OnSundryCounterQuantityTapped(object sender, int e, Basket_SundriesItem sundriesBasketItem)
    {
        Counter sundryCounter = (Counter)sender;
        if (e == 0)
        {
            sundryCounter.Quantity = 1;
            ConfirmPopUp confirmPopUp = new("Are you sure you want to remove " +
                    Environment.NewLine + sundriesBasketItem.Title +" from your basket?", "Remove", "Cancel");
            confirmPopUp.Confirmed += async (se, ea) =>
            {
                ViewModel.Base.Basket.Remove(sundriesBasketItem.SundriesID);
                if (ViewModel.Base.Basket.Data.Sundries.SundriesTotal.Count < 1)
                {
                    if (BackToRoot)
                        await Navigation.PopToRootAsync();
                    else await Navigation.PopAsync();
                }
                else DisplayContent();
            };
            await MopupService.Instance.PushAsync(confirmPopUp);  
        }
        else
        {
            sundriesBasketItem.Quantity = e;
            DisplayContent();
        }
    }

    async void LaserPaymentScheduleButton_Clicked(object sender, EventArgs e)
    {
        await ShowTransitionIndicator();
        ViewModel.Payment = new();
        PaymentViewModel vm = ViewModel.Payment;
        if (vm.PaymentScheduleItem.Applicable)
        {
            await Navigation.PushAsync(new PaymentSchedulePage(vm, true, false));
        }
        await HideTransitionIndicator();
    }

    async void ConsulationTermsButton_Clicked(object sender, EventArgs e)
    {
        await GetConsultationTerms();
    }

    async void ARG_Clicked(object sender, EventArgs e)
    {
        await LoadARGTreatments();
    }

    async void ConsultationBookingButton_Clicked(object sender, EventArgs e)
    {
        if (ViewModel.Base.Basket.GetCount() > 0)
        {
            await ShowIndicator();
            try
            {
                int timeout = 1000 * (ViewModel.Base.Basket.Data.Consultations.Count * 2 + 40);
                using var source = new CancellationTokenSource(timeout);
                await APIServices.AppBookingsApiService.ClearBookedConsultation(source.Token);
                Consultation consultation = new()
                {
                    ConUDT = DateTime.Now,
                    ConAdded = true
                };
                await APIServices.AppBookingsApiService.UpdateBookedConsultation(consultation, source.Token);
                await Navigation.PushAsync(new ConsultationBookingPage(true));
            }
            catch (Exception ex)
            {
                     await HideIndicator();
                    await Shell.Current.GoToAsync("///HomePage");
                     await RouteUnhandledException("Critical error on constructing ConsultationBookingPage", ex);
                     _ = ShowAlert("Unable to load the consultation booking page! Please contact us for assistance.");
               
            }
        }
        else
        {
            await Shell.Current.GoToAsync("///HomePage");
        }
    }

    async void PaymentButton_Clicked(object sender, EventArgs e)
    {
        await SelectPayment();
    }

    async void TakeMePayButton_Clicked(object sender, EventArgs e)
    {
        await SelectPayment();
    }

    void CheckoutButton_Clicked(object sender, EventArgs e)
    {
        Select_Payment();
    }

    private void SelectPaymentFrame_Clicked(object sender, TappedEventArgs e)
    {
        Select_Payment();
    }

    private void Select_Payment()
    {
        bool select = (CheckOutButton.IsEnabled && CheckOutButton.IsVisible &&
            CheckOutButton.Opacity > 0);
        if (select)
        {
            CheckOutButton.IsVisible = false;
            SelectPaymentFrame.IsVisible = false;
            ConfirmationStk.IsVisible = true;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                ConfirmationStk.WidthRequest = ((ContentPage)ConfirmationBorder.Parent).Width - 30;
                ConfirmationBorder.WidthRequest = ConfirmationStk.WidthRequest;
            }
            Update();
        }
        else
        {
            Profiles Profile = ViewModel.Base.Profile.Data.APIPatient.Profile;
            if (!UserIsSignedIn)
            {
                List<int> newbiespermitted = ViewModel.Base.Clinic.GetNewbiePermittedList();
                if (!newbiespermitted.Contains(Profile.ProClinicID))
                {
                    _ = ShowPermissionDeniedAlert("You must be signed in to your account to complete bookings at this clinic. Please sign in or " +
                   "contact us for assistance.");
                    return;
                }
            }
            if (Profile.ProCalName == "Unknown")
            {
                _ = ShowPermissionDeniedAlert("We need your name to complete your bookings. Somehow you have been signed in without a valid name, " +
                    "please contact us for assistance.");
                return;
            }
            SelectPayment();
        }
    }

    private void OutsideFrame_Clicked(object sender, TappedEventArgs e)
    {
        CheckOutButton.IsVisible = true;
        SelectPaymentFrame.IsVisible = true;
        ConfirmationStk.IsVisible = false;
        if (Device.Idiom == TargetIdiom.Phone)
        {
            SelectPaymentFrame.WidthRequest = ((ContentPage)SelectPaymentFrame.Parent).Width - 30;
            ConfirmationBorder.WidthRequest = SelectPaymentFrame.WidthRequest;
        }
    }

    void DealSelectionButton_Clicked(object sender, EventArgs e)
    {
        DealSelected();
    }

    async void OnCapturePaymentClicked(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(PJTokenEntry.Text) &&
            !string.IsNullOrWhiteSpace(PJTokenEntry.Text))
        {
            if (UserIsSignedIn)
                AddAuthenticatedPatient(null);
            else
                await GetAgreements();
        }
        else
        {
            _ = ShowAlert("You haven't capture your payment in this way yet! Please " +
                "capture details or contact us if you are having trouble.");
        }
    }

    private void OnPayPayByName_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync(PJBeneficiary.Text);
        _ = ShowAlert("The beneficiary name details for " +
        "Pay By Name has been copied to your phone clipboard. You can use this to make the payment.", "Copied Successfully");
    }

    private void OnPayPayByReference_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync(PJReference.Text);
        _ = ShowAlert("The reference details for " +
        "Pay By Name has been copied to your phone clipboard. You can use this to make the payment.", "Copied Successfully");
    }

}
