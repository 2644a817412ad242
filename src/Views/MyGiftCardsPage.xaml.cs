/*
 * Shows the signed-in user's gift cards and a button for buying more. The constructor creates the
 * view model, resets the title and subscribes to its DataReady event. OnAppearing asks the view
 * model to load data. When DataReady fires, DisplayData rebuilds MainGrid from scratch with a
 * total-balance row and one tappable card row per card, or with a placeholder row on error or when
 * there are no cards. A buy button always goes in the last row. DisplayMessage shows an error
 * under the title, and a timer clears it after five seconds.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using FFImageLoading.Maui;

namespace melvoza.Views
{
	public partial class MyGiftCardsPage : BasePage
	{
		private readonly MyGiftCardsViewModel viewModel;

		public MyGiftCardsPage(EXAppViewModel appViewModel) : base(new BasePageData
		{
			BackToRoot = false,
			BasePageViewModel = appViewModel,
			HideBasket = false,
			IsChild = true
		})
		{
			InitializeComponent();
			// The page binds to the view model, but the header binds to the shared base view
			// model.
			BindingContext = viewModel = new MyGiftCardsViewModel(appViewModel);
			DisplayMessage();
			HeaderGrid.BindingContext = viewModel.Base;
			// DisplayData only runs when the view model raises DataReady, which is expected after
			// the load started in OnAppearing.
			viewModel.DataReady += DisplayData;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			await viewModel.OnAppearing();
		}

		/// <summary>
		/// The string argument carries a load error; a non-empty value sends control to the
		/// placeholder path. Rows are placed by counting children, so each MainGrid.Add must follow
		/// exactly one new RowDefinition.
		/// </summary>
		private void DisplayData(object sender, string e)
		{
			// Clearing both children and rows lets repeated DataReady events rebuild the grid
			// without stacking old rows.
			MainGrid.Children.Clear();
			MainGrid.RowDefinitions.Clear();
			AppColors colors = AppConstants.GetColors();
			AppFonts fonts = AppConstants.GetFonts();
			LabelFontSizes fontSizes = AppConstants.GetLabelFontSizes();

			try
			{
				if(!string.IsNullOrEmpty(e))
				{
					throw new Exception(e);
				}

				if(!string.IsNullOrEmpty(viewModel.MyGiftCards.Error))
				{
					throw new Exception(viewModel.MyGiftCards.Error);
				}

				if(viewModel.MyGiftCards.MyGiftCardList == null || viewModel.MyGiftCards.MyGiftCardList.Count < 1)
				{
					// An empty message sends control to the placeholder, but the catch block skips
					// DisplayMessage, so an empty list shows no error text.
					throw new Exception("");
				}

				var balLbl = new Label
				{
					HorizontalTextAlignment = TextAlignment.Center,
					Margin = new Thickness(15),
					TextColor = colors.TextOnBackground ,
					FontSize = fontSizes.Large
				};

				double balance = 0d;

				MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The balance label takes row 0 now, and its text is set after the loop once the
				// total is known.
				MainGrid.Add(balLbl, 0, 0);

				foreach (var gift in viewModel.MyGiftCards.MyGiftCardList)
				{
					if(!gift.IsExpired)
					{
						// Expired cards are shown but not counted. For balances 10, 5 (expired)
						// and 2.5, the total is 12.5.
						balance = balance + gift.Balance;
					}

					// With fewer than three cards, each row is star-sized, so the cards share the
					// free height. With more, rows size to their content.
					GridLength gridHeight = viewModel.MyGiftCards.MyGiftCardList.Count < 3 ? GridLength.Star : GridLength.Auto;
					MainGrid.RowDefinitions.Add(new RowDefinition { Height = gridHeight });
					var view = GetGiftCardView(gift);

					var tapGestureRecognizer = new TapGestureRecognizer();
					tapGestureRecognizer.Tapped += async (s, ea) =>
					{
						if(!gift.IsExpired)
						{
							// Only unexpired cards open the detail page; taps on expired ones do
							// nothing.
							await Navigation.PushAsync(new GiftCardViewPage(gift , viewModel.Base));
						}
					};

					view.GestureRecognizers.Add(tapGestureRecognizer);

					// Children.Count equals the next free row, because the balance label sits in
					// row 0. The first card therefore lands in row 1.
					MainGrid.Add(view , 0 , MainGrid.Children.Count);
				}

				// "F" with the invariant culture gives two decimals with a dot separator, so 12.5
				// becomes "12.50".
				balLbl.Text = "Balance: " + AppConstants.GetCurrency() + balance.ToString("F" , System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				if(!string.IsNullOrEmpty(ex.Message))
				{
					DisplayMessage(ex.Message);
				}

				// The placeholder row is star-sized so it fills the space above the button.
				MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				MainGrid.Add(new Label
				{
					Text = "Your gift cards will appear here.",
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					TextColor = AppConstants.GetColors().TextOnBackground,
					FontSize = AppConstants.GetLabelFontSizes().Large
				} , 0 , MainGrid.Children.Count);
			}
			finally
			{
				string link = "https://giftshop.example/app/";
				// The finally block adds the button after both the success and the error paths, so
				// it is always the last row.
				MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				var buyGiftCardButton = new AnimButton
				{
					Padding = new Thickness(12),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					TextColor = AppConstants.GetColors().TextOnButton,
					BackgroundColor = AppConstants.GetColors().Button,
					CornerRadius = 5,
					Margin = new Thickness(15 , 10 , 15 , 30),
					Text = "BUY GIFT CARDS"
				};

				buyGiftCardButton.Clicked += async (s , eargs) =>
				{
					// This single account code opens an external page in the system browser
					// instead of the in-app browse page.
					if(App.AccountCode == "zen004")
					{
						await Launcher.OpenAsync(link);
					}
					else
					{
						await Navigation.PushAsync(new BrowseGCPage(viewModel.Base));
					}
				};

				MainGrid.Add(buyGiftCardButton , 0 , MainGrid.Children.Count);
			}
		}

		/// <summary>
		/// A message is shown under the title, and a call with no argument restores the plain
		/// title.
		/// </summary>
		private void DisplayMessage(string message = null)
		{
			if(!string.IsNullOrEmpty(message))
			{
				TitleLbl.Text = "My gift cards" + Environment.NewLine + Environment.NewLine + message;

				// The one-shot timer calls DisplayMessage with no argument after five seconds,
				// which resets the title.
				System.Timers.Timer timer = new System.Timers.Timer(5000) { AutoReset = false , Enabled = true };
				timer.Elapsed += (s , e) =>
				{
					DisplayMessage();
				};
			}
			else
			{
				// The reset is sent to the main thread because the timer's Elapsed event fires on
				// a thread-pool thread.
				MainThread.BeginInvokeOnMainThread(() =>
				{
					TitleLbl.Text = "My gift cards";
				});
			}
		}

		/// <summary>
		/// Each card is drawn as three layers in one grid cell: an image, a tinted overlay and
		/// centred text. The border dims expired cards to half opacity.
		/// </summary>
		private Border GetGiftCardView(MyGiftCard giftCard)
		{
			TapGestureRecognizer tg = new();
			tg.Tapped += async (object sender , TappedEventArgs e) =>
			{
			};

			Grid mainGrid = new()
			{
				Children =
				{
					new CachedImage
					{
						Source = "GIFTCARD",
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Margin = new Thickness(0),
						Aspect = Aspect.AspectFill
					},
					new BoxView
					{
						BackgroundColor = App.AccountCode == "bro001" ? APPServices.AddAlpha(AppConstants.GetColors().Button , 90) : APPServices.AddAlpha(AppConstants.GetColors().Primary , 60),
						HeightRequest = 150,
						HorizontalOptions = LayoutOptions.FillAndExpand
					},
					new StackLayout
					{
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Center,
						Spacing = 20,
						Children =
						{
							new Label
							{
								// Expired cards put "EXPIRED!" above the formatted balance.
								Text = giftCard.IsExpired ? "EXPIRED! " + Environment.NewLine + giftCard.FormattedBalance : giftCard.FormattedBalance,
								HorizontalTextAlignment = TextAlignment.Center,
								VerticalTextAlignment = TextAlignment.Center,
								TextColor = App.AccountCode == "bro001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
								FontFamily = AppConstants.GetFonts().Bold
							},
							new Label
							{
								Text = "Expires: " + giftCard.ExpiryDate.ToString("dd MMMM yyyy"),
								HorizontalTextAlignment = TextAlignment.Center,
								VerticalTextAlignment = TextAlignment.Center,
								TextColor = App.AccountCode == "bro001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
								FontFamily = AppConstants.GetFonts().Bold,
								FontSize = AppConstants.GetLabelFontSizes().Small
							},
							new Label
							{
								Text = String.IsNullOrEmpty(giftCard.TransferredTo) ? giftCard.Notes : "Pending transfer" + Environment.NewLine + giftCard.TransferredTo,
								HorizontalTextAlignment = TextAlignment.Center,
								VerticalTextAlignment = TextAlignment.Center,
								TextColor = App.AccountCode == "bro001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnPrimary,
								FontFamily = AppConstants.GetFonts().Bold,
								FontSize = AppConstants.GetLabelFontSizes().Small
							}
						}
					}
				}
			};

			var bord = new Border
			{
				Margin = new Thickness(15 , 15 , 15 , 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 170,
				BackgroundColor = AppConstants.GetColors().Primary,
				StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(5) },
				Padding = 0,
				Content = mainGrid,
				Opacity = giftCard.IsExpired ? 0.5 : 1
			};

			bord.GestureRecognizers.Add(tg);

			return bord;
		}
	}
}
