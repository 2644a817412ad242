/*
 * Builds a month-by-month day picker from a CalendarData: each month becomes one row of
 * fixed-width day cells, and only the active month's row is shown inside a horizontal scroll view.
 * A header with arrow buttons steps between months, fading the old row out and the new row in.
 * Tapping a cell, or calling ChangeDate, moves the single selected cell, shows a message for
 * booked or closed days and scrolls the cell to the centre. Selection state is kept both in
 * SelectedCell and in each day's SelectedDate flag, which Select and Deselect keep in step.
 */
using melvoza.Models;
using melvoza.Services;

namespace melvoza.Controls
{
    /// <summary>
    /// Grid of three rows: month header, the day-cell scroller and a message line. The rows and
    /// children are added by SetContent after the constructor has built every month's cell row.
    /// </summary>
    public class CalendarView : BaseCalendarView
    {
        #region Priavte variables

        /// <summary>
        /// Source of months and days; cell selection writes back into its CalendarDay objects
        /// through CellView.Select and Deselect.
        /// </summary>
        private readonly CalendarData Calendar;

        /// <summary>
        /// Index into Calendar.CalendarMonths and into Cells; the two lists are built in the same
        /// order, so one index addresses both.
        /// </summary>
        private int ActiveIndex;

        private MonthControlGrid MonthControl;

        /// <summary>
        /// The one cell currently shown as selected; each selection path deselects it before
        /// replacing it.
        /// </summary>
        private CellView SelectedCell;

        /// <summary>
        /// One horizontal Grid of CellViews per month, in the same order as
        /// Calendar.CalendarMonths.
        /// </summary>
        private readonly List<Grid> Cells;

        /// <summary>
        /// Holds a single Label whose text SetMessage replaces; the grid is hidden whenever the
        /// text is empty.
        /// </summary>
        private Grid MessageGrid;

        /// <summary>
        /// Its Content is swapped to Cells[ActiveIndex] whenever the month changes.
        /// </summary>
        private SafeScrollView CellsScroll;

        private System.Timers.Timer Timer;

        /// <summary>
        /// Select a date event
        /// </summary>
        public EventHandler<DateTime> Selected;

        /// <summary>
        /// NONE re-shows the month at the current ActiveIndex without moving it; Previous and Next
        /// move it by one.
        /// </summary>
        public enum ChangeMonthType
        {
            NONE,
            Previous,
            Next
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds every month's cell row up front, so switching months only swaps scroll content
        /// and never creates cells.
        /// </summary>
        public CalendarView(CalendarData calendar)
        {
            Calendar = calendar;


            // Setup the month cells scroll view
            for (int i = 0; i < Calendar.CalendarMonths.Count; i++)
            {
                var month = Calendar.CalendarMonths[i];

                // If several months are flagged active, the last one wins; if none is, ActiveIndex
                // keeps its default of 0.
                if (month.IsActive)
                {
                    this.ActiveIndex = Calendar.CalendarMonths.IndexOf(month);
                }

                // The list is created on the first month's pass, before the first Add at the end
                // of this loop body.
                if (month == Calendar.CalendarMonths[0])
                {
                    Cells = new List<Grid>();
                }

                // Each day gets its own 80-wide column, so a month of 30 days is 30 columns (2400
                // units plus spacing) and scrolls sideways.
                Grid itemsGrid = new()
                {
                    HeightRequest = 80,
                    ColumnSpacing = 1
                };

                foreach (var day in month.CalendarDays)
                {
                    itemsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 80 });

                    CellView cell = new(day);
                    // If more than one day is flagged, the last one in the loop becomes
                    // SelectedCell.
                    if (day.SelectedDate)
                    {
                        // The default date selected
                        this.SelectedCell = cell;
                    }

                    // Captures this loop's cell, so each handler knows which cell was tapped. The
                    // old selection is cleared before the new one is stored, which keeps just one
                    // highlighted cell.
                    cell.DaySelected += (object s, CalendarDay selectedDay) =>
                    {
                        this.SelectedCell.Deselect();
                        SelectedCell = cell;

                        // Booked takes priority over closed; a day that is both shows only the
                        // booking message.
                        if (selectedDay.HasAlreadyBooked)
                        {
                            // Show warning message
                            SetMessage("You already have a booking today");
                        }
                        else if (selectedDay.ClosedDay)
                        {
                            // Show warning message
                            SetMessage("Salon is closed");
                        }
                        else
                        {
                            // Remove the previous warning message
                            SetMessage("");
                        }

                        // Bobble up event
                        Selected?.Invoke(null, selectedDay.CalendarDate);
                    };

                    // Children.Count before the add is the next free column, so the days land in
                    // columns 0, 1, 2 in list order.
                    itemsGrid.Add(cell, itemsGrid.Children.Count, 0);
                }

                Cells.Add(itemsGrid);
            }

            // Runs after the loop because it reads ActiveIndex and Cells, which are only final
            // once every month is processed.
            SetContent();
        }

        #endregion

        #region Private methods

        private void SetContent()
        {
            this.BackgroundColor = AppColors.Background;
            this.RowSpacing = 1;

            // Row heights match the parts: 40 for the header, 80 for the cells, and Auto so the
            // message row takes its label's height.
            this.RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition() { Height = 40 },
                        new RowDefinition() { Height = 80 },
                        new RowDefinition() { Height = GridLength.Auto },
                    };

            // Index 0 is First even when it is also the last month; otherwise the final month is
            // Last and any other month is Middle.
            MonthControlPosition position = MonthControlPosition.Middle;
            if (ActiveIndex == 0)
            {
                position = MonthControlPosition.First;
            }
            else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last())
            {
                position = MonthControlPosition.Last;
            }

            this.Add(MonthControl = new MonthControlGrid(Calendar.CalendarMonths[ActiveIndex].MonthName, position), 0, 0);
            // The header only reports Previous or Next; ChangeMonth moves ActiveIndex and swaps
            // the shown row.
            MonthControl.MonthChanged += async (object s, ChangeMonthType e) => await ChangeMonth(e);

            // The height of 80 matches each CellView and row grid, so the strip shows exactly one
            // row of cells.
            this.Add(CellsScroll = new SafeScrollView()
            {
                Margin = 0,
                Padding = 0,
                HeightRequest = 80,
                Orientation = ScrollOrientation.Horizontal,
                Content = Cells[ActiveIndex]
            }, 0, 1);

            this.Add(
                MessageGrid = new Grid()
                {
                    Padding = new Thickness(5),
                    Children =
                    {
                        new Label()
                        {
                            Text = "",
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            FontFamily = this.Fonts.Italic,
                            FontSize = LabelSizes.Medium,
                            TextColor = AppColors.TextOnBackground
                        }
                    }
                }
                , 0, 2);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Chnage the date of the calendar
        /// </summary>
        /// <param name="date"></param>
        public async Task ChangeDate(DateTime date)
        {
            // The new cell is not yet known here; ChangeDay selects it once the right month row is
            // active.
            if (SelectedCell.Day.CalendarDate != date)
            {
                // Deselect the selected day cell
                SelectedCell.Deselect();
            }

            // Months are matched only by their "MMMM" name, so the year of the date is not
            // compared.
            if (date.ToString("MMMM") == Calendar.CalendarMonths[ActiveIndex].MonthName)
            {
                // If user click on different day cell but in the same month
                await ChangeDay(date);
            }
            else
            {
                // If user click on day cell but in a different month
                Calendar.CalendarMonths[ActiveIndex].IsActive = false;
                // Searches for the month with the same name and makes it the active one.
                foreach (var month in Calendar.CalendarMonths)
                {
                    if (date.ToString("MMMM") == month.MonthName)
                    {
                        // Fades out the current row first, because ChangeMonth(NONE) skips the
                        // fade-out that Previous and Next do.
                        await Cells[ActiveIndex].FadeTo(0, 100, Easing.Linear);
                        ActiveIndex = Calendar.CalendarMonths.IndexOf(month);
                        // NONE keeps the ActiveIndex just set, updates the header and fades the
                        // new row in.
                        await ChangeMonth(ChangeMonthType.NONE);
                        await ChangeDay(date);
                    }
                }
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Selects the cell with this exact date in the active row and scrolls it into view. If no
        /// cell matches, SelectedCell is not changed and the scroll targets it as it was.
        /// </summary>
        private async Task ChangeDay(DateTime date)
        {
            // Every child of a month row is a CellView, so the cast holds for rows built by the
            // constructor.
            foreach (var cell in Cells[ActiveIndex].Children)
            {
                var c = (CellView)cell;
                if (c.Day.CalendarDate == date)
                {
                    c.Select();
                    SelectedCell = c;

                    // Same message choice as the tap handler in the constructor, with slightly
                    // different wording for closed days.
                    if (SelectedCell.Day.HasAlreadyBooked)
                    {
                        SetMessage("You already have a booking today");
                    }
                    else if (SelectedCell.Day.ClosedDay)
                    {
                        SetMessage("Salon is closed today");
                    }
                    else
                    {
                        SetMessage("");
                    }
                    break;
                }
            }

            // A zero height means the scroll view has not been laid out yet, and scrolling then
            // would have no effect.
            if (CellsScroll.Height > 0)
            {
                await CellsScroll.ScrollToAsync(SelectedCell, ScrollToPosition.Center, true);
            }
            else
            {
                // Polls every 10 ms until layout gives the view a height; if it is never laid out,
                // this loop does not end.
                while (CellsScroll.Height <= 0)
                {
                    await Task.Delay(10);
                }

                await CellsScroll.ScrollToAsync(SelectedCell, ScrollToPosition.Center, true);
            }
        }
        /// <summary>
        /// A single place to update the message, so the text and its visibility always change
        /// together.
        /// </summary>
        private void SetMessage(string message)
        {
            ((Label)MessageGrid.Children[0]).Text = message;
            // An empty string both clears the text and hides the row, so no blank padded space
            // stays on screen.
            MessageGrid.IsVisible = !string.IsNullOrEmpty(message);
        }
        /// <summary>
        /// Moves ActiveIndex, updates the header text and arrows, then fades the target row in with
        /// SwitchCells.
        /// </summary>
        private async Task ChangeMonth(ChangeMonthType type)
        {
            switch (type)
            {
                case ChangeMonthType.Previous:
                    // The header hides the left arrow and ignores taps at First, so this never
                    // goes below 0 through the header.
                    ActiveIndex -= 1;

                    var tmpPositionPrevious = MonthControlPosition.Middle;
                    if (ActiveIndex == 0)
                    {
                        tmpPositionPrevious = MonthControlPosition.First;
                    }
                    else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last())
                    {
                        tmpPositionPrevious = MonthControlPosition.Last;
                    }

                    MonthControl.SetMonth(Calendar.CalendarMonths[ActiveIndex].MonthName, tmpPositionPrevious);

                    // After the decrement, ActiveIndex + 1 is the row that was showing, so that
                    // row is the one faded out.
                    await Cells[ActiveIndex + 1].FadeTo(0, 100, Easing.Linear);
                    await SwitchCells();
                    break;

                case ChangeMonthType.Next:
                    // Example: with three months and ActiveIndex 1, Next makes it 2, which is the
                    // last month, so the position is Last and the right arrow is hidden.
                    ActiveIndex += 1;

                    var tmpPositionNext = MonthControlPosition.Middle;
                    if (ActiveIndex == 0)
                    {
                        tmpPositionNext = MonthControlPosition.First;
                    }
                    else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last())
                    {
                        tmpPositionNext = MonthControlPosition.Last;
                    }

                    MonthControl.SetMonth(Calendar.CalendarMonths[ActiveIndex].MonthName, tmpPositionNext);

                    // ActiveIndex - 1 is the row that was showing before the increment.
                    await Cells[ActiveIndex - 1].FadeTo(0, 100, Easing.Linear);
                    await SwitchCells();
                    break;

                // Used by ChangeDate, which has already set ActiveIndex and faded out the old row.
                case ChangeMonthType.NONE:

                    var tmpPosition = MonthControlPosition.Middle;
                    if (ActiveIndex == 0)
                    {
                        tmpPosition = MonthControlPosition.First;
                    }
                    else if (Calendar.CalendarMonths[ActiveIndex] == Calendar.CalendarMonths.Last())
                    {
                        tmpPosition = MonthControlPosition.Last;
                    }

                    MonthControl.SetMonth(Calendar.CalendarMonths[ActiveIndex].MonthName, tmpPosition);
                    await SwitchCells();
                    break;
            }
        }

        /// <summary>
        /// Shows Cells[ActiveIndex] in the scroller with a 100 ms fade-in.
        /// </summary>
        private async Task SwitchCells()
        {
            // Set to 0 before it becomes Content, so the row appears from invisible rather than at
            // whatever opacity it had.
            Cells[ActiveIndex].Opacity = 0;
            CellsScroll.Content = Cells[ActiveIndex];
            await Cells[ActiveIndex].FadeTo(1, 100, Easing.Linear);
        }


        #endregion


        #region Nested types

        /// <summary>
        /// Header with a left arrow, the month name and a right arrow. Taps are reported through
        /// MonthChanged, and the owner calls SetMonth to update it.
        /// </summary>
        public class MonthControlGrid : BaseCalendarView
        {
            #region Private properties

            Label MonthLeftBtn, MonthRightBtn;

            Label MonthLabel;

            MonthControlPosition Position;

            #endregion

            #region Event handlers

            /// <summary>
            /// Raised with a null sender and Previous or Next; it is never raised with NONE.
            /// </summary>
            public EventHandler<ChangeMonthType> MonthChanged;

            #endregion
            #region Constructor

            /// <summary>
            /// Position decides which arrow is shown and which taps are passed on; it is set before
            /// the labels read it.
            /// </summary>
            public MonthControlGrid(string month, MonthControlPosition position)
            {
                this.Position = position;

                this.ColumnSpacing = 1;
                this.BackgroundColor = AppColors.Background;

                // Fixed 40-wide arrow columns on each side, with the month name filling the rest.
                this.ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition() { Width = 40 },
                    new ColumnDefinition() { Width = GridLength.Star },
                    new ColumnDefinition() { Width = 40 },
                };
                // The tap is on the frame, not the label, so hiding the arrow leaves the frame
                // tappable; the Position check blocks the event instead.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (object s, TappedEventArgs e) =>
                {
                    // Reads the Position field at tap time, so later SetMonth calls change what
                    // this handler allows.
                    if (Position != MonthControlPosition.First)
                    {
                        MonthChanged?.Invoke(null, ChangeMonthType.Previous);
                    }
                };
                var leftFrame = new Frame()
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    BackgroundColor = AppColors.TextOnBackground,
                    CornerRadius = 0,
                    Padding = 0,
                    Margin = 0,
                    HasShadow = false,
                    Content =
                        MonthLeftBtn = new Label()
                        {
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = "<",
                            IsVisible = !(Position == MonthControlPosition.First),
                            FontFamily = this.Fonts.Bold,
                            FontSize = LabelSizes.Medium,
                            TextColor = AppColors.Background,
                        }
                };
                leftFrame.GestureRecognizers.Add(tapGestureRecognizer);
                this.Add(leftFrame, 0, 0);

                this.Add(
                    new Grid()
                    {
                        BackgroundColor = AppColors.TextOnBackground,
                        Children =
                        {
                            (MonthLabel = new Label()
                            {
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                Text = month,
                                TextColor = AppColors.Background,
                                FontFamily = this.Fonts.Regular,
                                FontSize = LabelSizes.Medium
                            })
                        }
                    }
                , 1, 0);

                // The variable is reused for a second, separate recognizer for the right frame.
                tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (object s, TappedEventArgs e) =>
                {
                    // Blocks moving past the final month.
                    if (Position != MonthControlPosition.Last)
                    {
                        MonthChanged?.Invoke(null, ChangeMonthType.Next);
                    }
                };
                var rightFrame = new Frame()
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    BackgroundColor = AppColors.TextOnBackground,
                    CornerRadius = 0,
                    Padding = 0,
                    Margin = 0,
                    HasShadow = false,
                    Content =
                        MonthRightBtn = new Label()
                        {
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = ">",
                            IsVisible = !(Position == MonthControlPosition.Last),
                            FontFamily = this.Fonts.Bold,
                            FontSize = LabelSizes.Medium,
                            TextColor = AppColors.Background,
                        }
                };
                rightFrame.GestureRecognizers.Add(tapGestureRecognizer);
                this.Add(rightFrame, 2, 0);
            }

            #endregion

            #region Public methods
            /// <summary>
            /// Keeps Position, the label and both arrow visibilities consistent for the newly shown
            /// month.
            /// </summary>
            public void SetMonth(string month, MonthControlPosition position)
            {
                this.Position = position;
                this.MonthLabel.Text = month;
                this.MonthLeftBtn.IsVisible = !(position == MonthControlPosition.First);
                this.MonthRightBtn.IsVisible = !(position == MonthControlPosition.Last);
            }
            #endregion
        }

        /// <summary>
        /// Middle is the default value, used when neither edge applies.
        /// </summary>
        public enum MonthControlPosition
        {
            Middle,
            First,
            Last
        }


        /// <summary>
        /// One 80×80 day tile: a round day-number badge on top and a weekday strip below, coloured
        /// by the day's status.
        /// </summary>
        public class CellView : BaseCalendarView
        {
            #region Private properties

            Label DayLabel;
            Border DayView;


            /// <summary>
            /// Shared CalendarDay from the model, so Select and Deselect change the model's
            /// SelectedDate flag directly.
            /// </summary>
            public CalendarDay Day;

            /// <summary>
            /// Colour used for the weekday strip, the booked-day border and the deselected text.
            /// </summary>
            Microsoft.Maui.Graphics.Color ActiveColor;

            #endregion

            #region Event handlers

            /// <summary>
            /// When user select a date
            /// </summary>
            public EventHandler<CalendarDay> DaySelected;

            #endregion

            #region Constructor

            public CellView(CalendarDay day)
            {
                this.Day = day;

                // Takes the enum name, which is not localised: Saturday becomes "SAT" and Sunday
                // "SUN", and the weekend check relies on that.
                var weekDay = Day.CalendarDate.DayOfWeek.ToString().Substring(0, 3).ToUpper();
                var weekend = (weekDay == "SAT" || weekDay == "SUN");

                // Closed or unavailable days take the AddAlpha(50) variant, weekends the
                // AddAlpha(80) variant, and other days the plain colour; closed status wins over
                // weekend.
                ActiveColor = (Day.ClosedDay || !Day.IsAvailable) ? AppColors.TextOnBackground.AddAlpha(50) : weekend ? AppColors.TextOnBackground.AddAlpha(80) : AppColors.TextOnBackground;


                this.HeightRequest = 80;
                this.WidthRequest = 80;

                this.RowSpacing = 1;

                this.RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition() { Height = 50 },
                    new RowDefinition() { Height = 30 }
                };


                // A 34×34 border with corner radius 17, half its size, gives a circle behind the
                // number. When App.AccountCode equals the literal code, the Badge colour is used
                // for a selected day in place of Button.
                this.Add(
                    DayView = new Border()
                    {
                        HeightRequest = 34,
                        WidthRequest = 34,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle() { CornerRadius = 17 },
                        Padding = 0,
                        Content =
                        DayLabel = new Label()
                        {
                            Text = Day.CalendarDate.Day.ToString(),
                            TextColor = Day.SelectedDate ? AppColors.TextOnButton : AppColors.TextOnBackground,
                            FontSize = LabelSizes.Large,
                            FontFamily = Day.SelectedDate ? this.Fonts.Bold : this.Fonts.Regular,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center
                        },
                        BackgroundColor = Day.SelectedDate && App.AccountCode == "vgl001" ? AppColors.Badge : Day.SelectedDate ? AppColors.Button : Colors.Transparent,
                        Stroke = Day.HasAlreadyBooked ? ActiveColor : Microsoft.Maui.Graphics.Colors.Transparent,
                        StrokeThickness = Day.HasAlreadyBooked ? 2 : 0
                    }
                , 0, 0);

                // The weekday strip fills the 30-high second row with ActiveColor, so closed and
                // weekend days stand out.
                this.Add(
                    new Grid()
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        BackgroundColor = ActiveColor,
                        Children =
                        {
                            new Label()
                            {
                                Text = weekDay,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                TextColor = AppColors.Background,
                                FontFamily = this.Fonts.Regular,
                                FontSize = LabelSizes.Medium
                            }
                        }
                    }
                , 0, 1);

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (object s, TappedEventArgs e) =>
                {
                    // Taps on the already selected cell are ignored, so DaySelected is not raised
                    // twice for one day.
                    if (!Day.SelectedDate)
                    {
                        await Tapped();
                    }
                };

                this.GestureRecognizers.Add(tapGestureRecognizer);

                // Applies the same look that Select gives, so an initially selected cell matches
                // one selected later by tap.
                if (Day.SelectedDate)
                {
                    // The start Date set to be highlitegted
                    Select();
                }
            }
            #endregion

            #region Private methods

            /// <summary>
            /// A short horizontal pulse, 95 ms out to 1.1 and 95 ms back, before the selection and
            /// the event.
            /// </summary>
            private async Task Tapped()
            {
                await this.ScaleXTo(1.1, 95, Easing.CubicInOut);
                await this.ScaleXTo(1, 95, Easing.CubicInOut);

                // Select runs before the event, so SelectedDate is already true when listeners
                // run.
                Select();
                DaySelected?.Invoke(null, Day);
            }

            #endregion

            #region Public Properties
            /// <summary>
            /// Highlights the badge and marks the model day selected; callers must deselect the
            /// previous cell themselves.
            /// </summary>
            public void Select()
            {
                DayView.BackgroundColor = App.AccountCode == "vgl001" ? AppColors.Badge : AppColors.Button;
                // Re-applies the 2-wide border for booked days so the highlight does not drop that
                // marker.
                if (Day.HasAlreadyBooked)
                {
                    DayView.Stroke = ActiveColor;
                    DayView.StrokeThickness = 2;
                }
                DayLabel.TextColor = AppColors.TextOnButton;

                Day.SelectedDate = true;
            }
            /// <summary>
            /// Clears the highlight and model flag; the text goes to ActiveColor, so closed and
            /// weekend days stay dimmed after deselection.
            /// </summary>
            public void Deselect()
            {
                DayView.BackgroundColor = Colors.Transparent;
                if (Day.HasAlreadyBooked)
                {
                    DayView.Stroke = ActiveColor;
                    DayView.StrokeThickness = 2;
                }
                DayLabel.TextColor = ActiveColor;

                Day.SelectedDate = false;
            }

            #endregion


        }
        #endregion
    }
}
