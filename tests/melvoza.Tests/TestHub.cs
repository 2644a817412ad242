using BookingHub;
using Microsoft.Maui.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace melvoza.Tests
{
    /// <summary>One hub replacement on a loopback port for the whole run; each test starts with a fresh phone (empty data folder).</summary>
    public static class TestHub
    {
        static readonly Lazy<string> url = new(() => HubServer.StartOnFreePortAsync(HubServer.DefaultDataFile).GetAwaiter().GetResult().Url);

        public static string Url => url.Value;

        /// <summary>A new phone for a brand's build: fresh storage, the hub on this machine, the app's resources.</summary>
        public static App NewPhone(string accountCode = "dem001", string hubUrl = null)
        {
            App.AccountCode = accountCode;
            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", hubUrl ?? Url);
            PhoneHost.DataDirectory = Directory.CreateTempSubdirectory("melvoza-test-").FullName;
            PhoneHost.Reporter = (kind, text) => Reports.Add($"[{kind}] {text}");
            Reports.Clear();
            return new App();
        }

        public static List<string> Reports { get; } = new();
    }
}
