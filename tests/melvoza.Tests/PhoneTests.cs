/*
 * Tests the PhoneSession harness itself on small hand-built pages rather than the app. The tests
 * cover how the screen text is laid out, that Send waits both for async click handlers and for
 * requests nobody awaits, and how back walks popups and then pages. Show starts a bare Application
 * with the page inside a NavigationPage, and PageOf stacks the given views on a page titled Home.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.Maui.Controls;
using Mopups.Pages;
using Mopups.Services;
using Phone;
using Xunit;

namespace melvoza.Tests
{
    public class PhoneTests
    {
        static PhoneSession Show(Page page, out string screen)
        {
            // TextWriter.Null discards the session's log.
            var phone = new PhoneSession(TextWriter.Null);
            // Line endings are normalised so expected strings can use \n on any OS.
            screen = phone.Start(() => new Application { MainPage = new NavigationPage(page) }).ReplaceLineEndings("\n");
            return phone;
        }

        static ContentPage PageOf(params View[] views)
        {
            var stack = new VerticalStackLayout();
            foreach (var view in views) stack.Children.Add(view);
            return new ContentPage { Title = "Home", Content = stack };
        }

        [Fact]
        public void Screen_numbers_inputs_indents_by_depth_and_skips_hidden_elements()
        {
            var card = new Frame { Content = new Label { Text = "Card" } };
            card.GestureRecognizers.Add(new TapGestureRecognizer());
            var hidden = new VerticalStackLayout { IsVisible = false, Children = { new Button { Text = "Secret" } } };

            using var phone = Show(PageOf(new Label { Text = "Hello" }, new Entry { Placeholder = "Name" }, hidden, card, new Button { Text = "Greet" }), out var screen);

            // Labels get no number, while the Entry, the tappable Frame and the Button are
            // numbered 1 to 3 in order. The Frame's label is indented two spaces, and the hidden
            // stack and its button are left out without taking a number.
            Assert.Equal("== ContentPage \"Home\" ==\nLabel \"Hello\"\n[1] Entry (Name)\n[2] Frame\n  Label \"Card\"\n[3] Button \"Greet\"\n", screen);
        }

        [Fact]
        public void Typed_text_and_a_tap_show_once_the_async_handler_is_done()
        {
            var greeting = new Label { Text = "Hello" };
            var name = new Entry { Placeholder = "Name" };
            var greet = new Button { Text = "Greet" };
            // The handler awaits 300 ms before changing the label, so the new text shows only if
            // Send waits for the handler.
            greet.Clicked += async (s, e) => { await Task.Delay(300); greeting.Text = "Hello " + name.Text; };
            using var phone = Show(PageOf(greeting, name, greet), out _);

            Assert.Contains("[1] Entry \"Ann Lee\"", phone.Send("type 1 Ann Lee"));
            Assert.Contains("Label \"Hello Ann Lee\"", phone.Send("tap 2"));
        }

        [Fact]
        public void Settling_waits_for_a_request_that_no_handler_awaits()
        {
            var status = new Label { Text = "loading" };
            var load = new Button { Text = "Load" };
            async Task Load(string url) => status.Text = await new HttpClient().GetStringAsync(url);
            // The Task is discarded, so nothing awaits the request; the label reads "loaded" only
            // if settling also waits for the outstanding HTTP call, which is answered after 500
            // ms.
            load.Clicked += (s, e) => _ = Load(SlowServer());
            using var phone = Show(PageOf(status, load), out _);

            Assert.Contains("Label \"loaded\"", phone.Send("tap 1"));
        }

        [Fact]
        public void Back_closes_the_popup_then_pops_the_page_and_stays_on_the_root()
        {
            var home = new ContentPage { Title = "Home" };
            using var phone = Show(home, out _);
            // Neither push is awaited; the "screen" command below shows their result.
            home.Navigation.PushAsync(new ContentPage { Title = "Details" });
            MopupService.Instance.PushAsync(new PopupPage { Content = new Label { Text = "Sure?" } });

            Assert.StartsWith("== popup PopupPage ==\nLabel \"Sure?\"", phone.Send("screen").ReplaceLineEndings("\n"));
            Assert.StartsWith("== ContentPage \"Details\" ==", phone.Send("back"));
            Assert.StartsWith("== ContentPage \"Home\" ==", phone.Send("back"));
            // On the root page, back pops nothing and reports this instead.
            Assert.Contains("root page", phone.Send("back"));
        }

        /// <summary>A server that answers one request with "loaded" after half a second.</summary>
        static string SlowServer()
        {
            // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _ = Task.Run(async () =>
            {
                using var client = await listener.AcceptTcpClientAsync();
                var stream = client.GetStream();
                // Reads the request once without parsing it, then answers after half a second.
                await stream.ReadAsync(new byte[4096]);
                await Task.Delay(500);
                // Content-Length 6 matches the six bytes of "loaded", and the listener stops after
                // this one client.
                await stream.WriteAsync("HTTP/1.1 200 OK\r\nContent-Length: 6\r\nConnection: close\r\n\r\nloaded"u8.ToArray());
                listener.Stop();
            });
            return $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        }
    }
}
