/*
 * Builds scrollable grids of tappable tiles from DoubleListItemViewModel lists, in one column, in
 * two columns, or in two columns below a stack of extra views. Each AddViews call creates one tile
 * per model and places it in the grid. It appends the tile to a Views list that persists across
 * calls, then animates every tile in that list to full height, starting them about 200 ms apart.
 * SingleListItemView starts collapsed (ScaleY 0) and so stays invisible until that animation runs.
 * Tile type, sizes and colours vary with App.AccountCode and App.IsJALMETRAApp.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using melvoza.Services;
using melvoza.Services.Constants;

namespace melvoza.Controls
{
    /// <summary>
    /// Single-column list; Views holds every tile added by any AddViews call, in order.
    /// </summary>
    public class SingleListView : SafeScrollView
    {
        private Microsoft.Maui.Controls.Grid GridView;

        List<View> Views;

        public SingleListView()
        {
            Views = new List<View>();

            GridView = new Microsoft.Maui.Controls.Grid
            {
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.StartAndExpand,
                Margin = 15
            };
            this.Content = GridView;
        }

        public async Task AddViews(double PageWidth, List<DoubleListItemViewModel> models)
        {
            // The grid has a 15-unit margin on each side, so a 390-wide page gives 360-wide tiles
            // that are 216 tall (0.6 × 360).
            double ViewSize = PageWidth - 30;

            // A null or empty list, or a non-positive width, adds nothing and runs no animation.
            if (models != null && models.Count > 0 && PageWidth > 0)
            {
                foreach (var item in models)
                {
                    var dltv = new SingleListItemView(item, ViewSize);

                    // Each tile gets its own auto-height row; Children.Count before the add equals
                    // the new row's index because every row holds exactly one child.
                    GridView.RowDefinitions.Add(new Microsoft.Maui.Controls.RowDefinition { Height = GridLength.Auto });
                    GridView.Add(dltv, 0, GridView.Children.Count);
                    Views.Add(dltv);
                }

                // This iterates all of Views, not just this call's tiles, so tiles from earlier
                // calls are scaled again.
                foreach (var view in Views)
                {
                    // WhenAny resumes after whichever finishes first, the 500 ms scale or the 200
                    // ms delay. The next tile therefore starts about 200 ms later while earlier
                    // ones keep growing, so three tiles start at roughly 0, 200 and 400 ms.
                    await Task.WhenAny(new Task[] { Task.Run(async () => await view.ScaleYTo(1, 500, Easing.CubicInOut)), Task.Run(async () => await Task.Delay(200)) });
                }
            }
        }
    }

    public class SingleListItemView : Microsoft.Maui.Controls.Border
    {
        /// <summary>
        /// Taps are ignored while this is false.
        /// </summary>
        public bool Active = true;
        public EventHandler<string> Clicked;
        public SingleListItemView(DoubleListItemViewModel item, double size)
        {
            this.HeightRequest = size * 0.6;
            this.WidthRequest = size;
            this.StrokeShape = new RoundRectangle
            {
                CornerRadius = new Microsoft.Maui.CornerRadius(1)
            };
            // Anchoring at the top edge and starting at zero height makes the list's ScaleYTo(1)
            // grow the tile downward into view.
            AnchorY = 0;
            ScaleY = 0;
            Padding = 0;
            this.BackgroundColor = AppConstants.GetColors().TextOnBackground;

            Microsoft.Maui.Controls.Grid grid = new Microsoft.Maui.Controls.Grid
            {
                HeightRequest = size * 0.6,
                WidthRequest = size,
                Padding = 0
            };

            // Uses a cached, aspect-filled picture when the image is a URL, "FAV", contains
            // GIFTCARD, SERVICE or MYSALON, or starts with a digit, or when the account is one of
            // the four listed codes. The picture is never used in the JALMETRA app; other images
            // are drawn fitted and tinted instead.
            if (!string.IsNullOrEmpty(item.Image) && (item.Image.StartsWith("http") || item.Image == "FAV" || item.Image.Contains("GIFTCARD") || item.Image.Contains("SERVICE") || item.Image.Contains("MYSALON") || "0123456789".Contains(item.Image[0]) || App.AccountCode == "kkh001" || App.AccountCode == "hgl001" || App.AccountCode == "tay002" || App.AccountCode == "tri003") && !App.IsJALMETRAApp)
            {
                // The height is 1.41 × size for sak003 gift images, the full size for
                // digit-leading images or untitled items, and otherwise size − 25, leaving room
                // for the title strip; at size 360 these are 507.6, 360 and 335.
                grid.Add(new FFImageLoading.Maui.CachedImage
                {
                    HeightRequest = App.AccountCode == "sak003" && item.Image.Contains("GIFT") ? size * 1.41 : "0123456789".Contains(item.Image[0]) || string.IsNullOrEmpty(item.Title) ? size : size - 25,
                    WidthRequest = size,
                    Source = item.Image,
                    Aspect = Microsoft.Maui.Aspect.AspectFill
                });
            }
            else
            {
                if (!string.IsNullOrEmpty(item.Image))
                {
                    grid.Add(new TintedImage
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = size - 35,
                        Source = item.Image,
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(10, 10, 10, 10),
                        Colour = AppConstants.GetColors().Background
                    });
                }
                else
                {
                    // With no image, the app's "Logo" resource is shown untinted, on a
                    // primary-colour background only for leo001.
                    grid.Add(new TintedImage
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = size - 35,
                        Source = Application.Current.Resources["Logo"] as string,
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(10, 10, 10, 0),
                        Colour = AppConstants.GetColors().Background,
                        ShouldTint = false,
                        BackgroundColor = App.AccountCode == "leo001" ? AppConstants.GetColors().Primary : Colors.Transparent,
                    });
                }
            }

            // The title strip colour is a fixed beige for sak003, transparent for hgl001, the
            // button colour for sbk001, tay002 and sjo001, and TextOnBackground otherwise;
            // JALMETRA always overrides this to TextOnBackground.
            var overlayColor = App.AccountCode == "sak003" ? Color.FromArgb("#D1CCBD") : App.AccountCode == "hgl001" ? Colors.Transparent : App.AccountCode == "sbk001" || App.AccountCode == "tay002" || App.AccountCode == "sjo001" ? AppConstants.GetColors().Button : AppConstants.GetColors().TextOnBackground;

            if (App.IsJALMETRAApp)
            {
                overlayColor = AppConstants.GetColors().TextOnBackground;
            }

            // The strip is hidden exactly when the image starts with a digit or the title is
            // empty, matching the full-height image case above.
            grid.Add(new StackLayout
            {
                BackgroundColor = overlayColor.AddAlpha(70),
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsVisible = (!string.IsNullOrEmpty(item.Image) && "0123456789".Contains(item.Image[0])) || string.IsNullOrEmpty(item.Title) ? false : true,
                Children =
                {
                    new Microsoft.Maui.Controls.Label
                    {
                        // A null title stays null rather than throwing.
                        Text = item.Title?.Trim().ToUpper(),
                        Margin = 3,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        TextColor = App.IsJALMETRAApp ? AppConstants.GetColors().TextOnBackground : App.AccountCode == "sak003" ? Color.FromArgb("#473729") : App.AccountCode == "hgl001" ? AppConstants.GetColors().TextOnBackground : AppConstants.GetColors().Background
                    }
                }
            });

            this.Content = grid;
            Microsoft.Maui.Controls.TapGestureRecognizer tgr = new Microsoft.Maui.Controls.TapGestureRecognizer();
            // The press animation shrinks the tile to 0.96 and back over about 130 ms, and only
            // then raises Clicked (null sender, the item's title) followed by the model's
            // ItemClicked.
            tgr.Tapped += async (s, e) =>
            {
                if (Active)
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);

                    Clicked?.Invoke(null, item.Title);
                    item.ItemClicked?.Invoke();
                }
            };

            GestureRecognizers.Add(tgr);
        }
    }

    /// <summary>
    /// Two-column list; Views persists across AddViews calls and decides where the next tile goes.
    /// </summary>
    public class DoubleListView : SafeScrollView
    {
        private Microsoft.Maui.Controls.Grid GridView;

        List<View> Views;

        public DoubleListView()
        {
            Views = new List<View>();

            GridView = new Microsoft.Maui.Controls.Grid
            {
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.StartAndExpand,
                Margin = 15,
                RowSpacing = 10,
                ColumnSpacing = 15,
                ColumnDefinitions = new Microsoft.Maui.Controls.ColumnDefinitionCollection()
            {
                new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Star},
                new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Star }
            }
            };
            this.Content = GridView;
        }

        public async Task AddViews(double PageWidth, List<DoubleListItemViewModel> models, bool animated = true)
        {
            // 45 is the two 15-unit margins plus the 15-unit column gap, split over two columns; a
            // 390-wide page gives 172.5.
            double ViewSize = (PageWidth - 45) / 2;

            if (models != null && models.Count > 0 && PageWidth > 0)
            {
                foreach (var item in models)
                {
                    // sck001, gam002 and sar001 (outside JALMETRA) get text tiles; the flag passed
                    // is true for every model except the list's last one.
                    View dltv = (App.AccountCode == "sck001" || App.AccountCode == "gam002" || App.AccountCode == "sar001") && !App.IsJALMETRAApp ? new DoubleListTextItemView(item, item != models.Last(), ViewSize) : new DoubleListItemView(item, ViewSize);

                    // The parity of Views.Count chooses the cell: an even count opens a new row in
                    // column 0, an odd count fills column 1 of the last row. Because Views
                    // persists, after three tiles the next call's first tile completes row 1,
                    // column 1.
                    if (Views.Count % 2 != 0)
                    {
                        GridView.Add(dltv, 1, GridView.RowDefinitions.Count - 1);
                        Views.Add(dltv);
                    }
                    else
                    {
                        // Rows size to content for the listed accounts and any "hob" code outside
                        // JALMETRA, and are otherwise square at ViewSize; the row is sized when
                        // its left tile is placed.
                        GridView.RowDefinitions.Add(new Microsoft.Maui.Controls.RowDefinition
                        {
                            Height = (App.AccountCode == "sck001" || App.AccountCode == "gam002" || App.AccountCode == "sak003" || App.AccountCode.StartsWith("hob")) && !App.IsJALMETRAApp ? GridLength.Auto : ViewSize
                        });

                        GridView.Add(dltv, 0, GridView.RowDefinitions.Count - 1);
                        Views.Add(dltv);
                    }
                }

                foreach (var view in Views)
                {
                    // With animated false, every tile is shown at once with no stagger.
                    if (animated)
                    {
                        await Task.WhenAny(new Task[] { Task.Run(async () => await view.ScaleYTo(1, 500, Easing.CubicInOut)), Task.Run(async () => await Task.Delay(200)) });
                    } 
                    else
                    {
                        view.ScaleY = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same two-column placement and animation as DoubleListView, with an optional stack of views
    /// above the tiles.
    /// </summary>
    public class HOBGCDoubleListView : SafeScrollView
    {
        private Microsoft.Maui.Controls.Grid GridView;

        List<View> Views;
        Microsoft.Maui.Controls.StackLayout TopStack;

        public HOBGCDoubleListView()
        {
            Views = new List<View>();

            GridView = new Microsoft.Maui.Controls.Grid
            {
                VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.StartAndExpand,
                Margin = 15,
                RowSpacing = 10,
                ColumnSpacing = 15,
                ColumnDefinitions = new Microsoft.Maui.Controls.ColumnDefinitionCollection()
            {
                new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Star},
                new Microsoft.Maui.Controls.ColumnDefinition { Width = Microsoft.Maui.GridLength.Star }
            }
            };

            // Hidden until AddTopViews first adds something, so an unused stack takes no space.
            TopStack = new Microsoft.Maui.Controls.StackLayout
            {
                Orientation = Microsoft.Maui.Controls.StackOrientation.Vertical,
                Spacing = 10,
                IsVisible = false,
            };

            // An auto row holds the top stack and a star row holds the tile grid beneath it, 10
            // units apart.
            var ContentGrid = new Microsoft.Maui.Controls.Grid
            {
                RowDefinitions = new Microsoft.Maui.Controls.RowDefinitionCollection
                {
                    new Microsoft.Maui.Controls.RowDefinition { Height = Microsoft.Maui.GridLength.Auto},
                    new Microsoft.Maui.Controls.RowDefinition { Height = Microsoft.Maui.GridLength.Star}
                },
                RowSpacing = 10
            };
            ContentGrid.Add(TopStack, 0, 0);
            ContentGrid.Add(GridView, 0, 1);
            this.Content = ContentGrid;
        }

        /// <summary>
        /// Views stack in the order they are added; the first call also makes the stack visible.
        /// </summary>
        public void AddTopViews(View view)
        {
            if (!TopStack.IsVisible)
            {
                TopStack.IsVisible = true;
            }
            TopStack.Children.Add(view);
        }

        /// <summary>
        /// Behaves like DoubleListView.AddViews with animation always on; top-stack views are not
        /// touched or animated.
        /// </summary>
        public async Task AddViews(double PageWidth, List<DoubleListItemViewModel> models)
        {
            double ViewSize = (PageWidth - 45) / 2;

            if (models != null && models.Count > 0 && PageWidth > 0)
            {
                foreach (var item in models)
                {
                    View dltv = (App.AccountCode == "sck001" || App.AccountCode == "gam002" || App.AccountCode == "sar001") && !App.IsJALMETRAApp ? new DoubleListTextItemView(item, item != models.Last(), ViewSize) : new DoubleListItemView(item, ViewSize);

                    if (Views.Count % 2 != 0)
                    {
                        GridView.Add(dltv, 1, GridView.RowDefinitions.Count - 1);
                        Views.Add(dltv);
                    }
                    else
                    {
                        GridView.RowDefinitions.Add(new Microsoft.Maui.Controls.RowDefinition
                        {
                            Height = (App.AccountCode == "sck001" || App.AccountCode == "gam002" || App.AccountCode == "sak003" || App.AccountCode.StartsWith("hob")) && !App.IsJALMETRAApp ? GridLength.Auto : ViewSize
                        });

                        GridView.Add(dltv, 0, GridView.RowDefinitions.Count - 1);
                        Views.Add(dltv);
                    }
                }

                foreach (var view in Views)
                {
                    await Task.WhenAny(new Task[] { Task.Run(async () => await view.ScaleYTo(1, 500, Easing.CubicInOut)), Task.Run(async () => await Task.Delay(200)) });
                }
            }
        }
    }
}
