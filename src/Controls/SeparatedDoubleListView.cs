/*
 * Builds two vertically scrolling lists side by side, each under a centred title, divided by a
 * 3-unit column. AddViews fills the lists with square image tiles or auto-height text rows, chosen
 * by account code, then reveals the stored views by scaling them. EmptyView clears both lists and
 * the stored views, and must run before the lists are refilled because AddViews only appends.
 */
using melvoza.Services;
using melvoza.Services.Constants;

namespace melvoza.Controls;

public class SeparatedDoubleListView : Grid
{

    public Grid LeftGrid;
    public Grid RightGrid;
    public Label LeftTitle;
    public Label RightTitle;
    /// <summary>
    /// Item views added by AddViews, kept for the reveal and emptied only by EmptyView.
    /// </summary>
    List<View> Views;

    public SeparatedDoubleListView()
    {
        Views = new List<View>();

        this.Margin = new Thickness(15, 0);
        this.RowSpacing = 15;
        this.ColumnSpacing = 6;

        this.RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition(){Height=GridLength.Auto},
            new RowDefinition(){Height=GridLength.Star},
        };

        // Two equal star columns hold the lists, with the 3-unit separator column between them;
        // row 0 holds the titles and row 1 the lists.
        this.ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Star},
            new ColumnDefinition { Width = 3},
            new ColumnDefinition { Width = GridLength.Star}
        };

        LeftTitle = new Label { FontSize = AppConstants.GetLabelFontSizes().Medium, TextColor = AppConstants.GetColors().TextOnBackground, HorizontalTextAlignment = TextAlignment.Center };
        RightTitle = new Label { FontSize = AppConstants.GetLabelFontSizes().Medium, TextColor = AppConstants.GetColors().TextOnBackground, HorizontalTextAlignment = TextAlignment.Center };

        Add(LeftTitle, 0, 0);
        Add(RightTitle, 2, 0);


        var leftListScrollView = new SafeScrollView();
        LeftGrid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            RowSpacing = 15,
        };
        leftListScrollView.Content = LeftGrid;
        
        var rightListScrollView = new SafeScrollView();
        RightGrid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            RowSpacing = 15,
        };
        rightListScrollView.Content = RightGrid;

        Add(leftListScrollView, 0, 1);
        Add(rightListScrollView, 2, 1);
        
    }

    

    /// <summary>
    /// Row definitions are cleared as well, because AddViews adds one per item and places item i at
    /// row i.
    /// </summary>
    public void EmptyView()
    {
        LeftGrid.Children.Clear();
        RightGrid.Children.Clear();
        LeftGrid.RowDefinitions.Clear();
        RightGrid.RowDefinitions.Clear();
        Views.Clear();
    }

    /// <summary>
    /// Leaves the lists untouched unless both have items and PageWidth is positive; each list is a
    /// single column with one row per item.
    /// </summary>
    public async Task AddViews(double PageWidth, string leftTitle, List<DoubleListItemViewModel> leftColumn, string rightTitle, List<DoubleListItemViewModel> rightColumn, bool animated=true)
    {
        if (leftColumn != null && leftColumn.Count > 0 && rightColumn != null && rightColumn.Count > 0 && PageWidth>0)
        {
            LeftTitle.Text = leftTitle;
            RightTitle.Text = rightTitle;

            // Each column gets half the width left after 45 units of margins and gaps; for
            // example, PageWidth 400 gives 177.5. Account sak003 outside the JALMETRA app is fixed
            // at 174.
            var w = (PageWidth - 45) / 2;

            if (App.AccountCode == "sak003" && !App.IsJALMETRAApp)
	        {
                w = 174; // All zones have one size 
	        }


            // The listed accounts get text rows with no spacing and Auto height, and all others
            // get square tiles in rows w high. Accounts spi005 and hgl001 get text rows in the
            // left list only, while their right list keeps tiles.
            bool useTextItems = (App.AccountCode == "kao001" || App.AccountCode.StartsWith("hob") || App.AccountCode == "bnd001" || App.AccountCode == "hai074" || App.AccountCode == "wst001" || App.AccountCode == "sar001" || App.IsJALMETRAApp);

            var leftItemCount = leftColumn.Count;
            var rightItemCount = rightColumn.Count;
            var maxItems = leftItemCount >= rightItemCount ? leftItemCount : rightItemCount;

            if (useTextItems)
            {
                LeftGrid.RowSpacing = 0;
                RightGrid.RowSpacing = 0;
            }

            for (int i = 0; i<maxItems; i++)
            {
                //both upper and lower items
                if (i < leftItemCount)
                {
                    View itemView;
                    if (useTextItems || App.AccountCode == "spi005" || App.AccountCode == "hgl001")
                    {
                        // The second argument is true for every item except the last in its list.
                        itemView = new DoubleListTextItemView(leftColumn[i], (i < leftItemCount - 1), w);
                    }
                    else
                    {
                        itemView = new DoubleListItemView(leftColumn[i], w);
                    }
                    LeftGrid.RowDefinitions.Add(new RowDefinition { Height = useTextItems || App.AccountCode == "spi005" || App.AccountCode == "hgl001" ? GridLength.Auto : w });
                    this.LeftGrid.Add(itemView, 0, i);
                    Views.Add(itemView);
                }


                if (i < rightItemCount)
                {
                    View itemView;
                    if (useTextItems)
                    {
                        itemView = new DoubleListTextItemView(rightColumn[i], (i < rightItemCount - 1), w);
                    }
                    else
                    {
                        itemView = new DoubleListItemView(rightColumn[i], w);
                    }
                    RightGrid.RowDefinitions.Add(new RowDefinition { Height = useTextItems ? GridLength.Auto : w });
                    this.RightGrid.Add(itemView, 0, i);
                    Views.Add(itemView);
                }

                // A new separator spanning both rows is added to column 1 on every pass of the
                // loop unless the account is tva001, so maxItems bars overlap in that column.
                var betweenView = new BoxView
                {
                    WidthRequest = 3,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = AppConstants.GetColors().TextOnBackground.AddAlpha(App.AccountCode == "tay002" ? 10 : 50)
                };
                
                if (App.AccountCode != "tva001")
                {
                    Add(betweenView, 1, 0);
                    this.SetRowSpan(betweenView, 2);   
                }
            }
        }

        if (Views != null && Views.Count > 0)
        {
            // With animation, each view's ScaleY animation is posted to the main thread without
            // being awaited, so all of them start at about the same time; the 200 ms delay in
            // WhenAny only ends each posted task early and does not space the views apart. Without
            // animation the final scale is set at once.
            foreach (var view in Views)
            {
                if (animated)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.WhenAny(new[]
                        {
                            Task.Run(async () => await view.ScaleYTo(1, 500, Easing.CubicInOut)),
                            Task.Run(async () => await Task.Delay(200))
                        });
                    });                                                            
                }
                else
                {
                    view.ScaleY = 1;
                }
            }
        }
    }
}
