/*
 * Keeps the app's data on the device between runs: plain text and JSON in Preferences, and JSON or
 * raw strings in SecureStorage for the client's account and the directory's user IDs and token.
 * Each nested class owns one key or key prefix and offers Get and Save over the private helpers.
 * Reads never throw: a missing, empty or unreadable value becomes a default object, an empty list
 * or an empty string. The methods return Task, but Preferences work is done synchronously, and
 * most reads come back already completed.
 */
using melvoza.Models;
using Newtonsoft.Json;

namespace melvoza.Services
{
    /// <summary>What the app keeps on the phone between runs: Preferences, and SecureStorage for the client's account.</summary>
    public static class LocalStorageService
    {
        /// <summary>
        /// A missing key reads as an empty string, which the callers treat as nothing saved.
        /// </summary>
        private static string GetString(string key) => Preferences.Get(key, string.Empty);

        private static Task SaveString(string key, string value)
        {
            // Null is stored as an empty string, so a later read cannot tell the two apart;
            // Preferences writes at once, so the returned task is already complete.
            Preferences.Set(key, value ?? string.Empty);
            return Task.CompletedTask;
        }

        private static T GetObject<T>(string key, Func<T> empty, bool secure = false)
        {
            try
            {
                // A secure read is waited on here rather than awaited, so the synchronous Get
                // methods below can use it.
                var json = secure ? SecureStorage.GetAsync(key).ConfigureAwait(false).GetAwaiter().GetResult() : GetString(key);
                // Empty text, or JSON that deserializes to null, gives the caller's default, such
                // as a CoreDataModel with Error "empty", never a null.
                return string.IsNullOrEmpty(json) ? empty() : JsonConvert.DeserializeObject<T>(json) ?? empty();
            }
            catch
            {
                // Unreadable JSON or a failing secure read also falls back to the default, so a
                // bad stored value looks the same as no value.
                return empty();
            }
        }

        private static Task SaveObject<T>(string key, T value, bool secure = false)
        {
            var json = JsonConvert.SerializeObject(value);
            // A secure value's task finishes when SecureStorage has written it; a plain value is
            // written before the task is returned.
            return secure ? SecureStorage.SetAsync(key, json) : SaveString(key, json);
        }

        public static class SelectedSalonIDStorage
        {
            public static Task<string> Get() => Task.FromResult(GetString("SelectedSalonID"));
            public static Task Save(string salonID) => SaveString("SelectedSalonID", salonID);
        }

        public static class CoreDataStorage
        {
            /// <summary>
            /// The Error "empty" tells callers that no core data was cached yet.
            /// </summary>
            public static Task<CoreDataModel> Get() => Task.FromResult(GetObject("CoreData", () => new CoreDataModel { Error = "empty" }));
            public static Task Save(CoreDataModel data) => SaveObject("CoreData", data);
        }

        public static class APISettingsData
        {
            public static Task<APISettings> Get() => Task.FromResult(GetObject("APISettings", () => new APISettings { Error = "empty" }));
            public static Task Save(APISettings settings) => SaveObject("APISettings", settings);
        }

        public static class APISalonsLiteData
        {
            public static Task<APISalonLiteList> Get() => Task.FromResult(GetObject("APISalonsLite", () => new APISalonLiteList { Error = "empty", Salons = new List<APISalonLite>() }));
            public static Task Save(APISalonLiteList salons) => SaveObject("APISalonsLite", salons);
        }

        public static class APIRefreshedOnStorage
        {
            public static Task<string> Get() => Task.FromResult(GetString("APIRefreshedOn"));
            public static Task Save(string refreshedOn) => SaveString("APIRefreshedOn", refreshedOn);
        }

        public static class BookingMessage
        {
            public static Task<string> Get() => Task.FromResult(GetString("BookingMessage"));
            public static Task Save(string message) => SaveString("BookingMessage", message);
        }

        public static class APIClientData
        {
            /// <summary>
            /// Read from SecureStorage; with nothing saved the reader gets a logged-out client
            /// whose Error is "empty".
            /// </summary>
            public static Task<APIClient> Get() => Task.FromResult(GetObject("APIClient", () => new APIClient { IsLoggedIn = false, Error = "empty" }, true));
            public static Task Save(APIClient client) => SaveObject("APIClient", client, true);
            /// <summary>
            /// The client ID is kept as a raw string under its own secure key, apart from the JSON
            /// of the client.
            /// </summary>
            public static Task<string> Get_ClientID() => SecureStorage.GetAsync("ClientID");
            public static Task Save_ClientID(string clientID) => SecureStorage.SetAsync("ClientID", clientID);
        }

        /// <summary>The client ID kept by the app's earlier versions.</summary>
        public static class OldClientID
        {
            public static Task<string> Get() => Task.FromResult(GetString("UserID"));
            /// <summary>
            /// Blanks the value instead of removing the key, so Get then returns the same empty
            /// string as on a phone that never had one.
            /// </summary>
            public static Task Delete() => SaveString("UserID", string.Empty);
        }

        public static class JALMETRA_UserIDs_Storage
        {
            /// <summary>
            /// A secure JSON list holding at most one record per account code, which Add keeps so.
            /// </summary>
            private static List<JALMETRA_UserIDsRecord> GetAll() => GetObject("JALMETRA_UserIDs", () => new List<JALMETRA_UserIDsRecord>(), true);

            public static Task Add(JALMETRA_UserIDsRecord record)
            {
                // Any earlier record with the same account code is dropped before the new one is
                // appended, so adding again replaces that user ID.
                var records = GetAll().Where(x => x.AccountCode != record.AccountCode).ToList();
                records.Add(record);
                return SaveObject("JALMETRA_UserIDs", records, true);
            }

            /// <summary>
            /// An empty string when no record has the account code.
            /// </summary>
            public static Task<string> GetUserIDForTenant(string accountCode) =>
                Task.FromResult(GetAll().FirstOrDefault(x => x.AccountCode == accountCode)?.UserID ?? string.Empty);
        }

        public static class JALMETRA_SalonTokenID_Storage
        {
            public static Task<JALMETRA_SalonTokenID> Get() => Task.FromResult(GetObject("JALMETRA_SalonTokenID", () => new JALMETRA_SalonTokenID { Success = false, Message = "empty" }, true));
            public static Task Save(JALMETRA_SalonTokenID token) => SaveObject("JALMETRA_SalonTokenID", token, true);
        }

        public static class JALMETRA_SalonHistory_Storage
        {
            public static Task<JALMETRA_SalonHistory> Get()
            {
                var visited = GetObject("JALMETRA_SalonHistory", () => new List<JALMETRA_VisitedSalon>());
                // Newest visit first; HasHistory is true as soon as one salon is stored.
                return Task.FromResult(new JALMETRA_SalonHistory { VisitedSalons = visited.OrderByDescending(x => x.LastVisited).ToList(), HasHistory = visited.Count > 0 });
            }

            public static Task Add(JALMETRA_VisitedSalon salon)
            {
                // A salon visited again loses its old entry and is appended with a fresh
                // LastVisited, which is also set on the caller's own object.
                var visited = GetObject("JALMETRA_SalonHistory", () => new List<JALMETRA_VisitedSalon>()).Where(x => x.SalonID != salon.SalonID).ToList();
                salon.LastVisited = DateTime.Now;
                visited.Add(salon);
                return SaveObject("JALMETRA_SalonHistory", visited);
            }
        }

        public static class LoyaltyFirstScanDate
        {
            public static Task<string> GetString(string loyaltyCardID) => Task.FromResult(LocalStorageService.GetString("LoyaltyFirstScan_" + loyaltyCardID));

            /// <summary>
            /// Anything not in yyyy-MM-dd form, including nothing saved, reads as 1 January 1970.
            /// </summary>
            public static Task<DateTime> Get(string loyaltyCardID) =>
                Task.FromResult(DateTime.TryParseExact(LocalStorageService.GetString("LoyaltyFirstScan_" + loyaltyCardID), "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var date) ? date : new DateTime(1970, 1, 1));

            public static Task Save(DateTime firstScan, string loyaltyCardID) => SaveString("LoyaltyFirstScan_" + loyaltyCardID, firstScan.ToString("yyyy-MM-dd"));
            /// <summary>
            /// Stores the text as given; Get only understands it when it is in yyyy-MM-dd form, and
            /// GetString returns it unchanged.
            /// </summary>
            public static Task Save(string firstScan, string loyaltyCardID) => SaveString("LoyaltyFirstScan_" + loyaltyCardID, firstScan);
        }

        public static class PopupScheduleStorage
        {
            /// <summary>
            /// Each entry is "id,name"; entries are matched by the text before the first comma.
            /// </summary>
            private static List<string> GetIds() => GetObject("PopupSchedule", () => new List<string>());

            public static Task Save(DateTime expiry, string id, string name)
            {
                // Saving an id again replaces its entry: saving id 7 with name Summer leaves a
                // single "7,Summer" entry, and its expiry goes as yyyy-MM-dd text to its own key,
                // PopupSchedule_7.
                var ids = GetIds().Where(x => x.Split(',')[0] != id).ToList();
                ids.Add(id + "," + name);
                SaveObject("PopupSchedule", ids);
                return SaveString("PopupSchedule_" + id, expiry.ToString("yyyy-MM-dd"));
            }

            public static Task<IEnumerable<string>> GetIdList() => Task.FromResult<IEnumerable<string>>(GetIds());

            public static Task<DateTime> Get(string id) =>
                Task.FromResult(DateTime.TryParseExact(GetString("PopupSchedule_" + id), "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var date) ? date : new DateTime(1970, 1, 1));

            public static Task Delete(string id)
            {
                SaveObject("PopupSchedule", GetIds().Where(x => x.Split(',')[0] != id).ToList());
                // The blanked date makes Get return 1 January 1970 for this id.
                return SaveString("PopupSchedule_" + id, string.Empty);
            }
        }

        public static class NotificationStorage
        {
            public static Task<List<string>> Get() => Task.FromResult(GetObject("Notifications", () => new List<string>()));
            public static Task Save(List<string> bookingIDs) => SaveObject("Notifications", bookingIDs);
            /// <summary>
            /// Reads the whole stored list on each check; an ID counts only if it was in the list
            /// last passed to Save.
            /// </summary>
            public static Task<bool> Check(string bookingID) => Task.FromResult(GetObject("Notifications", () => new List<string>()).Contains(bookingID));
        }

        public static class BasketDataStorage
        {
            /// <summary>
            /// A basket built from an empty string when none is saved or the stored one cannot be
            /// read.
            /// </summary>
            public static Task<BasketData> Get() => Task.FromResult(GetObject("BasketData", () => new BasketData("")));
            public static Task Save(BasketData data) => SaveObject("BasketData", data);
        }

        public static class HOBSubPopStorage
        {
            /// <summary>
            /// Stored as the text of a bool; only text equal to true.ToString() counts, so nothing
            /// saved means not shown yet.
            /// </summary>
            public static Task<bool> HasShown() => Task.FromResult(GetString("HOBSubPopShown") == true.ToString());
            public static Task Save(bool shown) => SaveString("HOBSubPopShown", shown.ToString());
        }

        public static class GCTransferStorage
        {
            /// <summary>
            /// An empty string when nothing is stored for the reference.
            /// </summary>
            public static Task<string> Get(string giftCardReference) => Task.FromResult(GetString("GCTransfer_" + giftCardReference));
        }

        public static class FavouriteStylistStorage
        {
            /// <summary>
            /// One key per team member; a member never saved reads as not a favourite.
            /// </summary>
            public static Task<bool> TmIsFav(string teamMemberID) => Task.FromResult(GetString("FavouriteTM_" + teamMemberID) == true.ToString());
            public static Task SaveTm(bool isFav, string teamMemberID) => SaveString("FavouriteTM_" + teamMemberID, isFav.ToString());
            public static Task<bool> HasPopupDisplayed() => Task.FromResult(GetString("FavouriteTMPopup") == true.ToString());
            public static Task SavePopupDisplayed() => SaveString("FavouriteTMPopup", true.ToString());
        }
    }
}
