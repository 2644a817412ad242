using melvoza.Models;
using Newtonsoft.Json;

namespace melvoza.Services.SiQAPIService;

/// <summary>The salon directory of the multi-salon directory build (App.IsJALMETRAApp). Its calls are made before a salon,
/// and so a tenant token, is chosen: they post to the BookingApp API (APPServices.GetURL(), the live hub while
/// App.AccountCode is empty) with the directory's own token.</summary>
public static class BSGAPIService
{
    const string DirectoryTokenID = "<API_TOKEN_DIRECTORY>";

    /// <summary>The directory's salons, nearest to the location first, or those whose name, town or postcode holds searchText.
    /// With none found, Error is the server's message ("success"). groupID: callers pass "" (the one directory); not sent.</summary>
    public static async Task<JALMETRA_FindSalonsNearby_APIData> API_GetSalonsNearby(string groupID, string longitude, string latitude, string searchText)
    {
        try
        {
            // When offline, no request is made and the result carries "No Internet".
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", DirectoryTokenID},
                        {"longitude", longitude},
                        {"latitude", latitude},
                        {"searchtext", searchText}
                    });

                var response = await BaseAPIService.Post("GetSalonsNearby", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    // Parsed off the calling thread so a long reply does not hold it up.
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<JALMETRA_FindSalonsNearby_APIResponse>(o); });

                    // Only a non-empty salon list counts as a hit; an empty or missing list with
                    // status "success" returns an empty Salons list and the server's message in
                    // Error, so a non-empty Error alone does not mean the call failed.
                    if (data.Data != null && data.Data.Salons != null && data.Data.Salons.Count > 0)
                    {
                        JALMETRA_FindSalonsNearby_APIData myResult = data.Data;
                        // Cleared so callers can treat an empty Error as "salons found".
                        myResult.Error = String.Empty;
                        return myResult;
                    }
                    else if (data.Status.ToLower() == "success")
                        return new JALMETRA_FindSalonsNearby_APIData { Error = data.Message, Salons = new List<JALMETRA_SalonNearby>() };
                    else
                        throw new Exception(!String.IsNullOrEmpty(data.Message) ? data.Message : "Request failed");
                }
                else
                {
                    // A timeout gets a readable message; any other status passes its enum name,
                    // e.g. "NotFound".
                    if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                        throw new Exception("Request timed out");
                    else
                        throw new Exception(response.StatusCode.ToString());
                }
            }
            else
                throw new Exception("No Internet");
        }
        catch (Exception ex)
        {
            // Every failure (offline, bad status, unreadable reply) ends here with only Error set;
            // Salons is not filled in.
            return new JALMETRA_FindSalonsNearby_APIData { Error = ex.Message };
        }
    }

    /// <summary>The API token of the salon's tenant, in Message ("empty" when it has none), as APPServices.GetTokenID reads it back.</summary>
    public static async Task<JALMETRA_SalonTokenID> API_GetSalonTokenID(string salonID)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", DirectoryTokenID},
                        {"salonid", salonID}
                    });

                var response = await BaseAPIService.Post("GetSalonTokenID", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<JALMETRA_SalonTokenID_APIResponse>(o); });

                    // A reply with Data but no TokenID is not an error: Success is false and
                    // Message is "empty", unlike failures whose Message is the exception text.
                    // HasApp is read independently of the token.
                    if (data.Data != null)
                    {
                        return new JALMETRA_SalonTokenID
                        {
                            Success = !String.IsNullOrEmpty(data.Data.TokenID),
                            Message = String.IsNullOrEmpty(data.Data.TokenID) ? "empty" : data.Data.TokenID,
                            HasApp = !String.IsNullOrEmpty(data.Data.BA_AppName)
                        };
                    }
                    else
                        throw new Exception(!String.IsNullOrEmpty(data.Message) ? data.Message : "Request failed");
                }
                else
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                        throw new Exception("Request timed out");
                    else
                        throw new Exception(response.StatusCode.ToString());
                }
            }
            else
                throw new Exception("No Internet");
        }
        catch (Exception ex)
        {
            // HasApp keeps its default of false on any failure.
            return new JALMETRA_SalonTokenID { Success = false, Message = ex.Message };
        }
    }
}
