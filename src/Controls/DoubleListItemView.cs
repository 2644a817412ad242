/*
 * Builds one tile for a two-column list from a DoubleListItemViewModel, choosing size, colours,
 * image and caption by App.AccountCode and App.IsJALMETRAApp. The constructor picks one of two
 * layouts: for a fixed set of account codes it builds the alternate layout, with an image and a
 * caption strip; otherwise it builds the default layout, with an image chosen by the item's Image
 * string and an uppercase caption overlay. Both layouts end with the same tap handler. That
 * handler plays a short press animation and then raises Clicked and the item's own ItemClicked
 * callback.
 */
using melvoza.Services;
using melvoza.Services.Constants;
using FFImageLoading.Maui;
using Microsoft.Maui.Controls.Shapes;

namespace melvoza.Controls;

/// <summary>
/// A Border whose whole content is built once in the constructor; nothing is rebuilt if
/// App.AccountCode changes later.
/// </summary>
public class DoubleListItemView : Border
{
	/// <summary>
	/// When false, taps are ignored completely: there is no animation and neither callback runs.
	/// </summary>
	public bool Active = true;
	/// <summary>
	/// Raised after the press animation, with a null sender and the item's title as the argument.
	/// </summary>
	public EventHandler<string> Clicked;

	public DoubleListItemView(DoubleListItemViewModel item, double size)
	{
		// Only seven account codes use the alternate layout, and never when IsJALMETRAApp is true.
		bool altLayout = (App.AccountCode == "leo001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "tom002" || App.AccountCode == "gol001" || App.AccountCode == "coc001" || App.AccountCode == "nva001") && !App.IsJALMETRAApp;
		if (altLayout)
		{
			// Inner content is sized from the reduced value, while the width adds the 10 back, so
			// the outer width is unchanged; with size 150 the width stays 150 and a full image is
			// 140.
			size -= 10;
		}

		// The height takes the first match. For sak003 outside IsJALMETRAApp it is size*1.41+25.
		// For codes starting with "hob" it is size*0.66+25. Otherwise it is size. With size 100
		// these give 166, 91 and 100.
		HeightRequest = (App.AccountCode == "sak003" && !App.IsJALMETRAApp) ? (size * 1.41) + 25 : App.AccountCode.StartsWith("hob") ? (size * 0.66) + 25 : size;
		WidthRequest = altLayout ? size + 10 : size;
		StrokeShape = new RoundRectangle() { CornerRadius = 1 };
		// Scaling is anchored at the top edge, and with ScaleY 0 the tile starts collapsed and
		// invisible until its ScaleY is raised.
		AnchorY = 0;
		ScaleY = 0;
		Padding = altLayout && App.AccountCode != "coc001" ? new Thickness(5) : 0;
		// The ternary chain is checked in order and the first match wins. For example, tay002 and
		// tri003 reach the Button branch before the altLayout branch, so they get Button rather
		// than TextOnPrimary.
		BackgroundColor = App.AccountCode == "sak003" ? Color.FromArgb("#D1CCBD") : App.AccountCode == "phs002" || App.AccountCode == "lps002" ? AppConstants.GetColors().Button : App.AccountCode == "bla003" || App.AccountCode == "sbk001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "cre001" || App.AccountCode == "dud001" || App.AccountCode == "sjo001" || App.AccountCode == "hmb001" || App.AccountCode == "zen004" || App.AccountCode == "olo001" ? AppConstants.GetColors().Button : App.AccountCode == "tbe002" || App.AccountCode == "spi005" ? AppConstants.GetColors().Background : altLayout ? AppConstants.GetColors().TextOnPrimary : App.AccountCode == "hgl001" || App.AccountCode == "tom002" ? Colors.Transparent : App.AccountCode == "spo002" || App.AccountCode == "cbr002" || App.AccountCode == "ihb001" || App.AccountCode == "ble001" || App.AccountCode == "dem001" || App.AccountCode == "sal008" || App.AccountCode == "fdh001" || App.AccountCode == "iwb001" || App.AccountCode == "dav002" ? AppConstants.GetColors().Primary : App.AccountCode == "gtb002" ? AppConstants.GetColors().TextOnBackground.AddAlpha(10) : AppConstants.GetColors().TextOnBackground;
		// Applied after the chain, so IsJALMETRAApp overrides every account-specific background.
		if (App.IsJALMETRAApp) { BackgroundColor = AppConstants.GetColors().TextOnBackground; }


		if (altLayout)
		{
			Grid grid = new Grid();

			// A square logo is tinted and drawn 20 smaller than the tile, raised by 10 so it
			// clears the caption strip; Image must be non-null here.
			if (item.Image.Contains("LOGO_SQ"))
			{
				TintedImage image = new TintedImage()
				{
					Margin = new Thickness(0, -10, 0, 0),
					HeightRequest = size - 20,
					WidthRequest = size - 20,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					Source = item.Image,
					Aspect = Aspect.Center,
					ShouldTint = true,
					Colour = App.AccountCode == "coc001" || App.AccountCode == "nva001" || App.AccountCode == "tri003" ? AppConstants.GetColors().Primary : AppConstants.GetColors().Button,
				};

				// The square is added before the image, and grid children added later are drawn on
				// top, so it sits behind the logo.
				if (App.AccountCode == "tri003")
				{
					grid.Add(new BoxView
					{
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						BackgroundColor = AppConstants.GetColors().TextOnPrimary,
						HeightRequest = size,
						WidthRequest = size
					}, 0, 0);
				}

				grid.Add(image, 0, 0);
			}
			else
			{
				var image = new CachedImage() { HeightRequest = size, WidthRequest = size, Source = item.Image, Aspect = Aspect.Center };
				grid.Add(image, 0, 0);
			}

			// Only the exact value "GIFTCARD_SQ" skips the translucent strip. Its title is shown
			// as a plain label pushed 30 down instead.
			if (item.Image != "GIFTCARD_SQ")
			{

				// The strip is pinned to the bottom of the same cell as the image and extends one
				// unit past the bottom edge.
				var btn = new StackLayout()
				{
					BackgroundColor = App.AccountCode == "coc001" || App.AccountCode == "nva001" ? AppConstants.GetColors().Background.AddAlpha(70) : AppConstants.GetColors().Button.AddAlpha(70),
					Margin = new Thickness(0, 0, 0, -1),
					VerticalOptions = LayoutOptions.EndAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children =
				{
					new Label()
					{
						// Title must be non-null, since Trim is called on it directly.
						Text = item.Title.Trim(),
						Margin = new Thickness(1),
						VerticalOptions = LayoutOptions.Center,
						VerticalTextAlignment = TextAlignment.Center,
						HorizontalTextAlignment = TextAlignment.Center,
						TextColor = App.AccountCode == "coc001" ? AppConstants.GetColors().TextOnBackground : App.AccountCode == "tri003" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().TextOnPrimary,
					},
				}
				};
				grid.Add(btn, 0, 0);
			}
			else
			{
				var lab = new Label()
				{
					Text = item.Title.Trim(),
					Margin = new Thickness(0, 30, 0, 0),
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					TextColor = App.AccountCode == "tri003" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
				};

				// Codes starting with "hob" get an extra auto-height row, and the label is placed
				// at row 1 instead of over the image in cell 0, 0.
				if (App.AccountCode.StartsWith("hob"))
				{
					grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
					grid.Add(lab, 0, 1);
				}
				else
				{
					grid.Add(lab, 0, 0);
				}
			}
			Content = grid;
		}
		else
		{
			// The grid height takes the first match. A sak003 gift image gives size*1.41. An image
			// starting with a digit, or an empty title, gives the full size. A "hob" code gives
			// size*0.66. Otherwise it is size-25. With size 100 the last case leaves a 75-high
			// grid inside a 100-high tile.
			Grid grid = new Grid() { HeightRequest = (App.AccountCode == "sak003" && item.Image.Contains("GIFT") && !App.IsJALMETRAApp) ? size * 1.41 : (!string.IsNullOrEmpty(item.Image) && "0123456789".Contains(item.Image[0])) || string.IsNullOrEmpty(item.Title) ? size : App.AccountCode.StartsWith("hob") ? (size * 0.66) : (size - 25), WidthRequest = size, Padding = 0 };

			// add the image if possible
			if (!string.IsNullOrEmpty(item.Image) &&
					(item.Image.StartsWith("http") ||
						item.Image == "FAV" ||
						item.Image.Contains("GIFTCARD") ||
						item.Image.StartsWith("GC_") ||
						item.Image.Contains("SERVICE") ||
						item.Image.Contains("MYSALON") ||
						item.Image == "ANYTM" ||
						"0123456789".Contains(item.Image[0]) ||
						App.AccountCode == "kkh001" ||
						App.AccountCode == "hgl001" ||
						App.AccountCode == "gtb002" ||
						App.AccountCode == "bes001" ||
						App.AccountCode == "tay002" ||
						App.AccountCode == "tri003"))
			{
				// Uses the same height rules as the grid. The IsNullOrEmpty check is absent here
				// because the enclosing condition already requires a non-empty Image.
				grid.Add(new CachedImage() { HeightRequest = (App.AccountCode == "sak003" && item.Image.Contains("GIFT") && !App.IsJALMETRAApp) ? size * 1.41 : "0123456789".Contains(item.Image[0]) || string.IsNullOrEmpty(item.Title) ? size : App.AccountCode.StartsWith("hob") ? (size * 0.66) : (size - 25), WidthRequest = size, Source = item.Image, Aspect = Aspect.Center }, 0, 0);
			}
			else if (!string.IsNullOrEmpty(item.Image))
			{
				// These five account codes show the named image untinted, 35 shorter than the tile
				// and inset by 10 on each side.
				if (App.AccountCode == "tbe002" || App.AccountCode == "fdh001" || App.AccountCode == "rhb003" || App.AccountCode == "spi005" || App.AccountCode == "lps002")
				{
					grid.Add(new TintedImage
					{
						VerticalOptions = LayoutOptions.Center,
						HeightRequest = App.AccountCode == "gry001" ? size - 60 : size - 35,
						Source = item.Image,
						Aspect = Aspect.Fill,
						Margin = new Thickness(10, 10, 10, 10),
						ShouldTint = false
					}, 0, 0);
				}
				else
				{
					// Every other account code tints the image. The height is size-60 for gry001
					// and size-35 otherwise. ShouldTint is turned off for four account codes.
					grid.Add(new TintedImage
					{
						VerticalOptions = LayoutOptions.Center,
						HeightRequest = App.AccountCode == "gry001" ? size - 60 : size - 35,
						Source = item.Image,
						Aspect = Aspect.Fill,
						Margin = new Thickness(10, 10, 10, 10),
						Colour = (App.AccountCode == "tva001" || App.AccountCode == "ihb001" || App.AccountCode == "ygh001") && !App.IsJALMETRAApp ? AppConstants.GetColors().TextOnPrimary : App.AccountCode == "his001" || App.AccountCode == "dem001" ? AppConstants.GetColors().Button : AppConstants.GetColors().Background,
						ShouldTint = App.AccountCode != "tmb001" && App.AccountCode != "mlh002" && App.AccountCode != "jac002" && App.AccountCode != "iwb001",
					}, 0, 0);
				}
			}
			else
			{
				// When Image is empty, the "logo" source is shown untinted as a fallback.
				grid.Add(new TintedImage { VerticalOptions = LayoutOptions.Center, HeightRequest = size - 35, Source = "logo", Aspect = Aspect.Fill, Margin = new Thickness(10, 10, 10, 0), Colour = App.AccountCode == "tva001" ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().Background, ShouldTint = false, BackgroundColor = App.AccountCode == "leo001" ? AppConstants.GetColors().Primary : Colors.Transparent }, 0, 0);
			}

			// Overlay text
			var bgColor = (App.AccountCode == "sak003" ? Color.FromArgb("#D1CCBD") : App.AccountCode == "hgl001" ? Colors.Transparent : App.AccountCode == "sbk001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "sjo001" || App.AccountCode == "ihb001" || App.AccountCode == "zen004" || App.AccountCode == "tbe002" || App.AccountCode == "olo001" || App.AccountCode == "lps002" ? AppConstants.GetColors().Button : App.AccountCode == "sal008" || App.AccountCode == "iwb001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnBackground);
			// The overlay is translucent at alpha 70, except for zen004 and codes starting with
			// "hob", which use an opaque background.
			var overlay = new StackLayout()
			{
				BackgroundColor = App.AccountCode == "zen004" || App.AccountCode.StartsWith("hob") ? bgColor : bgColor.AddAlpha(70),
				VerticalOptions = LayoutOptions.EndAndExpand,
				IsVisible = ((!string.IsNullOrEmpty(item.Image) && "0123456789".Contains(item.Image[0])) || item.Image.StartsWith("GC_") || string.IsNullOrEmpty(item.Title)) ? false : true,
				Children =
				{
					new Label()
					{
						// The caption is the trimmed title in upper case.
						Text = item.Title.Trim().ToUpper(),
						Margin = new Thickness(0),
						VerticalOptions = LayoutOptions.Center,
						VerticalTextAlignment = TextAlignment.Center,
						HorizontalTextAlignment = TextAlignment.Center,
						FontSize = App.AccountCode == "gry001" ? AppConstants.GetLabelFontSizes().Large - 2 : App.AccountCode == "rhb003" ? AppConstants.GetLabelFontSizes().Medium + 3 : AppConstants.GetLabelFontSizes().Medium,
						TextColor = App.AccountCode == "sak003" ? Color.FromArgb("#473729") : App.AccountCode == "tva001" || App.AccountCode == "ihb001" ? AppConstants.GetColors().TextOnPrimary : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnBackground : AppConstants.GetColors().Background,
					}
				}
			};

			// For "hob" codes the caption moves out of the image cell into a separate auto-height
			// row at row 1 and aligns to the top of it.
			if (App.AccountCode.StartsWith("hob"))
			{
				overlay.VerticalOptions = LayoutOptions.Start;
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.Add(overlay, 0, 1);
			}
			else
			{
				// Without a row or column, the overlay lands in cell 0, 0 over the image, and
				// EndAndExpand pins it to the bottom.
				grid.Add(overlay);
			}

			Content = grid;
		}

		var tapGest = new TapGestureRecognizer();
		// Scales to 96% over 65 ms and back over 65 ms, so both callbacks fire about 130 ms after
		// the tap; Clicked runs before ItemClicked.
		tapGest.Tapped += async (s, e) =>
		{
			if (Active)
			{
				await this.ScaleTo(0.96, 65, Easing.CubicInOut);
				await this.ScaleTo(1, 65, Easing.CubicInOut);

				Clicked?.Invoke(null, item.Title);
				item.ItemClicked?.Invoke();
			}
		};

		this.GestureRecognizers.Add(tapGest);
	}

}
