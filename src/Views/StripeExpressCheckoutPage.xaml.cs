using Mopups.Pages;
using Mopups.Services;
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;
using melvoza.Services;
using melvoza.Views.PopUps;
using System;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace melvoza.Views;

public partial class StripeExpressCheckoutPage : BasePage
{
    /// <summary>
    /// Limits the view model's appearing work to the first appearance, so coming back from a popup
    /// or pushed page does not repeat it.
    /// </summary>
    bool FirstLaunch = true;

    /// <summary>
    /// SetState compares incoming states with this, so a repeated notification of the same state
    /// changes nothing.
    /// </summary>
    PageStateType State;

    SECheckoutViewModel ViewModel;

    /// <summary>
    /// Raised with the processed payment result just before the page pops, with a null sender.
    /// </summary>
    public EventHandler<BoolPlusString> Completed;

    public StripeExpressCheckoutPage(EXAppViewModel basePageViewModel, MakePaymentType type, string savedUrl = "") : base(new BasePageData() { BasePageViewModel = basePageViewModel, IsChild=true, BackToRoot=false, HideBasket=false } )
    {
        InitializeComponent();
        BindingContext = ViewModel = new SECheckoutViewModel(basePageViewModel, type, savedUrl);
        HeaderGrid.BindingContext = ViewModel.Base;
        // These handlers are attached before any state request, so the view model's source and
        // state updates reach the page.
        ViewModel.WebviewSourceGenerated += (s,e)=>
        {
            ContentWebView.Source = e;
        };
        ViewModel.StateChanged += (s,e)=>
        {
            SetState(null, e);
        };
        ContentWebView.Navigating += async (s, e) =>
        {
            await ContentWebViewNavigating(s, e.Url);
        };
        SetState(null, new ServicesPageStateChangedArgs()  { State= PageStateType.Loading });
    }

    async Task ContentWebViewNavigating(object s, string url)
    {
        if (url.StartsWith("http://payment"))
        {
            var result = await ViewModel.ProcessStripeResponse(url);
            Completed?.Invoke(null, result);
            // Runs after Completed, so subscribers get the result while this page is still on the
            // navigation stack.
            APPServices.DeleteWebViewStateData();
            await Navigation.PopAsync();
        }

    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (FirstLaunch)
        {
            FirstLaunch = false;
            ViewModel.OnAppearing();
        }
    }

    void SetWebViewSource()
    {
    }

    public void SetState(object sender, ServicesPageStateChangedArgs args)
    {
        if (args.State != State)
        {
            State = args.State;
            switch (State)
            {
                case PageStateType.Loading:
                    ContentWebView.IsVisible = false;
                    ServiceIndicator.IsVisible = true;
                    ServiceIndicator.IsRunning = true;
                    ServiceGrid.IsVisible = true;
                    break;
                case PageStateType.Success:
                    ServiceIndicator.IsVisible = false;
                    ServiceIndicator.IsRunning = false;
                    ServiceGrid.IsVisible = false;
                    ContentWebView.IsVisible = true;
                    break;
                case PageStateType.Error:
                    {
                        var popup = new AlertPopup(args.Error, "Ok");
                        // Accepting the alert pops this page, so an error ends the checkout.
                        popup.Accepted += async (s, e) =>
                        {
                            await Navigation.PopAsync();
                        };

                        MopupService.Instance.PushAsync(popup);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnDisappearing()
    {
        if (ContentWebView != null)
        {
            ContentWebView = null;
        }

        base.OnDisappearing();
    }
}
