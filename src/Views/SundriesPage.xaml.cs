/*
 * Lists the salon's refreshments by category in one grid. Each item has a counter that writes its
 * quantity to the app's basket as it changes, and the grid ends with a button to the basket page.
 * The page borrows the app view model from the top of the navigation stack at the moment it is
 * constructed. Each time the page appears, Load fetches the list until one fetch succeeds and then
 * rebuilds the grid, so the counters match the basket. SetState clears the grid and draws the
 * loading, error or data view.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.Services.SiQAPIService;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Mopups.Services;

namespace melvoza.Views;

/// <summary>The salon's refreshments by category: the client picks quantities into a refreshments basket, then goes to the basket.</summary>
public partial class SundriesPage : BasePage
{
    EXAppViewModel ViewModel;

    // false: show the refreshments loaded with the salon's data at once, without loading them again
    public bool ReloadSundries { get; set; } = true;

    public SundriesPage() : this(GetAppViewModel())
    {
    }

    SundriesPage(EXAppViewModel appViewModel) : base(new BasePageData()
    {
        IsChild = true,
        BackToRoot = false,
        BasePageViewModel = appViewModel,
        HideBasket = false
    })
    {
        InitializeComponent();

        ViewModel = appViewModel;
        HeaderGrid.BindingContext = appViewModel;
    }

    // the app-wide view model of the page the refreshments are opened from (App.PushPage pushes onto its stack)
    static EXAppViewModel GetAppViewModel()
    {
        // At construction the new page is not yet pushed, so the last page is the one it opens
        // from. Its header context is either the app view model itself or a page view model whose
        // Base is that view model; any other context, or a top page that is not a BasePage, gives
        // null.
        var context = (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as BasePage)?.HeaderGrid.BindingContext;
        return context as EXAppViewModel ?? (context as BaseViewModel)?.Base;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await Load();
    }

    async Task Load()
    {
        // This is true on the first appearance and after a failed load. It becomes false only
        // after a successful load, so later appearances reuse the stored list.
        if (ReloadSundries)
        {
            SetState(new SundriesPageStateChangedArgs() { State = PageStateType.Loading });

            // The list and then the categories are awaited one after the other. Success is judged
            // only by GetSundries leaving Error empty.
            Sundries sundries = CoreDataService.GetSundries(await CoreDataAPIService.API_GetSundries(ViewModel.CoreData.HomeSalon.Salon.SalonID), await CoreDataAPIService.API_GetSundriesCategories());
            if (!string.IsNullOrEmpty(sundries.Error))
            {
                SetState(new SundriesPageStateChangedArgs() { State = PageStateType.Error, Error = sundries.Error });
                return;
            }

            // Stored on the shared core data, so any other page holding the same view model sees
            // the new list.
            ViewModel.CoreData.HomeSalon.Sundries = sundries;
            ReloadSundries = false;
        }

        // on every appearing: the counters show what the basket holds now
        SetState(new SundriesPageStateChangedArgs() { State = PageStateType.Success, Data = ViewModel.CoreData.HomeSalon.Sundries });
    }

    void SetState(SundriesPageStateChangedArgs args)
    {
        // Rows are cleared as well as children, because every rebuild adds one row per title, item
        // and button, and old rows would otherwise pile up.
        SundriesGrid.Children.Clear();
        SundriesGrid.RowDefinitions.Clear();

        if (args.State == PageStateType.Loading)
        {
            SundriesGrid.Add(new ActivityIndicator()
            {
                Color = AppConstants.GetColors().TextOnBackground,
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new(0, 50)
            }, 0, 0);
        }
        else if (args.State == PageStateType.Error)
        {
            AnimButton btn = GetButton("try again");
            // A retry runs the whole Load again, so the loading indicator shows before the new
            // result.
            btn.Clicked += async (s, e) => await Load();

            SundriesGrid.Add(new VerticalStackLayout()
            {
                Spacing = 20,
                Margin = new(20, 50),
                Children =
                {
                    new Label()
                    {
                        Text = args.Error,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = AppConstants.GetColors().TextOnBackground
                    },
                    btn
                }
            }, 0, 0);
        }
        else if (args.State == PageStateType.Success)
        {
            DataToView(args.Data);
        }
    }

    void DataToView(Sundries data)
    {
        AppColors colors = AppConstants.GetColors();
        AppFonts fonts = AppConstants.GetFonts();
        LabelFontSizes fontSizes = AppConstants.GetLabelFontSizes();

        foreach (var category in data.SundriesCategories)
        {
            SundriesGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            // The row index is the child count, which equals the number of rows added so far
            // because each row holds exactly one child. For example, after a title and two items,
            // the next child goes into row 3.
            SundriesGrid.Add(new Label()
            {
                Text = category.Title,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = colors.TextOnBackground,
                FontFamily = fonts.Bold,
                FontSize = fontSizes.Medium,
                Margin = 20
            }, 0, SundriesGrid.Children.Count);

            foreach (var sundry in category.Sundries)
            {
                // A counter starts from the basket only when the basket holds refreshments; an
                // appointment basket, or an item not in the basket, starts the counter at zero.
                Basket_SundriesItem inBasket = ViewModel.Basket.Data.Type == Basket_Type.Sundries ? ViewModel.Basket.Data.Sundries.Sundries.FirstOrDefault(x => x.SundriesID == sundry.SundriesID) : null;

                var sundryCounter = new Counter()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    Quantity = inBasket?.Quantity ?? 0
                };
                sundryCounter.QuantityChanged += (s, quantity) => ViewModel.Basket.Add(sundry, quantity);

                Grid itemGrid = new Grid()
                {
                    ColumnSpacing = 10,
                    Margin = new(20, 5),
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition() { Width = GridLength.Star },
                        new ColumnDefinition() { Width = GridLength.Auto },
                    }
                };
                itemGrid.Add(new VerticalStackLayout()
                {
                    Spacing = 2,
                    Children =
                    {
                        new Label() { Text = sundry.Title, TextColor = colors.TextOnBackground, FontSize = fontSizes.Medium },
                        new Label() { Text = sundry.Description, TextColor = colors.TextOnBackground, FontSize = fontSizes.Small, FontFamily = fonts.Italic },
                        new Label() { Text = sundry.FormattedPrice, TextColor = colors.TextOnBackground, FontSize = fontSizes.Small }
                    }
                }, 0, 0);
                itemGrid.Add(sundryCounter, 1, 0);

                SundriesGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                SundriesGrid.Add(itemGrid, 0, SundriesGrid.Children.Count);
            }
        }

        AnimButton basketButton = GetButton("Go to basket");
        basketButton.Margin = new(20);
        basketButton.Clicked += async (s, e) =>
        {
            // An empty basket gets an alert instead of the basket page.
            if (ViewModel.BasketCount > 0)
            {
                await Navigation.PushAsync(new BasketPage(ViewModel));
            }
            else
            {
                await MopupService.Instance.PushAsync(new AlertPopup("Your basket is empty", "Ok"));
            }
        };

        SundriesGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
        SundriesGrid.Add(basketButton, 0, SundriesGrid.Children.Count);
    }

    AnimButton GetButton(string text)
    {
        return new AnimButton()
        {
            Padding = new(5),
            Text = text,
            BackgroundColor = AppConstants.GetColors().Button,
            TextColor = AppConstants.GetColors().TextOnButton,
            CornerRadius = 5,
        };
    }
}
