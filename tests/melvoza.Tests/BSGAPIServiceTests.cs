/*
 * Checks the salon directory against the test hub. A phone with no salon chosen asks for salons
 * near a point by Cardiff and gets them ordered by distance, with no error. It then looks salons
 * up by the fourth argument alone. Finally it exchanges the nearest salon's ID for its tenant
 * token.
 */
using melvoza.Services.SiQAPIService;
using Xunit;

namespace melvoza.Tests
{
    public class BSGAPIServiceTests
    {
        [Fact]
        public async Task Directory_lists_the_nearest_salon_first_and_gives_its_tenant_token()
        {
            TestHub.NewPhone(""); // the directory build before a salon is chosen

            var nearCardiff = await BSGAPIService.API_GetSalonsNearby("", "-3.17", "51.48", "");
            Assert.True(string.IsNullOrEmpty(nearCardiff.Error), nearCardiff.Error);
            Assert.Equal(new[] { "SIQ Hair Cardiff", "SIQ Hair Bristol", "Demo Salon" }, nearCardiff.Salons.Select(s => s.Name));
            Assert.InRange(nearCardiff.Salons[1].DistanceM, 24, 26);   // Cardiff to Bristol in miles, as the app labels it
            // With only the fourth argument set, "ba1" narrows the directory to a single salon,
            // the demo one.
            Assert.Equal("dem001", (await BSGAPIService.API_GetSalonsNearby("", "", "", "ba1")).Salons.Single().AccountCode);

            var token = await BSGAPIService.API_GetSalonTokenID(nearCardiff.Salons[0].SalonID);
            Assert.True(token.Success, token.Message);
            Assert.Equal("<API_TOKEN_SIQ001>", token.Message);
        }
    }
}
