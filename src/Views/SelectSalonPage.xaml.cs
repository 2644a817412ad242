/*
 * Lets the user pick a salon from a list loaded from local storage, sorted by distance from the
 * device when a location fix succeeds. On first appearance the page loads the salons, tries
 * geolocation and sorts them. It then fills a one-column grid, using large image tiles for one
 * account code and compact rows with separators for all others. Tapping an entry saves the salon
 * ID, empties the basket if the salon changed, and pops the page. Leaving the page raises
 * Completed.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using FFImageLoading.Maui;
using Microsoft.Maui.Controls.Shapes;

namespace melvoza.Views;

public partial class SelectSalonPage : BasePage
{
    /// <summary>
    /// Raised from OnDisappearing with null sender and args, so it fires whenever the page
    /// disappears, including after a selection pops it.
    /// </summary>
    public EventHandler Completed;

    /// <summary>
    /// Last allocated page size. Tile sizes come from _Width: a width of 400 gives tiles 380 wide
    /// and 190 high.
    /// </summary>
    private double _Width = 0;
    private double _Height = 0;

    /// <summary>
    /// Kept so the tap handlers can empty the basket of this view model.
    /// </summary>
    private EXAppViewModel ViewModel;

    /// <summary>
    /// Ensures the list is built only once, so returning to this page does not rebuild it.
    /// </summary>
    bool FirstAppear = true;

    public SelectSalonPage(EXAppViewModel appViewModel) : base(new BasePageData() { BasePageViewModel = appViewModel, BackToRoot = false, HideBasket = true, IsChild = true })
	{
		InitializeComponent();
        HeaderGrid.BindingContext = ViewModel = appViewModel;
        DisableLogo = true;
	}

    protected override async void OnAppearing()
    {
		base.OnAppearing();
		if (FirstAppear)
		{
            FirstAppear = false;
            await DataToView();
		}        
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Only records the new size; nothing is laid out again here.
        if (_Width != width || _Height != height)
        {
            _Width = width;
            _Height = height;
            
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        Completed?.Invoke(null, null);
    }

    private async Task DataToView()
    {
        // Clears old children before the rows are added again.
        SalonsGrid.Children.Clear();
        var salons = (await LocalStorageService.APISalonsLiteData.Get()).Salons;

        bool orderByDistance = true;

        try
        {
            // Medium accuracy with a 10 second timeout; the token source is never cancelled.
            var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
            CancellationTokenSource cts = new CancellationTokenSource();
            var location = await Geolocation.GetLocationAsync(request, cts.Token);

            if (location == null)
            {
                // A null fix is sent to the general catch, which turns off distance ordering.
                throw new Exception();
            }
            else
            {
                foreach (var salon in salons)
                {
                    var salonLocation = new Location(salon.GeocodeLatitude, salon.GeocodeLongitude);
                    var userLocation = new Location(location.Latitude, location.Longitude);

                    // Stores the distance in miles on each salon, for sorting and for the distance
                    // label.
                    salon.Distance = Location.CalculateDistance(userLocation,salonLocation,DistanceUnits.Miles);   
                }
            }
        }
        catch (FeatureNotSupportedException)
        {
            orderByDistance = false;
        }
        catch (FeatureNotEnabledException)
        {
            orderByDistance = false;
        }
        catch (PermissionException)
        {
            orderByDistance = false;
        }
        catch
        {
            // Any failure to get a location, whether unsupported, disabled, denied or other, only
            // turns off distance ordering.
            orderByDistance = false;
            // Unable to get location
        }

        // Sorts by nearest first, else by name for one account code, else keeps the stored order.
        if (orderByDistance)
        {
            salons = salons
            .OrderBy(x => x.Distance)
            .ToList();
        }
        else if (melvoza.App.AccountCode == "sak003")
        {
            salons = salons
                .OrderBy(x => x.Name)
                .ToList();
        }

        foreach (var salon in salons)
        {
            if (melvoza.App.AccountCode == "fgs0012")
            {
                SalonsGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                // Row index equals the current child count because each row holds exactly one
                // child; the first tile goes in row 0.
                SalonsGrid.Add(new MainPageTile(new MainPageTile.MainPageTileData() { HasTitle = true, Width = _Width - 20, Height = (_Width - 20) / 2, Title = salon.Name, ImageSrc = salon.ImageLink, ImgPlaceholder = "logo_sq", IsTileOverlay = false }, false, false){ ScaleX = 1, ScaleY = 1, RotationY = 0 }, 0, SalonsGrid.Children.Count);
                (SalonsGrid.Children[SalonsGrid.Children.Count - 1] as MainPageTile).Clicked += new EventHandler(async (s, e) => 
                {
                    var currentSalonID = salon.SalonID;
                    var selectedSalonID = await LocalStorageService.SelectedSalonIDStorage.Get();

                    // Picking the already selected salon keeps the basket; a different salon is
                    // saved and the basket is emptied.
                    if (currentSalonID != selectedSalonID)
                    {
                        LocalStorageService.SelectedSalonIDStorage.Save(salon.SalonID);
                        if (ViewModel != null && ViewModel.Basket != null)
                        {
                            ViewModel.Basket.RemoveAll();
                        }
                    }

                    await Navigation.PopAsync();
                });
            }
            else
            {
                SalonsGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                // The separator below also adds a child, so the next row index still matches the
                // child count.
                SalonsGrid.Add(GetSalonView(salon, orderByDistance), 0, SalonsGrid.Children.Count);

                // Compared with the last salon, so no separator follows the final entry.
                if (salon != salons.Last())
                {
                    SalonsGrid.RowDefinitions.Add(new RowDefinition() { Height = 2 });

                    var separator = new BoxView() { HeightRequest = 2, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = AppConstants.GetColors().Primary.AddAlpha(40) };

                    SalonsGrid.Add(separator, 0, SalonsGrid.Children.Count);
                }
            }
        }
       

        // The spinner is hidden only after every row has been added.
        Loading.IsVisible = false;
        Loading.IsRunning = false;
        SalonsGrid.IsVisible = true;
    }

    /// <summary>
    /// Builds one compact row with a 70-wide image column and a star-width name column. Its tap
    /// handler repeats the tile's save, basket-clear and pop steps.
    /// </summary>
    private Grid GetSalonView(APISalonLite salon, bool hasDistance)
    {
        var gr = new TapGestureRecognizer();
        gr.Tapped += async (sender, e) =>
        {
            var currentSalonID = salon.SalonID;
            var selectedSalonID = await LocalStorageService.SelectedSalonIDStorage.Get();

            if (currentSalonID != selectedSalonID)
            {
                LocalStorageService.SelectedSalonIDStorage.Save(salon.SalonID);
                if (ViewModel != null && ViewModel.Basket != null)
                {
                    ViewModel.Basket.RemoveAll();
                }
            }

            await Navigation.PopAsync();
        };
        var salonView = new Grid() { ColumnSpacing = 0, GestureRecognizers = { gr } };

        salonView.ColumnDefinitions = new ColumnDefinitionCollection()
        {
            new ColumnDefinition() { Width = 70 },
            new ColumnDefinition() { Width = GridLength.Star },
        };

        // The placeholder image name depends on which app variant is running.
        var placeholder = App.IsJALMETRAApp ? "SALONPLACEHOLDER" : "LOGO_SQ";

        // A link that is empty or contains "noimage" counts as no image, so the frame shows the
        // primary color behind the placeholder.
        var imgB = new Border() { HeightRequest = 70, WidthRequest = 70, VerticalOptions = LayoutOptions.Start, StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) }, BackgroundColor = (!string.IsNullOrEmpty(salon.ImageLink) && !salon.ImageLink.Contains("noimage")) ? Colors.Transparent : AppConstants.GetColors().Primary };
        // One account code always shows a fixed image; otherwise the link or the placeholder is
        // used, with a 10 margin when the link contains "noimage".
        var img = new CachedImage() { Source = App.AccountCode == "reg001" ? "MYSALON" : (!string.IsNullOrEmpty(salon.ImageLink) && !salon.ImageLink.Contains("noimage")) ? salon.ImageLink : placeholder, LoadingPlaceholder = placeholder, ErrorPlaceholder = placeholder, WidthRequest = 70, HeightRequest = 70, Margin = salon.ImageLink?.Contains("noimage") == true ? new Thickness(10) : 0, Aspect = Aspect.AspectFill };
        imgB.Content = img;
        salonView.Add(imgB, 0, 0);

        var lbn = new StackLayout() { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5) };
        lbn.Children.Add(new Label() { Text = salon.Name, TextColor = AppConstants.GetColors().TextOnBackground });
        salonView.Add(lbn, 1, 0);

        // The distance text appears only when sorting by distance, the only case in which
        // distances were computed.
        if (hasDistance)
        {
            lbn.Children.Add(new Label() { Text = $"{salon.DistanceFromUser} away", VerticalTextAlignment = TextAlignment.End, TextColor = AppConstants.GetColors().TextOnBackground, FontFamily = AppConstants.GetFonts().Italic, FontSize = AppConstants.GetLabelFontSizes().Small });
        }

        return salonView;
    }
}
