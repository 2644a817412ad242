/*
 * Runs the booking services against the demo salon: slot searches built by Find, bookings built by
 * Booking, and a deposit quote. Each test first calls TestHub.NewPhone and picks its day with
 * Next, so the results don't depend on today's date. The booking test's steps depend on their
 * order: it books, checks that an overlapping booking is refused, reads the booking back, then
 * searches slots again to see that hour taken.
 */
using System.Globalization;
using melvoza.Models;
using melvoza.Services;
using Xunit;

namespace melvoza.Tests
{
    /// <summary>The demo salon: open 09:00-17:30 Monday to Saturday, 15-minute slots, closed on 25/12/2035.</summary>
    public class BookingTests
    {
        const string Salon = "d1a7c0de-0001-4000-8000-000000000001";

        /// <summary>
        /// Looks one to seven days ahead and never at today: run on a Monday,
        /// Next(DayOfWeek.Monday) gives the Monday a week later, so the whole day is still to come.
        /// </summary>
        static DateTime Next(DayOfWeek day) => Enumerable.Range(1, 7).Select(d => DateTime.Today.AddDays(d)).First(d => d.DayOfWeek == day);

        /// <summary>
        /// Dates are sent as dd/MM/yyyy in the invariant culture, and each service ID becomes one
        /// item, in the order given, all with the same team member.
        /// </summary>
        static APIREQUEST_FindAppointments Find(DateTime day, string teamMemberID, params string[] serviceIDs) => new()
        {
            SalonID = Salon, FirstDate = day.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
            Items = serviceIDs.Select(s => new APIREQUEST_FindAppointmentItem { ServiceID = s, TeammemberID = teamMemberID }).ToList(),
        };

        /// <summary>
        /// Books svc-cut-l with tm-0001 for cl-0001, with the start sent as dd/MM/yyyy HH:mm in the
        /// invariant culture.
        /// </summary>
        static APIRequest_MakeBooking_Obj Booking(DateTime start) => new()
        {
            SalonID = Salon, ClientID = "cl-0001", RescheduleID = "",
            Request = new() { SelectedOptions = new() { ClientID = "cl-0001", Options = [new() { SalonID = Salon, ServiceID = "svc-cut-l", TeamMemberID = "tm-0001", StartDateTime = start.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) }] } },
        };

        [Fact]
        public async Task Slots_cover_the_services_in_opening_hours_and_skip_closed_days()
        {
            TestHub.NewPhone();
            var monday = Next(DayOfWeek.Monday);

            var slots = await DataServices.GetTimeSlots(Find(monday, "0", "svc-cut-l", "svc-blow"));

            Assert.True(string.IsNullOrEmpty(slots.Error), slots.Error);
            // Single: a search from one day returns exactly that day.
            var times = slots.TimeSlotDays.Single().TimeSlots;
            Assert.Equal(monday.AddHours(9), times[0].StartTime);
            Assert.Equal(monday.AddHours(17.5), times[^1].EndTime);
            // The two services are chained, so the first option ends exactly where the second
            // begins.
            Assert.All(times, t => Assert.Equal(t.TimeSlotOptions[0].EndTime, t.TimeSlotOptions[1].StartTime));
            // 105 minutes is the two durations added together: the cut alone runs 60 (10:00 to
            // 11:00 in the next test), which leaves 45 for svc-blow.
            Assert.All(times, t => Assert.Equal(105, (t.EndTime - t.StartTime).TotalMinutes));

            var closed = new DateTime(2035, 12, 25);
            Assert.Equal("No appointments can be found", (await DataServices.GetTimeSlots(Find(closed, "0", "svc-cut-l"))).Error);
            // With the second argument true, the search moves past the closed day, and the one day
            // it returns is the day after.
            Assert.Equal(closed.AddDays(1), (await DataServices.GetTimeSlots(Find(closed, "0", "svc-cut-l"), true)).TimeSlotDays.Single().Day);
        }

        [Fact]
        public async Task Booking_shows_in_my_bookings_not_checked_in_and_its_slot_is_taken()
        {
            TestHub.NewPhone();
            var ten = Next(DayOfWeek.Tuesday).AddHours(10);

            var booked = await RensanorAPIService.API_MakeBooking(Booking(ten), "window seat");
            Assert.True(booked.Success, booked.Message);
            // A 10:30 start overlaps the 10:00-11:00 cut already booked with tm-0001, so it is
            // refused.
            Assert.False((await RensanorAPIService.API_MakeBooking(Booking(ten.AddMinutes(30)), "")).Success);

            // A successful booking's Message carries its booking ID, which is used here to find it
            // among the future bookings.
            var booking = (await DataServices.GetAPIMyBookings("cl-0001")).FutureBookings.Single(b => b.BookingID == booked.Message);
            Assert.Equal(("10:00", "11:00", "Ladies Cut & Finish"), (booking.Lines.Single().StartTime, booking.Lines.Single().EndTime, booking.Lines.Single().Description));
            Assert.Null(booking.OrderID);   // the visit's order opens at check in
            Assert.Equal(45.0, booking.AmountToPay);

            var times = (await DataServices.GetTimeSlots(Find(ten.Date, "tm-0001", "svc-cut-l"))).TimeSlotDays.Single().TimeSlots;
            // No remaining slot for tm-0001 may overlap 10:00-11:00: for example, a slot from
            // 09:30 to 10:30 would fail this check.
            Assert.DoesNotContain(times, t => t.StartTime < ten.AddHours(1) && t.EndTime > ten);
            // A slot starting at 11:00, just as the booking ends, is still offered.
            Assert.Contains(times, t => t.StartTime == ten.AddHours(1));
        }

        [Fact]
        public async Task Deposit_is_the_tenant_share_of_the_full_price()
        {
            TestHub.NewPhone();
            var start = Next(DayOfWeek.Monday).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + " 10:00";

            var deposit = await RensanorAPIService.API_GetDepositAmountExpress(new()
            {
                SalonID = Salon, ClientID = "cl-0001", PromoCode = "",
                Items = new() { services = [new() { ServiceId = "svc-cut-l", TeamMemberId = "0", StartDateD = start }, new() { ServiceId = "svc-blow", TeamMemberId = "0", StartDateD = start }] },
            });

            Assert.True(string.IsNullOrEmpty(deposit.Error), deposit.Error);
            Assert.Equal(73.0, deposit.FullAmount);
            // 14.6 is one fifth of the full 73.0 for the cut and svc-blow together.
            Assert.Equal(14.6, deposit.DepositAmount);
        }
    }
}
