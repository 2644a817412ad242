/*
 * Shows a bordered terms-and-conditions block driven by the bindable Text property, and every
 * change to Text rebuilds Content through GetView. Empty text hides the view. Text starting with
 * "http" becomes a button that opens it in a web view popup. Text of up to 100 characters is shown
 * in full under a title, while longer text goes to GetExpander, which shows a truncated or full
 * version with a tap row that flips IsExpanderOpen and rebuilds the expander.
 */
using melvoza.Controls;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Microsoft.Maui.Hosting;
using Mopups.Pages;
using Mopups.Services;
using System.Runtime.CompilerServices;

namespace melvoza.Views;

public class GCTCView : Border
{
	/// <summary>
	/// At construction Text still holds its empty default, so the view starts hidden until Text is
	/// set.
	/// </summary>
	public GCTCView()
	{
		GetView();
	}

	/// <summary>
	/// This state is not reset when Text changes, so a new long text opens in whatever expanded or
	/// collapsed state the previous one was left in.
	/// </summary>
	bool IsExpanderOpen = false;

	private readonly string TitleString = "Terms & conditions";

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // Other property changes, including the Padding, Content and IsVisible values that GetView
        // sets, are ignored here, so a rebuild cannot trigger another rebuild.
        if (propertyName == TextProperty.PropertyName)
            GetView();
    }
	public static readonly BindableProperty TextProperty = BindableProperty.Create(
		propertyName: nameof(Text),
		returnType: typeof(string),
		declaringType: typeof(GCTCView),
		defaultValue: ""
		);

	public string Text
	{
		get => (string)GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

    void GetView()
    {
        if (string.IsNullOrEmpty(Text))
        {
            IsVisible = false;
            return;
        }
        // Any text beginning with "http", including "https", is treated as a link rather than as
        // terms text. The click handler reads Text at click time.
        if (Text.StartsWith("http"))
        {
            var linkButton = new AnimButton
            {
                Text = TitleString,
                Padding = new Thickness(7),
                BackgroundColor = AppConstants.GetColors().Button,
                TextColor = AppConstants.GetColors().TextOnBackground,
                CornerRadius = 5
            };
            linkButton.Clicked += async(s, e) =>
            {
                var page = new WebViewPopUp(Text, TitleString, "");
                await MopupService.Instance.PushAsync(page);
            };
            // This branch sets only padding and background; StrokeShape is left as it was, so a
            // shape set by an earlier text-mode build remains.
            Padding = new Thickness(0);
            BackgroundColor = AppConstants.GetColors().Background;
            Content = linkButton;
            IsVisible = true;
            return;
        }
        Padding = new Thickness(10);
        BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().Primary, 10);
        StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(5) };
        // The check is strictly greater than 100, so text of exactly 100 characters is still shown
        // in full.
        if (Text.Length > 100)
        {
            GetExpander();
            return;
        }
        var stack = new StackLayout
        {
            Spacing = 6,
            Orientation = StackOrientation.Vertical,
            Padding = 0,
            Children =
            {
                new Label
                {
                    Text = TitleString,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Bold,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                },
                new Label{
                    Text = Text,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                }
            }
        };
        IsVisible = true;
        Content = stack;
    }
    void GetExpander()
    {
        var titleLabel = new Label
        {
            Text = TitleString,
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontFamily = AppConstants.GetFonts().Bold,
            FontSize = AppConstants.GetLabelFontSizes().Medium
        };
        // Three auto-height rows: the title sits in row 0 by default, the text goes in row 1 and
        // the toggle in row 2.
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{Height = GridLength.Auto},
                new RowDefinition{Height = GridLength.Auto},
                new RowDefinition{Height = GridLength.Auto}
            },
            Children =
            {
                titleLabel
            }
        };
        var shownText = "";
        // cutIndex defaults to the full length. The search starts at index 100 and stops at the
        // first space, so collapsed text keeps at least 100 characters and never ends mid-word.
        // For example, if the first space at or after index 100 is at 104, characters 0 to 103 are
        // shown followed by "...". If there is no such space, the whole text is shown plus "...".
        int cutIndex = Text.Length;
        if (!IsExpanderOpen)
        {
            for (var index = 100; index < Text.Length; index++)
            {
                if (Text[index] == ' '){
                    cutIndex = index;
                    break;
                }
            }
            shownText = Text.Substring(0, cutIndex) + "...";
        }
        else
        {
            shownText = Text;
        }
        var textLabel = new Label {
            Text = shownText,
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontFamily = AppConstants.GetFonts().Regular,
            FontSize = AppConstants.GetLabelFontSizes().Medium
        };
        grid.Add(textLabel, 0, 1);
        var toggleLabel = new Label
        {
            Text = IsExpanderOpen ? "Read less" : "Read more",
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontFamily = AppConstants.GetFonts().Bold,
            FontSize = AppConstants.GetLabelFontSizes().Medium
        };
        var tapGesture = new TapGestureRecognizer();
        // The tap flips the state and rebuilds the whole grid, replacing Content; each rebuild
        // creates a fresh recognizer, so handlers never accumulate on one instance.
        tapGesture.Tapped += (s, e) =>
        {
            IsExpanderOpen = !IsExpanderOpen;
            GetExpander();
        };
        // A transparent BoxView placed over the toggle label so that a tap anywhere across the
        // full row width toggles the expander.
        var tapArea = new BoxView
        {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            GestureRecognizers =
                        {
                            tapGesture
                        }
        };
        // The tap area is added after the label in the same cell, so it sits on top and receives
        // the taps.
        grid.Add(toggleLabel, 0, 2);
        grid.Add(tapArea, 0, 2);
        IsVisible = true;
        Content = grid;
    }
}
