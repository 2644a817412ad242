/*
 * Builds a tappable rounded card: a 150-unit image with a gradient fade and an overlaid title,
 * then stacked rows for details, a price and an alternate price. Five string bindable properties
 * hold the content, and OnPropertyChanged copies each new value into its image or label. The
 * details and alternate-price labels are hidden when their text is empty. Tapping plays a short
 * press animation and then calls Clicked. The card is created flattened, so it stays invisible
 * until something raises its ScaleY.
 */
using melvoza.Services.Constants;
using Microsoft.Maui.Controls.Shapes;
using System.Runtime.CompilerServices;

namespace melvoza.Controls;

public class SingleItemView : Border
{
    private Image BgImage;
    private Label DescLabel;
    private Label DetailsLabel;
    private Label PriceLabel;
    private Label AltPriceLabel;

    /// <summary>
    /// A plain delegate field rather than an event; the tap handler calls it with a null sender and
    /// null args, so handlers must not rely on either.
    /// </summary>
    public EventHandler Clicked;

    public SingleItemView()
    {
        this.Margin = new Thickness(15, 15, 15, 0);

        this.StrokeShape = new RoundRectangle
        {
            CornerRadius = new CornerRadius(3),
        };

        // The gradient below uses this same account-dependent color, so the image fades into the
        // card body.
        this.BackgroundColor = App.AccountCode == "sak003" ? Services.Constants.AppConstants.GetColors().Primary : Services.Constants.AppConstants.GetColors().TextOnBackground;

        // Anchored at the top with zero vertical scale, the card starts flat; raising ScaleY
        // toward 1 unfolds it downward.
        this.AnchorY = 0;
        this.ScaleY = 0;

        // Starts with two rows; a third and a fourth Auto row are added further down as the labels
        // are placed.
        Grid grid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand, 
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition
                {
                    // Matches the HeightRequest of the image, gradient and inner grid, so the
                    // overlay stack fills exactly this row.
                    Height = 150
                },
                new RowDefinition
                {
                    Height = GridLength.Auto
                }                
            }
        };

        //IMAGE-START
        BgImage = new Image
        {
            HeightRequest = 150,
            Source = BgImgSrc,
            Aspect = Aspect.AspectFill,
            HorizontalOptions = LayoutOptions.Fill,
        };

        //GRADIENT
        Border gradient = new Border 
        {                 
            HeightRequest = 150,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Background = new LinearGradientBrush 
            {
                StartPoint = new Microsoft.Maui.Graphics.Point(0.5, 0),
                EndPoint = new Microsoft.Maui.Graphics.Point(0.5,1),      
                GradientStops = 
                { 
                    new GradientStop{ Color = App.AccountCode == "sak003" ? Services.APPServices.AddAlpha(Services.Constants.AppConstants.GetColors().Primary, 10) : Services.APPServices.AddAlpha(Services.Constants.AppConstants.GetColors().TextOnBackground, 10), Offset = 0.5f},
                    new GradientStop{ Color = App.AccountCode == "sak003" ? Services.Constants.AppConstants.GetColors().Primary : Services.Constants.AppConstants.GetColors().TextOnBackground, Offset = 1f},
                }
            }
        };

        // White-on-card text uses the Background color; the font is Large + 2 for one account code
        // only, and End alignment puts the title at the bottom of the image area.
        DescLabel = new Label 
        {
            Margin = new Thickness(10, 0),
            Text= DescText,
            VerticalTextAlignment = TextAlignment.End,
            TextColor = Services.Constants.AppConstants.GetColors().Background,
            FontSize = App.AccountCode == "rhb003" ? Services.Constants.AppConstants.GetLabelFontSizes().Large + 2 : Services.Constants.AppConstants.GetLabelFontSizes().Large,
            LineBreakMode = LineBreakMode.WordWrap
        };        

        // Later children draw over earlier ones, so the gradient covers the image and the title
        // sits on top; the gradient keeps its first color down to the middle, then blends to the
        // solid card color at the bottom edge.
        Grid innergrid = new Grid
        {
            HeightRequest = 150,
            Children = { BgImage , gradient, DescLabel }
        };

        // Adding without a row index places the inner grid in row 0.
        grid.Children.Add(innergrid);
        //IMAGE-END

        //SPECIAL-START
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto});

        // The label starts visible and is hidden only once DetailsText is set to null or empty.
        DetailsLabel = new Label
        {
            Margin = new Thickness(10, 0),
            Text = DetailsText,
            VerticalTextAlignment = TextAlignment.End,
            TextColor = Services.Constants.AppConstants.GetColors().Background,
            FontSize = App.AccountCode == "rhb003" ? Services.Constants.AppConstants.GetLabelFontSizes().Medium : Services.Constants.AppConstants.GetLabelFontSizes().Small,
            LineBreakMode = LineBreakMode.WordWrap,
        };

        grid.Add(DetailsLabel, 0, 1);

        PriceLabel = new Label
        {
            Margin = new Thickness(10, 2, 10, 10),
            Text = PriceText,
            HorizontalTextAlignment = TextAlignment.End,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            TextColor = Services.Constants.AppConstants.GetColors().Background,
            FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Large,
            FontFamily = Services.Constants.AppConstants.GetFonts().Bold,
            LineBreakMode = LineBreakMode.WordWrap,            
        };

        // The row index comes from the child count: the inner grid and details label make it 2,
        // the third row.
        grid.Add(PriceLabel, 0, grid.Children.Count);

        AltPriceLabel = new Label
        {
            Margin = new Thickness(10, 2, 10, 10),
            Text = AltPriceText,
            HorizontalTextAlignment = TextAlignment.End,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            TextColor = Services.Constants.AppConstants.GetColors().Background,
            FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Large,
            FontFamily = Services.Constants.AppConstants.GetFonts().Bold,
            LineBreakMode = LineBreakMode.WordWrap,
        };

        // A fourth row gives the alternate price its own line; Children.Count is now 3, which
        // places it there. Adding any child earlier would shift both computed row indexes.
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto});
        grid.Add(AltPriceLabel, 0, grid.Children.Count);
        //SPECIAL-END

        this.Content = grid;

        TapGestureRecognizer tap = new TapGestureRecognizer();
        // Shrinks to 0.96 over 65 ms and back over another 65 ms, awaiting each, so Clicked runs
        // only after about 130 ms of animation.
        tap.Tapped += async (s, e) =>
        {
            await this.ScaleTo(0.96, 65, Easing.CubicInOut);
            await this.ScaleTo(1, 65, Easing.CubicInOut);
            Clicked?.Invoke(default, default);
        };

        this.GestureRecognizers.Add(tap);
    }

    #region PROPERTIES

    /// <summary>
    /// These are instance fields, and field initializers run before the constructor body, so the
    /// constructor reads the empty defaults. Each name matches its wrapper property, which is what
    /// OnPropertyChanged compares against.
    /// </summary>
    private readonly BindableProperty BgImgSrcProperty = BindableProperty.Create(
        propertyName: "BgImgSrc",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay
    );

    private readonly BindableProperty DescTextProperty = BindableProperty.Create(
        propertyName: "DescText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay
    );   
    
    private readonly BindableProperty DetailsTextProperty = BindableProperty.Create(
        propertyName: "DetailsText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay
    );
    
    private readonly BindableProperty PriceTextProperty = BindableProperty.Create(
        propertyName: "PriceText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay
    );

    private readonly BindableProperty AltPriceTextProperty = BindableProperty.Create(
        propertyName: "AltPriceText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay
    );

    /// <summary>
    /// SetValue on any of the five properties raises this with that property's name. The base call
    /// runs first, then the matching child view is updated.
    /// </summary>
    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == BgImgSrcProperty.PropertyName)
        {
            BgImage.Source = BgImgSrc;
        }

        if (propertyName == DescTextProperty.PropertyName)
        {
            DescLabel.Text = DescText;
        }

        if (propertyName == PriceTextProperty.PropertyName)
        {
            PriceLabel.Text = PriceText;
        }

        if (propertyName == DetailsTextProperty.PropertyName)
        {
            DetailsLabel.Text = DetailsText;
            // An empty value hides the label, so its Auto row collapses; the alternate price below
            // follows the same rule.
            DetailsLabel.IsVisible = !string.IsNullOrEmpty(DetailsText);
        }

        if (propertyName == AltPriceTextProperty.PropertyName)
        {
            AltPriceLabel.Text = AltPriceText;
            AltPriceLabel.IsVisible = !string.IsNullOrEmpty(AltPriceText);
        }
    }

    /// <summary>
    /// Each wrapper only casts the stored value; the work of pushing it into the view happens in
    /// OnPropertyChanged.
    /// </summary>
    public string BgImgSrc
    {
        get
        {
            return (string)GetValue(BgImgSrcProperty);
        }
        set
        {
            SetValue(BgImgSrcProperty, value);
        }
    }

    public string DescText
    {
        get
        {
            return (string)GetValue(DescTextProperty);
        }
        set
        {
            SetValue(DescTextProperty, value);
        }
    }

    public string DetailsText
    {
        get
        {
            return (string)GetValue(DetailsTextProperty);
        }
        set
        {
            SetValue(DetailsTextProperty, value);
        }
    }

    public string PriceText
    {
        get
        {
            return (string)GetValue(PriceTextProperty);
        }
        set
        {
            SetValue(PriceTextProperty, value);
        }
    }

    public string AltPriceText
    {
        get
        {
            return (string)GetValue(AltPriceTextProperty);
        }
        set
        {
            SetValue(AltPriceTextProperty, value);
        }
    }

    #endregion
}
