/*
 * Turns client API replies into the app's client models and keeps local client storage in step
 * with the server. Login, registration, profile, gift card, address and loyalty data are fetched
 * through ClientDataAPIService. Login and GetClient read and write the stored client in
 * LocalStorageService, and LogOut writes the stored client that GetClient later reads. GetLoyalty
 * also records each card's first stamp date locally and schedules an expiry notification. Public
 * methods other than Register and LogOut catch exceptions and return them as an error field on the
 * result instead of throwing.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.Maui.Dispatching;
using melvoza.Models;
using melvoza.Services.SiQAPIService;

namespace melvoza.Services
{
    public static class ClientDataService
    {
		public static async Task<BoolPlusString> Register(API_LogIn_Data data)
		{
            // The login data is sent as the Register member of the request, and the API result is
            // passed back unchanged with no local storage.
            return await ClientDataAPIService.API_Register(new API_LogIn_Request { Register = data });
		}


        /// <summary>
        /// Keeps cards for salonID or for "ALL" that have a first reward and a stamp total, and
        /// builds up to four rewards for each. Expiry is measured from a first stamp date kept
        /// locally per card ID, because the card data holds only a length in days. Any error,
        /// including no kept card, returns Success false with the exception text as Message.
        /// </summary>
        public static async Task<SalonLoyalty> GetLoyalty(string clientID, string salonID)
        {
            try
            {
                var getLoyalty = await ClientDataAPIService.API_GetLoyalty(clientID);

                if (!string.IsNullOrEmpty(getLoyalty.Error))
                    throw new Exception(getLoyalty.Error);


                var res = new SalonLoyalty
                {
                    Cards = new List<LoyaltyCard>(),
                    Success = true
                };



                foreach (var apiLCard in getLoyalty.LoyaltyCards)
                {
                    if (apiLCard.SalonID == salonID || apiLCard.SalonID == "ALL")
                    {
                        if (apiLCard.PromotionStamp1 > 0 && apiLCard.TotalStampCount > 0)
                        {
                            // The salon ID and name come from the first kept card, so an "ALL"
                            // card seen first sets SalonID to "ALL".
                            if (string.IsNullOrEmpty(res.SalonID))
                            {
                                res.SalonID = apiLCard.SalonID;
                            }

                            if (string.IsNullOrEmpty(res.SalonName))
                            {
                                res.SalonName = apiLCard.SalonName;
                            }

                            // Reward 1 is always added because the outer test needs
                            // PromotionStamp1 > 0, while rewards 2 to 4 are added only when their
                            // stamp count is above zero.
                            var rewards = new List<LoyaltyCardReward> {
                                new LoyaltyCardReward { Description = apiLCard.PromotionText1, StampRequired = apiLCard.PromotionStamp1 }
                            };

                            if (apiLCard.PromotionStamp2 > 0)
                            {
                                rewards.Add(new LoyaltyCardReward { StampRequired = apiLCard.PromotionStamp2, Description = apiLCard.PromotionText2 });
                            }
                            if (apiLCard.PromotionStamp3 > 0)
                            {
                                rewards.Add(new LoyaltyCardReward { StampRequired = apiLCard.PromotionStamp3, Description = apiLCard.PromotionText3 });
                            }
                            if (apiLCard.PromotionStamp4 > 0)
                            {
                                rewards.Add(new LoyaltyCardReward { Description = apiLCard.PromotionText4, StampRequired = apiLCard.PromotionStamp4 });
                            }

                            string validuntil; bool isValid;


                            // With no stored date and at least one stamp, the first stamp is taken
                            // to be today, and the date is stored so later calls measure expiry
                            // from it.
                            if (string.IsNullOrEmpty(await LocalStorageService.LoyaltyFirstScanDate.GetString(apiLCard.LoyaltyCardID)))
                            {
                                if (apiLCard.ClientStampsCollected < 1)
                                {
                                    validuntil = "Book now to start collecting stamps";
                                    isValid = true;
                                }
                                else
                                {
                                    LocalStorageService.LoyaltyFirstScanDate.Save(DateTime.Today, apiLCard.LoyaltyCardID);
                                    validuntil = "Valid until: " + DateTime.Today.AddDays(apiLCard.ValidityinDays).ToString("d MMMM yyyy");
                                    isValid = true;

                                    // With ValidityinDays 365, the reminder falls about ten months
                                    // from today, two months before expiry. GetNumericID gives the
                                    // ID, so cards with no digits in their ID all get -1.
                                    var myNotification = new Plugin.LocalNotification.NotificationRequest
                                    {
                                        NotificationId = GetNumericID(apiLCard.LoyaltyCardID),
                                        Title = apiLCard.LoyaltyCardName + " expires in two months!",
                                        Description = "Click here to book now",
                                        ReturningData = "cheese", // Returning data when tapped on notification.
                                        Schedule = new Plugin.LocalNotification.NotificationRequestSchedule() { NotifyTime = DateTime.Today.AddDays(apiLCard.ValidityinDays).AddMonths(-2) }
                                    };


                                    await Plugin.LocalNotification.LocalNotificationCenter.Current.Show(myNotification);

                                    LocalStorageService.PopupScheduleStorage.Save(DateTime.Today.AddDays(apiLCard.ValidityinDays), apiLCard.LoyaltyCardID, apiLCard.LoyaltyCardName);
                                }
                            }
                            else
                            {
                                // Saving an empty string clears the stored date once the stamp
                                // count has dropped to zero, so the next stamp starts a new
                                // validity period.
                                if (apiLCard.ClientStampsCollected < 1)
                                {
                                    LocalStorageService.LoyaltyFirstScanDate.Save("", apiLCard.LoyaltyCardID);
                                    validuntil = "Book now to start collecting stamps";
                                    isValid = true;
                                }
                                else
                                {
                                    DateTime dt = await LocalStorageService.LoyaltyFirstScanDate.Get(apiLCard.LoyaltyCardID);

                                    // A stored date no later than 2 January 1970 is treated as not
                                    // set, and the card falls back to the booking prompt.
                                    if (dt > new DateTime(1970, 1, 2))
                                    {
                                        validuntil = "Valid until: " + dt.AddDays(apiLCard.ValidityinDays).ToString("d MMMM yyyy");
                                        // The card counts as valid only if expiry is strictly
                                        // after today. With a first stamp 90 days ago and
                                        // ValidityinDays 90, expiry is today, so IsExpired is
                                        // true.
                                        isValid = dt.AddDays(apiLCard.ValidityinDays) > DateTime.Today ? true : false;
                                    }
                                    else
                                    {
                                        validuntil = "Book now to start collecting stamps";
                                        isValid = true;
                                    }
                                }
                            }

                            res.Cards.Add(new LoyaltyCard
                            {
                                ID = apiLCard.LoyaltyCardID,
                                Name = apiLCard.LoyaltyCardName,
                                ValidUntil = validuntil,
                                CollectedStamps = apiLCard.ClientStampsCollected,
                                TotalStamps = apiLCard.TotalStampCount,
                                Rewards = rewards,
                                ValidUntilDays = apiLCard.ValidityinDays,
                                IsExpired = !isValid
                            });
                        }
                    }
                }

                // Throwing here routes the no-cards case through the catch, so the caller gets
                // this text as Message with Success false.
                if (res.Cards.Count < 1)
                {
                    throw new Exception("There are no active loyalty cards available right now. Please check back later");
                }

                return res;
            }
            catch (Exception ex)
            {
                return new SalonLoyalty
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }


        /// <summary>
        /// Builds a number from the first four digits of id, skipping all other characters. The
        /// length check runs after each append, so the loop stops at four digits. "LC-0123-99"
        /// gives "0123", which is 123, and an id with no digits gives -1.
        /// </summary>
        private static int GetNumericID(string id)
        {
            string resStr = "";
            foreach (char c in id)
            {
                if ("0123456789".Contains(c))
                    resStr += c;

                if (resStr.Length > 3)
                    break;
            }

            if (string.IsNullOrEmpty(resStr))
                return -1;

            return int.Parse(resStr);
        }

        /// <summary>
        /// A failed login or profile fetch throws, and the catch turns it into a client with
        /// IsLoggedIn false and the error text.
        /// </summary>
        public static async Task<APIClient> LogIn(API_LogIn_Data data)
        {
            try
            {
				var result = await ClientDataAPIService.API_LogIn(new API_LogIn_Request { Register = data });
				if (!result.Success)
					throw new Exception(result.Message);

                // The profile is fetched by the client ID read from APIClientData storage, not
                // from the login result.
                var client = await ClientDataAPIService.API_GetClient(await LocalStorageService.APIClientData.Get_ClientID());
                if (!string.IsNullOrEmpty(client.Error))
                    throw new Exception(client.Error);

                client.IsLoggedIn = true;

                // In the JALMETRA app, only a user ID to account code record is kept rather than
                // the whole client. GetClient looks that ID up again by App.AccountCode.
                if (App.IsJALMETRAApp)
                {
                    LocalStorageService.JALMETRA_UserIDs_Storage.Add(new JALMETRA_UserIDsRecord { UserID = client.Cid, AccountCode = App.AccountCode });
                }
                else
                {
                    LocalStorageService.APIClientData.Save(client);
                }

				return client;
			}
			catch (Exception ex)
			{
				return new APIClient
				{
					Error = ex.Message,
					IsLoggedIn = false
				};
			}
        }

        public static void LogOut()
        {
            // Error "#" marks the stored client as logged out, because GetClient treats any
            // non-empty Error on the stored client as not logged in.
            LocalStorageService.APIClientData.Save(new APIClient { IsLoggedIn = false, Error = "#" });
            LocalStorageService.BookingMessage.Save("");
        }

        /// <summary>
        /// In the JALMETRA app, the client is fetched from the server on every call and is never
        /// saved locally. Otherwise the stored client is used and refetched only when needed.
        /// </summary>
        public static async Task<APIClient> GetClient(bool forceRefresh = false)
        {
            try
            {
                if (App.IsJALMETRAApp)
                {
                    string storedID = await LocalStorageService.JALMETRA_UserIDs_Storage.GetUserIDForTenant(App.AccountCode);
                    // A plain Exception has the framework's default message, which becomes the
                    // Error of the returned client.
                    if (string.IsNullOrEmpty(storedID))
                        throw new Exception();

                    var directoryClient = await ClientDataAPIService.API_GetClient(storedID);

                    if (!string.IsNullOrEmpty(directoryClient.Error))
                        throw new Exception(directoryClient.Error);

                    directoryClient.IsLoggedIn = true;
                    return directoryClient;
                }

                bool shouldRefresh = true;
                var client = await LocalStorageService.APIClientData.Get();
                
                // A stored client with an error is recovered from OldClientID when one exists.
                // That ID is deleted before the fetch so the move is tried only once.
                if (!string.IsNullOrEmpty(client.Error))
                {
                    string oldUserID = await LocalStorageService.OldClientID.Get();
                    if (string.IsNullOrEmpty(oldUserID))
                        throw new Exception("not logged in");

                    LocalStorageService.OldClientID.Delete();
                    client = await ClientDataAPIService.API_GetClient(oldUserID);
                    if (!string.IsNullOrEmpty(client.Error))
                        throw new Exception(client.Error);

                    client.IsLoggedIn = true;
                    // The client was just fetched, so forceRefresh skips the refresh check and
                    // shouldRefresh false prevents a second fetch.
                    forceRefresh = true;
                    shouldRefresh = false;
                }

                if (!forceRefresh)
                {
                    var checkAPIRefreshed = await CoreDataService.HasAPIRefreshed();
                    if (!checkAPIRefreshed.Success)
                        throw new Exception(checkAPIRefreshed.Message);

                    // HasAPIRefreshed must return its answer as text that bool.TryParse accepts,
                    // such as "True" or "false". Any other text is thrown as the error.
                    if (!bool.TryParse(checkAPIRefreshed.Message, out bool refreshed))
                        throw new Exception(checkAPIRefreshed.Message);

                    shouldRefresh = refreshed;
                }

                // When the caller passes forceRefresh true and the stored client is fine,
                // shouldRefresh stays true and the client is refetched by its stored Cid.
                if (shouldRefresh)
                {
                    client = await ClientDataAPIService.API_GetClient(client.Cid);
                    if (!string.IsNullOrEmpty(client.Error))
                        throw new Exception(client.Error);

                    client.IsLoggedIn = true;
                }

                // The stored or fetched client is saved back to storage, so a recovered
                // OldClientID client stays logged in on later calls.
                LocalStorageService.APIClientData.Save(client);
                return client;
            }
            catch (Exception ex)
            {
                // Any failure, including not being logged in, returns a logged-out client with
                // IsNewClient set.
                return new APIClient { IsLoggedIn = false, Error = ex.Message, IsNewClient = true };
            }
        }

        public static async Task<MyGiftCards> GetMyGiftCards(string clientID)
        {
            try
            {
                var getCards = await ClientDataAPIService.API_GetMyGiftCards(clientID);

                if (!string.IsNullOrEmpty(getCards.Error))
                    throw new Exception(getCards.Error);

                // A null or empty list throws with an empty message, so the result has Error ""
                // and MyGiftCardList is not assigned here.
                if (getCards.GiftCards == null || getCards.GiftCards.Count < 1)
                    throw new Exception("");


                var res = new MyGiftCards
                {
                    MyGiftCardList = new List<MyGiftCard>()
                };

                foreach (var gc in getCards.GiftCards)
                {
                    res.MyGiftCardList.Add(new MyGiftCard
                    {
                        Reference = gc.Reference,
                        Notes = gc.Notes,
                        Balance = gc.Balance,
                        Value = gc.Value,
                        ValidFromDate = DataServices.GetDateTimeFromTimeStamp(gc.ValidFromDate),
                        ExpiryDate = DataServices.GetDateTimeFromTimeStamp(gc.ExpiryDate)
                    });

                }


                return res;
            }
            catch (Exception ex)
            {
                return new MyGiftCards
                {
                    Error = ex.Message
                };
            }
        }

        public static async Task<AddressList> GetAddressList(string clientID, string postCode)
        {
            // The result is created before the try, so the error path still returns the empty list
            // and any town or postcode already filled in.
            AddressList result = new AddressList
            {
                Error = "",
                Addresses = new List<Address>()
            };

            try
            {
                var response = await ClientDataAPIService.API_GetAddressesForPostCode(clientID, postCode);
                if (!string.IsNullOrEmpty(response.Error))
                    throw new Exception(response.Error);


                result.Town = response.Town ?? "";
                result.PostCode = response.PostCode ?? "";

                // The postal county is used when present, with the traditional county as the
                // fallback.
                result.County = string.IsNullOrEmpty(response.PostalCounty) ? response.TraditionalCounty : response.PostalCounty;

                foreach (var addr in response.AddressInfoList)
                {
                    var myAddress = new Address
                    {
                        Address1 = addr.Address1 ?? addr.Address2 ?? addr.ShortAddress ?? ""
                    };
                    // Address2 is blanked when it repeats Address1. With Address1 null and
                    // Address2 "Flat 2", Address1 becomes "Flat 2" and Address2 becomes "".
                    myAddress.Address2 = (myAddress.Address1 == addr.Address2 || myAddress.Address1 == addr.ShortAddress) ? "" : (addr.Address2 ?? "");
                    myAddress.ShortAddress = addr.ShortAddress ?? "";

                    // Only an entry whose ShortAddress matches the one just added is skipped, so
                    // matching entries that are not next to each other are all kept.
                    if (result.Addresses.Count == 0 || result.Addresses.Last().ShortAddress != myAddress.ShortAddress)
                        result.Addresses.Add(myAddress);
                }
                

                if (result.Addresses.Count < 1)
                    throw new Exception("No address found");
            }
            catch (Exception ex)
            {
                result.Error = ex.Message;
            }

            return result;
        }
    }
}
