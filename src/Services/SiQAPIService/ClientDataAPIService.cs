/*
 * Wraps the client-account calls of a remote service: log-in, registration, profile fetch and
 * save, account removal, loyalty cards, QR submission, gift cards, password reset, profile image
 * upload, shop link and postcode address lookup. Every method first awaits
 * BaseAPIService.HasInternet. Most then post a form body with the token from
 * APPServices.GetTokenID and call-specific fields to a named endpoint through BaseAPIService.Post,
 * then read the reply as a string and parse it with Json.NET. Each failure along the way, from no
 * connection to a bad status or missing data, is raised as an exception whose text is the
 * user-facing message. One catch per method turns that exception into a returned value: Success
 * false with Message on BoolPlusString, or the Error field on the richer result types. Log-in is
 * the only call that writes local state, saving the returned user ID through LocalStorageService,
 * and the image upload alone builds its own HttpClient.
 */
using melvoza.Models;
using Newtonsoft.Json;
using Plugin.LocalNotification;

namespace melvoza.Services.SiQAPIService;

/// <summary>
/// Holds no fields of its own; every method hands failures back as values, so callers test Success
/// or an empty Error instead of catching exceptions.
/// </summary>
public static class ClientDataAPIService
{
    /// <summary>
    /// Logs a user in by posting the serialized request to LogmeIn. Success needs a Data object
    /// with a non-empty UserId, which is saved via Save_ClientID before returning; the returned
    /// Message still reads "not ready" then, so only Success tells the outcome.
    /// </summary>
    public static async Task<BoolPlusString> API_LogIn(API_LogIn_Request request)
    {
        try
        {
            BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

            // The connection check comes before anything is built, so an offline caller gets "No
            // Internet" without any request being prepared.
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"data", JsonConvert.SerializeObject(request)}
                    });

                // The form has two fields: tokenid, and data holding the whole request object as
                // one JSON string rather than as separate form fields.
                var response = await BaseAPIService.Post("LogmeIn", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    // Parsing runs on the thread pool via Task.Run, keeping the JSON work off the
                    // awaiting caller's thread; every method below repeats this pattern.
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_LogIn_Response>(o); });

                    // A reply with no Data or an empty UserId counts as failure even under a 2xx
                    // status; the server's Message becomes the error text, or the fixed fallback
                    // when it is null or empty.
                    if (data.Data != null && !String.IsNullOrEmpty(data.Data.UserId))
                    {
                        result.Success = true;

                        // The stored ID is written only on this success path, so a failed log-in
                        // leaves any earlier stored ID in place.
                        LocalStorageService.APIClientData.Save_ClientID(data.Data.UserId);

                        return result;
                    }
                    else
                        throw new Exception(!String.IsNullOrEmpty(data.Message) ? data.Message : "Request failed without message");
                }
                else
                {
                    // Non-2xx replies map 408 to "Request timed out" and any other status to its
                    // enum name, e.g. a 500 reply becomes the text "InternalServerError".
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
            // Any exception from the try, including a JSON parse error, ends here as a failed
            // result carrying the exception text.
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// Registers a user with the same request type and form shape as log-in, posted to Register.
    /// Unlike log-in it judges success by the Status text, passes the server's Message back on
    /// success, and stores nothing locally.
    /// </summary>
    public static async Task<BoolPlusString> API_Register(API_LogIn_Request request)
    {
        try
        {
            BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"data", JsonConvert.SerializeObject(request)}
                    });

                var response = await BaseAPIService.Post("Register", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    // The reply is parsed into the log-in response type, but only its Status and
                    // Message are read here.
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_LogIn_Response>(o); });

                    // Status is lowered and tested by containment, so "Success" and "SUCCESS" both
                    // pass; the other calls compare for equality instead.
                    if (data.Status.ToLower().Contains("success"))
                    {
                        result.Success = true;
                        result.Message = data.Message;

                        return result;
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
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// Fetches the client's profile from GetMyDetails. It returns the first entry of Data.Clients
    /// with Error cleared, which is how callers tell a real record from the failure object built in
    /// the catch.
    /// </summary>
    public static async Task<APIClient> API_GetClient(string clientID)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                // The ID check sits after the connection check, so an empty ID while offline
                // reports "No Internet" rather than "No client ID".
                if (String.IsNullOrEmpty(clientID))
                    throw new Exception("No client ID");

                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", clientID},
                        {"version", App.Version}
                    });

                // This form carries clientid and App.Version instead of a JSON data field.
                var response = await BaseAPIService.Post("GetMyDetails", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetClientResponse>(o); });

                    // Only index zero is used; any further entries in Clients are ignored, and an
                    // empty list takes the failure path.
                    if (data.Data != null && data.Data.Clients.Count > 0)
                    {
                        APIClient myClient = data.Data.Clients[0];
                        myClient.Error = String.Empty;
                        return myClient;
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
            // On failure only Error is set; every other field of the returned client keeps its
            // default value.
            return new APIClient { Error = ex.Message };
        }
    }

    /// <summary>
    /// Asks the forgetme endpoint to drop the client's account. It succeeds only when Status equals
    /// "success" ignoring case, and returns an empty Message on success.
    /// </summary>
    public static async Task<BoolPlusString> API_ForgetMe(string clientID)
    {
        try
        {
            BoolPlusString result = new BoolPlusString { Message = "not ready", Success = false };

            if (await BaseAPIService.HasInternet())
            {
                if (String.IsNullOrEmpty(clientID))
                    throw new Exception("No client ID");

                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", clientID}
                    });

                var response = await BaseAPIService.Post("forgetme", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<BASE_API_Response>(o); });

                    if (data.Status.ToLower() == "success")
                    {
                        result.Success = true;
                        result.Message = String.Empty;
                        return result;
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
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// Saves profile changes to SaveMyDetails without checking the client ID first. client.Cid is
    /// sent twice: as the clientid field, and inside an APIRequest_UpdateClient wrapper that
    /// carries the whole client as Register. The wrapper is serialized under the key "Data" with a
    /// capital D.
    /// </summary>
    public static async Task<BoolPlusString> API_UpdateClient(APIClient client)
    {
        try
        {
            // Message starts unset here, unlike the "not ready" default used elsewhere; on success
            // it carries the server's Message.
            BoolPlusString result = new BoolPlusString { Success = false };

            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", client.Cid},
                        {"Data", JsonConvert.SerializeObject(new APIRequest_UpdateClient { ClientID = client.Cid, Register = client })}
                    });

                var response = await BaseAPIService.Post("SaveMyDetails", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });

                    if (data.Status.ToLower() == "success")
                    {
                        result.Success = true;
                        result.Message = data.Message;
                        return result;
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
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// Fetches loyalty cards for the client at the currently selected salon from GetMyLCards,
    /// returning the response's Data with Error cleared.
    /// </summary>
    public static async Task<API_GetLoyalty_Data> API_GetLoyalty(string clientID)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                if (String.IsNullOrEmpty(clientID))
                    throw new Exception("No client ID");

                // The salon ID is read from local storage on every call, so the result follows
                // whichever salon is selected at that moment; it is sent as read, with no
                // emptiness check.
                var salonID = await LocalStorageService.SelectedSalonIDStorage.Get();

                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", clientID},
                        {"salonid", salonID}
                    });

                var response = await BaseAPIService.Post("GetMyLCards", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetLoyalty_Response>(o); });

                    if (data.Data != null)
                    {
                        // An empty card list becomes an error with a user-facing text, so a
                        // returned object with an empty Error always holds at least one card.
                        if (data.Data.LoyaltyCards.Count == 0)
                            throw new Exception("There are no active promotion right now. Please check back later.");
                        else
                        {
                            API_GetLoyalty_Data myResult = data.Data;
                            myResult.Error = String.Empty;
                            return myResult;
                        }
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
            return new API_GetLoyalty_Data { Error = ex.Message };
        }
    }

    /// <summary>
    /// Submits a scanned QR code for the client to SendQRCode. Only the client ID is checked;
    /// QRCode is passed on even when empty, and success returns an empty Message.
    /// </summary>
    public static async Task<BoolPlusString> API_GetQRResponse(string clientID, string QRCode)
    {
        try
        {
            BoolPlusString result = new BoolPlusString { Success = false };

            if (await BaseAPIService.HasInternet())
            {
                if (String.IsNullOrEmpty(clientID))
                    throw new Exception("No client ID");

                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", clientID},
                        {"qrcode", QRCode}
                    });

                var response = await BaseAPIService.Post("SendQRCode", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<BASE_API_Response>(o); });

                    if (data.Status.ToLower() == "success")
                    {
                        result.Success = true;
                        result.Message = "";
                        return result;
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
            return new BoolPlusString { Message = ex.Message, Success = false };
        }
    }

    /// <summary>
    /// Fetches the client's gift cards from GetMyGiftCards and returns the response's Data with
    /// Error cleared. It does not check clientID before posting.
    /// </summary>
    public static async Task<API_MyGiftCards_Data> API_GetMyGiftCards(string clientID)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", clientID}
                    });

                var response = await BaseAPIService.Post("GetMyGiftCards", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_MyGiftCards_Response>(o); });

                    // Success is an exact, case-insensitive Status match. On failure only a null
                    // Message falls back to "Request failed", so an empty server Message yields an
                    // empty error text, unlike the IsNullOrEmpty fallback used by most methods
                    // here.
                    if (data.Status.ToLower() == "success")
                    {
                        API_MyGiftCards_Data myResult = data.Data;
                        myResult.Error = "";
                        return myResult;
                    }
                    else
                        throw new Exception(data.Message ?? "Request failed");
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
            return new API_MyGiftCards_Data { Error = ex.Message };
        }
    }

    /// <summary>
    /// Starts a password reset for an email address via ForgotPassword. The success text comes from
    /// the nested Data.Message, while errors use the top-level Message.
    /// </summary>
    public static async Task<BoolPlusString> API_ForgotPassword(string email)
    {
        try
        {
            BoolPlusString result = new BoolPlusString { Message = "not ready" };

            if (await BaseAPIService.HasInternet())
            {
                if (String.IsNullOrEmpty(email))
                    throw new Exception("No client email");

                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"emailaddress", email}
                    });

                var response = await BaseAPIService.Post("ForgotPassword", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });

                    // Both a non-null Data and a "success" Status are required; if either is
                    // missing, the top-level Message is used on the error path.
                    if (data.Data != null && data.Status.ToLower() == "success")
                    {
                        result.Success = true;
                        result.Message = data.Data.Message;
                        return result;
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
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// Uploads a profile image as multipart form data. Unlike the other calls it skips
    /// BaseAPIService.Post and the token field, posting through a fresh HttpClient to the URL from
    /// APPServices.GetImageUploadURL(clientID); on success Message holds the returned image link.
    /// </summary>
    public static async Task<BoolPlusString> API_UploadClientImage(string clientID, string filename, byte[] image = null)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                if (String.IsNullOrEmpty(clientID))
                    throw new Exception("No clientID");

                //Content
                var multicontent = new MultipartFormDataContent();

                // A null image becomes an empty byte array, so the request is still sent, with a
                // zero-length file part.
                ByteArrayContent byteContent = new ByteArrayContent(image ?? new byte[] { });
                // The client is disposed when the using block ends, which is after the reply has
                // been read and parsed.
                using (HttpClient client = new HttpClient())
                {
                    // The single part is marked as an octet-stream attachment, and filename serves
                    // as both the part's name and its file name.
                    byteContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/octet-stream");
                    byteContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
                    byteContent.Headers.ContentDisposition.FileName = filename;
                    byteContent.Headers.ContentDisposition.DispositionType = "attachment";
                    byteContent.Headers.ContentDisposition.Name = filename;

                    // The full upload URL is set as the base address and PostAsync is given an
                    // empty relative path, so the post goes to that URL itself.
                    client.BaseAddress = new Uri(APPServices.GetImageUploadURL(clientID));

                    //the file
                    multicontent.Add(byteContent);

                    //POST DATA 
                    var response = await client.PostAsync("", multicontent);
                    if (response.IsSuccessStatusCode)
                    {
                        var o = await response.Content.ReadAsStringAsync();
                        var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_UploadImage_Response>(o); });

                        // Success needs a non-empty ImageLink; a null Message falls back to
                        // "Request failed", but an empty one stays empty.
                        if (data.Data != null && !String.IsNullOrEmpty(data.Data.ImageLink))
                            return new BoolPlusString { Success = true, Message = data.Data.ImageLink };
                        else
                            throw new Exception(data.Message ?? "Request failed");

                    }
                    else
                    {
                        // No 408 special case here: every non-2xx status becomes its enum name,
                        // e.g. a 408 reply gives "RequestTimeout".
                        throw new Exception(response.StatusCode.ToString());
                    }
                }
            }
            else
                throw new Exception("No Internet");
        }
        catch (Exception ex)
        {
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// Gets the client's shop link from GetProductsLink and returns the URL in Message on success.
    /// </summary>
    public static async Task<BoolPlusString> API_GetShopLinkForClient(string clientID)
    {
        try
        {
            BoolPlusString result = new BoolPlusString { Message = "not ready" };

            if (await BaseAPIService.HasInternet())
            {
                if (String.IsNullOrEmpty(clientID))
                    throw new Exception("No clientID");

                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", clientID}
                    });

                var response = await BaseAPIService.Post("GetProductsLink", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetShopLink_Response>(o); });

                    // All three must hold: Data present, Status "success" and ShopUrl non-empty;
                    // otherwise the top-level Message, or "Request failed", becomes the error.
                    if (data.Data != null && data.Status.ToLower() == "success" && !String.IsNullOrEmpty(data.Data.ShopUrl))
                    {
                        result.Success = true;
                        result.Message = data.Data.ShopUrl;
                        return result;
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
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// Looks up addresses for a postcode via GetAddressesForPostcode. Only clientID is checked, and
    /// postCode is sent unchanged. The reply is either a status object, treated as an error, or a
    /// postcode result whose AddressInfoList must be present.
    /// </summary>
    public static async Task<API_PostCode_Response> API_GetAddressesForPostCode(string clientID, string postCode)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                if (String.IsNullOrEmpty(clientID))
                    throw new Exception("No clientID");

                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                {"tokenid", APPServices.GetTokenID()},
                {"clientid", clientID},
                {"postcode", postCode}
            });

                var response = await BaseAPIService.Post("GetAddressesForPostcode", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();

                    // Error replies are recognised by their raw text: the body must begin exactly
                    // with an opening brace, two spaces and "Status":. A body that starts
                    // {"Status": with no spaces skips this branch and is parsed as a postcode
                    // result instead.
                    if (o.StartsWith("{  \"Status\":"))
                    {
                        BASE_API_Response badData = await Task.Run(() => { return JsonConvert.DeserializeObject<BASE_API_Response>(o); });
                        // The server's Message becomes the exception text directly, with no
                        // fallback text supplied here.
                        throw new Exception(badData.Message);
                    }
                    else
                    {
                        API_PostCode_Response data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_PostCode_Response>(o); });

                        // A null AddressInfoList makes the raw reply body itself the error text.
                        if (data.AddressInfoList != null)
                        {
                            data.Error = "";
                            return data;
                        }
                        else
                            throw new Exception(o);
                    }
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
            // On failure this returns a fresh response with only Error set; success clears Error,
            // so callers test Error for emptiness.
            return new API_PostCode_Response { Error = ex.Message };
        }
    }
}
