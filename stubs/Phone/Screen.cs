// The phone host's screen as text: the top popup, or else the current page, one line per visible element indented by
// depth, with its text; each element that takes input gets a number [n]. Containers with nothing to show are collapsed.
using System.Text;
using Microsoft.Maui.Controls;
using Mopups.Pages;
using Mopups.Services;
using ZXing.Net.Maui.Controls;

namespace Phone
{
    public sealed class Screen
    {
        readonly StringBuilder text = new();
        readonly List<Element> inputs = new();
        readonly List<Element> shown = new();

        public string Text => text.ToString();

        /// <summary>The numbered elements: [n] is Inputs[n - 1].</summary>
        public IReadOnlyList<Element> Inputs => inputs;

        /// <summary>Every element on the screen, in print order.</summary>
        public IReadOnlyList<Element> Shown => shown;

        /// <summary>The page the user is on: the main page, or the current page of its navigation.</summary>
        public static Page CurrentPage(Application app)
        {
            var page = app?.MainPage;
            while (page is NavigationPage navigation) page = navigation.CurrentPage;
            return page;
        }

        public static Screen Of(Application app)
        {
            var screen = new Screen();
            var page = MopupService.Instance.PopupStack.LastOrDefault() ?? CurrentPage(app);
            if (page == null)
            {
                screen.text.AppendLine("(nothing on the screen)");
                return screen;
            }
            screen.text.AppendLine($"== {(page is PopupPage ? "popup " : "")}{page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " " + Quote(page.Title))} ==");
            foreach (var child in page.ContentChildren) screen.Add(child, 0);
            return screen;
        }

        void Add(Element element, int depth)
        {
            if (element is VisualElement { IsVisible: false }) return;
            shown.Add(element);
            var detail = Detail(element);
            if (TakesInput(element))
            {
                inputs.Add(element);
                var disabled = element is VisualElement { IsEnabled: false } ? " (disabled)" : "";
                text.Append(' ', depth * 2).AppendLine($"[{inputs.Count}] {element.GetType().Name}{(detail == null ? "" : " " + detail)}{disabled}");
                depth++;
            }
            else if (detail != null)
            {
                text.Append(' ', depth * 2).AppendLine($"{element.GetType().Name} {detail}");
                depth++;
            }
            foreach (var child in Children(element)) Add(child, depth);
        }

        static IEnumerable<Element> Children(Element element) => element switch
        {
            // a label shows its spans' text itself; spans that take taps get their own numbered line
            Label label => label.FormattedText?.Spans.Where(TakesInput) ?? Enumerable.Empty<Element>(),
            VisualElement visual => visual.ContentChildren,
            _ => Enumerable.Empty<Element>(),
        };

        static bool TakesInput(Element element) => element switch
        {
            ITappable or InputView or DatePicker or RefreshView or WebView or CameraBarcodeReaderView => true,
            View view => view.GestureRecognizers.Any(g => g is TapGestureRecognizer or SwipeGestureRecognizer),
            Span span => span.GestureRecognizers.Any(g => g is TapGestureRecognizer),
            _ => false,
        };

        static string Detail(Element element) => element switch
        {
            Label label => Quote(label.FormattedText != null ? label.FormattedText.ToString() : label.Text),
            Span span => Quote(span.Text),
            Button button => Quote(button.Text) ?? button.ImageSource?.ToString(),
            ImageButton button => button.Source?.ToString(),
            Image image => image.Source?.ToString(),
            InputView input => string.IsNullOrEmpty(input.Text) ? $"({input.Placeholder})" : Quote(input.Text),
            CheckBox box => box.IsChecked ? "[x]" : "[ ]",
            DatePicker picker => picker.Date.ToString("yyyy-MM-dd"),
            ActivityIndicator indicator => indicator.IsRunning ? "(running)" : null,
            WebView web => web.Url,
            RefreshView refresh => refresh.IsRefreshing ? "(refreshing)" : null,
            CameraBarcodeReaderView camera => camera.IsDetecting ? "(detecting)" : "(not detecting)",
            _ => null,
        };

        static string Quote(string s) => string.IsNullOrEmpty(s) ? null : "\"" + s.Replace("\r", "").Replace("\n", "\\n") + "\"";
    }
}
