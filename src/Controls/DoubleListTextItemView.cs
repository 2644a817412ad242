/*
 * Shows a list entry as plain centred text with an optional thin divider underneath. A tap plays a
 * short press animation and then raises Clicked and the item's ItemClicked callback.
 */
using melvoza.Services;
using melvoza.Services.Constants;

namespace melvoza.Controls;

public class DoubleListTextItemView : Border
{
	public EventHandler<string> Clicked;

	public DoubleListTextItemView(DoubleListItemViewModel item, bool isUnderlined, double size)
	{
		VerticalOptions = LayoutOptions.StartAndExpand;
		WidthRequest = size;
		AnchorY = 0;
		// The entry starts collapsed vertically from its top edge and stays invisible until its
		// ScaleY is raised.
		ScaleY = 0;
		Padding = 0;
		BackgroundColor = Colors.Transparent;

		StackLayout stack = new StackLayout()
		{
			Spacing = 0,
			Padding = 0,
			Orientation = StackOrientation.Vertical
		};

		stack.Children.Add(new Label()
		{
			Text = item.Title.Trim(),
			Margin = new Thickness(0, 15),
			VerticalTextAlignment = TextAlignment.Center,
			HorizontalTextAlignment = TextAlignment.Center,
			TextColor = AppConstants.GetColors().TextOnBackground,
		});
		// A one-unit line at 50 alpha, shown only when isUnderlined is true.
		stack.Children.Add(new BoxView()
		{
			BackgroundColor = AppConstants.GetColors().TextOnBackground.AddAlpha(50),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			HeightRequest = 1,
			IsVisible = isUnderlined
		});
		Content = stack;

		var tapGest = new TapGestureRecognizer();
		// Unlike DoubleListItemView, this handler has no Active flag, so every tap animates and
		// fires both callbacks.
		tapGest.Tapped += async (s, e) =>
		{
			await this.ScaleTo(0.96, 65, Easing.CubicInOut);
			await this.ScaleTo(1, 65, Easing.CubicInOut);

			Clicked?.Invoke(null, item.Title);
			item.ItemClicked?.Invoke();
		};

		this.GestureRecognizers.Add(tapGest);
	}
}
