// Stand-in for the Plugin.Maui.CalendarStore package: the phone has one writable calendar; events are reported to the host.
using Microsoft.Maui.StandIn;

namespace Plugin.Maui.CalendarStore
{
    public class Calendar
    {
        public Calendar(string id, string name) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public bool IsReadOnly { get; init; }
    }

    public class Reminder
    {
        public Reminder(DateTimeOffset dateTime) => DateTime = dateTime;
        public DateTimeOffset DateTime { get; }
    }

    public interface ICalendarStore
    {
        Task<IEnumerable<Calendar>> GetCalendars();
    }

    public class CalendarStore : ICalendarStore
    {
        static readonly Calendar phoneCalendar = new("1", "Phone");

        public static ICalendarStore Default { get; } = new CalendarStore();

        public Task<IEnumerable<Calendar>> GetCalendars() => Task.FromResult<IEnumerable<Calendar>>(new[] { phoneCalendar });

        public static Task<string> CreateEvent(string calendarId, string title, string description, string location,
            DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool allDay = false, Reminder[] reminders = null)
        {
            // The calendar id and allDay are ignored, and nothing is stored: the event is only
            // reported, and the returned id is a fresh GUID.
            var id = Guid.NewGuid().ToString();
            var remind = reminders == null ? "" : " (reminders: " + string.Join(", ", reminders.Select(r => r.DateTime.ToString("yyyy-MM-dd HH:mm"))) + ")";
            PhoneHost.Report("calendar", $"{title}: {startDateTime:yyyy-MM-dd HH:mm}-{endDateTime:HH:mm} at {location}. {description}{remind}");
            return Task.FromResult(id);
        }
    }
}
