/*
 * Builds the basket page's layout in code and handles removing appointment services and changing
 * sundry quantities. InitializeComponent stacks a title row above a scroll view whose grid holds
 * MainGrid over BottomStk, then adds the whole tree to BasePageContent. The removal handlers ask
 * for confirmation in a popup pushed through MopupService. Once confirmed, they edit
 * ViewModel.Base.Basket and then either redraw with DisplayContent or, when the basket would be
 * left empty, clear it and navigate back (to the root if BackToRoot is set).
 */
using melvoza.Views.PopUps;
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace melvoza.Views;

public partial class BasketPage : BasePage
{
    PageTitle TitleLbl;
    Grid MainGrid;
    StackLayout BottomStk;
    Grid ViewGrid;
    SafeScrollView MainScroll;

    /// <summary>
    /// ViewGrid's star row lets MainGrid take the spare height, while its auto row keeps BottomStk
    /// at its natural height beneath it.
    /// </summary>
    private void InitializeComponent()
    {
        TitleLbl = new PageTitle();

        MainGrid = new Grid();
        Grid.SetRow(MainGrid, 0);

        BottomStk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Spacing = 10,
            Orientation = StackOrientation.Vertical,
            Margin = new Thickness(0, 20, 0, 30)
        };
        Grid.SetRow(BottomStk, 1);

        ViewGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            }
        };
        ViewGrid.Children.Add(MainGrid);
        ViewGrid.Children.Add(BottomStk);

        MainScroll = new SafeScrollView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            Margin = new Thickness(15, 0),
            Content = ViewGrid
        };
        Grid.SetRow(MainScroll, 1);

        Grid pageGrid = new()
        {
            Margin = new Thickness(0),
            RowSpacing = 20,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        pageGrid.Children.Add(TitleLbl);
        pageGrid.Children.Add(MainScroll);

        BasePageContent.Add(pageGrid);
    }

    void RemoveServiceButton_Clicked(object sender, TappedEventArgs e, Basket_AppointmentItem item, APIService service)
    {
        // A service with MandataroryServiceFor set is tied to another service, so the prompt names
        // both and both are removed together.
        if (!string.IsNullOrEmpty(service.MandataroryServiceFor))
        {
            APIService s = ViewModel.Base.GetServiceForID(service.MandataroryServiceFor);
            ConfirmPopUp confirmPopUp = new("Are you sure you want to remove " +
                Environment.NewLine + service.Service +
                " and " + Environment.NewLine + s.Service + " from your basket?", "Remove", "Cancel");
            confirmPopUp.Confirmed += async (se, ea) =>
            {
                // With a count above 2, something remains after the pair goes, so the page stays
                // and redraws; otherwise the whole basket is cleared and the page closes.
                if (ViewModel.Base.Basket.GetCount() > 2)
                {
                    // A new item serves as the not-found value; the ServiceID check below skips
                    // removal if no match replaced it.
                    Basket_AppointmentItem mandatoryItem = new();
                    foreach (var c in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                    {
                        if (c.ServiceID == service.MandataroryServiceFor)
                        {
                            mandatoryItem = c;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(mandatoryItem.ServiceID))
                    {
                        ViewModel.Base.Basket.Remove(mandatoryItem);
                    }
                    ViewModel.Base.Basket.Remove(item);
                    DisplayContent();
                }
                else
                {
                    ViewModel.Base.Basket.RemoveAll();
                    if (BackToRoot) await Navigation.PopToRootAsync();
                    else await Navigation.PopAsync();
                }
            };
            MopupService.Instance.PushAsync(confirmPopUp);
        }
        else
        {
            ConfirmPopUp confirmPopUp = new("Are you sure you want to remove " +
                Environment.NewLine + service.Service + " from your basket?", "Remove", "Cancel");
            confirmPopUp.Confirmed += async (se, ea) =>
            {
                // A lone service leaves the page only when it is the last entry.
                if (ViewModel.Base.Basket.GetCount() > 1)
                {
                    ViewModel.Base.Basket.Remove(item);
                    DisplayContent();
                }
                else
                {
                    ViewModel.Base.Basket.RemoveAll();
                    if (BackToRoot) await Navigation.PopToRootAsync();
                    else await Navigation.PopAsync();
                }
            };
            MopupService.Instance.PushAsync(confirmPopUp);
        }
    }

    async void OnSundryCounterQuantityTapped(object sender, int e, Basket_SundriesItem sundriesBasketItem)
    {
        Counter sundryCounter = (Counter)sender;
        // A quantity of 0 means a removal request; resetting the counter to 1 keeps it valid if
        // the user cancels.
        if (e == 0)
        {
            sundryCounter.Quantity = 1;
            ConfirmPopUp confirmPopUp = new("Are you sure you want to remove " +
                    Environment.NewLine + sundriesBasketItem.Title +" from your basket?", "Remove", "Cancel");
            confirmPopUp.Confirmed += async (se, ea) =>
            {
                ViewModel.Base.Basket.Remove(sundriesBasketItem.SundriesID);
                // Once no sundry totals remain, the page closes instead of redrawing.
                if (ViewModel.Base.Basket.Data.Sundries.SundriesTotal.Count < 1)
                {
                    if (BackToRoot)
                        await Navigation.PopToRootAsync();
                    else await Navigation.PopAsync();
                }
                else DisplayContent();
            };
            await MopupService.Instance.PushAsync(confirmPopUp);  
        }
        else
        {
            // Any other value is stored on the item, and the redraw shows the new quantity.
            sundriesBasketItem.Quantity = e;
            DisplayContent();
        }
    }
}
