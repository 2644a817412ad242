/*
 * Builds the home-page tiles: GetTile takes a tile kind, a size and an optional link string, then
 * picks the image key, title, title visibility and overlay from the account code, the home salon
 * name, the client's login and points state and that link. It then constructs a MainPageTile,
 * appends it to Tiles, wires its Clicked handler and returns it. Many handlers first copy the link
 * into the page's shoplink field, so a shared click handler works on the link of the tile that was
 * tapped. GieBookNow is a state-change handler that detaches itself from the view model's event
 * once a success state arrives, then opens the services page.
 */
using melvoza.Controls;
using melvoza.Interfaces;
using melvoza.Models;
using melvoza.Services;
using melvoza.ViewModels;

namespace melvoza.Views;

public partial class MainPage2 : BasePage
{
	#region Fields
	/// <summary>
	/// Picks the branch through one if/else chain on type, so any kind not matched earlier, BOOKNOW
	/// included, lands in the final branch. The shoplink argument means different things per kind:
	/// a web link, a salon ID (gie001 salon tile), an image source (STATIC) or a marker such as
	/// "male", "member" or "tips". Each call adds exactly one tile to Tiles and returns that same
	/// tile.
	/// </summary>
	private MainPageTile GetTile(MainPageTile.MainPageTileType type, double width, double height, string shoplink = "")
	{
		// StartsWith means every "hob" code sets isHob, so "hob004" sets both isHob and isHobMan;
		// branches below test isHobMan first where the two must differ.
		bool isHob = App.AccountCode.StartsWith("hob");
		bool isHobMan = App.AccountCode == "hob004";
		bool isCll = App.AccountCode == "cll001";
		bool isLeo = App.AccountCode == "leo001";

		// Image keys shared by several tile kinds: cll001 uses numbered keys, hob004 the "_man"
		// set, and every other account the plain key. For cll001, myaccount becomes "_7".
		string myaccount = isCll ? "_7" : (isHobMan ? "myaccount_man" : "myaccount");
		string loyalty = isCll ? "_1" : (isHobMan ? "loyalty_man" : "loyalty");
		string mybookings = isCll ? "_6" : (isHobMan ? "mybookings_man" : "mybookings");

		// Because && short-circuits, the home salon name is read here only for beu002. A name
		// containing "cholsey" in any letter case switches to the "_c" image set; the same test is
		// repeated in several branches below.
		if (App.AccountCode == "beu002" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("cholsey"))
		{
			myaccount = "myaccount_c";
			mybookings = "mybookings_c";
			loyalty = "loyalty_c";
		}

		// Settings to change as requested.
		bool addLoyaltyCardsTitle = App.AccountCode == "ani001" || App.AccountCode == "arc002";
		// Overlay is on unless the account is in the list below, which includes every "hob" code
		// through isHob.
		bool hasTileOverlay = true;

		if (isHob || App.AccountCode == "hrt001" || App.AccountCode == "jac002" || App.AccountCode == "zen004" || App.AccountCode == "hmb001" || App.AccountCode == "noc001" || App.AccountCode == "zap001" || App.AccountCode == "con001" || App.AccountCode == "bce001" || App.AccountCode == "sar001" || App.AccountCode == "koo001")
		{
			hasTileOverlay = false;
		}

		// These seven codes hide titles, and they are also the codes that get the dedicated
		// "login" and "register" images in the LOGIN and REGISTER branches.
		bool hasTitle = !(App.AccountCode == "oct002" || App.AccountCode == "tmb001" || App.AccountCode == "arq001" || App.AccountCode == "rhb003" || App.AccountCode == "fgs001" || App.AccountCode == "ble001" || App.AccountCode == "hgl001");

		// The JALMETRA app resets every flag and key computed above to the default account's
		// values. Later checks that read App.AccountCode directly still run, so only the ones
		// guarded by an explicit IsJALMETRAApp test are switched off.
		if (App.IsJALMETRAApp)
		{
			isHob = false;
			isHobMan = false;
			isCll = false;
			isLeo = false;
			myaccount = "myaccount";
			loyalty = "loyalty";
			mybookings = "mybookings";
			addLoyaltyCardsTitle = false;
			hasTileOverlay = false;
			hasTitle = false;
		}

		// Salon tile. The image key follows the same cll001/hob004/default rule as the shared keys
		// above.
		if (type == MainPageTile.MainPageTileType.MY_SALON)
		{
			string imgSrc = isCll ? "_2" : (isHobMan ? "mysalon_man" : "mysalon");
			// The nested conditionals are tested left to right, so leo001 gets "contact", cll001
			// "CONTACT US", and any account not listed "MY SALON".
			MainPageTile.MainPageTileData data = new()
			{
				Title = isLeo ? "contact" : (isCll ? "CONTACT US" : (App.AccountCode == "noc001" ? "My Salon" : (App.AccountCode == "zen004" ? "SALON INFORMATION" : (App.AccountCode == "pch001" ? "MY CLINIC" : (App.AccountCode == "tbe002" ? "ABOUT US" : (App.AccountCode == "bts002" ? "MY SPA" : "MY SALON")))))),
				ImageSrc = imgSrc,
				HasTitle = hasTitle,
				Height = height,
				Width = width,
				IsTileOverlay = hasTileOverlay
			};

			// Only the first matching account block in this else-if chain applies, and JALMETRA
			// skips all of them.
			if (App.IsJALMETRAApp)
			{
				data.Title = "MY SALON";
			}
			else if (App.AccountCode == "gie001" && !string.IsNullOrEmpty(shoplink))
			{
				// For gie001 the link is a salon ID. It is looked up in the locally stored lite
				// salon list, blocking on the stored task's result.
				APISalonLiteList list = LocalStorageService.APISalonsLiteData.Get().Result;
				// The match test below depends on this fresh instance having a null or empty
				// SalonID, so a link with no match leaves the tile's defaults in place.
				APISalonLite selectedSalon = new();
				foreach (APISalonLite salon in list.Salons)
				{
					if (salon.SalonID == shoplink)
					{
						selectedSalon = salon;
						break;
					}
				}
				if (!string.IsNullOrEmpty(selectedSalon.SalonID))
				{
					data.ImageSrc = selectedSalon.ImageLink;
					// The title is built from the matched salon's name, upper-cased: a salon named
					// "Main St" gives "BOOK AT MAIN ST".
					data.Title = "BOOK AT " + selectedSalon.Name.ToUpper();
				}
			}
			else if (App.AccountCode == "uqe001" || App.AccountCode == "hlg001" || App.AccountCode == "ani001" || App.AccountCode == "zap001" || App.AccountCode == "tay002" || App.AccountCode == "coc001")
			{
				// These accounts show the home salon's own remote image, with the local key kept
				// as the placeholder.
				data.ImageSrc = ViewModel.Base.CoreData.HomeSalon.Salon.ImageLink;
				data.ImgPlaceholder = imgSrc;
			}
			else if (App.AccountCode == "rhb003")
			{
				// Forces the title on even though hasTitle is false for rhb003.
				data.HasTitle = true;
				data.Title = "CHOOSE MY SALON";
				// The first substring match wins, so a name containing both "giff" and "muir" gets
				// "mysalon_g".
				if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("giff"))
				{
					data.ImageSrc = "mysalon_g";
				}
				else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("muir"))
				{
					data.ImageSrc = "mysalon_m";
				}
				else
				{
					data.ImageSrc = "mysalon";
				}
			}
			else if (App.AccountCode == "wst001")
			{
				// There is no else branch here, so wst001 salons matching neither name keep the
				// default "mysalon" key set above.
				if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("ilkley"))
				{
					data.ImageSrc = "mysalon_i";
				}
				else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("skipton"))
				{
					data.ImageSrc = "mysalon_s";
				}
			}
			else if (App.AccountCode == "ygh001")
			{
				if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("duleek"))
				{
					data.ImageSrc = "mysalon_du";
				}
				else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("stamullen"))
				{
					data.ImageSrc = "mysalon_st";
				}
				else
				{
					data.ImageSrc = "mysalon";
				}
			}
			else if (App.AccountCode == "chd003")
			{
				// Only a "leighton" salon changes image; other chd003 salons keep the default key.
				if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("leighton"))
				{
					data.ImageSrc = "mysalon_l";
				}
			}
			else if (App.AccountCode == "beu002" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("cholsey"))
			{
				data.ImageSrc = "mysalon_c";
			}

			// The tile is added to Tiles before its handler is wired, so Tiles receives the tile
			// in the order GetTile is called.
			MainPageTile myBtn = new(data);
			Tiles.Add(myBtn);

			myBtn.Clicked += async (s, e) => // SALON
			{
				// Writes this call's link into the page field at tap time, so MySalonClicked sees
				// the tapped tile's link rather than the last tile built.
				this.shoplink = shoplink;
				MySalonClicked(s, e);
			};
			return myBtn;
		}
		else if (type == MainPageTile.MainPageTileType.LOYALTY)
		{
			// addLoyaltyCardsTitle is tested first, so ani001 and arc002 get "LOYALTY CARDS" even
			// before the leo001 and cll001 checks.
			MainPageTile.MainPageTileData tileData = new()
			{
				Width = width,
				HasTitle = hasTitle,
				Height = height,
				ImageSrc = loyalty,
				IsTileOverlay = hasTileOverlay,
				Title = addLoyaltyCardsTitle ? "LOYALTY CARDS" : isLeo ? "loyalty" : isCll ? "THE SALON" : App.AccountCode == "iwb001" ? "SAVINGS CLUB" : App.AccountCode == "kkh001" ? "MY REWARDS" : App.AccountCode == "reg001" ? "REWARDS" : App.AccountCode == "tay002" ? "PROMOTIONS" : App.AccountCode == "spo002" ? "TREBBLY" : App.AccountCode == "hcb001" ? "NEWS" : App.AccountCode == "hab002" ? "FERN MILES" : App.AccountCode == "lim001" ? "MY STAMPS" : "LOYALTY"
			};

			// Overrides the title to lowercase "loyalty" for the JALMETRA app.
			if (App.IsJALMETRAApp)
			{
				tileData.Title = "loyalty";
			}

			MainPageTile loyaltyBtn = new(tileData);
			Tiles.Add(loyaltyBtn);
			// Keeps the tile in the page's loyaltyTile field, then runs the loaded handler
			// directly with empty args right after creation.
			loyaltyTile = loyaltyBtn;
			layoutLoyalty_Loaded(loyaltyBtn, EventArgs.Empty);

			loyaltyBtn.Clicked += async (s, e) => // LOYALTY
			{
				OnLoyaltyTileTapped(s, e);
			};
			return loyaltyBtn;
		}
		else if (type == MainPageTile.MainPageTileType.POINTS)
		{
			// These codes use the dedicated "points" image, and every other account reuses the
			// loyalty image key.
			MainPageTile.MainPageTileData tileData = new()
			{
				ImageSrc = App.AccountCode == "mbb001" || App.AccountCode == "dem001" || addLoyaltyCardsTitle || App.AccountCode == "lim001" ? "points" : loyalty,
				HasTitle = hasTitle,
				Height = height,
				Width = width,
				Title = addLoyaltyCardsTitle || App.AccountCode == "cbr002" ? "LOYALTY POINTS" : App.AccountCode == "noc001" ? "Points & Rewards" : App.AccountCode == "lim001" ? "MY MINT POINTS" : "POINTS",
				IsTileOverlay = hasTileOverlay
			};

			// The title is fixed at creation from the client's state and is checked in this order:
			// cutoff date (hob only), logged out, balance below 1 (hob only), then the balance
			// itself. A logged-in shb001 client with 0 points gets "YOU HAVE 0 POINTS", while a
			// hob client in the same state gets "BOOK NOW TO START EARNING POINTS".
			if (isHob || App.AccountCode == "shb001")
			{
				// Compares local time against a fixed date, so the "COMING SOON" title applies to
				// hob accounts only until that date passes.
				if ((DateTime.Now < new DateTime(2024, 7, 15)) && isHob)
				{
					tileData.Title = "COMING SOON";
				}
				else if (!ViewModel.Base.Client.IsLoggedIn)
				{
					tileData.Title = "LOGIN OR REGISTER";
				}
				else if (ViewModel.Base.Client.PointsBalance < 1 && isHob)
				{
					tileData.Title = "BOOK NOW TO START EARNING POINTS";
				}
				else
				{
					tileData.Title = "YOU HAVE " + ViewModel.Base.Client.PointsBalance.ToString() + " POINTS";
				}
			}
			MainPageTile pointsBtn = new(tileData);
			Tiles.Add(pointsBtn);

			// The click handler is produced by CreatePointsTileTapped from this tile's data
			// instead of an inline lambda.
			pointsBtn.Clicked += CreatePointsTileTapped(tileData); // POINTS
			return pointsBtn;
		}
		else if (type == MainPageTile.MainPageTileType.GIFTCARDS)
		{
			string imgSrc = "giftcard";

			// These two accounts use a gift card image link from settings when one is set, and
			// otherwise keep the local "giftcard" key.
			if (App.AccountCode == "sbr002" || App.AccountCode == "jus001")
			{
				if (!string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.GiftCardImageLink))
				{
					imgSrc = ViewModel.Base.CoreData.Settings.GiftCardImageLink;
				}
			}

			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				Height = height,
				Width = width,
				ImageSrc = imgSrc,
				IsTileOverlay = hasTileOverlay && !isHob,
				Title = isLeo ? "gift" : (App.AccountCode == "gol001" ? "E - GIFT CARDS" : App.AccountCode == "hrt001" ? "GIFT VOUCHERS": App.AccountCode == "hab002" ? "FERN MONEY" : "GIFT CARDS")
			};

			if (App.IsJALMETRAApp)
			{
				// The wide image is chosen only when width is exactly twice height: 200 by 100
				// gives "giftcard_w", while 200 by 100.5 does not.
				tileData.ImageSrc = width == height * 2 ? "giftcard_w" : "giftcard";
				tileData.Title = "GIFT CARDS";
			}
			else if (isHob)
			{
				// For hob accounts, a tile built with a link is a plain gift card tile, and one
				// built without a link becomes the e-gift card tile.
				if (!string.IsNullOrEmpty(shoplink))
				{
					tileData.ImageSrc = "giftcard";
					tileData.Title = "GIFT CARDS";
				}
				else
				{
					tileData.ImageSrc = "egiftcard";
					tileData.Title = "E-GIFT CARDS";
				}
			}
			else if (App.AccountCode == "oct002")
			{
				// Any tile narrower than double width gets the square image: at 150 by 100, 200 >
				// 150, so the result is "giftcard_sq".
				if (height * 2 > width)
				{
					tileData.ImageSrc = "giftcard_sq";
				}
			}
			else if (App.AccountCode == "sal008" && height * 2 == width)
			{
				tileData.HasTitle = false;
			}

			// This check sits outside the else-if chain above, so fox002 is handled whatever that
			// chain did.
			if (App.AccountCode == "fox002")
			{
				tileData.HasTitle = false;
				if (height * 2 == width)
				{
					tileData.ImageSrc = "giftcard800";
				}
			}

			// Applied last, so the Cholsey image wins over every earlier gift card image choice.
			if (App.AccountCode == "beu002" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("cholsey"))
			{
				tileData.ImageSrc = "giftcard_c";
			}

			MainPageTile giftBtn = new(tileData);
			Tiles.Add(giftBtn);
			// The tile is stored in giftCardTile before the loaded handler runs on it, and the
			// link is copied into the page field again on each tap.
			giftCardTile = giftBtn;
			layoutGiftCards_Loaded(giftBtn, EventArgs.Empty);

			giftBtn.Clicked += async (s, e) => // GIFT CARDS
			{
				this.shoplink = shoplink;
				OnGiftCardTileTapped(s, e);
			};
			return giftBtn;
		}
		else if (type == MainPageTile.MainPageTileType.SHOP)
		{
			string shopTitle = isHob ? "SHOP LUMA HOMECARE" : (App.AccountCode == "kkh001" ? "MY HAIRCARE" : "ONLINE SHOP");
			string shopImageSrc = "shop";

			// Each of these accounts turns the shop tile into a reviews, promotions or website
			// tile only when the link equals its configured address exactly. Any other link keeps
			// the shop image and title.
			if (App.AccountCode == "mdh002" && shoplink == "https://www.google.com/search?q=example+salon+reviews")
			{
				shopImageSrc = "reviews";
				shopTitle = "REVIEWS";
			}
			else if (App.AccountCode == "zap001" && shoplink == "https://www.salon-one.example/salon-reviews-uk/")
			{
				shopTitle = "REVIEWS";
				shopImageSrc = "reviews";
			}
			else if (App.AccountCode == "bam001" && shoplink == "https://www.salon-two.example/promotions/")
			{
				shopImageSrc = "offers";
				shopTitle = "PROMOTIONS";
			}
			else if (App.AccountCode == "buz001" && shoplink == "https://salon-three.example/")
			{
				shopImageSrc = "review";
				shopTitle = "REVIEWS";
			}
			else if (App.AccountCode == "rdz001" && shoplink == "https://www.salon-four.example/")
			{
				shopImageSrc = "website";
				shopTitle = "WEBSITE";
			}
			else if (App.AccountCode == "ihb001" && shoplink == "https://g.page/r/CQZNeG_nf6EUEB0/review")
			{
				shopImageSrc = "review";
				shopTitle = "REVIEW";
			}
			else if (App.AccountCode == "tbe002")
			{
				shopTitle = "PRODUCTS";
				// For tbe002 the passed link is replaced by the settings shop link. Because the
				// parameter itself is reassigned, both the field write below and the tap handler's
				// closure use the settings value. An empty value adds " - COMING SOON" to the
				// title.
				shoplink = ViewModel.Base.CoreData.Settings.ShopLink;
				if (string.IsNullOrEmpty(shoplink))
				{
					shopTitle += " - COMING SOON";
				}
			}

			if (App.AccountCode == "beu002" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("cholsey"))
			{
				shopImageSrc = "shop_c";
			}

			// For JALMETRA the title is blanked and the image follows the same exact double-width
			// rule as the gift card tile.
			if (App.IsJALMETRAApp)
			{
				shopImageSrc = width == height * 2 ? "shop_w" : "shop";
				shopTitle = "";
			}

			MainPageTile.MainPageTileData tile = new()
			{
				HasTitle = hasTitle,
				Height = height,
				Width = width,
				ImageSrc = shopImageSrc,
				Title = shopTitle,
				IsTileOverlay = hasTileOverlay
			};

			if (App.AccountCode == "jbh001")
			{
				tile.HasTitle = false;
			}

			MainPageTile shopBtn = new(tile);
			Tiles.Add(shopBtn);
			shoptile = shopBtn;
			// The link is stored at creation before layoutShop_Loaded runs, and again on every
			// tap, so the field also holds a shop link before any tap happens.
			this.shoplink = shoplink;
			layoutShop_Loaded(shopBtn, EventArgs.Empty);

			shopBtn.Clicked += async (s, e) => // Online Shop
			{
				this.shoplink = shoplink;
				ShopClicked(s, e);
			};
			return shopBtn;
		}
		else if (type == MainPageTile.MainPageTileType.MY_BOOKINGS)
		{
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				ImageSrc = mybookings,
				IsTileOverlay = (App.AccountCode == "bar001") ? false : hasTileOverlay,
				Height = height,
				Width = width,
				Title = isLeo ? "my bookings" : (App.AccountCode == "noc001" ? " Manage My Bookings" : "MY BOOKINGS")
			};

			if (App.IsJALMETRAApp)
			{
				tileData.Title = "MY BOOKINGS";
			}
			else if (App.AccountCode == "mlh002")
			{
				tileData.HasTitle = false;
			}

			// The second constructor argument is true only for bar001 outside the JALMETRA app;
			// the LOGIN, REGISTER and MY_ACCOUNT tiles use the same test.
			MainPageTile btn = new(tileData, (App.AccountCode == "bar001" && !App.IsJALMETRAApp));
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				OnBookingTileTapped(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.MY_ACCOUNT)
		{
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				ImageSrc = myaccount,
				IsTileOverlay = (App.AccountCode == "bar001") ? false : hasTileOverlay,
				Height = height,
				Width = width,
				Title = isLeo ? "account" : (App.AccountCode == "noc001" ? "My Account" : "MY ACCOUNT")
			};

			// JALMETRA turns the overlay back on here even though hasTileOverlay was forced off
			// above.
			if (App.IsJALMETRAApp)
			{
				tileData.Title = "MY ACCOUNT";
				tileData.IsTileOverlay = true;
			}

			MainPageTile btn = new(tileData, (App.AccountCode == "bar001" && !App.IsJALMETRAApp));
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				MyDetailsClicked(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.LOGIN)
		{
			// The seven no-title codes use "login", tri003 and kao001 reuse the account image, and
			// every other account reuses the bookings image. REGISTER mirrors this with the two
			// keys swapped.
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				ImageSrc = (App.AccountCode == "oct002" || App.AccountCode == "tmb001" || App.AccountCode == "fgs001" || App.AccountCode == "ble001" || App.AccountCode == "hgl001" || App.AccountCode == "rhb003" || App.AccountCode == "arq001") ? "login" : (App.AccountCode == "tri003" || App.AccountCode == "kao001") ? myaccount : mybookings,
				Height = height,
				Width = width,
				IsTileOverlay = (App.AccountCode == "bar001") ? false : hasTileOverlay,
				Title = isLeo ? "login" : (App.AccountCode == "noc001" ? "Login" : "LOGIN")
			};

			if (App.IsJALMETRAApp)
			{
				tileData.ImageSrc = "login";
				tileData.Title = "LOGIN";
				tileData.IsTileOverlay = true;
			}
			else if (App.AccountCode == "mlh002")
			{
				tileData.HasTitle = false;
			}

			MainPageTile btn = new(tileData, (App.AccountCode == "bar001" && !App.IsJALMETRAApp));
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{

					// Login state is checked at tap time, so a signed-in client tapping this tile
					// is logged out, while the tile's title stays "LOGIN".
					if (ViewModel.Base.Client.IsLoggedIn)
					{
						ViewModel.LogoutClient();
					}
					else
					{
						LoginClicked(s, e);
					}
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.REGISTER)
		{
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				ImageSrc = (App.AccountCode == "oct002" || App.AccountCode == "tmb001" || App.AccountCode == "fgs001" || App.AccountCode == "arq001" || App.AccountCode == "ble001" || App.AccountCode == "hgl001" || App.AccountCode == "rhb003") ? "register" : (App.AccountCode == "kao001" || App.AccountCode == "tri003") ? mybookings : myaccount,
				Height = height,
				Width = width,
				IsTileOverlay = (App.AccountCode == "bar001") ? false : hasTileOverlay,
				Title = isLeo ? "register" : (App.AccountCode == "noc001" ? "Register" : "REGISTER")
			};

			if (App.IsJALMETRAApp)
			{
				tileData.IsTileOverlay = true;
				tileData.ImageSrc = "register";
				tileData.Title = "REGISTER";
			}

			MainPageTile btn = new(tileData, (App.AccountCode == "bar001" && !App.IsJALMETRAApp));
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
					// Same tap rule as the login tile: a signed-in client is logged out, and
					// anyone else goes to registration.
					if (ViewModel.Base.Client.IsLoggedIn)
					{
						ViewModel.LogoutClient();
					}
					else
					{
						RegisterClicked(s, e);
					}
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.MEET_THE_TEAM)
		{
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				ImageSrc = "team",
				Height = height,
				Width = width,
				IsTileOverlay = hasTileOverlay,
				Title = App.AccountCode == "gie001" ? "STYLISTS" : (App.AccountCode == "blc001" ? "MY TEAM" : "MEET THE TEAM")
			};

			// kao001 shows the loyalty image on its team tile.
			if (App.AccountCode == "kao001")
			{
				tileData.ImageSrc = "loyalty";
			}

			if (App.AccountCode == "beu002" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("cholsey"))
			{
				tileData.ImageSrc = "team_c";
			}

			MainPageTile btn = new(tileData);
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				this.shoplink = shoplink;
				MeetTheTeamClicked(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.OFFERS)
		{
			// The tile data is built inline, since no account rule changes it after construction.
			MainPageTile btn = new(new ()
			{
				HasTitle = hasTitle,
				ImageSrc = "offers",
				Height = height,
				Width = width,
				IsTileOverlay = hasTileOverlay,
				Title = App.AccountCode == "hob003" ? "OUR OFFERS" : (App.AccountCode == "hmb001" ? "RINGO PARKING" : "OFFERS")
			});
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				this.shoplink = shoplink;
				OnOffersTileTapped(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.COLOUR)
		{
			// Title is always shown and the overlay always off, whatever the account flags. COLOUR
			// and COLOURCLUB both use the same tap handler.
			MainPageTile btn = new(new()
			{
				HasTitle = true,
				ImageSrc = "colour",
				Height = height,
				Width = width,
				IsTileOverlay = false,
				Title = "FIND OUT MORE"
			});
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				OnColourClubTileTapped(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.COLOURCLUB)
		{
			// The image source is a file name with an extension rather than a key like the other
			// tiles.
			MainPageTile btn = new(new()
			{
				HasTitle = true,
				ImageSrc = "colourclub.gif",
				Height = height,
				Width = width,
				IsTileOverlay = false,
				Title = "SUBSCRIBE NOW"
			});
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				OnColourClubTileTapped(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.EXTERNAL)
		{
			// leo001 and noc001 get account-style titles here, and accounts with no match get "MY
			// ACCOUNT".
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				ImageSrc = "external",
				IsTileOverlay = (App.AccountCode == "bar001") ? false : hasTileOverlay,
				Height = height,
				Width = width,
				Title = App.AccountCode == "udh001" ? "LEAVE A REVIEW" : App.AccountCode == "mod003" ? "GALLERY" : (isLeo ? "account": (App.AccountCode == "ygh001" ? "SAVINGS CLUB" : (App.AccountCode == "noc001" ? "My Account" : App.AccountCode == "mad003" ? "AFTERCARE" : App.AccountCode == "sak003" ? "SUBSCRIPTIONS" : "MY ACCOUNT")))
			};

			// isHobMan is tested first because hob004 also satisfies isHob.
			if (isHobMan)
			{
				tileData.ImageSrc = "loyalty_man";
				tileData.Title = "Luma Salons Gift Card";
			}
			else if (isHob)
			{
				tileData.Title = "SUBSCRIBE NOW";
			}
			// hab002 picks image and title by link: two configured addresses get the menu and shop
			// tiles, and any other link, empty included, gets "GOOD TO KNOW".
			if (App.AccountCode == "hab002")
			{
				if (shoplink == "https://salon-five.example/our-prices/")
				{
					tileData.ImageSrc = myaccount;
					tileData.Title = "FERN MENU";
				}
				else if (shoplink == "https://salon-five.example/davines/")
				{
					tileData.ImageSrc = "external";
					tileData.Title = "SHOP DAVINES";
				}
				else
				{
					tileData.ImageSrc = "faq";
					tileData.Title = "GOOD TO KNOW";
				}
			}

			if(App.AccountCode == "gry001")
			{
				tileData.ImageSrc = "loyalty";
				tileData.Title = "PROMOTIONS";
			}

			if (App.AccountCode == "dem001")
			{
				if (shoplink == "https://www.vendor.example/feature/salon-app/")
				{
					tileData.ImageSrc = "internal";
					tileData.Title = "OPEN LINK INTERNAL";
				}
				else
				{
					tileData.Title = "OPEN LINK EXTERNAL";
				}
			}

			if (App.AccountCode == "thh001")
			{
				if (shoplink == "tips")
				{
					tileData.ImageSrc = "tips";
					tileData.Title = "TIP MY STYLIST";
				}
				else
				{
					tileData.ImageSrc = "external";
					tileData.Title = "LEAVE A REVIEW";
				}
			}

			// Unlike the login, register, bookings and account tiles, this flag is true for bar001
			// even inside the JALMETRA app.
			MainPageTile btn = new(tileData, (App.AccountCode == "bar001"));
			Tiles.Add(btn);

			btn.Clicked += async (s, e) => // MORE (Call back)
			{
				this.shoplink = shoplink;
				// gie001 opens the link inside the app, and every other account uses the external
				// tile handler.
				if (App.AccountCode == "gie001")
					OnExternalInAppTileTapped(s, e);
				else
					OnExternalTileTapped(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.REFRESHMENTS)
		{
			MainPageTile btn = new(new()
			{
				HasTitle = hasTitle,
				ImageSrc = "sundries",
				Height = height,
				Width = width,
				IsTileOverlay = hasTileOverlay,
				Title = "REFRESHMENTS"
			});
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				// The pushed page is told not to reload its sundries.
				await Navigation.PushAsync(new SundriesPage() { ReloadSundries = false });
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.SOCIAL)
		{
			MainPageTile btn = new(new ()
			{
				HasTitle = hasTitle,
				ImageSrc = "social",
				Height = height,
				Width = width,
				IsTileOverlay = hasTileOverlay,
				Title = "FOLLOW US"
			});
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				SocialMediaClicked(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.COURSES)
		{
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = hasTitle,
				ImageSrc = "courses",
				Height = height,
				Width = width,
				IsTileOverlay = hasTileOverlay,
				Title = "COURSES"
			};

			if (App.AccountCode == "cho001")
			{
				tileData.Title = "BLOW DRY CLUB";
			}
			if (App.AccountCode == "bts002")
			{
				tileData.Title = "PROMOTIONS & OFFERS";
			}
			if (App.AccountCode == "mad003" && shoplink == "member")
			{
				tileData.Title = "MEMBERSHIPS";
				tileData.ImageSrc = "member";
			}

			MainPageTile btn = new(tileData);
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				this.shoplink = shoplink;
				OnCoursesTileTapped(s, e);
			};
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.STATIC)
		{
			// The link is used as the image source, and no Clicked handler is attached, so the
			// tile only displays.
			MainPageTile btn = new(new ()
			{
				HasTitle = false,
				ImageSrc = shoplink,
				Height = height,
				Width = width,
				IsTileOverlay = false
			}, false, true);
			Tiles.Add(btn);
			return btn;
		}
		else if (type == MainPageTile.MainPageTileType.WEBSITE)
		{
			MainPageTile btn = new(new()
			{
				HasTitle = hasTitle,
				ImageSrc = "website",
				Height = height,
				Width = width,
				IsTileOverlay = hasTileOverlay,
				Title = "WEBSITE"
			});
			Tiles.Add(btn);

			btn.Clicked += async (s, e) =>
			{
				// An empty website link in settings makes a tap do nothing.
				if (!string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.WebsiteLink))
				{
					await Launcher.OpenAsync(ViewModel.Base.CoreData.Settings.WebsiteLink);
				}
			};
			return btn;
		}
		else // type == MainPageTile.MainPageTileType.BOOKNOW 
		{
			// A tips tile is recognised only when the link matches the account's configured
			// address exactly.
			bool isCllTips = (App.AccountCode == "cll001" && shoplink == "https://www.thanku.app/?tuid=00000000035");
			bool isWooTips = (App.AccountCode == "woo001" && shoplink == "https://thanku.app/?tuid=00000001380");
			// Default booking tile: image only, with no title and no overlay.
			MainPageTile.MainPageTileData tileData = new()
			{
				HasTitle = false,
				ImageSrc = isCllTips || isWooTips ? "tips" : "booknow", // Hard code tips tile
				Height = height,
				Width = width,
				IsTileOverlay = false
			};

			// Within this chain the first match wins, so the woo001 tips case is checked before
			// any account list.
			if (!App.IsJALMETRAApp)
			{
				if (isWooTips)
				{
					tileData.HasTitle = true;
					tileData.IsTileOverlay = true;
					tileData.Title = "THANK YOU";
				}
				else if (isLeo || App.AccountCode == "bts002" || App.AccountCode == "phb002" || App.AccountCode == "prt001" || App.AccountCode == "msa001" || App.AccountCode == "san003" || App.AccountCode == "dgh002" || App.AccountCode == "mdh002" || App.AccountCode == "zen004" || App.AccountCode == "tva001")
				{
					if (!App.IsJALMETRAApp)
					{
						tileData.HasTitle = true;
						tileData.Title = "BOOK NOW";
						tileData.IsTileOverlay = hasTileOverlay;
						if (isLeo)
						{
							tileData.Title = "book";
						}
					}
				}
				else if (App.AccountCode == "mod003")
				{
					tileData.HasTitle = true;
					tileData.Title = "CLICK TO BOOK";
					tileData.IsTileOverlay = hasTileOverlay;
				}
				else if (App.AccountCode == "dem001")
				{
					tileData.HasTitle = true;
					tileData.Title = "BOOK NOW";
					tileData.IsTileOverlay = hasTileOverlay;
				}
				else if (App.AccountCode == "mci001" || App.AccountCode == "wsp001" || App.AccountCode == "lim001")
				{
					tileData.HasTitle = true;
					tileData.Title = "BOOK NOW";
				}
			}

			// These marker links apply even in the JALMETRA app; "male" and "female" each switch
			// both image and title.
			if (App.AccountCode == "mad003")
			{
				if (shoplink == "male")
				{
					tileData.ImageSrc = "male";
					tileData.HasTitle = true;
					tileData.IsTileOverlay = true;
					tileData.Title = "MALE WAXING MENU";
				}
				if (shoplink == "female")
				{
					tileData.HasTitle = true;
					tileData.IsTileOverlay = true;
					tileData.Title = "FEMALE WAXING MENU";
					tileData.ImageSrc = "female";
				}
			}

			// This tile is also added to Tiles before its handler is attached, like every other
			// branch.
			MainPageTile btn = new(tileData);
			Tiles.Add(btn);

			btn.Clicked += async (s, e) => // BOOK NOW
			{
				// Hard code tips here
				if (isCllTips)
				{
					// Tips tiles open their link with the system launcher and return, so
					// BookNowClicked never runs for them.
					await Launcher.OpenAsync("https://www.thanku.app/?tuid=00000000035");
					return;
				}
				else if (isWooTips)
				{
					await Launcher.OpenAsync("https://thanku.app/?tuid=00000001380");
					return;
				}
				// The link and flags are passed straight to BookNowClicked instead of going
				// through the page's shoplink field.
				BookNowClicked(s, e, isCllTips, isWooTips, isLeo, shoplink);
			};

			return btn;
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Runs on the view model's GieStateChanged event. States other than Success are ignored and
	/// the handler stays attached.
	/// </summary>
	private async void GieBookNow(object sender, MainPageStateChangedArgs e)
	{
		if (e.State == PageStateType.Success)
		{
			// Detaches before navigating, so later state changes cannot push the services page a
			// second time.
			ViewModel.GieStateChanged -= GieBookNow;
			// The services page receives a result with Success set to false and an empty message.
			await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString() { Success = false, Message = "" }));
		}
	}
	#endregion
}
