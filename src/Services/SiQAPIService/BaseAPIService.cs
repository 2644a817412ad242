/*
 * Sends every API client's form post to APPServices.GetURL() plus the endpoint name, through one
 * shared HttpClient with a 30-second timeout, and reports whether the device has internet access.
 */
using System.Net;
using System.Net.Http;

namespace melvoza.Services.SiQAPIService
{
    /// <summary>The form posts to the salon platform's BookingApp API that every API client goes through.</summary>
    public static class BaseAPIService
    {
        private static readonly HttpClient client = new() { Timeout = TimeSpan.FromSeconds(30) };

        public static Task<bool> HasInternet()
        {
            return Task.FromResult(Connectivity.Current.NetworkAccess == NetworkAccess.Internet);
        }

        public static async Task<HttpResponseMessage> Post(string endpoint, HttpContent content)
        {
            try
            {
                return await client.PostAsync(APPServices.GetURL() + endpoint, content);
            }
            catch (TaskCanceledException)
            {
                // A cancelled or timed-out post comes back as a 408 response rather than an
                // exception, which the callers turn into "Request timed out".
                return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
            }
        }
    }
}
