/*
 * Shows a bottom sheet with three buttons: camera, photo browsing and cancel. Each button records
 * a choice and pops this page through Mopups. When the page disappears, the Completed handler
 * receives that choice: 1 for camera, 2 for browsing, or 0 when nothing set it.
 */
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
using Microsoft.Maui.Controls.Shapes;
using melvoza.Controls;
using melvoza.Services.Constants;

namespace melvoza.Views.PopUps;

public class SelectImageSourcePopUp : PopupPage
{
	/// <summary>
	/// Invoked with a default sender and the stored choice each time the page disappears, so attach
	/// it before the page can close.
	/// </summary>
	public EventHandler<int> Completed;
	/// <summary>
	/// Stays 0 unless a button sets it; Cancel never changes it.
	/// </summary>
	private int Choice;

	public SelectImageSourcePopUp()
	{
		MoveAnimation animation = new MoveAnimation();
		animation.DurationIn = 200;
		animation.DurationOut = 150;
		animation.PositionIn = MoveAnimationOptions.Bottom;
		animation.PositionOut = MoveAnimationOptions.Bottom;
		animation.HasBackgroundAnimation = true;
		animation.EasingIn = Easing.Linear;
		animation.EasingOut = Easing.Linear;

		// Sliding in and out at the bottom matches the border below, which is anchored at the
		// bottom with only its top corners rounded.
		Animation = animation;

		AnimButton btnCamera = new AnimButton
		{
			Text = "Open camera",
			Padding = new Thickness(5),
			BackgroundColor = AppConstants.GetColors().Button,
			TextColor = AppConstants.GetColors().TextOnButton,
			CornerRadius = 5,
		};
		btnCamera.Clicked += (s, e) =>
		{
			Choice = 1;
			Close();
		};

		AnimButton btnBrowser = new AnimButton
		{
			Text = "Browse photos",
			Padding = new Thickness(5),
			BackgroundColor = AppConstants.GetColors().Button,
			TextColor = AppConstants.GetColors().TextOnButton,
			CornerRadius = 5,
		};
		btnBrowser.Clicked += (s, e) =>
		{
			Choice = 2;
			Close();
		};

		AnimButton btnClose = new AnimButton
		{
			Text = "Cancel",
			Padding = new Thickness(5),
			BackgroundColor = AppConstants.GetColors().Button,
			TextColor = AppConstants.GetColors().TextOnButton,
			CornerRadius = 5,
		};
		btnClose.Clicked += (s, e) =>
		{
			Close();
		};

		Grid box = new Grid
		{
			VerticalOptions = LayoutOptions.CenterAndExpand,
			RowDefinitions = new RowDefinitionCollection
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					},
			RowSpacing = 20
		};
		box.Add(btnCamera, 0, 0);
		box.Add(btnBrowser, 0, 1);
		box.Add(btnClose, 0, 2);

		Content = new Border
		{
			BackgroundColor = AppConstants.GetColors().Background,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.End,
			Margin = new Thickness(0, 0, 0, 0),
			Padding = new Thickness(10, 10, 10, 20),
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5, 5, 0, 0) },
			Content = box
		};
	}

	private void Close()
	{
		// The returned task is not awaited, so the result arrives later through OnDisappearing.
		MopupService.Instance.PopAsync();
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();
		// Because the result is reported here rather than in the click handlers, any dismissal
		// that makes the page disappear also notifies subscribers.
		Completed?.Invoke(default, Choice);
	}
}
