using melvoza.Services;
using Xunit;

namespace melvoza.Tests
{
    public class CoreDataServiceTests
    {
        [Fact]
        public async Task Demo_salon_loads_with_its_team_services_courses_and_refreshments()
        {
            TestHub.NewPhone("dem001");

            var data = await CoreDataService.Get();

            Assert.True(string.IsNullOrEmpty(data.Error), data.Error);
            var salon = data.HomeSalon.Salon;
            Assert.Equal("Demo Salon", salon.Name);
            Assert.False(data.HomeSalon.IsMultiSite);
            Assert.Equal(new[] { "Alice", "Ben", "Chloe", "Dan" }, salon.Team.Select(t => t.FirstName));
            Assert.Equal(new[] { "Cutting", "Colour", "Styling", "Treatments" }, data.HomeSalon.CategorisedServices.Select(c => c.CategoryName));
            Assert.Equal(new[] { 50.0, 150.0 }, data.HomeSalon.Courses.Courses.Select(c => c.DefaultPrice));
            Assert.Equal(new[] { "Hot drinks", "Cold drinks" }, data.HomeSalon.Sundries.SundriesCategories.Select(c => c.Title).OrderByDescending(t => t));
            Assert.Equal(3, data.GiftCards.Denomination.Count);
            Assert.Equal("£", Microsoft.Maui.Controls.Application.Current.Resources["Currency"]);
        }

        [Fact]
        public async Task Two_salon_tenant_asks_for_a_salon_then_loads_the_stored_one()
        {
            TestHub.NewPhone("siq001");

            var first = await CoreDataService.Get();
            Assert.Equal("selectsalon", first.Error);

            await LocalStorageService.SelectedSalonIDStorage.Save("51q00002-0000-4000-8000-000000000002");
            var second = await CoreDataService.Get();

            Assert.True(string.IsNullOrEmpty(second.Error), second.Error);
            Assert.True(second.HomeSalon.IsMultiSite);
            Assert.Equal("SIQ Hair Cardiff", second.HomeSalon.Salon.Name);
        }

        [Fact]
        public async Task Unreachable_hub_reports_an_error_and_the_next_load_recovers()
        {
            TestHub.NewPhone("dem001");
            Assert.Equal("Demo Salon", (await CoreDataService.Get()).HomeSalon.Salon.Name);

            // nothing listens there: the refresh check fails
            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", "http://127.0.0.1:9/");
            var offline = await CoreDataService.Get();
            Assert.False(string.IsNullOrEmpty(offline.Error));

            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", TestHub.Url);
            var cached = await CoreDataService.Get();
            Assert.True(string.IsNullOrEmpty(cached.Error), cached.Error);
            Assert.Equal("Demo Salon", cached.HomeSalon.Salon.Name);
        }

        [Fact]
        public async Task Unknown_token_is_refused()
        {
            TestHub.NewPhone("zzz999");

            var data = await CoreDataService.Get();

            Assert.Equal("Invalid token", data.Error);
        }
    }
}
