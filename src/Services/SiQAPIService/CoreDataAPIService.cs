/*
 * Static wrappers for the server's core-data endpoints, each turning one form POST into a model
 * object with no exception escaping. Every method sends the token from APPServices.GetTokenID() as
 * "tokenid", adds "salonid" or "version" where needed, calls BaseAPIService.Post with the endpoint
 * name and deserializes the JSON body with Newtonsoft.Json on a pool thread. Inside the try, every
 * failure (a non-success HTTP status, a missing payload, a failed status check, or any exception
 * from the calls) becomes an exception, which the catch turns into the return value. The list and
 * payload methods signal the outcome through the Error string: empty on success, the message
 * otherwise. API_GetLastUpdatedDate instead returns either the date text or the message text. The
 * class holds no state of its own, so the calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Security.Cryptography;
using Newtonsoft.Json;
using melvoza.Models;

namespace melvoza.Services.SiQAPIService
{
    public static class CoreDataAPIService
    {
        #region Core Data
        /// <summary>
        /// Only this method checks BaseAPIService.HasInternet first. Its string result is either
        /// the server's RefreshedOn value or a failure text such as "No Internet" or "Request timed
        /// out", so callers must tell the two apart by content.
        /// </summary>
        public static async Task<string> API_GetLastUpdatedDate()
        {
            try
            {
                if (await BaseAPIService.HasInternet())
                {
                    var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()}
                    });

                    var response = await BaseAPIService.Post("getLastUpdatedDate", content);

                    if (response.IsSuccessStatusCode)
                    {
                        var json = await response.Content.ReadAsStringAsync();

                        // Task.Run moves the JSON parsing off the calling thread, which matters
                        // when these methods are awaited from the UI.
                        var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetLastUpdatedDate_Response>(json));

                        // A reply counts as successful only when RefreshedOn is non-empty; an HTTP
                        // 200 with empty Data still reaches the throw below, and the server's
                        // Message is used when it has one.
                        if(model.Data != null && !string.IsNullOrEmpty(model.Data.RefreshedOn))
                        {
                            return model.Data.RefreshedOn;
                        }
                        else
                        {
                            throw new Exception(!string.IsNullOrEmpty(model.Message) ?
                                            model.Message :
                                            "Request failed");
                        }
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception("Request timed out");
                    }
                    else
                    {
                        throw new Exception("Request failed");
                    }
                }
                else
                {
                    throw new Exception("No Internet");
                }
            }
            catch (Exception error)
            {
                // The exception text is returned as if it were a result, in the same string
                // channel as a real date.
                return error.Message;
            }
        }

        /// <summary>
        /// Has no internet pre-check, so any connection failure raised by Post lands in the catch
        /// and its message becomes Error.
        /// </summary>
        public static async Task<APISettings> API_GetSettings()
        {
            try
            {
                // The app version is sent as well as the token, so the server can answer for this
                // app version.
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"tokenid", APPServices.GetTokenID()},
                    {"version", App.Version}
                });

                var response = await BaseAPIService.Post("GetSettings", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSettings_Response>(json));

                    if (model.Data != null)
                    {
                        APISettings retVal = model.Data;
                        // Clearing Error marks the settings as a success for callers, which test
                        // that field rather than a separate flag.
                        retVal.Error = string.Empty;
                        return retVal;
                    }
                    else
                    {
                        throw new Exception(!string.IsNullOrEmpty(model.Message) ?
                                            model.Message :
                                            "Request failed without message");
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    throw new Exception("Request failed");
                }
            }
            catch(Exception e)
            {
                return new APISettings { Error = e.Message };
            }
        }

        public static async Task<APISalonList> API_GetSalonTeam(string homeSalonID)
        {
            try
            {
                APISalonList  result = new APISalonList();
                // This "not ready" value is never returned: the success path overwrites it, and
                // the catch builds a fresh object with the failure message.
                result.Error = "not ready";
                
                var dictionary = new Dictionary<string, string>
                {
                    {"tokenid", APPServices.GetTokenID()}
                };

                // Without a salon ID only the token is sent, and the endpoint is left to choose
                // the salon itself.
                if(!string.IsNullOrEmpty(homeSalonID))
                {
                    dictionary.Add("salonid", homeSalonID);
                }

                var content = new FormUrlEncodedContent(dictionary);

                var response = await BaseAPIService.Post("GetSalonTeamForSalonID", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSalonTeam_Response>(json));

                    // A null deserialization result, for example from an empty body, is swapped
                    // for a stub response so that the checks below do not start from a null model.
                    if(model == null)
                    {
                        model = new API_GetSalonTeam_Response();
                        model.Data = new APISalonList
                        {
                            Error = "!"
                        };
                    }

                    // Success needs at least one salon; an empty list falls through to the
                    // server's Message or to the "without message" text.
                    if (model.Data != null &&
                        model.Data.Salons.Count > 0)
                    {
                        result.Error = string.Empty;
                        // The salon list is placed into the locally built result, so callers get
                        // an Error of string.Empty together with the server's salons.
                        result.Salons = model.Data.Salons;

                        return result;
                    }
                    else
                    {
                        throw new Exception(!string.IsNullOrEmpty(model.Message) ?
                                            model.Message :
                                            "Request failed without message");
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    throw new Exception("Request failed");
                }
            }
            catch (Exception error)
            {
                return new APISalonList
                {
                    Error = error.Message
                };
            }
        }

        public static async Task<APISalonLiteList> API_GetSalonListLite()
        {
            try
            {
                APISalonLiteList result = new APISalonLiteList();
                result.Error = "not ready";

                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"tokenid", APPServices.GetTokenID()}
                });

                var response = await BaseAPIService.Post("GetSalonListLite", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSalonListLite_Response>(json));

                    if (model.Data != null &&
                        model.Data.Salons.Count > 0)
                    {
                        result.Error = string.Empty;
                        result.Salons = model.Data.Salons;

                        return result;
                    }
                    else
                    {
                        string errorMessage = "";
                        // Separates "payload present but no salons", shown to the user as bookings
                        // being disabled, from "no payload at all", which uses the server's
                        // Message.
                        if (model.Data != null &&
                            model.Data.Salons.Count < 1)
                        {
                            errorMessage = "The salon disabled online bookings, please try again later";
                        }
                        else
                        {
                            errorMessage = !string.IsNullOrEmpty(model.Message) ?
                                model.Message :
                                "Request failed without message";
                        }

                        throw new Exception(errorMessage);
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    throw new Exception("Request failed");
                }
            }
            catch (Exception error)
            {
                return new APISalonLiteList
                {
                    Error = error.Message
                };
            }
        }

        /// <summary>
        /// Needs the "salonid" form field alongside the token. Questions come back in the same
        /// payload as Services and are passed through untouched.
        /// </summary>
        public static async Task<API_GetServices_Data> API_GetServices(string salonID)
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"tokenid", APPServices.GetTokenID()},
                    {"salonid", salonID}
                });

                var response = await BaseAPIService.Post("GetServices", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetServices_Response>(json));

                    // At least one service is needed; a reply that has only Questions still counts
                    // as a failure.
                    if (model.Data != null && model.Data.Services.Count > 0)
                    {
                        API_GetServices_Data retVal = model.Data;
                        retVal.Error = string.Empty;
                        return retVal;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(model.Message))
                        {
                            // The comparison is case-insensitive, so "Success" with an empty list
                            // is replaced by the friendlier no-services text. If Data is null, the
                            // ?. makes the comparison false, so the server's own Message is thrown
                            // unchanged.
                            if (model.Message.ToLower() == "success" && model.Data?.Services.Count == 0)
                            {
                                model.Message = "There are no services available to book via the app. Please try again later.";
                            }
                            throw new Exception(model.Message);
                        }
                        else
                        {
                            throw new Exception("Request failed without message");
                        }
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    throw new Exception("Request failed");
                }
            }
            catch(Exception e)
            {
                return new API_GetServices_Data { Error = e.Message };
            }
        }

        public static async Task<API_GetCourses_Data> API_GetCourses(string salonID)
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"tokenid", APPServices.GetTokenID()},
                    {"salonid", salonID}
                });

                var response = await BaseAPIService.Post("GetCourses", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetCourses_Response>(json));

                    // Unlike services, an empty Courses list still counts as success here; only a
                    // null Data fails.
                    if (model.Data != null)
                    {
                        API_GetCourses_Data retVal = model.Data;
                        retVal.Error = string.Empty;
                        return retVal;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(model.Message))
                        {
                            throw new Exception(model.Message);
                        }
                        else
                        {
                            throw new Exception("Request failed without message");
                        }
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    throw new Exception("Request failed");
                }
            }
            catch (Exception e)
            {
                return new API_GetCourses_Data { Error = e.Message };
            }
        }

        public static async Task<API_GetSundries_Data> API_GetSundries(string salonID)
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"tokenid", APPServices.GetTokenID()},
                    {"salonid", salonID},
                });

                var response = await BaseAPIService.Post("GetSundriesforSalon", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSundries_Response>(json));

                    // Besides a payload, Status must contain "success" in any letter case, so
                    // "Success" and "partial_success" both pass.
                    if (model.Data != null && model.Status.ToLower().Contains("success"))
                    {
                        API_GetSundries_Data retVal = model.Data;
                        retVal.Error = string.Empty;
                        return retVal;
                    }
                    else
                    {
                        throw new Exception(!string.IsNullOrEmpty(model.Message) ?
                                            model.Message :
                                            "Request failed without message");
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    // For failures other than 408 the HttpStatusCode name becomes the message, for
                    // example "NotFound" or "InternalServerError", rather than the generic text
                    // the other methods use.
                    throw new Exception(response.StatusCode.ToString());
                }
            }
            catch (Exception error)
            {
                return new API_GetSundries_Data
                {
                    Error = error.Message
                };
            }
        }

        /// <summary>
        /// Sends only the token, so the categories do not depend on a salon.
        /// </summary>
        public static async Task<API_GetSundriesCategories_Data> API_GetSundriesCategories()
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "tokenid", APPServices.GetTokenID()},
                });

                var response = await BaseAPIService.Post("GetSundriesCategories", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSundriesCategories_Response>(json));

                    if (model.Data != null && model.Status.ToLower().Contains("success"))
                    {
                        API_GetSundriesCategories_Data retVal = model.Data;
                        retVal.Error = string.Empty;
                        return retVal;
                    }
                    else
                    {
                        throw new Exception(!string.IsNullOrEmpty(model.Message) ?
                                            model.Message :
                                            "Request failed");
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    throw new Exception(response.StatusCode.ToString());
                }
            }
            catch (Exception error)
            {
                return new API_GetSundriesCategories_Data
                {
                    Error = error.Message
                };
            }
        }

        public static async Task<API_GetGiftCards_Data> API_GetGiftCards()
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"tokenid", APPServices.GetTokenID()},
                });

                // The gift card data comes from the "GetMyDenominations" endpoint, with only the
                // token sent.
                var response = await BaseAPIService.Post("GetMyDenominations", content);

                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync().Result;

                    var model = await Task.Run(() => JsonConvert.DeserializeObject<API_GetGiftCards_Response>(json));

                    // Stricter than the sundries check: the lower-cased Status must equal
                    // "success" exactly, so "Success" passes but "partial_success" fails.
                    if (model.Data != null && model.Status.ToLower() == "success")
                    {
                        API_GetGiftCards_Data retVal = model.Data;
                        retVal.Error = string.Empty;
                        return retVal;
                    }
                    else
                    {
                        throw new Exception(!string.IsNullOrEmpty(model.Message) ?
                                            model.Message :
                                            "Request failed");
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }
                else
                {
                    throw new Exception("Request failed");
                }
            }
            catch (Exception error)
            {
                // As with the other methods, the caught message fills Error on an otherwise empty
                // payload object.
                return new API_GetGiftCards_Data
                {
                    Error = error.Message
                };
            }
        } 
        #endregion
    }
}
