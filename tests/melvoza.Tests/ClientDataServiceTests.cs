/*
 * Tests the client account flow: logging in, reading the stored client back, refusing a wrong
 * password, registering, and adding a loyalty stamp from a QR scan. Each test begins with
 * TestHub.NewPhone and checks both the returned result and what GetClient or GetLoyalty report
 * afterwards.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.SiQAPIService;
using Xunit;

namespace melvoza.Tests
{
    public class ClientDataServiceTests
    {
        [Fact]
        public async Task Demo_client_logs_in_and_is_read_back()
        {
            TestHub.NewPhone();

            var client = await ClientDataService.LogIn(new API_LogIn_Data { Email = "jane@example.com", Password = "password1" });
            Assert.True(string.IsNullOrEmpty(client.Error), client.Error);
            Assert.Equal("cl-0001", client.Cid);

            // GetClient takes no arguments, so what it returns reflects the successful LogIn
            // above.
            var stored = await ClientDataService.GetClient();
            Assert.True(stored.IsLoggedIn, stored.Error);
            Assert.Equal("Jane", stored.FirstName);
        }

        [Fact]
        public async Task Wrong_password_is_refused()
        {
            TestHub.NewPhone();

            var client = await ClientDataService.LogIn(new API_LogIn_Data { Email = "jane@example.com", Password = "password2" });

            Assert.False(client.IsLoggedIn);
            Assert.Equal("The email address or password you entered is incorrect", client.Error);
            // After a failed log-in, GetClient still reports that no one is logged in.
            Assert.False((await ClientDataService.GetClient()).IsLoggedIn);
        }

        [Fact]
        public async Task New_client_registers_once_and_logs_in()
        {
            TestHub.NewPhone();
            // A fresh Guid in the email address lets the first Register succeed on every run.
            var form = new API_LogIn_Data { Email = $"nia{Guid.NewGuid():N}@example.com", Password = "secret", Firstname = "Nia", Lastname = "Hughes", Mobile = "07700900456" };

            var registered = await ClientDataService.Register(form);
            Assert.True(registered.Success, registered.Message);
            // Registering the same email address a second time must fail.
            Assert.False((await ClientDataService.Register(form)).Success);

            // The registration form also serves as the log-in data, since it carries the email
            // address and password.
            Assert.Equal("Nia", (await ClientDataService.LogIn(form)).FirstName);
        }

        [Fact]
        public async Task Scanned_stamp_shows_on_the_loyalty_card()
        {
            TestHub.NewPhone();
            var salonID = (await CoreDataService.Get()).HomeSalon.Salon.SalonID;
            // Stamps are counted before the scan, so the final check holds whatever earlier tests
            // collected.
            var before = (await ClientDataService.GetLoyalty("cl-0001", salonID)).Cards.Single().CollectedStamps;

            var scan = await ClientDataAPIService.API_GetQRResponse("cl-0001", "DEMO-STAMP");
            Assert.True(scan.Success, scan.Message);
            // An unknown code is refused and adds no stamp, so the count rises by exactly one.
            Assert.False((await ClientDataAPIService.API_GetQRResponse("cl-0001", "NOT-A-STAMP")).Success);

            Assert.Equal(before + 1, (await ClientDataService.GetLoyalty("cl-0001", salonID)).Cards.Single().CollectedStamps);
        }
    }
}
