/*
 * Shows a thank-you screen after a payment, booking or deposit, then reacts to the user's thumb
 * choice from ThumbsView. A thumbs-up saves a score of 5 through the shared view model, then shows
 * a popup whose two buttons each reset the app to a fresh main page and open an external review
 * page. A thumbs-down pushes an in-app review page instead.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.ViewModels;
using melvoza.Views.PopUps;

namespace melvoza.Views;

public partial class ReviewPage : BasePage
{
	EXAppViewModel AppViewModel;

    public ReviewPage(EXAppViewModel appViewModel, MakePaymentType type)
		: base(new()
		{
			BasePageViewModel = appViewModel,
			BackToRoot = true,
            HideBasket = true,
            IsChild = true,
        })
    {
		InitializeComponent();

        BindingContext = AppViewModel = appViewModel;
        HeaderGrid.BindingContext = AppViewModel;

        string thanks = string.Empty;

        // The default label falls through to Payment, so any type not listed gets the payment
        // thanks.
        switch (type) {
            default:
            case MakePaymentType.Payment:
                thanks = "Thank you for your payment!".ToUpper() + Environment.NewLine + Environment.NewLine;
                break;
            case MakePaymentType.Booking:
                thanks = "Thank you for your booking!".ToUpper() + Environment.NewLine + Environment.NewLine;
                break;
            case MakePaymentType.AppointmentDeposit:
                thanks = "Thank you for your deposit!".ToUpper() + Environment.NewLine + Environment.NewLine;
                break;
        }

        // The two newlines put a blank line between the thanks and the question, and ToUpper makes
        // the whole title uppercase.
        TitleLbl.Text = $"{thanks}How did we do today?".ToUpper();

        ThumbsView.ThumbSelected += async (s, e) => await ThumbSelected(e);
    }

    private async Task ThumbSelected(bool thumbsUp) {
        // On thumbs-down the title is cleared before the in-app review page is pushed.
        TitleLbl.Text = thumbsUp ? "THANK YOU!" : string.Empty;
        await Task.Delay(200);
        if (thumbsUp == true) {
            ConfirmPopUp popup = new("Thank you for your feedback!" + Environment.NewLine + Environment.NewLine + "Why not share your experience?", "Google Review", "Facebook Review");
            popup.Confirmed += async (s, args) =>
            {
                // Replacing MainPage drops the current navigation stack before the link opens, so
                // the user comes back to a new root page.
                Application.Current.MainPage = new NavigationPage(new MainPage2(AppViewModel, false));
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://g.page/r/ExampleReviewId/review");
            };
            popup.Cancelled += async (s, args) =>
            {
                Application.Current.MainPage = new NavigationPage(new MainPage2(AppViewModel, false));
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("https://www.facebook.com/ExampleBusiness/reviews/?ref=page_internal");
            };
            // The score is saved before the popup is pushed, so it is kept even if neither popup
            // button is tapped.
            await AppViewModel.LeaveFeedback(5, string.Empty);
            await Mopups.Services.MopupService.Instance.PushAsync(popup);
        } else {
            await Navigation.PushAsync(new InternalReviewPage(AppViewModel));
        }
    }
}
