/*
 * Shows a feedback page whose body binds to a new InternalReviewViewModel while the header keeps
 * the shared app view model; once feedback is sent it shows the message as a toast, then resets
 * the app to a fresh main page.
 */
using melvoza.ViewModels;
using Microsoft.Maui.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.Views.PopUps;

namespace melvoza.Views;

public partial class InternalReviewPage : BasePage
{
    public InternalReviewPage(EXAppViewModel appViewModel)
		: base(new BasePageData
		{
			BackToRoot = false,
			IsChild = true,
			BasePageViewModel = appViewModel,
			HideBasket = true,
		})
	{
		InitializeComponent();

		Editor.BackgroundColor = AppConstants.GetColors().TextOnBackground.AddAlpha(10);
		var viewModel = new InternalReviewViewModel(appViewModel);
		BindingContext = viewModel;
		HeaderGrid.BindingContext = appViewModel;
		viewModel.FeedbackSent += async (sender, e) =>
		{
			await ToastPopUpService.Toast(e.Message, 5000);
			// Replacing MainPage drops the whole navigation stack, so Back cannot return to this
			// form.
			Application.Current.MainPage = new NavigationPage(new MainPage2(appViewModel, false));
		};
	}
}
