/*
 * Shows the salon's gift card denominations as a column of tiles, rebuilt on each size change so
 * the tiles match the page width. Tapping a tile opens the single-item purchase page for that
 * denomination as a gift card payment.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;

namespace melvoza.Views;

/// <summary>The salon's gift cards: one card per denomination; tapping one buys it.</summary>
public partial class BrowseGCPage : BasePage
{
    readonly EXAppViewModel ViewModel;

    public BrowseGCPage(EXAppViewModel appViewModel) : base(new BasePageData
    {
        BackToRoot = false,
        BasePageViewModel = appViewModel,
        HideBasket = false,
        IsChild = true
    })
    {
        InitializeComponent();

        this.BindingContext = ViewModel = appViewModel;
        // The header gets the same context explicitly, so its bindings also read the shared app
        // view model.
        this.HeaderGrid.BindingContext = ViewModel;
    }

    void DrawData(double width)
    {
        // Clearing both children and rows first stops a redraw from stacking tiles on top of an
        // earlier layout.
        GiftCardsGrid.Children.Clear();
        GiftCardsGrid.RowDefinitions = new RowDefinitionCollection();

        if (ViewModel.CoreData.GiftCards?.Denomination == null)
            return;

        foreach (var giftCard in ViewModel.CoreData.GiftCards.Denomination)
        {
            // Each tile is 30 narrower than the page, leaving room for the grid's side spacing.
            var tile = new RoundedSingleItemView(new RoundedSingleItemData(giftCard, null), width - 30);
            tile.GCClicked += async (s, e) => await Navigation.PushAsync(new BuySingleItemPage(ViewModel, MakePaymentType.GiftCard, e));
            GiftCardsGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            // Children.Count is read before the add, so each tile lands in the row just added: the
            // first in row 0, the next in row 1.
            GiftCardsGrid.Add(tile, 0, GiftCardsGrid.Children.Count);
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Every size change rebuilds every tile and its tap handler at the new width.
        DrawData(width);
    }
}
