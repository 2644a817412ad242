/*
 * Shows one gift card's details on a child page that keeps the basket visible. The page settings
 * go to the base page, the header binds to the shared app view model, and the card's values are
 * added to the main grid as a stack of plain labels.
 */
using melvoza.Models;
using melvoza.ViewModels;

using static melvoza.Services.Constants.AppConstants;

namespace melvoza.Views;

public partial class GiftCardViewPage : BasePage
{
    public GiftCardViewPage(MyGiftCard giftCard, EXAppViewModel appViewModel)
        : base(new BasePageData
        {
            BackToRoot = false,
            BasePageViewModel = appViewModel,
            HideBasket = false,
            IsChild = true
        })
    {
        // This must run first, because TitleLbl, HeaderGrid and MainGrid only exist after the
        // page's markup is loaded.
        InitializeComponent();

        // The title repeats the same formatted balance that the first label shows.
        TitleLbl.Text = $"Gift card - {giftCard.FormattedBalance}";

        // Only the header is bound. The labels below take copies of the card values when the page
        // is built, so they won't change if the card changes later.
        HeaderGrid.BindingContext = appViewModel;

        // Main grid
        MainGrid.Add(new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Margin = new Thickness(10, 10, 10, 20),
            Spacing = 5,
            Children =
            {
                new Label()
                {
                    // Dates show as a two-digit day, full month name and four-digit year. The
                    // fifth label shows the notes only when TransferredTo is null or empty, and
                    // otherwise shows the transfer recipient.
                    Text = $"Balance: {giftCard.FormattedBalance}",
                    TextColor = GetColors().TextOnBackground,
                    FontFamily = GetFonts().Regular
                },
                new Label()
                {
                    Text = $"Reference: {giftCard.Reference}",
                    TextColor = GetColors().TextOnBackground,
                    FontFamily = GetFonts().Regular
                },
                new Label()
                {
                    Text = $"Expires: {giftCard.ExpiryDate:dd MMMM yyyy}",
                    TextColor = GetColors().TextOnBackground,
                    FontFamily = GetFonts().Regular
                },
                new Label()
                {
                    Text = $"Valid from: {giftCard.ValidFromDate:dd MMMM yyyy}",
                    TextColor = GetColors().TextOnBackground,
                    FontFamily = GetFonts().Regular
                },
                new Label()
                {
                    Text = string.IsNullOrEmpty(giftCard.TransferredTo) ? giftCard.Notes : $"Pending transfer{Environment.NewLine}{giftCard.TransferredTo}",
                    TextColor = GetColors().TextOnBackground,
                    FontFamily = GetFonts().Regular
                },
                new Label()
                {
                    Text = "Redemtions: [ ]",
                    TextColor = GetColors().TextOnBackground,
                    FontFamily = GetFonts().Regular
                }
            }
        }, column: 0, row: 1);
    }
}
