/*
 * Shows a pop-up where the user picks an appointment time slot for a day chosen on a calendar. The
 * calendar's Selected event and OnAppearing ask the view model to load a day. The view model's
 * TimeSlotChanged event hands back a TimeSlotDay, and DisplayContent turns it into rows of
 * TimeSlotView items, or into a message with fallback buttons when the day has no slots. A spinner
 * grid and the slot grid take turns as the scroll view's content through SetLoading. Picking a
 * slot stores it in Selected, passes it to the basket and closes every pop-up; closing raises
 * Completed so a caller can read Selected.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Mopups.Services;

namespace melvoza.Views.PopUps;

public partial class TimeSlotsPopUp : PopupPage
{
    /// <summary>
    /// Built in the constructor from the view model's calendar data and placed in row 1 of
    /// ContentGrid; ChangeDate on it moves the visible range to a given date.
    /// </summary>
    private CalendarView Calendar;
    /// <summary>
    /// Spinner layout shown in the scroll view while slots load; it is built once and reused on
    /// every load.
    /// </summary>
    private readonly Grid Activity;
    /// <summary>
    /// Holds the rendered slots or the no-slot message; its children are cleared and refilled on
    /// each DisplayContent call.
    /// </summary>
    private readonly Grid TimeSlotGrid;
    private TimeSlotsViewModel ViewModel;
    /// <summary>
    /// The calendar can only be created after the view model exists, since it takes
    /// ViewModel.Calendar. The spinner is shown at the end and stays until DisplayContent or a
    /// button handler calls SetLoading(false).
    /// </summary>
    public TimeSlotsPopUp(EXAppViewModel basePageViewModel, TimeSlots data)
    {
        TimeSlotGrid = new Grid();

        Activity = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Children =
            {
                new ActivityIndicator
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    IsEnabled = true,
                    IsRunning = true,
                    Scale = 2,
                    Color = AppConstants.GetColors().TextOnBackground
                }
            }

        };

        InitializeComponent();
        BindingContext = ViewModel = new TimeSlotsViewModel(basePageViewModel, data);

        //Grid Children
        ContentGrid.Add(Calendar = new CalendarView(ViewModel.Calendar),0, 1);

        // These two subscriptions link the calendar and the view model: the calendar reports a
        // chosen date, and the view model answers with that day's slots.
        Calendar.Selected += CalendarInScopeChanged;
        ViewModel.TimeSlotChanged += TimeslotChanged;

        SetLoading(true);
    }

    /// <summary>
    /// Loads slots for the selected date, then moves the calendar only when that date lies more
    /// than three days past the first day of the first month shown. For example, if that first day
    /// is day 0 and the selected date is day 5, then 0 + 3 &lt; 5 and ChangeDate runs; a selected
    /// date of day 2 leaves the calendar as it is.
    /// </summary>
    protected async override void OnAppearing()
    {
        base.OnAppearing();

        await ViewModel.CalendarDateChanged(ViewModel.SelectedDate);

        if (ViewModel.Calendar.CalendarMonths[0].CalendarDays[0].CalendarDate.Date.AddDays(3) < ViewModel.SelectedDate)
        {
            await Calendar.ChangeDate(ViewModel.SelectedDate);
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Raised on every disappearance, whether or not a slot was picked, so Selected can still
        // be null when a listener reads it.
        Completed?.Invoke(this, EventArgs.Empty);
    }

    // the time slot chosen, once one is
    public SelectedTimeSlot Selected { get; private set; }

    /// <summary>
    /// Swaps the scroll view's whole content rather than toggling visibility, so only one of the
    /// two grids is shown at a time.
    /// </summary>
    private void SetLoading(bool loading)
    {
        if (loading)
        {
            MainScroll.Content = Activity;
        }
        else
        {
            MainScroll.Content = TimeSlotGrid;
        }
    }

    /// <summary>
    /// Raised from OnDisappearing with empty event arguments.
    /// </summary>
    public EventHandler Completed;
    /// <summary>
    /// Shows the spinner before asking the view model for the new date; the slot grid returns when
    /// DisplayContent next runs.
    /// </summary>
    private async void CalendarInScopeChanged(object s, DateTime e)
    {

        SetLoading(true);

        await ViewModel.CalendarDateChanged(e);
    }
    private void TimeslotChanged(object s, TimeSlotDay e)
    {
        DisplayContent(e);
    }

    //Android
    int AndroidCounter = 0;
    /// <summary>
    /// Paging state for long Android lists: AndroidDay keeps the day being paged, and
    /// AndroidCounter holds the index of the next slot to show.
    /// </summary>
    TimeSlotDay AndroidDay;

    /// <summary>
    /// Rebuilds the slot grid for one day and ends by leaving the loading state. On an available
    /// day, each slot is listed with a one-pixel separator between neighbours; on Android, a day
    /// with more than ten slots is paged ten at a time.
    /// </summary>
    private void DisplayContent(TimeSlotDay data)
    {

        TimeSlotGrid.Children.Clear();

        if (data.IsAvailable)
        {
            // Only Android with more than ten slots takes the paged path; eleven slots is the
            // smallest such case, showing ten first and one more after a press.
            if (DeviceInfo.Platform == DevicePlatform.Android && data.TimeSlots.Count > 10)
            {
                AndroidDay = data;

                // Row 0 holds the growing list, and row 1 holds the Show later button beneath it.
                TimeSlotGrid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                };

                TimeSlotGrid.Padding = new Thickness(0, 10);

                Grid androidGrid = new();

                TimeSlotGrid.Add(androidGrid, 0, 0);

                AnimButton laterBtn = new()
                {
                    Text = "Show later",
                    BackgroundColor = App.AccountCode == "leo001" ? Colors.Transparent : AppConstants.GetColors().Button,
                    TextColor = AppConstants.GetColors().TextOnButton,
                    CornerRadius = 5,
                    Padding = new Thickness(7)
                };

                TimeSlotGrid.Add(laterBtn, 0, 1);

                // Each press appends the next batch of up to ten slots. With 23 slots and the
                // counter at 10, the first press gets tempCounter 10, keeps the button since 13 >
                // 10, adds slots 10 to 19 and sets the counter to 20. The second press gets 3,
                // hides the button since 3 > 10 fails, and adds slots 20 to 22.
                laterBtn.Clicked += async (object sender, EventArgs e) =>
                {
                    SetLoading(true);

                    // Taken before new rows are added, so the scroll below brings the previous
                    // last slot to the bottom edge and the new batch starts just below it.
                    var current = (TimeSlotView)androidGrid.Children.Last();
                    var tempCounter = AndroidDay.TimeSlots.Count - AndroidCounter >= 10 ? 10 : AndroidDay.TimeSlots.Count - AndroidCounter;
                    laterBtn.IsVisible = AndroidDay.TimeSlots.Count - AndroidCounter > 10;

                    androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // The previous batch ended without a separator, so each new batch starts with
                    // one.
                    androidGrid.Add(new BoxView
                    { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, HeightRequest = 1, BackgroundColor = AppConstants.GetColors().TextOnBackground, Margin = new Thickness(0, 3) }, 0, androidGrid.Children.Count);

                    for (int i = AndroidCounter; i < AndroidCounter + tempCounter; i++)
                    {
                        androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        var grid = new TimeSlotView(AndroidDay.TimeSlots[i]);
                        grid.TimeSlotSelected += async (object sender, List<SelectedTimeSlotOptions> eargs) =>
                        {
                            var selectedTimeSlot = new SelectedTimeSlot
                            {
                                SelectedDate = ViewModel.SelectedDate,
                                Options = eargs
                            };

                            Selected = selectedTimeSlot;
                            ViewModel.Base.Basket.SetAppointmentDate(selectedTimeSlot);
                            await MopupService.Instance.PopAllAsync(true);

                        };

                        // Using the child count as the row index works because every child gets
                        // its own row, added just before it.
                        androidGrid.Add(grid, 0, androidGrid.Children.Count);

                        // Skips the separator after the batch's last slot.
                        if (i != AndroidCounter+tempCounter - 1)
                        {
                            androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                            androidGrid.Add(new BoxView
                            { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, HeightRequest = 1, BackgroundColor = AppConstants.GetColors().TextOnBackground, Margin = new Thickness(0, 3) }, 0, androidGrid.Children.Count);
                        }

                    }
                    AndroidCounter += tempCounter;

                    SetLoading(false);
                    await MainScroll.ScrollToAsync(current, ScrollToPosition.End, false);

                };

                // First page: slots 0 to 9 always exist here, because this branch needs more than
                // ten slots.
                for (int i = 0; i < 10; i++)
                {
                    androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    var grid = new TimeSlotView(AndroidDay.TimeSlots[i]);
                    grid.TimeSlotSelected += async (object sender, List<SelectedTimeSlotOptions> eargs) =>
                    {
                        var selectedTimeSlot = new SelectedTimeSlot
                        {
                            SelectedDate = ViewModel.SelectedDate,
                            Options = eargs
                        };

                        Selected = selectedTimeSlot;
                        ViewModel.Base.Basket.SetAppointmentDate(selectedTimeSlot);
                        await MopupService.Instance.PopAllAsync(true);

                    };

                    androidGrid.Add(grid, 0, androidGrid.Children.Count);

                    if (i != 9)
                    {
                        androidGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        androidGrid.Add(new BoxView
                        { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, HeightRequest = 1, BackgroundColor = AppConstants.GetColors().TextOnBackground, Margin = new Thickness(0, 3) }, 0, androidGrid.Children.Count);
                    }
                }
                // Marks slot 10 as the next one for the Show later handler.
                AndroidCounter = 10;
            }
            else
            {
                // The non-paged path lists every slot in one pass.
                foreach (var timeSlot in data.TimeSlots)
                {
                    var grid = new TimeSlotView(timeSlot);
                    // The handler builds the selection from the view model's current date and the
                    // options the view reports. It records the selection in Selected and in the
                    // basket, then closes all pop-ups, this one included.
                    grid.TimeSlotSelected += async (object sender, List<SelectedTimeSlotOptions> eargs) =>
                    {
                        var selectedTimeSlot = new SelectedTimeSlot
                        {
                            SelectedDate = ViewModel.SelectedDate,
                            Options = eargs
                        };

                        Selected = selectedTimeSlot;
                        ViewModel.Base.Basket.SetAppointmentDate(selectedTimeSlot);
                        await MopupService.Instance.PopAllAsync(true);

                    };

                    TimeSlotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    // The row index comes from the child count, which matches because a row
                    // definition is added before each child.
                    TimeSlotGrid.Add(grid, 0, TimeSlotGrid.Children.Count);

                    // No separator goes after the item that equals the list's last slot.
                    if (timeSlot != data.TimeSlots.Last())
                    {
                        TimeSlotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                        TimeSlotGrid.Add(new BoxView
                        { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, HeightRequest = 1, BackgroundColor = AppConstants.GetColors().TextOnBackground, Margin = new Thickness(0, 3) }, 0, TimeSlotGrid.Children.Count);
                    }
                }
            }

        }
        else
        {
            // Unavailable day: the message goes in row 0, the search button in row 1, and call
            // options from row 2 onward, but only when the home salon has a phone number.
            TimeSlotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            TimeSlotGrid.Add(new Label { Text = "No appointments", VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(0, 20), TextColor = AppConstants.GetColors().TextOnBackground }, 0, 0);

            TimeSlotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            AnimButton availableDayBtn = new()
            {
                Text = "Find next available day",
                BackgroundColor = App.AccountCode == "leo001" ? Colors.Transparent : AppConstants.GetColors().Button,
                TextColor = AppConstants.GetColors().TextOnButton,
                CornerRadius = 5,
                Padding = new Thickness(7)
            };
            // For one account code, the transparent button also gets a smaller font.
            if(App.AccountCode == "leo001")
                availableDayBtn.FontSize = 10;

            // Searches onward from this day, then moves the calendar to the date the view model
            // holds after the search.
            availableDayBtn.Clicked += async (s, e) =>
            {
                SetLoading(true);
                await ViewModel.FindNextAvailableDay(data.Day);
                SetLoading(false);
                await Calendar.ChangeDate(ViewModel.SelectedDate);
            };
            TimeSlotGrid.Add(availableDayBtn,0,1);

            if (!string.IsNullOrEmpty(ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber))
            {
                TimeSlotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                TimeSlotGrid.Add(new Label { Text = "alternatively", VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(0, 10), TextColor = AppConstants.GetColors().TextOnBackground, FontSize = AppConstants.GetLabelFontSizes().Medium }, 0, 2);

                TimeSlotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // One account code gets two call buttons with fixed numbers in rows 3 and 4; every
                // other account gets a single button in row 3.
                if (App.AccountCode == "ara001")
                {
                    AnimButton callLadies = new()
                    {
                        Text = "call ladies salon",
                        BackgroundColor = AppConstants.GetColors().Button,
                        TextColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = 5,
                        Padding = new Thickness(7)
                    };
                    callLadies.Clicked += async (object s, EventArgs e) =>
                    {
                        await Launcher.TryOpenAsync(new Uri("tel:01632960001"));
                    };
                    TimeSlotGrid.Add(callLadies, 0, 3);

                    TimeSlotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    AnimButton callGents = new()
                    {
                        Text = "call gents salon",
                        BackgroundColor = AppConstants.GetColors().Button,
                        TextColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = 5,
                        Padding = new Thickness(7)
                    };
                    callGents.Clicked += async (object s, EventArgs e) =>
                    {
                        await Launcher.TryOpenAsync(new Uri("tel:01632960002"));
                    };
                    TimeSlotGrid.Add(callGents, 0, 4);
                }
                else
                {
                    AnimButton callSalon = new()
                    {
                        Text = "call the salon",
                        BackgroundColor = App.AccountCode == "leo001" ? Colors.Transparent : AppConstants.GetColors().Button,
                        TextColor = AppConstants.GetColors().TextOnButton,
                        CornerRadius = 5,
                        Padding = new Thickness(7)
                    };
                    if (App.AccountCode == "leo001")
                        callSalon.FontSize = 10;

                    callSalon.Clicked += async (object s, EventArgs e) =>
                    {
                        // Spaces are stripped from the stored number before it goes into the tel:
                        // URI.
                        await Launcher.TryOpenAsync(new Uri($"tel:{ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ","")}"));
                    };
                    TimeSlotGrid.Add(callSalon, 0, 3);
                }
            }
        }

        // Every branch reaches this line, so the spinner always gives way to the rebuilt grid.
        SetLoading(false);
    }
}
