/*
 * Code-behind for a page that buys one gift card or course. The constructor builds a
 * BuySingleItemViewModel and subscribes to its Purchasing and AddressesRetrieved events. It then
 * changes the layout for certain account codes, returning early for some of them. OnAppearing
 * calls the view model's Init. On a successful purchase the page pushes a payment or checkout page
 * and rearranges the navigation stack when it completes. On a failed purchase it shows the message
 * and moves focus to the field the view model reported.
 */
using System;
using melvoza.Models;
using melvoza.ViewModels;
using FFImageLoading.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using melvoza.Views.PopUps;
using melvoza.Services.Constants;
using melvoza.Controls;

namespace melvoza.Views;

public partial class BuySingleItemPage : BasePage
{
    // Instance fields
    bool UsernameFocused;
    /// <summary>
    /// Bound as the page's BindingContext; every handler below reads and writes through this
    /// instance.
    /// </summary>
    readonly BuySingleItemViewModel ViewModel;

    // Constructor
    public BuySingleItemPage(EXAppViewModel appViewModel, MakePaymentType type, object item) : base(new BasePageData
    {
        BackToRoot = false,
        BasePageViewModel = appViewModel,
        HideBasket = false,
        IsChild = true
    })
    {
        InitializeComponent();
        ViewModel = new BuySingleItemViewModel(appViewModel, type, item);

        BindingContext = ViewModel;
        // The header binds to the shared app view model rather than the page's own view model.
        HeaderGrid.BindingContext = ViewModel.Base;
        // These handlers are attached before OnAppearing calls Init, so events raised during Init
        // are not missed.
        ViewModel.Purchasing += (s, e) => Purchasing(e);
        ViewModel.AddressesRetrieved += (s, e) => AddressesRetrieved(e);
        LoginBtn.Clicked += async (s, e) => await Navigation.PushAsync(new LoginPage(ViewModel.Base, "", ""));
        RegisterBtn.Clicked += async (s, e) => await Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));

        // For these four accounts, when IsJALMETRAApp is false, the constructor stops at the
        // return below. The generic item view further down is then never added. When IsJALMETRAApp
        // is true, execution continues to the later account checks.
        if (App.AccountCode == "leo001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "sbr002")
        {
            if (!App.IsJALMETRAApp)
            {
                // Restyles the three buttons as transparent outlined buttons, 10pt text and 40
                // high, using the theme's TextOnPrimary color.
                if (App.AccountCode == "leo001")
                {
                    LoginBtn.BackgroundColor = Colors.Transparent;
                    LoginBtn.FontSize = 10;
                    LoginBtn.HeightRequest = 40;
                    LoginBtn.BorderColor = AppConstants.GetColors().TextOnPrimary;
                    LoginBtn.BorderWidth = 1;
                    RegisterBtn.BackgroundColor = Colors.Transparent;
                    RegisterBtn.FontSize = 10;
                    RegisterBtn.HeightRequest = 40;
                    RegisterBtn.BorderColor = AppConstants.GetColors().TextOnPrimary;
                    RegisterBtn.BorderWidth = 1;
                    PurchaseBtn.BackgroundColor = Colors.Transparent;
                    PurchaseBtn.FontSize = 10;
                    PurchaseBtn.HeightRequest = 40;
                    PurchaseBtn.BorderColor = AppConstants.GetColors().TextOnPrimary;
                    PurchaseBtn.BorderWidth = 1;
                }

                Grid giftCardGrid = new();
                if (type == MakePaymentType.GiftCard)
                {
                    var imgCard = new CachedImage()
                    {
                        HeightRequest = 150,
                        WidthRequest = 150,
                        Source = App.AccountCode == "sbr002" && !string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.GiftCardImageLink) ? ViewModel.Base.CoreData.Settings.GiftCardImageLink : "giftcard_sq",
                        Aspect = Aspect.AspectFit
                    };

                    giftCardGrid.Add(imgCard, 0, 0);

                    // Direct cast: for the GiftCard type, item must be an API_SalonGiftCard or
                    // this throws InvalidCastException.
                    API_SalonGiftCard giftCard = (API_SalonGiftCard)item;
                    Label strValueLbl = new() { Text = giftCard.FormattedFaceValue, Margin = new Thickness(0, 30, 0, 0), VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, TextColor = AppConstants.GetColors().TextOnPrimary };
                    // Placed in the same cell as the image, so the face value overlays it, pushed
                    // 30 units down by its top margin.
                    giftCardGrid.Add(strValueLbl, 0, 0);
                    ItemImage.IsVisible = false;
                    ItemInnerGrid.Add(giftCardGrid, 0, 0);
                }

                return;
            }
        }

        // For these accounts a gift card purchase returns here and keeps the XAML layout. Other
        // purchase types fall through to the generic block below.
        if (App.AccountCode == "buz001" || App.AccountCode.StartsWith("hob"))
        {
            if (type == MakePaymentType.GiftCard)
            {
                if (App.AccountCode.StartsWith("hob"))
                {
                    // Picks an image name from the face value. For example, FaceValue 575 gives
                    // "giftcard_sq575", and any unlisted value such as 100 gives "giftcard_sq0".
                    ViewModel.ItemImage = "giftcard_sq";
                    if (ViewModel.GiftCard.FaceValue == 385)
                    {
                        ViewModel.ItemImage += "385";
                    }
                    else if (ViewModel.GiftCard.FaceValue == 575)
                    {
                        ViewModel.ItemImage += "575";
                    }
                    else if (ViewModel.GiftCard.FaceValue == 1200)
                    {
                        ViewModel.ItemImage += "1200";
                    }
                    else if (ViewModel.GiftCard.FaceValue == 2500)
                    {
                        ViewModel.ItemImage += "2500";
                    }
                    else
                    {
                        ViewModel.ItemImage += "0";
                    }
                }

                return;
            }
        }
        
        // Every account except these two swaps the XAML image for a RoundedSingleItemView. Its
        // width is PageWidth - 30 so that, with the 15-unit margins on each side, it fills the
        // page. For example, a PageWidth of 390 gives a width of 360.
        if (App.AccountCode != "cbr002" && App.AccountCode != "fam001")
        {
            ItemImage.IsVisible = false;
            if (type == MakePaymentType.GiftCard)
            {
                ViewModel.PageTitle = "Buy a Gift Card";
                RoundedSingleItemView itemView = new(new RoundedSingleItemData(ViewModel.GiftCard, null), ViewModel.Base.PageWidth - 30, false) { Margin = new Thickness(15, 15, 15, 15) };
                ItemInnerGrid.Add(itemView, 0, 0);
                if (!string.IsNullOrEmpty(ViewModel.GiftCard.Description))
                {
                    ViewModel.CourseTitleVisible = true;
                    ViewModel.CourseTitle = ViewModel.GiftCard.Description;
                }
            }
            else if (type == MakePaymentType.Courses)
            {
                ViewModel.PageTitle = "Buy a course";
                // item is expected to be an APICourse here. The description is read from it, so a
                // different type reaches the null check below as null.
                APICourse course = (item as APICourse);
                RoundedSingleItemView itemView = new(new RoundedSingleItemData(null, course), ViewModel.Base.PageWidth - 30, false) { Margin = new Thickness(15, 15, 15, 15) };
                ItemInnerGrid.Add(itemView, 0, 0);
                if (!string.IsNullOrEmpty(course.DetailedDescription))
                {
                    ViewModel.CourseTitle = course.DetailedDescription;
                    ViewModel.CourseTitleVisible = true;
                }
                else
                {
                    ViewModel.CourseTitleVisible = false;
                }
            }
        }
    }

    // Lifecycle events
    protected override void OnAppearing()
    {
        // OnAppearing runs on every appearance, including when returning from the login or
        // register pages pushed above. Init therefore runs again each time.
        base.OnAppearing();

        ViewModel.Init();
    }

    // Event handlers
    void EGCUserNameFocused(object sender, FocusEventArgs args)
    {
        // The flag limits the email-change warning to the first focus of the field for this page
        // instance.
        if (!UsernameFocused)
        {
            ConfirmPopUp confirmPopUp = new("Changing your email address will update your details and you will be able to log in with the new email", "Ok", "Cancel");
            // Cancelling the warning moves on as if the field were completed. That advances to the
            // recipient name only when buying for someone else.
            confirmPopUp.Cancelled += (s, e) => EGCUserNameCompleted(null, null);
            MopupService.Instance.PushAsync(confirmPopUp);
            UsernameFocused = true;
        }
    }

    void EGCUserNameCompleted(object s, EventArgs e)
    {
        // The EGC focus chain (username, recipient name, recipient email, message) only advances
        // when the gift is for someone else.
        if (ViewModel.ForSomeoneElse)
        {
            EGCToNameEntry.Focus();
        }
    }

    void EGCToNameCompleted(object s, EventArgs e)
    {
        if (ViewModel.ForSomeoneElse)
        {
            ToEmailEntry.Focus();
        }
    }

    void ToEmailCompleted(object s, EventArgs e)
    {
        if (ViewModel.ForSomeoneElse)
        {
            EGCMessageEntry.Focus();
        }
    }

    void EGCMessageCompleted(object s, EventArgs e)
    {
    }

    void FullNameCompleted(object s, EventArgs e)
    {
        // The other form's focus chain runs from full name through recipient name, message, first
        // name, last name, both address lines, town, county and post code.
        ToNameEntry.Focus();
    }

    void ToNameCompleted(object s, EventArgs e)
    {
        MessageEntry.Focus();
    }

    void MessageCompleted(object s, EventArgs e)
    {
        FirstnameEntry.Focus();
    }

    void UsernameCompleted(object s, EventArgs e)
    {
    }

    void FirstnameCompleted(object s, EventArgs e)
    {
        LastnameEntry.Focus();
    }

    void LastnameCompleted(object s, EventArgs e)
    {
        Address1Entry.Focus();
    }

    void Address1Completed(object s, EventArgs e)
    {
        Address2Entry.Focus();
    }

    void Address2Completed(object s, EventArgs e)
    {
        TownEntry.Focus();
    }

    void TownCompleted(object s, EventArgs e)
    {
        CountyEntry.Focus();
    }

    void CountyCompleted(object s, EventArgs e)
    {
        PostCodeEntry.Focus();
    }

    async void PostCodeCompleted(object s, EventArgs e)
    {
    }
    /// <summary>
    /// Handles the view model's purchase result: a successful purchase chooses the checkout path, a
    /// failed one reports the problem.
    /// </summary>
    void Purchasing(BuySingleItemActionArgs args)
    {
        if (args.Success)
        {
            if (args.IsStripeExpressPayment)
            {
                // Stripe express payments use the checkout page; all other successful purchases
                // use MakePaymentPage below.
                StripeExpressCheckoutPage checkoutPage = new(ViewModel.Base, ViewModel.GetPaymentType(), "");
                checkoutPage.Completed += async (sender, e) =>
                {
                    if (e.Success && args.Type == MakePaymentType.GiftCard)
                    {
                        // the checkout page pops itself once this returns: leave it above My gift cards
                        while (Navigation.NavigationStack.Count > 2)
                        {
                            // Repeatedly removes the page just below the top until only root and
                            // top remain. For example, [root, list, buy, checkout] becomes [root,
                            // list, checkout], then [root, checkout]. Inserting below then gives
                            // [root, MyGiftCardsPage, checkout].
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                        }

                        Navigation.InsertPageBefore(new MyGiftCardsPage(ViewModel.Base), checkoutPage);
                    }
                    else if (e.Success)
                    {
                        // A successful purchase of anything other than a gift card returns to the
                        // root page.
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        // A failed payment keeps the checkout page open; an empty message shows
                        // nothing.
                        DisplayMessage(e.Message);
                    }
                };
                Navigation.PushAsync(checkoutPage);
            }
            else
            {
                MakePaymentPage paymentPage = new(ViewModel.Base, ViewModel.GetPaymentType(), "");
                paymentPage.Completed += (s, e) =>
                {
                    if (e.Success && args.Type == MakePaymentType.GiftCard)
                    {
                        // Same trimming as the checkout branch: leaves only the root and the
                        // payment page.
                        while (Navigation.NavigationStack.Count > 2)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                        }

                        // Inserts MyGiftCardsPage directly under the payment page, then pops the
                        // payment page so the gift card list is on top.
                        Navigation.InsertPageBefore(new MyGiftCardsPage(ViewModel.Base), Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                        Navigation.PopAsync();
                    }
                    else if (e.Success)
                    {
                        Navigation.PopToRootAsync();
                    }
                    else
                    {
                        DisplayMessage(e.Message);
                    }
                };
                Navigation.PushAsync(paymentPage);
            }
        }
        else
        {
            // Validation failure: the view model names the offending field in FieldType.
            DisplayMessage(args.Message);
            switch (args.FieldType)
            {
                case LoginFormFieldType.Firstname:
                    FirstnameEntry.Focus();
                    break;

                case LoginFormFieldType.Lastname:
                    LastnameEntry.Focus();
                    break;

                case LoginFormFieldType.Address1:
                    Address1Entry.Focus();
                    break;

                // Address2 and GiftCardToEmail show the message but move focus nowhere.
                case LoginFormFieldType.Address2:
                    break;

                case LoginFormFieldType.Town:
                    TownEntry.Focus();
                    break;

                case LoginFormFieldType.County:
                    CountyEntry.Focus();
                    break;

                case LoginFormFieldType.PostCode:
                    PostCodeEntry.Focus();
                    break;

                case LoginFormFieldType.GiftCardFromName:
                    // The gift card sender name maps to YourNameEntry.
                    YourNameEntry.Focus();
                    break;

                case LoginFormFieldType.GiftCardToName:
                    ToNameEntry.Focus();
                    break;

                case LoginFormFieldType.EGCUsername:
                    EGCUserNameEntry.Focus();
                    break;

                case LoginFormFieldType.EGCToEmail:
                    ToEmailEntry.Focus();
                    break;

                case LoginFormFieldType.EGCToName:
                    EGCToNameEntry.Focus();
                    break;

                case LoginFormFieldType.GiftCardToEmail:
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Lets the user choose one address from the retrieved list.
    /// </summary>
    void AddressesRetrieved(AddressList e)
    {
        SelectAddressPopUp addressPopUp = new(e);
        addressPopUp.Completed += (s, ea) =>
        {
            if (ea != null)
            {
                ViewModel.AddressLine1 = ea.Address1;
                ViewModel.AddressLine2 = ea.Address2;
            }
        };

        MopupService.Instance.PushAsync(addressPopUp);
    }

    void DisplayMessage(string message=null)
    {
        // Null or empty messages are ignored, so callers can pass a result's Message without
        // checking it.
        if (!string.IsNullOrEmpty(message))
        {
            MopupService.Instance.PushAsync(new AlertPopup(message, "OK"));
        }
    }
}
