// Replacement of the salon platform's server: `dotnet run --project stubs/BookingHub -- --urls http://127.0.0.1:5080`.
var url = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080";
var app = BookingHub.HubServer.Create(url, Path.Combine(AppContext.BaseDirectory, "hub.json"));
Console.WriteLine($"BookingHub listening on {url}");
app.Run();
