/*
 * Calendar hierarchy: a calendar holds months, each month holds days, and each day carries
 * separate flags for availability, selection, existing bookings, closure, special days and
 * favourite team member time off.
 */
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;

namespace melvoza.Models
{
    public class CalendarData
    {
        public List<CalendarMonth> CalendarMonths { get; set; }
    }
    public class CalendarMonth
    {
        public bool IsActive { get; set; }
        public string MonthName { get; set; }
        public List<CalendarDay> CalendarDays { get; set; }
    }

    public class CalendarDay
    {
        /// <summary>
        /// The flags are independent booleans, so nothing here stops a day being both ClosedDay and
        /// IsAvailable.
        /// </summary>
        public DateTime CalendarDate { get; set; }
        public bool IsAvailable { get; set; }

        public bool SelectedDate { get; set; }
        public bool HasAlreadyBooked { get; set; }
        public bool ClosedDay { get; set; }
        public bool SpecialDay { get; set; }
        public bool FavTMOff { get; set; }
        
    }

}
