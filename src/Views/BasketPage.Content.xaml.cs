/*
 * Builds the basket page body in code. DisplayContent clears MainGrid and appends one child per
 * row, starting with an optional salon badge. It then adds either appointment items with subtotal,
 * promotion, total, date, time, confirm button and (for logged-in clients) promo code, notes and
 * booking message, or sundry lines with quantity counters and a total, or an empty-basket message
 * for one account. Row controls remove a service, apply a promo code or change a sundry quantity,
 * and these act on ViewModel and ViewModel.Base.Basket. Appointment items with no ServiceId are
 * removed from the basket after the item loop.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.Views.PopUps;
using Microsoft.Maui.Layouts;
using Mopups.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;

namespace melvoza.Views;

public partial class BasketPage : BasePage
{
    #region Private

    /// <summary>
    /// Called on appearing, after a successful deposit lookup and whenever BasketStateChanged
    /// fires. It reads only the current basket state, so each call redraws the body from scratch.
    /// </summary>
    async Task DisplayContent()
    {
        this.SetLoading(true);

        // The title shows the formatted full amount only for an AllSet appointment basket with a
        // positive full amount. Every other case gets the plain title.
        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment
            && ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet
            && ViewModel.Base.Basket.Data.Appointments.DepositData.FullAmount > 0.0)
        {
            this.TitleLbl.Text = $"Your basket ({ViewModel.Base.Basket.Data.Appointments.DepositData.FormattedFullAmount})";
        }
        else
        {
            this.TitleLbl.Text = "Your basket";
        }

        AppColors colors = AppConstants.GetColors();
        AppFonts fonts = AppConstants.GetFonts();
        LabelFontSizes fontSizes = AppConstants.GetLabelFontSizes();

        // Both the children and the row definitions are cleared, because views are placed by child
        // count. Each view goes into the row whose number equals MainGrid.Children.Count at that
        // moment. An Auto row is added just before each view so that the row exists.
        this.MainGrid.Children.Clear();
        this.MainGrid.RowDefinitions.Clear();
        MainGrid.RowSpacing = 10;

        // Multi-site salons show the salon name in a badge. It is placed in row 0 explicitly,
        // which matches the child-count rule because the grid is empty at this point.
        if (ViewModel.Base.CoreData.HomeSalon.IsMultiSite)
        {
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            MainGrid.Add(new Border()
            {
                BackgroundColor = colors.Primary,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                {
                    CornerRadius = new CornerRadius(5)
                },
                StrokeThickness = 0,
                Padding = new Thickness(15, 10, 15, 5),
                Margin = new Thickness(0, 0, 0, 5),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Content = new Label()
                {
                    Text = ViewModel.Base.CoreData.HomeSalon.Salon.Name,
                    FontFamily = fonts.Bold,
                    TextColor = colors.TextOnPrimary,
                    FontSize = fontSizes.Large
                }
            }, 0, 0);
        }

        // Running total of the prices of the items actually drawn; skipped items add nothing to
        // it.
        double totalPrice = 0;

        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment)
        {
            // This extra row keeps the row count one ahead of the child count for the rest of the
            // appointment branch. As a result, one empty Auto row is left at the end.
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            // When no date has been chosen yet, a prompt and a divider go above the items.
            if (ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDate)
            {
                MainGrid.Add(new Label() { Text = "Please select a date", VerticalTextAlignment = TextAlignment.Start, HorizontalTextAlignment = TextAlignment.Center, FontFamily = fonts.Bold, FontSize = fontSizes.Medium, TextColor = colors.TextOnBackground }, 0, MainGrid.Children.Count);
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, MainGrid.Children.Count);
            }

            // Items whose service has no ServiceId are collected here. They are passed to
            // Basket.Remove only after the loop has finished enumerating ApptItems.
            List<Basket_AppointmentItem> itemsToRemove = new List<Basket_AppointmentItem>();

            foreach (var item in ViewModel.Base.Basket.Data.Appointments.ApptItems)
            {
                // MandataroryServiceFor is set from the item on the object returned by
                // GetServiceForID. That same object is later passed to the remove handler for this
                // row.
                APIService bkService = ViewModel.Base.GetServiceForID(item.ServiceID);
                bkService.MandataroryServiceFor = item.MandatoryServiceFor;

                // An empty ServiceId means the service cannot be shown. Such an item is not drawn
                // and goes to itemsToRemove instead.
                if (!string.IsNullOrEmpty(bkService.ServiceId))
                {
                    // Team member ID "0" is the any-team-member choice and maps to
                    // ViewModel.Base.AnyTeamMember. Other IDs are looked up by ID.
                    TeamMember bkTeamMember = item.TeamMemberID == "0" ? ViewModel.Base.AnyTeamMember : ViewModel.Base.GetTeamMemberForID(item.TeamMemberID);

                    // Item layout: a 40-wide avatar column, a star column for the service name and
                    // team member, and an auto column holding the remove icon in row 0 and the
                    // price in row 1.
                    Grid itemGrid = new Grid() { ColumnSpacing = 5, RowSpacing = 5, ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = 40 }, new ColumnDefinition() { Width = GridLength.Star }, new ColumnDefinition() { Width = GridLength.Auto } }, RowDefinitions = new RowDefinitionCollection() { new RowDefinition() { Height = GridLength.Auto }, new RowDefinition() { Height = GridLength.Star } } };

                    // With no specific team member or no photo, a round coloured backing is drawn
                    // under the placeholder image. Its colour depends on the account code and
                    // falls back to colors.TextOnBackground.
                    if(bkTeamMember.TeamMemberID == "0" || !bkTeamMember.HasImage)
                    {
                        itemGrid.Add(new Border()
                        {
                            HeightRequest = 40,
                            WidthRequest = 40,
                            BackgroundColor = App.AccountCode == "nva001" || App.AccountCode == "mbb001" ? Colors.Transparent : App.AccountCode == "tay002" || App.AccountCode == "olo001" ? colors.Button : (App.AccountCode == "zig001" || App.AccountCode == "ech002" || App.AccountCode == "sal008" || App.AccountCode == "fdh001" || App.AccountCode == "alc002" || App.AccountCode == "bts002") ? colors.Primary : colors.TextOnBackground,
                            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                            {
                                CornerRadius = new CornerRadius(20)
                            },
                            VerticalOptions = LayoutOptions.Start
                        }, 0, 0);
                        // The backing is the only child of itemGrid at this point, so Children[0]
                        // refers to it. Spanning both rows keeps it aligned with the image.
                        itemGrid.SetRowSpan(itemGrid.Children[0], 2);
                    }

                    // Shows the team member's photo or the "logo_sq" placeholder. For
                    // placeholders, a few accounts tint the image with an overlay colour; the rest
                    // keep it transparent.
                    itemGrid.Add(new Controls.CircleImage()
                    {
                        HeightRequest = 40,
                        WidthRequest = 40,
                        Source= bkTeamMember.HasImage ? bkTeamMember.Imageurl : "logo_sq",
                        Aspect = Aspect.AspectFill,
                        VerticalOptions = LayoutOptions.Start,
                        OverlayColor = ((bkTeamMember.TeamMemberID == "0" || !bkTeamMember.HasImage) && App.AccountCode == "hob003") ? colors.Background : ((bkTeamMember.TeamMemberID == "0" || !bkTeamMember.HasImage) && App.AccountCode == "dem001") ? colors.Button : ((bkTeamMember.TeamMemberID == "0" || !bkTeamMember.HasImage) && ((App.AccountCode == "tay002" || App.AccountCode == "olo001"))) ? colors.Background : Colors.Transparent
                    }, 0, 0);

                    // The image was just added, so it is the last child. It spans both rows like
                    // the backing does.
                    itemGrid.SetRowSpan(itemGrid.Children[itemGrid.Children.Count - 1], 2);
                    
                    itemGrid.Add(new Label()
                    {
                        Text = bkService.Service,
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontFamily = fonts.Regular,
                        FontSize= App.AccountCode == "vgl001" ? fontSizes.Medium + 3 : fontSizes.Medium,
                        TextColor = colors.TextOnBackground
                    }, 1, 0);

                    // Because && binds tighter than ||, the "From " prefix appears when no date is
                    // chosen and from-prices are enabled, or always for "fox002".
                    itemGrid.Add(new Label()
                    {
                        Text = ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDate && ViewModel.Base.CoreData.Settings.FromPriceEnabledOnline || App.AccountCode == "fox002" ? $"From {item.FormattedPrice}" : item.FormattedPrice,
                        HorizontalTextAlignment = TextAlignment.End,
                        VerticalTextAlignment = TextAlignment.End,
                        LineBreakMode = LineBreakMode.WordWrap,
                        Margin = 0,
                        FontSize= App.AccountCode == "vgl001" ? fontSizes.Medium + 3 : fontSizes.Medium,
                        FontFamily = fonts.Bold,
                        TextColor = colors.TextOnBackground
                    }, 2, 1);

                    // The lambda captures this iteration's item and service, so each row's close
                    // icon passes its own item to RemoveServiceButton_Clicked.
                    TapGestureRecognizer removeItemRec = new TapGestureRecognizer();
                    removeItemRec.Tapped += new EventHandler<TappedEventArgs>((s, e) =>
                    {
                        RemoveServiceButton_Clicked(s, e, item, bkService);
                    });
                    itemGrid.Add(new TintedImage()
                    {
                        Source = "close_crc",
                        Colour = App.AccountCode == "leo001" ? colors.TextOnPrimary : colors.TextOnBackground,
                        HeightRequest = 22,
                        WidthRequest = 22,
                        Margin = 0,
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Start,
                        GestureRecognizers = { removeItemRec }
                    }, 2, 0);

                    // "reg001" shows the team member's nickname; other accounts show the first
                    // name.
                    itemGrid.Add(new Label() { Text = $"with {(App.AccountCode == "reg001" ? bkTeamMember.NickName : bkTeamMember.FirstName)}", Margin = new Thickness(10, 0, 0, 0), FontSize = App.AccountCode == "vgl001" ? fontSizes.Medium + 3 : fontSizes.Medium, FontFamily = fonts.Regular, TextColor = colors.TextOnBackground }, 1, 1);

                    // Dividers go between items. None is drawn above the item at index 0 of
                    // ApptItems.
                    if (item != ViewModel.Base.Basket.Data.Appointments.ApptItems[0])
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30), Margin = new Thickness(5, 0) }, 0, MainGrid.Children.Count);
                    }

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    MainGrid.Add(itemGrid, 0, MainGrid.Children.Count);
                    // Only drawn items add to the price. The automatic discount is taken off
                    // further down.
                    totalPrice += item.Price;
                }
                else
                {
                    itemsToRemove.Add(item);
                }
            }

            // The removal happens after the rows are built. Those items were already skipped, so
            // the page drawn above does not show them.
            if (itemsToRemove.Count > 0)
            {
                foreach (var invalidItem in itemsToRemove)
                {
                    this.ViewModel.Base.Basket.Remove(invalidItem);
                }
            }

            // The subtotal and promotion rows appear only for an AllSet basket with a positive
            // automatic discount.
            if (this.ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet && this.ViewModel.Base.Basket.Data.Appointments.DepositData.AutoDiscount > 0)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, MainGrid.Children.Count);

                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                double autoDiscount = this.ViewModel.Base.Basket.Data.Appointments.DepositData.AutoDiscount;

                Grid subtotalGrid = new Grid()
                {
                    Margin = new Thickness(0, 7),
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition(){ Width = GridLength.Star},
                        new ColumnDefinition(){ Width = GridLength.Auto},
                    }
                };
                subtotalGrid.Add(new Label()
                {
                    Text = "Subtotal: ",
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = fontSizes.Large,
                    FontFamily = fonts.Bold,
                    TextColor = colors.TextOnBackground
                }, 0, 0);
                // This block runs only for AllSet, so the NoDate test here is always false. The
                // prefix therefore depends only on the from-price setting and the "fox002"
                // account.
                subtotalGrid.Add(new Label()
                {
                    Text = ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDate || ViewModel.Base.CoreData.Settings.FromPriceEnabledOnline || App.AccountCode == "fox002" ? $"From {AppConstants.GetCurrency()}{totalPrice.ToString("F", System.Globalization.CultureInfo.InvariantCulture)}" : $"{AppConstants.GetCurrency()}{totalPrice.ToString("F", System.Globalization.CultureInfo.InvariantCulture)}",
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = fontSizes.Large,
                    FontFamily = fonts.Bold,
                    TextColor = colors.TextOnBackground
                });
                MainGrid.Add(subtotalGrid, 0, MainGrid.Children.Count);


                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                Grid discountGrid = new Grid()
                {
                    Margin = new Thickness(0, 7),
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition(){ Width = GridLength.Star},
                        new ColumnDefinition(){ Width = GridLength.Auto},
                    }
                };
                discountGrid.Add(new Label()
                {
                    Text = "Applied promotion: ",
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = fontSizes.Medium,
                    FontFamily = fonts.Bold,
                    TextColor = colors.TextOnBackground
                }, 0, 0);
                discountGrid.Add(new Label()
                {
                    Text = $"-{AppConstants.GetCurrency()}{autoDiscount.ToString("F", System.Globalization.CultureInfo.InvariantCulture)}",
                    VerticalTextAlignment = TextAlignment.Start,
                    FontSize = fontSizes.Medium,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontFamily = fonts.Bold,
                    TextColor = colors.TextOnBackground
                });
                MainGrid.Add(discountGrid, 0, MainGrid.Children.Count);

                // Worked example: items of 40.00 and 25.00 with an automatic discount of 10.00
                // show Subtotal 65.00, promotion -10.00 and Total 55.00.
                totalPrice -= autoDiscount;
            }

            Grid totalGrid = new Grid()
            {
                Margin = new Thickness(0, 15),
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition(){ Width = GridLength.Star},
                    new ColumnDefinition(){ Width = GridLength.Auto},
                }
            };
            this.MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            this.MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, this.MainGrid.Children.Count);

            totalGrid.Add(new Label()
            {
                Text = "Total: ",
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = fontSizes.Large,
                FontFamily = fonts.Bold,
                TextColor = colors.TextOnBackground
            }, 0, 0);
            
            // The total is plain when a date is chosen, or for "sbr002" even without one. The
            // exception is "fox002", which always gets "From ". A typical account with no date
            // chosen sees "From " before the currency and amount.
            totalGrid.Add(new Label()
            {
                Text = (ViewModel.Base.Basket.Data.Appointments.State != Basket_AppointmentState.NoDate || App.AccountCode == "sbr002") && App.AccountCode!="fox002" ? $"{AppConstants.GetCurrency()}{totalPrice.ToString("F", System.Globalization.CultureInfo.InvariantCulture)}" : $"From {AppConstants.GetCurrency()}{totalPrice.ToString("F", System.Globalization.CultureInfo.InvariantCulture)}",
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = fontSizes.Large,
                HorizontalTextAlignment = TextAlignment.End,
                FontFamily = fonts.Bold,
                TextColor = colors.TextOnBackground
            });

            // Accounts whose code starts with "hob" get a points line under the total. The points
            // number is the discounted total formatted with "0.##" in the current culture, so 55
            // shows as "55" and 12.5 as "12.5".
            if(App.AccountCode.StartsWith("hob"))
            {
                totalGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                Label loyaltyLbl = (new Label()
                {
                    Text = $"Completing the booking will get you {totalPrice.ToString("0.##")} points!",
                    Margin = new Thickness(0, 5, 0, 0),
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = fontSizes.Medium,
                    FontFamily = fonts.Regular,
                    TextColor = colors.TextOnBackground
                });
                totalGrid.Add(loyaltyLbl, 0, 1);
                Grid.SetColumnSpan(loyaltyLbl, 1);
            }


            this.MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            this.MainGrid.Add(totalGrid, 0, this.MainGrid.Children.Count);

            // The date, time range and confirm button appear only once the basket is NoDeposit or
            // AllSet. The time range runs from the first item's start time to the last item's end
            // time.
            if (this.ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDeposit || this.ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet)
            {
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, MainGrid.Children.Count);

                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                // The "d MMMM yyyy" format gives the day without a leading zero, the full month
                // name from the current culture and a four-digit year.
                MainGrid.Add(new Label()
                {
                    Text = $"{ViewModel.Base.Basket.Data.Appointments.SelectedDate.ToString("d MMMM yyyy")}",
                    Margin = new Thickness(0, 7, 0, 5),
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = fontSizes.Large,
                    FontFamily = fonts.Bold,
                    TextColor = colors.TextOnBackground
                }, 0, MainGrid.Children.Count);

                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                MainGrid.Add(new Label()
                {
                    Text = $"{ViewModel.Base.Basket.Data.Appointments.ApptItems[0].StartTimeString} - {ViewModel.Base.Basket.Data.Appointments.ApptItems.Last().EndTimeString}",
                    Margin = new Thickness(0, 5, 0, 10),
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = fontSizes.Large,
                    FontFamily = fonts.Bold,
                    TextColor = colors.TextOnBackground
                }, 0, MainGrid.Children.Count);

                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                // The button comes from GetBottomButton with BottomButtonType.HasDate; only its
                // margin is set here.
                AnimButton confirmBtn = GetBottomButton(BottomButtonType.HasDate);
                confirmBtn.Margin = new Thickness(0, 20);
                MainGrid.Add(confirmBtn, 0, MainGrid.Children.Count);

                // Promo code, notes and booking message are offered only to logged-in clients.
                // Each can be switched off by account: "smh003" gets no promo box and "mad003"
                // gets no notes box.
                if (ViewModel.Base.Client.IsLoggedIn)
                {
                    if (App.AccountCode != "smh003")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, MainGrid.Children.Count);

                        var entry = new Microsoft.Maui.Controls.Entry
                        {
                            Placeholder = "Promo code",
                            FontSize = fontSizes.Medium,
                            FontFamily = fonts.Regular,
                            TextColor = colors.TextOnBackground,
                            BackgroundColor = colors.Background,
                            HorizontalOptions = LayoutOptions.Fill,
                            BindingContext = this.ViewModel
                        };
                        entry.BindingContext = this.ViewModel;
                        // The binding writes the typed code into ViewModel.Promo, which the Apply
                        // handler reads.
                        entry.SetBinding(Microsoft.Maui.Controls.Entry.TextProperty, "Promo", BindingMode.Default);

                        var applyBtn = new Controls.AnimButton
                        {
                            Text = "Apply",
                            WidthRequest = 75,
                            HorizontalOptions = LayoutOptions.End,
                            CornerRadius = 5,
                            BackgroundColor = AppConstants.GetColors().Button,
                            TextColor = AppConstants.GetColors().TextOnButton
                        };
                        if (App.AccountCode == "leo001")
                        {
                            applyBtn.BackgroundColor = Colors.Transparent;
                            applyBtn.BorderColor = colors.TextOnPrimary;
                            applyBtn.BorderWidth = 1;
                        }

                        // An empty code does nothing. Otherwise the deposit is requested again
                        // with the promo flag set. Success with a message reports the code from
                        // Appointments.Promocode, and success with no message reports an invalid
                        // code. Failure with a message shows that message through DisplayMessage,
                        // and failure with no message shows nothing.
                        applyBtn.Clicked += async (s, e) =>
                        {
                            if (!string.IsNullOrEmpty(ViewModel.Promo))
                            {
                                BoolPlusString updatedDeposit = await ViewModel.GetDepositAmount(true);

                                string alertMsg = "";
                                if (updatedDeposit.Success)
                                {
                                    if (!string.IsNullOrEmpty(updatedDeposit.Message))
                                    {
                                        alertMsg = $"Promotion {ViewModel.Base.Basket.Data.Appointments.Promocode} has been applied successfully.";
                                    }
                                    else
                                    {
                                        alertMsg = "Invalid promo code.";
                                    }
                                }
                                else if (!string.IsNullOrEmpty(updatedDeposit.Message))
                                {
                                    await this.DisplayMessage(updatedDeposit.Message);
                                }

                                if (!string.IsNullOrEmpty(alertMsg))
                                {
                                    // The success and invalid-code outcomes share this popup.
                                    // Failures have already been reported through DisplayMessage.
                                    AlertPopup alert = new AlertPopup(alertMsg, "Ok");
                                    await MopupService.Instance.PushAsync(alert, true);
                                }
                            }
                        };


                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                        var promoGrid = new Grid()
                        {
                            ColumnSpacing = 10,
                            Padding = 0,
                            Margin = 0,
                            HorizontalOptions = LayoutOptions.Fill,
                            ColumnDefinitions = new ColumnDefinitionCollection()
                            {
                                new ColumnDefinition() { Width = GridLength.Star},
                                new ColumnDefinition() { Width = 75}
                            },
                        };

                        promoGrid.Add(entry, 0, 0);
                        promoGrid.Add(applyBtn, 1, 0);

                        MainGrid.Add(new Border()
                        {
                            BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 10),
                            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                            {
                                CornerRadius = new CornerRadius(5)
                            },
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Start,
                            Padding = new Thickness(15),
                            Content = new StackLayout()
                            {
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.Fill,
                                Spacing = 3,
                                Children = {
                                new Label() {
                                        Text = "Promo code",
                                        FontSize = fontSizes.Medium,
                                        TextColor = colors.TextOnBackground,
                                        FontFamily = fonts.Regular
                                    },
                                    promoGrid
                                }
                            }
                        }, 0, this.MainGrid.Children.Count);
                    }

                    if (App.AccountCode != "mad003")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, MainGrid.Children.Count);

                        var entry = new Microsoft.Maui.Controls.Entry
                        {
                            Placeholder = "Optional",
                            FontFamily = fonts.Regular,
                            TextColor = colors.TextOnBackground,
                            BackgroundColor = colors.Background,
                            FontSize = fontSizes.Medium,
                            BindingContext = this.ViewModel
                        };
                        entry.BindingContext = this.ViewModel;
                        // Notes typed here are bound to ViewModel.Memo.
                        entry.SetBinding(Microsoft.Maui.Controls.Entry.TextProperty, "Memo", BindingMode.Default);

                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        MainGrid.Add(new Border()
                        {
                            BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 10),
                            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                            {
                                CornerRadius = new CornerRadius(5)
                            },
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Start,
                            Padding = new Thickness(15),
                            Content = new StackLayout()
                            {
                                Orientation = StackOrientation.Vertical,
                                Spacing = 3,
                                Children =
                                    {
                                        new Label
                                        {
                                            Text = "Notes for the salon",
                                            TextColor = colors.TextOnBackground,
                                            FontFamily = fonts.Regular,
                                            FontSize = fontSizes.Medium,
                                        },
                                        entry
                                    }
                            }
                        }, 0, this.MainGrid.Children.Count);
                    }
                    
                    // The booking message is shown only when the main page uses tiles. It also
                    // needs CoreDataService to report the formatted message as new, and the
                    // message must not be empty.
                    if (App.mainPageType == App.MainPageType.TILES)
                    {
                        string bookingMessage = CoreDataService.FormatBookingMessage(ViewModel.Base.CoreData.HomeSalon.Salon.OnlineBookingsBookingScreenMessage);
                        bool newMessage = await CoreDataService.IsNewBookingMessage(bookingMessage);
                        if (newMessage && !string.IsNullOrEmpty(bookingMessage))
                        {
                            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                            MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, MainGrid.Children.Count);

                            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                            var messageView = new Border()
                            {
                                BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 10),
                                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
                                {
                                    CornerRadius = new CornerRadius(5)
                                },
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.Start,
                                Padding = 0,
                                Margin = new Thickness(0, 0, 0, 20)
                            };

                            ExpandableLabel txtMessage = new ExpandableLabel()
                            {
                                Text = bookingMessage,
                                TextColor = colors.TextOnBackground,
                                TextFontSize = fontSizes.Medium,
                                ButtonTextColor = colors.Button,
                                DefaultButtonTitle = "Read more",
                                ExpandedButtonTitle = "Collapse",
                                TextType = TextType.Html
                            };
                            TintedImage imgClearBookMsg = new TintedImage()
                            {
                                Source = "close_crc",
                                Colour = App.AccountCode == "leo001" ? colors.TextOnPrimary : colors.TextOnBackground,
                                HeightRequest = 15,
                                WidthRequest = 15,
                                HorizontalOptions = LayoutOptions.End,
                                VerticalOptions = LayoutOptions.Start,
                            };

                            Grid msgGrid = new Grid()
                            {
                                ColumnSpacing = 10,
                                Margin = new Thickness(10),
                                ColumnDefinitions = new ColumnDefinitionCollection()
                                        {
                                            new ColumnDefinition(){ Width = GridLength.Star},
                                            new ColumnDefinition(){ Width = GridLength.Auto},
                                        }
                            };
                            msgGrid.Add(txtMessage, 0, 0);
                            msgGrid.Add(imgClearBookMsg, 1, 0);

                            messageView.Content = msgGrid;

                            var img_clearBookMsgRec = new TapGestureRecognizer();
                            // Dismissing saves the message text through
                            // LocalStorageService.BookingMessage and hides the border. The page is
                            // not rebuilt, so the border's row stays in MainGrid.
                            img_clearBookMsgRec.Tapped += new EventHandler<TappedEventArgs>(async (s, e) =>
                            {
                                await LocalStorageService.BookingMessage.Save(bookingMessage);
                                messageView.IsVisible = false;
                            });
                            imgClearBookMsg.GestureRecognizers.Add(img_clearBookMsgRec);

                            MainGrid.Add(messageView, 0, MainGrid.Children.Count);
                        }
                    }
                }
            }
            // SetBottomStk runs for every appointment basket, whatever its state.
            this.SetBottomStk();
        }
        else if (ViewModel.Base.Basket.Data.Type == Basket_Type.Sundries)
        {
            // Sundries heading: "gam002" shows its own text; other accounts show "Refreshments".
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            MainGrid.Add(new Label()
            {
                Text = App.AccountCode == "gam002" ? "KIOSK 12" : "Refreshments",
                TextColor = colors.TextOnBackground,
                FontFamily = fonts.Bold,
                FontSize = fontSizes.Medium,
                HorizontalTextAlignment = TextAlignment.Center
            }, 0, MainGrid.Children.Count);

            foreach (var sundriesBasketItem in ViewModel.Base.Basket.Data.Sundries.Sundries)
            {
                // Row layout: column 0 holds the image. Column 1 holds a two-row block with the
                // name and line total above, and the unit price and counter below.
                Grid itemGrid = new Grid() { ColumnSpacing = 0, ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = 0 }, new ColumnDefinition() { Width = GridLength.Star } } };
                itemGrid.Add(new Controls.CircleImage()
                {
                    Source = sundriesBasketItem.Image,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    Aspect=Aspect.AspectFill,
                    IsCircle = true,
                    Margin = new Thickness(10)
                }, 0, 0);

                Grid itemNamePriceTripleGrid = new Grid()
                {
                    ColumnSpacing = 10,
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition(){ Width= GridLength.Star},
                        new ColumnDefinition(){ Width= GridLength.Auto},
                    },
                };
                itemNamePriceTripleGrid.Add(new Label()
                {
                    Text = sundriesBasketItem.Title,
                    Margin = new Thickness(0, 10, 0, 0),
                    TextColor = colors.TextOnBackground,
                    FontSize = fontSizes.Medium
                }, 0, 0);
                itemNamePriceTripleGrid.Add(new Label()
                {
                    Text = sundriesBasketItem.FormattedTotal,
                    Margin = new Thickness(0, 10, 10, 0),
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = colors.TextOnBackground,
                    FontSize = fontSizes.Medium
                }, 1, 0);

                var countAndPriceGrid = new Grid()
                {
                    ColumnSpacing = 10,
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition(){ Width= GridLength.Star},
                        new ColumnDefinition(){ Width= GridLength.Auto},
                    },
                };
                countAndPriceGrid.Add(new Label()
                {
                    Text = sundriesBasketItem.FormattedPrice,
                    Margin = new Thickness(0, 0, 10, 10),
                    TextColor = colors.TextOnBackground,
                    FontSize = fontSizes.Small,
                    FontFamily = fonts.Italic
                }, 0, 0);
                // Quantity is set in the initializer, before QuantityChanged is subscribed, so
                // building the row does not write back to the basket.
                var sundryCounter = new Counter()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 10, 10),
                    Quantity = sundriesBasketItem.Quantity
                };
                // Each counter change writes the new quantity to the basket at once. It then
                // queues OnSundryCounterQuantityTapped on the dispatcher, so that call runs after
                // this handler returns.
                sundryCounter.QuantityChanged += (s, e) =>
                {
                    ViewModel.Base.Basket.ChangeSundriesQuantity(sundriesBasketItem, sundryCounter.Quantity);
                    Dispatcher.Dispatch(() => OnSundryCounterQuantityTapped(s, e, sundriesBasketItem));
                };
                countAndPriceGrid.Add(sundryCounter, 1, 0);

                Grid counterTripleStack = new Grid()
                {
                    RowSpacing = 10,
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition() { Height = GridLength.Auto},
                        new RowDefinition() { Height = GridLength.Auto}
                    }
                };
                counterTripleStack.Add(itemNamePriceTripleGrid, 0, 0);
                counterTripleStack.Add(countAndPriceGrid, 0, 1);

                itemGrid.Add(counterTripleStack, 1, 0);

                this.MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                MainGrid.Add(itemGrid, 0, MainGrid.Children.Count);

                this.MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                // The divider under the last line is 2 high instead of 1, marking the end of the
                // list before the total.
                MainGrid.Add(new BoxView() { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, HeightRequest = sundriesBasketItem == ViewModel.Base.Basket.Data.Sundries.Sundries.Last() ? 2 : 1, BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30) }, 0, MainGrid.Children.Count);
            }

            var totalGrid = new Grid()
            {
                RowSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition() { Width = GridLength.Auto},
                    new ColumnDefinition() { Width = GridLength.Star}
                }
            };

            totalGrid.Add(new Label()
            {
                Text = "Total:",
                TextColor = colors.TextOnBackground,
                FontSize = fontSizes.Medium,
                FontFamily = fonts.Bold,
                HorizontalTextAlignment = TextAlignment.Start
            }, 0, 0);
            // The total line shows SundriesTotal's formatted count and formatted total, separated
            // by a dash. Neither value is computed here.
            totalGrid.Add(new Label()
            {
                Text = $"{ViewModel.Base.Basket.Data.Sundries.SundriesTotal.FormattedCount} - {ViewModel.Base.Basket.Data.Sundries.SundriesTotal.FormattedTotal}",
                TextColor = colors.TextOnBackground,
                FontSize = fontSizes.Medium,
                FontFamily = fonts.Bold,
                HorizontalTextAlignment = TextAlignment.End
            }, 1, 0);

            this.MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            this.MainGrid.Add(totalGrid, 0, this.MainGrid.Children.Count);

            this.SetBottomStk();
        }
        else if (App.AccountCode == "reg001")
        {
            // Reached only for "reg001" when the basket is neither appointments nor sundries; a
            // star row centres the message. Other accounts with such a basket get only the title
            // and the optional salon badge, and SetBottomStk is not called for them.
            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            MainGrid.Add(new Label()
            {
                Text = "You haven't booked any services",
                TextColor = colors.TextOnBackground,
                FontFamily = fonts.Bold,
                FontSize = fontSizes.Medium,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            }, 0, MainGrid.Children.Count);

            this.SetBottomStk();
        }
    }

    #endregion
}
