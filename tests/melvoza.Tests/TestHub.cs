using System.Text.Json.Nodes;
using BookingHub;
using Microsoft.Maui.StandIn;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace melvoza.Tests
{
    /// <summary>One hub replacement on a loopback port for the whole run; each test starts with a fresh phone (empty data folder).</summary>
    public static class TestHub
    {
        /// <summary>
        /// Started on first use and then shared by every test; the blocking wait is acceptable
        /// because tests run one at a time.
        /// </summary>
        static readonly Lazy<string> url = new(() => HubServer.StartOnFreePortAsync(HubServer.DefaultDataFile).GetAwaiter().GetResult().Url);

        public static string Url => url.Value;

        /// <summary>A new phone for a brand's build: fresh storage, the hub on this machine, the app's resources.</summary>
        public static App NewPhone(string accountCode = "dem001", string hubUrl = null)
        {
            // These statics are shared by the whole process, which is why test parallelization is
            // turned off for the assembly.
            App.AccountCode = accountCode;
            // When hubUrl is given, the shared hub's Url is not read, so that call does not start
            // it.
            Environment.SetEnvironmentVariable("BOOKINGHUB_URL", hubUrl ?? Url);
            // Each phone gets a new temp folder, so saved data never carries from one test to the
            // next.
            PhoneHost.DataDirectory = Directory.CreateTempSubdirectory("melvoza-test-").FullName;
            PhoneHost.Reporter = (kind, text) => Reports.Add($"[{kind}] {text}");
            Reports.Clear();
            return new App();
        }

        public static List<string> Reports { get; } = new();

        /// <summary>Starts a hub of its own on the data file as <paramref name="change"/> leaves it, and gives its base URL.</summary>
        public static string StartHub(Action<JsonNode> change)
        {
            var data = JsonNode.Parse(File.ReadAllText(HubServer.DefaultDataFile));
            change(data);
            var file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToJsonString());
            return HubServer.StartOnFreePortAsync(file).GetAwaiter().GetResult().Url;
        }

        /// <summary>Starts the app as the phone does and gives its first screen.</summary>
        public static PhoneSession StartApp(out string screen)
        {
            var phone = new PhoneSession(TextWriter.Null);
            screen = phone.Start(() => MauiProgram.CreateMauiApp().CreateApplication());
            return phone;
        }

        /// <summary>The number of the input that shows the text (the line itself or the input it sits in).</summary>
        public static string Input(string screen, string text)
        {
            var lines = screen.Split('\n');
            // The text must appear on the screen. Otherwise FindIndex gives -1 and the indexing
            // below throws.
            var at = Array.FindIndex(lines, l => l.Contains(text));
            var indent = lines[at].Length - lines[at].TrimStart().Length;
            // Walks up to the nearest "[n]" line indented no deeper than the match. For example,
            // "[4] Entry" above a deeper "(MM / YY)" line gives "4".
            for (var i = at; i >= 0; i--)
                if (lines[i].TrimStart().StartsWith('[') && lines[i].Length - lines[i].TrimStart().Length <= indent)
                    return lines[i].Trim().Split(']')[0].TrimStart('[');
            return null;
        }

        /// <summary>Fills in the card form's new card (below the saved cards' buttons), maybe to be saved, and makes the payment.</summary>
        public static string PayWithNewCard(PhoneSession phone, string form, string number, bool save = false)
        {
            // All input numbers are read from form, the screen as it was before any typing.
            phone.Send($"type {Input(form, "(1234-1234-1234-1234)")} {number}");
            phone.Send($"type {Input(form, "(MM / YY)")} 12/30");
            phone.Send($"type {Input(form, "(123)")} 123");
            if (save)
                phone.Send("check " + Input(form, "CheckBox"));
            return phone.Send("tap " + Input(form, "MAKE PAYMENT"));
        }
    }
}
