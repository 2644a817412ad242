/*
 * Builds a loyalty card as a bordered view with a header showing the card name, rows of circular
 * stamp slots numbered from 1, and a footer showing the validity text, with colours, sizes and
 * images varied by App.AccountCode. Each slot is a LoyaltyStampView; slots whose number matches a
 * reward show an image and open an alert popup with the reward description when tapped. After
 * construction the card must be placed in a layout before AddStamps is awaited, because AddStamps
 * waits for a real height, sizes the background image to it and then fills the collected stamps
 * one by one with an animation.
 */
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;
using FFImageLoading.Maui;
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
namespace melvoza.Views;

public class LoyaltyCardView : Border
{
    /// <summary>
    /// Slots in stamp-number order, so index i holds stamp i + 1; AddStamps fills the first
    /// ClientStamps entries from here.
    /// </summary>
    List<LoyaltyStampView> StampViews = new();
    Grid BgGrid;
    CachedImage BgImage;

    /// <summary>
    /// Copied from card.CollectedStamps and read only by AddStamps.
    /// </summary>
    int ClientStamps;
    public string Name = "";
    public LoyaltyCardView(LoyaltyCard card, int stampsPerRow = 4, int stampSize = 50)
    {
        Name = card.Name;

        // Larger stamps
        if (App.AccountCode == "con001")
            stampSize += 10;

        // Stamps per row
        if (App.AccountCode == "hrt001")
            stampsPerRow = 3;
        
        ClientStamps = card.CollectedStamps;
        // Stamps are split into full rows plus one shorter row, e.g. 10 stamps at 4 per row gives
        // 2 full rows and 2 remaining.
        var fullRows = card.TotalStamps / stampsPerRow;
        var remainingStamps = card.TotalStamps % stampsPerRow;

        var isHrtBeauty = App.AccountCode == "hrt001" && card.Name.ToLower().Contains("beauty");
        
        var grid = new Grid
        {
            RowDefinitions =
            [
                new RowDefinition {Height = GridLength.Auto}
            ],
        };

        //Full rows
        grid.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = 3,
                Margin = App.AccountCode == "hrt001" ? new Thickness(10) : new Thickness(0, 0, 0, 5),
                BackgroundColor = isHrtBeauty ? Color.FromArgb("#8eb9c9") :
                                App.AccountCode == "hrt001" ? AppConstants.GetColors().Primary :
                                APPServices.AddAlpha(AppConstants.GetColors().Primary, 50),
                Children = {
                    new Label{
                        Text = card.Name,
                        HorizontalTextAlignment= TextAlignment.Center,
                        TextColor = AppConstants.GetColors().TextOnPrimary,
                        FontSize = App.AccountCode == "hrt001" ? 
                                    AppConstants.GetLabelFontSizes().Large + 5 : AppConstants.GetLabelFontSizes().Medium}
            }
        }, 0, 0);

        // The image is created here but only added to BgGrid in AddStamps, once the card's height
        // is known.
        BgImage = new CachedImage
        {
            Source = App.AccountCode is "sak003" or "ico001" or "zap001" or 
                     "ani001" or "arc002" or "tri003" ? "loyaltybg" : "loyalty",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Aspect = Aspect.AspectFill,
            Opacity = (App.AccountCode is "ico001" or "tri003") ? 1 : App.AccountCode is "hrt001" ? 0 : 0.6,
        };

        // Running 1-based stamp number shared by the full rows and the remaining row, so numbering
        // and reward matching continue across rows.
        var count = 0;

        //Rows
        for (int r = 0; r < fullRows; r++)
        {
            // The row grid below asks for stampSize plus 5 margin above and below, so this row
            // height matches it exactly.
            grid.RowDefinitions.Add(new RowDefinition { Height = stampSize + 10 });
            var rowGrid = new Grid
            {
                HeightRequest = stampSize,
                Margin = new Thickness(0, 5),
                ColumnSpacing = 0,
                ColumnDefinitions =
                    [
                        new ColumnDefinition { Width = GridLength.Star },
                    ]
            };

            //Stamps
            
            for (int c = 0; c < stampsPerRow; c++)
            {
                count++;
                // Each stamp gets a fixed-width column followed by a star column, after the
                // leading star column, so stamps are spaced by equal flexible gaps; 4 stamps give
                // 9 columns: star, 50, star, 50, star, 50, star, 50, star.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = stampSize });

                var rewardMsg = "";
                // The first reward whose StampRequired equals this stamp number wins; an empty
                // description counts as no reward.
                foreach (var reward in card.Rewards)
                {
                    if (reward.StampRequired == count)
                    {
                        rewardMsg = reward.Description;
                        break;
                    }
                }
                var stampView = new LoyaltyStampView(count, stampSize, isHrtBeauty, !string.IsNullOrEmpty(rewardMsg));

                if (!string.IsNullOrEmpty(rewardMsg))
                {
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    // rewardMsg is declared inside the loop, so each handler keeps the description
                    // of its own stamp. The popup push is not awaited.
                    tapGestureRecognizer.Tapped += (s, e) =>
                    {
                        var popup = new Views.PopUps.AlertPopup(rewardMsg, "Ok");
                        MopupService.Instance.PushAsync(popup);
                        return;

                    };
                    stampView.GestureRecognizers.Add(tapGestureRecognizer);
                }

                // ColumnDefinitions.Count - 1 is the fixed-width column just added; the star
                // column is added after placement so the stamp never lands in a gap column.
                rowGrid.Add(stampView, rowGrid.ColumnDefinitions.Count - 1, 0);
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                StampViews.Add(stampView);

            }
            // Every row of grid holds exactly one child, so the child count is the index of the
            // next free row; the header sits in row 0 and the first stamp row goes to row 1.
            grid.Add(rowGrid, 0, grid.Children.Count);
        }


        //Remaining stamps
        if (remainingStamps > 0)
        {
            // Same layout as a full row, but with fewer stamps still centred by the surrounding
            // star columns.
            grid.RowDefinitions.Add(new RowDefinition { Height = stampSize + 10 });
            var rowGrid = new Grid
            {
                HeightRequest = stampSize,
                Margin = new Thickness(0, 5),
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            for (int c = 0; c < remainingStamps; c++)
            {
                count++;
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = stampSize });

                var rewardMsg = "";
                foreach (var reward in card.Rewards)
                {
                    if (reward.StampRequired == count)
                    {
                        rewardMsg = reward.Description;
                        break;
                    }
                }

                var stampView = new LoyaltyStampView(count, stampSize, isHrtBeauty, !string.IsNullOrEmpty(rewardMsg));

                if (!string.IsNullOrEmpty(rewardMsg))
                {
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += (s, e) =>
                    {
                        var popup = new Views.PopUps.AlertPopup(rewardMsg, "Ok");
                        MopupService.Instance.PushAsync(popup);

                        return;
                    };
                    stampView.GestureRecognizers.Add(tapGestureRecognizer);
                }

                rowGrid.Add(stampView, rowGrid.ColumnDefinitions.Count - 1, 0);
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                StampViews.Add(stampView);
            }

            grid.Add(rowGrid, 0, grid.Children.Count);
        }

        //Expiration
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        // The footer also takes the next free row by child count, after its row definition has
        // been added.
        grid.Add(new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Padding = 3,
            Margin = new Thickness(0, 0, 0, -4),
            BackgroundColor = isHrtBeauty ? Color.FromArgb("#8eb9c9") :
                                APPServices.AddAlpha(AppConstants.GetColors().Primary, 50),
            Children = { 
                new Label{
                    Text = card.ValidUntil,
                    HorizontalTextAlignment= TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnPrimary,
                    FontSize = AppConstants.GetLabelFontSizes().Medium}
            }
        }, 0, grid.Children.Count);


        var topGrid = new Grid() { };
        // Left empty here; AddStamps puts the background image in it.
        BgGrid = new Grid { VerticalOptions = LayoutOptions.StartAndExpand };
        
        topGrid.Add(BgGrid, 0, 0);
        // BgGrid and the card grid share cell 0,0, and the card grid is added second so it draws
        // over the background.
        topGrid.Add(grid, 0, 0);

        HorizontalOptions = LayoutOptions.FillAndExpand;
        VerticalOptions = LayoutOptions.StartAndExpand;
        BackgroundColor = isHrtBeauty ? Color.FromArgb("#8eb9c9") : AppConstants.GetColors().Primary;
        Margin = new Thickness(15, 15, 15, 0);
        StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(10) };
        Content = topGrid;

        // The card starts with zero vertical scale anchored at its top edge, so it takes no
        // visible height until scaled up.
        ScaleY = 0;
        AnchorY = 0;

        StrokeThickness = 2;
        Stroke = APPServices.AddAlpha(AppConstants.GetColors().TextOnPrimary, 60);

        //Expired
        if (card.IsExpired)
        {
            // An expired card keeps its layout but is disabled and dimmed, with a rotated label
            // laid over it.
            grid.IsEnabled = false;
            grid.Opacity = 0.35;

            var label = new Label
            {
                Text = "EXPIRED",
                Rotation = 15,
                FontFamily = AppConstants.GetFonts().Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = AppConstants.GetColors().TextOnPrimary,
                FontSize = AppConstants.GetLabelFontSizes().Large + 5

            };
            // Added without a row or column, so it lands in cell 0,0 over the whole card.
            topGrid.Children.Add(label);
        }
    }
    /// <summary>
    /// Polls every 20 ms until the card has been laid out; before that Height is not positive and
    /// could not size the image.
    /// </summary>
    public async Task AddStamps(bool isHrtBeauty)
    {
        while (Height <= 0)
            await Task.Delay(20);

        BgImage.HeightRequest = Height;
        // The image is added only when BgGrid is empty, so calling this again does not add it
        // twice.
        if (BgGrid.Children.Count <= 0)
            BgGrid.Children.Add(BgImage);

        // Stamps are awaited in turn, so each animation finishes before the next starts.
        for (int i = 0; i < ClientStamps; i++)
        {
            await StampViews[i].AddStamp(isHrtBeauty);
        }
    }
}

/// <summary>
/// One slot drawn as three layers in cell 0,0: a filled circle, an outlined circle, and either a
/// tinted reward image or the stamp number.
/// </summary>
public class LoyaltyStampView : Grid
{
    public View Content;
    int Size;
    bool HasReward;
    public LoyaltyStampView(int stampNo, int size, bool isHrtBeauty, bool hasReward = false)
    {
        // Size sets only the inner content and the fill disc; the two circles always use the size
        // passed in.
        Size = App.AccountCode == "cll001" ? size - 10 : size;
        HasReward = hasReward;

        HeightRequest = size;
        WidthRequest = size;
        this.Add(new Border
        {
            HeightRequest = size,
            WidthRequest = size,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            StrokeShape = new RoundRectangle { CornerRadius = size / 2 },
            BackgroundColor = AppConstants.GetColors().TextOnPrimary,
        }, 0, 0);
        this.Add(new Border
        {
            HeightRequest = size,
            WidthRequest = size,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            StrokeShape = new RoundRectangle { CornerRadius = size / 2 },
            Stroke = isHrtBeauty ? Color.FromArgb("#8eb9c9") : AppConstants.GetColors().Primary,
            StrokeThickness = 1,
            BackgroundColor = Colors.Transparent
        }, 0, 0);

        // A reward slot shows an image instead of its number.
        if (hasReward)
        {
            Content = new TintedImage
            {
                HeightRequest = Size,
                WidthRequest = Size,
                Source = App.AccountCode == "ico001" ? "loyaltystamp" : "logo_sq",
                Colour = isHrtBeauty ? Color.FromArgb("#8eb9c9") : AppConstants.GetColors().Primary
            };
        }
        else
        {
            Content = new Label
            {
                HeightRequest = Size,
                WidthRequest = Size,
                Text = stampNo.ToString(),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = size / 2,
                TextColor = isHrtBeauty ? Color.FromArgb("#8eb9c9") : AppConstants.GetColors().Primary
            };
        }

        this.Add(Content, 0, 0);
    }

    /// <summary>
    /// Fills the slot: adds a disc that starts invisible at five times its size, recolours the
    /// content so it stands out on the disc, then shrinks and fades the disc in.
    /// </summary>
    public async Task AddStamp(bool isHrtBeauty)
    {

        var stamp = new Border
        {
            HeightRequest = Size - 8, // + Margin because of Animation issues
            WidthRequest = Size - 8,
            BackgroundColor = App.AccountCode == "sak003" ? AppConstants.GetColors().Button :
                              isHrtBeauty ? Color.FromArgb("#8eb9c9") : AppConstants.GetColors().Primary,
            Margin = 4,
            StrokeShape = new RoundRectangle { CornerRadius = (Size - 8) / 2 },
            Opacity = 0,
            ScaleX = 5,
            ScaleY = 5
        };

        // Size - 8 with a margin of 4 keeps the disc inside the Size square, e.g. Size 50 gives a
        // 42 disc centred with 4 on each side.
        this.Add(stamp, 0, 0);

        // Content is removed and added again after the disc so it is drawn above the disc, since
        // later children draw on top.
        Children.Remove(Content);

        if (App.AccountCode == "mbb001")
        {
            //Stamp Container
            var b = Children[0] as Border;
            if (b != null)
                b.BackgroundColor = isHrtBeauty ? Color.FromArgb("#8eb9c9") : AppConstants.GetColors().Button;
        }

        // Only one cast can succeed, since the constructor makes Content either a TintedImage or a
        // Label.
        var t = Content as TintedImage;
        if (t != null)
        {
            t.Colour = AppConstants.GetColors().TextOnPrimary;
        }
        else
        {
            var l = Content as Label;
            if (l != null)
            {
                l.TextColor = AppConstants.GetColors().TextOnPrimary;
            }
        }

        this.Add(Content, 0, 0);

        // The three animations run together; the call completes when the longest, the 300 ms
        // vertical scale, ends.
        await Task.WhenAll(
                Task.Run(async () => await stamp.ScaleXTo(1, 200, Easing.SinInOut)),
                Task.Run(async () => await stamp.ScaleYTo(1, 300, Easing.SinInOut)),
                Task.Run(async () => await stamp.FadeTo(1, 150)));
    }
}
