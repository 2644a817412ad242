/*
 * Client bookings split into today, future and past lists. Each booking holds one line per
 * service, and a booking's price text and a line's checkout window are computed each time they are
 * read.
 */
using melvoza.Services.Constants;
using System;
using System.Collections.Generic;

namespace melvoza.Models
{
    public class ClientBookings
    {
        public string Error { get; set; }
        public List<ClientBooking> TodayBookings { get; set; }
        public List<ClientBooking> FutureBookings { get; set; }
        public List<ClientBooking> PastBookings { get; set; }
	}

    public class ClientBooking
    {
        public string OrderID { get; set; }
        public double AmountToPay { get; set; }
        public string FormattedAmount
        {
            get
            {
                // Two decimals under invariant culture, so the separator is always '.', prefixed
                // with the currency from AppConstants; e.g. 12.5 gives currency + "12.50".
                return AppConstants.GetCurrency() + AmountToPay.ToString("F", System.Globalization.CultureInfo.InvariantCulture); //Locale dependant - force us culture so always uses the same. Right?
            }
        }
        public string BookingID { get; set; }
        public DateTime DateTime { get; set; }
        public string Salon { get; set; }
        public string Date { get; set; }
        public List<ClientBookingLine> Lines { get; set; }

        public List<API_OrderSundries>? Sundries { get; set; }
        
    }

    public class ClientBookingLine
    {
        public string BookingLineID { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Description { get; set; }
        public string TeamMember { get; set; }
        public string TeamMemberImage { get; set; }
        public DateTime EndDateTime { get; set; }
        /// <summary>
        /// Recomputed against local DateTime.Now on every read: true when now is after EndDateTime
        /// minus 15 minutes and before EndDateTime plus 60 minutes. For an end time of 14:00 it is
        /// true strictly between 13:45 and 15:00.
        /// </summary>
        public bool ReadyToCheckOut
        {
            get
            {
                DateTime after = EndDateTime.AddMinutes(-15);
                if (DateTime.Now > after)
                {

                    return DateTime.Now < EndDateTime.AddMinutes(60);
                }

                return false;
            }
        }
    }
}
