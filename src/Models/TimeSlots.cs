/*
 * Bookable time slots for a range of days. Each day holds slots, each slot lists the services that
 * could start in it, and each service lists team member options with price and room.
 * SelectedTimeSlot records the chosen options and builds a start-to-end label from them.
 */
using melvoza.Services;

namespace melvoza.Models
{
    public class TimeSlots
    {
        public List<TimeSlotDay> TimeSlotDays { get; set; }
        public string Error { get; set; }
    }

    public class TimeSlotDay
    {
        public DateTime Day { get; set; }
        public bool IsAvailable { get; set; }
        /// <summary>
        /// A string here, whereas CalendarDay.ClosedDay is a bool.
        /// </summary>
        public string ClosedDay { get; set; }
        public List<TimeSlot> TimeSlots { get; set; }
    }

    public class TimeSlot
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string FormattedStartTime
        {
            get
            {
                // "HH:mm" gives 24-hour time with leading zeros, e.g. 09:05 and 14:30; the other
                // formatted time getters use the same pattern.
                return StartTime.ToString("HH:mm");
            }
        }

        public string FormattedEndTime
        {
            get
            {
                return EndTime.ToString("HH:mm");
            }
        }
        public List<TimeSlotItem> TimeSlotOptions { get; set; }
    }

    public class TimeSlotItem
    {
        public string ServiceID { get; set; }
        public string ServiceName { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string FormattedStartTime
        {
            get
            {
                return StartTime.ToString("HH:mm");
            }
        }
        public string FormattedEndTime
        {
            get
            {
                return EndTime.ToString("HH:mm");
            }
        }
        public List<TimeSlotBookingOptions> BookingOptions { get; set; }
    }

    public class TimeSlotBookingOptions
    {
        public string BookingOptionID { get; set; }
        public string TeamMemberID { get; set; }
        public string TeamMemberImageSrc { get; set; }
        public string TeamMemberName { get; set; }
        public double Price { get; set; }
        public string RoomID { get; set; }
    }

    public class SelectedTimeSlot
    {
        public DateTime SelectedDate { get; set; }
        public List<SelectedTimeSlotOptions> Options { get; set; }
        public string Text
        {
            get
            {
                // Spans from the first option's start to the last option's end; e.g. options
                // 10:00-10:30 and 10:30-11:15 give "10:00 - 11:15". A null or empty Options list
                // gives "".
                return Options != null && Options.Count > 0 ? Options[0].StartTimeString + " - " + Options.Last().EndTimeString : "";
            }
        }
    }

    public class SelectedTimeSlotOptions
    {
        public string ServiceID { get; set; }
        public double Price { get; set; }
        public string TeamMemberID { get; set; }
        /// <summary>
        /// Times are stored as preformatted strings, so Text joins them exactly as they are.
        /// </summary>
        public string StartTimeString { get; set; }
        public string EndTimeString { get; set; }
        public string RoomID { get; set; }
    }
}
