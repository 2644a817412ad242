/*
 * Builds the home screen's tile layout in MainGrid for the current account. It picks tiles, their
 * sizes and their order from App.AccountCode, the login state and the salon data passed in. Sizes
 * come from the page width that OnSizeAllocated stores in _Width, and almost every tile view is
 * made by GetTile from a tile type, a width, a height and sometimes a string. Before the layout,
 * the method may show one-off popups about expiring loyalty cards or account notices. Every branch
 * clears MainGrid and then adds one child per row, so the child count before an Add is the index
 * of that child's row.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using FFImageLoading.Maui;
using Mopups.Services;
using Plugin.LocalNotification;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace melvoza.Views;
public partial class MainPage2 : BasePage
{
    /// <summary>
    /// Redraws MainGrid from the loaded page data. The JALMETRA app gets its own fixed layout and
    /// returns early, so it skips every popup below. All other apps run the popup checks first.
    /// They then take either one account-specific branch or the shared default branch. The default
    /// branch stacks a first pair, a booking row, extra tiles for some accounts, at most one shop
    /// or gift card section, optional courses and a closing pair of login-dependent tiles. Both
    /// exits await a 200 ms delay before returning.
    /// </summary>
    async Task DrawTiles(Models.MainPageData data)
    {
        try
        {
            // SetAltLogo is tried for only two account codes. Any exception it throws is
            // swallowed, so a logo failure cannot stop the tiles from being drawn.
            if (App.AccountCode == "ggh001" || App.AccountCode == "wkb001") SetAltLogo();
        }
        catch { }
        // The header is re-enabled at the start of every draw, whichever branch follows.
        HeaderGrid.IsEnabled = true;
        if (App.IsJALMETRAApp)
        {
            // The JALMETRA app shows the home salon's name as the page title, using the title's
            // dedicated main-page style.
            PageTitle.IsVisible = true;
            PageTitle.IsJALMETRAMainPageTitle = true;
            PageTitle.Text = AppViewModel.HomeSalon.Salon.Name;
        }
        // Empties Tiles, the list that SetState walks after a successful load to animate views in.
        // This stops views from an earlier layout from staying in that list.
        Tiles.RemoveRange(0, Tiles.Count);
        // Sizes assume MainGrid's 15-unit margin on each side and a 15-unit gap between paired
        // tiles. The full-width tile is the page width minus 30, and two small tiles plus one gap
        // fill that width exactly (2 × small + 15 = big). Example: a _Width of 390 gives a big
        // width of 360 and a small width of (360 / 2) − 7.5 = 172.5.
        var big_tile_width = _Width - 30;
        var small_tile_width = (big_tile_width / 2) - 7.5;
        // A full-width tile is half as tall as it is wide, and a small tile is three quarters as
        // tall as it is wide. With the widths above that gives 180 and 129.375.
        var big_tile_height = big_tile_width * 0.5;
        var small_tile_height = small_tile_width * 0.75;
        // hob003 gets flatter full-width tiles: 360 × 0.435 = 156.6 instead of 180. The small-tile
        // line repeats the default ratio, so small tiles do not change.
        if (App.AccountCode == "hob003")
        {
            big_tile_height = big_tile_width * 0.435;
            small_tile_height = small_tile_width * 0.75;
        }
        // Fixed layout for the JALMETRA app, top to bottom: a MY_SALON and LOYALTY pair, a
        // full-width booking tile, an optional shop and gift card section, an optional courses
        // tile and a closing login-dependent pair. MainGrid's children and rows are cleared first
        // because each draw rebuilds the grid completely.
        if (App.IsJALMETRAApp)
        {
            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;

            // Two columns of the small width plus the 15-unit spacing make a pair exactly as wide
            // as a full-width tile. Every pair grid in this method is built the same way.
            var myTileGrid = new Grid()
            {
                HeightRequest = small_tile_height,
                WidthRequest = big_tile_width,
                ColumnSpacing = 15,
                ColumnDefinitions = new()
                {
                    new ColumnDefinition { Width = small_tile_width },
                    new ColumnDefinition { Width = small_tile_width }
                }
            };
            // The two numbers after the tile are column and then row inside the pair grid. Both
            // tiles sit in row 0, in columns 0 and 1.
            myTileGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
            myTileGrid.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 1, 0);

            // Each row definition is added alongside exactly one child. Adding a second child to
            // the same row would shift the row index of every later tile, because later Adds use
            // the child count as their row.
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            MainGrid.Add(myTileGrid, 0, 0);



            // A one-cell wrapper grid holds the full-width booking tile at the big size.
            var bookNowGrid = new Grid
            {
                HeightRequest = big_tile_height,
                WidthRequest = big_tile_width,
            };
            bookNowGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height));
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            // The row index here is MainGrid.Children.Count, which is 1, because only the pair
            // grid has been added so far.
            MainGrid.Add(bookNowGrid, 0, MainGrid.Children.Count);

            // Gift cards count as available only when the gift card type is not DISABLED and the
            // salon has at least one denomination. With both a shop and gift cards, the two tiles
            // share one row of small tiles. With only one of them, that one gets a full-width
            // tile. With neither, no row is added.
            if (data.HasOnlineShop && AppViewModel.Settings.GiftCardType != Models.GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var miscTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                miscTileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                // The shop tile gets the salon's shop link as its string argument. The gift card
                // tile next to it gets no string.
                miscTileGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, data.OnlineShopLink), 1, 0);
                MainGrid.Add(miscTileGrid, 0, MainGrid.Children.Count);
            }

            else if (data.HasOnlineShop)
            {
                // Shop only: a single full-width SHOP tile with the salon's shop link.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                var shopLink = data.OnlineShopLink;
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, shopLink), 0, MainGrid.Children.Count);
            }


            else if (AppViewModel.Settings.GiftCardType != Models.GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0)
            {
                // Gift cards only: a single full-width GIFTCARDS tile.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }

            // A courses tile is added only when the home salon has a Courses object with at least
            // one course. Courses is checked for null before its list is counted.
            if (AppViewModel.HomeSalon.Courses != null && AppViewModel.HomeSalon.Courses.Courses.Count > 0)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.COURSES, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }

            // The closing pair depends on login state. Logged-in users get WEBSITE and MY_ACCOUNT;
            // everyone else gets REGISTER and LOGIN.
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            var menuTileGrid = new Grid
            {
                HeightRequest = small_tile_height,
                WidthRequest = big_tile_width,
                ColumnSpacing = 15,
                ColumnDefinitions = new()
                {
                    new ColumnDefinition { Width = small_tile_width },
                    new ColumnDefinition { Width = small_tile_width }

                }
            };
            menuTileGrid.Add(GetTile((data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.REGISTER), small_tile_width, small_tile_height), 0, 0);
            menuTileGrid.Add(GetTile((data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.LOGIN), small_tile_width, small_tile_height), 1, 0);
            MainGrid.Add(menuTileGrid, 0, MainGrid.Children.Count);

            // The JALMETRA layout returns here, after the same 200 ms pause as the end of the
            // method. None of the popups or account branches below run for that app.
            await Task.Delay(200);
            return;
        }

        // Each stored popup id is a comma-separated pair. The part before the comma is the storage
        // key for an expiry date, and the part after it is the name shown in the message. An entry
        // fires when its expiry is later than today and less than 60 days away; the fixed lower
        // bound in the test keeps unset dates out.
        foreach (var popupListItem in await LocalStorageService.PopupScheduleStorage.GetIdList())
        {
            // An exception for one entry is swallowed so the remaining entries are still checked.
            // For example, an id with no comma throws when its name part is read.
            try
            {
                var popupListItemBit = popupListItem.Split(",");
                var popupExpiry = await LocalStorageService.PopupScheduleStorage.Get(popupListItemBit[0]);
                // Example: an expiry 20 days ahead passes both tests and the message says 20 days.
                // An expiry 90 days ahead fails the 60-day test, so the entry is kept and checked
                // again on a later draw. A past expiry never fires.
                if (popupExpiry > new DateTime(1970, 1, 1) && popupExpiry > DateTime.Today)
                {
                    if (popupExpiry < DateTime.Today.AddDays(60))
                    {
                        // The entry is deleted before the popup is pushed. A reminder that fired
                        // is therefore not shown again, even if pushing the popup fails.
                        LocalStorageService.PopupScheduleStorage.Delete(popupListItemBit[0]);
                        // The day count is the whole-day difference between the expiry and today,
                        // so it is always between 1 and 59 here.
                        await MopupService.Instance.PushAsync(new PopUps.AlertPopup($"Yikes! {popupListItemBit[1]} card and stamps will expire in {popupExpiry.Subtract(DateTime.Today).Days} days. Hurry and book in before then to keep collecting stamps and earn a treat. If you run out of time, don’t worry, we’ll set up a new card for next time you visit.", "Ok"), true);
                    }
                }
            }
            catch { }
        }
        // Logged-in reg001 users on version "2.0" get a perks reminder. Appending "0" to
        // App.Version at the end of this block turns it into "2.00". From then on the version test
        // fails, so the reminder appears only once while App.Version keeps that value.
        if (App.AccountCode == "reg001" && ViewModel.Base.Client.IsLoggedIn && App.Version == "2.0")
        {
            var returnData = AppViewModel.GetRegisBookingData();
            // A Message of "dontshow" suppresses the popup, but the version is still changed
            // below, so the reminder is not offered again either way.
            if (returnData.Message != "dontshow")
            {
                // The popup's date defaults to today. It is replaced only when the call succeeded
                // and Message parses as a date.
                var dateToUse = DateTime.Today;
                if (returnData.Success && DateTime.TryParse(returnData.Message, out var dt))
                    dateToUse = dt;
                var regisAlert = new PopUps.PerksReminderPopUp(returnData.Success, dateToUse);
                // The popup's Book Now event opens ServicesPage with an unsuccessful
                // BoolPlusString that has an empty message.
                regisAlert.BookNow += async (s, e) =>
                {
                    await Navigation.PushAsync(new ServicesPage(AppViewModel, new BoolPlusString { Success = false, Message = "" }));
                };
                await MopupService.Instance.PushAsync(regisAlert, true);
            }
            App.Version += "0";
        }
        // tay002 shows its new-booking-system notice only to logged-out users, and once per page
        // instance. The flag is set before the popup is pushed, so a second draw that starts while
        // the popup is still opening sees it as already shown.
        if (App.AccountCode == "tay002" && ViewModel.Base.Client.IsLoggedIn == false && NewBookingSystemAlerted == false)
        {
            NewBookingSystemAlerted = true;
            var tayAlert = new PopUps.NewBookingSystemAlertPopup("This is the new booking system." + Environment.NewLine + "Please create a new account!" + Environment.NewLine + "Thank you.", "Close");
            // The notice's Register event opens RegisterPage.
            tayAlert.Register += async (s, e) =>
            {
                await Navigation.PushAsync(new RegisterPage(AppViewModel, false, ""));
            };
            await MopupService.Instance.PushAsync(tayAlert, true);
        }

        // wst001 gets full-width tiles 1.5 times taller, for example 180 becomes 270. This runs
        // after the JALMETRA return, so only the layouts below use the taller size. It affects
        // wst001's first full-width MY_SALON tile in the default branch.
        if (App.AccountCode == "wst001")
        {
            big_tile_height *= 1.5;
        }
        // hob003 has its own layout. Its subscription popup appears only from a fixed start date
        // on, and only until HOBSubPopStorage records that it has been shown.
        if (App.AccountCode == "hob003")
        {
            if (DateTime.Today >= new DateTime(2024, 9, 30))
            {
                if (await LocalStorageService.HOBSubPopStorage.HasShown() == false)
                {
                    await MopupService.Instance.PushAsync(new PopUps.AlertPopup("Join THE BLOW DRY CLUB today & feel amazing with unlimited blow dries from just £150 per month!", "Ok"), true);
                    LocalStorageService.HOBSubPopStorage.Save(true);
                }
            }


            // First pair: MY_BOOKINGS for logged-in users or LOGIN otherwise, next to GIFTCARDS.
            var myTileGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            myTileGrid.Add(AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height), 0, 0);
            myTileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);

            // Second pair: a small BOOK_NOW tile beside OFFERS. There is no full-width booking
            // tile in this layout.
            var bigMenuGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            bigMenuGrid.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height), 0, 0);
            bigMenuGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height), 1, 0);

            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            // MainGrid is reset only after both pair grids are built, and just before they are
            // added.
            MainGrid.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            // The first two rows are Auto, so each takes the small tile height that its pair grid
            // requests. The full-width rows below use fixed heights, which are the flatter hob003
            // height worked out earlier.
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.Add(myTileGrid, 0, 0);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.Add(bigMenuGrid, 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            // This SHOP tile and the GIFTCARDS tile further down get fixed external links instead
            // of the salon's shop link.
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon01.example?utm_source=app&utm_medium=affiliate&utm_campaign=affiliate_app"), 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            // COLOURCLUB, EXTERNAL and POINTS follow as full-width rows in that order, each using
            // the default tile behaviour, since no string is passed.
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.COLOURCLUB, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.POINTS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            // The last hob003 row pairs a linked GIFTCARDS tile with SOCIAL. GIFTCARDS therefore
            // appears twice in this layout, with and without a link.
            var smGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            smGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://www.salon01.example/collections/gift-cards/products/salon-gift-card-1"), 0, 0);
            smGrid.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height), 1, 0);
            MainGrid.Add(smGrid, 0, MainGrid.Children.Count);


        }
        else if (App.AccountCode == "hob004")
        {


            // hob004 layout, top to bottom: MY_BOOKINGS or LOGIN with GIFTCARDS, an Auto row
            // holding a full-width booking tile, SHOP with OFFERS, and a linked GIFTCARDS tile
            // with SOCIAL. Unlike hob003 it shows no popup.
            var bigMenuGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            var btn = (AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height));
            bigMenuGrid.Add(btn, 0, 0);
            bigMenuGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);

            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.Add(bigMenuGrid, 0, 0);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // This Auto row takes the booking tile's own height, which is the big tile height.
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

            var newGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            // The SHOP tile here gets a fixed link rather than data.OnlineShopLink, so it appears
            // whether or not the salon has an online shop.
            newGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.salon01.example/collections/mens"), 0, 0);
            newGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height), 1, 0);
            MainGrid.Add(newGrid, 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            var skGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            skGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://www.salon01.example/collections/gift-cards/products/gift-card-in-salon-only"), 0, 0);
            skGrid.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height), 1, 0);
            MainGrid.Add(skGrid, 0, MainGrid.Children.Count);


        }
        else if (App.AccountCode == "hrt001")
        {
            // hrt001 layout, top to bottom: LOYALTY with GIFTCARDS, a full-width booking tile,
            // MY_SALON with a SHOP tile on the salon's link, and a login-dependent pair. Every row
            // height is fixed rather than Auto.
            var tileGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            var numberOne = GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height);
            tileGrid.Add(numberOne, 0, 0);
            tileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);

            var tileGridTwo = new Grid
            {
                ColumnSpacing = 15,
                HeightRequest = big_tile_height,
                WidthRequest = big_tile_width
            };
            // The booking tile fills the one-cell wrapper at the big size.
            tileGridTwo.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, 0);

            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            MainGrid.Add(tileGrid, 0, 0);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(tileGridTwo, 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

            var newGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            newGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
            // The SHOP tile is added even when the salon has no online shop. It then gets whatever
            // data.OnlineShopLink holds.
            newGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, data.OnlineShopLink), 1, 0);
            MainGrid.Add(newGrid, 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            var bsGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };


            // Logged-in users get MY_BOOKINGS and MY_ACCOUNT; logged-out users get LOGIN and
            // REGISTER.
            bsGrid.Add(AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height), 0, 0);
            bsGrid.Add(AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_ACCOUNT, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height), 1, 0);
            MainGrid.Add(bsGrid, 0, MainGrid.Children.Count);

        }
        else if (App.AccountCode == "tri003")
        {
            // tri003 layout, top to bottom: MY_BOOKINGS or LOGIN with MY_SALON, a booking row,
            // GIFTCARDS with SHOP, and then LOYALTY with MY_ACCOUNT or REGISTER.
            var gridZero = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            var numberOne = AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height);
            gridZero.Add(numberOne, 0, 0);
            gridZero.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 1, 0);

            var gridOne = new Grid { ColumnSpacing = 15, HeightRequest = big_tile_height, WidthRequest = big_tile_width };
            gridOne.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height), 0, 0);


            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            MainGrid.Add(gridZero, 0, 0);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(gridOne, 0, MainGrid.Children.Count);


            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

            var gridTwo = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            gridTwo.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
            // Without an online shop, the SHOP tile is still added but gets an empty string
            // instead of a link.
            var shopLink = data.HasOnlineShop ? data.OnlineShopLink : "";
            gridTwo.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, shopLink), 1, 0);
            MainGrid.Add(gridTwo, 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

            var grid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            grid.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 0, 0);

            // The right tile depends on login state: MY_ACCOUNT when logged in, REGISTER
            // otherwise.
            grid.Add(AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_ACCOUNT, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height), 1, 0);

            MainGrid.Add(grid, 0, MainGrid.Children.Count);
        }

        else if (App.AccountCode == "sar001")
        {
            // sar001 layout, top to bottom: MY_BOOKINGS or LOGIN with LOYALTY, a full-width
            // booking tile in an Auto row, a full-width OFFERS tile, and then MY_SALON with
            // MY_ACCOUNT or LOGIN.
            var gridZero = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            var numberOne = AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height);
            gridZero.Add(numberOne, 0, 0);
            gridZero.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 1, 0);

            var gridOne = new Grid
            {
                HeightRequest = big_tile_height,
                WidthRequest = big_tile_width,
            };
            gridOne.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height));

            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            // The first two rows are Auto and take the heights requested by their wrapper grids.
            // The OFFERS row is fixed at the big height.
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.Add(gridZero, 0, 0);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.Add(gridOne, 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            var menuTileGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            menuTileGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
            menuTileGrid.Add(GetTile((AppViewModel.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.LOGIN), small_tile_width, small_tile_height), 1, 0);
            MainGrid.Add(menuTileGrid, 0, MainGrid.Children.Count);


        }

        else if (App.AccountCode == "leo001")
        {
            // leo001 layout, top to bottom: MY_SALON with MY_ACCOUNT or REGISTER, a full-width
            // booking tile, a full-width MY_BOOKINGS or LOGIN tile, and then LOYALTY with
            // GIFTCARDS.
            var gridZero = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            var registerTile = (AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_ACCOUNT, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height));
            gridZero.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
            gridZero.Add(registerTile, 1, 0);

            var gridOne = new Grid
            {
                HeightRequest = big_tile_height,
                WidthRequest = big_tile_width,
            };
            gridOne.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height));


            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.Add(gridZero, 0, 0);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.Add(gridOne, 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });

            // The login-dependent full-width tile goes into the fixed-height row added just above
            // it. It is MainGrid's third child, so it lands in row 2.
            var numberOne = (AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, big_tile_width, big_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, big_tile_width, big_tile_height));
            MainGrid.Add(numberOne, 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            var gridOther = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            gridOther.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 0, 0);
            gridOther.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);
            MainGrid.Add(gridOther, 0, MainGrid.Children.Count);

        }
        else if (App.AccountCode == "mdh002")
        {
            // mdh002 uses only full-width tiles: booking, a SHOP tile with a fixed external link,
            // the salon's own shop if it has one, LOYALTY and MY_SALON. That makes five rows with
            // an online shop and four without.
            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.google.com/search?hl=en-GB&gl=uk&q=salon+reviews&ludocid=17590588727135708776&lsig=AB86z5WwUxWHSCSrlBQuMJQhgtMQ&ibp=gwp%3B0,7&mat=CRjcPTj8oA6DElcBNqvzOnJc-yz04XU-Nz6T-lYy0HF-XpyO_IYgKOX71Aazn8UB889sYpEj4oZGdRvHo3q1RgoCZZ3TEvi_ob_7p-GsQM0HoLDe3iqffwYnmp5E4S4Z0t8#lkt=LocalPoiReviews&lpg=cid:CgIgAQ%3D%3D"), 0, MainGrid.Children.Count);
            if (data.HasOnlineShop)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, data.OnlineShopLink), 0, MainGrid.Children.Count);
            }
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

        }
        else if (App.AccountCode == "noc001")
        {
            // noc001 layout: three full-width tiles (booking, MY_ACCOUNT or REGISTER, and POINTS),
            // then a pair of MY_SALON with WEBSITE or LOGIN.
            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile((AppViewModel.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER), big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.POINTS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

            var gridOther = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
            gridOther.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
            gridOther.Add(GetTile((AppViewModel.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.LOGIN), small_tile_width, small_tile_height), 1, 0);
            // The row for the final pair is added after the pair grid is built but before the grid
            // is placed. Its index is still the current child count, 3.
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
            MainGrid.Add(gridOther, 0, MainGrid.Children.Count);

        }

        else if (App.AccountCode == "mad003")
        {
            // mad003 layout. VerticalOptions is Start rather than StartAndExpand, and the pair
            // grids set no size requests, so their height comes only from the row definitions.
            // Several strings passed to GetTile here are keywords such as "member", "male",
            // "female" or "oll" rather than links; what each keyword does is decided by GetTile.
            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.Start;
            MainGrid.RowDefinitions.Add(new() { Height = small_tile_height });

            var threeGrid = new Grid { ColumnSpacing = 15 };

            threeGrid.ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } };
            // First pair: a COURSES tile with a keyword and an EXTERNAL tile with a fixed link.
            threeGrid.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height, "member"), 0, 0);
            threeGrid.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://salon02.example/aftercare-tips/"), 1, 0);
            MainGrid.Add(threeGrid, 0, MainGrid.Children.Count);
            MainGrid.RowDefinitions.Add(new() { Height = big_tile_height });
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new() { Height = small_tile_height });
            var threeGridTwo = new Grid { ColumnSpacing = 15 };

            threeGridTwo.ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } };
            // The two small BOOK_NOW tiles differ only in the keyword string they pass. They sit
            // below a full-width BOOK_NOW tile that passes no string.
            threeGridTwo.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height, "male"), 0, 0);
            threeGridTwo.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height, "female"), 1, 0);
            MainGrid.Add(threeGridTwo, 0, MainGrid.Children.Count);

            MainGrid.RowDefinitions.Add(new() { Height = big_tile_height });
            // A full-width STATIC tile sits between the two lower pairs.
            MainGrid.Add(GetTile(MainPageTile.MainPageTileType.STATIC, big_tile_width, big_tile_height, "oll"), 0, MainGrid.Children.Count);


            MainGrid.RowDefinitions.Add(new() { Height = small_tile_height });
            var threeGridThree = new Grid { ColumnSpacing = 15 };

            threeGridThree.ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } };

            // The last pair passes the same two keywords to GIFTCARDS and COURSES tiles.
            threeGridThree.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "male"), 0, 0);
            threeGridThree.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height, "female"), 1, 0);
            MainGrid.Add(threeGridThree, 0, MainGrid.Children.Count);
        }
        else
        {
            // Shared layout for every other account. The first row is chosen by account code. Next
            // comes a booking row, or spi005's own pair. After that come extra tiles for specific
            // accounts and at most one section from the shop and gift card else-if chain. Courses
            // may follow, and most accounts end with a closing pair of login-dependent tiles.
            MainGrid.RowSpacing = 15;
            MainGrid.Margin = new Thickness(15);
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();
            MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;

            // hai074 first row: MY_ACCOUNT or REGISTER on the left. On the right it shows LOGIN
            // when logged out; when logged in it shows POINTS if points are enabled in settings,
            // otherwise LOYALTY.
            if (App.AccountCode == "hai074")
            {
                var twoGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
                var registerTile = (AppViewModel.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_ACCOUNT, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height));
                twoGrid.Add(registerTile, 0, 0);
                twoGrid.Add(GetTile((!AppViewModel.Client.IsLoggedIn ? MainPageTile.MainPageTileType.LOGIN : AppViewModel.Settings.IsPointsEnabled ? MainPageTile.MainPageTileType.POINTS : MainPageTile.MainPageTileType.LOYALTY), small_tile_width, small_tile_height), 1, 0);
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                MainGrid.Add(twoGrid, 0, 0);
            }
            else if (App.AccountCode == "bts002")
            {
                // bts002 first row: MY_ACCOUNT or REGISTER with LOYALTY.
                var twoGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
                twoGrid.Add(GetTile((AppViewModel.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER), small_tile_width, small_tile_height), 0, 0);
                twoGrid.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 1, 0);
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                MainGrid.Add(twoGrid, 0, 0);
            }

            else if (App.AccountCode == "wst001" || App.AccountCode == "alc002")
            {
                // wst001 and alc002 start with one full-width MY_SALON tile. For wst001 this tile
                // uses the 1.5× height set earlier.
                var bigGrid = new Grid { ColumnSpacing = 0, HeightRequest = big_tile_height, WidthRequest = big_tile_width };
                bigGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, big_tile_width, big_tile_height), 0, 0);

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(bigGrid, 0, 0);
            }

            else if (App.AccountCode == "ble001" || App.AccountCode == "his001" || App.AccountCode == "sal008" || App.AccountCode == "spo002" || (App.AccountCode == "tbe002" && !data.HasOnlineShop))
            {
                // The same full-width MY_SALON start applies to these accounts, and to tbe002 only
                // when it has no online shop. A tbe002 salon with a shop falls through to the
                // generic pair below, where its right tile becomes SHOP with the salon's link.
                var bigGrid = new Grid { ColumnSpacing = 0, HeightRequest = big_tile_height, WidthRequest = big_tile_width };
                bigGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, big_tile_width, big_tile_height), 0, 0);

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(bigGrid, 0, 0);
            }
            else if (App.AccountCode == "kkh001")
            {
                // kkh001 first row: MY_SALON with WEBSITE for logged-in users or REGISTER
                // otherwise.
                var salonLoyaltyGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
                salonLoyaltyGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
                salonLoyaltyGrid.Add(GetTile((AppViewModel.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.REGISTER), small_tile_width, small_tile_height), 1, 0);

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                MainGrid.Add(salonLoyaltyGrid, 0, 0);
            }
            else if (App.AccountCode == "fgs001")
            {

                // fgs001 starts with a single full-width EXTERNAL tile carrying a fixed link
                // instead of a pair.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, big_tile_width, big_tile_height, "http://bit.ly/45CSeSo"), 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "gie001")
            {
                // gie001 reads the cached salon list and collects every salon id in list order.
                var gieMySalonGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };

                var apiSalonsLite = await LocalStorageService.APISalonsLiteData.Get();
                List<string> salonIDs = new();
                foreach (var item in apiSalonsLite.Salons)
                {
                    salonIDs.Add(item.SalonID);
                }

                // MY_SALON tiles, one per salon with the salon id as the string, are added only
                // when exactly two ids were collected. The column is the pair grid's current child
                // count, so the first salon lands in column 0 and the second in column 1. With any
                // other count the pair grid stays empty, but its row is still added.
                if (salonIDs.Count == 2)
                {
                    foreach (var item in salonIDs)
                    {
                        gieMySalonGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height, item), gieMySalonGrid.Children.Count, 0);
                    }
                }

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                MainGrid.Add(gieMySalonGrid, 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode != "mad003")
            {
                // Generic first pair. The left tile is MY_SALON, or LOYALTY for ani001 and arc002;
                // the right tile starts as LOYALTY.
                var twoGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
                var regTile = MainPageTile.MainPageTileType.MY_SALON;
                if (App.AccountCode == "ani001" || App.AccountCode == "arc002")
                {
                    regTile = MainPageTile.MainPageTileType.LOYALTY;
                }
                twoGrid.Add(GetTile(regTile, small_tile_width, small_tile_height), 0, 0);
                // Each if below tests different account codes, so at most one of them replaces the
                // right tile's type. Some of them depend on data as well: gol001 and zen004 switch
                // only when their data test passes.
                var loyaltyTileType = MainPageTile.MainPageTileType.LOYALTY;

                if (App.AccountCode == "smh003" || App.AccountCode == "hai003")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "asa001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.GIFTCARDS;
                }
                if (App.AccountCode == "sbk001" || App.AccountCode == "tbe002")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.SHOP;
                }
                if (App.AccountCode == "dac001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.GIFTCARDS;
                }
                if (App.AccountCode == "mbb001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.GIFTCARDS;
                }
                if (App.AccountCode == "hgl001" || App.AccountCode == "eob001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "wkb001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "bce001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "shb001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "cbr002")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "gie001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.MEET_THE_TEAM;
                }
                if (App.AccountCode == "hrt001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.GIFTCARDS;
                }
                if (App.AccountCode == "ajh001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.MEET_THE_TEAM;
                }
                if (App.AccountCode == "kli001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "kao001" || App.AccountCode == "luk002")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.MEET_THE_TEAM;
                }
                if (App.AccountCode == "gry001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.EXTERNAL;
                }
                // gol001 switches to COURSES only when the data has a non-null course list with at
                // least one course. Otherwise it keeps LOYALTY.
                if (App.AccountCode == "gol001" && data.Courses_Data != null && data.Courses_Data.Courses != null && data.Courses_Data.Courses.Count > 0)
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.COURSES;
                }
                if (App.AccountCode == "hab002")
                {
                    // hab002 uses a login-dependent right tile: MY_ACCOUNT when logged in,
                    // REGISTER otherwise.
                    loyaltyTileType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER;
                }
                if (App.AccountCode == "dic001" || App.AccountCode == "elb001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.SOCIAL;
                }
                if (App.AccountCode == "ani001" || App.AccountCode == "arc002" || App.AccountCode == "lps002")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "thh001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.POINTS;
                }
                if (App.AccountCode == "ygh001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.EXTERNAL;
                }
                if (App.AccountCode == "gtb002")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.SOCIAL;
                }
                // zen004 switches to SHOP only when a shop link is present; with a null or empty
                // link it keeps LOYALTY.
                if (App.AccountCode == "zen004" && !string.IsNullOrEmpty(data.OnlineShopLink))
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.SHOP;
                }
                if (App.AccountCode == "udh001")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.EXTERNAL;
                }
                if (App.AccountCode == "ech002")
                {
                    loyaltyTileType = MainPageTile.MainPageTileType.COURSES;
                }
                if (App.AccountCode == "rhb003")
                {
                    loyaltyTileType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER;

                }
                // String for the right tile; the first matching condition wins. sbk001 and zen004
                // get the shop link, and gry001 and ygh001 get fixed links. udh001 gets one of two
                // links, picked by whether the lower-cased home salon name contains one of two
                // substrings. tbe002 with a shop gets the shop link. Everyone else gets an empty
                // string, including a udh001 salon whose name matches neither substring.
                var loyaltyLink = (App.AccountCode == "sbk001" || App.AccountCode == "zen004") ? data.OnlineShopLink :
                    (App.AccountCode == "gry001") ? "https://salon03.example/promotions/" :
                    (App.AccountCode == "ygh001") ? "https://savings-club.salon04.example/" :
                    (App.AccountCode == "udh001" && AppViewModel.HomeSalon.Salon.Name.ToLower().Contains("solent")) ? "https://www.google.com/search?client=safari&sca_esv=ea2cb3181ae7dcdc&sca_upv=1&q=salon+reviews&uds=ADvngMi0bTU_4h28iSJw3jGI1V6zh-8Rm0ou7CzhgtAKfS5rDQ9DHAz5wmE2ZgLAxv3cKqhGUwWEmiiRrtoLncmWkEN9YcyG5tnjC12CZPE3tht52xcw8-HtYdgH6JYqb0N3vR7XRfBxIESYRkBbqEXXoh_JUDZ7dwhbDZ-nw_iH3dMW0-rRBOIflI9hQE8nLWFdVwDzQSV6bQf4-6os5NS9atKeHhpnXBwMI6uX0K7xCKPv8iRSunjfTAko4-GW-AZ8mZ8y9wxrg0DU_2FF4hgB2Znw-CUgQS_93ugVX2pBEULp8pkWBv-nnaHqCsSrc9qMSYu-mDU4irEMw2zbLr3_t3bSTZYpl4ADCOi8S4rfZNbALthXPB4hoyfWj5bClc4pn6vX1H3mMGg0cA5EnzxLEbezK0hHowc-a0OitGrvl0yVUtWC6oMAMFmoGOgzdSbcQ5O6Eh20Sh8bpR81c3CwWTvw8LhhKAipi6pUa5UDPgvyawaM-2o&si=ACC90nzcy7sviKw0NTZoUBUzhQehr3jouizIrVSf6avWI23m1bbgqruAaV8tmnHG3yqKoK32HVK68tnAjvgnB5_1Yb4OSui-oeKOvxWBW1g0qG5gNCuLeGexgreyXE2Io21fXcHo0Deo&sa=X&ictx=1&lei=SLTHZr6ICoy0hbIPoIrZqA4" :
                    (App.AccountCode == "udh001" && AppViewModel.HomeSalon.Salon.Name.ToLower().Contains("water")) ? "https://www.google.com/localservices/preprofile?spp=CgsvZy8xdHBjN2Y4XxoUEhIJJ2t11VVAdEgRhArPgA0i1J86PFdoZ1FBU0lVZDJGMFpYSnNiMjkyYVd4c1pTQnpZV3h2Ym5PcUFRNFFBU29LSWdaellXeHZibk1vQUE9PQ%3D%3D&scp=ChFnY2lkOmJlYXV0eV9zYWxvbhIUEhIJJ2t11VVAdEgRhArPgA0i1J8aBnNhbG" :
                    (App.AccountCode == "tbe002" && data.HasOnlineShop) ? data.OnlineShopLink :
                    "";
                // The right tile goes in column 1. The whole pair is MainGrid's first child, in
                // row 0.
                twoGrid.Add(GetTile(loyaltyTileType, small_tile_width, small_tile_height, loyaltyLink), 1, 0);
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                MainGrid.Add(twoGrid, 0, 0);
            }
            // spi005 follows with BOOK_NOW and GIFTCARDS sharing a row. It also gets a full-width
            // SHOP tile with a fixed link, but only when the salon has no online shop of its own.
            // Every other account gets a full-width booking slot instead.
            if (App.AccountCode == "spi005")
            {
                var twoGridTwo = new Grid { HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnSpacing = 15, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };
                twoGridTwo.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height), 0, 0);
                twoGridTwo.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                MainGrid.Add(twoGridTwo, 0, MainGrid.Children.Count);
                if (!data.HasOnlineShop)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://salon06.example/"), 0, MainGrid.Children.Count);
                }

            }
            else
            {
                var bigGrid = new Grid { HeightRequest = big_tile_height, WidthRequest = big_tile_width };
                // gie001 fills the booking slot with a STATIC tile carrying a fixed link. All
                // other accounts get BOOK_NOW with an empty string.
                bigGrid.Add(GetTile((App.AccountCode == "gie001") ? MainPageTile.MainPageTileType.STATIC : MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height, (App.AccountCode == "gie001") ? "https://shop.salon05.example/" : ""), 0, 0);
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(bigGrid, 0, MainGrid.Children.Count);
            }
            // A run of independent if blocks follows, each adding tiles for specific accounts. An
            // account can match more than one block, and its tiles then appear in the order the
            // blocks are written.
            if (App.AccountCode == "lim001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.POINTS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            // These five accounts get a full-width MEET_THE_TEAM tile after the booking slot.
            if (App.AccountCode == "his001" || App.AccountCode == "blc001" || App.AccountCode == "prt001" || App.AccountCode == "beu002" || App.AccountCode == "ots002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "dgh002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon07.example/shop/"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "spr002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://shop.salon08.example/"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "jac002")
            {
                // jac002 gets a fixed shop link only as a fallback when the salon has no online
                // shop.
                if (!data.HasOnlineShop)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://salon09.example/products/"), 0, MainGrid.Children.Count);
                }
            }

            if (App.AccountCode == "mci001")
            {

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon10.example/online-store/"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "bec001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            // tsy001 gets a gift card tile with a fixed external link, but only while in-app gift
            // cards are DISABLED.
            if (App.AccountCode == "tsy001" && AppViewModel.Settings.GiftCardType == Models.GiftCardType.DISABLED)
            {

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height, "https://www.salon11.example/gift-vouchers"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "hmb001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height, "https://myringgo.co.uk/bookparking/9448"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "hlg001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height, "https://www.salon12.example/offers/"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "agh001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height, "https://salon13.example/offers/"), 0, MainGrid.Children.Count);
            }
            // gie001, vgl001 and pps001 share a pair with a linked GIFTCARDS tile. The right tile
            // is MY_ACCOUNT or REGISTER for gie001 and STATIC for the other two.
            if (App.AccountCode == "gie001" || App.AccountCode == "vgl001" || App.AccountCode == "pps001")
            {
                var giftCardLinkGrid = new Grid { ColumnSpacing = 15, HeightRequest = small_tile_height, WidthRequest = big_tile_width, ColumnDefinitions = new() { new() { Width = small_tile_width }, new() { Width = small_tile_width } } };

                giftCardLinkGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://giftcards.salon05.example/"), 0, 0);
                giftCardLinkGrid.Add(GetTile((App.AccountCode == "gie001") ? (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER) : MainPageTile.MainPageTileType.STATIC, small_tile_width, small_tile_height), 1, 0);
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                MainGrid.Add(giftCardLinkGrid, 0, MainGrid.Children.Count);
                // gie001 also gets a full-width MEET_THE_TEAM tile below that pair.
                if (App.AccountCode == "gie001")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                }
            }
            if (App.AccountCode == "dhs002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "khh001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "reg001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://salon14.example/collections/all-products"), 0, MainGrid.Children.Count);
            }
            // kkh001 gets two full-width tiles here: SHOP with a fixed link, then GIFTCARDS.
            if (App.AccountCode == "kkh001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon15.example/shop/"), 0, MainGrid.Children.Count);

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            // zap001 pairs GIFTCARDS with a SHOP tile that carries a fixed external link.
            if (App.AccountCode == "zap001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var shopTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.salon16.example/salon-reviews-uk/"), 1, 0);
                MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "bam001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon17.example/promotions/"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "hcb001")
            {

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            // From here an else-if chain picks at most one section, and the first match stops the
            // chain. An account handled by an earlier branch never reaches the generic shop and
            // gift card branches further down. That applies to tay002, kao001, mbb001, fgs001 and
            // chd003, and to asa001 when it has both a shop and courses.
            if (App.AccountCode == "tay002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                var bigGrid = new Grid { ColumnSpacing = 0, HeightRequest = big_tile_height, WidthRequest = big_tile_width };
                bigGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, 0);
                MainGrid.Add(bigGrid, 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "asa001" && data.HasOnlineShop && data.Courses_Data != null && data.Courses_Data.Courses != null && data.Courses_Data.Courses.Count > 0)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var shopTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height), 0, 0);
                var shopLink = data.OnlineShopLink;
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, shopLink), 1, 0);
                MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "kao001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "mbb001")
            {
                // mbb001's pair shows LOYALTY and POINTS side by side. Its first row already put
                // GIFTCARDS on the right.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                var shopTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 0, 0);
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.POINTS, small_tile_width, small_tile_height), 1, 0);
                MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "fgs001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var shopTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                // fgs001's pair puts GIFTCARDS beside MY_SALON, below the full-width EXTERNAL tile
                // it started with.
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 1, 0);
                MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "chd003")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var shopTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                // chd003's pair has a SHOP tile and an OFFERS tile, both on fixed links.
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.salon18.example/shop"), 0, 0);
                var offersLink = "https://www.salon18.example/news";
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, offersLink), 1, 0);
                MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
            }
            else if (((data.HasOnlineShop && AppViewModel.Settings.GiftCardType != Models.GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0) && App.AccountCode != "tbe002" && App.AccountCode != "dgh002" && App.AccountCode != "mci001" && App.AccountCode != "kkh001" && App.AccountCode != "dac001") ||
                App.IsPromoApp)
            {
                // cho001 makes this row and both of its tiles taller: small width × 1.25 instead
                // of small width × 0.75. With a 172.5 small width that is 215.625 instead of
                // 129.375.
                var isCho = (App.AccountCode == "cho001");

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = isCho ? (small_tile_width * 1.25) : small_tile_height });
                var twingrid = new Grid
                {
                    HeightRequest = isCho ? (small_tile_width * 1.25) : small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };

                twingrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, (isCho ? (small_tile_width * 1.25) : small_tile_height)), 0, 0);
                // ico001 and the promo app use a fixed shop link; all others use the salon's own
                // shop link.
                var shopLink = (App.AccountCode == "ico001" || App.IsPromoApp) ? "https://salon19.example/shop/" : data.OnlineShopLink;
                twingrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, (isCho ? (small_tile_width * 1.25) : small_tile_height), shopLink), 1, 0);
                MainGrid.Add(twingrid, 0, MainGrid.Children.Count);

            }

            else if (App.AccountCode == "tom002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var shopTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                // tom002 puts SHOP on its salon link beside COURSES. tom002 is left out of the
                // generic courses row further down.
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, data.OnlineShopLink), 0, 0);
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height), 1, 0);
                MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "hus002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var shopTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                // hus002's pair uses fixed links for both GIFTCARDS and OFFERS.
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://www.salon20.example/gift-vouchers/"), 0, 0);
                shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, "https://www.salon20.example/promotions/"), 1, 0);
                MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
            }
            else if (App.AccountCode == "zen004")
            {
                // zen004 gets a full-width GIFTCARDS tile with a fixed link. Its first row may
                // already show SHOP.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                var bigGrid = new Grid { HeightRequest = big_tile_height, WidthRequest = big_tile_width };
                bigGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height, "https://vouchers.salon21.example/app/"), 0, 0);
                MainGrid.Add(bigGrid, 0, MainGrid.Children.Count);
            }
            else if (!data.HasOnlineShop && App.AccountCode == "jbh001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon22.example/offers/"), 0, MainGrid.Children.Count);
            }
            else if (data.HasOnlineShop && App.AccountCode != "dgh002" && App.AccountCode != "tbe002" && App.AccountCode != "mci001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                var shopLink = (App.AccountCode == "ico001") ? "https://salon19.example/shop/" : data.OnlineShopLink;
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, shopLink), 0, MainGrid.Children.Count);
            }
            else if (AppViewModel.Settings.GiftCardType != Models.GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0 &&
                App.AccountCode != "spi005" && App.AccountCode != "tbe002" && App.AccountCode != "hus002" && App.AccountCode != "asa001" && App.AccountCode != "kkh001" && App.AccountCode != "zap001" && App.AccountCode != "dgh002" && App.AccountCode != "mci001" && App.AccountCode != "dac001")
            {
                if (App.AccountCode == "leh001" || App.AccountCode == "grm001" || App.AccountCode == "ygh001")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                    var shopTileGrid = new Grid
                    {
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnSpacing = 15,
                        ColumnDefinitions = new()
                        {
                            new ColumnDefinition { Width = small_tile_width },
                            new ColumnDefinition { Width = small_tile_width }

                        }
                    };
                    shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, data.OnlineShopLink), 0, 0);
                    // ygh001 pairs gift cards with a SHOP tile on a fixed link; leh001 and grm001
                    // get SOCIAL instead.
                    if (App.AccountCode == "ygh001")
                    {
                        var button = GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.salon04.example/shop/");
                        shopTileGrid.Add(button, 1, 0);
                    }
                    else
                    {
                        shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height), 1, 0);
                    }
                    MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "hab002")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                    var shopTileGrid = new Grid
                    {
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnSpacing = 15,
                        ColumnDefinitions = new()
                        {
                            new ColumnDefinition { Width = small_tile_width },
                            new ColumnDefinition { Width = small_tile_width }

                        }
                    };
                    // hab002's left tile receives the shop link string even though its type is
                    // MEET_THE_TEAM. The right tile is EXTERNAL with a fixed link.
                    shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, small_tile_width, small_tile_height, data.OnlineShopLink), 0, 0);
                    var button = GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://salon27.example/davines/");
                    shopTileGrid.Add(button, 1, 0);
                    MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
                }
                else
                {
                    // sak003 adds a full-width COURSES tile when the data holds at least one
                    // course. The checks run in order, so a null Courses_Data or a null list is
                    // never counted.
                    if (App.AccountCode == "sak003" && data.Courses_Data != null && data.Courses_Data.Courses != null && data.Courses_Data.Courses.Count > 0)
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                        MainGrid.Add(GetTile(MainPageTile.MainPageTileType.COURSES, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }
                    // A sak003 salon whose lower-cased name contains a fixed phrase gets gift
                    // cards paired with an EXTERNAL tile on a fixed link. Every other account
                    // reaching this point gets a single full-width GIFTCARDS tile.
                    if (App.AccountCode == "sak003" && data.Name.ToLower().Contains("newark beauty"))
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                        var shopTileGrid = new Grid
                        {
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnSpacing = 15,
                            ColumnDefinitions = new()
                            {
                                new ColumnDefinition { Width = small_tile_width },
                                new ColumnDefinition { Width = small_tile_width }

                            }
                        };
                        shopTileGrid.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, data.OnlineShopLink), 0, 0);
                        var button = GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://portal.vendor.example/BookingPortal/dist/?salonid=598df0a8-370f-48ee-915b-43b117d2f960&tab=subscriptions");
                        shopTileGrid.Add(button, 1, 0);
                        MainGrid.Add(shopTileGrid, 0, MainGrid.Children.Count);
                    }
                    else
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                        var referFriendTileType = MainPageTile.MainPageTileType.GIFTCARDS;
                        MainGrid.Add(GetTile(referFriendTileType, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }
                }
            }
            // cll001 gets a REFRESHMENTS tile when sundries are enabled in settings and the data
            // has at least one sundries category. data.Sundries is tested for null before its
            // categories are counted.
            if (data.Sundries != null && data.Sundries.SundriesCategories.Count > 0 && AppViewModel.Settings.IsSundriesEnabled && App.AccountCode == "cll001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.REFRESHMENTS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "psw001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            // spa001 adds MEET_THE_TEAM first. With courses, COURSES is then paired with a linked
            // OFFERS tile; without courses, a lone OFFERS tile goes in a full-width row.
            if (App.AccountCode == "spa001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                if (data.Courses_Data.Courses.Count > 0)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                    var miscTileGrid = new Grid
                    {
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnSpacing = 15,
                        ColumnDefinitions = new()
                        {
                            new ColumnDefinition { Width = small_tile_width },
                            new ColumnDefinition { Width = small_tile_width }
                        }
                    };
                    miscTileGrid.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height), 0, 0);
                    var posLink = "https://www.salon23.example/offers/";
                    miscTileGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, posLink), 1, 0);
                    MainGrid.Add(miscTileGrid, 0, MainGrid.Children.Count);
                }
                else
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, "https://www.salon23.example/offers/"), 0, MainGrid.Children.Count);
                }
            }
            else if (data.Courses_Data.Courses.Count > 0 && App.AccountCode != "gol001" && App.AccountCode != "sbk001" && App.AccountCode != "sak003" && App.AccountCode != "asa001" && App.AccountCode != "ech002" && App.AccountCode != "tom002" && App.AccountCode != "gie001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.COURSES, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            // dem001 gets a pair of EXTERNAL tiles with two fixed links, a full-width
            // MEET_THE_TEAM tile, and a POINTS and SOCIAL pair that reuses the same two links.
            if (App.AccountCode == "dem001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });

                var miscTileGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                miscTileGrid.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://www.vendor.example/"), 0, 0);
                miscTileGrid.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://www.vendor.example/feature/salon-app/"), 1, 0);
                MainGrid.Add(miscTileGrid, 0, MainGrid.Children.Count);

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                var menuGrid = new Grid
                {
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }
                    }
                };
                menuGrid.Add(GetTile(MainPageTile.MainPageTileType.POINTS, small_tile_width, small_tile_height, "https://www.vendor.example/"), 0, 0);
                menuGrid.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height, "https://www.vendor.example/feature/salon-app/"), 1, 0);
                MainGrid.Add(menuGrid, 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "cam002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }

            if (App.AccountCode == "buz001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://salon24.example/"), 0, MainGrid.Children.Count);
            }
            // cll001 and woo001 each get a full-width BOOK_NOW tile with a fixed external link.
            // This comes after the regular booking slot, so these accounts show two booking tiles.
            if (App.AccountCode == "cll001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height, "https://www.thanku.app/?tuid=00000000035"), 0, MainGrid.Children.Count);
            }
            if (App.AccountCode == "woo001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height, "https://thanku.app/?tuid=00000001380"), 0, MainGrid.Children.Count);
            }
            // thh001 gets a full-width MY_BOOKINGS tile whatever the login state.
            if (App.AccountCode == "thh001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                MainGrid.Add(GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
            }
            // Closing pair for every account in this branch except hai074 and spa001. The row and
            // grid are small width × 2 tall for dac001, 40 for bar001, and the small tile height
            // otherwise. With a 172.5 small width, dac001 gets 345.
            if (App.AccountCode != "hai074" && App.AccountCode != "spa001")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = (App.AccountCode == "dac001") ? small_tile_width * 2 : (App.AccountCode == "bar001") ? 40 : small_tile_height });

                var gridAll = new Grid
                {
                    HeightRequest = (App.AccountCode == "dac001") ? small_tile_width * 2 : (App.AccountCode == "bar001") ? 40 : small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnSpacing = 15,
                    ColumnDefinitions = new()
                    {
                        new ColumnDefinition { Width = small_tile_width },
                        new ColumnDefinition { Width = small_tile_width }

                    }
                };
                // By default the left tile is WEBSITE when logged in or REGISTER when not, and the
                // right tile is MY_ACCOUNT or LOGIN. A logged-out user normally sees REGISTER and
                // LOGIN, and a logged-in user sees WEBSITE and MY_ACCOUNT. The ifs below replace
                // one or both tiles for specific accounts.
                var regType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.REGISTER);

                if (App.AccountCode == "dhs002")
                {
                    regType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.LOGIN);
                }
                if (App.AccountCode == "wst001")
                {
                    // wst001 swaps both sides: MY_BOOKINGS or SOCIAL on the left, and
                    // MEET_THE_TEAM or EXTERNAL on the right.
                    regType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_BOOKINGS : MainPageTile.MainPageTileType.SOCIAL);
                }
                if (App.AccountCode == "kkh001" || App.AccountCode == "ble001")
                {
                    regType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.LOGIN);
                }
                // gie001 and bts002 always show MY_SALON on the left. On the right they show
                // WEBSITE when logged in, otherwise LOGIN.
                if (App.AccountCode == "gie001" || App.AccountCode == "bts002")
                {
                    regType = MainPageTile.MainPageTileType.MY_SALON;
                }
                var offerType = (App.AccountCode == "hai074") ? MainPageTile.MainPageTileType.OFFERS : (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.LOGIN);
                if (App.AccountCode == "dhs002")
                {
                    offerType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER);
                }
                if (App.AccountCode == "wst001")
                {
                    offerType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MEET_THE_TEAM : MainPageTile.MainPageTileType.EXTERNAL);
                }
                if (App.AccountCode == "kkh001")
                {
                    offerType = MainPageTile.MainPageTileType.LOYALTY;
                }
                if (App.AccountCode == "ble001")
                {
                    offerType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.REGISTER);
                }
                if (App.AccountCode == "gie001" || App.AccountCode == "bts002")
                {
                    offerType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.LOGIN);
                }
                if (App.AccountCode == "tri003")
                {
                    offerType = MainPageTile.MainPageTileType.GIFTCARDS;
                }
                // rhb003 shows POINTS on the left whatever the login state, and WEBSITE or LOGIN
                // on the right.
                if (App.AccountCode == "rhb003")
                {
                    regType = MainPageTile.MainPageTileType.POINTS;
                    offerType = (data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.WEBSITE : MainPageTile.MainPageTileType.LOGIN);
                }
                // hab002 uses fixed tiles: EXTERNAL with a fixed link on the left and LOYALTY on
                // the right. Each Add names its column, so adding the right tile first does not
                // change where the tiles sit.
                if (App.AccountCode == "hab002")
                {
                    regType = MainPageTile.MainPageTileType.EXTERNAL;
                    offerType = MainPageTile.MainPageTileType.LOYALTY;
                    gridAll.Add(GetTile(offerType, small_tile_width, small_tile_height), 1, 0);
                    gridAll.Add(GetTile(regType, small_tile_width, small_tile_height, "https://salon27.example/our-prices/"), 0, 0);
                }
                else if (App.AccountCode == "thh001")
                {
                    // thh001 shows two EXTERNAL tiles that differ only in the keyword string each
                    // one passes.
                    gridAll.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "review"), 1, 0);
                    gridAll.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "tips"), 0, 0);
                }
                else
                {
                    // dac001's tiles are drawn at the taller height too. Every other account,
                    // bar001 included, gets tiles of the small tile height here.
                    gridAll.Add(GetTile(offerType, small_tile_width, (App.AccountCode == "dac001") ? small_tile_width * 2 : small_tile_height), 1, 0);
                    gridAll.Add(GetTile(regType, small_tile_width, (App.AccountCode == "dac001") ? small_tile_width * 2 : small_tile_height), 0, 0);
                }
                MainGrid.Add(gridAll, 0, MainGrid.Children.Count);
                // hab002 adds another pair: an EXTERNAL tile with no string, and GIFTCARDS with a
                // fixed link.
                if (App.AccountCode == "hab002")
                {
                    var tTwo = new Grid
                    {
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnSpacing = 15,
                        ColumnDefinitions = new()
                        {
                            new ColumnDefinition { Width = small_tile_width },
                            new ColumnDefinition { Width = small_tile_width }
                        }
                    };
                    tTwo.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height), 0, 0);
                    tTwo.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://salon27.example/meet-the-team/"), 1, 0);
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = small_tile_height });
                    MainGrid.Add(tTwo, 0, MainGrid.Children.Count);
                }
                // rdz001, mod003, ihb001 and chd003 each get one more full-width tile with a fixed
                // link, or SOCIAL for chd003, below the closing pair.
                if (App.AccountCode == "rdz001")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon25.example/"), 0, MainGrid.Children.Count);
                }
                if (App.AccountCode == "mod003")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, big_tile_width, big_tile_height, "https://salon26.example/gallery/"), 0, MainGrid.Children.Count);
                }
                if (App.AccountCode == "ihb001")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SHOP,
                        big_tile_width, big_tile_height, "https://g.page/r/CQZNeG_nf6EUEB0/review"), 0, MainGrid.Children.Count);
                }
                if (App.AccountCode == "chd003")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = big_tile_height });
                    MainGrid.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL,
                        big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                }
                // hab002 ends with a 60-unit strip that GetTile does not make. It starts at zero
                // scale with a 180° Y rotation and is added to Tiles. When SetState animates
                // Tiles, its hab002 path resets the strip's rotation and X scale and grows its
                // height in.
                if (App.AccountCode == "hab002")
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition { Height = 60 });
                    var tipStk = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 60, BackgroundColor = AppConstants.GetColors().TextOnBackground, Padding = new(10), ScaleX = 0, ScaleY = 0, RotationY = 180.0, Children = { new CachedImage { HeightRequest = 40, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Source = "etip", Aspect = Microsoft.Maui.Aspect.AspectFit } } };
                    Tiles.Add(tipStk);
                    // Tapping the strip plays a short press animation, scaling to 0.96 and back at
                    // 65 ms each way, then opens a link.
                    var reviewTap = new TapGestureRecognizer();
                    reviewTap.Tapped += async (s, e) =>
                    {
                        await tipStk.ScaleTo(0.96, 65, Easing.CubicInOut);
                        await tipStk.ScaleTo(1, 65, Easing.CubicInOut);
                        string reviewUrl = "";
                        // The link is chosen by whether the lower-cased home salon name contains a
                        // fixed substring.
                        if (AppViewModel.HomeSalon.Salon.Name.ToLower().Contains("esher"))
                        {
                            reviewUrl = "https://g.co/kgs/pFcw4GE";
                        }
                        else
                        {
                            reviewUrl = "https://www.google.com/search?si=ACC90nzZwgO0P4Qu3-A0NldYnwAKwrAmvjJXmiihL2mEqps3A7_-EHUEHoxjpZUaIqrBpE88XgOw5kZn-iabAde-b02U6eKsXAOvcRfto4uFcGxlZdAgM0IbDw6YeG1OWGX62YXj4xOX&hl=en-GB&q=salon+reviews&kgs=cd317a49857fdccd&shndl=30&shem=lcbsha&source=sh/x/loc/osrp/m5/3";
                        }
                        // Launcher.OpenAsync hands the link to the platform's default handler.
                        await Launcher.OpenAsync(reviewUrl);
                    };
                    tipStk.GestureRecognizers.Add(reviewTap);
                    MainGrid.Add(tipStk, 0, MainGrid.Children.Count);
                }
            }
        }
        // Pauses 200 ms before returning, the same as the JALMETRA path.
        await Task.Delay(200);
    }
}
