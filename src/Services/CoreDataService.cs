/*
 * Loads the app's core booking data (settings, the home salon with its team, services, courses,
 * sundries and gift cards) and applies per-account branding to the application's resources. Get is
 * the entry point: it fetches from the remote API when forced, when the account code is one of two
 * fixed codes, or when HasAPIRefreshed reports a newer server update date; otherwise it rebuilds
 * the model from LocalStorageService and falls back to a fetch on a cache miss. A fetch calls the
 * API in a fixed order, because later steps read the settings, salon ID and flags produced by
 * earlier ones, and it stores the finished model only at the end. GetAppSettings, ResetColors and
 * SetAppColor write into Application.Current.Resources, so loading settings also restyles the UI,
 * while GetServiceCategories and GetSundries turn flat API lists into grouped categories. Failures
 * are not thrown to the caller; they end up as the returned model's Error text, with "selectsalon"
 * and "update" as distinct messages.
 */
using melvoza.Models;
using melvoza.Services.SiQAPIService;
using Microsoft.Maui.Controls;
using System.Globalization;

namespace melvoza.Services;

/// <summary>
/// Holds no fields of its own; every piece of state it reads or changes lives in App,
/// LocalStorageService or Application.Current.Resources, so calls made from different places see
/// and affect the same stored data and the same UI resources.
/// </summary>
public static class CoreDataService
{
    /// <summary>
    /// Returns a CoreDataModel on every path; on failure its Error holds the exception message and
    /// the other fields keep whatever was filled before the failing step. Passing forced skips the
    /// refresh check and reloads everything from the API. After the data is in place, per-account
    /// post-processing and a version check run on both the cached and the fetched path, and the
    /// version check can still turn an otherwise complete result into an "update" error.
    /// </summary>
    public static async Task<CoreDataModel> Get(bool forced = false)
    {
        // For the two account codes tested here the flag starts true, so those accounts never take
        // the cached path and never call HasAPIRefreshed; for every other account the flag starts
        // equal to forced.
        bool shouldGetAPIData = (App.AccountCode == "gie001" || App.AccountCode == "wkb001") ? true : forced;
        // Assumed present until the storage read below says otherwise; it only matters when a
        // fetched salon list has more than one salon.
        bool hasStoredSalonID = true;

        // Created before the try so the catch can always attach Error to it and return it, even
        // when nothing has loaded yet.
        CoreDataModel coreDataModel = new();

        // Every failure inside, including the deliberate "selectsalon" and "update" signals, lands
        // in the single catch at the end rather than escaping to the caller.
        try
        {
            //check if storedsalon id exists
            string selectedSalonID = await LocalStorageService.SelectedSalonIDStorage.Get();
            // A null and an empty stored ID both count as no stored salon.
            if (string.IsNullOrEmpty(selectedSalonID))
            {
                // Cleared here and read only in the multi-site branch of the fetch; on the cached
                // path a missing salon ID is not checked at all.
                hasStoredSalonID = false;
            }
            
            // The refresh check costs an API call, so it runs only when a fetch has not already
            // been decided by forced or the account code.
            if (!shouldGetAPIData)
            {
                //determine if there has been a new salon refresh
                var refreshed = await HasAPIRefreshed();
                // HasAPIRefreshed reports its own failures as Success false with the exception
                // text in Message; rethrowing hands that text to the outer catch, and because the
                // flag is still false at that point the stored refresh date is left as it is.
                if (!refreshed.Success)
                {
                    throw new Exception(refreshed.Message);
                }

                // Message holds the text of bool.ToString, "True" or "False", which bool.TryParse
                // reads back; any other text means the refresh answer could not be interpreted.
                if (!bool.TryParse(refreshed.Message, out bool hasRefreshed))
                {
                    // An unreadable Message is reported with this fixed text instead of the raw
                    // string.
                    throw new Exception("API Refresh date cannot be retrieved");
                }

                // When this becomes true, HasAPIRefreshed has already started saving the server's
                // new date, so a fetch that later fails depends on the catch at the end to blank
                // that date out again.
                shouldGetAPIData = hasRefreshed;
            }

            //determine if coredata exists in the cache
            if (!shouldGetAPIData)
            {
                // Inside this block a parameterless exception marks a cache miss, which the catch
                // turns into a fetch; any other exception is a real failure and is passed on.
                try
                {
                    // A stored model whose Error text is non-empty is not usable and is treated as
                    // a miss.
                    var coreData = await LocalStorageService.CoreDataStorage.Get();
                    if (!string.IsNullOrEmpty(coreData.Error))
                    {
                        // A parameterless Exception carries the runtime's default message, which
                        // is the exact text the catch below compares against to recognise a miss.
                        throw new Exception();
                    }

                    // Replaces the fresh model wholesale, so HomeSalon, GiftCards and any other
                    // stored fields come from the cached copy; only Settings is rebuilt from
                    // separately stored data below.
                    coreDataModel = coreData;

                    //Settings
                    var apiSettings = await LocalStorageService.APISettingsData.Get();
                    // The raw API settings are cached apart from the model, and missing or errored
                    // settings also count as a miss, forcing a full fetch.
                    if (!string.IsNullOrEmpty(apiSettings.Error))
                    {
                        throw new Exception();
                    }

                    // Rebuilding Settings through GetAppSettings rather than reusing the cached
                    // Settings also writes currency and brand colours into the application
                    // resources and reapplies the per-account APPSettings overrides, so a cached
                    // load restyles the UI the same way a fetch does.
                    coreDataModel.Settings = GetAppSettings(apiSettings);
                }
                catch (Exception ex)
                {
                    // Matching on the exact default message is what separates the misses thrown
                    // above from failures raised with real messages by the storage calls
                    // themselves.
                    if (ex.Message == "Exception of type 'System.Exception' was thrown.")
                    {
                        // Only the flag changes here; the fetch block below re-tests it, so a miss
                        // falls straight through into a full API load.
                        shouldGetAPIData = true;
                    }
                    else
                    {
                        // Rethrown with the same message so the outer catch records it; since no
                        // fetch was attempted, the flag stays false and the refresh date is not
                        // blanked.
                        throw new Exception(ex.Message);
                    }
                }
            }

            // Steps run in dependency order: settings first because the sundries and gift card
            // gates read coreDataModel.Settings, then the salon list to settle which salon ID is
            // stored, then the team to obtain homeSalon.Salon, whose SalonID the services, courses
            // and sundries requests need.
            if (shouldGetAPIData)
            {
                //Get API core data
                
                //Settings
                var apiSettings = await CoreDataAPIService.API_GetSettings();
                if (!string.IsNullOrEmpty(apiSettings.Error))
                {
                    // The API's own error text becomes the model's Error, and no later step runs.
                    throw new Exception(apiSettings.Error);
                }

                // The raw settings are stored so that a later cached load can run GetAppSettings
                // on them again.
                LocalStorageService.APISettingsData.Save(apiSettings);

                // Besides mapping fields, this call writes the currency and the account's colours
                // into Application.Current.Resources.
                coreDataModel.Settings = GetAppSettings(apiSettings);

                //Team
                HomeSalon homeSalon = new();

                // The lite salon list is used only to count salons and, when there is a single
                // salon, to take its ID.
                var rawSalons = await CoreDataAPIService.API_GetSalonListLite();
                // Same pattern as the settings check: the API text becomes the model's Error and
                // nothing after this point runs.
                if (!string.IsNullOrEmpty(rawSalons.Error))
                {
                    throw new Exception(rawSalons.Error);
                }

                LocalStorageService.APISalonsLiteData.Save(rawSalons);

                // More than one salon marks the account multi-site. An empty list goes to the else
                // branch, where indexing the first salon throws and that exception's message
                // becomes Error.
                if (rawSalons.Salons.Count > 1)
                {
                    // IsMultiSite is decided from this list on each fetch; on the cached path it
                    // comes from the stored HomeSalon instead.
                    homeSalon.IsMultiSite = true;
                    if (!hasStoredSalonID)
                    {
                        // "selectsalon" is a signal string rather than a data error: a multi-site
                        // account needs a stored salon choice before the team can be requested.
                        // Because the flag is true, the catch also blanks the refresh date, so the
                        // next call fetches again once a salon has been chosen.
                        throw new Exception("selectsalon");
                    }
                }
                else
                {
                    homeSalon.IsMultiSite = false;
                    // With a single salon its ID is stored unconditionally, replacing any earlier
                    // choice, and is read back on the next step for the team request.
                    LocalStorageService.SelectedSalonIDStorage.Save(rawSalons.Salons[0].SalonID);
                }

                // For a multi-site account this is the salon previously chosen and stored; for a
                // single site it is the ID stored just above.
                var salon = await CoreDataAPIService.API_GetSalonTeam(await LocalStorageService.SelectedSalonIDStorage.Get());

                // The team call must return exactly one salon; a null list or several salons fail
                // here, with the response's Error text as the message.
                if (!string.IsNullOrEmpty(salon.Error) || salon.Salons == null || salon.Salons.Count > 1)
                {
                    throw new Exception(salon.Error);
                }

                // Team snapshot before sorting, serialised to JSON for the debug log; the matching
                // "TM - AFTER" entry below shows the effect of the ordering.
                Constants.DEBUG.WriteLine(new DebugMessage
                {
                    Type = DebugMessageType.Object,
                    Location = "TM - BEFORE",
                    Message = Newtonsoft.Json.JsonConvert.SerializeObject(salon.Salons[0].Team)
                });

                // For this account the team order comes from fixed first-name matches instead of
                // AppointmentBookOrder.
                if (App.AccountCode == "pch001")
                {
                    foreach(var teamMember in salon.Salons[0].Team)
                    {
                        // The substring tests run in this order and the first match wins, so a
                        // first name containing two of the substrings gets the lower number; the
                        // name is lowercased first, so FirstName must not be null here.
                        if (teamMember.FirstName.ToLower().Contains("alex"))
                        {
                            teamMember.PchOrder = 1;
                        }
                        else if (teamMember.FirstName.ToLower().Contains("sam"))
                        {
                            teamMember.PchOrder = 2;
                        }
                        else if (teamMember.FirstName.ToLower().Contains("jordan"))
                        {
                            teamMember.PchOrder = 3;
                        }
                        else if (teamMember.FirstName.ToLower().Contains("casey"))
                        {
                            teamMember.PchOrder = 4;
                        }
                        else
                        {
                            // Anyone not matched gets 999 and so sorts after every matched member.
                            teamMember.PchOrder = 999;

                        }
                    }
                    // OrderBy is a stable sort, so members with equal PchOrder, including all the
                    // 999s, keep the order the API returned them in.
                    salon.Salons[0].Team = salon.Salons[0].Team.OrderBy(x => x.PchOrder).ToList();
                }
                else
                {
                    // Stable ascending sort on the salon's configured book order; members with
                    // equal values keep API order.
                    salon.Salons[0].Team = salon.Salons[0].Team.OrderBy(x => x.AppointmentBookOrder).ToList();
                }
                Constants.DEBUG.WriteLine(new DebugMessage
                {
                    Type = DebugMessageType.Object,
                    Location = "TM - AFTER",
                    Message = Newtonsoft.Json.JsonConvert.SerializeObject(salon.Salons[0].Team)
                });
                // From here on homeSalon.Salon.SalonID keys every salon-specific request.
                homeSalon.Salon = salon.Salons[0];

                //Services
                var serviceData = await CoreDataAPIService.API_GetServices(homeSalon.Salon.SalonID);
                if (!string.IsNullOrEmpty(serviceData.Error))
                {
                    throw new Exception(serviceData.Error);
                }

                // GetServiceCategories does not throw; it signals failure by returning a single
                // category whose CategoryID is "error" and whose CategoryName holds the message,
                // which is turned back into an exception here. An empty service list ends up on
                // this path too, because the grouping step indexes the first category.
                var services = GetServiceCategories(serviceData.Services);
                if (services[0].CategoryID == "error")
                {
                    throw new Exception(services[0].CategoryName);
                }

                 

                // Normalised so HomeSalon.Questions is not null after a fetch; a null and an empty
                // API list both become an empty list.
                if (serviceData.Questions != null && serviceData.Questions.Count > 0)
                {
                    homeSalon.Questions = serviceData.Questions;
                }
                else
                {
                    homeSalon.Questions = new List<APIQuestion>();
                }

                // The categories are attached only after the error check, so an error sentinel
                // never reaches the model.
                homeSalon.CategorisedServices = services;

                //Courses
                var courseData = await CoreDataAPIService.API_GetCourses(homeSalon.Salon.SalonID);
                if (!string.IsNullOrEmpty(courseData.Error))
                {
                    throw new Exception(courseData.Error);
                }

                // Courses are shown cheapest first; equal DefaultPrice values keep API order.
                courseData.Courses = courseData.Courses.OrderBy(x => x.DefaultPrice).ToList();

                // The whole course response object is kept on homeSalon, not only its list.
                homeSalon.Courses = courseData;
                //Sundries

                if (coreDataModel.Settings.IsSundriesEnabled)
                {
                    // Sundries are requested only when the settings enable them; otherwise
                    // homeSalon.Sundries keeps the value a new HomeSalon has.
                    var getSundries = await CoreDataAPIService.API_GetSundries(homeSalon.Salon.SalonID);
                    if (!string.IsNullOrEmpty(getSundries.Error))
                    {
                        // These three checks throw parameterless exceptions, so the resulting
                        // Error is the runtime's default exception message rather than the API
                        // text.
                        throw new Exception();
                    }

                    var getSundriesCategories = await CoreDataAPIService.API_GetSundriesCategories();
                    // The category list is requested for the account as a whole, without the salon
                    // ID that the sundries request takes.
                    if (!string.IsNullOrEmpty(getSundriesCategories.Error))
                    {
                        throw new Exception();
                    }

                    // GetSundries reports failure through its own Error field instead of throwing.
                    var sundries = GetSundries(getSundries, getSundriesCategories);
                    if (!string.IsNullOrEmpty(sundries.Error))
                    {
                        throw new Exception();
                    }

                    homeSalon.Sundries = sundries;
                }


                //homepage
                coreDataModel.HomeSalon = homeSalon;

                //GiftCards
                if (coreDataModel.Settings.GiftCardType != GiftCardType.DISABLED)
                {
                    // Gift cards are fetched only when GetGiftCardType mapped the API value to
                    // something other than DISABLED.
                    var giftCards = await CoreDataAPIService.API_GetGiftCards();
                    
                    //specific requirement for iwb001
                    if(App.AccountCode == "iwb001")
                    {
                        // This account lists denominations by ActualValue; every other account
                        // uses the API's Sequence. Both sorts are ascending and stable.
                        giftCards.Denomination = giftCards.Denomination.OrderBy(x => x.ActualValue).ToList();
                    }
                    else
                    {
                        giftCards.Denomination = giftCards.Denomination.OrderBy(x => x.Sequence).ToList();
                    }

                    // When gift cards are disabled, GiftCards keeps the value a new CoreDataModel
                    // has.
                    coreDataModel.GiftCards = giftCards;
                }

                // Reached only after every step above succeeded, so a failed fetch never replaces
                // the previously stored model with a partial one.
                LocalStorageService.CoreDataStorage.Save(coreDataModel);

            }

            //Specific requirements

            //For NOC

            if (App.AccountCode == "noc001")
            {

                // Like the social-link, phone, colour and version steps below, this runs on both
                // the cached and the fetched path, after the model is complete.
                if (!string.IsNullOrEmpty(coreDataModel.HomeSalon.Salon.AboutUs))
                {
                    // Split on "\n": the first line becomes NocPointTitle and the remaining lines
                    // are rejoined with "\n" and appended to NocPointMessage. Example:
                    // "Title\nOne\nTwo" gives the title "Title" and appends "One\nTwo".
                    var nocList = coreDataModel.HomeSalon.Salon.AboutUs.Split("\n").ToList();
                    if (nocList != null && nocList.Count > 0)
                    {
                        coreDataModel.Settings.NocPointTitle = nocList[0];
                        // A one-line AboutUs sets only the title and leaves NocPointMessage
                        // untouched.
                        if (nocList.Count > 1)
                        {
                            for (int i = 1; i < nocList.Count; i++)
                            {
                                // The separator is added only before the second and later message
                                // lines (i > 1), so no leading newline appears; the text is
                                // appended to whatever NocPointMessage held on the freshly built
                                // Settings.
                                coreDataModel.Settings.NocPointMessage += (i > 1 ? "\n" : "") + nocList[i];
                            }
                        }
                    }
                }
            }

            //For specific Social Links from BA
            if (!string.IsNullOrEmpty(coreDataModel.HomeSalon.Salon.SocialLinks))
            {
                // Every account except the one tested here starts from empty social links, so only
                // links present in SocialLinks survive; that account keeps its settings links
                // unless an entry below replaces them.
                if (App.AccountCode != "hlg001")
                {
                    coreDataModel.Settings.FacebookLink = "";
                    coreDataModel.Settings.InstagramLink = "";
                    coreDataModel.Settings.TwitterLink = "";
                    coreDataModel.Settings.PinterestLink = "";
                }

                // Each comma-separated entry is classified by a case-insensitive substring test,
                // and a later entry of the same kind overwrites an earlier one. Example: entries
                // "a-facebook-page", "an-insta-page" and "some-site" set FacebookLink,
                // InstagramLink and WebsiteLink respectively.
                var links = coreDataModel.HomeSalon.Salon.SocialLinks.Split(',').ToList();
                if (links != null && links.Count > 0)
                {
                    foreach (var link in links)
                    {
                        if (link.ToLower().Contains("facebook"))
                        {
                            // Each value is stored as the whole entry, untrimmed; surrounding
                            // spaces don't stop the substring tests from matching.
                            coreDataModel.Settings.FacebookLink = link;
                        }
                        else if (link.ToLower().Contains("insta"))
                        {
                            coreDataModel.Settings.InstagramLink = link;
                        }
                        else if (link.ToLower().Contains("twitter"))
                        {
                            coreDataModel.Settings.TwitterLink = link;
                        }
                        else if (link.ToLower().Contains("pinterest"))
                        {
                            coreDataModel.Settings.PinterestLink = link;
                        }
                        else
                        {
                            // An entry matching no social network is taken as the website;
                            // WebsiteMessage is replaced with "Home page" only when that link
                            // differs from the current WebsiteLink, so an unchanged link keeps the
                            // settings share message.
                            if(link != coreDataModel.Settings.WebsiteLink)
                            {
                                coreDataModel.Settings.WebsiteMessage = "Home page";
                                coreDataModel.Settings.WebsiteLink = link;
                            }
                        }
                    }
                }
            }

            //for specific phone numbers
            if (App.AccountCode == "ajh001")
            {
                // Overrides the salon's phone number for this account with a fixed value after
                // loading, so it applies on both paths.
                coreDataModel.HomeSalon.Salon.PhoneNumber = "+441632960000";
            }

            if(App.AccountCode == "beu002")
            {
                // For this account one salon, chosen by a case-insensitive substring of its name,
                // gets four keys recoloured after GetAppSettings has already applied the account's
                // palette, so these values win; the other keys keep that palette.
                if(coreDataModel.HomeSalon != null && coreDataModel.HomeSalon.Salon != null && coreDataModel.HomeSalon.Salon.Name.ToLower().Contains("cholsey"))
                {
                    // These calls replace the keys until the next GetAppSettings or ResetColors
                    // writes them again.
                    SetAppColor("Primary", "#1a3819");
                    SetAppColor("Button", "#1a3819");
                    SetAppColor("Badge", "#1a3819");
                    SetAppColor("Title", "#1a3819");
                }
            }


            //Version check

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Only the major part, the text before the first '.', is compared. Example: a
                // running first part of 3 against a setting whose first part is 4 raises "update";
                // first parts 3 and 3 pass whatever follows the dot. If either part fails to
                // parse, no update is demanded.
                if (int.TryParse(AppInfo.Current.VersionString.Split('.')[0], out int currentVersion) && int.TryParse(coreDataModel.Settings.IosAppVersion.Split('.')[0], out int latestVersion) && latestVersion > currentVersion)
                {
                    // "update" is excluded from the refresh-date blanking in the catch, because at
                    // this point the data itself loaded completely; the returned model then holds
                    // full data plus this Error.
                    throw new Exception("update");
                }
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // Same major-part comparison against the Android setting; other platforms skip the
                // check entirely.
                if (int.TryParse(AppInfo.Current.VersionString.Split('.')[0], out int currentVersion) && int.TryParse(coreDataModel.Settings.AndroidAppVersion.Split('.')[0], out int latestVersion) && latestVersion > currentVersion)
                {
                    throw new Exception("update");
                }
            }
        }
        catch (Exception ex)
        {
            // Only the message is kept, so the signal strings thrown above reach the caller as the
            // Error text.
            coreDataModel.Error = ex.Message;

            // the hub's new data did not all load: the next load fetches it again, not the stored copy
            if (shouldGetAPIData && ex.Message != "update")
                await LocalStorageService.APIRefreshedOnStorage.Save("");
        }

        // Returned on every path, so Error is the only failure signal this method gives.
        return coreDataModel;
    }

    /// <summary>
    /// True when no message is stored yet or the stored one differs from message. It only reads and
    /// compares and never stores message itself; the comparison is exact, so any change in case or
    /// whitespace counts as new.
    /// </summary>
    public static async Task<bool> IsNewBookingMessage(string message)
    {
        var oldMessage = await LocalStorageService.BookingMessage.Get();

        if (string.IsNullOrEmpty(oldMessage))
        {
            return true;
        }

        return oldMessage != message;
    }

    /// <summary>
    /// Puts the two logo keys back to their fixed values and the nine colour keys back to a default
    /// palette through SetAppColor. It doesn't touch PlaceholderColor or Currency, which keep
    /// whatever GetAppSettings last wrote.
    /// </summary>
    public static void ResetColors()
    {
        // The logo keys are set as plain strings, not through SetAppColor; "LOGO" is also the
        // fallback image text GetSundries gives categories without an image.
        Application.Current.Resources["Logo"] = "LOGO";
        Application.Current.Resources["LogoSq"] = "LOGO_SQ";

        SetAppColor("Primary", "#000000");
        SetAppColor("TextOnPrimary", "#ffffff");
        SetAppColor("Background", "#ffffff");
        SetAppColor("TextOnBackground", "#000000");
        SetAppColor("Button", "#0fa249");
        SetAppColor("TextOnButton", "#ffffff");
        SetAppColor("Badge", "#dd1111");
        SetAppColor("TextOnBadge", "#FCB4BF");
        SetAppColor("Title", "#000000");
    }

    //lets us modify the returned colors from the API to stay inline with brand guidelines
    private static APPSettings GetAppSettings(APISettings apiSettings)
    {
        // Writes the API currency into the resources, then applies at most one account's
        // hard-coded palette from the branch chain below, then maps APISettings onto a new
        // APPSettings and applies a few per-account overrides. It runs on both the cached and the
        // fetched path of Get, so branding is reapplied on every load; an account matching no
        // branch changes no colours here.
        Application.Current.Resources["Currency"] = apiSettings.Currency;

        // The IsJALMETRAApp flag is tested before any account code, so it takes precedence even
        // when the account code also has a branch further down.
        if (App.IsJALMETRAApp)
        {
            //hard-code and overwrite these colours
            SetAppColor("Primary", "#535456");
            // This branch, unlike most below, sets no PlaceholderColor, so that resource keeps its
            // previous value.
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#f85c70");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#f85c70");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#535456");
        }
        else if (App.AccountCode == "sak003")
        {
            // colours provided by client
            SetAppColor("Primary", "#FCB4BF");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#505050");
            SetAppColor("Button", "#D1CCBD");
            SetAppColor("TextOnButton", "#473729");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#FCB4BF");
            SetAppColor("Title", "#FCB4BF");
            // This placeholder is built through a Color round trip with ToHex before SetAppColor
            // parses it again; the other branches pass the concatenated "#"-prefixed string
            // directly.
            SetAppColor("PlaceholderColor", Color.FromArgb("#" + APPServices.GetAlphaHex(50) + "505050").ToHex());
        }
        else if (App.AccountCode == "ech002")
        { 
            // Each branch writes the same nine colour keys and, in most, a PlaceholderColor; every
            // value goes through SetAppColor, so a value that fails to parse leaves that key's
            // previous resource in place without an error.
            SetAppColor("Primary", "#35bdb2"); 
            SetAppColor("TextOnPrimary", "#252324");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#252324");
            SetAppColor("Button", "#252324");
            SetAppColor("TextOnButton", "#35bdb2");
            SetAppColor("Badge", "#252324");
            SetAppColor("TextOnBadge", "#35bdb2");
            SetAppColor("Title", "#35bdb2");
            // The placeholder string is "#", then the hex text APPServices.GetAlphaHex returns,
            // then six colour digits; with a two-digit prefix Color.FromArgb reads the eight
            // digits as alpha first, then red, green and blue.
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "252324");
        }
        else if (App.AccountCode == "rhb003")
        {
            SetAppColor("Primary", "#26211d");
            SetAppColor("TextOnPrimary", "#d0d0d0");
            SetAppColor("Background", "#26211d");
            SetAppColor("TextOnBackground", "#d0d0d0");
            SetAppColor("Button", "#272727");
            SetAppColor("TextOnButton", "#d0d0d0");
            SetAppColor("Badge", "#272727");
            SetAppColor("TextOnBadge", "#d0d0d0");
            SetAppColor("Title", "#26211d");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "1D1919");
        }
        else if (App.AccountCode == "olo001")
        {
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#1E1A18");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#1E1A18");
            SetAppColor("Button", "#74a285");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#74a285");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "1E1A18");
        }
        else if (App.AccountCode == "bts002")
        { 
            // This account's SellProductsOnline is forced false after the mapping below, whatever
            // the API says.
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#107c76");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#3c3c3b");
            SetAppColor("Button", "#2e0d36");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#2e0d36");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "3c3c3b");
        }
        else if (App.AccountCode == "lps002")
        { 
            SetAppColor("Primary", "#0e4230");
            SetAppColor("TextOnPrimary", "#f4ebe1");
            SetAppColor("Background", "#f4ebe1");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#0e4230");
            SetAppColor("TextOnButton", "#f4ebe1");
            SetAppColor("Badge", "#f4ebe1");
            SetAppColor("TextOnBadge", "#0e4230");
            SetAppColor("Title", "#0e4230");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "prt001")
        {
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#c757a1");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#808100");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#c757a1");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "oct002")
        {
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#a31c78");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#333333");
            SetAppColor("Button", "#323175");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#323175");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "333333");
        }
        else if (App.AccountCode == "bec002")
        { 
            SetAppColor("Primary", "#333333");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#faba00");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#faba00");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#333333");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "kar003")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#404040");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#404040");
            SetAppColor("Button", "#888888");
            SetAppColor("TextOnButton", "#404040");
            SetAppColor("Badge", "#dbe8ee");
            SetAppColor("TextOnBadge", "#404040");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "404040");
        }
        else if (App.AccountCode == "cho001")
        { 
            // This account's SellProductsOnline is forced true after the mapping below.
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#404040");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#404040");
            SetAppColor("Button", "#dbe8ee");
            SetAppColor("TextOnButton", "#404040");
            SetAppColor("Badge", "#dbe8ee");
            SetAppColor("TextOnBadge", "#404040");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "404040");
        }
        else if (App.AccountCode == "cam002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#707070");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#707070");
            SetAppColor("Button", "#5196AD");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#5196AD");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "707070");
        }
        else if (App.AccountCode == "fox002")
        { 
            SetAppColor("Primary", "#596781");
            SetAppColor("TextOnPrimary", "#d6be74");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#d6be74");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#d6be74");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#596781");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "707070");
        }
        else if (App.AccountCode == "shb001")
        { 
            SetAppColor("Primary", "#8d907c");
            SetAppColor("TextOnPrimary", "#dbdad8");
            SetAppColor("Background", "#dbdad8");
            SetAppColor("TextOnBackground", "#4c4c4b");
            SetAppColor("Button", "#8d907c");
            SetAppColor("TextOnButton", "#dbdad8");
            SetAppColor("Badge", "#dbdad8");
            SetAppColor("TextOnBadge", "#8d907c");
            SetAppColor("Title", "#8d907c");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "4c4c4b");
        }
        else if (App.AccountCode == "phb002")
        {
            //special permission has been granted for this client to be more flexible in how they use the primary/textonprimary colours.
            SetAppColor("Primary", "#dac2b6");
            SetAppColor("TextOnPrimary", "#2c2925");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#212529");
            SetAppColor("Button", "#f79c54");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#f79c54");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#dac2b6");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "212529");
        }
        else if (App.AccountCode == "tmb001")
        { 
            SetAppColor("Primary", "#000615");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#d4a982");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#d4a982");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000615");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "wsp001")
        { 
            SetAppColor("Primary", "#58585a");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#000000");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#58585a");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "mad003")
        { 
            SetAppColor("Primary", "#308297");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#103e4b");
            SetAppColor("Button", "#eec200");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#eec200");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#308297");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "103e4b");
        }
        else if (App.AccountCode == "beu002")
        { 
            // Get later recolours four of these keys for this account when the salon name matches
            // a fixed substring.
            SetAppColor("Primary", "#372329");
            SetAppColor("TextOnPrimary", "#f5f5f5");
            SetAppColor("Background", "#f5f5f5");
            SetAppColor("TextOnBackground", "#010d0b");
            SetAppColor("Button", "#372329");
            SetAppColor("TextOnButton", "#f5f5f5");
            SetAppColor("Badge", "#372329");
            SetAppColor("TextOnBadge", "#f5f5f5");
            SetAppColor("Title", "#372329");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "010d0b");
        }
        else if (App.AccountCode == "iwb001")
        { 
            // Get also sorts this account's gift-card denominations by ActualValue instead of
            // Sequence.
            SetAppColor("Primary", "#cfada1");
            SetAppColor("TextOnPrimary", "#ebdaa2");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#1b1b1b");
            SetAppColor("Button", "#cfada1");
            SetAppColor("TextOnButton", "#ebdaa2");
            SetAppColor("Badge", "#ebdaa2");
            SetAppColor("TextOnBadge", "#cfada1");
            SetAppColor("Title", "#cfada1");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "1b1b1b");
        }
        else if (App.AccountCode == "grm001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#212121");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "arq001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#102430");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#102430");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "dav002")
        { 
            SetAppColor("Primary", "#618ba0");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#618ba0");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#618ba0");
            SetAppColor("Title", "#618ba0");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "blc001")
        {
            SetAppColor("Primary", "#c37387");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#c37387");
            SetAppColor("Title", "#c37387");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "gtb002")
        {
            SetAppColor("Primary", "#ef7f8a");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#535252");
            SetAppColor("Button", "#535252");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#535252");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ef7f8a");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "535252");
        }
        else if (App.AccountCode == "luk002")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "fdh001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#F31D90");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#F31D90");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "tri003")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#C5B358");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#C5B358");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "jac002")
        { 
            SetAppColor("Primary", "#FAC803");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#FAC803");
            SetAppColor("Button", "#FAC803");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#000000");
            SetAppColor("TextOnBadge", "#FAC803");
            SetAppColor("Title", "#FAC803");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "FAC803");
        }
        else if (App.AccountCode == "udh001")
        { 
            SetAppColor("Primary", "#f4f4f4");
            SetAppColor("TextOnPrimary", "#967e71");
            SetAppColor("Background", "#f4f4f4");
            SetAppColor("TextOnBackground", "#282626");
            SetAppColor("Button", "#282626");
            SetAppColor("TextOnButton", "#f4f4f4");
            SetAppColor("Badge", "#967e71");
            SetAppColor("TextOnBadge", "#f4f4f4");
            SetAppColor("Title", "#f4f4f4");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "282626");
        }
        else if (App.AccountCode == "mlh002")
        { 
            SetAppColor("Primary", "#14201e");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#14201e");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#A4B6B4");
            SetAppColor("TextOnButton", "#1B222F");
            SetAppColor("Badge", "#A4B6B4");
            SetAppColor("TextOnBadge", "#14201e");
            SetAppColor("Title", "#14201e");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "fow001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#272626");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#272626");
            SetAppColor("Button", "#004225");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#004225");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "272626");
        }
        else if (App.AccountCode == "kao001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#0a0a0a");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#0a0a0a");
            SetAppColor("Button", "#4F4F4F");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#4F4F4F");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "0a0a0a");
        }
        else if (App.AccountCode == "dgh002")
        {
            SetAppColor("Primary", "#EDEDED");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#B59668");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#B59668");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#EDEDED");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "noc001")
        { 
            // Get additionally splits this account's AboutUs text into NocPointTitle and
            // NocPointMessage.
            SetAppColor("Primary", "#e6d8cd");
            SetAppColor("TextOnPrimary", "#393939");
            SetAppColor("Background", "#e6d8cd");
            SetAppColor("TextOnBackground", "#393939");
            SetAppColor("Button", "#024249");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#024249");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#e6d8cd");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "393939");
        }
        else if (App.AccountCode == "sal008")
        { 
            SetAppColor("Primary", "#404a53");
            SetAppColor("TextOnPrimary", "#fefefe");
            SetAppColor("Background", "#fefefe");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#717372");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#fefefe");
            SetAppColor("TextOnBadge", "#404a53");
            SetAppColor("Title", "#404a53");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "hlg001")
        { 
            // Get keeps this account's settings social links instead of clearing them before
            // parsing SocialLinks.
            SetAppColor("Primary", "#484840");
            SetAppColor("TextOnPrimary", "#FFFFFF");
            SetAppColor("Background", "#FFFFFF");
            SetAppColor("TextOnBackground", "#282820");
            SetAppColor("Button", "#D90005");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#FFFFFF");
            SetAppColor("TextOnBadge", "#282820");
            SetAppColor("Title", "#484840");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "282820");
        }
        else if (App.AccountCode == "thh001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#977C4F");
            SetAppColor("Background", "#E1E1E1");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#977C4F");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#977C4F");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "hus002")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#977C4F");
            SetAppColor("Background", "#977C4F");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "psw001")
        { 
            SetAppColor("Primary", "#151413");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#151413");
            SetAppColor("Button", "#457333");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#457333");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#151413");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "151413");
        }
        else if (App.AccountCode == "mci001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#7A9C58");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#7A9C58");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "ygh001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#a58944");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#a58944");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#a58944");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "tbe002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#893ecf");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#111111");
            SetAppColor("Button", "#893ecf");
            SetAppColor("TextOnButton", "#f2c200");
            SetAppColor("Badge", "#f2c200");
            SetAppColor("TextOnBadge", "#893ecf");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "111111");
        }
        else if (App.AccountCode == "ski003")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#231f20");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#231f20");
            SetAppColor("Button", "#0060af");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#0060af");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "231f20");
        }
        else if (App.AccountCode == "spi005")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#050518");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#050518");
            SetAppColor("Button", "#20917f");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#20917f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "050518");
        }
        else if (App.AccountCode == "san003")
        { 
            SetAppColor("Primary", "#e8d0c4");
            SetAppColor("TextOnPrimary", "#a98048");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#a98048");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#a98048");
            SetAppColor("Title", "#e8d0c4");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "ftf001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#8B0000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#8B0000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#8B0000");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "yot001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#211f20");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#211f20");
            SetAppColor("Button", "#211f20");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#211f20");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "211f20");
        }
        else if (App.AccountCode == "tsy001")
        { 
            SetAppColor("Primary", "#4D4D4D");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#8E8E8E");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#DCB95B");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#DCB95B");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#4D4D4D");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "gie001")
        { 
            // This account always loads from the API in Get, so this palette is applied on every
            // call after a fresh settings fetch.
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#C1A459");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#2A2A2A");
            SetAppColor("Button", "#C1A459");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#C1A459");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "2a2a2a");
        }
        else if (App.AccountCode == "gry001")
        { 
            SetAppColor("Primary", "#7B7B7B");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#222222");
            SetAppColor("Button", "#7B7B7B");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#7B7B7B");
            SetAppColor("Title", "#7B7B7B");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "222222");
        }
        else if (App.AccountCode == "mod003")
        { 
            SetAppColor("Primary", "#3A4B57");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#3A4B57");
            SetAppColor("Button", "#DCAA50");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#DCAA50");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#3A4B57");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "3a4b57");
        }
        else if (App.AccountCode == "zen004")
        { 
            SetAppColor("Primary", "#392D77");
            SetAppColor("TextOnPrimary", "#F9F9F9");
            SetAppColor("Background", "#F9F9F9");
            SetAppColor("TextOnBackground", "#373635");
            SetAppColor("Button", "#392D77");
            SetAppColor("TextOnButton", "#F9F9F9");
            SetAppColor("Badge", "#F9F9F9");
            SetAppColor("TextOnBadge", "#392D77");
            SetAppColor("Title", "#392D77");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "373635");
        }
        else if (App.AccountCode == "leo001")
        { 
            SetAppColor("Primary", "#52586e");
            SetAppColor("TextOnPrimary", "#b2a88e");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#52586e");
            SetAppColor("Button", "#52586e");
            SetAppColor("TextOnButton", "#b2a88e");
            SetAppColor("Badge", "#b2a88e");
            SetAppColor("TextOnBadge", "#52586e");
            SetAppColor("Title", "#52586e");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "52586e");
        }
        else if (App.AccountCode == "his001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#bd862d");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#bd862d");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "chd003")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#000000");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "hgl002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#492f56");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#666666");
            SetAppColor("Button", "#492f56");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#492f56");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "666666");
        }
        else if (App.AccountCode == "hob003")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#69221c");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "khh001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#69221c");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "woo001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#4BDAB0");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#4BDAB0");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "hmb001")
        { 
            SetAppColor("Primary", "#d1b889");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#d1b889");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#d1b889");
            SetAppColor("Title", "#d1b889");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "slp001")
        {
            SetAppColor("Primary", "#3E3C3B");
            SetAppColor("TextOnPrimary", "#FDFBFC");
            SetAppColor("Background", "#606060");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#3E3C3B");
            SetAppColor("TextOnButton", "#FDFBFC");
            SetAppColor("Badge", "#b2a88e");
            SetAppColor("TextOnBadge", "#52586e");
            SetAppColor("Title", "#3E3C3B");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "3e3c3b");
        }
        else if (App.AccountCode == "sbr002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#646466");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#646466");
            SetAppColor("Button", "#dac09a");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#dac09a");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "646466");
        }
        else if (App.AccountCode == "paz001")
        { 
            SetAppColor("Primary", "#fefefe");
            SetAppColor("TextOnPrimary", "#404040");
            SetAppColor("Background", "#fefefe");
            SetAppColor("TextOnBackground", "#404040");
            SetAppColor("Button", "#5C115D");
            SetAppColor("TextOnButton", "#fefefe");
            SetAppColor("Badge", "#5C115D");
            SetAppColor("TextOnBadge", "#fefefe");
            SetAppColor("Title", "#fefefe");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "404040");
        }
        else if (App.AccountCode == "ots002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#c4b965");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c4b965");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "bes001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#DC145F");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#DC145F");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "ggh001")
        { 
            SetAppColor("Primary", "#444444");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#303030");
            SetAppColor("Button", "#1B1B1B");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#1B1B1B");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#444444");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "303030");
        }
        else if (App.AccountCode == "coc001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#231f20");
            SetAppColor("Button", "#71593A");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#71593A");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "231f20");
        }
        else if (App.AccountCode == "bru001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#57B7AF");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#57B7AF");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "ajh001")
        { 
            // Get replaces this account's salon phone number after loading.
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#3D0F49");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#3D0F49");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "hab002")
        { 
            // GetServiceCategories sorts this account's categories, and the services within each,
            // alphabetically.
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#5D7380");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#5D7380");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "bro001")
        { 
            SetAppColor("Primary", "#E4E4E4");
            SetAppColor("TextOnPrimary", "#999795");
            SetAppColor("Background", "#E4E4E4");
            SetAppColor("TextOnBackground", "#999795");
            SetAppColor("Button", "#EFB373");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#999795");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#E4E4E4");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "999795");
        }
        else if (App.AccountCode == "esx001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#116bb2");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#116bb2");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#116bb2");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "kli001")
        { 
            SetAppColor("Primary", "#34132a");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#242323");
            SetAppColor("Button", "#34132a");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#242323");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#34132a");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "242323");
        }
        else if (App.AccountCode == "ihb001")
        { 
            SetAppColor("Primary", "#a0817e");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#BBA19D");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#a0817e");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#a0817e");
            SetAppColor("Title", "#a0817e");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "agh001")
        { 
            SetAppColor("Primary", "#c4b8a7");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#c4b8a7");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#c4b8a7");
            SetAppColor("Title", "#c4b8a7");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "pps001")
        { 
            SetAppColor("Primary", "#D8D8D8");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#b1953a");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#d8d8d8");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "vgl001")
        { 
            SetAppColor("Primary", "#D8D8D8");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#b1953a");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#d8d8d8");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "dhs002")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#2C2C2C");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "tva001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#CEAD01");
            SetAppColor("Button", "#CEAD01");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#CEAD01");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "rdz001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#B5B5B5");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#B5B5B5");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "nva001")
        { 
            SetAppColor("Primary", "#3f3f42");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#3f3f42");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#3f3f42");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#3f3f42");
            SetAppColor("Title", "#3f3f42");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "leh001")
        { 
            SetAppColor("Primary", "#181617");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#C58F31");
            SetAppColor("TextOnBackground", "#181617");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#181617");
            SetAppColor("Badge", "#C58F31");
            SetAppColor("TextOnBadge", "#181617");
            SetAppColor("Title", "#181617");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "181617");
        }
        else if (App.AccountCode == "hrt001")
        { 
            // This account is also one of the two whose skin-test setting is overridden below.
            SetAppColor("Primary", "#2a3853");
            SetAppColor("TextOnPrimary", "#f5ede5");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#2a3853");
            SetAppColor("Button", "#2a3853");
            SetAppColor("TextOnButton", "#f5ede5");
            SetAppColor("Badge", "#f5ede5");
            SetAppColor("TextOnBadge", "#2a3853");
            SetAppColor("Title", "#2a3853");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "2a3853");
        }
        else if (App.AccountCode == "sjo001")
        { 
            SetAppColor("Primary", "#5a5552");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#5a5552");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#dd1111");
            SetAppColor("TextOnBadge", "#FFFFFF");
            SetAppColor("Title", "#5a5552");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "bce001")
        {
            SetAppColor("Primary", "#9e9e9e");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#D6D6D6");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#dd1111");
            SetAppColor("TextOnBadge", "#FCB4BF");
            SetAppColor("Title", "#9e9e9e");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "dhs001")
        { 
            SetAppColor("Primary", "#222222");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#222222");
            SetAppColor("Button", "#F05F7B");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#dd1111");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#222222");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "222222");
        }
        else if (App.AccountCode == "tay002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#0D0D0D");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#0D0D0D");
            SetAppColor("Button", "#A27E40");
            SetAppColor("TextOnButton", "#0D0D0D");
            SetAppColor("Badge", "#A27E40");
            SetAppColor("TextOnBadge", "#0D0D0D");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "0d0d0d");
        }
        else if (App.AccountCode == "cre001")
        { 
            SetAppColor("Primary", "#AB004F");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#222222");
            SetAppColor("Button", "#AB004F");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#AB004F");
            SetAppColor("Title", "#AB004F");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "222222");
        }
        else if (App.AccountCode == "nex001")
        { 
            SetAppColor("Primary", "#7189a1");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#7189a1");
            SetAppColor("Button", "#7189a1");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#7189a1");
            SetAppColor("Title", "#7189a1");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "7189a1");
        }
        else if (App.AccountCode == "arc002")
        { 
            SetAppColor("Primary", "#2F2E2E");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#2F2E2E");
            SetAppColor("Button", "#F7BD75");
            SetAppColor("TextOnButton", "#2F2E2E");
            SetAppColor("Badge", "#F7BD75");
            SetAppColor("TextOnBadge", "#2F2E2E");
            SetAppColor("Title", "#2F2E2E");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "2f2e2e");
        }
        else if (App.AccountCode == "bla003")
        { 
            SetAppColor("Primary", "#d3dbff");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#030303");
            SetAppColor("Button", "#8a84d1");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#8a84d1");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#d3dbff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "242929");
        }
        else if (App.AccountCode == "ble001")
        { 
            SetAppColor("Primary", "#B6AB9C");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#030303");
            SetAppColor("Button", "#B6AB9C");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#B6AB9C");
            SetAppColor("Title", "#B6AB9C");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "242929");
        }
        else if (App.AccountCode == "fam001")
        { 
            SetAppColor("Primary", "#6d6e73");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#242527");
            SetAppColor("Button", "#6d6e73");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#6d6e73");
            SetAppColor("Title", "#6d6e73");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "242527");
        }
        else if (App.AccountCode == "gol001")
        { 
            SetAppColor("Primary", "#8A6668");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#b69a99");
            SetAppColor("TextOnBackground", "#4C4D4F");
            SetAppColor("Button", "#4C4D4F");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#4C4D4F");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#8A6668");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "4c4d4f");
        }
        else if (App.AccountCode == "bdb001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "buz001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#000000");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "dku001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#333333");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#333333");
            SetAppColor("Button", "#5bff00");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#5bff00");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "333333");
        }
        else if (App.AccountCode == "tom002")
        { 
            SetAppColor("Primary", "#232939");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#384055");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#b60000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#b60000");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#232939");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "rua001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#313131");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#313131");
            SetAppColor("Button", "#707F6C");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#313131");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "313131");
        }
        else if (App.AccountCode == "mbb001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#f0027e");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#f0027e");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "bnd001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#0d0d0d");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#000000");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "gol003")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#5E5E5E");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#5E5E5E");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#5E5E5E");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "5e5e5e");
        }
        else if (App.AccountCode == "spa001")
        { 
            SetAppColor("Primary", "#C18AAA");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#F7EDF3");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#F2DFE9");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#C18AAA");
            SetAppColor("Title", "#C18AAA");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "bec001")
        { 
            SetAppColor("Primary", "#181816");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#BE9359");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#BE9359");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#181816");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "smh003")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#474747");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "ani001")
        { 
            SetAppColor("Primary", "#0d0d0b");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#0d0d0b");
            SetAppColor("Button", "#C1268C");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#C1268C");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#0d0d0b");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "0d0d0b");
        }
        else if (App.AccountCode == "dud001")
        { 
            SetAppColor("Primary", "#1F2441");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#1F2441");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#1F2441");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "1f2441");
        }
        else if (App.AccountCode == "ths003")
        { 
            SetAppColor("Primary", "#6f6f71");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#6f6f71");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#6f6f71");
            SetAppColor("Title", "#6f6f71");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "lim001")
        { 
            SetAppColor("Primary", "#b76e00");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#94CB4D");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#b76e00");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "dic001")
        { 
            SetAppColor("Primary", "#36657f");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#36657f");
            SetAppColor("Button", "#36657f");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#36657f");
            SetAppColor("Title", "#36657f");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "36657f");
        }
        else if (App.AccountCode == "elb001")
        { 
            SetAppColor("Primary", "#ce1719");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#212529");
            SetAppColor("Button", "#ce1719");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#ce1719");
            SetAppColor("Title", "#ce1719");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "212559");
        }
        else if (App.AccountCode == "uqe001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#6a513f");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#212529");
            SetAppColor("Button", "#6a513f");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#6a513f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "212529");
        }
        else if (App.AccountCode == "fun001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#4f4f52");
            SetAppColor("Button", "#474747");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "4f4f52");
        }
        else if (App.AccountCode == "asa001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#db002a");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#db002a");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "geo001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#343434");
            SetAppColor("Background", "#E6E6E6");
            SetAppColor("TextOnBackground", "#343434");
            SetAppColor("Button", "#40264E");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#40264E");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "343434");
        }
        else if (App.AccountCode == "hai003")
        { 
            SetAppColor("Primary", "#58585A");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#58585A");
            SetAppColor("Button", "#E7CE6A");
            SetAppColor("TextOnButton", "#58585A");
            SetAppColor("Badge", "#E7CE6A");
            SetAppColor("TextOnBadge", "#58585A");
            SetAppColor("Title", "#58585A");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "58585a");
        }
        else if (App.AccountCode == "bar001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#aaaaaa");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "con001")
        { 
            SetAppColor("Primary", "#B7B7B7");
            SetAppColor("TextOnPrimary", "#0d0d0d");
            SetAppColor("Background", "#B7B7B7");
            SetAppColor("TextOnBackground", "#0d0d0d");
            SetAppColor("Button", "#0d0d0d");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#B7B7B7");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "0d0d0d");
        }
        else if (App.AccountCode == "pch001")
        {
            // Get orders this account's team by first-name matches instead of
            // AppointmentBookOrder.
            SetAppColor("Primary", "#0F1E2B");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#0F1E2B");
            SetAppColor("Button", "#213950");
            SetAppColor("TextOnButton", "#F3F2EE");
            SetAppColor("Badge", "#F3F2EE");
            SetAppColor("TextOnBadge", "#0f1e2b");
            SetAppColor("Title", "#0F1E2B");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "0f1e2b");
        }
        else if (App.AccountCode == "sar001")
        { 
            SetAppColor("Primary", "#666666");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#666666");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "dem001")
        {
            // Within this account the IsPromoApp flag chooses between two whole palettes; the
            // account is also one of the two with the skin-test override below.
            if (App.IsPromoApp)
            {
                SetAppColor("Primary", "#212529");
                SetAppColor("TextOnPrimary", "#ffffff");
                SetAppColor("Background", "#ffffff");
                SetAppColor("TextOnBackground", "#212529");
                SetAppColor("Button", "#212529");
                SetAppColor("TextOnButton", "#ffffff");
                SetAppColor("Badge", "#c60f0f");
                SetAppColor("TextOnBadge", "#ffffff");
                SetAppColor("Title", "#212529");
                SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
            }
            else
            {
                SetAppColor("Primary", "#000000");
                SetAppColor("TextOnPrimary", "#d9b155");
                SetAppColor("Background", "#000000");
                SetAppColor("TextOnBackground", "#ffffff");
                SetAppColor("Button", "#d9b155");
                SetAppColor("TextOnButton", "#000000");
                SetAppColor("Badge", "#d9b155");
                SetAppColor("TextOnBadge", "#000000");
                SetAppColor("Title", "#000000");
                SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
            }
        }
        else if (App.AccountCode == "gmb001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#575655");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#575655");
            SetAppColor("Button", "#847258");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "kkh001")
        { 
            SetAppColor("Primary", "#363D3D");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#363D3D");
            SetAppColor("Button", "#FDCE02");
            SetAppColor("TextOnButton", "#363D3D");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#363D3D");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "zap001")
        { 
            SetAppColor("Primary", "#8c55a6");
            SetAppColor("TextOnPrimary", "#d0c3e0");
            SetAppColor("Background", "#d0c3e0");
            SetAppColor("TextOnBackground", "#8801C7");
            SetAppColor("Button", "#8c55a6");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#8c55a6");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "8801c7");
        }
        else if (App.AccountCode == "mdh002")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#373740");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "ico001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "alc002")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#000000");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "fgs002")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#494949");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#494949");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "fgs001")
        { 
            SetAppColor("Primary", "#565831");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#565831");
            SetAppColor("Button", "#E35811");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#E35811");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#565831");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "565831");
        }
        else if (App.AccountCode == "clo001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "111111");
        }
        else if (App.AccountCode == "thg001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#a4a4a4");
            SetAppColor("TextOnButton", "#000000");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "zig001")
        { 
            // GetServiceCategories reorders this account's categories by CategoryOrder.
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#222222");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#222222");
            SetAppColor("Button", "#E6A91B");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "222222");
        }
        else if (App.AccountCode == "phs002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#898E84");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#111111");
            SetAppColor("Button", "#898E84");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "111111");
        }
        else if (App.AccountCode == "spr002")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#8d634d");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#888888");
            SetAppColor("Button", "#8d634d");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#8d634d");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "111111");
        }
        else if (App.AccountCode == "hcb001")
        { 
            SetAppColor("Primary", "#27262b");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#27262b");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#8b0000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#8b0000");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#27262b");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }
        else if (App.AccountCode == "hvb001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#363636");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#363636");
            SetAppColor("Button", "#363636");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "363636");
        }
        else if (App.AccountCode == "spo002")
        { 
            SetAppColor("Primary", "#393E3C");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#333333");
            SetAppColor("Button", "#393E3C");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#393E3C");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "111111");
        }
        else if (App.AccountCode == "dac001")
        { 
            SetAppColor("Primary", "#1A1A1A");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#998679");
            SetAppColor("TextOnBackground", "#1A1A1A");
            SetAppColor("Button", "#000000");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#1A1A1A");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "1a1a1a");
        }
        else if (App.AccountCode == "sbk001")
        { 
            SetAppColor("Primary", "#f1f1f1");
            SetAppColor("TextOnPrimary", "#3b5d45");
            SetAppColor("Background", "#f1f1f1");
            SetAppColor("TextOnBackground", "#111111");
            SetAppColor("Button", "#CFAE02");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#f1f1f1");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "111111");
        }
        else if (App.AccountCode == "jbr002")
        { 
            SetAppColor("Primary", "#57705A");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#221E1F");
            SetAppColor("Button", "#57705A");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#57705A");
            SetAppColor("Title", "#57705A");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "221e1f");
        }
        else if (App.AccountCode == "bam001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#444444");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#B7564C");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#B7564C");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "111111");
        }
        else if (App.AccountCode == "gri001")
        { 
            SetAppColor("Primary", "#111111");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#111111");
            SetAppColor("Button", "#D39C6E");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "tbr001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#000000");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#B86E77");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "thb002")
        { 
            SetAppColor("Primary", "#19284f");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#19284f");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#19284f");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "eob001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#339B95");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#339B95");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#339B95");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "hgl001")
        { 
            SetAppColor("Primary", "#ffffff");
            SetAppColor("TextOnPrimary", "#7f807f");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#7f807f");
            SetAppColor("Button", "#4f5050");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#ffffff");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "dol001")
        { 
            SetAppColor("Primary", "#D5331E");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#D5331E");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "cbr002")
        { 
            SetAppColor("Primary", "#12606A");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#12606A");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#12606A");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "jbh001")
        { 
            SetAppColor("Primary", "#c5c494");
            SetAppColor("TextOnPrimary", "#47484a");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#47484a");
            SetAppColor("Button", "#686854");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#686454");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#c5c494");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "47484a");
        }
        else if (App.AccountCode == "koo001")
        { 
            SetAppColor("Primary", "#fbe6bb");
            SetAppColor("TextOnPrimary", "#646464");
            SetAppColor("Background", "#fbe6bb");
            SetAppColor("TextOnBackground", "#464646");
            SetAppColor("Button", "#f47f54");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#fbe6bb");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "646464");
        }
        else if (App.AccountCode == "jus001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#808080");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#808080");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "wkb001")
        { 
            // Like gie001, this account always loads from the API in Get.
            SetAppColor("Primary", "#5A6770");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#333333");
            SetAppColor("Button", "#E6B8B6");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#E6B8B6");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#5A6770");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "333333");
        }
        else if (App.AccountCode == "bhh001")
        { 
            SetAppColor("Primary", "#313639");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#313639");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#ffffff");
            SetAppColor("TextOnBadge", "#313639");
            SetAppColor("Title", "#313639");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "msa001")
        { 
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#000000");
            SetAppColor("Button", "#FF85D8");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "uff001")
        { 
            SetAppColor("Primary", "#574A15");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#ffffff");
            SetAppColor("TextOnBackground", "#242424");
            SetAppColor("Button", "#574A15");
            SetAppColor("TextOnButton", "#ffffff");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#574A15");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "000000");
        }
        else if (App.AccountCode == "jah001")
        { 
            // Last branch of the chain; an account code matching none of the branches leaves every
            // colour resource as it was before this call.
            SetAppColor("Primary", "#000000");
            SetAppColor("TextOnPrimary", "#ffffff");
            SetAppColor("Background", "#000000");
            SetAppColor("TextOnBackground", "#ffffff");
            SetAppColor("Button", "#ffffff");
            SetAppColor("TextOnButton", "#4c6021");
            SetAppColor("Badge", "#c60f0f");
            SetAppColor("TextOnBadge", "#ffffff");
            SetAppColor("Title", "#000000");
            SetAppColor("PlaceholderColor", "#" + APPServices.GetAlphaHex(50) + "ffffff");
        }

        // Most fields copy straight across; GiftCardType is mapped from the API integer,
        // IsAppUptoDate is set true here while Get's version check signals through "update"
        // instead, and the privacy and terms links fall back to fixed default pages when the API
        // value is empty or starts with "Link". Example: a PrivacyLink of "Link here" yields the
        // default privacy page.
        APPSettings appSettings = new()
        {
            BackgroundImageLink = apiSettings.BackgroundImage,
            FacebookLink = apiSettings.FacebookLink,
            GiftCardType = GetGiftCardType(apiSettings.OnlineGCSaleType),
            GiftCardSalonID = apiSettings.GCSalonID,
            GiftCardImageLink = apiSettings.GiftcardImage,
            InstagramLink = apiSettings.InstaLink,
            IsAppUptoDate = true,
            PlayStoreAPPLink = apiSettings.BA_AndroidAPPLink,
            AppStoreAPPLink = apiSettings.BA_IOSAPPLink,
            IsPointsEnabled = apiSettings.IsPointsEnabled,
            IsPostcodeLookupEnabled = apiSettings.EnablePostcodeLookup,
            IsSundriesEnabled = apiSettings.EnableSundries,
            LogoImageLink = apiSettings.LogoImage,
            PinterestLink = apiSettings.PinterestLink,
            PrivacyPolicyLink = string.IsNullOrEmpty(apiSettings.PrivacyLink) || apiSettings.PrivacyLink.StartsWith("Link") ? "https://booking-portal.example/privacy-policy/" : apiSettings.PrivacyLink,
            SellProductsOnline = apiSettings.SellProductsOnLine,
            ShopLink = apiSettings.ShopLink,
            StripePublishableKey = apiSettings.StripePublishableKey,
            TermsAndConditionsLink = string.IsNullOrEmpty(apiSettings.TermsLink) || apiSettings.TermsLink.StartsWith("Link") ? "https://booking-portal.example/terms-conditions" : apiSettings.TermsLink,
            TwitterLink = apiSettings.TwitterLink,
            WebsiteLink = apiSettings.WebsiteLink,
            WebsiteMessage = apiSettings.BA_ShareMessage,
            FromPriceEnabledOnline = apiSettings.FromPriceEnabledOnline,
            AndroidAppVersion = apiSettings.AndroidAppversion,
            IosAppVersion = apiSettings.IOSAppversion,
            DisableOnlineBookingIfNoValidSkinTest = apiSettings.DisableOnlineBookingIfNoValidSkinTest,
        };

        // These overrides run after the mapping, so for the two accounts they take precedence over
        // the API's SellProductsOnline.
        if (App.AccountCode == "bts002")
        {
            appSettings.SellProductsOnline = false;
        }

        if (App.AccountCode == "cho001")
        {
            appSettings.SellProductsOnline = true;
        }

        // Forces the skin-test restriction on for these two accounts while the date is before a
        // fixed cutoff; from the cutoff day on, the API value mapped above stays.
        if(App.AccountCode == "hrt001" || App.AccountCode == "dem001") 
        {
            DateTime lockDownDate = new DateTime(2025, 11, 9);
            // DateTime.Today is the device's local date with no time part, so the switch happens
            // at local midnight on the cutoff day.
            if(DateTime.Today < lockDownDate)
            {
                appSettings.DisableOnlineBookingIfNoValidSkinTest = true;
            }
        }

        // Get stores this on CoreDataModel.Settings, where its post-processing can still change
        // the link and NOC fields.
        return appSettings;
    }

    /// <summary>
    /// Maps the API's sale type: 1 gives eGiftCard, 2 gives Postal, and every other value (0,
    /// negatives, anything above 2) gives DISABLED through the catch. Example: 3 fails the range
    /// test, throws, and returns DISABLED.
    /// </summary>
    private static GiftCardType GetGiftCardType(int value)
    {
        try
        {
            if (value < 0 || value > 2)
            {
                throw new Exception();
            }

            // Only 1 and 2 return directly; 0 and the default case throw so they share the
            // DISABLED path with out-of-range values.
            switch (value)
            {
                case 0:
                    throw new Exception();
                case 1:
                    return GiftCardType.eGiftCard;
                case 2:
                    return GiftCardType.Postal;
                default:
                    throw new Exception();
            }
        }
        catch
        {
            return GiftCardType.DISABLED;
        }
    }

    /// <summary>
    /// Writes one colour into Application.Current.Resources under resource. Two input forms are
    /// accepted: a "#" hex string parsed by Color.FromArgb, or a functional form whose first five
    /// characters are skipped and which must yield exactly four numbers. Null or empty input, any
    /// exception and any other number count leave the existing resource unchanged, because every
    /// failure is swallowed.
    /// </summary>
    public static void SetAppColor(string resource, string apicolor)
    {
        // Null or empty input returns without touching the resource.
        if (!string.IsNullOrEmpty(apicolor))
        {
            //is already a hex string
            if (apicolor.StartsWith('#'))
            {
                try
                {
                    // Color.FromArgb reads six digits as RGB and eight as alpha then RGB; any
                    // exception here is swallowed and the resource keeps its previous value.
                    Application.Current.Resources[resource] = Color.FromArgb(apicolor);
                }
                catch
                {
                }
            }
            else //is a legacy string that needs to be converted to hex
            {
                try
                {
                    // Parsed numbers are collected in input order: red, green, blue, then opacity.
                    List<double> values = new List<double>();
                    // Substring(5) drops the first five characters, then the closing parenthesis
                    // is removed and the rest split on commas. Example: "rgba(12, 34, 56, 0.5)"
                    // becomes "12, 34, 56, 0.5" and splits into four parts. Input shorter than
                    // five characters makes Substring throw, which the catch swallows.
                    string[] array = apicolor.Substring(5).Replace(")", string.Empty).Split(',');

                    foreach (var item in array)
                    {
                        // Invariant culture keeps '.' as the decimal point whatever the device
                        // locale, and NumberStyles.Float allows the spaces left by the comma
                        // split. Parts that don't parse are dropped rather than failing, which
                        // changes the count checked next.
                        if (double.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
                        {
                            values.Add(result);
                        }
                    }

                    // Exactly three channels plus an opacity are required; any other count writes
                    // nothing.
                    if (values.Count == 4)
                    {
                        List<string> tempList = new List<string>();

                        // Each channel is truncated to int and written as two uppercase hex
                        // digits: 12, 34 and 56 become "0C", "22" and "38", giving "#0C2238".
                        int intValue = (int)values[0];
                        tempList.Add(intValue.ToString("X2"));

                        intValue = (int)values[1];
                        tempList.Add(intValue.ToString("X2"));

                        intValue = (int)values[2];
                        tempList.Add(intValue.ToString("X2"));


                        // The fourth number is used as an alpha multiplier; with 0.5 the stored
                        // colour has half the alpha of the opaque "#0C2238".
                        float opacity = (float)values[3];

                        string newHex = String.Empty;
                        foreach (string item in tempList)
                        {
                            newHex += item;
                        }

                        newHex = "#"+newHex;

                        // MultiplyAlpha scales the alpha of the parsed colour, which starts fully
                        // opaque because newHex has only six digits.
                        Application.Current.Resources[resource] = Color.FromArgb(newHex).MultiplyAlpha(opacity);
                    }

                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Turns the flat service list into categories. The default path sorts by SubCategorySequence
    /// and starts a new category whenever SubCategory differs from the previous service's; one
    /// account code takes a separate path grouping by Category with a fixed category order.
    /// Afterwards two account codes reorder categories, and services in the favourites category
    /// copy MandatoryServices from their matches elsewhere. Failure is never thrown: it comes back
    /// as a single category with CategoryID "error" and the message as its name.
    /// </summary>
    private static List<ServiceCategory> GetServiceCategories(List<APIService> rawServices, bool forTeamMember = false)
    {
        try
        {
            List<ServiceCategory> serviceCategories = new();

            if (!forTeamMember)
            {
                // OrderBy is stable, so services sharing a SubCategorySequence keep API order.
                // Grouping below compares each service only with the last category, so a
                // subcategory whose services aren't adjacent after this sort yields more than one
                // category of that name: sequences 1, 2 and 3 on subcategories A, B and A give
                // categories A, B, A.
                rawServices = rawServices.OrderBy(x => x.SubCategorySequence).ToList();
            }
            else
            {
                // This variant sorts by subcategory name, which makes equal names adjacent so each
                // forms a single category; the only call in this class passes no flag and takes
                // the branch above.
                rawServices = rawServices.OrderBy(y => y.SubCategory).ToList();
            }
            // This account's branch replaces the default grouping; the two reorderings and the
            // favourites pass below still run afterwards.
            if(App.AccountCode == "cll001")
            {
                // This sort is stable on top of the SubCategorySequence sort, so within one
                // CategoryID the earlier order is kept.
                rawServices = rawServices.OrderBy(z => z.CategoryID).ToList();

                for(int i = 0; i < rawServices.Count; i++)
                {
                    var service = rawServices[i];

                    // Grouping here is by Category and its image rather than SubCategory; a new
                    // category starts whenever the name differs from the last one.
                    if (serviceCategories.Count == 0 || serviceCategories.Last().CategoryName != service.Category)
                    {
                        serviceCategories.Add(new ServiceCategory
                        {
                            CategoryName = service.Category,
                            Image = service.CategoryImage,
                            Services = new List<APIService> { service},

                        });
                    }
                    else
                    {
                        serviceCategories.Last().Services.Add(service);
                    }
                }

                foreach(var category in serviceCategories)
                {
                    // Services inside each category are reordered by subcategory name.
                    category.Services = category.Services.OrderBy(x => x.SubCategory).ToList();
                    // Known names get fixed positions 1 to 6; every other name gets 9 and, since
                    // the following sort is stable, those categories keep their CategoryID order
                    // after the named ones.
                    if(category.CategoryName == "Colour")
                    {
                        category.CllCategoryOrder = 1;
                    }
                    else if(category.CategoryName == "Ladies Cutting")
                    {
                        category.CllCategoryOrder = 2;
                    }
                    else if (category.CategoryName == "Styling")
                    {
                        category.CllCategoryOrder = 3;
                    }
                    else if (category.CategoryName == "Gentlemen")
                    {
                        category.CllCategoryOrder = 4;
                    }
                    else if (category.CategoryName == "Treatments")
                    {
                        category.CllCategoryOrder = 5;
                    }
                    else if (category.CategoryName == "Children")
                    {
                        category.CllCategoryOrder = 6;
                    }
                    else
                    {
                        category.CllCategoryOrder = 9;
                    }
                }

                serviceCategories = serviceCategories.OrderBy(x => x.CllCategoryOrder).ToList();
                
            }
            else
            {
                // Default grouping: consecutive services with the same SubCategory share a
                // category named after it and shown with SubCategoryImage; each category is
                // created with its first service already inside, so none is empty.
                for (int i = 0; i < rawServices.Count; i++)
                {
                    var service = rawServices[i];

                    if (serviceCategories.Count == 0 || serviceCategories.Last().CategoryName != service.SubCategory)
                    {
                        serviceCategories.Add(new ServiceCategory
                        {
                            CategoryName = service.SubCategory,
                            Image = service.SubCategoryImage,
                            Services = new List<APIService> { service},

                        });
                    }
                    else
                    {
                        serviceCategories.Last().Services.Add(service);
                    }
                }
            }


            if (App.AccountCode == "zig001")
            {
                // Stable ascending sort by CategoryOrder; CategoryOrder is not assigned anywhere
                // in this method, so its values are whatever the categories were created with.
                serviceCategories = serviceCategories.OrderBy(x => x.CategoryOrder).ToList();
            }

            if(App.AccountCode == "hab002")
            {
                // New category objects are built with services sorted by Service name, then the
                // categories themselves are sorted by name; only CategoryID, Image, CategoryName
                // and Services are carried over.
                List<ServiceCategory> sortedServiceCategories = new List<ServiceCategory>();

                foreach(var serviceCategory in serviceCategories)
                {
                    sortedServiceCategories.Add(new ServiceCategory()
                    {
                        CategoryID = serviceCategory.CategoryID,
                        Image = serviceCategory.Image,
                        CategoryName = serviceCategory.CategoryName,
                        Services = serviceCategory.Services.OrderBy(x => x.Service).ToList()
                    });
                }

                // Alphabetical by the default string comparer; categories with equal names keep
                // their previous order.
                serviceCategories = sortedServiceCategories.OrderBy(x => x.CategoryName).ToList();
            }

            //find the favourite categpry
            int favouriteServicesCatIndex = 0;
            // The first category whose lowercased name contains "favourite" is taken; when none
            // does, the index stays 0 and the first category is treated as the favourites list.
            for (int i = 0; i < serviceCategories.Count; i++)
            {
                if (serviceCategories[i].CategoryName.ToLower().Contains("favourite"))
                {
                    favouriteServicesCatIndex = i;
                    break;
                }
            }

            // For each favourite, other categories are searched for a service with the same
            // ServiceId and its MandatoryServices copied. The null check at the top of the
            // category loop stops the search once the favourite has a value, including one it
            // already had; a match whose value is null lets the search go on. An empty category
            // list makes this index throw and return the error category.
            foreach (var favouriteService in serviceCategories[favouriteServicesCatIndex].Services)
            {
                foreach (var serviceCategory in serviceCategories)
                {
                    if (favouriteService.MandatoryServices != null)
                    {
                        break;
                    }

                    // Categories whose name contains "favourite" are skipped as sources. When no
                    // category matched above, category 0 is not skipped, so each of its services
                    // first finds itself.
                    if (!serviceCategory.CategoryName.ToLower().Contains("favourite"))
                    {
                        foreach (var service in serviceCategory.Services)
                        {
                            if (service.ServiceId == favouriteService.ServiceId)
                            {
                                favouriteService.MandatoryServices = service.MandatoryServices;
                                // Leaves only the service loop; the next category iteration's null
                                // check decides whether to keep searching.
                                break;
                            }
                        }
                    }
                }
            }

            

            return serviceCategories;
        }
        catch (Exception ex)
        {
            // Error sentinel read by Get, which turns CategoryName back into an exception message.
            return new List<ServiceCategory>
            {
                new ServiceCategory{ CategoryID = "error", CategoryName = ex.Message}
            };
        }
    }

    /// <summary>
    /// Groups sundries by their category ID. Both lists are sorted by descending ID so sundries
    /// sharing an ID are adjacent and land in one group; the category list is only searched for
    /// title and image. Sundries whose ID equals the fixed all-zero GUID text, or is not found
    /// among the categories, go under a group titled "Other" with an empty image. Any exception is
    /// returned as Error instead of thrown.
    /// </summary>
    public static Sundries GetSundries(API_GetSundries_Data rawSundries, API_GetSundriesCategories_Data rawSundriesCategories)
    {
        try
        {            
            // Descending order brings equal IDs together; groups therefore appear from the highest
            // ID to the lowest under the default string comparison.
            List<API_Sundry> orderedSundries = rawSundries.Sundries.OrderByDescending(x => x.SundriesCategoryID).ToList();
            // Used only for lookup; the first category with a matching ID supplies the title and
            // image.
            List<API_SundriesCategory> orderedSundriesCategories = rawSundriesCategories.SundriesCategories.OrderByDescending(x => x.SundriesCategoryID).ToList();

            Sundries sundries = new Sundries();

            // Initialised here so an empty sundry list returns an empty, non-null category list.
            sundries.SundriesCategories = new List<SundriesCategory>();
            foreach (var sundry in orderedSundries)
            {
                // A new group starts when the list is empty or the ID changes from the previous
                // sundry; because of the sort, each ID opens exactly one group.
                if (sundries.SundriesCategories.Count < 1 || sundries.SundriesCategories.Last().SundriesCategoryID != sundry.SundriesCategoryID)
                {
                    // This ID is compared as text and given the "Other" title without consulting
                    // the category list.
                    if (sundry.SundriesCategoryID == "00000000-0000-0000-0000-000000000000")
                    {
                        sundries.SundriesCategories.Add(new SundriesCategory()
                        {
                            Image = "",
                            SundriesCategoryID = sundry.SundriesCategoryID,
                            Title = "Other",
                            Sundries = new List<API_Sundry>()
                        });
                    }
                    else
                    {
                        SundriesCategory sundriesCategory = new SundriesCategory();

                        // Linear search that stops at the first category with the same ID.
                        foreach (var rawSundriesCategory in orderedSundriesCategories)
                        {
                            if (sundry.SundriesCategoryID == rawSundriesCategory.SundriesCategoryID)
                            {
                                // A found category with no image gets "LOGO", the same text
                                // ResetColors stores as the Logo resource.
                                sundriesCategory = new SundriesCategory()
                                {
                                    Image = !string.IsNullOrEmpty(rawSundriesCategory.Image) ? rawSundriesCategory.Image : "LOGO",
                                    SundriesCategoryID = rawSundriesCategory.SundriesCategoryID,
                                    Title = rawSundriesCategory.Title,
                                    Sundries = new List<API_Sundry>()
                                };
                                break;
                            }
                        }

                        // The check relies on the newly constructed SundriesCategory having a null
                        // or empty ID when no match was assigned; the group is then titled "Other"
                        // but keeps the sundry's own ID, so two unknown IDs give two separate
                        // "Other" groups.
                        if (string.IsNullOrEmpty(sundriesCategory.SundriesCategoryID))
                        {
                            sundries.SundriesCategories.Add(new SundriesCategory()
                            {
                                Image = "",
                                SundriesCategoryID = sundry.SundriesCategoryID,
                                Title = "Other",
                                Sundries = new List<API_Sundry>()
                            });
                        }
                        else
                        {
                            sundries.SundriesCategories.Add(sundriesCategory);
                        }
                    }
                }

                // Adds the sundry to the group just opened or continued for its ID, which is
                // always the last one in the list.
                sundries.SundriesCategories.Last().Sundries.Add(sundry);
            }

            return sundries;
        }
        catch (Exception ex)
        {
            // Get checks this Error and fails the load when it is set.
            return new Sundries() { Error = ex.Message };
        }
    }

    /// <summary>
    /// Removes opening anchor tags, from "&lt;a " through the next '&gt;', and keeps everything
    /// else, including the link text and any closing "&lt;/a&gt;". Example: "Hi &lt;a
    /// href='x'&gt;here&lt;/a&gt;" becomes "Hi here&lt;/a&gt;". rawMessage must not be null, since
    /// its Length is read first.
    /// </summary>
    public static string FormatBookingMessage(string rawMessage)
    {
        bool inHrefTag = false;
        string newString = "";

        for (int p = 0; p < rawMessage.Length; p++)
        {
            //clear out href
            if (inHrefTag)
            {
                // The tag's closing '>' is itself skipped; the character after it sees the '>'
                // behind it, leaves tag mode and is kept on the same iteration.
                if (p > 0 && rawMessage[p - 1] == '>')
                {
                    inHrefTag = false;
                }
            }
            else
            {
                // A tag opens only on the exact lowercase sequence '<', 'a', space; the bounds
                // test keeps the two-character lookahead inside the string.
                if ((p + 2) < rawMessage.Length && rawMessage[p] == '<' && rawMessage[p + 1] == 'a' && rawMessage[p + 2] == ' ')
                {
                    inHrefTag = true;
                }
            }

            if (!inHrefTag)
            {
                // Characters are appended one at a time; the '<' that opens a tag is already in
                // tag mode by this point and is dropped.
                newString += rawMessage[p];
            }
        }

        return newString;
    }

    /// <summary>
    /// Compares the server's last-updated time with the date stored at the previous refresh and
    /// reports whether a reload is due. The answer is returned as text in Message, "True" or
    /// "False", with Success true; on any failure Success is false and Message holds the error.
    /// When a reload is due, the server date is saved as the new stored date before returning,
    /// without waiting for the save.
    /// </summary>
    internal static async Task<BoolPlusString> HasAPIRefreshed()
    {
        try
        {
            // Get current API last updated date
            var format = "yyyy/MM/dd HH:mm:ss";
            var culture = CultureInfo.InvariantCulture;
            var styles = DateTimeStyles.None;

            // The API returns the date as text in the year-first format above; a value that
            // doesn't parse is passed on as the error message, so an API error text reaches Get
            // unchanged.
            var apiDate = await CoreDataAPIService.API_GetLastUpdatedDate();
            if (!DateTime.TryParseExact(apiDate, format, culture, styles, out DateTime apiUpdatedDate))
            {
                throw new Exception(apiDate);
            }

            // Fetch stored API update date
            var storedAPIRefreshedOn = await LocalStorageService.APIRefreshedOnStorage.Get();
            // No stored date, which includes the empty value Get saves after a failed fetch,
            // reports a refresh.
            if (string.IsNullOrEmpty(storedAPIRefreshedOn))
            {
                // No local refresh date; save best-effort and return true to refresh
                #pragma warning disable CS4014 // Do not await, just invoke storage

                LocalStorageService.APIRefreshedOnStorage.Save(apiUpdatedDate.ToString("dd/MM/yyyy HH:mm:ss"));
                #pragma warning restore CS4014

                // Same true result as a due refresh, so a first run loads from the API.
                return new BoolPlusString() { Success = true, Message = true.ToString() };
            }
            else
            {
                // The stored date uses a day-first format, unlike the API's. If it fails to parse,
                // storedDate is DateTime.MinValue, which is earlier than any server date minus a
                // day, so a refresh is reported and a well-formed date is saved.
                DateTime.TryParseExact(storedAPIRefreshedOn, "dd/MM/yyyy HH:mm:ss", culture, styles, out DateTime storedDate);
                // A refresh is due only when the stored date is more than one day older than the
                // server's date. Example: a stored time 30 hours before the server time falls
                // before server minus 24 hours and refreshes; one 20 hours before does not.
                if (storedDate < apiUpdatedDate.AddDays(-1))
                {
                    #pragma warning disable CS4014 // Do not await, just invoke storage

                    // The new date is recorded before Get has loaded anything; Get blanks it again
                    // if the fetch then fails.
                    LocalStorageService.APIRefreshedOnStorage.Save(apiUpdatedDate.ToString("dd/MM/yyyy HH:mm:ss"));

#pragma warning restore CS4014 
                    return new BoolPlusString() { Success = true, Message = true.ToString() };
                }
                else
                {
                    // Within the one-day window the cached data is used and the stored date is
                    // left unchanged.
                    return new BoolPlusString() { Success = true, Message = false.ToString() };
                }
            }
        }
        catch (Exception ex)
        {
            // Get rethrows this message, so it becomes the model's Error without the stored date
            // being blanked.
            return new BoolPlusString() { Success = false, Message = ex.Message };
        }
    }
}
