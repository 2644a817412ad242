/*
 * Builds two horizontally scrolling tile lists stacked vertically, each under a centred title,
 * with a thin 3-unit bar between them. The constructor lays out this fixed frame and exposes the
 * two inner grids. AddViews fills the grids with tiles sized from the page height, two tiles per
 * column, then grows each tile in from its left edge with a staggered animation. Each tile passes
 * taps on through its item's callback.
 */
using melvoza.Services.Constants;
using melvoza.Services;
using FFImageLoading.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace melvoza.Controls;

public class HorizontalSeparatedDoubleListView : Grid
{

    public Grid TopGrid;
    public Grid BottomGrid;
    public Label TopTitle;
    public Label BottomTitle;
    /// <summary>
    /// Every tile added by AddViews, kept for the entrance animation; nothing here clears it, so
    /// tiles from earlier calls stay in it and are animated again.
    /// </summary>
    List<View> Views;

    public HorizontalSeparatedDoubleListView()
    {
        Views = new List<View>();

        this.Margin = new Thickness(15, 0);
        this.RowSpacing = 15;
        this.ColumnSpacing = 6;

        // Rows hold the top title, top list, 3-unit separator, bottom title and bottom list; the
        // two star rows share the remaining height equally.
        this.RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition(){Height=GridLength.Auto},
            new RowDefinition(){Height=GridLength.Star},
            new RowDefinition(){Height=3},
            new RowDefinition(){Height=GridLength.Auto},
            new RowDefinition(){Height=GridLength.Star },            
        };

        TopTitle = new Label { FontSize = AppConstants.GetLabelFontSizes().Medium, TextColor = AppConstants.GetColors().TextOnBackground, HorizontalTextAlignment = TextAlignment.Center };
        BottomTitle = new Label { FontSize = AppConstants.GetLabelFontSizes().Medium, TextColor = AppConstants.GetColors().TextOnBackground, HorizontalTextAlignment = TextAlignment.Center };

        Add(TopTitle, 0, 0);
        Add(BottomTitle, 0, 3);


        var topListScrollView = new SafeScrollView { Orientation = ScrollOrientation.Horizontal };
        // Two star rows, so tiles fill each column top then bottom; AddViews adds the columns as
        // they are needed.
        TopGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            RowSpacing = 15,
            ColumnSpacing = 15,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition(){ Height = GridLength.Star },
                new RowDefinition(){ Height = GridLength.Star },
            }
        };
        topListScrollView.Content = TopGrid;

        var bottomListScrollView = new SafeScrollView { Orientation = ScrollOrientation.Horizontal };
        BottomGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            RowSpacing = 15,
            ColumnSpacing = 15,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition(){ Height = GridLength.Star },
                new RowDefinition(){ Height = GridLength.Star },
            }
        };
        bottomListScrollView.Content = BottomGrid;

        Add(topListScrollView, 0, 1);
        Add(bottomListScrollView, 0, 4);

        // The separator's alpha argument is 10 for account tay002 and 50 for every other account.
        var d = new BoxView
        {
            HeightRequest = 3,
            HorizontalOptions = LayoutOptions.FillAndExpand,

            BackgroundColor = AppConstants.GetColors().TextOnBackground.AddAlpha(App.AccountCode == "tay002" ? 10 : 50)
        };

        Add(d, 0, 2);

    }



    /// <summary>
    /// Fills both lists only when each has at least one item and PageHeight is positive; otherwise
    /// it only re-runs the animation for tiles already stored. Neither grid is cleared first, so a
    /// second call appends new columns after the old ones.
    /// </summary>
    public async Task AddViews(double PageHeight, string topTitle, List<DoubleListItemViewModel> topItems, string bottomTitle, List<DoubleListItemViewModel> bottomItems)
    {
        if (topItems != null && topItems.Count > 0 && bottomItems != null && bottomItems.Count > 0 && PageHeight> 0)
        {
            TopTitle.Text = topTitle;
            BottomTitle.Text = bottomTitle;

            // Tiles are a sixth of the page high and twice that wide; for example, PageHeight 600
            // gives 100 by 200 tiles in columns 200 wide.
            var h = PageHeight / 6;

            var maxItems = topItems.Count >= bottomItems.Count ? topItems.Count : bottomItems.Count;

            for (int i = 0; i<maxItems; i++)
            {
                //both upper and lower items
                if (i < topItems.Count)
                {
                    var itemView = new HorizontalSeparatedDoubleListItemView(topItems[i], h);

                    // An even index opens a new column and the odd index after it takes that
                    // column's second row, so five items land at (0,0), (0,1), (1,0), (1,1) and
                    // (2,0), giving three columns.
                    if (i % 2 == 0)
                    {
                        TopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = h*2 });
                    }

                    this.TopGrid.Add(itemView, TopGrid.ColumnDefinitions.Count - 1, i % 2);
                    Views.Add(itemView);
                }


                if (i < bottomItems.Count)
                {
                    var itemView = new HorizontalSeparatedDoubleListItemView(bottomItems[i], h);

                    if (i % 2 == 0)
                    {
                        BottomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = h * 2 });
                    }

                    this.BottomGrid.Add(itemView, BottomGrid.ColumnDefinitions.Count - 1, i % 2);
                    Views.Add(itemView);
                }
            }
            
        }

        if (Views != null && Views.Count>0)
        {
            // Each tile grows over 500 ms, but WhenAny waits only for the 200 ms delay, so the
            // next tile starts while the previous one is still growing, which staggers the reveal.
            foreach (var view in Views)
            {
                await Task.WhenAny(new[]
                {
                Task.Run(async () => await view.ScaleXTo(1, 500, Easing.CubicInOut)),
                Task.Run(async () => await Task.Delay(200))
            });
            }
        }
    }

    /// <summary>
    /// One tile: a bordered box with an image above a title strip that pulses when tapped and then
    /// raises its callbacks.
    /// </summary>
    public class HorizontalSeparatedDoubleListItemView : Microsoft.Maui.Controls.Border
    {
        public bool Active = true;
        /// <summary>
        /// Raised on tap with a null sender and the item's title, before the item's own
        /// ItemClicked; taps are ignored while Active is false.
        /// </summary>
        public EventHandler<string> Clicked;

        public HorizontalSeparatedDoubleListItemView(DoubleListItemViewModel item, double height)
        {
            this.HeightRequest = height;
            this.WidthRequest = height * 2;
            this.Padding = 0;
            // Anchored at the left edge and starting at zero horizontal scale, so the tile stays
            // invisible until AddViews scales it to 1 and it grows rightwards.
            this.AnchorX = 0;
            this.ScaleX = 0;
            this.BackgroundColor = AppConstants.GetColors().Background;

            // An empty Image shows the app's Logo resource untinted, exactly LOGO_SQ shows a
            // fitted image with that value as its source, and anything else loads as a CachedImage
            // filling the width at height minus 25. The title is trimmed, so Title must not be
            // null. Its colour is TextOnPrimary only for account tva001 outside the JALMETRA app,
            // and Background otherwise.
            this.Content = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = height,
                WidthRequest = height * 2,
                Orientation = StackOrientation.Vertical,

                Children =
                {
                    string.IsNullOrEmpty(item.Image) || item.Image == "LOGO_SQ" ? (string.IsNullOrEmpty(item.Image) || !item.Image.Contains("LOGO_SQ")) ?
                    new TintedImage{VerticalOptions = LayoutOptions.Center, HeightRequest = height - 45, Source =(string)Application.Current.Resources["Logo"], Aspect = Aspect.AspectFit, Margin = new Thickness(10,10,10,0), Colour = AppConstants.GetColors().TextOnPrimary, ShouldTint = false} :
                    new TintedImage{VerticalOptions = LayoutOptions.Center, HeightRequest = height - 45, Source =item.Image, Aspect = Aspect.AspectFit, Margin = new Thickness(10,10,10,0)}
                    : new CachedImage() { HeightRequest = height - 25, WidthRequest = height * 2, Source = item.Image, Aspect = Aspect.AspectFill },
                    new StackLayout
                    {
                        BackgroundColor = AppConstants.GetColors().TextOnBackground,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Children =
                        {

                            new Label{ Text = item.Title.Trim(), Margin = new Thickness(3), VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center,
                                 TextColor = (App.IsJALMETRAApp) ? AppConstants.GetColors().Background : (App.AccountCode == "tva001") ? AppConstants.GetColors().TextOnPrimary : AppConstants.GetColors().Background},
                        }
                    }
                }
            };


            var tapGestureRecognizer = new TapGestureRecognizer();
            // Both 65 ms scale steps are awaited, so the pulse has finished before either callback
            // runs.
            tapGestureRecognizer.Tapped += async (s, e) => {
                if (Active)
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);
                    Clicked?.Invoke(null, item.Title);
                    item.ItemClicked?.Invoke();
                }
            };
            this.GestureRecognizers.Add(tapGestureRecognizer);

        }
    }
}
