/*
 * Serves as the home page that offers two entry points (finding salons and scanning a QR code) and
 * lists the salons the user has visited before. Each time the page appears, it sets the header's
 * top padding from the iOS safe area, or a fixed 10 on other platforms. It then reads the stored
 * salon history and either shows the info panel or rebuilds the history grid. Tapping a history
 * row sets the app's account code, fetches and stores a token for that salon, records the visit
 * and navigates onward. TopPadding is shared state, written in OnAppearing and read by the
 * find-salons click handler.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using CommunityToolkit.Maui.Core;
using FFImageLoading.Maui;
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SiQAPIService = melvoza.Services.SiQAPIService;

namespace melvoza.Views;

public partial class JALMETRAHomePage : ContentPage
{
	/// <summary>
	/// Written by OnAppearing and passed to the find-salons page's constructor.
	/// </summary>
	double TopPadding;
	public JALMETRAHomePage()
	{
		InitializeComponent();

		// The lambda reads TopPadding when the button is clicked, not when it is subscribed, so it
		// uses the value from the latest OnAppearing.
		FindSalonsBtn.Clicked += (s, e) => Navigation.PushAsync(new JALMETRAFindSalonsPage(TopPadding));

		ScanQRBtn.Clicked += async (s, e) =>
		{
			await ScanClicked();
		};

	}

	/// <summary>
	/// Any exception from building or pushing the scan page is caught, and its message is shown in
	/// a popup from the finally block.
	/// </summary>
	async Task ScanClicked()
	{
		string errorMessage = "";
		try
		{
			await Navigation.PushAsync(new MainPage2(new EXAppViewModel(true), false));

		}
		catch (Exception ex)
		{
			errorMessage = ex.Message;
		}
		finally
		{
			// A successful push leaves the message empty, so no popup appears. An exception with
			// an empty message also shows nothing.
			if (!String.IsNullOrEmpty(errorMessage))
			{
				AlertPopup popup = new AlertPopup(errorMessage, "Ok");
				await Mopups.Services.MopupService.Instance.PushAsync(popup);
			}
		}
	}

	protected async override void OnAppearing()
	{
		base.OnAppearing();
		if (DeviceInfo.Platform == DevicePlatform.iOS)
		{
			Thickness safeArea = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Microsoft.Maui.Controls.PlatformConfiguration.iOS>());
			TopPadding = safeArea.Top;
		}
		else
		{
			TopPadding = 10;
		}

		// Only the top inset is applied; the other sides are zero.
		HeaderBar.Padding = new Thickness(0, TopPadding, 0, 0);

		// History is reloaded on every appearance, so the list reflects visits added by a row tap
		// once the user navigates back.
		JALMETRA_SalonHistory history = await LocalStorageService.JALMETRA_SalonHistory_Storage.Get();
		if (history.HasHistory)
		{
			InfoStk.IsVisible = false;
			DrawHistory(history.VisitedSalons);
		}
		else
		{
			InfoStk.IsVisible = true;
		}

	}

	/// <summary>
	/// Rebuilds the grid from scratch, giving each child its own row, so Children.Count is always
	/// the next free row index. With two salons, the title is row 0, the first salon row 1, the
	/// separator row 2 and the second salon row 3.
	/// </summary>
	void DrawHistory(List<JALMETRA_VisitedSalon> visitedSalons)
	{
		History.Children.Clear();
		History.RowDefinitions.Clear();
		History.RowDefinitions.Add(new RowDefinition
		{
			Height = GridLength.Auto
		});
		History.Add(new Label
		{
			Text = "Your history",
			TextColor = AppConstants.GetColors().TextOnBackground,
			FontFamily = AppConstants.GetFonts().Bold,
			FontSize = AppConstants.GetLabelFontSizes().Medium
		}, row: 0);

		foreach (JALMETRA_VisitedSalon visitedSalon in visitedSalons)
		{
			History.RowDefinitions.Add(new RowDefinition
			{
				Height = 70
			});
			History.Add(GetSalonView(visitedSalon), row: History.Children.Count);

			// add the separator
			if(visitedSalon != visitedSalons.Last())
			{
				History.RowDefinitions.Add(new RowDefinition
				{
					Height = 2
				});

				History.Add(new BoxView
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HeightRequest = 2,
					BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 50)
				}, row: History.Children.Count);
			}
		}
	}

	/// <summary>
	/// Builds one 70-high row with a rounded 70x70 logo in the fixed column and the name and
	/// last-visit text in the star column.
	/// </summary>
	Grid GetSalonView(JALMETRA_VisitedSalon salon)
	{
		TapGestureRecognizer tap = new TapGestureRecognizer();
		tap.Tapped += async (sender, e) =>
		{
			// set the app name
			App.AccountCode = salon.AccountCode.ToLower();

			// get the token id from the JALMETRA API for next use
			salon.TokenIDObj = await SiQAPIService.BSGAPIService.API_GetSalonTokenID(salon.SalonID);

			//Save token id and salon id for later uses
			LocalStorageService.JALMETRA_SalonTokenID_Storage.Save(salon.TokenIDObj);
			// The token and the selected salon ID are both saved before navigating.
			LocalStorageService.SelectedSalonIDStorage.Save(salon.SalonID);

			// update last visited history
			salon.LastVisited = DateTime.Now;
			// LastVisited is set to now first, so the stored entry carries the new visit time.
			LocalStorageService.JALMETRA_SalonHistory_Storage.Add(salon);

			// skip to start page for the selected salon
			Page page = new();
			// For any other page type, the blank Page created above is pushed.
			if (App.mainPageType == App.MainPageType.TILES)
			{
				page = new MainPage2(new EXAppViewModel(false), false);
			}

			await Navigation.PushAsync(page);
		};

		var grid = new Grid
		{
			HeightRequest = 70,
			ColumnSpacing = 10,
			ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition {Width = 70},
				new ColumnDefinition { Width = GridLength.Star }
			}
		};
		grid.GestureRecognizers.Add(tap);

		// logo
		CachedImage logoImage = new CachedImage
		{
			Source = salon.HasImage ? salon.ImageLink : "SALONPLACEHOLDER",
			LoadingPlaceholder = "SALONPLACEHOLDER",
			ErrorPlaceholder = "SALONPLACEHOLDER",
			WidthRequest = 70,
			HeightRequest = 70,
			Aspect = Aspect.AspectFill
		};

		Border logoBorder = new Border
		{
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) },
			HeightRequest = 70,
			WidthRequest = 70,
			VerticalOptions = LayoutOptions.Start,
			Content = logoImage
		};

		grid.Add(logoBorder, 0, 0);

		// texts
		var lastVisitedText = salon.LastVisited.Date == DateTime.Today ? "Today" :
								salon.LastVisited.Date == DateTime.Today.AddDays(-1) ? "Yesterday" :
								salon.LastVisited.ToString("d MMMM yyyy");
		var layout = new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			VerticalOptions = LayoutOptions.FillAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Padding = 0,
			Children =
			{
				new Label
				{
					Text = salon.Name,
					TextColor = AppConstants.GetColors().TextOnBackground,
					FontSize = AppConstants.GetLabelFontSizes().Large,
					HorizontalTextAlignment = TextAlignment.Start
				},
				new Label
				{
					Text = "Last visited: " + lastVisitedText,
					VerticalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.EndAndExpand,
					TextColor = AppConstants.GetColors().TextOnBackground,
					FontFamily = AppConstants.GetFonts().Italic,
					FontSize = AppConstants.GetLabelFontSizes().Small,
					HorizontalTextAlignment = TextAlignment.Start
				}
			}
		};
		grid.Add(layout, 1, 0);

		return grid;
	}
}
