/*
 * Shows the client's bookings in up to three sections (today, upcoming, past), building every view
 * in code rather than from templates. The view model raises StateChanged, and SetState turns each
 * new state into a spinner, an error message with a retry button, or a rebuilt list through
 * DataToView. DataToView stacks one sub-grid per non-empty section and asks GetBookingGrid for
 * each booking card. GetBookingGrid picks buttons from GetActionButton based on the section,
 * App.AccountCode and the salon's settings. Button handlers call the view model to cancel, rebook,
 * reschedule or check in, then navigate, show popups, or push a state back through SetState.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Mopups.Services;

namespace melvoza.Views;

public partial class MyBookingsPage : BasePage
{
    /// <summary>
    /// Which section a booking is drawn in. GetBookingGrid uses it to decide whether a check-in
    /// status line appears and which action buttons are added.
    /// </summary>
    enum MyBookingType
    {
        NONE,
        Today,
        Future,
        Past
    }

    /// <summary>
    /// Selects the text and click behaviour that GetActionButton gives a button.
    /// </summary>
    enum ActionButtonType
    {
        NONE,
        CheckIn,
        Cancel,
        Rebook,
        Reschedule,
        Call
    }

    /// <summary>
    /// The last state SetState applied. Incoming states are compared with it, so a state reported
    /// twice in a row is ignored.
    /// </summary>
    PageStateType State;
    MyBookingsViewModel ViewModel;

    /// <summary>
    /// Builds the page's view model from the shared app view model, wires state changes, and shows
    /// the spinner before any data has been requested.
    /// </summary>
    public MyBookingsPage(EXAppViewModel basePageViewModel) : base(new BasePageData()
    {
        IsChild = true,
        BackToRoot = false,
        BasePageViewModel = basePageViewModel,
        HideBasket = false
    })
    {
        InitializeComponent();

        BindingContext = ViewModel = new(basePageViewModel);
        // The header binds to the shared Base view model rather than to the page view model, so
        // its values come from there.
        HeaderGrid.BindingContext = ViewModel.Base;
        // Subscribed in the constructor, so every state raised by later view-model calls,
        // including those started from OnAppearing, reaches SetState.
        ViewModel.StateChanged += SetState;
        // Sender is null because the page raises this itself. Starting in Loading means the first
        // Success or Error from the view model counts as a change and is drawn.
        SetState(null, new MyBookingsPageStateChangedEventArgs()
        {
            State = PageStateType.Loading
        });
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // OnAppearing is async void, so the base call completes first. The view-model load then
        // continues after the page is shown, and its results arrive through StateChanged.
        await ViewModel.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        // Resetting to Loading clears the list and sets State to Loading. Without this, State
        // could stay Success, and the first Success after the page reappears would be treated as
        // no change, so its new data would not be drawn.
        SetState(null, new MyBookingsPageStateChangedEventArgs()
        {
            State = PageStateType.Loading
        });
        base.OnDisappearing();
    }

    void SetState(object sender, MyBookingsPageStateChangedEventArgs args)
    {
        // A repeated state is dropped entirely. For example, a second Success carrying newer data
        // is ignored unless some other state came in between.
        if (args.State != State)
        {
            State = args.State;

            switch (State)
            {
                case PageStateType.Loading:
                    // Clears children but not RowDefinitions, and puts the spinner at row 0,
                    // column 0. DataToView clears the rows itself before rebuilding.
                    MyBookingsGrid.Children.Clear();
                    MyBookingsGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                    MyBookingsGrid.Add(new ActivityIndicator()
                    {
                        Color = AppConstants.GetColors().TextOnBackground,
                        Scale = 2,
                        IsEnabled = true,
                        IsRunning = true,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    }, 0, 0);
                    break;
                // The error view shows args.Error in a centred label above a retry button,
                // replacing whatever the grid held.
                case PageStateType.Error:
                    AnimButton btn = new AnimButton()
                    {
                        Padding = new(5),
                        BackgroundColor = AppConstants.GetColors().Button,
                        TextColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = 5,
                        Text = "try again",
                    };
                    btn.Clicked += async (s, e) =>
                    {
                        // The retry button does not change State itself. The screen only changes
                        // when the view model reports a new state.
                        await ViewModel.GetData("", true);
                    };

                    MyBookingsGrid.Children.Clear();
                    MyBookingsGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                    MyBookingsGrid.Add(new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        Spacing = 20,
                        Children =
                        {
                            new Label()
                            {
                                Text = args.Error,
                                HorizontalTextAlignment = TextAlignment.Center,
                                TextColor = AppConstants.GetColors().TextOnBackground
                            },
                            btn
                        },
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    }, 0, 0);
                    break;
                case PageStateType.Success:
                    // A Success with null Data leaves the current content as it is and only stops
                    // the pull-to-refresh indicator.
                    if (args.Data != null)
                    {
                        // DataToView is posted to the main thread, so it runs after this handler
                        // returns. The refresh indicator below is therefore turned off before the
                        // list is actually rebuilt.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DataToView(args.Data);
                        });
                    }

                    MainRefreshView.IsRefreshing = false;
                    break;

            }
        }
    }

    /// <summary>
    /// Builds the message and button shown when all three sections are empty.
    /// </summary>
    StackLayout GetNoBookingsStack()
    {
        AnimButton btn = new AnimButton()
        {
            Padding = 7,
            Text = "BOOK NOW",
            BackgroundColor = AppConstants.GetColors().Button,
            TextColor = AppConstants.GetColors().TextOnButton,
            CornerRadius = 5,
            Margin = new(0, 50, 0, 0)
        };

        // When App.AccountCode is "leo001", the button is restyled as a pill. Its corner radius is
        // recomputed as half the height on every size change, so a height of 40 gives a radius of
        // 20.
        if (App.AccountCode == "leo001")
        {
            btn.SizeChanged += (s, e) =>
            {
                btn.CornerRadius = (int)btn.Height / 2;
            };
            btn.BackgroundColor = Colors.Transparent;
            btn.TextColor = AppConstants.GetColors().TextOnButton;
            btn.FontSize = 10;
        }


        btn.Clicked += async (s, e) =>
        {
            // ServicesPage is inserted beneath this page and then this page is popped.
            // ServicesPage ends up in this page's place on the stack, so going back from it does
            // not return here.
            Navigation.InsertPageBefore(new ServicesPage(ViewModel.Base, new() { Success = true, Message = "" }), this);
            await Navigation.PopAsync();
        };

        StackLayout layout = new StackLayout();
        layout.Margin = new(20, 0);
        layout.Orientation = StackOrientation.Vertical;
        layout.VerticalOptions = LayoutOptions.StartAndExpand;
        layout.Children.Add(new Label()
        {
            Text = $"Looks like you’re not booked in yet. {Environment.NewLine}Click below to book your next appointment.{Environment.NewLine}We can’t wait to see you.",
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = AppConstants.GetColors().TextOnBackground,
            FontSize = AppConstants.GetLabelFontSizes().Medium,
            Margin = new(10, 50, 10, 0)
        });
        layout.Children.Add(btn);
        return layout;
    }

    /// <summary>
    /// Rebuilds the whole list from one ClientBookings value. Children and rows are both cleared
    /// first. Each non-empty section adds an Auto row holding its own sub-grid, and emptySections
    /// counts the missing sections to decide on dividers and the empty message.
    /// </summary>
    void DataToView(ClientBookings data)
    {
        try
        {
            int emptySections = 0;

            MyBookingsGrid.Children.Clear();
            MyBookingsGrid.RowDefinitions.Clear();
            MyBookingsGrid.VerticalOptions = LayoutOptions.StartAndExpand;

            // Today's section always goes at row 0, because nothing has been added to the cleared
            // grid yet.
            if (data.TodayBookings.Count > 0)
            {
                MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                string title = "Today's booking";

                // "leo001" uses a fixed lowercase title. Otherwise the title is pluralised by
                // count: 1 booking gives "Today's booking", 3 give "Today's bookings".
                if (App.AccountCode == "leo001")
                    title = "today";
                else if (data.TodayBookings.Count > 1)
                    title = $"{title}s";

                Grid mainGrid = new Grid() { RowSpacing = 0 };
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                mainGrid.Add(new Label()
                {
                    Text = title,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Bold,
                    Margin = 20
                }, 0, 0);

                foreach (var item in data.TodayBookings)
                {
                    mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // The child count doubles as the next row index, because every child gets its
                    // own row added just before it. The title is child 0 at row 0, the first
                    // booking goes to row 1, a divider to row 2, and the second booking to row 3.
                    mainGrid.Add(GetBookingGrid(item, MyBookingType.Today), 0, mainGrid.Children.Count);

                    // No divider follows the last booking, so n bookings get n-1 thin dividers
                    // between them.
                    if (item != data.TodayBookings.Last())
                    {
                        mainGrid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                        mainGrid.Add(new BoxView()
                        {
                            HeightRequest = 1,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new(10, 0),
                            BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 30)
                        }, 0, mainGrid.Children.Count);
                    }
                }

                MyBookingsGrid.Add(mainGrid, 0, 0);
            }
            else
            {
                emptySections++;
            }

            if (data.FutureBookings.Count > 0)
            {
                // At this point only the Today check can have incremented emptySections. A value
                // below 1 therefore means Today's section exists, and a thicker divider separates
                // it from this one.
                if (emptySections < 1)
                {
                    MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                    MyBookingsGrid.Add(new BoxView()
                    {
                        HeightRequest = 2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new(10, 0),
                        BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 40)
                    }, 0, MyBookingsGrid.Children.Count);
                }

                // When Today is empty, the Future grid lands at row 0, because the children count
                // is still 0 when it is added below.
                MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                string title = "Upcoming bookings";

                if (App.AccountCode == "leo001")
                {
                    title = "upcoming";
                }

                Grid grid = new Grid() { RowSpacing = 0 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                grid.Add(new Label()
                {
                    Text = title,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Bold,
                    Margin = 20
                }, 0, 0);

                foreach (var item in data.FutureBookings)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Add(GetBookingGrid(item, MyBookingType.Future), 0, grid.Children.Count);

                    if (item != data.FutureBookings.Last())
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                        grid.Add(new BoxView()
                        {
                            HeightRequest = 1,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new(10, 0),
                            BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 30)
                        }, 0, grid.Children.Count);
                    }
                }

                // Row index equals the number of children already in the grid. For example, Today
                // present puts its grid at row 0, the divider at row 1 and this grid at row 2.
                MyBookingsGrid.Add(grid, 0, MyBookingsGrid.Children.Count);
            }
            else
            {
                emptySections++;
            }

            if (data.PastBookings.Count > 0)
            {
                // Below 2 means at least one of Today and Future was drawn. For example, Today
                // empty with Future present gives 1, so a divider is added. Both empty gives 2, so
                // Past starts at the top with no divider.
                if (emptySections < 2)
                {
                    MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                    MyBookingsGrid.Add(new BoxView()
                    {
                        HeightRequest = 2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new(10, 0),
                        BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 40)
                    }, 0, MyBookingsGrid.Children.Count);
                }

                MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // As with Today, "leo001" gets a fixed title and other accounts get "Past
                // bookings" when there is more than one.
                string title = "Past booking";

                if (App.AccountCode == "leo001")
                {
                    title = "history";
                }
                else if (data.PastBookings.Count > 1)
                {
                    title = $"{title}s";
                }

                Grid grid = new Grid() { RowSpacing = 0 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                grid.Add(new Label()
                {
                    Text = title,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Bold,
                    Margin = 20
                }, 0, 0);

                foreach (var item in data.PastBookings)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Add(GetBookingGrid(item, MyBookingType.Past), 0, grid.Children.Count);

                    if (item != data.PastBookings.Last())
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                        grid.Add(new BoxView()
                        {
                            HeightRequest = 1,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new(10, 0),
                            BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 30)
                        }, 0, grid.Children.Count);
                    }
                }

                MyBookingsGrid.Add(grid, 0, MyBookingsGrid.Children.Count);
            }
            else
            {
                emptySections++;
            }


            // Only when all three sections are empty (a count of 3) is the no-bookings message and
            // button shown.
            if (emptySections > 2)
            {
                MyBookingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                MyBookingsGrid.Add(GetNoBookingsStack(), 0, MyBookingsGrid.Children.Count);
            }
        }
        catch (Exception ex)
        {
            // Any exception while building switches the page to the error view, showing the
            // exception's message and the retry button.
            SetState(null, new MyBookingsPageStateChangedEventArgs()
            {
                State = PageStateType.Error,
                Error = ex.Message
            });
        }
    }

    /// <summary>
    /// Builds one booking card. It holds a date header, one stack per service line, one stack per
    /// sundry, an optional check-in status line for today's bookings, and then action buttons
    /// chosen by section, account code and salon settings.
    /// </summary>
    Grid GetBookingGrid(ClientBooking booking, MyBookingType type)
    {
        AppColors colors = AppConstants.GetColors();
        AppFonts fonts = AppConstants.GetFonts();
        LabelFontSizes fontsizes = AppConstants.GetLabelFontSizes();

        // One colour is read once and reused for most labels on the card.
        Color fontColor = colors.TextOnBackground;

        Grid mainGrid = new Grid()
        {
            RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition
                {
                    Height = GridLength.Auto
                }
            },
            Margin = new(20, 10),
        };

        mainGrid.Add(new Label()
        {
            Text = $"On {booking.Date}",
            FontFamily = fonts.Bold,
            TextColor = fontColor,
            FontSize = fontsizes.Medium,
        }, 0, 0);

        foreach (var line in booking.Lines)
        {
            StackLayout lineStack = new StackLayout()
            {
                Margin = new(0, 5),
                Spacing = 5,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new Label()
                    {
                        Text = line.Description,
                        FontFamily = fonts.Regular,
                        TextColor = fontColor,
                        FontSize = fontsizes.Medium
                    },
                    new Label()
                    {
                        Text = $"with {line.TeamMember}",
                        FontFamily = fonts.Italic,
                        Margin = new(10, 0),
                        TextColor = fontColor,
                        FontSize = fontsizes.Medium
                    },
                    new Label()
                    {
                        Text = $"at {line.StartTime} - {line.EndTime}",
                        FontFamily = fonts.Italic,
                        Margin = new(10, 0),
                        TextColor = fontColor,
                        FontSize = fontsizes.Medium
                    }
                }
            };

            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // As in DataToView, each child takes the row added just before it, so the child count
            // gives the next free row.
            mainGrid.Add(lineStack, 0, mainGrid.Children.Count);
        }

        // Each sundry shows its title, quantity and StatusD value in the same three-label layout
        // as a service line.
        if (booking.Sundries.Count > 0)
        {
            foreach (var item in booking.Sundries)
            {
                StackLayout sundriesStack = new StackLayout()
                {
                    Margin = new(0, 5),
                    Spacing = 5,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        new Label()
                        {
                            Text = item.Title,
                            FontFamily = fonts.Regular,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontSize = fontsizes.Medium
                        },
                        new Label()
                        {
                            Text = $"Quantity: {item.Quantity.ToString()}",
                            FontFamily = fonts.Italic,
                            Margin = new(10, 0),
                            TextColor = fontColor,
                            FontSize = fontsizes.Medium
                        },
                        new Label()
                        {
                            Text = $"Status: {item.StatusD}",
                            FontFamily = fonts.Italic,
                            Margin = new(10, 0),
                            TextColor = fontColor,
                            FontSize = fontsizes.Medium
                        },
                    }
                };
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Add(sundriesStack, 0, mainGrid.Children.Count);
            }
        }

        // Today's bookings get a status line, except when App.AccountCode is "hrt001". A non-empty
        // OrderID counts as checked in. Otherwise check-in opens 40 minutes before
        // booking.DateTime: a 14:00 booking shows "available from 13:20" before 13:20, and "Check
        // in available" from then on.
        if (type == MyBookingType.Today && App.AccountCode != "hrt001")
        {
            string bookingStatus = "";
            if (!string.IsNullOrEmpty(booking.OrderID))
            {
                bookingStatus = "Checked in";
            }
            else
            {
                // Local DateTime.Now is compared directly with booking.DateTime, with no time-zone
                // conversion.
                if (DateTime.Now < booking.DateTime.AddMinutes(-40))
                {
                    bookingStatus = $"Not checked in{Environment.NewLine}Check in available from {booking.DateTime.AddMinutes(-40).ToString("HH:mm")}";
                }
                else
                {
                    bookingStatus = "Check in available";
                }
            }

            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.Add(new Label()
            {
                Text = bookingStatus,
                FontFamily = fonts.Italic,
                Margin = 10,
                TextColor = colors.Button,
                HorizontalTextAlignment = TextAlignment.Center,
            }, 0, mainGrid.Children.Count);
        }


        // Cancel and reschedule handling applies to every future booking. It also applies to
        // today's bookings for "hab002", and to today's bookings for "vgl001" only while the
        // current time is earlier than one minute before the start (a 10:00 booking qualifies
        // until 09:59).
        if (type == MyBookingType.Future || (App.AccountCode == "hab002" && type == MyBookingType.Today) || (App.AccountCode == "vgl001" && type == MyBookingType.Today && DateTime.Now < booking.DateTime.AddMinutes(-1)))
        {
            // The salon flag decides between showing cancel and reschedule buttons and showing a
            // prompt with a call button instead.
            if (ViewModel.Base.CoreData.HomeSalon.Salon.IsCancelOnlineBookings)
            {
                AnimButton cancelBookingButton = GetActionButton(ActionButtonType.Cancel, booking, type);
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Add(cancelBookingButton, 0, mainGrid.Children.Count);

                AnimButton rescheduleButton = GetActionButton(ActionButtonType.Reschedule, booking, type);
                // The top margin separates the reschedule button from the cancel button directly
                // above it.
                rescheduleButton.Margin = new(0, 15, 0, 0);
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Add(rescheduleButton, 0, mainGrid.Children.Count);
            }
            else
            {
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Add(new Label()
                {
                    Text = "To manage your booking please",
                    FontFamily = fonts.Regular,
                    Margin = 10,
                    TextColor = colors.TextOnBackground,
                    HorizontalTextAlignment = TextAlignment.Center,
                }, 0, mainGrid.Children.Count);

                AnimButton phoneButton = GetActionButton(ActionButtonType.Call, booking, type);
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Add(phoneButton, 0, mainGrid.Children.Count);
            }
        }
        else
        {
            // Reached by past bookings and by today's bookings not matched above. A "hab002"
            // booking for today always takes the branch above, so it never gets a check-in button
            // here. Past bookings get Rebook when OrderID is empty or AmountToPay is zero.
            if (type == MyBookingType.Past && (string.IsNullOrEmpty(booking.OrderID) || booking.AmountToPay == 0))
            {
                AnimButton rebookButton = GetActionButton(ActionButtonType.Rebook, booking, type);
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Add(rebookButton, 0, mainGrid.Children.Count);
            }
            else if (App.AccountCode != "hrt001" && type == MyBookingType.Today && string.IsNullOrEmpty(booking.OrderID) && DateTime.Now > booking.DateTime.AddMinutes(-40))
            {
                AnimButton checkInButton = GetActionButton(ActionButtonType.CheckIn, booking, type);
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Add(checkInButton, 0, mainGrid.Children.Count);
            }
        }
        return mainGrid;
    }

    /// <summary>
    /// Creates a styled button and attaches the click handler for the requested type. Each handler
    /// captures the booking and its section. The "leo001" styling runs last so that it covers every
    /// type's text.
    /// </summary>
    AnimButton GetActionButton(ActionButtonType type, ClientBooking booking, MyBookingType bookingType)
    {
        AnimButton btn = new AnimButton()
        {
            Padding = new(5),
            BackgroundColor = AppConstants.GetColors().Button,
            TextColor = AppConstants.GetColors().TextOnButton,
            CornerRadius = 5,
        };
        if (App.AccountCode == "leo001")
        {
            btn.BackgroundColor = Colors.Transparent;
        }

        if (type == ActionButtonType.Cancel)
        {
            btn.Text = "Cancel booking";
            btn.Clicked += async (s, e) =>
            {
                // For "hab002" bookings drawn in today's section, the cancel button does not
                // cancel. It opens a prompt whose confirm action dials the salon instead.
                if (App.AccountCode == "hab002" && bookingType == MyBookingType.Today)
                {
                    ConfirmPopUp pop = new("As your appointment is within 48 hours you will need to call Front of House to make any amendments on.", "Call the salon", "Ok");
                    pop.Confirmed += async (sen, arg) =>
                    {
                        // The tel: URI is built from the salon's phone number with spaces removed,
                        // so "01234 567 890" becomes "tel:01234567890".
                        await Launcher.OpenAsync($"tel:{ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", "")}");
                    };
                    await MopupService.Instance.PushAsync(pop);
                }
                else
                {
                    ConfirmPopUp pop = new("Would you like to cancel this booking?", "yes", "no");
                    pop.Confirmed += async (se, ea) =>
                    {
                        // The spinner replaces the list first, so the card being cancelled cannot
                        // be tapped again while the request runs.
                        SetState(null, new MyBookingsPageStateChangedEventArgs()
                        {
                            State = PageStateType.Loading
                        });

                        // CancelBooking is sent only the booking's BookingID.
                        BoolPlusString res = await ViewModel.CancelBooking(booking.BookingID);

                        if (res.Success)
                        {
                            // On success, the refresh command runs. The list stays on the spinner
                            // until a new state comes through SetState.
                            ViewModel.RefreshCommand.Execute(null);
                        }
                        else
                        {
                            // On failure, the list is redrawn from the cached
                            // ViewModel.Base.ClientBookings. Because State is Loading at this
                            // point, this Success counts as a change and is drawn.
                            SetState(null, new MyBookingsPageStateChangedEventArgs()
                            {
                                State = PageStateType.Success,
                                Data = ViewModel.Base.ClientBookings
                            });
                        }

                        // Either way, a popup confirms the cancellation or shows the view model's
                        // failure message.
                        await MopupService.Instance.PushAsync(new AlertPopup(res.Success ? "Booking cancelled" : res.Message, "Ok"));
                    };
                    await MopupService.Instance.PushAsync(pop);
                }
            };
        }
        else if (type == ActionButtonType.Rebook)
        {
            btn.Text = "Rebook";
            btn.Clicked += async (s, e) =>
            {
                BoolPlusString res = await ViewModel.Rebook(booking.BookingID);

                // Only this exact failure message offers to browse services. Any other failure
                // shows its message in an alert, and success opens the basket.
                if (!res.Success && res.Message == "This appointment cannot be rebooked right now.")
                {
                    ConfirmPopUp pop = new("This appointment cannot be rebooked right now, would you like to browse our available services?", "Yes", "No");
                    pop.Confirmed += async (se, ea) =>
                    {
                        // This push leaves this page on the stack, so going back returns here. The
                        // no-bookings button instead replaces the page.
                        await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new()
                        {
                            Success = false,
                            Message = ""
                        }));
                    };
                    await MopupService.Instance.PushAsync(pop);
                }
                else if (!res.Success)
                {
                    await MopupService.Instance.PushAsync(new AlertPopup(res.Message, "Ok"));
                }
                else
                {
                    await Navigation.PushAsync(new BasketPage(ViewModel.Base));
                }
            };
        }
        else if (type == ActionButtonType.Reschedule)
        {
            btn.Text = "Reschedule booking";
            btn.Clicked += async (sender, e) =>
            {
                // Reschedule follows the same pattern as rebook: a failure shows the message, and
                // success opens the basket page.
                BoolPlusString res = await ViewModel.Reschedule(booking.BookingID);

                if (!res.Success)
                {
                    await MopupService.Instance.PushAsync(new AlertPopup(res.Message, "Ok"));
                }
                else
                {
                    await Navigation.PushAsync(new BasketPage(ViewModel.Base));
                }
            };
        }
        else if (type == ActionButtonType.Call)
        {
            btn.Text = "Call the salon";
            btn.Clicked += async (sender, e) =>
            {
                await Launcher.OpenAsync($"tel:{ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", "")}");
            };
        }
        else if (type == ActionButtonType.CheckIn)
        {
            btn.Text = "Check in";
            btn.Clicked += async (sender, e) =>
            {
                try
                {
                    // Asks for a high-accuracy fix with a 10-second timeout.
                    GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                    CancellationTokenSource cts = new CancellationTokenSource();
                    Location location = await Geolocation.GetLocationAsync(request, cts.Token);

                    // If no location comes back, nothing is shown and the page is left as it was.
                    if (location != null)
                    {
                        Location salonLocation = new Location(ViewModel.Base.CoreData.HomeSalon.Salon.GeocodeLatitude, ViewModel.Base.CoreData.HomeSalon.Salon.GeocodeLongitude);

                        // CalculateDistance returns kilometres, and the factor of 1000 converts to
                        // metres. For example, 0.35 km becomes 350 m, which passes the 500 m
                        // limit.
                        double distance = Location.CalculateDistance(new Location(location.Latitude, location.Longitude), salonLocation, DistanceUnits.Kilometers) * 1000;

                        // When App.AccountCode is "fgs001", the distance limit is skipped. The
                        // measured distance is still passed to CheckIn.
                        if (distance < 500 || App.AccountCode == "fgs001")
                        {
                            SetState(null, new MyBookingsPageStateChangedEventArgs()
                            {
                                State = PageStateType.Loading
                            });
                            await ViewModel.CheckIn(distance);
                            // If CheckIn led the view model to report Error, State is now Error
                            // and the error view is already showing. The success popup is then
                            // skipped.
                            if (State == PageStateType.Error)
                                return;
                            AlertPopup pop = new AlertPopup("Successful check in", "Ok");
                            await MopupService.Instance.PushAsync(pop);
                        }
                        else
                        {
                            AlertPopup pop = new AlertPopup("We cannot check you in, you are too far away.", "Ok");
                            await MopupService.Instance.PushAsync(pop);
                        }
                    }

                }
                catch (FeatureNotSupportedException)
                {
                    // The specific location exceptions are caught before the general one, so each
                    // gets its own explanation.
                    AlertPopup pop = new AlertPopup("Your device does not support this feature, we cannot check you in.", "Ok");
                    await MopupService.Instance.PushAsync(pop);
                }
                catch (FeatureNotEnabledException)
                {
                    AlertPopup pop = new AlertPopup("The feature is not enabled on your device, we cannot check you in. Please enable it in your settings and try again", "Ok");
                    await MopupService.Instance.PushAsync(pop);
                }
                catch (PermissionException)
                {
                    AlertPopup pop = new AlertPopup("We need to verify how far you are from the salon to check you in. Please give the app the required permissions in your device's settings and try again", "Ok");
                    await MopupService.Instance.PushAsync(pop);
                }
                catch (Exception)
                {
                    // Any other exception from the try block lands here, including one thrown by
                    // ViewModel.CheckIn, and shows the location message.
                    AlertPopup pop = new AlertPopup("Could not get your location, please try again!", "Ok");
                    await MopupService.Instance.PushAsync(pop);
                }
            };
        }
        if (App.AccountCode == "leo001")
        {
            // Lowercasing happens after the type's text has been set, so it applies to whichever
            // label was chosen.
            btn.Text = btn.Text.ToLower();
        }
        return btn;
    }
}
