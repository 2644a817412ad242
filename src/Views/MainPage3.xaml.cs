using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Controls;
using melvoza.Views.PopUps;
using Mopups.Services;
using Mopups.Pages;
using melvoza.Models;

namespace melvoza.Views;

	public partial class MainPage3 : BasePage
    {

		private readonly MainPageViewModel ViewModel;
		private double _Width;
		private double _Height;
		private bool FromNotification = false;
		private melvoza.Models.PageStateType State;
		
        public MainPage3(EXAppViewModel basePageViewModel, bool fromNotification = false) : base(new BasePageData(){
            BasePageViewModel = basePageViewModel,
            BackToRoot = false,
            HideBasket = false,
            IsChild = false,
            FirstLaunch = true
        })
        {
			this.InitializeComponent();
            FromNotification = fromNotification;
			this.BindingContext = ViewModel = new MainPageViewModel(basePageViewModel);
			HeaderGrid.BindingContext = ViewModel.Base;
			
			ViewModel.StateChanged += this.SetState;
			#if ANDROID
			BGView.BackgroundColor = Colors.White;
			#endif
        }
		
		
		
		private async void SetState(object sender, MainPageStateChangedArgs e)
		{
			if(e.State == State) return;
			State = e.State;

			switch (State){
				case PageStateType.Error:
                    BGView.ScaleY = 0;
					BGImage.TranslationY = 0;
					if(App.AccountCode == "phs002") BGImage.IsVisible = false;
					
					ActionStk.Children.Clear();
					ActionStk.VerticalOptions = LayoutOptions.Center;
					var button = new AnimButton(){
						Padding = 12,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Center,
						TextColor = AppConstants.GetColors().TextOnButton,
						BackgroundColor = AppConstants.GetColors().Button,
						CornerRadius = 5,
						Margin = 20,
						Text = "Try again"
					};
					button.Clicked += async (buttonAsSender, args) =>
					{
						button.IsVisible = false;
                        await ViewModel.GetData("", true);
					};
					ActionStk.Add(button);
					await MopupService.Instance.PushAsync(new AlertPopup(e.Error, "Ok"));
					break;
					
				case PageStateType.Loading:
					ActionStk.Children.Clear();
					ActionStk.VerticalOptions = LayoutOptions.CenterAndExpand;
					
					TintedImage logoImage = new()
					{
						Source = ((App.AccountCode == "leo001" || App.AccountCode == "kkh001") || App.AccountCode == "smh003") ? "LOGO_SQ" : "LOGO",
						ShouldTint = true,
						Aspect = Aspect.AspectFit,
						HeightRequest = 250,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalOptions = LayoutOptions.CenterAndExpand,
					};

					if (App.AccountCode != "hai074" && App.AccountCode != "bla003" && App.AccountCode != "thg001")
					{
						logoImage.Colour = AppConstants.GetColors().TextOnBackground;
					}
					
					ActionStk.Add(logoImage);
					
					BGView.ScaleY = 0;
					BGImage.TranslationY = 0;
					if(App.AccountCode == "phs002") BGImage.IsVisible = false;
					
					while(State == PageStateType.Loading)
					{
						await logoImage.ScaleTo(0.5, 1000, Easing.SinIn);
						await logoImage.ScaleTo(1, 1000, Easing.SinInOut);
					}
					break;
					
				case PageStateType.Success:
					ActionStk.Children.Clear();
					ActionStk.VerticalOptions = LayoutOptions.CenterAndExpand;
					
					
					if(App.AccountCode == "phs002") BGImage.IsVisible = true;
					
					AddButtons(e.Data);
					
					uint timespan = 750;
					var imageYMove = App.AccountCode == "kkh001" || App.AccountCode == "phs002" ? (BGImage.Height / 4) * -1 : (BGView.Height / 4) * -1;
					
					await Task.WhenAll(Task.Run(async () => await BGView.ScaleYTo(1, timespan, Easing.Linear)), Task.Run(async () => await BGImage.TranslateTo(0, imageYMove, timespan, Easing.Linear)));
					break;
					
				case PageStateType.SelectSalon:
					var ssp = new SelectSalonPage(ViewModel.Base);
					ssp.Completed += async (s, ea) => await ViewModel.GetData("", true);
					
					await Navigation.PushAsync(ssp);
					break;
			}
		}
		
		
		protected override async void OnAppearing()
		{
			base.OnAppearing();
            
            await this.ViewModel.OnAppearing();

            if(FromNotification)
            {
                await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));
                FromNotification = false;
            }
		}


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (this._Width != width || this._Height != height)
            {
                this._Width = width;
                this._Height = height;                
            }
            
            ViewModel.OnSizeAllocated(_Width);
        }
		
		
		private void AddButtons(MainPageData data)
		{
			HeaderGrid.IsEnabled = true;
			MainGrid.RowSpacing = 15;
			MainGrid.Children.Clear();
			MainGrid.RowDefinitions.Clear();
			
			MainGrid.VerticalOptions = LayoutOptions.EndAndExpand;
			
			if(!string.IsNullOrEmpty(data.Name))
			{
				var nameLabel = new Label()
				{
					Text = ViewModel.Base.Client.IsLoggedIn ? $"Hi {ViewModel.Base.Client.FirstName}, welcome to {data.Name}!" : "Please log in or register!",
					TextColor = AppConstants.GetColors().TextOnPrimary,
					FontFamily = AppConstants.GetFonts().Bold,
					FontSize = AppConstants.GetLabelFontSizes().Medium,
					HorizontalTextAlignment = TextAlignment.Center
				};
				
				MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
				MainGrid.Add(nameLabel, 0, 0);
			}
			
			if(!data.HasOnlineShop && (ViewModel.Base.CoreData.Settings.GiftCardType == GiftCardType.DISABLED || data.SalonGiftCards.Denomination.Count > 1))
			{
				MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
				MainGrid.Add(GetButton(ButtonType.MY_SALON), 0, MainGrid.Children.Count);
				
				MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
				MainGrid.Add(GetButton(App.AccountCode == "phs002" ? ButtonType.POINTS : ButtonType.LOYALTY), 0, MainGrid.Children.Count);
			}
			else
			{
				var grid2 = new Grid
				{
					ColumnSpacing = 20,
					ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star },
                    }
				};
				
				grid2.Add(GetButton(ButtonType.MY_SALON), 0, 0);
				grid2.Add(GetButton((App.AccountCode == "smh003" || App.AccountCode == "phs002") ? ButtonType.POINTS : ButtonType.LOYALTY), 1, 0);                    
				
				MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
				MainGrid.Add(grid2, 0, MainGrid.Children.Count);	
			}


			#region Bookings

            MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
            MainGrid.Add(GetButton(ButtonType.BOOK_NOW), 0, MainGrid.Children.Count);			
            
            if(data.HasOnlineShop && ViewModel.Base.CoreData.Settings.GiftCardType != GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0)
            {
                var grid3 = new Grid
                {
                    ColumnSpacing = 20,
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                    }
                };
                
                grid3.Add(GetButton(ButtonType.GIFTCARDS), 0, 0);
                grid3.Add(GetButton(ButtonType.SHOP, data.OnlineShopLink), 1, 0);

                MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
                MainGrid.Add(grid3, 0, MainGrid.Children.Count);
            }
            else if(data.HasOnlineShop)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
                MainGrid.Add(GetButton(ButtonType.SHOP, data.OnlineShopLink), 0, MainGrid.Children.Count);
            }
            else if(ViewModel.Base.CoreData.Settings.GiftCardType != GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
                MainGrid.Add(GetButton(ButtonType.GIFTCARDS), 0, MainGrid.Children.Count);
            }


            if(!data.HasOnlineShop && (ViewModel.Base.CoreData.Settings.GiftCardType == GiftCardType.DISABLED || data.SalonGiftCards.Denomination.Count > 1))
			{
				MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
				MainGrid.Add(GetButton(data.Client.IsLoggedIn ? ButtonType.MY_ACCOUNT : ButtonType.LOGIN), 0, MainGrid.Children.Count);
				
				MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
				MainGrid.Add(GetButton(data.Client.IsLoggedIn ? ButtonType.MY_BOOKINGS : ButtonType.REGISTER), 0, MainGrid.Children.Count);
			}
			else
			{
				MainGrid.RowDefinitions.Add(new RowDefinition(){Height = GridLength.Auto});
				
				var grid4 = new Grid
				{
					ColumnSpacing = 20,
					ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Star }
					}
				};
				
				var loggedInBtn = data.Client.IsLoggedIn ? ButtonType.MY_ACCOUNT : ButtonType.LOGIN;
				var bookingsBtn = data.Client.IsLoggedIn ? ButtonType.MY_BOOKINGS : ButtonType.REGISTER;
				
				grid4.Add(GetButton(loggedInBtn), 0, 0);
				grid4.Add(GetButton(bookingsBtn), 1, 0);
				
				MainGrid.Add(grid4, 0, MainGrid.Children.Count);
			}
			
			#endregion
		}

        private AnimButton GetButton(ButtonType type, string shopLink = "")
        {
            var button = new AnimButton()
            {
                CornerRadius = 2,
                BackgroundColor = AppConstants.GetColors().Primary,
                TextColor = AppConstants.GetColors().Button,
                HeightRequest = App.AccountCode == "phs002" ? 60 : 45,
            };

            switch (type)
            {
                case ButtonType.NONE:
                    break;
                case ButtonType.BOOK_NOW:
                    button.Text = "BOOK NOW";
                    button.Clicked += async (s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        if(App.AccountCode == "kkh001" || App.AccountCode == "phs002")
                        {
                            await this.Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString{Success = false}));
                        }
                        else
                        {
                            await this.Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString{Success = false, Message = ""}));
                        }
                    };
                    break;
                case ButtonType.GIFTCARDS:
                    button.Text = "GIFTCARDS";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        await this.Navigation.PushAsync(new BrowseGCPage(ViewModel.Base));
                    };
                    break;
                case ButtonType.SHOP:
                    if(string.IsNullOrEmpty(shopLink)) break;
                    
                    button.Text = "ONLINE SHOP";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        await Launcher.OpenAsync(shopLink);
                    };
                    break;
                case ButtonType.MY_BOOKINGS:
                    button.Text = "MY BOOKINGS";
                    button.Clicked += async (s, e) =>{
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        await Navigation.PushAsync(new MyBookingsPage(ViewModel.Base));
                    };
                    break;
                case ButtonType.MY_ACCOUNT:
                    button.Text = "MY ACCOUNT";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        await this.Navigation.PushAsync(new MyDetailsPage(ViewModel.Base));
                    };
                    break;
                case ButtonType.LOGIN:
                    button.Text = "LOGIN";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        await this.Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
                    };
                    break;
                case ButtonType.REGISTER:
                    button.Text = "REGISTER";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        await this.Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));
                    };
                    break;
                case ButtonType.LOYALTY:
                    button.Text = "LOYALTY";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        if(ViewModel.Base.Client.IsLoggedIn)
                        {
                            await this.Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.LOYALTY));
                        }
                        else
                        {
                            ConfirmPopUp popup = new ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                            popup.Confirmed += async (sender, ea) => await this.Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
                            await MopupService.Instance.PushAsync(popup);
                        }
                    };
                    break;
                case ButtonType.POINTS:
                    button.Text = "POINTS";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        if(ViewModel.Base.Client.IsLoggedIn)
                        {
                            await this.Navigation.PushAsync(new LoyaltyPage(ViewModel.Base, LoyaltyPageType.POINTS));
                        }
                        else
                        {
                            ConfirmPopUp popup = new ConfirmPopUp("You need to be logged in to see our loyalty perks. Would you like to login now?", "Login", "Cancel");
                            popup.Confirmed += async (sender, ea) => await this.Navigation.PushAsync(new LoginPage(ViewModel.Base, null, null));
                            await MopupService.Instance.PushAsync(popup);
                        }
                    };
                    break;
                case ButtonType.MY_SALON:
                    button.Text = "MY SALON";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        if(App.mySalonPopUpType == App.MySalonPopUpType.ALT)
                        {
                            await MopupService.Instance.PushAsync(new ALT_MySalonPopUp(ViewModel.Base));
                        }
                        else
                        {
                            await MopupService.Instance.PushAsync(new MySalonPopUp(ViewModel.Base));
                        }
                    };
                    break;
                case ButtonType.OFFERS:
                    break;
                case ButtonType.MEET_THE_TEAM:
                    button.Text = "MEET THE TEAM";
                    button.Clicked += async(s, e) => {
                        await button.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await button.ScaleTo(1, 65, Easing.CubicInOut);
                        
                        await Navigation.PushAsync(new MeetTheTeamPage(ViewModel.Base));
                    };
                    break;
                default:
                    break;
            }

            return button;
        }


        private enum ButtonType
        {
            NONE = 0,
            BOOK_NOW = 1,
            GIFTCARDS = 2,
            SHOP = 3,
            RECOMMENDATIONS = 4,
            MY_SALON = 5,
            LOYALTY = 6,
            REFRESHMENTS = 7,
            MY_ACCOUNT = 8,
            MY_BOOKINGS = 9,
            LOGIN = 10,
            REGISTER = 11,
            OFFERS = 12,
            POINTS = 13,
            MY_ACCOUNT_WST = 14,
            MY_BOOKINGS_WST = 15,
            LOGIN_WST = 16,
            REGISTER_WST = 17,
            MEET_THE_TEAM = 18
        }
		

	}
