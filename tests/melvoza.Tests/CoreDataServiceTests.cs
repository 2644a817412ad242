/*
 * Loads the app's core data through CoreDataService.Get for different account codes passed to
 * TestHub.NewPhone, and checks the salon, team, services, courses, sundries and gift cards that
 * come back. Other tests cover a two-salon tenant that needs a stored salon choice, an unknown
 * token, and hubs that can't be reached or whose refresh fails. Those hubs are switched in through
 * the BOOKINGHUB_URL environment variable and TestHub.StartHub, which edits the hub's JSON. A
 * colour string is parsed under a German culture that is put back in a finally block.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using melvoza.Services;
using Microsoft.Maui.Controls;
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
            // OrderByDescending removes any dependence on category order: "Hot drinks" sorts after
            // "Cold drinks", so descending order puts it first.
            Assert.Equal(new[] { "Hot drinks", "Cold drinks" }, data.HomeSalon.Sundries.SundriesCategories.Select(c => c.Title).OrderByDescending(t => t));
            Assert.Equal(3, data.GiftCards.Denomination.Count);
            // Loading also sets the app-wide Currency resource, which is read here from
            // Application.Current.
            Assert.Equal("£", Microsoft.Maui.Controls.Application.Current.Resources["Currency"]);
        }

        [Fact]
        public async Task Two_salon_tenant_asks_for_a_salon_then_loads_the_stored_one()
        {
            TestHub.NewPhone("siq001");

            var first = await CoreDataService.Get();
            // With two salons and none stored, Get returns the error "selectsalon" instead of
            // data.
            Assert.Equal("selectsalon", first.Error);

            // Storing a salon ID is what lets the next Get load that salon.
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
            // Even though the data loaded a moment ago, the failed check is reported as an error.
            var offline = await CoreDataService.Get();
            Assert.False(string.IsNullOrEmpty(offline.Error));

            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", TestHub.Url);
            // Once the hub can be reached again, the same call loads without an error.
            var cached = await CoreDataService.Get();
            Assert.True(string.IsNullOrEmpty(cached.Error), cached.Error);
            Assert.Equal("Demo Salon", cached.HomeSalon.Salon.Name);
        }

        [Fact]
        public async Task New_hub_data_that_failed_to_load_is_fetched_on_the_next_load()
        {
            TestHub.NewPhone("dem001");
            Assert.Equal("Demo Salon", (await CoreDataService.Get()).HomeSalon.Salon.Name);

            // the hub's data is updated days later: at first its salon does not load, then it comes renamed
            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", TestHub.StartHub(d => { d["tenants"][0]["refreshedOn"] = "2026/12/05 09:00:00"; d["tenants"][0]["salons"] = new JsonArray(); }));
            Assert.False(string.IsNullOrEmpty((await CoreDataService.Get()).Error));

            // The second hub keeps the same refreshedOn, so seeing the renamed salon shows that
            // the failed refresh was not treated as already loaded.
            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", TestHub.StartHub(d => { d["tenants"][0]["refreshedOn"] = "2026/12/05 09:00:00"; d["tenants"][0]["salons"][0]["Name"] = "Demo Salon Bath"; }));
            Assert.Equal("Demo Salon Bath", (await CoreDataService.Get()).HomeSalon.Salon.Name);
        }

        [Fact]
        public async Task Noc_points_message_keeps_every_line_after_its_title()
        {
            // Adds a noc001 tenant whose one salon has a three-line AboutUs text.
            TestHub.NewPhone("noc001", TestHub.StartHub(d => d["tenants"].AsArray().Add(new JsonObject
            {
                ["token"] = "<API_TOKEN_NOC001>", ["accountCode"] = "noc001", ["like"] = "dem001",
                ["salons"] = new JsonArray(new JsonObject { ["SalonID"] = "d1a7c0de-0001-4000-8000-000000000001", ["AboutUs"] = "Earn points\nOne a visit\nTen for a free cut" }),
            })));

            var settings = (await CoreDataService.Get()).Settings;

            // The first line of AboutUs becomes the title, and every line after it, still joined
            // by \n, becomes the message.
            Assert.Equal(("Earn points", "One a visit\nTen for a free cut"), (settings.NocPointTitle, settings.NocPointMessage));
        }

        [Fact]
        public void Legacy_colour_keeps_its_opacity_on_a_phone_in_German()
        {
            TestHub.NewPhone();
            var culture = CultureInfo.CurrentCulture;
            // German writes decimals with a comma, so the 0.5 in the rgba string must be read as
            // one half regardless of the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                CoreDataService.SetAppColor("Primary", "rgba(255,0,0,0.5)");
            }
            finally
            {
                // Restoring the culture in finally keeps a failing SetAppColor from leaving later
                // tests running in German.
                CultureInfo.CurrentCulture = culture;
            }

            // The last argument compares the float alpha to two decimal places.
            Assert.Equal(0.5f, ((Microsoft.Maui.Graphics.Color)Application.Current.Resources["Primary"]).Alpha, 2);
        }

        [Fact]
        public async Task Unknown_token_is_refused()
        {
            TestHub.NewPhone("zzz999");

            var data = await CoreDataService.Get();

            // An account code the hub doesn't know gives "Invalid token" as the error.
            Assert.Equal("Invalid token", data.Error);
        }
    }
}
