/*
 * Shows a client's loyalty standing in one of two modes fixed at construction: a points balance,
 * or a list of stamp cards that can grow when a QR code is scanned. The constructor sets up
 * controls by mode and App.AccountCode, then binds a LoyaltyViewModel whose StateChanged event
 * drives SetState. OnAppearing either asks the view model for data, after which SetState shows a
 * spinner or an error or calls DrawData on success, or calls DrawData straight away. DrawData
 * rebuilds MainGrid from an emptied child list on each call, branching by mode and account code
 * into a points card with per-account text, or one LoyaltyCardView per card. A successful scan
 * goes through the view model and triggers a redraw.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Mopups.Pages;
using Mopups.Services;
using System.Web;
using ZXing.Net.Maui;

namespace melvoza.Views;

public partial class LoyaltyPage : BasePage
{
    /// <summary>
    /// Last state applied by SetState. Incoming events are compared with it, so an event that
    /// repeats the current state is ignored. That includes the first event if it carries the enum's
    /// default value, because the field starts at that default.
    /// </summary>
    private PageStateType State;
    /// <summary>
    /// Set once in the constructor. It selects the points or the loyalty-card layout in the
    /// constructor, DrawData, OnAppearing and SetState.
    /// </summary>
    private readonly LoyaltyPageType PageType;
    /// <summary>
    /// Created in the constructor and also used as the page's BindingContext. Its Base supplies the
    /// client balance, settings, bookings and booking helpers that DrawData reads.
    /// </summary>
    private LoyaltyViewModel ViewModel;

    /// <summary>
    /// The shared app view model becomes the BasePage's view model and is also passed to the
    /// LoyaltyViewModel created below. The page is set up as a child page with the basket left
    /// visible.
    /// </summary>
    public LoyaltyPage(EXAppViewModel appViewModel, LoyaltyPageType type) : base(new()
    {
        BasePageViewModel = appViewModel,
        BackToRoot = false,
        HideBasket = false,
        IsChild = true,
    })
    {
        // This must run before the lines below, because they use controls declared in XAML
        // (Refresh, TitleLbl, ScanBtn, HeaderGrid, BsGrid) that exist only after
        // InitializeComponent.
        InitializeComponent();

        PageType = type;

        // In points mode, pull-to-refresh passes "Points" as its command parameter, the same
        // argument OnAppearing uses for account "reg001". The title and scan button are hidden
        // because scanning only adds stamps to cards in loyalty mode.
        if (PageType == LoyaltyPageType.POINTS)
        {
            Refresh.CommandParameter = "Points";

            TitleLbl.Text = "";
            TitleLbl.IsVisible = false;
            ScanBtn.IsVisible = false;
        }
        else
        {
            TitleLbl.Text = "Loyalty cards";

            // In loyalty mode the scan button is shown and wired for every account except
            // "reg001". For that account it keeps its XAML visibility and gets no handler. The
            // handler is attached once here, so later appearances of the page do not stack
            // handlers.
            if (App.AccountCode != "reg001")
            {
                ScanBtn.IsVisible = true;
                // The lambda only awaits ScanClicked. Any error raised while opening the scanner
                // is handled inside that method.
                ScanBtn.Clicked += async (s, e) => await ScanClicked();
            }
        }

        // The chained assignment makes the field and BindingContext the same instance. HeaderGrid
        // is bound to ViewModel.Base instead, so header bindings resolve against the shared app
        // view model. StateChanged is subscribed here, before OnAppearing can call GetData, so the
        // Loading, Success and Error events reach SetState.
        BindingContext = ViewModel = new(appViewModel);
        HeaderGrid.BindingContext = ViewModel.Base;
        ViewModel.StateChanged += SetState;

        // Every account except "hab002" gets a terms-and-conditions info button.
        if (App.AccountCode != "hab002")
        {
            // A transparent 30 by 30 container wraps a 15 by 15 icon, giving the tap a larger
            // target than the icon itself. The negative right margin pushes the icon slightly
            // towards the edge.
            StackLayout termsStk = new()
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Colors.Transparent,
                Children = { new TintedImage
                {
                    // The icon is tinted with TextOnPrimary, which suggests it sits on a
                    // primary-coloured header.
                    Source = "info_crc",
                    HeightRequest = 15,
                    WidthRequest = 15,
                    Margin = new(0, 0, -5, 0),
                    Colour = AppConstants.GetColors().TextOnPrimary,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }},
            };
            // The tap first plays a press animation: the container shrinks to 96% and returns,
            // over 65 ms each way, about 130 ms in total. Both steps are awaited, so the popup
            // opens only after the animation ends.
            TapGestureRecognizer termsTapGesture = new();
            termsTapGesture.Tapped += async (sender, e) =>
            {
                await termsStk.ScaleTo(0.96, 65, Easing.CubicInOut);
                await termsStk.ScaleTo(1, 65, Easing.CubicInOut);

                // The terms are fixed text shown in an AlertPopup pushed through Mopups, with a
                // single "Ok" button.
                await MopupService.Instance.PushAsync(new AlertPopup("Terms & Conditions:" + Environment.NewLine + Environment.NewLine +
                    "Loyalty can be redeemed for specified rewards or discounts." + Environment.NewLine +
                    "Stamps have no cash value and cannot be exchanged for cash." + Environment.NewLine +
                    "Loyalty may expire after a specified period if not redeemed." + Environment.NewLine +
                    "Management reserves the right to modify expiration policies with notice." + Environment.NewLine +
                    "We reserve the right to terminate or modify the loyalty card program at any time without prior notice." + Environment.NewLine +
                    "Participants will be notified of any changes to the loyalty card program, including modifications to these terms and conditions.", "Ok"));
            };
            termsStk.GestureRecognizers.Add(termsTapGesture);
            // Placed in row 0, column 0 of BsGrid. Its EndAndExpand horizontal option moves it to
            // the far end of that cell.
            BsGrid.Add(termsStk, 0, 0);
        }
    }

    /// <summary>
    /// Opens a barcode scanning page. When that page reports a scanned value, the value is sent to
    /// the view model: success redraws the page and failure shows the returned message. The try
    /// block only covers building and pushing the scanner page; the ScanningSuccessful handler runs
    /// later, outside it.
    /// </summary>
    private async Task ScanClicked()
    {
        // Stays empty unless the catch below stores an exception message. The finally block uses
        // that to decide whether to show an alert.
        string error = "";

        try
        {
            // The scanner page shares ViewModel.Base with this page.
            BarcodeScanningPage scanningPage = new(ViewModel.Base);
            // The handler is attached before the page is pushed. The event argument is forwarded
            // unchanged as the scanned value, and SendQRCode returns a BoolPlusString whose
            // Success picks the branch and whose Message is shown on failure.
            scanningPage.ScanningSuccessful += async (s, e) =>
            {
                BoolPlusString boolPlusString = await ViewModel.SendQRCode(e);
                if (boolPlusString.Success)
                    await DrawData();
                else
                    await MopupService.Instance.PushAsync(new AlertPopup(boolPlusString.Message, "Ok"));
            };
            await Navigation.PushAsync(scanningPage);
        }
        catch (Exception ex)
        {
            error = ex.Message;
        }
        finally
        {
            if (!string.IsNullOrEmpty(error))
            {
                // Accepting the error alert triggers a fresh loyalty fetch. Through StateChanged
                // and SetState, that rebuilds the page.
                AlertPopup alert = new(error, "Ok");
                alert.Accepted += async (s, e) =>
                {
                    await ViewModel.GetData("");
                };

                await MopupService.Instance.PushAsync(alert);
            }
        }
    }

    /// <summary>
    /// Rebuilds MainGrid for the current mode and account. stampsPerRow is only forwarded to each
    /// LoyaltyCardView; every call in this page uses the default of 4. Any exception while building
    /// is turned into an Error state through SetState, which replaces the grid with the message.
    /// </summary>
    private async Task DrawData(int stampsPerRow = 4)
    {
        try
        {
            // The points layout is used in points mode and also for account "reg001" in either
            // mode. Clearing the children first keeps repeated calls from stacking copies of the
            // content.
            if (PageType == LoyaltyPageType.POINTS || App.AccountCode == "reg001")
            {
                ScanBtn.IsVisible = false;
                MainGrid.Children.Clear();
                MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;

                MainGrid.RowSpacing = 0;
                // The frame starts with ScaleY 0 and AnchorY 0, so the later ScaleYTo(1) unfolds
                // it downward from its top edge. Its background is Primary for "cbr002" and
                // "shb001", a fixed hex colour for "hab002", and TextOnBackground otherwise. The
                // horizontal margin is 90 for "hab002" and "lim001" and 20 for other accounts; the
                // vertical margin is 15.
                Border pointsFrame = new()
                {
                    AnchorY = 0,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                    {
                        CornerRadius = new(10)
                    },
                    BackgroundColor = App.AccountCode == "cbr002" || App.AccountCode == "shb001" ?
                        AppConstants.GetColors().Primary : App.AccountCode == "hab002" ?
                        Color.FromArgb("#e0b713") : AppConstants.GetColors().TextOnBackground,
                    Margin = new(App.AccountCode == "hab002" || App.AccountCode == "lim001" ? 90 : 20, 15),
                    ScaleY = 0
                };

                // Three auto rows hold the "YOU HAVE", number and unit labels. A fourth row is
                // appended below for "lps002" or "shb001"; the two are exclusive, so row 3 is used
                // only once.
                Grid pointsGrid = new()
                {
                    Margin = new(15),
                    RowSpacing = 0,
                    RowDefinitions =
                    [
                        new RowDefinition
                        {
                            Height = GridLength.Auto
                        },
                        new RowDefinition
                        {
                            Height = GridLength.Auto
                        },
                        new RowDefinition
                        {
                            Height = GridLength.Auto
                        }
                    ]
                };

                // The labels use the Background colour as their text colour, which contrasts with
                // the frame's TextOnBackground fill used for most accounts.
                DynamicLabel lbl1 = new()
                {
                    Text = "YOU HAVE",
                    TextColor = AppConstants.GetColors().Background,
                };

                // Balances up to 999 are zero-padded to three digits with "D3": 7 gives "007" and
                // 42 gives "042". Larger balances print unchanged, so 1234 gives "1234". The check
                // also covers negatives: -5 gives "-005".
                string num = ViewModel.Base.Client.PointsBalance <= 999 ? ViewModel.Base.Client.PointsBalance.ToString("D3") : ViewModel.Base.Client.PointsBalance.ToString();

                DynamicLabel lbl2 = new()
                {
                    Text = num,
                    TextColor = AppConstants.GetColors().Background,
                };

                // Only "hab002" gets its own unit word; every other account shows "POINTS".
                DynamicLabel lbl3 = new()
                {
                    Text = App.AccountCode == "hab002" ? "COMET STARS" : "POINTS",
                    TextColor = AppConstants.GetColors().Background,
                };

                // For "hob003" this grid is never attached to the frame. That account's branch
                // below hides the grid and supplies its own header as the frame content.
                if (App.AccountCode != "hob003")
                {
                    pointsFrame.Content = pointsGrid;
                }

                pointsGrid.Add(lbl1, 0, 0);
                pointsGrid.Add(lbl2, 0, 1);
                pointsGrid.Add(lbl3, 0, 2);
                // "lps002" also shows a money value of 0.03 per point, formatted with "N2". For
                // example, 250 points gives 7.5, shown as "7.50", and 100000 points gives
                // "3,000.00" under a culture that uses comma grouping.
                if (App.AccountCode == "lps002")
                {
                    double pointsValue = ViewModel.Base.Client.PointsBalance * 0.03;

                    DynamicLabel lbl4 = new()
                    {
                        Text = "WORTH £" + pointsValue.ToString("N2"),
                        TextColor = AppConstants.GetColors().Background,
                    };

                    // A fourth auto row is added before the label is placed in row 3, so the label
                    // gets its own row instead of sharing row 2.
                    pointsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    pointsGrid.Add(lbl4, 0, 3);
                }

                if (App.AccountCode == "shb001")
                {
                    DynamicLabel lbl4 = new()
                    {
                        Text = "For every 5000 ponits, you will receive £5",
                        TextColor = AppConstants.GetColors().Background,
                    };

                    pointsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    pointsGrid.Add(lbl4, 0, 3);
                }

                // The frame goes into row 0 and unfolds over 300 ms. The await means the
                // account-specific content below is added only after the animation finishes.
                MainGrid.Add(pointsFrame, 0, 0);
                await pointsFrame.ScaleYTo(1, 300, Easing.SinOut);

                // The extra "noc001" block is shown only when the title setting is not empty. The
                // message label inside it is added only when the message setting is not empty as
                // well.
                if (App.AccountCode == "noc001" & !string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.NocPointTitle))
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });

                    StackLayout stk = new()
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new(20, 30, 20, 30),
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Children =
                        {
                            new Label
                            {
                                Text = ViewModel.Base.CoreData.Settings.NocPointTitle,
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Large,
                            }
                        }
                    };

                    if (!string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.NocPointMessage))
                    {
                        stk.Children.Add(new Label
                        {
                            Text = ViewModel.Base.CoreData.Settings.NocPointMessage,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontSize = AppConstants.GetLabelFontSizes().Medium
                        });
                    }

                    // Using the current child count as the row index puts each new block in the
                    // row after the last one. Here the count is 1 after the frame, so the block
                    // lands in row 1.
                    MainGrid.Add(stk, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "cbr002")
                {
                    // "cbr002" gets a fixed description of its reward scheme, the reward tiers and
                    // its terms, placed under the points frame.
                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });

                    StackLayout stk = new()
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new(20, 15),
                        Children =
                        {
                            new Label
                            {
                                Text = "LOYALTY REWARDS",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Large,
                            },

                            new Label
                            {
                                Text = "We want your experience with us to be special & your hair to look amazing. With that in mind we have designed a loyalty reward scheme for you to experience some of the treat services that we offer. With each visit you will receive points from your Cut & Finish or Colour service, these points will build up on your account which you can then redeem as a complimentary gift or use for money off selected items.",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Medium
                            },

                            new Label
                            {
                                Text = Environment.NewLine + "CURRENT REWARDS",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Large
                            },

                            new Label
                            {
                                Text = "60pts Complimentary Reconstructive Mask Treatment" + Environment.NewLine +
                                    "80pts £5 Off A Kerastase Fusio Dose Treatment" + Environment.NewLine +
                                    "100pts £5 Off the amazing Olaplex or K18 Bond Treatments" + Environment.NewLine +
                                    "120pts A complimentary Therapeutic Head Massage & Treatment" + Environment.NewLine +
                                    "120pts £5 Off Kerastase, Redken or Pureology Luxury Hair - care products(Min 2)" + Environment.NewLine +
                                    "260pts 30 % Off One Colour Service" + Environment.NewLine +
                                    "260pts 50 % Off A Ladies or Gents Cut & Finish",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Medium
                            },

                            new Label
                            {
                                Text = Environment.NewLine + "TERMS",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Large
                            },

                            new Label
                            {
                                Text = "While stocks last & subject to availability. Not valid with any other offer or discount. Points are non-transferable & have no monetary value. Point accumulated may be reset after a period of notice. May be withdrawn at any time",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Small
                            }
                        }
                    };

                    // As with the other blocks, the child count at this point (1) selects row 1.
                    MainGrid.Add(stk, 0, MainGrid.Children.Count);
                    await pointsFrame.ScaleYTo(1, 300, Easing.SinOut);
                }
                else if (App.AccountCode == "hab002")
                {
                    // "hab002" also replaces the page title text and lists its reward tiers as
                    // bold headings over indented lines, in one formatted label.
                    TitleLbl.Text = "Comet stars";
                    pointsFrame.IsVisible = true;
                    
                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });

                    // The list uses the Medium size plus 2 and is aligned to the bottom of its
                    // label.
                    StackLayout stk = new()
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new(20, 25),
                        Spacing = 80,
                        Children =
                        {
                            new Label()
                            {
                                FormattedText = new FormattedString()
                                {
                                    Spans =
                                    {
                                        new Span()
                                        {
                                            Text = "40 Comet Stars:",
                                            FontAttributes = FontAttributes.Bold,
                                        },
                                        new Span()
                                        {
                                            Text = Environment.NewLine + "  15% off Homecare",
                                            FontAttributes = FontAttributes.None,
                                        },
                                        new Span()
                                        {
                                            Text = Environment.NewLine,
                                        },
                                        new Span()
                                        {
                                            Text = "60 Comet Stars:",
                                            FontAttributes = FontAttributes.Bold,
                                        },
                                        new Span()
                                        {
                                            Text = Environment.NewLine + "  £20 off your bill",
                                            FontAttributes = FontAttributes.None,
                                        },
                                        new Span()
                                        {
                                            Text = Environment.NewLine,
                                        },
                                        new Span()
                                        {
                                            Text = "80 Comet Stars:",
                                            FontAttributes = FontAttributes.Bold,
                                        },
                                        new Span()
                                        {
                                            Text = Environment.NewLine + "  Bespoke Tailored Treatment",
                                            FontAttributes = FontAttributes.None,
                                        },
                                        new Span()
                                        {
                                            Text = Environment.NewLine,
                                        },
                                        new Span()
                                        {
                                            Text = "100 Comet Stars:",
                                            FontAttributes = FontAttributes.Bold,
                                        },
                                        new Span()
                                        {
                                            Text = Environment.NewLine + "  Blow dry & treatment OR Clipper cut plus 20% off homecare",
                                            FontAttributes = FontAttributes.None,
                                        },
                                    }
                                },
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Medium + 2,
                                VerticalTextAlignment = TextAlignment.End,

                            }
                        }
                    };

                    // Added in row 1, below the frame in row 0.
                    MainGrid.Add(stk, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "hob003")
                {
                    // "hob003" hides the three-label grid and puts a single-line header into the
                    // frame instead. The frame's content is swapped after the frame was already
                    // unfolded above.
                    pointsGrid.IsVisible = false;

                    // The header has three columns, but the label below is added without a
                    // position, so it sits in column 0, row 0. That column is Auto-sized.
                    Grid pointHeader = new()
                    {
                        Margin = new(10),
                        ColumnSpacing = 10,
                        ColumnDefinitions =
                        [
                            new ColumnDefinition
                            {
                                Width = GridLength.Auto
                            },
                            new ColumnDefinition
                            {
                                Width = GridLength.Star
                            },
                            new ColumnDefinition
                            {
                                Width = GridLength.Auto
                            }
                        ],
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };

                    // Uses the same three-digit padding as num: 42 gives "YOU HAVE 042 POINTS".
                    string num2 = ViewModel.Base.Client.PointsBalance <= 999 ? ViewModel.Base.Client.PointsBalance.ToString("D3") : ViewModel.Base.Client.PointsBalance.ToString();
                    string youHaveText = "YOU HAVE " + num2 + " POINTS";                    
                    pointHeader.Add(new DynamicLabel()
                    {
                        Text = youHaveText,
                        TextColor = Colors.White,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center
                    });
                    pointsFrame.Content = pointHeader;

                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });

                    // The block holds an introduction label and a rounded panel listing point
                    // thresholds. Like the points frame, the panel uses TextOnBackground as its
                    // fill with Background-coloured text. A terms label is appended after the
                    // initializer, and the block goes in row 1.
                    StackLayout stk = new()
                    {
                        Orientation = StackOrientation.Vertical,
                        Margin = new(20, 15),
                        Children =
                        {
                            new Label()
                            {
                                FormattedText = new FormattedString
                                {
                                    Spans =
                                    {
                                        new Span()
                                        {
                                            Text = "NEW! ELMWOOD STUDIOS LOYALTY POINTS",
                                            FontFamily = AppConstants.GetFonts().Bold,
                                        },
                                        new Span
                                        {
                                            Text = Environment.NewLine + "Sign up to join our brand-new Loyalty Points Programme and earn points every time you visit us! Points are redeemable against hairdressing services and retail products.",
                                            FontFamily = AppConstants.GetFonts().Regular,
                                        },
                                        new Span
                                        {
                                            Text = Environment.NewLine + Environment.NewLine,
                                        },
                                        new Span
                                        {
                                            Text = "HOW IT WORKS",
                                            FontFamily = AppConstants.GetFonts().Bold,
                                        },
                                        new Span
                                        {
                                            Text = Environment.NewLine + "1. Sign up and create an account.",
                                            FontFamily = AppConstants.GetFonts().Regular,
                                        },
                                        new Span
                                        {
                                            Text = Environment.NewLine + "2.  Collect points every time you visit any Elmwood Studios and ",
                                            FontFamily = AppConstants.GetFonts().Regular,
                                        },
                                        new Span
                                        {
                                            Text = "earn 1 point for every pound spent.",
                                            FontFamily = AppConstants.GetFonts().Bold,
                                        },
                                        new Span
                                        {
                                            Text = Environment.NewLine + "3. Redeem points and enjoy money off and exclusive rewards.",
                                            FontFamily = AppConstants.GetFonts().Regular,
                                        },
                                        new Span
                                        {
                                            Text = Environment.NewLine + Environment.NewLine,
                                        }
                                    }
                                },
                                TextColor = AppConstants.GetColors().TextOnBackground,
                            },
                            new Border
                            {
                                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                                {
                                    CornerRadius = new(10)
                                },
                                BackgroundColor = AppConstants.GetColors().TextOnBackground,
                                Margin = new(0),
                                Padding = new(10),
                                Content = new Label()
                                {
                                    FormattedText = new FormattedString()
                                    {
                                        Spans =
                                        {
                                            new Span()
                                            {
                                                Text = "At 250 points",
                                                FontFamily = AppConstants.GetFonts().Bold
                                            },
                                            new Span
                                            {
                                                Text = ", enjoy a complimentary conditioning treatment mask for beautiful healthy hair.",
                                              FontFamily = AppConstants.GetFonts().Regular,
                                            },
                                            new Span
                                            {
                                                Text = Environment.NewLine + Environment.NewLine + "At 500 points",
                                                FontFamily = AppConstants.GetFonts().Bold
                                            },
                                            new Span
                                            {
                                                Text = ", enjoy £5 off a full price colour OR cut and blow-dry service OR £5 off any haircare product.",
                                                FontFamily = AppConstants.GetFonts().Regular,
                                            },
                                            new Span
                                            {
                                                Text = Environment.NewLine + Environment.NewLine + "At 1000 points",
                                                FontFamily = AppConstants.GetFonts().Bold
                                            },
                                            new Span
                                            {
                                                Text = ", enjoy £5 off a full price colour AND £5 off full price cut and blow-dry service or retail product.",
                                                FontFamily = AppConstants.GetFonts().Regular,
                                            }
                                        }
                                    },
                                    TextColor = AppConstants.GetColors().Background
                                }
                            }
                        }
                    };

                    // The terms are added as a third child of the same vertical stack, so they
                    // appear under the thresholds panel.
                    stk.Children.Add(new Label()
                    {
                        FormattedText = new FormattedString
                        {
                            Spans =
                                {
                                    new Span
                                    {
                                        Text = Environment.NewLine + Environment.NewLine,
                                    },
                                    new Span
                                    {
                                        Text = "TERMS AND CONDITIONS",
                                        FontFamily = AppConstants.GetFonts().Bold,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• You must provide a valid email address that enables you to subscribe to our loyalty points programme.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• Your rewards can be redeemed against full price colour, cut and blow-dry services or retail products.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• Points can only be redeemed by the client that the points belong to.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• Physical and digital gift cards are not included.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• Teenage services and kid’s services are not included in accruing points as these services are already discounted.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• Points cannot be exchanged for cash and are not able to be redeemed outside of the services and products stated.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• If you save your points and reach 1000+ you have an 8-week period to use your points, after which time they will be reset to zero.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    },
                                    new Span
                                    {
                                        Text = Environment.NewLine + "• To enjoy £10 off, you must have two hairdressing services together (colour and cut and blow-dry) or one hairdressing service and purchase a retail product alongside the service.",
                                        FontFamily = AppConstants.GetFonts().Regular,
                                    }
                                }
                        },
                        TextColor = AppConstants.GetColors().TextOnBackground,
                    });

                    // The child count is 1 here (the frame), so the stack takes row 1.
                    MainGrid.Add(stk, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });

                    // A "Book now" button is placed in the next row, row 2, after an auto row is
                    // added for it.
                    AnimButton bookBtn = new()
                    {
                        BackgroundColor = AppConstants.GetColors().Button,
                        Text = "Book now",
                        TextColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = 5,
                        Padding = new(7),
                        Margin = new(20),
                        VerticalOptions = LayoutOptions.EndAndExpand
                    };
                    // Each tap pushes a ServicesPage that shares ViewModel.Base, passing a
                    // BoolPlusString with Success false and an empty Message.
                    bookBtn.Clicked += async (s, e) =>
                    {
                        await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new()
                        {
                            Success = false,
                            Message = ""
                        }));
                    };

                    MainGrid.Add(bookBtn, 0, MainGrid.Children.Count);

                    await pointsFrame.ScaleYTo(1, 300, Easing.SinOut);
                }
                else if (App.AccountCode == "reg001")
                {
                    // "reg001" removes the points frame drawn above, so this account sees an
                    // image, booking messages and a button instead of a balance. FillAndExpand
                    // lets the Star rows below share the remaining height.
                    MainGrid.Children.Clear();
                    MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
                    MainGrid.RowSpacing = 0;

                    // Three outcomes are handled. Success with a parseable date in Message means a
                    // recent qualifying booking. Failure with Message "today" or "dontshow"
                    // selects the other texts. Any other failure shows only the image and the
                    // button.
                    BoolPlusString data = ViewModel.Base.GetRegisBookingData();

                    AnimButton bookBtn = new()
                    {
                        BackgroundColor = AppConstants.GetColors().Button,
                        Text = "Book now",
                        TextColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = 5,
                        Padding = new(7),
                        Margin = new(20),
                        VerticalOptions = LayoutOptions.EndAndExpand
                    };
                    // Same navigation as the "hob003" button: opens a ServicesPage sharing
                    // ViewModel.Base.
                    bookBtn.Clicked += async (s, e) =>
                    {
                        await Navigation.PushAsync(new ServicesPage(ViewModel.Base, new()
                        {
                            Success = false,
                            Message = ""
                        }));
                    };

                    // date is the base of the 42-day discount window. It stays at today unless the
                    // booking data succeeds and parses. Example: a booking parsed as 3 March shows
                    // "3 March" and "before 14 April".
                    DateTime date = DateTime.Today;
                    if (data.Success && DateTime.TryParse(data.Message, out DateTime dateTime))
                    {
                        date = dateTime;
                    }

                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });
                    // The reward image is placed explicitly in row 0. The message labels use
                    // explicit rows 1 and 2.
                    MainGrid.Add(new FFImageLoading.Maui.CachedImage()
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        Source = "REWARD_CRC",
                        HeightRequest = 200,
                        WidthRequest = 200,
                        Margin = new(20)
                    }, 0, 0);

                    // If Success is true but Message does not parse, date stays today, so both
                    // lines show today's date and a window starting today.
                    if (data.Success)
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Star,
                        });
                        MainGrid.Add(new Label
                        {
                            Margin = new(20),
                            HorizontalTextAlignment = TextAlignment.Center,
                            Text = "Your most recent Northfield Perks Service was booked at " + date.ToString("d MMMM"),
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold
                        }, 0, 1);

                        MainGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Star,
                        });
                        MainGrid.Add(new Label
                        {
                            Margin = new(20),
                            HorizontalTextAlignment = TextAlignment.Center,
                            Text = "Book a new appointment before " + date.AddDays(42).ToString("d MMMM") + " to recieve 10% off",
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold
                        }, 0, 2);
                    }
                    else if (data.Message == "today")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Star,
                        });
                        MainGrid.Add(new Label
                        {
                            Margin = new(20),
                            HorizontalTextAlignment = TextAlignment.Center,
                            Text = "We couldn't find any recent Northfield Perks services booked with us.",
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold
                        }, 0, 1);

                        MainGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Star,
                        });
                        MainGrid.Add(new Label
                        {
                            Margin = new(20),
                            HorizontalTextAlignment = TextAlignment.Center,
                            Text = "Make a booking now, and if you book your next Northfield Perks Service before " + date.AddDays(42).ToString("d MMMM") + ", you will receive 10% off.",
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold
                        }, 0, 2);
                    }
                    else if (data.Message == "dontshow")
                    {
                        // Finds the first future booking, in the order
                        // ClientBookings.FutureBookings holds them, that has a line whose
                        // Description passes IsRegServiceQualify. The inner break exits the line
                        // loop, and the found flag stops the outer loop on its next pass. If no
                        // booking qualifies, date stays today and the message shows today's date.
                        bool found = false;
                        foreach (ClientBooking booking in ViewModel.Base.ClientBookings.FutureBookings)
                        {
                            if (found)
                                break;
                            
                            foreach(var line in booking.Lines)
                            {
                                if(ViewModel.Base.IsRegServiceQualify(line.Description))
                                {
                                    date = booking.DateTime;
                                    found = true;
                                    break;
                                }
                            }                            
                        }

                        MainGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = GridLength.Star,
                        });
                        MainGrid.Add(new Label
                        {
                            Margin = new(20),
                            HorizontalTextAlignment = TextAlignment.Center,
                            Text = "Your next Northfield Perks Service is at " + date.ToString("d MMMM") + ". See you soon!",
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            FontFamily = AppConstants.GetFonts().Bold
                        }, 0, 1);
                    }

                    // The button row follows the messages: the child count is 3 after two
                    // messages, 2 after the "dontshow" message, and 1 when only the image was
                    // added.
                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });
                    MainGrid.Add(bookBtn, 0, MainGrid.Children.Count);
                }
            }
            else
            {
                // In loyalty mode, each card in SalonLoyalty.Cards gets its own auto row and
                // LoyaltyCardView. Card i lands in row i because the child count grows by one per
                // card. With no cards the grid stays empty and nothing animates.
                MainGrid.Children.Clear();
                MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;

                MainGrid.RowSpacing = 0;
                List<LoyaltyCardView> loyaltyCardList = [];
                foreach (LoyaltyCard card in ViewModel.SalonLoyalty.Cards)
                {
                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto,
                    });

                    // stampsPerRow comes from this method's parameter.
                    LoyaltyCardView loyaltyCard = new(card, stampsPerRow, 50);

                    MainGrid.Add(loyaltyCard, 0, MainGrid.Children.Count);
                    loyaltyCardList.Add(loyaltyCard);
                }

                // A 50 ms pause after all cards are in the grid and before the animations start.
                await Task.Delay(50);

                // The cards animate one at a time, since every call is awaited: a card unfolds
                // over 300 ms and its stamps are added before the next card starts.
                foreach (LoyaltyCardView loyaltyCard in loyaltyCardList)
                {
                    await loyaltyCard.ScaleYTo(1, 300, Easing.BounceOut);
                    // AddStamps gets true only for account "hrt001" on cards whose Name contains
                    // "beauty" in any letter case. A null Name throws here and ends in the Error
                    // state through the catch below.
                    await loyaltyCard.AddStamps(App.AccountCode == "hrt001" && loyaltyCard.Name.ToLower().Contains("beauty"));
                }
            }
        }
        catch (Exception ex)
        {
            // Reports the failure through the same path as view-model events, with a null sender.
            // If the page is already in the Error state, SetState ignores this call and the
            // earlier message stays on screen.
            SetState(null, new()
            {
                State = PageStateType.Error,
                Error = ex.Message
            });
        }
    }

    /// <summary>
    /// Runs on every appearance, so coming back to the page re-fetches or redraws. Loyalty mode for
    /// accounts other than "reg001" always fetches. "reg001" fetches with "Points" only while
    /// ClientBookings is null. Every other case draws at once from data already held, meaning
    /// points mode for other accounts, and "reg001" once bookings exist.
    /// </summary>
    protected async override void OnAppearing()
    {
        base.OnAppearing();

        if (PageType == LoyaltyPageType.LOYALTY && App.AccountCode != "reg001")
            await ViewModel.GetData("");
        else if (App.AccountCode == "reg001" && ViewModel.Base.ClientBookings == null)
            await ViewModel.GetData("Points");
        else
            await DrawData();
    }

    /// <summary>
    /// Reacts only when the state changes. A second Success right after a Success does not redraw,
    /// so a redraw relies on another state, such as Loading, coming in between.
    /// </summary>
    private void SetState(object sender, BaseStateChangedEventArgs e)
    {
        if (e.State != State)
        {
            State = e.State;

            switch (State)
            {
                // On an error, the refresh spinner stops, scanning is hidden, and the grid's
                // children and rows are replaced by a single Star row. That row holds the message
                // and a pull-to-refresh hint, which the Refresh control handles.
                case PageStateType.Error:
                    Refresh.IsRefreshing = false;
                    ScanBtn.IsVisible = false;
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();
                    MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

                    Label label = new()
                    {
                        Text = e.Error + Environment.NewLine + Environment.NewLine + "Pull to refresh",
                        Margin = new(20, 0),
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                    };

                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Star
                    });
                    // Added without a position, so the label takes row 0, the only row left after
                    // the clear.
                    MainGrid.Children.Add(label);
                    break;

                // Loading clears the grid and shows a centred spinner in one Star row.
                // Refresh.IsRefreshing is not reset here; Error and Success reset it.
                case PageStateType.Loading:
                    ScanBtn.IsVisible = false;
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();
                    MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

                    ActivityIndicator activityIndicator = new()
                    {
                        Color = AppConstants.GetColors().TextOnBackground,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        IsRunning = true,
                        IsEnabled = true
                    };

                    MainGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Star
                    });
                    MainGrid.Add(activityIndicator, 0, 0);
                    break;

                // The redraw is posted to the main thread with BeginInvokeOnMainThread, so it runs
                // on the UI thread. It is not awaited, so SetState returns before drawing
                // finishes.
                case PageStateType.Success:
                    Refresh.IsRefreshing = false;

                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await DrawData();
                        // Scan visibility is recomputed after drawing with the same rule as the
                        // constructor: shown only in loyalty mode for accounts other than
                        // "reg001". This undoes the hiding done by Loading and Error.
                        ScanBtn.IsVisible = App.AccountCode != "reg001" && PageType == LoyaltyPageType.LOYALTY;
                        ScanBtn.Text = "Scan QR Code";
                    });
                    break;
            }
        }
    }
}
