/*
 * Holds the state of a time-slot picker: the slots it was opened with, the selected day, and a
 * month-by-month calendar built once in the constructor. When a date is chosen, the slots it was
 * given are checked first, and DataServices is asked only when that day is missing from them.
 * Searching for the next available day always asks the server, starting from the day after. Either
 * way TimeSlotChanged carries the day it found, or an empty unavailable day, so a listener always
 * gets a value. Server requests are built from the basket's appointment items, so the basket must
 * hold an appointment when a request is made.
 */
using melvoza.Models;
using melvoza.Services;
using System.Globalization;

namespace melvoza.ViewModels
{
    /// <summary>The time-slot popup's data: a calendar of the salon's open and closed days, and the free slots for the basket's services on the selected day.</summary>
    public class TimeSlotsViewModel : BaseViewModel
    {
        // the slots the popup was opened with
        readonly TimeSlots Data;

        public TimeSlotsViewModel(EXAppViewModel basePageViewModel, TimeSlots timeSlots) : base(basePageViewModel)
        {
            Data = timeSlots;
            // The first given day is used; a null or empty list falls back to today. This must be
            // set before GetCalendar runs, because the calendar reads it to mark the active month
            // and the selected day.
            SelectedDate = timeSlots.TimeSlotDays?.FirstOrDefault()?.Day ?? DateTime.Today;
            Calendar = GetCalendar();
        }

        public EventHandler<TimeSlotDay> TimeSlotChanged;
        public CalendarData Calendar { get; set; }
        public DateTime SelectedDate { get; set; }

        public async Task CalendarDateChanged(DateTime date)
        {
            SelectedDate = date.Date;
            // Days are matched by exact DateTime equality against the time-stripped date, so a
            // slot day only matches if it also has no time part.
            var day = Data.TimeSlotDays?.FirstOrDefault(x => x.Day == SelectedDate)
                ?? (await DataServices.GetTimeSlots(GetRequest(SelectedDate))).TimeSlotDays?.FirstOrDefault(x => x.Day == SelectedDate);
            TimeSlotChanged?.Invoke(this, day ?? NoSlots(SelectedDate));
        }

        public async Task FindNextAvailableDay(DateTime date)
        {
            // The search starts the day after the given date and takes the first day returned.
            // SelectedDate moves only when a day is found, so when none is found the empty day is
            // for the old selected date.
            var day = (await DataServices.GetTimeSlots(GetRequest(date.Date.AddDays(1)), true)).TimeSlotDays?.FirstOrDefault();
            if (day != null)
            {
                SelectedDate = day.Day;
            }
            TimeSlotChanged?.Invoke(this, day ?? NoSlots(SelectedDate));
        }

        static TimeSlotDay NoSlots(DateTime date) => new TimeSlotDay { Day = date, IsAvailable = false, TimeSlots = new List<TimeSlot>() };

        /// <summary>
        /// FirstDate is written as two-digit day, two-digit month and four-digit year with slashes,
        /// in the invariant culture, so the device's locale does not change it.
        /// </summary>
        APIREQUEST_FindAppointments GetRequest(DateTime date) => new APIREQUEST_FindAppointments
        {
            SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
            FirstDate = date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
            Items = Base.Basket.Data.Appointments.ApptItems
                .Select(x => new APIREQUEST_FindAppointmentItem { ServiceID = x.ServiceID, TeammemberID = x.TeamMemberID, RoomID = x.RoomID })
                .ToList()
        };

        // from today to the end of the third month after, or of the selected date's month if later
        CalendarData GetCalendar()
        {
            var salon = Base.CoreData.HomeSalon.Salon;
            var closedDates = APPServices.GetClosedDates(salon.ClosedDays ?? new List<string>());
            var specialDates = APPServices.GetClosedDates(salon.SpecialDays ?? new List<string>());
            // Dates of the client's future and today's bookings, with the time dropped, so they
            // can be compared with the calendar's midnight days.
            var bookedDates = (Base.ClientBookings?.FutureBookings ?? new List<ClientBooking>())
                .Concat(Base.ClientBookings?.TodayBookings ?? new List<ClientBooking>())
                .Select(x => x.DateTime.Date)
                .ToList();
            // The calendar ends with the later of two months: three months from today, or the
            // selected date's month. For example, opened in January with a June date selected, the
            // calendar runs from January through all of June.
            var last = new[] { DateTime.Today.AddMonths(3), SelectedDate }.Max();

            var calendar = new CalendarData { CalendarMonths = new List<CalendarMonth>() };
            // Comparing Year*12+Month lets the loop run to the end of the last month rather than
            // stopping on its day number. It also works across a year end: December of one year is
            // 12 less than December of the next.
            for (var day = DateTime.Today; day.Year * 12 + day.Month <= last.Year * 12 + last.Month; day = day.AddDays(1))
            {
                // A new month begins on the loop's first day, which may fall mid-month, and on
                // every 1st after that.
                if (calendar.CalendarMonths.Count == 0 || day.Day == 1)
                {
                    calendar.CalendarMonths.Add(new CalendarMonth
                    {
                        MonthName = day.ToString("MMMM"),
                        IsActive = day.Year == SelectedDate.Year && day.Month == SelectedDate.Month,
                        CalendarDays = new List<CalendarDay>()
                    });
                }

                // A day is closed when it is listed among the closed dates, or when a WeekOptions
                // entry names its weekday in English (for example "Monday") and that entry's time
                // slot contains "closed" in any letter case.
                var closed = closedDates.Contains(day)
                    || (salon.WeekOptions?.Any(x => x.Day == day.DayOfWeek.ToString() && (x.TimeSlot ?? "").ToLower().Contains("closed")) ?? false);
                calendar.CalendarMonths.Last().CalendarDays.Add(new CalendarDay
                {
                    CalendarDate = day,
                    ClosedDay = closed,
                    IsAvailable = !closed,
                    SpecialDay = specialDates.Contains(day),
                    HasAlreadyBooked = bookedDates.Contains(day),
                    SelectedDate = day == SelectedDate
                });
            }
            return calendar;
        }
    }
}
