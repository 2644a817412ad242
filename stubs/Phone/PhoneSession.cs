// The phone host's session: starts the app on the UI loop, waits until its work has settled, prints the screen and
// plays the user's commands on it. The console program and the tests drive it alike.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.StandIn;
using Mopups.Services;
using Plugin.LocalNotification;
using ZXing.Net.Maui.Controls;

namespace Phone
{
    public sealed class PhoneSession : IDisposable
    {
        static readonly TimeSpan SettleTimeout = TimeSpan.FromSeconds(10);

        readonly TextWriter output;
        readonly StringBuilder printed = new();
        readonly SynchronizationContext previousContext = SynchronizationContext.Current;
        Application app;
        Screen screen;

        /// <param name="output">Where screens, device calls and errors are printed.</param>
        public PhoneSession(TextWriter output)
        {
            this.output = output;
            PhoneHost.Reporter = (kind, text) => Print($"[{kind}] {text}");
            UiLoop.UnhandledException += PrintException;
        }

        /// <summary>Makes this thread the main thread, creates and starts the app on it (without the popups an app before it left open), and returns the first screen.</summary>
        public string Start(Func<Application> createApp)
        {
            HttpRequests.Watch();
            UiLoop.Post(() =>
            {
                foreach (var popup in MopupService.Instance.PopupStack) _ = MopupService.Instance.RemovePageAsync(popup, false);
                app = createApp();
                app.SendStart();
            });
            return Settle();
        }

        /// <summary>Plays one command and returns what it printed (device calls, errors, the screen).</summary>
        public string Send(string command)
        {
            lock (printed) printed.Clear();
            try
            {
                var action = Parse(command.Trim());
                if (action != null) UiLoop.Post(action);
            }
            catch (CommandError e)
            {
                Print("? " + e.Message);
            }
            return Settle();
        }

        /// <summary>Reads commands a line at a time until quit or the end of input; the app's work goes on in between.</summary>
        public void Run(TextReader input)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (var line = input.ReadLine(); line != null; line = input.ReadLine()) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (true)
            {
                string line = null;
                UiLoop.RunUntil(() => lines.TryTake(out line) || lines.IsCompleted, TimeSpan.FromMinutes(1));
                if (line == null && lines.IsCompleted || line?.Trim() == "quit") return;
                if (string.IsNullOrWhiteSpace(line)) continue;
                Print("> " + line.Trim());
                Send(line);
            }
        }

        public void Dispose()
        {
            UiLoop.UnhandledException -= PrintException;
            UiLoop.Detach();
            SynchronizationContext.SetSynchronizationContext(previousContext);
        }

        /// <summary>Runs the UI loop until nothing is queued, no async handler runs and no request is in flight (or 10 s pass), then prints the screen.</summary>
        string Settle()
        {
            var quiet = 0;
            UiLoop.RunUntil(() => (quiet = UiLoop.IsBusy || HttpRequests.Recent ? 0 : quiet + 1) > 3, SettleTimeout);
            if (quiet <= 3) Print($"(still working after {SettleTimeout.TotalSeconds:0} s)");
            screen = Screen.Of(app);
            Print(screen.Text.TrimEnd());
            lock (printed) return printed.ToString();
        }

        Action Parse(string command)
        {
            var verb = command.Split(' ')[0];
            var rest = command.Substring(verb.Length).Trim();
            switch (verb)
            {
                case "screen": return null;
                case "tap": return Tap(Numbered<Element>(rest, "something to tap"));
                case "type":
                {
                    var input = Numbered<InputView>(rest.Split(' ')[0], "an entry");
                    var text = rest.Substring(rest.Split(' ')[0].Length).TrimStart();
                    return () => input.Text = text;
                }
                case "done":
                    return Numbered<InputView>(rest, "an entry") switch
                    {
                        Entry entry => entry.SendCompleted,
                        Editor editor => editor.SendCompleted,
                        _ => throw new CommandError($"[{rest}] has no Completed"),
                    };
                case "check": return Tap(Numbered<CheckBox>(rest, "a check box"));
                case "date":
                {
                    var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var picker = Numbered<DatePicker>(parts.FirstOrDefault(), "a date picker");
                    if (parts.Length != 2 || !DateTime.TryParseExact(parts[1], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        throw new CommandError("date N YYYY-MM-DD");
                    return () => picker.Date = date;
                }
                case "back": return Back;
                case "scan":
                {
                    var camera = OnScreen<CameraBarcodeReaderView>("camera barcode reader");
                    if (!camera.IsDetecting) throw new CommandError("the camera is not detecting");
                    return () => camera.SendBarcodeDetected(rest);
                }
                case "photo":
                    PhoneHost.PickedPhoto = rest.Length == 0 ? null : rest;
                    return null;
                case "go":
                {
                    var web = OnScreen<WebView>("web view");
                    return () => web.SendNavigation(rest);
                }
                case "notification":
                {
                    var center = (LocalNotificationCenter)LocalNotificationCenter.Current;
                    if (!int.TryParse(rest, out var id) || !center.Shown.Contains(id)) throw new CommandError($"no notification #{rest} shown");
                    return center.SendTapped;
                }
                default:
                    throw new CommandError($"unknown command '{verb}' (tap N, type N TEXT, done N, check N, date N YYYY-MM-DD, back, scan TEXT, photo PATH, go URL, notification N, screen, quit)");
            }
        }

        static Action Tap(Element element)
        {
            if (element is VisualElement { IsEnabled: false }) throw new CommandError($"{element.GetType().Name} is disabled");
            return element switch
            {
                ITappable tappable => () => tappable.SendTapped(),
                RefreshView refresh => refresh.SendRefresh,
                Span span => () => { foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>()) tap.SendTapped(span.Parent?.Parent as View); },
                View view when view.GestureRecognizers.Any(g => g is TapGestureRecognizer or SwipeGestureRecognizer) => () =>
                {
                    var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    foreach (var tap in taps) tap.SendTapped(view);
                    if (taps.Count == 0)
                        foreach (var swipe in view.GestureRecognizers.OfType<SwipeGestureRecognizer>()) swipe.SendSwiped(view, swipe.Direction);
                },
                _ => throw new CommandError($"{element.GetType().Name} takes no tap"),
            };
        }

        /// <summary>The Android back button: the top popup first, else the current page, which pops unless it handles it.</summary>
        void Back()
        {
            var popup = MopupService.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed()) _ = MopupService.Instance.RemovePageAsync(popup);
                return;
            }
            var page = Screen.CurrentPage(app);
            if (page == null || page.SendBackButtonPressed()) return;
            if (page.Navigation.NavigationStack.Count > 1) _ = page.Navigation.PopAsync();
            else Print("(back on the root page: the phone would close the app)");
        }

        T Numbered<T>(string number, string what) where T : Element
        {
            if (!int.TryParse(number, out var n) || n < 1 || n > screen.Inputs.Count) throw new CommandError($"no [{number}] on the screen");
            return screen.Inputs[n - 1] as T ?? throw new CommandError($"[{n}] is a {screen.Inputs[n - 1].GetType().Name}, not {what}");
        }

        T OnScreen<T>(string what) where T : Element =>
            screen.Shown.OfType<T>().FirstOrDefault() ?? throw new CommandError($"no {what} on the screen");

        void PrintException(Exception e) => Print($"[exception] {e}");

        void Print(string line)
        {
            lock (printed)
            {
                printed.AppendLine(line);
                output.WriteLine(line);
            }
        }

        sealed class CommandError(string message) : Exception(message);
    }

    /// <summary>Counts the HTTP requests in flight, from HttpClient's diagnostic events.</summary>
    static class HttpRequests
    {
        static int inFlight;
        static IDisposable subscription;

        static long lastStop;

        public static int InFlight => Volatile.Read(ref inFlight);

        /// <summary>A request is in flight, or ended so lately that the code awaiting it may not have gone on yet.</summary>
        public static bool Recent => InFlight > 0 || Environment.TickCount64 - Interlocked.Read(ref lastStop) < 150;

        public static void Watch() => subscription ??= DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name != "HttpHandlerDiagnosticListener") return;
            listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") { Interlocked.Exchange(ref lastStop, Environment.TickCount64); Interlocked.Decrement(ref inFlight); }
            }));
        }));

        sealed class Observer<T>(Action<T> next) : IObserver<T>
        {
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
