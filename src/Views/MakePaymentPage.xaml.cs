/*
 * A payment page that builds its form in code from the view model's saved cards and new-card
 * fields. The constructor creates the view model and rebuilds the form through DisplayData
 * whenever the view model raises SavedCardsChanged. Saved-card buttons and the "make payment"
 * button all lead to MakePaymentClicked. That method asks the view model to charge, then shows an
 * alert, opens a 3D authentication web view, or pops the page through Complete. Complete reports
 * the outcome to whoever assigned Completed. SetLoading switches between the loading grid and the
 * form grid around these steps.
 */
using System;
using System.Threading.Tasks;
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Services;

namespace melvoza.Views;

public partial class MakePaymentPage : BasePage
{
	/// <summary>
	/// The view model is both the page's binding context and the source for the form built in
	/// DisplayData; the save-card checkbox binds to its SaveCard through that inherited context.
	/// </summary>
	MakePaymentViewModel ViewModel;

    /// <summary>
    /// Complete invokes this after the page has been popped, passing Success and, on failure, a
    /// message for the caller to show.
    /// </summary>
    public EventHandler<BoolPlusString>? Completed;

    public MakePaymentPage(EXAppViewModel basePageViewModel, MakePaymentType type, string bookingID = "")
        : base(new BasePageData { BasePageViewModel = basePageViewModel, IsChild = true, HideBasket = true, BackToRoot = false })
	{
		InitializeComponent();

        BindingContext = ViewModel = new MakePaymentViewModel(basePageViewModel, type, bookingID);
		HeaderGrid.BindingContext = ViewModel.Base;
        // The form is built only here, so InnerGrid stays empty until the view model first raises
        // SavedCardsChanged.
        ViewModel.SavedCardsChanged += (s, e) => DisplayData();
		SetLoading(false);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
		// Because this override is async void, an exception from the view model's OnAppearing
		// cannot be caught by the framework caller.
		await ViewModel.OnAppearing();
    }

    void DisplayData()
	{
        // Each element is added at the row index equal to the current child count, so elements
        // stack one per row in the order they are added.
        InnerGrid.Children.Clear();
        var cardView = new CreditCardView { BindingContext = ViewModel.Card };
        cardView.SetBinding(CreditCardView.CardNoProperty, "CardNo");
        cardView.SetBinding(CreditCardView.ExpProperty, "Exp");
        cardView.SetBinding(CreditCardView.CvcProperty, "Cvc");

        if (ViewModel.SavedCards.Count > 0)
        {
            for (var i = 0; i < ViewModel.SavedCards.Count; i++)
            {
                var card = ViewModel.SavedCards[i];
                // For the first card, i is 0, so the text reads "Pay with saved card 1" followed
                // by the masked number ending in Last4 and the expiry month and year.
                var cardButton = new AnimButton()
                {
                    BackgroundColor = AppConstants.GetColors().Button,
                    Text = $"Pay with saved card {(i + 1)}{Environment.NewLine}{Environment.NewLine}xxxx - xxxx - xxxx - {card.Last4}{Environment.NewLine}Expires: {card.ExpirationMonth}/{card.ExpirationYear}",
                    TextColor = AppConstants.GetColors().TextOnButton,
                    CornerRadius = 5,
                    Padding = new Thickness(7)
                };

                // card is declared inside the loop, so each button captures its own card and pays
                // with that CardID.
                cardButton.Clicked += async (s, e) => await MakePaymentClicked(card.CardID);

                InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // With two saved cards, the buttons land in rows 0 and 1, the "or pay with a new
                // card" label in row 2 and the card entry in row 3.
                InnerGrid.Add(cardButton, 0, InnerGrid.Children.Count);
            }

            InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            InnerGrid.Add(new Label
            {
                Text = "or pay with a new card:",
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = AppConstants.GetColors().TextOnBackground
            }, 0, InnerGrid.Children.Count);
        }

        InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		InnerGrid.Add(cardView, 0, InnerGrid.Children.Count);

        var saveCardCheckBox = new CheckBox
        {
            Color = AppConstants.GetColors().TextOnBackground
        };
        saveCardCheckBox.SetBinding(CheckBox.IsCheckedProperty, "SaveCard");

        if (ViewModel.SavedCards.Count > 0)
        {
            // Touching the new-card fields clears the save option, but only when saved cards are
            // already listed.
            cardView.Touched += (s, e) =>
            {
                saveCardCheckBox.IsChecked = false;
            };
        }

        var touchlessGrid = new Grid
        {
            Padding = 0,
            Margin = 0,
            HorizontalOptions = LayoutOptions.Center,
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Auto},
                new ColumnDefinition { Width = GridLength.Auto}
            }
        };
        touchlessGrid.Add(saveCardCheckBox, 0, 0);
        touchlessGrid.Add(new Label
        {
            Text = $"Save your card for a{Environment.NewLine}Touchless experience",
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start,
            TextColor = AppConstants.GetColors().TextOnBackground
        }, 1, 0);

        // Taps are handled by a transparent overlay instead of the checkbox itself, so turning
        // saving on always goes through the confirmation popup first.
        var touchlessTapGesture = new TapGestureRecognizer();
        touchlessTapGesture.Tapped += (s, e) =>
        {
            // The handler reads ViewModel.SaveCard, so it depends on the checkbox binding writing
            // its state back to the view model.
            if (ViewModel.SaveCard == false)
            {
                var confirmPopUp = new ConfirmPopUp($"Are you ready for the future?{Environment.NewLine}{Environment.NewLine}Touchless experience is just a few clicks away!{Environment.NewLine}{Environment.NewLine}No queues, no stress. Lets your team member know that you have arrived. Self-pay at the end of your service, or simply leave and your bill will be paid automatically.", "Enable", "Maybe later");
                confirmPopUp.Confirmed += (sender, args) => saveCardCheckBox.IsChecked = true;
                confirmPopUp.Cancelled += (sender, args) => saveCardCheckBox.IsChecked = false;
                // The push is not awaited; the checkbox changes only later, when the popup raises
                // Confirmed or Cancelled.
                MopupService.Instance.PushAsync(confirmPopUp);
            }
            else
            {
                saveCardCheckBox.IsChecked = false;
            }
        };

        var touchlessTap = new BoxView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent
        };
        touchlessTap.GestureRecognizers.Add(touchlessTapGesture);
        // The overlay is added after the checkbox and spans both columns, so it sits on top of
        // both the checkbox and the label and receives their taps.
        touchlessGrid.Add(touchlessTap, 0, 0);
        touchlessGrid.SetColumnSpan(touchlessTap, 2);

        InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        InnerGrid.Add(touchlessGrid, 0, InnerGrid.Children.Count);

        var btn = new AnimButton
        {
            Text = "make payment",
            Padding = new Thickness(7),
            HorizontalOptions = LayoutOptions.Fill,
			TextColor = AppConstants.GetColors().TextOnButton,
			BackgroundColor = AppConstants.GetColors().Button,
			CornerRadius = 5,
			Margin = 0
        };

        btn.Clicked += async (s, e) =>
        {
            // An empty card ID means the details typed into the card view; either popup answer
            // sets the checkbox and then proceeds with the payment.
            if (saveCardCheckBox.IsChecked == false)
            {
                var confirmPopUp = new ConfirmPopUp($"Are you ready for the future?{Environment.NewLine}{Environment.NewLine}Touchless experience is just a few clicks away!{Environment.NewLine}{Environment.NewLine}No queues, no stress. Lets your team member know that you have arrived. Self-pay at the end of your service, or simply leave and your bill will be paid automatically.", "Enable", "Maybe later");
                confirmPopUp.Confirmed += async (sender, args) =>
                {
                    saveCardCheckBox.IsChecked = true;
                    await MakePaymentClicked("");
                };
                confirmPopUp.Cancelled += async (sender, args) =>
                {
                    saveCardCheckBox.IsChecked = false;
                    await MakePaymentClicked("");
                };
                await MopupService.Instance.PushAsync(confirmPopUp);
            }
            else
            {
                await MakePaymentClicked("");
            }
        };
        InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        InnerGrid.Add(btn, 0, InnerGrid.Children.Count);
        // This final auto row is added without any content.
        InnerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        SetLoading(false);
    }

    /// <summary>
    /// cardID is empty for a new card, or a saved card's CardID when paying with that card.
    /// </summary>
    async Task MakePaymentClicked(string cardID)
    {
        SetLoading(true);

        var paymentResult = await ViewModel.MakePayment(cardID);

        // The result is held back for a fixed two seconds while the loading grid stays visible.
        await Task.Delay(2000);

        if (paymentResult.Success == false)
        {
            // On failure, NavigateBack decides between closing the page with the message and
            // showing an alert while staying on the form.
            if (paymentResult.NavigateBack)
            {
                await Complete(new BoolPlusString { Success = false, Message = paymentResult.Message });
            }
            else
            {
                await MopupService.Instance.PushAsync(new AlertPopup(paymentResult.Message, "Ok"));
            }
            SetLoading(false);
        }
        else if (string.IsNullOrEmpty(paymentResult.Message) == false)
        {
            // A success result with a non-empty Message treats it as the URL for 3D
            // authentication, and the loading grid stays visible while the popup is open.
            var popup = new WebViewPopUp(paymentResult.Message, "3D AUTHENTICATION", "payments-example://stripe-redirect");
            popup.Completed += async (s, url) =>
            {
                // The payment counts as authenticated only if the redirect URL reported by the
                // popup contains "redirect_status=succeeded"; any other URL yields a failure
                // message.
                bool authenticated = url.Contains("redirect_status=succeeded");
                await Complete(new BoolPlusString { Success = authenticated, Message = authenticated ? "" : "Your card could not be authenticated, the payment was not taken." });
            };

            await MopupService.Instance.PushAsync(popup);
        }
        else
        {
            // A success result with no message means no authentication step is needed.
            await Complete(new BoolPlusString { Success = true });
        }
    }

    async Task Complete(BoolPlusString result)
	{
        // The page is popped before Completed runs, so the handler executes after this page has
        // left the navigation stack.
        await Navigation.PopAsync();
        Completed?.Invoke(this, result);
    }

    void SetLoading(bool loading)
    {
        // Exactly one of the two grids is visible at a time.
        if (loading)
        {
			LoadingGrid.IsVisible = true;
			InnerGrid.IsVisible = false;
        }
        else
        {
			InnerGrid.IsVisible = true;
			LoadingGrid.IsVisible = false;
        }
    }
}
