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
	public GCTCView()
	{
		GetView();
	}

	bool IsExpanderOpen = false;

	private readonly string TitleString = "Terms & conditions";

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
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
        if (Text.StartsWith("http"))
        {
            var AntBtn = new AnimButton
            {
                Text = TitleString,
                Padding = new Thickness(7),
                BackgroundColor = AppConstants.GetColors().Button,
                TextColor = AppConstants.GetColors().TextOnBackground,
                CornerRadius = 5
            };
            AntBtn.Clicked += async(s, e) =>
            {
                var page = new WebViewPopUp(Text, TitleString, "");
                await MopupService.Instance.PushAsync(page);
            };
            Padding = new Thickness(0);
            BackgroundColor = AppConstants.GetColors().Background;
            Content = AntBtn;
            IsVisible = true;
            return;
        }
        Padding = new Thickness(10);
        BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().Primary, 10);
        StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(5) };
        if (Text.Length > 100)
        {
            GetExpander();
            return;
        }
        var v = new StackLayout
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
        Content = v;
    }
    void GetExpander()
    {
        var l = new Label
        {
            Text = TitleString,
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontFamily = AppConstants.GetFonts().Bold,
            FontSize = AppConstants.GetLabelFontSizes().Medium
        };
        var Grd = new Grid
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{Height = GridLength.Auto},
                new RowDefinition{Height = GridLength.Auto},
                new RowDefinition{Height = GridLength.Auto}
            },
            Children =
            {
                l
            }
        };
        var ll = "";
        int i = Text.Length;
        if (!IsExpanderOpen)
        {
            for (var s = 100; s < Text.Length; s++)
            {
                if (Text[s] == ' '){
                    i = s;
                    break;
                }
            }
            ll = Text.Substring(0, i) + "...";
        }
        else
        {
            ll = Text;
        }
        var v = new Label {
            Text = ll,
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontFamily = AppConstants.GetFonts().Regular,
            FontSize = AppConstants.GetLabelFontSizes().Medium
        };
        Grd.Add(v, 0, 1);
        var ss = new Label
        {
            Text = IsExpanderOpen ? "Read less" : "Read more",
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontFamily = AppConstants.GetFonts().Bold,
            FontSize = AppConstants.GetLabelFontSizes().Medium
        };
        var TapGesture = new TapGestureRecognizer();
        TapGesture.Tapped += (s, e) =>
        {
            IsExpanderOpen = !IsExpanderOpen;
            GetExpander();
        };
        var BxV = new BoxView
        {
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            GestureRecognizers =
                        {
                            TapGesture
                        }
        };
        Grd.Add(ss, 0, 2);
        Grd.Add(BxV, 0, 2);
        IsVisible = true;
        Content = Grd;
    }
}
