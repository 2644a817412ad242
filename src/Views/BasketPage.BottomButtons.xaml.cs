/*
 * Builds the action area at the bottom of the basket page, choosing its labels and buttons from
 * the basket type, the client's login state, the appointment state and the deposit amounts.
 * SetBottomStk empties BottomStk, refills it from GetBottomButton and GetKlarnaButton, and then
 * calls SetLoading(false) so the spinner gives way to ViewGrid again. GetBottomButton styles an
 * AnimButton and attaches the click handler for its BottomButtonType. After a payment or booking,
 * Success shows a confirm popup that may add a device calendar event or open a review link. It
 * then resets the basket, refreshes the client, pops to the root page and lets Review push a
 * ReviewPage.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Mopups.Hosting;
using Mopups.Models;
using Mopups.Pages;
using Mopups.Services;
using Plugin.Maui.CalendarStore;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Color = Microsoft.Maui.Graphics.Color;
namespace melvoza.Views;

public partial class BasketPage : BasePage
{
    #region METHODS

    /// <summary>
    /// Swaps the whole MainScroll content instead of overlaying it, so the basket content can't be
    /// touched while loading; the ViewGrid instance is kept by the page and put back unchanged when
    /// loading ends.
    /// </summary>
    private void SetLoading(bool loading)
    {
        if (loading)
        {
            MainScroll.Content = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = {
                    new ActivityIndicator{
                        Color = AppConstants.GetColors().TextOnBackground,
                        Scale = 2,
                        IsEnabled = true,
                        IsRunning = true,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };
            // The bottom buttons are hidden during loading so no payment or booking action can
            // start before the view is ready.
            BottomStk.IsVisible = false;
        }
        else
        {
            MainScroll.Content = ViewGrid;
            BottomStk.IsVisible = true;
        }
    }
    private void SetBottomStk()
    {
        // Clearing first lets this method be called again after any basket change without stacking
        // duplicate buttons.
        BottomStk.Children.Clear();
        BottomStk.IsVisible = true;


        // Appointment checks run in a fixed order: the cll001 login gate, then NoDate, then the
        // general login gate, then AllSet. A logged-in client whose state matches neither NoDate
        // nor AllSet gets an empty, visible BottomStk.
        if (ViewModel.Base.Basket.Data.Type is Basket_Type.Appointment)
        {
            // For account cll001 a logged-out client must log in or register before even choosing
            // a date; other accounts reach date selection while logged out.
            if (App.AccountCode == "cll001" && !ViewModel.Base.Client.IsLoggedIn)
            {
                BottomStk.Add(new Label
                {
                    Text = "To continue please",
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });

                BottomStk.Add(GetBottomButton(BottomButtonType.LogIn));
                BottomStk.Add(new Label
                {
                    Text = "or",
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });
                BottomStk.Add(GetBottomButton(BottomButtonType.Register));
            }
            else if (ViewModel.Base.Basket.Data.Appointments.State is Basket_AppointmentState.NoDate)
            {
                // Collects upgrade offers from every basket item, keeping each service once and
                // dropping any already booked. Example: item A offers [X, Y] and item B offers [Y,
                // A's service]; the result is [X, Y].
                List<APIService> upgradeServices = new();
                foreach (var item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                {
                    if (item.UpgradeServiceIDs is not null && item.UpgradeServiceIDs.Count > 0)
                    {
                        foreach (var serviceId in item.UpgradeServiceIDs)
                        {
                            var upgradeService = ViewModel.Base.GetServiceForID(serviceId);
                            // Lookups whose Service text is null or empty are skipped and never
                            // become buttons.
                            if (!string.IsNullOrEmpty(upgradeService.Service))
                            {
                                bool added = false;
                                foreach (var s in upgradeServices)
                                {
                                    // Duplicates are found with the == operator on APIService
                                    // values.
                                    if (s == upgradeService)
                                    {
                                        added = true;
                                        break;
                                    }
                                }
                                if (!added)
                                {
                                    //check if service not already in basket
                                    bool inBasket = false;
                                    foreach (var basketItem in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                                    {
                                        // A candidate is dropped when any basket item already has
                                        // its ServiceId as its ServiceID.
                                        if (basketItem.ServiceID == upgradeService.ServiceId)
                                        {
                                            inBasket = true;
                                            break;
                                        }
                                    }
                                    if (!inBasket)
                                    {
                                        upgradeServices.Add(upgradeService);
                                    }
                                }
                            }
                        }
                    }
                }

                // The upgrade section and its faint separator line appear only when at least one
                // candidate survived the filtering above.
                if (upgradeServices.Count > 0)
                {
                    var upgradeStk = new StackLayout
                    {
                        Margin = new Thickness(0, 20, 0, 0),
                        Orientation = StackOrientation.Vertical,
                        Spacing = 10
                    };

                    foreach (var upgradeService in upgradeServices)
                    {
                        UpgradeButton upgradeButton = new(upgradeService);
                        // A HeightRequest of -1 leaves the height unset, so the button sizes
                        // itself to its content.
                        upgradeButton.HeightRequest = -1;
                        // Each foreach iteration has its own upgradeService variable, so every
                        // button adds its own service rather than the last one in the list.
                        upgradeButton.Clicked += async (s, e) =>
                        {
                            await ViewModel.AddUpgradeToBasketWithPrice(upgradeService.ServiceId);
                        };
                        upgradeStk.Children.Add(upgradeButton);
                    }
                    BottomStk.Children.Add(upgradeStk);

                    BottomStk.Children.Add(new BoxView
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Start,
                        HeightRequest = 1,
                        BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 30)
                    });
                }

                // In the NoDate state the date button is always added, placed below any upgrade
                // offers.
                BottomStk.Add(GetBottomButton(BottomButtonType.NoDate));
            }
            else if (!ViewModel.Base.Client.IsLoggedIn)
            {
                //login/register
                BottomStk.Add(new Label
                {
                    Text = "To continue please",
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });

                BottomStk.Add(GetBottomButton(BottomButtonType.LogIn));
                BottomStk.Add(new Label
                {
                    Text = "or",
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });
                BottomStk.Add(GetBottomButton(BottomButtonType.Register));
            }
            else if (ViewModel.Base.Basket.Data.Appointments.State is Basket_AppointmentState.AllSet)
            {
                // AllSet has its own priority order: a non-empty RescheduleID wins, then the card
                // setup flow, then a zero deposit (plain completion), and only after those the
                // payment buttons.
                if (!string.IsNullOrEmpty(ViewModel.Base.Basket.Data.Appointments.RescheduleID))
                {
                    BottomStk.Add(GetBottomButton(BottomButtonType.Reschedule));
                }
                else if (ViewModel.Base.Basket.Data.Appointments.DepositData.IsSetupFlow)
                {
                    BottomStk.Add(GetBottomButton(BottomButtonType.CardCapture));
                }
                else if (ViewModel.Base.Basket.Data.Appointments.DepositData.DepositAmount is 0.0) //no payment
                {
                    BottomStk.Add(GetBottomButton(BottomButtonType.Complete));
                }
                else //payment
                {
                    // The deposit button appears only when the deposit differs from the full
                    // amount. Example: full 80 and deposit 20 give "Pay deposit" then "Pay in
                    // full"; full 80 and deposit 80 give only "Pay in full".
                    if (ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount != ViewModel.Base.Basket.Data.Appointments.DepositData.DepositAmount)
                    {
                        var dep_btn = GetBottomButton(BottomButtonType.PayDeposit);
                        dep_btn.Text = "Pay deposit " + ViewModel.Base.Basket.Data.Appointments.DepositData.FormattedDeposit;
                        BottomStk.Children.Add(dep_btn);

                    }

                    if (ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount > 0.0)
                    {
                        // A separator is drawn only when a button already sits above, so the stack
                        // never starts with a line.
                        if (BottomStk.Children.Count > 0)
                        {
                            BottomStk.Add(new BoxView
                            {
                                HeightRequest = 1,
                                BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 30),
                                HorizontalOptions = LayoutOptions.Fill
                            });
                        }
                        var full_btn = GetBottomButton(BottomButtonType.PayFull);
                        full_btn.Text = "Pay in full " + ViewModel.Base.Basket.Data.Appointments.DepositData.FormattedFullAmount;
                        BottomStk.Children.Add(full_btn);

                    }

                    // Klarna needs four conditions at once: salon payments on, salon Klarna on,
                    // the basket's ShowKlarnaButton flag set and a full amount above 30. A full
                    // amount of exactly 30 shows no Klarna button.
                    if (ViewModel.Base.CoreData.HomeSalon.Salon.EnablePayment && ViewModel.Base.CoreData.HomeSalon.Salon.KlarnaPayments && ViewModel.Base.Basket.Data.Appointments.DepositData.ShowKlarnaButton && ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount > 30)
                    {
                        if (BottomStk.Children.Count > 0)
                        {
                            BottomStk.Add(new BoxView
                            {
                                HeightRequest = 1,
                                BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 30),
                                HorizontalOptions = LayoutOptions.Fill
                            });
                        }

                        var klarna_btn = GetKlarnaButton();
                        BottomStk.Children.Add(klarna_btn);

                    }
                }
            }
        }
        else if (ViewModel.Base.Basket.Data.Type is Basket_Type.Sundries)
        {
            // Sundries baskets use the same login or register prompt as appointments when the
            // client is logged out.
            if (!ViewModel.Base.Client.IsLoggedIn)
            {
                BottomStk.Add(new Label
                {
                    Text = "To continue please",
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });

                BottomStk.Add(GetBottomButton(BottomButtonType.LogIn));
                BottomStk.Add(new Label
                {
                    Text = "or",
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });
                BottomStk.Add(GetBottomButton(BottomButtonType.Register));
            }
            else
            {
                // A positive total shows a pay button carrying the formatted total; a zero or
                // lower total shows "Place order" without a payment step.
                if (ViewModel.Base.Basket.Data.Sundries.SundriesTotal.Total > 0)
                {
                    var b = GetBottomButton(BottomButtonType.PaySundries);
                    b.Text = "Pay " + ViewModel.Base.Basket.Data.Sundries.SundriesTotal.FormattedTotal;
                    BottomStk.Children.Add(b);
                }
                else
                {
                    var b = GetBottomButton(BottomButtonType.OrderSundries);
                    b.Text = "Place order";
                    BottomStk.Children.Add(b);
                }
            }


        }
        else
        {
            // For other basket types only account reg001 gets a button; every other account leaves
            // the stack empty.
            if (App.AccountCode == "reg001")
            {
                BottomStk.Add(GetBottomButton(BottomButtonType.BookNow));
            }
        }

        BottomStk.IsVisible = true;
        // Turning loading off here restores ViewGrid, so a caller can show the spinner, change the
        // basket, then call this method to rebuild and reveal everything.
        SetLoading(false);
    }

    /// <summary>
    /// Builds an image button with the Klarna artwork and background colour from the application
    /// resources; tapping it opens a Stripe express checkout for the full appointment amount.
    /// </summary>
    private AnimImageButton GetKlarnaButton()
    {
        var btn = new AnimImageButton
        {
            Padding = new Thickness(10),
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = (Color)Application.Current.Resources["KlarnaColor"],
            Source = "klarnabtn",
            CornerRadius = 5,
            HeightRequest = 50,
            Aspect = Aspect.AspectFit
        };
        btn.Clicked += async (s, e) =>
        {
            // The Klarna flag is set on the basket data before the checkout page is created.
            ViewModel.Base.Basket.Data.IsKlarnaPayment = true;
            var epage = new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.AppointmentFull, "");
            epage.Completed += async (se, ea) =>
            {
                // Passing MakePaymentType.Payment means Review will later push a ReviewPage for
                // accounts other than hab002.
                if (ea.Success)
                {
                    await Success("", MakePaymentType.Payment);
                }
                else if (!string.IsNullOrEmpty(ea.Message))
                {
                    // The error alert is shown only when no popup is already open, so failure
                    // messages never stack on top of another popup.
                    if (MopupService.Instance.PopupStack.Count < 1)
                    {
                        await MopupService.Instance.PushAsync(new AlertPopup(ea.Message), true);
                    }
                }
            };
            // Completed is subscribed before the page is pushed so no result can be missed.
            await Navigation.PushAsync(epage);
        };
        return btn;
    }

    /// <summary>
    /// Returns a full-width AnimButton in the app's button colours. Types PayDeposit, PayFull,
    /// Klarna, Upgrade, PaySundries and OrderSundries get no text here, so callers set Text
    /// afterwards as SetBottomStk does.
    /// </summary>
    private AnimButton GetBottomButton(BottomButtonType type)
    {
        var button = new AnimButton
        {
            Padding = new Thickness(12),
            HorizontalOptions = LayoutOptions.Fill,
            TextColor = AppConstants.GetColors().TextOnButton,
            BackgroundColor = AppConstants.GetColors().Button,
            CornerRadius = 5,
            Margin = 0,
        };
        // Account leo001 gets an outlined style instead: a transparent background with a 1-wide
        // border in TextOnPrimary.
        if (App.AccountCode == "leo001")
        {
            button.SizeChanged += (sender, e) =>
            {
            };

            button.BackgroundColor = Colors.Transparent;
            button.BorderColor = AppConstants.GetColors().TextOnPrimary;
            button.BorderWidth = 1;
        }

        switch (type)
        {
            // NoDate and HasDate differ only in their caption; both open the same checkout
            // handler.
            case BottomButtonType.NoDate:

                button.Text = "select a date";
                button.Clicked += CheckOutButton_Clicked;
                break;
            case BottomButtonType.HasDate:
                button.Text = "change date";
                button.Clicked += CheckOutButton_Clicked;
                break;
            case BottomButtonType.BookNow:
                button.Text = "book now";
                // Book now starts a new booking by pushing ServicesPage with an unsuccessful,
                // empty-message BoolPlusString.
                button.Clicked += async (s, e) => { await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new BoolPlusString { Success = false, Message = "" })); };
                break;
            case BottomButtonType.LogIn:
                button.Text = "log in";
                button.Clicked += BtnLogin_OnClicked;
                break;
            case BottomButtonType.Register:
                button.Text = "register";
                button.Clicked += BtnRegister_OnClicked;
                break;
            case BottomButtonType.Complete:
                button.Text = "complete booking";
                button.Clicked += BtnMakeBooking_OnClicked;
                break;
            case BottomButtonType.Reschedule:
                button.Text = "reschedule booking";
                button.Clicked += BtnReschedule_OnClicked;
                break;
            case BottomButtonType.PayDeposit:
                button.Clicked += BtnPayDeposit_OnClicked;
                break;
            // Card capture shares the deposit handler.
            case BottomButtonType.CardCapture:
                button.Text = "reserve by card";
                button.Clicked += BtnPayDeposit_OnClicked;
                break;
            case BottomButtonType.PayFull:
                button.Clicked += BtnPayFullPrice_OnClicked;
                break;
            case BottomButtonType.Klarna:
                button.Clicked += OnKlarnaCheckout;
                break;
            case BottomButtonType.Upgrade:
                if (App.AccountCode == "reg")
                {
                    button.BackgroundColor = AppConstants.GetColors().Primary;
                }
               
                // Account fox002 adds upgrades through the priced handler; every other account
                // uses the plain one.
                if (App.AccountCode == "fox002")
                {
                    button.Clicked += OnUpgradeToBasketWithPrice;
                }
                else
                {
                    button.Clicked += OnAddUpgradeToBasket;
                }

                break;
            case BottomButtonType.PaySundries:
                button.Clicked += OnSundryOrder;
                break;
            case BottomButtonType.OrderSundries:
                button.Clicked += OnSundryOrderConfirm;
                break;
            // Any type not handled above gets the caption "default" and no click handler.
            default:
                button.Text = "default";
                break;
        }

        return button;
    }

    /// <summary>
    /// Shows the thank-you popup and arranges what happens after it; the method returns as soon as
    /// the popup is pushed, and all the follow-up work runs later in the Confirmed or Cancelled
    /// handler.
    /// </summary>
    private async Task Success(string msg = "", MakePaymentType type = MakePaymentType.NONE)
    {
        // The default message is used only when msg is null or empty; account hab002 gets
        // review-oriented wording, and its confirm button reads "Leave a review" instead of
        // offering a calendar entry.
        if (string.IsNullOrEmpty(msg))
        {
            msg += App.AccountCode == "hab002" ? "Thank you for visiting MAPLE & FERN, we hope you had a great experience! Please leave a review!" : "Thank you for your booking!";
        }
        var popup = new ConfirmPopUp(msg, App.AccountCode == "hab002" ? "Leave a review" : "Add to your calendar");
        popup.Confirmed += async (sender, args) =>
        {
            // For hab002, confirming resets the basket, refreshes the client and returns to the
            // root page before opening the review link; the steps after the if/else then run as
            // well.
            if (App.AccountCode == "hab002")
            {
                ViewModel.Base.Basket.Data.ResetBasketData(Basket_Type.NONE);
                await ViewModel.Base.SetClient();
                await Navigation.PopToRootAsync();

                string link = "";
                // The link depends on whether the lower-cased salon name contains "esher".
                if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("esher"))
                {
                    link = "https://reviews.example/branch-review";
                }
                else
                {
                    link = "https://reviews.example/review";
                }
                await Launcher.OpenAsync(link);
            }
            else
            {
                try
                {
                    // Both read and write calendar permission must be granted; if either is
                    // refused, only a message is shown.
                    var readCalStatus = await APPServices.CheckAndRequestReadCalendarPermission();
                    var writeCalStatus = await APPServices.CheckAndRequestWriteCalendarPermission();

                    if (writeCalStatus == PermissionStatus.Granted && readCalStatus == PermissionStatus.Granted)
                    {
                        //create calendar event
                        var desc = "";
                        var title = "";
                        var appointments = new List<Dictionary<string, string>>();
                        // Pairs each booked service with its team member's first name, and the
                        // first item's service name becomes the event title.
                        foreach (var appt in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                        {
                            var as_name = ViewModel.Base.GetServiceForID(appt.ServiceID).Service;
                            var tm_name = ViewModel.Base.GetTeamMemberForID(appt.TeamMemberID).FirstName;
                            appointments.Add(new Dictionary<string, string> { { "service", as_name }, { "teamMember", tm_name } });
                            if (string.IsNullOrEmpty(title))
                            {
                                title = as_name;
                            }
                        }
                        // Several appointments give one line each in the description; a single
                        // appointment gives one line with no trailing newline. An empty ApptItems
                        // makes appointments[0] throw, which the catch below reports.
                        if (appointments.Count > 1)
                        {
                            foreach (var e in appointments)
                            {
                                desc += e["service"] + " with " + e["teamMember"] + Environment.NewLine;
                            }
                        }
                        else
                        {
                            desc = appointments[0]["service"] + " with " + appointments[0]["teamMember"];
                        }


                        // Title example: a first service "Cut" at salon "High Street" gives "Cut
                        // at High Street"; for hrt001 an extra fixed word is inserted before the
                        // salon name.
                        title += " at ";
                        if (App.AccountCode == "hrt001")
                        {
                            title += "Brightwell ";
                        }
                        title += ViewModel.Base.CoreData.HomeSalon.Salon.Name;
                        desc += Environment.NewLine + Environment.NewLine + Environment.NewLine + ViewModel.Base.CoreData.Settings.WebsiteLink;

                        // Start joins the selected date (MM/dd/yyyy, invariant culture) with the
                        // first item's StartTimeString; the end uses the same date with the last
                        // item's EndTimeString, so the event spans the whole visit.
                        string startText = ViewModel.Base.Basket.Data.Appointments.SelectedDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " " + ViewModel.Base.Basket.Data.Appointments.ApptItems[0].StartTimeString;
                        string endText = ViewModel.Base.Basket.Data.Appointments.SelectedDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " " + ViewModel.Base.Basket.Data.Appointments.ApptItems.Last().EndTimeString;
                        
                        // The TryParse results are ignored; if parsing fails, the out value is
                        // default(DateTime).
                        DateTime.TryParse(startText, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime start);
                        DateTime.TryParse(endText, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime end);
                        // The parsed DateTime has Unspecified kind, so DateTimeOffset applies the
                        // device's local offset.
                        var startTimeOffset = new DateTimeOffset(start);
                        var endTimeOffset = new DateTimeOffset(end);

                        var calendars = await CalendarStore.Default.GetCalendars();

                        // A missing or empty calendar list throws into the catch below, which
                        // reports the message to the client.
                        if (calendars == null || calendars.Count() <= 0)
                        {
                            throw new Exception("No calendars found on device to add appointment to calendar.");
                        }

                        Plugin.Maui.CalendarStore.Calendar? cal = null;
                        // Uses the first calendar that is not read-only, in the order the store
                        // returns them.
                        if (calendars.Count() == 1 && calendars.First().IsReadOnly is false)
                        {
                            cal = calendars.First();
                        }
                        else
                        {
                            foreach (var calendar in calendars)
                            {
                                if (calendar.IsReadOnly is false)
                                {
                                    cal = calendar;
                                    break;
                                }
                            }
                        }
                        // If every calendar is read-only, the exception falls to the catch below.
                        if (cal is null)
                        {
                            throw new Exception("There are no calendars on your device that can be written to.");
                        }

                        // Location reads "Address1, Address2, Address4, PostCode", and Address2
                        // with its comma is left out when empty.
                        var loc = ViewModel.Base.CoreData.HomeSalon.Salon.Address1 + ", ";
                        if (!string.IsNullOrEmpty(ViewModel.Base.CoreData.HomeSalon.Salon.Address2))
                        {
                            loc += ViewModel.Base.CoreData.HomeSalon.Salon.Address2 + ", ";
                        }
                        loc += ViewModel.Base.CoreData.HomeSalon.Salon.Address4 + ", ";
                        loc += ViewModel.Base.CoreData.HomeSalon.Salon.PostCode;

                        // The event is timed (not all-day) and gets a single reminder one hour
                        // before the start.
                        await CalendarStore.CreateEvent(cal.Id, title, desc, loc, startTimeOffset, endTimeOffset, allDay: false,
                        reminders: new[] { new Reminder(startTimeOffset.AddHours(-1)) });

                        // Waits a second before showing the confirmation popup on top.
                        await Task.Delay(1000);
                        await MopupService.Instance.PushAsync(new AlertPopup("Appointment added to your calendar successfully."), true);
                    }
                    else
                    {
                        // A denied permission shows a message; the basket reset below still runs.
                        await DisplayMessage("Calendar permission denied, please allow calendar access in your device settings to add appointment to calendar.");
                    }
                }
                catch (Exception ex)
                {
                    // The exception text is appended straight after the sentence, with no
                    // separator.
                    await DisplayMessage("Unable to add appointment to calendar, please try again later." + ex.Message);
                }
            }
            // Whatever the calendar outcome, the basket is emptied, the client reloaded and the
            // app returned to its root page before the review step.
            ViewModel.Base.Basket.Data.ResetBasketData(Basket_Type.NONE);
            await ViewModel.Base.SetClient();
            await Navigation.PopToRootAsync();
            await Review(type);


        };
        // Cancelling skips the calendar or review link but still resets the basket, refreshes the
        // client, returns to root and runs the review step.
        popup.Cancelled += async (sender, e) =>
        {
            ViewModel.Base.Basket.Data.ResetBasketData(Basket_Type.NONE);
            await ViewModel.Base.SetClient();
            await Navigation.PopToRootAsync();
            await Review(type);
        };

        await MopupService.Instance.PushAsync(popup, true);
    }

    // how did we do: a booking or its payment is done (hab002 asks for its review in the thank-you popup)
    private async Task Review(MakePaymentType type)
    {
        // Callers that leave the type at NONE, and account hab002 (whose review is asked for in
        // the thank-you popup), never get the ReviewPage.
        if (type != MakePaymentType.NONE && App.AccountCode != "hab002")
            await App.PushPage(new ReviewPage(ViewModel.Base, type));
    }


    #endregion
}
