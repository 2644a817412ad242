/*
 * Lays out a titled card whose second row is a 100-high horizontally scrolling strip of tiles,
 * with left and right arrow buttons laid over its edges. Callers create it with a title and then
 * await AddView once per tile, which appends a 150-wide column to CollectionGrid. The Scrolled
 * handler is the only place arrow visibility is recomputed; arrow taps move the offset by 100,
 * clamped to the content ends. ScaleScroller and ScaleScrollerTo resize the scroll view about its
 * top-left corner.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using melvoza.Services;
using melvoza.Services.Constants;

namespace melvoza.Controls;

public class HorizontalCollectionView : Border
{
    /// <summary>
    /// Holds the tiles, one column each; AddView uses its child count as the next column index, so
    /// adding anything else here shifts later tiles.
    /// </summary>
    public Grid                CollectionGrid;
    
    /// <summary>
    /// Single cell in which the scroll view and the four arrow borders are stacked, later children
    /// drawn above earlier ones.
    /// </summary>
    public Grid                CollectionFrameGrid;
    
    private readonly SafeScrollView  CollectionScroll;
    
    /// <summary>
    /// Translucent 15-wide strip behind the left arrow, shown and hidden together with
    /// LeftArrowView.
    /// </summary>
    private readonly Border          LeftArrowBg;
    
    private readonly Border          LeftArrowView;
    
    private readonly Border          RightArrowBg;
    
    private readonly Border          RightArrowView;
    
    public HorizontalCollectionView(string title)
    {
        // Row 0 sizes to the title label; row 1 is fixed at 100 to match the tile height.
        Grid grid = new Grid {
            Margin = new Thickness(10.0),
            VerticalOptions = LayoutOptions.StartAndExpand,
            RowSpacing = 10.0,
            RowDefinitions = new RowDefinitionCollection {
                new RowDefinition {
                    Height = GridLength.Auto
                },
                new RowDefinition {
                    Height = 100.0
                }
            }
        };
        grid.Add(new Label
        {
            TextColor = AppConstants.GetColors().TextOnBackground,
            Text = title,
            FontSize = AppConstants.GetLabelFontSizes().Medium,
            FontFamily = AppConstants.GetFonts().Bold,
            Margin = new Thickness(3.0)
        }, 0, 0);
        
        // Anchors of 0 on the scroll view make the scaling methods grow and shrink it from the
        // top-left corner rather than the centre.
        CollectionGrid = new Grid {
            AnchorY = 0.0,
            AnchorX = 0.0,
            HeightRequest = 100.0,
            ColumnSpacing = 10.0
        };
        (CollectionScroll = new SafeScrollView
        {
            AnchorX = 0.0,
            AnchorY = 0.0,
            HeightRequest = 100.0,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            Orientation = ScrollOrientation.Horizontal,
            Content = CollectionGrid
        }).Scrolled += (object s, ScrolledEventArgs e) =>
        {
            // The handler reads the arrow fields when the event fires, after the constructor has
            // assigned them. Left arrows show once the offset is past 0; right arrows show while
            // offset plus viewport width is short of the content width, e.g. 200 + 300 < 800 keeps
            // them visible.
            LeftArrowBg.IsVisible = e.ScrollX > 0.0;
            LeftArrowView.IsVisible = e.ScrollX > 0.0;
            RightArrowBg.IsVisible = e.ScrollX + CollectionScroll.Width < CollectionScroll.ContentSize.Width;
            RightArrowView.IsVisible = e.ScrollX + CollectionScroll.Width < CollectionScroll.ContentSize.Width;
        };
        CollectionFrameGrid = new Grid {
            HeightRequest = 100.0
        };
        TapGestureRecognizer leftTap = new TapGestureRecognizer();
        leftTap.Tapped += async (object sender, TappedEventArgs e) =>
        {
            // Steps 100 left, clamped at 0: offset 60 goes to 0, offset 250 goes to 150.
            if (CollectionScroll.ScrollX - 100.0 < 0.0)
            {
                await CollectionScroll.ScrollToAsync(0.0, 0.0, animated: true);
            }
            else
            {
                await CollectionScroll.ScrollToAsync(CollectionScroll.ScrollX - 100.0, 0.0, animated: true);
            }
        };
        // Starts hidden since the first offset is 0; the right arrow parts set no IsVisible and so
        // start visible until the first Scrolled event.
        LeftArrowBg = new Border {
            IsVisible = false,
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest = 15.0,
            HeightRequest = 100.0,
            BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().Background, 80)
        };
        LeftArrowView = new Border
        {
            IsVisible = false,
            GestureRecognizers = { leftTap },
            HeightRequest = 20.0,
            WidthRequest = 20.0,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(5.0, 0.0, 0.0, 0.0),
            BackgroundColor = AppConstants.GetColors().Primary,
            StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(10.0)
            },
            Content = new TintedImage
            {
                Source = "back_alt",
                Colour = AppConstants.GetColors().TextOnPrimary,
                HeightRequest = 10.0,
                WidthRequest = 10.0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            }
        };
        TapGestureRecognizer rightTap = new TapGestureRecognizer();
        rightTap.Tapped += async (object sender, TappedEventArgs e) =>
        {
            // Steps 100 right unless that passes the end, then lands exactly on the end: with
            // content 800 and width 300, offset 450 gives 850 > 800 and scrolls to 500, while
            // offset 200 goes to 300.
            if (CollectionScroll.ScrollX + CollectionScroll.Width + 100.0 > CollectionScroll.Content.Width)
            {
                await CollectionScroll.ScrollToAsync(CollectionScroll.Content.Width - CollectionScroll.Width, 0.0, animated: true);
            }
            else
            {
                await CollectionScroll.ScrollToAsync(CollectionScroll.ScrollX + 100.0, 0.0, animated: true);
            }
        };
        RightArrowBg = new Border {
            HorizontalOptions = LayoutOptions.End,
            WidthRequest = 15.0,
            HeightRequest = 100.0,
            BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().Background, 80)
        };
        RightArrowView = new Border
        {
            GestureRecognizers = { rightTap },
            HeightRequest = 20.0,
            WidthRequest = 20.0,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0.0, 0.0, 5.0, 0.0),
            BackgroundColor = AppConstants.GetColors().Primary,
            StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(10.0)
            },
            Content = new TintedImage
            {
                Source = "back_alt",
                Rotation = 180.0,
                Colour = AppConstants.GetColors().TextOnPrimary,
                HeightRequest = 10.0,
                WidthRequest = 10.0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            }
        };
        // Scroll view goes in first so the arrows added after it in the same cell render on top of
        // the tiles and take the taps.
        CollectionFrameGrid.Add(CollectionScroll, 0, 0);
        CollectionFrameGrid.Add(LeftArrowBg, 0, 0);
        CollectionFrameGrid.Add(LeftArrowView, 0, 0);
        CollectionFrameGrid.Add(RightArrowBg, 0, 0);
        CollectionFrameGrid.Add(RightArrowView, 0, 0);
        
        grid.Add(CollectionFrameGrid, 0, 1);
        
        BackgroundColor = AppConstants.GetColors().Background;
        StrokeShape = new RoundRectangle
        {
            CornerRadius = new CornerRadius(5.0)
        };
        HorizontalOptions = LayoutOptions.FillAndExpand;
        VerticalOptions = LayoutOptions.StartAndExpand;
        Content = grid;
    }
    
    /// <summary>
    /// Each call adds exactly one column and one child, keeping both counts equal; the 10 ms delay
    /// spaces out additions for callers that await each call in turn.
    /// </summary>
    public async Task AddView(HorizontalCollectionItemView view)
    {
        CollectionGrid.ColumnDefinitions.Add(new ColumnDefinition {
            Width = 150.0
        });
        CollectionGrid.Add(view, CollectionGrid.Children.Count, 0);
        await Task.Delay(10);
    }

    /// <summary>
    /// Applies the scale at once, without animation.
    /// </summary>
    public void ScaleScroller(double scaleTo)
    {
        CollectionScroll.ScaleX = scaleTo;
        CollectionScroll.ScaleY = scaleTo;
    }

    public async Task ScaleScrollerTo(double scaleTo, uint length = 500u)
    {
        // Runs the X and Y animations side by side and completes when both finish; default length
        // is 500 ms with linear easing.
        await Task.WhenAll(Task.Run(async () => await CollectionScroll.ScaleXTo(scaleTo, length, Easing.Linear)),
            Task.Run(async () => await CollectionScroll.ScaleYTo(scaleTo, length, Easing.Linear)));
    }
}
