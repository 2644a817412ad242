/*
 * Home page that turns state changes from MainPageViewModel into screens. It shows an error
 * button, a pulsing logo while loading, the tile layout with a staggered entrance animation on
 * success, or pushes a salon picker. The page subscribes to StateChanged in its constructor and
 * forwards OnAppearing and the allocated width to the view model. It keeps the current state in a
 * field that the loading animation polls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using melvoza.Controls;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using melvoza.Models;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using FFImageLoading.Maui;
using Mopups.Services;
using Button = Microsoft.Maui.Controls.Button;
using Colors = Microsoft.Maui.Graphics.Colors;
using Grid = Microsoft.Maui.Controls.Grid;

namespace melvoza.Views
{
	public partial class MainPage2 : BasePage
	{
		bool FromNotification;
		/// <summary>
		/// Set once DrawTiles has shown the tay002 notice, so that notice appears once per page
		/// instance.
		/// </summary>
		bool NewBookingSystemAlerted;
		/// <summary>
		/// Last state applied by SetState. Events carrying the same state are ignored, and the
		/// loading animation keeps looping until this value changes.
		/// </summary>
		PageStateType State;
		/// <summary>
		/// Page width from OnSizeAllocated; DrawTiles derives every tile size from it.
		/// </summary>
		double _Width;
		double _Height;
		readonly MainPageViewModel ViewModel;
		/// <summary>
		/// Views that SetState animates in after a successful load. DrawTiles empties this list at
		/// the start of each draw.
		/// </summary>
		List<View> Tiles;
		Grid PageGrid;
		Grid MainGrid;
		PageTitle PageTitle;
		MainPageTile giftCardTile, shoptile, loyaltyTile;
		string shoplink;
		/// <summary>
		/// Flags computed from App.AccountCode once, when the page is created.
		/// </summary>
		bool isHob = App.AccountCode.StartsWith ("hob"), isHobMan = App.AccountCode == "hob004", isCll = App.AccountCode == "cll001";
		EXAppViewModel AppViewModel => ViewModel.Base;

		public MainPage2 (EXAppViewModel basePageViewModel, bool fromNotification = false) : base(new BasePageData
		{
			BasePageViewModel = basePageViewModel,
			BackToRoot = false,
			HideBasket = false,
			IsChild = false,
			FirstLaunch = true
		})
		{
			InitializeComponent ();
			Tiles = new();
			// ViewModel is assigned before the header binding and the StateChanged subscription,
			// both of which use it.
			BindingContext = ViewModel = new MainPageViewModel (basePageViewModel);
			HeaderGrid.BindingContext = ViewModel.Base;
			ViewModel.StateChanged += SetState;

			// cho001 puts white behind both the header and the page.
			if (App.AccountCode == "cho001")
			{
				HeaderGrid.BackgroundColor = Colors.White;
				PageGrid.BackgroundColor = Colors.White;
			}
		}

		/// <summary>
		/// Applies a state change from the view model. It is async void, so the Loading loop keeps
		/// running after the handler first yields.
		/// </summary>
		async void SetState (object sender, MainPageStateChangedArgs e)
		{
			// Because an unchanged state is ignored, a second Success or Loading event in a row
			// neither redraws nor restarts the animation.
			if (e.State != State)
			{
				State = e.State;

				switch (State)
				{
					case PageStateType.Error:
						{
							// Error: the grid is replaced by one star-height row holding a button
							// that shows the error text. Tapping the button tries to navigate
							// back.
							MainGrid.Children.Clear ();
							MainGrid.RowDefinitions.Clear ();
							MainGrid.VerticalOptions = LayoutOptions.Fill;

							Button button = new()
							{
								Padding = new(12),
								HorizontalOptions = LayoutOptions.Fill,
								VerticalOptions = LayoutOptions.Center,
								BackgroundColor = AppConstants.GetColors().Button,
								Margin = 20,
								Text = e.Error
							};

							button.Clicked += (sender, args) => 
							{
								App.TryNavigateBack();
							};

							MainGrid.RowDefinitions.Add (new ()
							{
								Height = GridLength.Star
							});

							MainGrid.Add (button);
							break;
						}

					case PageStateType.Loading:
						{
							// Loading: the grid is replaced by a centred square logo that pulses
							// until the state changes.
							MainGrid.Children.Clear ();
							MainGrid.RowDefinitions.Clear ();
							MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

							TintedImage logoImage = new () 
							{
								Source = "logo_sq", 
								ShouldTint = true, 
								Aspect = Aspect.AspectFit, 
								HeightRequest = 250, 
								VerticalOptions = LayoutOptions.Center, 
								HorizontalOptions = LayoutOptions.Center
							};

							// Logo tint rules. Accounts in the first list show the logo untinted.
							// All others, except six listed accounts, are tinted TextOnBackground.
							// Of those six, olo001 and hrt001 use the button colour, jac002 uses
							// the primary colour, and hai074, thg001 and ico001 use
							// TextOnBackground. The JALMETRA app overrides all of this with
							// TextOnBackground.
							if (App.AccountCode == "alc002" || App.AccountCode == "oct002" || App.AccountCode == "fdh001" || App.AccountCode == "ots002" || App.AccountCode == "san003" || App.AccountCode == "prt001" || App.AccountCode == "bts002" || App.AccountCode == "tmb001" || App.AccountCode == "iwb001" || App.AccountCode == "dgh002" || App.AccountCode == "spi005" || App.AccountCode == "grm001" || App.AccountCode == "lps002" || App.AccountCode == "rhb003" || App.AccountCode == "tbe002" || App.AccountCode == "dem001" || App.AccountCode == "tsy001" || App.AccountCode == "eob001" || App.AccountCode == "ftf001" || App.AccountCode == "fow001" || App.AccountCode == "rua001" || App.AccountCode == "tay002" || App.AccountCode == "bnd001" || App.AccountCode == "geo001" || App.AccountCode == "ani001" || App.AccountCode == "tom002" || App.AccountCode == "bes001")
							{
								logoImage.ShouldTint = false;
							}
							else if (App.AccountCode != "hai074" && App.AccountCode != "thg001" && App.AccountCode != "ico001" && App.AccountCode != "olo001" && App.AccountCode != "hrt001" && App.AccountCode != "jac002")
							{
								logoImage.Colour = AppConstants.GetColors().TextOnBackground;
							}
							else if (App.AccountCode == "olo001" || App.AccountCode == "hrt001")
							{
								logoImage.Colour = AppConstants.GetColors().Button;
							}
							else if (App.AccountCode == "jac002")
							{
								logoImage.Source = "logo_sq";
								logoImage.ShouldTint = true;
								logoImage.Colour = AppConstants.GetColors().Primary;
							}
							else
							{
								logoImage.Source = "logo_sq";
								logoImage.ShouldTint = true;
								logoImage.Colour = AppConstants.GetColors().TextOnBackground;
							}

							if (App.IsJALMETRAApp)
							{
								logoImage.Source = "logo_sq";
								logoImage.ShouldTint = true;
								logoImage.Colour = AppConstants.GetColors().TextOnBackground;
							}

							MainGrid.RowDefinitions.Add (new ()
							{
								Height = GridLength.Star
							});

							MainGrid.Add (logoImage, 0, 0);

							// Each pulse shrinks the logo to half size over 1000 ms and grows it
							// back over 1000 ms. State is checked only between pulses, so the loop
							// ends within about 2 s of another state arriving.
							while (State == PageStateType.Loading)
							{
								await logoImage.ScaleTo (0.5, 1000, Easing.SinIn);
								await logoImage.ScaleTo (1, 1000, Easing.SinInOut);
							}
						}

						break;

					case PageStateType.Success:
						{
							// Tiles are redrawn on the main thread before any entrance animation
							// starts.
							await MainThread.InvokeOnMainThreadAsync (async () =>
							{
								await RedrawTiles (e);
							});

							foreach (View tile in Tiles)
							{
								// hab002 resets rotation and X scale at once and anchors at the
								// top edge. It then grows the Y scale to 1 over 300 ms and waits
								// for that to finish.
								if (App.AccountCode == "hab002")
								{
									tile.RotationY = 0;
									tile.ScaleX = 1;
									tile.AnchorY = 0;

									await Task.WhenAll
									(
										Task.Run (async () =>
										{
											return await tile.ScaleYTo (1, 300, Easing.CubicOut);
										})
									);

								}
								else
								{
									// Other accounts start X scale, Y scale and rotation
									// animations together, at 750 ms each. The loop waits only
									// until the first of them or a 300 ms delay finishes, then
									// waits another 100 ms. Tiles therefore start about 400 ms
									// apart and overlap; with five tiles, the last one starts
									// about 1.6 s after the first.
									await Task.WhenAny
									(
										Task.Run (async () =>
										{
											await Task.Delay (300);
										}),

										MainThread.InvokeOnMainThreadAsync (async () =>
										{
											return await tile.ScaleXTo (1, 750, Easing.BounceOut);
										}),

										MainThread.InvokeOnMainThreadAsync (async () =>
										{
											return await tile.ScaleYTo (1, 750, Easing.BounceOut);
										}),

										MainThread.InvokeOnMainThreadAsync (async () =>
										{
											return await tile.RotateYTo (0, 750, Easing.Linear);
										})
									);
								}

								await Task.Delay (100);

							}

							// An Error of "update" on a successful load triggers an update prompt.
							// Its confirm button passes whether the device runs Android to
							// StoreLink_Clicked.
							if (e.Data.Error == "update")
							{
								bool isAndroid = DeviceInfo.Current.Platform == DevicePlatform.Android;
								ConfirmPopUp confirmPopUp = new ConfirmPopUp ("A new version is available, please update your app.", isAndroid ? "Open in Play Store" : "Open in App Store", "Not now");
								confirmPopUp.Confirmed += async (sender, args) =>
								{
									StoreLink_Clicked (sender, args, isAndroid);
								};

								await MopupService.Instance.PushAsync (confirmPopUp);
							}
						}

						break;

					case PageStateType.SelectSalon:
						{
							// SelectSalon pushes the salon picker, and Refresh_Clicked is called
							// when the picker raises Completed.
							SelectSalonPage selectPage = new (ViewModel.Base);

							selectPage.Completed += async (sender, args) =>
							{
								Refresh_Clicked (sender, args);
							};

							await Navigation.PushAsync (selectPage);
							break;
						}
				}
			}
		}

		protected override async void OnAppearing ()
		{
			// Runs the base handler, then awaits the view model's own OnAppearing.
			base.OnAppearing ();
			_ = State;
			await ViewModel.OnAppearing ();
		}

		protected override void OnSizeAllocated (double width, double height)
		{
			base.OnSizeAllocated (width, height);

			// The stored size changes only when the size changed, but the width is passed to the
			// view model on every allocation.
			if (_Width != width || _Height != height)
			{
				_Width = width;
				_Height = height;
			}

			ViewModel.OnSizeAllocated (_Width);
		}
	}
}
