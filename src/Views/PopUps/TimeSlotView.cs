/*
 * Builds the card for one time slot: a header with the slot's time range, then one selectable
 * group per booking-option position. Each entry in TimeSlotOptions is a service, and index i in
 * every service's BookingOptions is treated as one combination. Group i therefore lists option i
 * of each service, sums their prices and collects their IDs. Its SELECT button turns those IDs
 * back into SelectedTimeSlotOptions and passes them out through TimeSlotSelected, while
 * TimeSlotOptionView draws each service row from a TimeSlotOptionViewModel.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;
using System.Globalization;
using AnimButton = melvoza.Controls.AnimButton;
using Polygon = Microsoft.Maui.Controls.Shapes.Polygon;

namespace melvoza.Views.PopUps
{
    public class TimeSlotView : StackLayout
    {
        /// <summary>
        /// Raised with a null sender and one entry per matched booking option of the chosen group.
        /// </summary>
        public EventHandler<List<SelectedTimeSlotOptions>> TimeSlotSelected;

        public TimeSlotView(TimeSlot slot)
        {
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;
            // The slot background is the text colour passed through AddAlpha with 10, which sets
            // it apart from the groups, since those use the plain background colour.
            BackgroundColor = APPServices.AddAlpha(AppConstants.GetColors().TextOnBackground, 10);
            Padding = new Thickness(5);

            Children.Add(new Label()
            {
                Text = slot.FormattedStartTime + " - " + slot.FormattedEndTime,
                LineBreakMode = LineBreakMode.WordWrap,
                FontFamily = AppConstants.GetFonts().Regular,             
                FontSize = AppConstants.GetLabelFontSizes().Large,
                TextColor = AppConstants.GetColors().TextOnBackground,
            });

            // The group count comes from the first service's BookingOptions, so the slot needs at
            // least one service, and every service needs at least that many booking options for
            // index i to be valid.
            for (int i = 0; i < slot.TimeSlotOptions[0].BookingOptions.Count; i++)
            {
                // Each button handler captures its own list, so a fresh one is made per group.
                List<string> bookingOptionIDs = new List<string>();

                StackLayout timeslotGroup = new StackLayout
                {
                    BackgroundColor = AppConstants.GetColors().Background,
                    Padding = new Thickness(5),
                    Spacing = 5
                };

                double timeSlotCost = 0;

                foreach (var item in slot.TimeSlotOptions)
                {
                    bookingOptionIDs.Add(item.BookingOptions[i].BookingOptionID);
                    // Example: two services priced 30 and 15.5 at index i give a timeSlotCost of
                    // 45.5.
                    timeSlotCost+= item.BookingOptions[i].Price;

                    // Per-row prices appear only when the slot has several services; with one
                    // service the total already shows that price, so the row gets an empty string
                    // and no price label.
                    string price = slot.TimeSlotOptions.Count > 1 ? item.BookingOptions[i].Price.ToString("F", CultureInfo.InvariantCulture) : "";

                    timeslotGroup.Children.Add(new TimeSlotOptionView(new TimeSlotOptionViewModel()
                    {
                        Price = price,
                        Service = item.ServiceName,
                        TmName = item.BookingOptions[i].TeamMemberName,
                        TmImage = item.BookingOptions[i].TeamMemberImageSrc
                    }));
                }

                // "F" with the invariant culture turns 45.5 into "45.50", always with a dot,
                // placed after the currency and a space.
                string timeSlotCostText = AppConstants.GetCurrency() + " " + timeSlotCost.ToString("F", CultureInfo.InvariantCulture);

                // For one account code "From " is prefixed first, so when both rules apply the
                // text reads "Total: From …".
                if(App.AccountCode == "fox002")
                {
                    timeSlotCostText = "From " + timeSlotCostText;
                }

                if (slot.TimeSlotOptions.Count > 1)
                {
                    timeSlotCostText = "Total: " + timeSlotCostText;
                }

                // The total label falls into the default column 0 and stretches, and the 100-wide
                // button is placed in column 1 below.
                var btnGrid = new Grid()
                {
                    HorizontalOptions = LayoutOptions.Fill,                    
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition()
                        {
                            Width = GridLength.Star
                        },
                         new ColumnDefinition()
                        {
                            Width = 100
                        }
                    },
                    
                    Children =
                    {
                        new Label()
                        {
                            Text = timeSlotCostText,
                            LineBreakMode = LineBreakMode.WordWrap,
                            FontSize = AppConstants.GetLabelFontSizes().Large,
                            FontFamily = AppConstants.GetFonts().Regular,
                            TextColor = AppConstants.GetColors().TextOnBackground,
                            VerticalTextAlignment = TextAlignment.End,
                            VerticalOptions = LayoutOptions.End,
                        }
                    }
                };

                var btn = new AnimButton()
                {
                    WidthRequest = 100,
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = AppConstants.GetColors().Button,
                    Text = "SELECT",
                    TextColor = AppConstants.GetColors().TextOnButton,
                    CornerRadius = 5,
                    Padding = new Thickness(7)
                };

                // The handler rescans every option of every service and keeps those whose
                // BookingOptionID is in this group's list. From the service it takes the ID and
                // formatted times, and from the option the team member, room and price.
                btn.Clicked += (s, e) =>
                {
                    List<SelectedTimeSlotOptions> selectedSlots = new List<SelectedTimeSlotOptions>();

                    foreach (var timeslot in slot.TimeSlotOptions)
                    {
                        foreach (var option in timeslot.BookingOptions)
                        {
                            foreach (string id in bookingOptionIDs)
                            {                               
                                // An option whose ID equals more than one entry in the list is
                                // added once per match.
                                if (option.BookingOptionID == id)
                                {
                                    selectedSlots.Add(new SelectedTimeSlotOptions()
                                    {
                                        Price = option.Price,
                                        ServiceID = timeslot.ServiceID,
                                        TeamMemberID = option.TeamMemberID,
                                        StartTimeString = timeslot.FormattedStartTime,
                                        EndTimeString = timeslot.FormattedEndTime,
                                        RoomID = option.RoomID
                                    });
                                }                                        
                            }
                        }
                    }
                  
                    TimeSlotSelected?.Invoke(null, selectedSlots);
                };

                btnGrid.Add(btn, 1, 0);

                timeslotGroup.Children.Add(btnGrid);

                Children.Add(timeslotGroup);
            }            
        }

        /// <summary>
        /// One service row: a 40-wide round team-member image, the service name with a "with
        /// &lt;name&gt;" line beneath, and an optional price in an auto-sized third column.
        /// </summary>
        public class TimeSlotOptionView : Grid
        {
            public TimeSlotOptionView(TimeSlotOptionViewModel data)
            {
                ColumnSpacing = 5;

                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition()
                    {
                        Width = 40
                    },
                    new ColumnDefinition()
                    {
                        Width = GridLength.Star
                    },
                    new ColumnDefinition()
                    {
                        Width = GridLength.Auto
                    }
                };

                // A 20 corner radius on a 40 by 40 border makes a circle. Its fill depends on
                // App.AccountCode: two codes get transparent, one the button colour, one the
                // primary colour, and every other code the text colour. The placeholder image is
                // used both while loading and on failure.
                var imageBorder = new Border
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    BackgroundColor = App.AccountCode == "nva001" || App.AccountCode == "mbb001" ? Colors.Transparent : 
                        (App.AccountCode == "tay002" ? AppConstants.GetColors().Button : 
                        (App.AccountCode == "zig001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().TextOnBackground)),
                    StrokeShape = new RoundRectangle()
                    {
                        CornerRadius = new CornerRadius(20)
                    },
                    VerticalOptions = LayoutOptions.Start,
                    Content = new CircleImage()
                    {
                        HeightRequest = 40,
                        WidthRequest = 40,
                        Source = data.TmImage,
                        ErrorPlaceholder = "logo_sq",
                        LoadingPlaceholder = "logo_sq",
                        Aspect = Aspect.AspectFill,
                        VerticalOptions = LayoutOptions.Start,
                        OverlayColor = Colors.Transparent
                    }
                };

                Add(imageBorder, 0, 0);

                var infoStack = new StackLayout() { Spacing = 10, Orientation = StackOrientation.Vertical };
                infoStack.Children.Add(new Label()
                {
                    Text = data.Service,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = AppConstants.GetLabelFontSizes().Medium,
                    FontFamily = AppConstants.GetFonts().Regular,
                    TextColor = AppConstants.GetColors().TextOnBackground
                });

                infoStack.Children.Add(new Label()
                {
                    Text = "with " + data.TmName,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontSize = AppConstants.GetLabelFontSizes().Medium,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular
                });

                Add(infoStack, 1, 0);            

                // Price is empty for single-service slots, so nothing goes in column 2; otherwise
                // the label shows currency, a space and the preformatted amount, with the same
                // "From " rule as the total.
                if (!string.IsNullOrEmpty(data.Price))
                {
                    string price = AppConstants.GetCurrency() + " " + data.Price;

                    if (App.AccountCode == "fox002")
                        price = "From " + price;

                    Add(new Label()
                    {
                        Text = price,
                        LineBreakMode = LineBreakMode.WordWrap,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        FontFamily = AppConstants.GetFonts().Bold,
                        TextColor = AppConstants.GetColors().TextOnBackground
                    }, 2, 0);
                }
            }
        }

        /// <summary>
        /// Carries ready-made display strings; Price is already in invariant "F" form or empty.
        /// </summary>
        public class TimeSlotOptionViewModel
        {
            public string TmImage { get; set; }
            public string TmName { get; set; }
            public string Price { get; set; }
            public string Service { get; set; }
        }
    }
}
