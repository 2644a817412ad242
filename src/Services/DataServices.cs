/*
 * Turns raw responses from the appointment API into view models for booking screens: available
 * time slots grouped by day, a client's bookings split into today, future and past, and service
 * categories. Each public method awaits a call on RensanorAPIService and turns a non-empty Error
 * string into an exception. It catches every exception and returns an object or list carrying the
 * message, so callers check Error, or a category whose CategoryID is "error", instead of catching.
 * GetAPIMyBookings also queues local notifications for future bookings not yet recorded in
 * LocalStorageService's notification storage. All timestamps are Unix seconds converted through
 * GetDateTimeFromTimeStamp.
 */
using melvoza.Models;
using Plugin.LocalNotification;
namespace melvoza.Services
{
    public static class DataServices
    {
        /// <summary>
        /// Builds a Day, TimeSlot, TimeSlotOption, BookingOption hierarchy. Each entry in
        /// apiData.Slots is a list of slots forming one appointment: its first element gives the
        /// start and its last gives the finish. Every grouping step compares only with the most
        /// recently added item, so equal keys must be adjacent after sorting.
        /// </summary>
        public static async Task<TimeSlots> GetTimeSlots(APIREQUEST_FindAppointments request, bool nextAvailability = false)
        {
            try
            {
                var apiData = await RensanorAPIService.API_FindAppointments(request, nextAvailability);
                if (!string.IsNullOrEmpty(apiData.Error))
                {
                    throw new(apiData.Error);
                }
                var timeSlots = new TimeSlots
                {
                    TimeSlotDays = [],
                };
                // Sorting by first start, then last finish, keeps appointments with the same day
                // and times next to each other. The Last() comparisons below depend on this. An
                // empty inner list makes x[0] throw, which ends in the catch as an Error result.
                apiData.Slots = apiData.Slots.OrderBy(x => x[0].StartDate).ThenBy(y => y.Last().FinishDate).ToList();
                foreach (var appointment in apiData.Slots)
                {
                    var startTime = GetDateTimeFromTimeStamp(appointment[0].StartDate);
                    var endTime = GetDateTimeFromTimeStamp(appointment.Last().FinishDate);
                    // Drops slots that start within the next ten minutes or earlier; with now at
                    // 09:55, a 10:05 start is not strictly later than 10:05 and is skipped, while
                    // 10:06 is kept.
                    if (startTime > DateTime.Now.AddMinutes(10))
                    {
                        if (timeSlots.TimeSlotDays.Count == 0 || timeSlots.TimeSlotDays.Last().Day != startTime.Date)
                        {
                            timeSlots.TimeSlotDays.Add(new()
                            {
                                Day = startTime.Date,
                                IsAvailable = true,
                                TimeSlots = [],
                            });
                        }
                        // Times are compared as "HH:mm" text, so appointments with identical start
                        // and end minutes, for example two staff both offering 10:00–11:00, share
                        // one time slot.
                        if (timeSlots.TimeSlotDays.Last().TimeSlots.Count == 0
                            || timeSlots.TimeSlotDays.Last().TimeSlots.Last().FormattedStartTime != startTime.ToString("HH:mm")
                            || timeSlots.TimeSlotDays.Last().TimeSlots.Last().FormattedEndTime != endTime.ToString("HH:mm"))
                        {
                            timeSlots.TimeSlotDays.Last().TimeSlots.Add(new()
                            {
                                StartTime = startTime,
                                EndTime = endTime,
                                TimeSlotOptions = [],
                            });
                        }
                        // Options are created only for a fresh time slot, or when this
                        // appointment's first service differs from the slot's first option. One
                        // option is added per element, so a multi-service appointment yields
                        // several options. When the first service matches, the existing options
                        // are reused and only booking options are added below.
                        if (timeSlots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions.Count == 0
                            || timeSlots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions[0].ServiceID != appointment[0].ServiceID)
                        {
                            foreach (var appointmentSlot in appointment)
                            {
                                timeSlots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions.Add(new()
                                {
                                    ServiceID = appointmentSlot.ServiceID,
                                    ServiceName = appointmentSlot.ServiceDescription,
                                    StartTime = GetDateTimeFromTimeStamp(appointmentSlot.StartDate),
                                    EndTime = GetDateTimeFromTimeStamp(appointmentSlot.FinishDate),
                                    BookingOptions = [],
                                });
                            }
                        }
                        // For each element, the first option with the same ServiceID receives a
                        // booking option unless its last booking option already has this
                        // BookingOptionId. Both break statements stop the search at that first
                        // match, so a repeated ServiceID among options only ever fills the first
                        // one.
                        foreach (var appointmentSlot in appointment)
                        {
                            foreach (var timeSlotOption in timeSlots.TimeSlotDays.Last().TimeSlots.Last().TimeSlotOptions)
                            {
                                if (timeSlotOption.ServiceID == appointmentSlot.ServiceID)
                                {
                                    if (timeSlotOption.BookingOptions.Count > 0
                                        && timeSlotOption.BookingOptions.Last().BookingOptionID == appointmentSlot.BookingOptionId)
                                    {
                                        break;
                                    }
                                    timeSlotOption.BookingOptions.Add(new()
                                    {
                                        TeamMemberImageSrc = appointmentSlot.TeamMemberImage,
                                        TeamMemberName = appointmentSlot.TeamMemberNickname,
                                        BookingOptionID = appointmentSlot.BookingOptionId,
                                        TeamMemberID = appointmentSlot.TeamMemberID,
                                        Price = appointmentSlot.Price,
                                        RoomID = appointmentSlot.RoomID,
                                    });
                                    break;
                                }
                            }
                        }
                    }
                }
                return timeSlots;
            }
            catch (Exception ex)
            {
                // On failure only Error is set; TimeSlotDays keeps its default value.
                return new()
                {
                    Error = ex.Message,
                };
            }
        }

        /// <summary>
        /// FromUnixTimeSeconds gives a zero-offset value and DateTime returns that clock time with
        /// Kind Unspecified, so 0 becomes 1970-01-01 00:00 regardless of the device's zone.
        /// </summary>
        public static DateTime GetDateTimeFromTimeStamp(int timeStamp)
        {
            var dateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(timeStamp);
            return dateTimeOffset.DateTime;
        }

        public static async Task<ClientBookings> GetAPIMyBookings(string clientID)
        {
            try
            {
                var apiData = await RensanorAPIService.API_GetMyBookings(clientID);
                if (!string.IsNullOrEmpty(apiData.Error))
                {
                    throw new(apiData.Error);
                }
                var data = new ClientBookings
                {
                    FutureBookings = [],
                    PastBookings = [],
                    TodayBookings = [],
                };
                // Newest booking first; PastBookings keeps this descending order, while
                // FutureBookings is re-sorted ascending below.
                apiData.Bookings = apiData.Bookings.OrderByDescending(x => x.BookingDateTimeStamp).ToList();
                foreach (var booking in apiData.Bookings)
                {
                    // Sorting lines by start makes BookingLines[0] the earliest, which sets the
                    // booking date; a booking with no lines throws here and the whole call returns
                    // an Error result.
                    booking.BookingLines = booking.BookingLines.OrderBy(x => x.StartTimeStamp).ToList();
                    var bookingDate = GetDateTimeFromTimeStamp(booking.BookingLines[0].StartTimeStamp);
                    List<API_OrderSundries> sundriesForBooking = new();
                    // Collects the sundries whose OrderID matches this booking, merging rows with
                    // the same SundriesID and StatusD. For example, quantities 1 and 2 under one
                    // status become one entry of 3, while a different status stays separate. The
                    // first matching row object is itself added to the list, so later quantities
                    // are added onto that object from apiData.Sundries.
                    if (!string.IsNullOrEmpty(booking.OrderID) && apiData.Sundries != null && apiData.Sundries.Count > 0)
                    {
                        foreach (var orderSundriesItem in apiData.Sundries)
                        {
                            if (orderSundriesItem.OrderID == booking.OrderID)

                            {
                                if (sundriesForBooking.Count > 0)
                                {
                                    bool foundSundriesItemWithSameStatus = false;
                                    foreach (var sundriesItem in sundriesForBooking)
                                    {
                                        if (sundriesItem.SundriesID == orderSundriesItem.SundriesID && sundriesItem.StatusD == orderSundriesItem.StatusD)
                                        {
                                            foundSundriesItemWithSameStatus = true;
                                            sundriesItem.Quantity += orderSundriesItem.Quantity;
                                            break;
                                        }
                                    }
                                    if (!foundSundriesItemWithSameStatus)
                                    {
                                        sundriesForBooking.Add(orderSundriesItem);
                                    }
                                }
                                else
                                {
                                    sundriesForBooking.Add(orderSundriesItem);
                                }
                            }
                        }
                    }

                    var bookingItem = new ClientBooking
                    {
                        OrderID = booking.OrderID,
                        AmountToPay = booking.AmountToPay,
                        BookingID = booking.BookingID,
                        Salon = booking.Salon,
                        Date = bookingDate.ToString("dd MMMM yyyy"),
                        DateTime = bookingDate,
                        Lines = [],
                        Sundries = sundriesForBooking,
                    };
                    foreach (var bookingLine in booking.BookingLines)
                    {
                        // A leading zero is trimmed for display: "09:30" becomes "9:30" and
                        // "00:15" becomes "0:15".
                        var startTime = GetDateTimeFromTimeStamp(bookingLine.StartTimeStamp).ToString("HH:mm");
                        if (startTime.StartsWith('0'))
                        {
                            startTime = startTime[1..];
                        }
                        var endTime = GetDateTimeFromTimeStamp(bookingLine.EndTimeStamp).ToString("HH:mm");
                        if (endTime.StartsWith('0'))
                        {
                            endTime = endTime[1..];
                        }
                        bookingItem.Lines.Add(new()
                        {
                            BookingLineID = bookingLine.BookingLineId,
                            Description = bookingLine.Description,
                            StartTime = startTime,
                            EndTime = endTime,
                            EndDateTime = GetDateTimeFromTimeStamp(bookingLine.EndTimeStamp),
                            TeamMember = bookingLine.TeamMember,
                            TeamMemberImage = bookingLine.TMImageURL,
                        });
                    }
                    // A booking counts as today's when its last line ends today and that end plus
                    // one hour is still ahead. A booking ending at 14:00 stays here until 15:00;
                    // after that it falls through to the checks below.
                    if (bookingItem.Lines.Last().EndDateTime.Date == DateTime.Today)
                    {
                        if (bookingItem.Lines.Last().EndDateTime.AddHours(1) > DateTime.Now)
                        {
                            data.TodayBookings.Add(bookingItem);
                            continue;
                        }
                    }
                    // Otherwise the first line's end plus one hour decides: later than now means
                    // future, else past.
                    if (bookingItem.Lines[0].EndDateTime.AddHours(1) > DateTime.Now)
                    {
                        data.FutureBookings.Add(bookingItem);
                    }
                    else
                    {
                        data.PastBookings.Add(bookingItem);
                    }
                    // Re-sorting inside the loop leaves FutureBookings ascending by the first
                    // line's start once the loop ends.
                    data.FutureBookings = data.FutureBookings.OrderBy(x => x.DateTime).ToList();
                }

                // Only FutureBookings get reminders; bookings placed in TodayBookings are not
                // considered.
                foreach (var booking in data.FutureBookings)
                {
                    // Proceeds only when Check reports the booking ID as absent from notification
                    // storage. After Show, the ID is added to the stored list and saved, so later
                    // calls that find the ID skip it.
                    if (!(await LocalStorageService.NotificationStorage.Check(booking.BookingID)))
                    {
                        var notificationData = await LocalStorageService.NotificationStorage.Get();
                        var scheduled = booking.DateTime.AddMinutes(-30) > DateTime.Now;
                        // The ID comes from the number of stored booking IDs: none gives 1, one
                        // gives 1000, two give 2000.
                        var nextNotificationID = notificationData.Count == 0 ? 1 : notificationData.Count * 1000;
                        var n = new NotificationRequest
                        {
                            NotificationId = nextNotificationID,
                            Title = "Your appointment starts soon",
                            Description = melvoza.App.AccountCode == "hrt001" ? "" : "Don't forget to check in when you are in the salon",
                            ReturningData = booking.BookingID, // Returning data when tapped on notification.
                        };
                        // Bookings starting more than 30 minutes from now get a reminder timed 30
                        // minutes before start; otherwise Schedule.NotifyTime is left unset.
                        if (scheduled)
                        {
                            n.Schedule.NotifyTime = booking.DateTime.AddMinutes(-30);
                        }
                        await LocalNotificationCenter.Current.Show(n);
                        notificationData.Add(booking.BookingID);
                        // Save is not awaited, so the list may not be persisted before the next
                        // iteration reads it again with Get.
                        LocalStorageService.NotificationStorage.Save(notificationData);
                    }
                }


                return data;
            }
            catch (Exception ex)
            {
                return new()
                {
                    Error = ex.Message,
                };
            }
        }

        public static async Task<List<ServiceCategory>> GetServicesForTeamMember(string salonID, string teamMemberID)
        {
            try
            {
                var apiData = await RensanorAPIService.API_GetServicesForTeamMembers(salonID, teamMemberID);
                if (!string.IsNullOrEmpty(apiData.Error))
                {
                    throw new(apiData.Error);
                }
                // Team-member services are grouped after sorting by subcategory name.
                return GetServiceCategories(apiData.Services, forTeamMember: true);
            }
            catch (Exception ex)
            {
                // Errors come back as a one-item list whose CategoryID is "error" and whose
                // CategoryName holds the message.
                return [new() { CategoryID = "error", CategoryName = ex.Message }];
            }
        }

        /// <summary>
        /// Groups services into categories by adjacency: a new category starts whenever SubCategory
        /// differs from the last category's name, and its Image comes from that first service. A
        /// subcategory forms a single category only if its services end up consecutive after the
        /// sort. Sorting by SubCategorySequence does that only when one subcategory's services are
        /// not interleaved with another's sequence values.
        /// </summary>
        private static List<ServiceCategory> GetServiceCategories(List<APIService> rawServices, bool forTeamMember = false)
        {
            try
            {
                var categories = new List<ServiceCategory>();
                // Sort Services
                if (!forTeamMember)
                {
                    rawServices = rawServices.OrderBy(x => x.SubCategorySequence).ToList();
                }
                else
                {
                    rawServices = rawServices.OrderBy(y => y.SubCategory).ToList();
                }

                for (int i = 0; i < rawServices.Count; i++)
                {
                    var service = rawServices[i];
                    if (categories.Count == 0 || categories.Last().CategoryName != service.SubCategory)
                    {
                        categories.Add(new()
                        {
                            CategoryName = service.SubCategory,
                            Image = service.SubCategoryImage,
                            Services = [service],
                        });
                    }
                    else
                    {
                        categories.Last().Services.Add(service);
                    }
                }
                return categories;
            }
            catch (Exception ex)
            {
                return [new() { CategoryID = "error", CategoryName = ex.Message }];
            }
        }
    }
}
