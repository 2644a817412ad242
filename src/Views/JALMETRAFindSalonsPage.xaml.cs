/*
 * Finds salons near the device's GPS position or near typed text and shows them as a list sorted
 * by distance. Both paths call the same salons-nearby API and handle the reply the same way. A
 * reply with salons is sorted into SalonList and drawn by DrawList. An error or an empty reply
 * goes to ShowInfo, which hides the list and shows a message. The entry text "Your location" marks
 * a GPS result: both buttons and the entry's Completed event do nothing while it is present, and
 * focusing the entry clears it.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Xaml;
using melvoza.Models;
using melvoza.Services;
using SiQAPIService = melvoza.Services.SiQAPIService;

namespace melvoza.Views;

public partial class JALMETRAFindSalonsPage : ContentPage
{
    /// <summary>
    /// Salons from the last successful search, ordered by ascending DistanceM; DrawList passes them
    /// to the list view.
    /// </summary>
    List<JALMETRA_SalonNearby> SalonList;

public JALMETRAFindSalonsPage(double topPadding)
	{
		InitializeComponent();
        // Only the top edge takes the caller's padding, pushing the header below whatever area the
        // caller measured.
        this.HeaderBar.Padding = new Thickness(0, topPadding, 0, 0);

        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (s, e) =>
        {
            Navigation.PopAsync();
        };
        BackImage.GestureRecognizers.Add(tap);
        SearchBtn.Clicked += SearchClicked;
        LocationBtn.Clicked += LocationClicked;
        DataEntry.Completed += SearchClicked;
        DataEntry.Focused += DataEntry_Focused;

    }

    private void DataEntry_Focused(object sender, FocusEventArgs e)
    {
        // Clearing the marker text lets the user type a place, and it re-enables both buttons.
        if(DataEntry.Text == "Your location")
        {
            DataEntry.Text = "";
        }
    }

    private async void LocationClicked(object sender, EventArgs e)
    {
        if(DataEntry.Text != "Your location")
        {
            try
            {
                // High accuracy with a 10-second timeout; the token source is not cancelled here,
                // so the timeout bounds the wait.
                var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                var cancellationTokenSource = new CancellationTokenSource();
                var location = await Geolocation.GetLocationAsync(request, cancellationTokenSource.Token);

                // With no location, no request is made and the entry keeps its text.
                if (location != null)
                {
                    DataEntry.Text = "Your location";

                    // Invariant culture keeps a dot as the decimal separator on any device locale.
                    // Longitude comes before latitude, and the text argument stays empty.
                    var res = await SiQAPIService.BSGAPIService.API_GetSalonsNearby("", location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), "");
                    // An empty error with at least one salon counts as success. An error reading
                    // "success" in any letter case means the search found nothing.
                    if(string.IsNullOrEmpty(res.Error) && res.Salons.Count > 0)
                    {
                        SalonList = res.Salons.OrderBy(x => x.DistanceM).ToList();
                        DrawList();
                    }
                    else if (res.Error.ToLower() == "success")
                    {
                        ShowInfo("There are no salons nearby, please try again");
                        DataEntry.Focus();
                    }
                    else
                    {
                        ShowInfo(res.Error);
                    }
                }
            }
            catch (FeatureNotSupportedException)
            {
                ShowInfo("Your device does not support this feature, we cannot check you in.");
            }
            catch (FeatureNotEnabledException)
            {
                ShowInfo("The feature is not enabled on your device, we cannot check you in. Please enable it in your settings and try again");
            }
            catch (PermissionException)
            {
                ShowInfo("We need to verify that how far you are from the salon to check you in. Please give the app the required permissions in your device's settings and try again");
            }
            catch (Exception)
            {
                ShowInfo("Could not get your location, please try again!");
            }
        }

    }

    private async void SearchClicked(object sender, EventArgs e)
    {
        if (DataEntry.Text != "Your location")
        {
            // Only the typed text is sent here, with both coordinates left empty.
            var res = await SiQAPIService.BSGAPIService.API_GetSalonsNearby("", "", "", DataEntry.Text);
            if (string.IsNullOrEmpty(res.Error) && res.Salons.Count > 0)
            {
                SalonList = res.Salons.OrderBy(x => x.DistanceM).ToList();
                DrawList();
            }
            else if (res.Error.ToLower() == "success")
            {
                ShowInfo("There are no salons nearby, please try again");
                DataEntry.Focus();
            }
            else
            {
                ShowInfo(res.Error);
            }
        }
    }

    private void ShowInfo(string info)
    {
        // Hiding the scroll area keeps an older list from showing beside the message.
        PageScroll.IsVisible = false;
        InfoLbl.Text = info;
    }

    private void DrawList(double miles = 20)
    {
        InfoLbl.Text = "";
        PageScroll.IsVisible = true;
        ListGrid.Children.Clear();
        SalonsNearbyView salonsView = new SalonsNearbyView(SalonList, 10);
        // When the list view changes page, the page scrolls back to the top so the new page starts
        // at its first entry.
        salonsView.PageChanging += async (sender, e) => 
        {
            await PageScroll.ScrollToAsync(0, 0, true);
        };
        ListGrid.Add(salonsView);
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Focusing the entry on each appearance lets the user start typing at once.
        DataEntry.Focus();
    }
}
