/*
 * Each endpoint of the booking platform is wrapped as one static async call. The call posts a form
 * through BaseAPIService.Post and turns the JSON reply into a model. Every call first checks for a
 * connection, sends the token from APPServices.GetTokenID with its own fields, and parses the body
 * off the calling thread. Except for the payment calls, it judges success either by a list being
 * present in Data or by a Status of "success". Every failure is thrown inside the method and
 * caught at its end, so no exception reaches the caller: data calls return an object whose Error
 * holds the message, action calls a BoolPlusString with Success false, and payment calls a
 * response marked failed. The methods keep no state of their own and need no call order.
 */
using melvoza.Models;
using melvoza.Services.SiQAPIService;
using Newtonsoft.Json;

namespace melvoza.Services;

/// <summary>The booking API of the salon platform: time slots, bookings, deposits and refreshment orders.</summary>
public static class RensanorAPIService
{
    /// <summary>The booking options on request.FirstDate ("dd/MM/yyyy"), or with nextAvailability on the first day that has one.</summary>
    public static async Task<API_FindAppointments_Data> API_FindAppointments(APIREQUEST_FindAppointments request, bool nextAvailability)
    {
        // Every failure below, including the exceptions thrown on purpose, ends in the catch at
        // the bottom. The caller therefore always gets an API_FindAppointments_Data back and tells
        // failure apart by its Error.
        try
        {
            // The connection is checked before anything is built or sent, so an offline device
            // fails at once with "No Internet" and makes no request.
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"data", JsonConvert.SerializeObject(request)},
                        {"nextavailability", nextAvailability ? "true" : "false"}
                    });

                // The flag goes out as lowercase "true" or "false" rather than bool.ToString's
                // "True" or "False". The request travels whole as JSON in the data field, so its
                // FirstDate must already be in the "dd/MM/yyyy" form the server reads.
                var response = await BaseAPIService.Post("FindAppointments", content);
                // A status outside 2xx skips parsing entirely; the else branch turns the status
                // itself into the error text.
                if (response.IsSuccessStatusCode)
                {
                    // The body is read as text first so that only the parsing step has to move to
                    // another thread.
                    var o = await response.Content.ReadAsStringAsync();
                    // Task.Run parses on a thread-pool thread, so a long slot list is not
                    // deserialized on the awaiting caller's thread. A parse error is rethrown at
                    // this await and lands in the catch.
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_FindAppointments_Response>(o); });

                    // Success is judged by Slots being present, not by Status. An empty Slots list
                    // is a valid answer with no openings. A missing Data or Slots fails with the
                    // server's Message, or "Request failed" when that is empty.
                    if (data.Data != null && data.Data.Slots != null)
                    {
                        API_FindAppointments_Data myResult = data.Data;
                        // An empty Error is what marks this object as a real result; the failure
                        // path sets Error to the exception text instead.
                        myResult.Error = String.Empty;
                        return myResult;
                    }
                    else
                        throw new Exception(!String.IsNullOrEmpty(data.Message) ? data.Message : "Request failed");
                }
                else
                {
                    // A 408 from the server gets a readable message. Any other status becomes its
                    // enum name, e.g. 500 gives "InternalServerError" and 404 gives "NotFound".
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
            // Only Error is set on this fresh object, so callers must check Error before reading
            // Slots or any other field.
            return new API_FindAppointments_Data { Error = ex.Message };
        }
    }

    /// <summary>The client's bookings, past and future, and their refreshment orders.</summary>
    public static async Task<API_GetMyBookings_Data> API_GetMyBookings(string clientID)
    {
        // Same flow as API_FindAppointments, but the client ID goes as a plain form field instead
        // of a JSON payload.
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

                // No date or range is sent; the server decides which past and future bookings
                // belong to the client.
                var response = await BaseAPIService.Post("GetMyBookings", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetMyBookings_Response>(o); });

                    // A reply with Bookings present succeeds even when the list is empty, e.g. a
                    // client who has never booked. Only a missing Data or Bookings is treated as
                    // failure.
                    if (data.Data != null && data.Data.Bookings != null)
                    {
                        API_GetMyBookings_Data myResult = data.Data;
                        myResult.Error = String.Empty;
                        return myResult;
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
            // Error carries the failure text, e.g. "No Internet" offline or "Request timed out"
            // after a 408.
            return new API_GetMyBookings_Data { Error = ex.Message };
        }
    }

    /// <summary>The services that a team member of the salon does.</summary>
    public static async Task<API_GetServices_Data> API_GetServicesForTeamMembers(string salonID, string teamMemberID)
    {
        // Any failure, from the connection check to parsing, returns an API_GetServices_Data whose
        // Error is set instead of throwing.
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"salonid", salonID},
                        {"teammemberid", teamMemberID}
                    });

                // salonid and teammemberid go as separate plain fields and are passed through
                // without any check here.
                var response = await BaseAPIService.Post("GetServicesForTeamMember", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetServices_Response>(o); });

                    // Services must be present. An empty list means the team member offers nothing
                    // and still counts as success.
                    if (data.Data != null && data.Data.Services != null)
                    {
                        API_GetServices_Data myResult = data.Data;
                        myResult.Error = String.Empty;
                        return myResult;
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
            // Only Error is filled; Services is not populated on this path.
            return new API_GetServices_Data { Error = ex.Message };
        }
    }

    /// <summary>The deposit and full price of the basket's services.</summary>
    public static async Task<DepositData> API_GetDepositAmountExpress(APIRequest_GetDepositAmountExpress_Obj request)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"data", JsonConvert.SerializeObject(request)}
                    });

                // The whole request object goes as JSON under data, so the server sees every
                // service in the basket at once.
                var response = await BaseAPIService.Post("GetDepositAmountExpress", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetDepositAmount_Response>(o); });

                    // Here success needs both Data and a Status of "success" in any letter case,
                    // e.g. "Success" matches after ToLower. A reply with Data but another Status
                    // fails with the server's Message. A reply without Status makes ToLower throw,
                    // which the catch also turns into an Error.
                    if (data.Data != null && data.Status.ToLower() == "success")
                    {
                        DepositData myResult = data.Data;
                        // The server's DepositData is returned as parsed, with only Error cleared
                        // to mark success.
                        myResult.Error = String.Empty;
                        return myResult;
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
            // On failure the returned DepositData carries only Error; its amounts are not filled.
            return new DepositData { Error = ex.Message };
        }
    }

    /// <summary>Books the chosen options if they are still free; Message is the new booking ID.</summary>
    public static async Task<BoolPlusString> API_MakeBooking(APIRequest_MakeBooking_Obj request, string memo)
    {
        try
        {
            // This object is filled and returned only when the server confirms. Every failure
            // returns a new BoolPlusString from the catch instead.
            BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"data", JsonConvert.SerializeObject(request)},
                        {"memo", memo ?? ""}
                    });

                // The memo is optional: a null memo is sent as an empty field, so the form always
                // holds all three keys.
                var response = await BaseAPIService.Post("MakeBooking", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_MakeBookingResponse>(o); });

                    // Both Data and a Status of "success", in any letter case, are needed before
                    // the booking counts as made.
                    if (data.Data != null && data.Status.ToLower() == "success")
                    {
                        result.Success = true;
                        // Data.Result, the new booking's ID, becomes Message. On failure Message
                        // holds the error text, so Success is what tells the two apart.
                        result.Message = data.Data.Result;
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
            // Success false with the exception text, e.g. "No Internet" or the server's refusal
            // message.
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>Orders refreshments (items: their SundriesIDs, comma-separated, one a unit); Message is the order ID.</summary>
    public static async Task<BoolPlusString> API_MakeSundriesOrder(string salonID, string clientID, string items)
    {
        try
        {
            // Returned only on the success path below; failures build their own result in the
            // catch.
            BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"salonid", salonID},
                        {"clientid", clientID},
                        {"items", items}
                    });

                // items is passed through untouched, e.g. "12,12,30" orders two units of item 12
                // and one of item 30.
                var response = await BaseAPIService.Post("MakeSundriesOrder", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });

                    // Success needs Data and a "success" Status in any letter case; anything else
                    // fails with the server's Message or "Request failed".
                    if (data.Data != null && data.Status.ToLower() == "success")
                    {
                        result.Success = true;
                        // Data.Message is the new order's ID, which API_AddSundriesToOrder later
                        // takes as its orderID.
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
            // Success false, and Message holds the failure text in place of an order ID.
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>Adds refreshments (as for API_MakeSundriesOrder) to an order.</summary>
    public static async Task<BoolPlusString> API_AddSundriesToOrder(string orderID, string salonID, string clientID, string items)
    {
        try
        {
            BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

            // Same checks and reply handling as API_MakeSundriesOrder, with the existing order's
            // ID added to the form.
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"orderid", orderID},
                        {"salonid", salonID},
                        {"clientid", clientID},
                        {"items", items}
                    });

                // orderID names an existing order, e.g. one returned by API_MakeSundriesOrder.
                // items uses the same comma-separated, one-entry-per-unit format.
                var response = await BaseAPIService.Post("AddSundriesToOrder", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });

                    if (data.Data != null && data.Status.ToLower() == "success")
                    {
                        // The server's Data.Message is passed on as this call's Message on
                        // success.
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
            // Success false with the exception text when the items could not be added.
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>Cancels a booking of the client; the salon's notice period applies.</summary>
    public static async Task<BoolPlusString> API_CancelBooking(string bookingID, string clientID)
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
                        {"bookingid", bookingID},
                        {"clientid", clientID}
                    });

                // Booking and client IDs are sent together, so the server can match the booking to
                // the client asking to cancel it.
                var response = await BaseAPIService.Post("CancelBooking", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });

                    // A cancellation the server refuses, e.g. inside the notice period, arrives as
                    // a non-success Status. It comes back as Success false with the server's
                    // Message.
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
            // Transport failures and server refusals both end here as Success false, each with its
            // own message text.
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>The services and team members of a booking of the client, to book them again or to move the booking.</summary>
    public static async Task<API_Rebook_Data> API_GetRebookData(string bookingID, string clientID)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"bookingid", bookingID},
                        {"clientid", clientID}
                    });

                // Sent with the same booking and client fields as API_CancelBooking; only the
                // endpoint differs.
                var response = await BaseAPIService.Post("GetRebookData", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Rebook_Response>(o); });

                    // Only Services is required for success; a reply with Data but no Services
                    // fails with the server's Message.
                    if (data.Data != null && data.Data.Services != null)
                    {
                        API_Rebook_Data myResult = data.Data;
                        myResult.Error = String.Empty;
                        return myResult;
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
            // Only Error is set, so the caller has no services or team members to rebook with.
            return new API_Rebook_Data { Error = ex.Message };
        }
    }

    /// <summary>Checks the client in for their booking today at the salon, from distanceMetres away; OrderID is the visit's order.</summary>
    public static async Task<API_CheckIn_Data> API_CheckIn(string salonID, string clientID, double distanceMetres)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"salonid", salonID},
                        {"clientid", clientID},
                        {"distance", distanceMetres.ToString(System.Globalization.CultureInfo.InvariantCulture)}
                    });

                // The distance uses the invariant culture, so 12.5 metres goes out as "12.5" even
                // on a device whose locale writes "12,5".
                var response = await BaseAPIService.Post("CheckIn", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_CheckIn_Response>(o); });

                    // Success needs Data and a "success" Status in any letter case. A refused
                    // check-in is reported through the server's Message.
                    if (data.Data != null && data.Status.ToLower() == "success")
                    {
                        API_CheckIn_Data myResult = data.Data;
                        myResult.Error = String.Empty;
                        // The parsed API_CheckIn_Data is returned with Error cleared; its OrderID
                        // comes straight from the server.
                        return myResult;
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
            // On failure only Error is set, so OrderID stays unfilled.
            return new API_CheckIn_Data { Error = ex.Message };
        }
    }

    /// <summary>Sends the client's rating (1 to 5) and comments on their visit to the salon.</summary>
    public static async Task<BoolPlusString> API_LeaveFeedback(string salonID, string clientID, int rating, string feedback)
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
                        {"salonid", salonID},
                        {"clientid", clientID},
                        {"rating", rating.ToString()},
                        {"feedback", feedback ?? ""}
                    });

                // rating goes out as a plain integer string with no range check here, so it
                // reaches the server as given. A null feedback is sent as an empty field.
                var response = await BaseAPIService.Post("LeaveFeedback", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });

                    // Success needs Data and a "success" Status in any letter case; otherwise the
                    // server's Message, or "Request failed", becomes the error.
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
            // Success false with the exception text when the feedback was not accepted.
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>The client's saved cards.</summary>
    public static async Task<API_SavedCards_Data> API_GetSavedCards(string clientID)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"clientid", clientID ?? ""}
                    });

                // A null clientID is sent as an empty field here, whereas API_GetMyBookings passes
                // its clientID on unchanged.
                var response = await BaseAPIService.Post("GetSavedCards", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetSavedCards_Response>(o); });

                    // Cards being present means success, so a client with no saved cards gets an
                    // empty list rather than an error.
                    if (data.Data != null && data.Data.Cards != null)
                    {
                        API_SavedCards_Data myResult = data.Data;
                        myResult.Error = String.Empty;
                        return myResult;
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
            // Only Error is set; Cards is not filled on this path.
            return new API_SavedCards_Data { Error = ex.Message };
        }
    }

    /// <summary>Hands a new card (its number, expiry "MMYY" and security code) to the payment provider; Message is the card token to pay with.</summary>
    public static async Task<BoolPlusString> API_CreateCardToken(string cardNo, string exp, string cvc)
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
                        {"cardnumber", cardNo ?? ""},
                        {"expiry", exp ?? ""},
                        {"cvc", cvc ?? ""}
                    });

                // Number, expiry and code go as separate form fields, each null replaced by an
                // empty one. Nothing is validated here, so a malformed expiry is left for the
                // server to reject.
                var response = await BaseAPIService.Post("CreateCardToken", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });

                    // Success needs Data and a "success" Status in any letter case; a refused card
                    // fails with the server's Message.
                    if (data.Data != null && data.Status.ToLower() == "success")
                    {
                        result.Success = true;
                        // Data.Message is the card token to pay with. On failure Message is the
                        // error text instead, so Success must be checked before using it.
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
            // Success false, and Message holds the failure text rather than a token.
            return new BoolPlusString { Success = false, Message = ex.Message };
        }
    }

    /// <summary>Pays by card for the booking items, the order (a refreshment order, a booking's bill) or the course in OrderID.
    /// Success: Data.Message is empty, or the 3-D Secure page to finish the payment on. Refused: Type 2 when the purchase itself cannot be made.</summary>
    public static Task<API_Generic_Response> API_MakePayment(APIRequest_MakePayment request) => PostPayment("MakePayment", request);

    /// <summary>Buys a gift card by card for the client; answered as API_MakePayment.</summary>
    public static Task<API_Generic_Response> API_BuyGiftCard(APIRequest_BuyGiftCard request) => PostPayment("BuyGiftCard", request);

    /// <summary>
    /// Shared body of both payment calls: the request object is serialized whole under data and
    /// posted to the endpoint passed in.
    /// </summary>
    static async Task<API_Generic_Response> PostPayment(string endpoint, object request)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"data", JsonConvert.SerializeObject(request)}
                    });

                var response = await BaseAPIService.Post(endpoint, content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    // The reply is returned exactly as parsed, with no Status check. The caller
                    // reads Status, Message and Type itself, e.g. a 3-D Secure page in
                    // Data.Message. A body that parses to null is returned as null.
                    return await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(o); });
                }
                else
                {
                    // As in the other calls, a 408 gives "Request timed out" and any other failing
                    // status gives its enum name as the message.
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
            // Transport failures, such as being offline, a failing status or a parse error, come
            // back as Status "failed" with Type 1. That keeps them apart from a purchase the
            // server refuses with Type 2.
            return new API_Generic_Response { Status = "failed", Message = ex.Message, Type = 1 };
        }
    }

    /// <summary>The team members of the salon who do the service, with their price and duration for it.</summary>
    public static async Task<API_GetTMsForService_Data> API_GetTMsForService(string salonID, string serviceID)
    {
        try
        {
            if (await BaseAPIService.HasInternet())
            {
                //POST DATA
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {"tokenid", APPServices.GetTokenID()},
                        {"salonid", salonID},
                        {"serviceid", serviceID}
                    });

                // salonid and serviceid go as plain form fields, the reverse of
                // API_GetServicesForTeamMembers, which looks up services for a team member.
                var response = await BaseAPIService.Post("GetTMsForService", content);
                if (response.IsSuccessStatusCode)
                {
                    var o = await response.Content.ReadAsStringAsync();
                    var data = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetTMsForService_Response>(o); });

                    // TeamMembers must be present; an empty list, with no one offering the
                    // service, still counts as success.
                    if (data.Data != null && data.Data.TeamMembers != null)
                    {
                        API_GetTMsForService_Data myResult = data.Data;
                        myResult.Error = String.Empty;
                        // Each team member's price and duration arrive as the server sent them;
                        // only Error is cleared here.
                        return myResult;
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
            // Only Error is set, so callers must check it before reading TeamMembers.
            return new API_GetTMsForService_Data { Error = ex.Message };
        }
    }
}
