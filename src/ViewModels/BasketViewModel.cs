/*
 * Builds the API requests behind the appointment and sundries basket held in Base.Basket, and
 * turns the replies into BoolPlusString results. GetDepositRequest supplies the salon, the client,
 * the promo code and one item per appointment, and GetSkinTestRequiredRequest reuses its output.
 * GetMakeBookingRequest builds the booking payload from the same appointment items.
 * GetDepositAmount checks the skin test rule, fetches the deposit and stores it in the basket,
 * then clears the Promo property after every call. Upgrade additions and refreshed deposits raise
 * BasketStateChanged, and Memo is copied into the basket each time it changes.
 */
using melvoza.Models;
using melvoza.Services;

namespace melvoza.ViewModels
{
    public class BasketViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with a null sender and null arguments, so handlers can use neither; it only
        /// signals that the basket or its promo code has changed.
        /// </summary>
        public EventHandler BasketStateChanged;

        /// <summary>
        /// Each time this view model is built, an appointment basket in the AllSet or NoDeposit
        /// state is set back to NoDate. Other states and other basket types are left as they are.
        /// </summary>
        public BasketViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            if (Base.Basket.Data.Type == Basket_Type.Appointment)
                if(Base.Basket.Data.Appointments.State == Basket_AppointmentState.AllSet || Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDeposit)
                    Base.Basket.Data.Appointments.State = Basket_AppointmentState.NoDate;
        }

        /// <summary>
        /// Reads the Promo property, not the basket's stored Promocode, so the deposit quote uses
        /// the promo currently held on this view model.
        /// </summary>
        APIRequest_GetDepositAmountExpress_Obj GetDepositRequest()
        {
            var request = new APIRequest_GetDepositAmountExpress_Obj()
            {
                SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                ClientID = Base.Client.Cid,
                PromoCode = Promo,
                Items = new APIRequest_NewBookingItems()
                {
                    services = new List<APIRequest_NewBookingItem>()
                }
            };

            foreach (var appt in Base.Basket.Data.Appointments.ApptItems)
            {
                request.Items.services.Add(new APIRequest_NewBookingItem()
                {
                    ServiceId = appt.ServiceID,
                    TeamMemberId = appt.TeamMemberID,
                    StartDateD = Base.Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " " + appt.StartTimeString,
                    RoomID = appt.RoomID
                });
            }

            return request;
        }

        /// <summary>
        /// Takes the salon, client and Items object from GetDepositRequest, so both requests share
        /// the same item list. The selected date alone is sent as BookingDate, and the promo code
        /// is not carried over.
        /// </summary>
        APIRequest_IsSkinTestRequired_Obj GetSkinTestRequiredRequest()
        {
            var request = GetDepositRequest();
            return new APIRequest_IsSkinTestRequired_Obj()
            {
                SalonID = request.SalonID,
                ClientID = request.ClientID,
                Items = request.Items,
                BookingDate = Base.Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Flattens the sundries into comma-separated IDs, with each ID repeated once per unit: A
        /// with quantity 1 and B with quantity 3 give "A,B,B,B". On success the returned Message is
        /// stored as the basket's sundries OrderID, and the API result is returned either way.
        /// </summary>
        public async Task<BoolPlusString> GetNewSundriesOrderID()
        {
            string items = "";

            foreach (var item in Base.Basket.Data.Sundries.Sundries)
            {
                // This comma separates different sundries; the inner loop adds the commas between
                // repeats of one ID.
                if (!string.IsNullOrEmpty(items))
                    items += ",";

                if (item.Quantity == 1)
                    items += item.SundriesID;

                else
                    for (int i = 0; i < item.Quantity; i++)
                    {
                        if (i > 0)
                            items += ",";

                        items += item.SundriesID;
                    }
            }

            var orderid = await RensanorAPIService.API_MakeSundriesOrder(Base.CoreData.HomeSalon.Salon.SalonID, Base.Basket.Data.ClientID, items);
            if (orderid.Success)
                Base.Basket.Data.Sundries.OrderID = orderid.Message;

            return orderid;
        }

        /// <summary>
        /// Unlike GetDepositRequest, this takes the promo code already stored in the basket, which
        /// GetDepositAmount writes. The client ID goes both on the request and inside
        /// SelectedOptions, and rescheduleID is passed through unchanged.
        /// </summary>
        APIRequest_MakeBooking_Obj GetMakeBookingRequest(string rescheduleID = "")
        {
            var request = new APIRequest_MakeBooking_Obj()
            {
                SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                RescheduleID = rescheduleID,
                ClientID = Base.Client.Cid,
                PromoCode = Base.Basket.Data.Appointments.Promocode,
                Request = new APIRequest_MakeBookingBase()
                {
                    SelectedOptions = new APIRequest_BookingSelectedOptions()
                    {
                        ClientID = Base.Client.Cid,
                        Options = new List<APIRequest_BookingItem>()
                    }
                }
            };

            foreach (var appt in Base.Basket.Data.Appointments.ApptItems)
            {
                request.Request.SelectedOptions.Options.Add(new APIRequest_BookingItem()
                {
                    SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                    ServiceID = appt.ServiceID,
                    TeamMemberID = appt.TeamMemberID,
                    StartDateTime = Base.Basket.Data.Appointments.SelectedDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " " + appt.StartTimeString
                });
            }

            return request;
        }

        /// <summary>
        /// Never throws. Skin test failures, API errors and any other exception come back with
        /// Success false and the exception's message; the skin test case returns "skintest". On
        /// success, Message holds the promo code left in the basket.
        /// </summary>
        public async Task<BoolPlusString> GetDepositAmount(bool shouldRefresh = false)
        {
            try
            {
                var request = GetDepositRequest();

                // Runs only when the setting is on and the salon's SkinTestDays is positive. With
                // SkinTestDays 28, a selected date more than 28 days after the client's last skin
                // test fails, but only if some basket item needs a skin test.
                if (Base.CoreData.Settings.DisableOnlineBookingIfNoValidSkinTest)
                    if (Base.CoreData.HomeSalon.Salon.SkinTestDays > 0)
                    {
                        var skinTestApptIsIn = false;

                        foreach (var item in Base.Basket.Data.Appointments.ApptItems)
                            if (item.IsSkinTestRequired)
                            {
                                skinTestApptIsIn = true;
                                break;
                            }

                        var clientLastSkinTestWindow = Base.Client.LastSkinTestDateTime.AddDays(Base.CoreData.HomeSalon.Salon.SkinTestDays);
                        if (skinTestApptIsIn)
                            if (Base.Basket.Data.Appointments.SelectedDate.Date > clientLastSkinTestWindow)
                                throw new Exception("skintest");
                    }

                // A non-empty Error is rethrown so that it reaches the catch below and becomes the
                // returned Message.
                var returnVal = await RensanorAPIService.API_GetDepositAmountExpress(request);
                if (!string.IsNullOrEmpty(returnVal.Error))
                    throw new Exception(returnVal.Error);

                Base.Basket.SetDepositData(returnVal);

                // With shouldRefresh, the promo is kept in the basket only when the fresh deposit
                // data shows an AutoDiscount above zero, and listeners are notified. Without
                // shouldRefresh, the stored promo is always cleared and no event is raised.
                if (shouldRefresh)
                {
                    if (Base.Basket.Data.Appointments.DepositData.AutoDiscount > 0)
                        Base.Basket.Data.Appointments.Promocode = Promo;

                    else
                        Base.Basket.Data.Appointments.Promocode = "";

                    BasketStateChanged?.Invoke(null, null);
                }

                else
                    Base.Basket.Data.Appointments.Promocode = "";

                return new BoolPlusString()
                {
                    Success = true,
                    Message = Base.Basket.Data.Appointments.Promocode
                };
            }

            catch (Exception ex)
            {
                return new BoolPlusString()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
            finally
            {
                // Promo is cleared after every attempt, successful or not, so it must be set again
                // before each call. GetDepositRequest has already read it by the time this runs.
                Promo = "";
            }
        }

        /// <summary>
        /// By default the upgrade uses the any-team-member ID and the service's list Price. If the
        /// first appointment item has a team member who is offered for the upgrade service and is
        /// not the any-team-member entry, the upgrade uses that member's ID and PriceDouble
        /// instead. An empty basket falls back to a blank item, which keeps the defaults.
        /// </summary>
        public async Task AddUpgradeToBasketWithPrice(string serviceID)
        {
            var upgradeService = Base.GetServiceForID(serviceID);
            var appt = Base.Basket.Data.Appointments.ApptItems.FirstOrDefault();

            if (appt == null)
            {
                appt = new Basket_AppointmentItem();
                appt.TeamMemberID = "";
            }

            var teamMember = Base.AnyTeamMember;

            var upgrade = new Basket_AppointmentItem()
            {
                Price = upgradeService.Price,
                ServiceID = upgradeService.ServiceId,
                TeamMemberID = teamMember.TeamMemberID,
                UpgradeServiceIDs = new List<string>()
            };

            if (!string.IsNullOrEmpty(appt.TeamMemberID))
            {
                var tms = await Base.GetTMsForService(serviceID);
                // If no listed member matches, teamMember stays the any-team-member entry and the
                // check below leaves the defaults in place.
                if (tms != null && tms.Count > 0)
                    foreach (var tm in tms)
                    {
                        if (appt.TeamMemberID == tm.TeamMemberID)
                        {
                            teamMember = tm;
                            break;
                        }
                    }

                if (teamMember.TeamMemberID != Base.AnyTeamMember.TeamMemberID)
                {
                    upgrade.TeamMemberID = teamMember.TeamMemberID;
                    upgrade.Price = teamMember.PriceDouble;
                }
            }

            // Rebuilds every item's UpgradeServiceIDs without serviceID, so no item still lists
            // the service once it has been added as its own item.
            foreach (var item in Base.Basket.Data.Appointments.ApptItems)
                if (item.UpgradeServiceIDs != null && item.UpgradeServiceIDs.Count > 0)
                {
                    var upgrades = new List<string>();

                    foreach (var u in item.UpgradeServiceIDs)
                        if (u != serviceID)
                            upgrades.Add(u);

                    item.UpgradeServiceIDs = upgrades;
                }

            Base.Basket.Add(upgrade);
            BasketStateChanged?.Invoke(null, null);
        }

        /// <summary>
        /// Like AddUpgradeToBasketWithPrice, but it always uses the any-team-member entry and the
        /// service's list price, with no team member lookup.
        /// </summary>
        public void AddUpgradeToBasket(string serviceID)
        {
            var upgradeService = Base.GetServiceForID(serviceID);

            var upgrade = new Basket_AppointmentItem()
            {
                Price = upgradeService.Price,
                ServiceID = upgradeService.ServiceId,
                TeamMemberID = Base.AnyTeamMember.TeamMemberID,
                UpgradeServiceIDs = new List<string>()
            };

            foreach (var item in Base.Basket.Data.Appointments.ApptItems)
                if (item.UpgradeServiceIDs != null && item.UpgradeServiceIDs.Count > 0)
                {
                    var upgrades = new List<string>();

                    foreach (var u in item.UpgradeServiceIDs)
                        if (u != serviceID)
                            upgrades.Add(u);

                    item.UpgradeServiceIDs = upgrades;
                }

            Base.Basket.Add(upgrade);
            BasketStateChanged?.Invoke(null, null);
        }

        /// <summary>
        /// Sends the booking built from the basket together with Memo. A failed result or any
        /// exception comes back as Success false with its message; success returns a fixed
        /// thank-you message. The basket itself is not changed here.
        /// </summary>
        public async Task<BoolPlusString> MakeBooking(string rescheduleID = "")
        {
            try
            {
                var result = await RensanorAPIService.API_MakeBooking(GetMakeBookingRequest(rescheduleID), Memo);
                if (!result.Success)
                    throw new Exception(result.Message);

                return new BoolPlusString()
                {
                    Success = true,
                    Message = "Thank you for your booking!"
                };
            }

            catch (Exception ex)
            {
                return new BoolPlusString()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }

        public void ResetSundries()
        {
            Base.Basket.Data.ResetBasketData(Basket_Type.Sundries);
        }

        /// <summary>
        /// Passes data through unchanged; the salon and client IDs are taken from Base.
        /// </summary>
        public async Task<BoolPlusString> AddSundriesToOrder(string orderID, string data)
        {
            return await RensanorAPIService.API_AddSundriesToOrder(orderID, Base.CoreData.HomeSalon.Salon.SalonID, Base.Client.Cid, data);
        }
        
        string _Memo;
        /// <summary>
        /// Each change is also written to the basket's appointment memo, and PropertyChanged is
        /// raised only when the value actually differs.
        /// </summary>
        public string Memo
        {
            get
            {
                return _Memo;
            }
            set
            {
                if (_Memo != value)
                {
                    _Memo = value;
                    Base.Basket.Data.Appointments.Memo = value;
                    OnPropertyChanged();
                }
            }
        }

        string _Promo;
        /// <summary>
        /// The value lives only here until GetDepositAmount reads and clears it. Unlike Memo, the
        /// setter does not write it to the basket.
        /// </summary>
        public string Promo
        {
            get
            {
                return _Promo;
            }
            set
            {
                if (_Promo != value)
                {
                    _Promo = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
