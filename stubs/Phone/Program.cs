// The phone host: sets a brand's build values, starts the hub replacement and the app as the phone OS does, then plays
// the phone on the console. `dotnet run --project stubs/Phone -- [--account CODE] [--directory] [--menu] [--alt-salon-popup] [--location LAT,LON] [--data DIR]`
using System.Globalization;
using BookingHub;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.StandIn;
using Phone;

for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--account" when i + 1 < args.Length: melvoza.App.AccountCode = args[++i]; break;
        case "--directory": melvoza.App.IsJALMETRAApp = true; break;
        case "--menu": melvoza.App.mainPageType = melvoza.App.MainPageType.MENU; break;
        case "--alt-salon-popup": melvoza.App.mySalonPopUpType = melvoza.App.MySalonPopUpType.ALT; break;
        case "--location" when i + 1 < args.Length && ParseLocation(args[++i]) is { } location: PhoneHost.Location = location; break;
        case "--data" when i + 1 < args.Length: PhoneHost.DataDirectory = args[++i]; break;
        default:
            Console.Error.WriteLine("usage: dotnet run --project stubs/Phone -- [--account CODE] [--directory] [--menu] [--alt-salon-popup] [--location LAT,LON] [--data DIR]");
            return 2;
    }
}

Microsoft.AspNetCore.Builder.WebApplication hub = null;
if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("BOOKINGHUB_URL")))
{
    Directory.CreateDirectory(PhoneHost.DataDirectory);   // the hub keeps what the app changes there, as the phone keeps its log-in
    (hub, var url) = HubServer.StartOnFreePortAsync(HubServer.DefaultDataFile, Path.Combine(PhoneHost.DataDirectory, "hub-state.json")).GetAwaiter().GetResult();
    Environment.SetEnvironmentVariable("BOOKINGHUB_URL", url);
    Console.WriteLine($"[hub] BookingHub on {url}");
}

Func<Application> createApp = () => melvoza.MauiProgram.CreateMauiApp().CreateApplication();
using (var phone = new PhoneSession(Console.Out))
{
    phone.Start(createApp);
    phone.Run(Console.In);
}
hub?.StopAsync().GetAwaiter().GetResult();
hub?.DisposeAsync().AsTask().GetAwaiter().GetResult();
return 0;

static Location ParseLocation(string text)
{
    var parts = text.Split(',');
    return parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
        && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon) ? new Location(lat, lon) : null;
}
