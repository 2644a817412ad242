// Stand-in for MAUI's views: text, buttons, images, input, indicators, web view, gestures, brushes and shapes.
// They hold their state and raise their events; the phone host shows them as text and plays the user's taps.
using System.Windows.Input;

namespace Microsoft.Maui.Controls
{
    public interface IFontElement { }

    [ContentProperty(nameof(Text))]
    public class Label : View, IPadding, IFontElement
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Of<Label, string>(nameof(Text));
        public static readonly BindableProperty FormattedTextProperty = BindableProperty.Of<Label, FormattedString>(nameof(FormattedText), null, (l, o, n) => { l.ReleaseChild(o); l.AdoptChild(n); });
        public static readonly BindableProperty TextColorProperty = BindableProperty.Of<Label, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Of<Label, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Of<Label, string>(nameof(FontFamily));
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Of<Label, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Of<Label, TextAlignment>(nameof(HorizontalTextAlignment));
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Of<Label, TextAlignment>(nameof(VerticalTextAlignment));
        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Of<Label, LineBreakMode>(nameof(LineBreakMode), LineBreakMode.WordWrap);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<Label, Thickness>(nameof(Padding));
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Of<Label, int>(nameof(MaxLines), -1);
        public static readonly BindableProperty LineHeightProperty = BindableProperty.Of<Label, double>(nameof(LineHeight), -1.0);
        public static readonly BindableProperty TextTypeProperty = BindableProperty.Of<Label, TextType>(nameof(TextType));
        public static readonly BindableProperty TextDecorationsProperty = BindableProperty.Of<Label, TextDecorations>(nameof(TextDecorations));
        public static readonly BindableProperty CharacterSpacingProperty = BindableProperty.Of<Label, double>(nameof(CharacterSpacing));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
        public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
        public TextType TextType { get => (TextType)GetValue(TextTypeProperty); set => SetValue(TextTypeProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }

        public override IEnumerable<Element> ContentChildren => FormattedText == null ? Enumerable.Empty<Element>() : new[] { FormattedText };
    }

    [ContentProperty(nameof(Spans))]
    public class FormattedString : Element
    {
        public FormattedString() => Spans = new ElementChildren<Span>(this);
        public IList<Span> Spans { get; }
        public override IReadOnlyList<Element> LogicalChildren => Spans.ToList();
        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
        public static implicit operator FormattedString(string text) => new() { Spans = { new Span { Text = text } } };
    }

    [ContentProperty(nameof(Text))]
    public class Span : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Of<Span, string>(nameof(Text));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Of<Span, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Of<Span, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Of<Span, string>(nameof(FontFamily));
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Of<Span, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty TextDecorationsProperty = BindableProperty.Of<Span, TextDecorations>(nameof(TextDecorations));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    /// <summary>Something the user can tap on the phone host's screen.</summary>
    public interface ITappable
    {
        /// <summary>Plays a tap; returns false when the element does not take it (disabled, nothing wired).</summary>
        bool SendTapped();
    }

    public class Button : View, IPadding, IFontElement, ITappable
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Of<Button, string>(nameof(Text));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Of<Button, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Of<Button, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Of<Button, string>(nameof(FontFamily));
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Of<Button, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty FontAutoScalingEnabledProperty = BindableProperty.Of<Button, bool>(nameof(FontAutoScalingEnabled), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Of<Button, int>(nameof(CornerRadius), -1);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Of<Button, Color>(nameof(BorderColor));
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Of<Button, double>(nameof(BorderWidth), -1.0);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<Button, Thickness>(nameof(Padding));
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Of<Button, ImageSource>(nameof(ImageSource));
        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Of<Button, LineBreakMode>(nameof(LineBreakMode), LineBreakMode.NoWrap);
        public static readonly BindableProperty CommandProperty = BindableProperty.Of<Button, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Of<Button, object>(nameof(CommandParameter));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public bool FontAutoScalingEnabled { get => (bool)GetValue(FontAutoScalingEnabledProperty); set => SetValue(FontAutoScalingEnabledProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        /// <summary>
        /// Pressed and Released are raised here before Clicked on every call, unlike MAUI, whose
        /// SendClicked raises neither.
        /// </summary>
        public void SendClicked()
        {
            Pressed?.Invoke(this, EventArgs.Empty);
            Released?.Invoke(this, EventArgs.Empty);
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }

        public bool SendTapped()
        {
            if (!IsEnabled) return false;
            SendClicked();
            return true;
        }
    }

    public class ImageButton : View, IPadding, ITappable
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Of<ImageButton, ImageSource>(nameof(Source));
        public static readonly BindableProperty AspectProperty = BindableProperty.Of<ImageButton, Aspect>(nameof(Aspect));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Of<ImageButton, int>(nameof(CornerRadius), -1);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<ImageButton, Thickness>(nameof(Padding));
        public static readonly BindableProperty CommandProperty = BindableProperty.Of<ImageButton, ICommand>(nameof(Command));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        public bool SendTapped()
        {
            if (!IsEnabled) return false;
            Pressed?.Invoke(this, EventArgs.Empty);
            Released?.Invoke(this, EventArgs.Empty);
            Clicked?.Invoke(this, EventArgs.Empty);
            // The command gets null here because this stub has no CommandParameter; MAUI's
            // ImageButton has a bindable CommandParameter and passes it to the command.
            if (Command?.CanExecute(null) == true) Command.Execute(null);
            return true;
        }
    }

    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };
        public virtual bool IsEmpty => false;

        public static implicit operator ImageSource(string source) =>
            source == null ? null : Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? FromUri(uri) : FromFile(source);

        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public override string ToString() => File;
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }
        public override bool IsEmpty => Uri == null;
        public override string ToString() => Uri?.ToString();
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
        /// <summary>
        /// IsEmpty is inherited as a fixed false here, even with no Stream set, unlike MAUI, where
        /// a StreamImageSource is empty when its Stream is null.
        /// </summary>
        public override string ToString() => "(picture)";
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Of<Image, ImageSource>(nameof(Source));
        public static readonly BindableProperty AspectProperty = BindableProperty.Of<Image, Aspect>(nameof(Aspect));
        public static readonly BindableProperty IsAnimationPlayingProperty = BindableProperty.Of<Image, bool>(nameof(IsAnimationPlaying));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsAnimationPlaying { get => (bool)GetValue(IsAnimationPlayingProperty); set => SetValue(IsAnimationPlayingProperty, value); }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public abstract class InputView : View, IFontElement
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Of<InputView, string>(nameof(Placeholder));
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Of<InputView, Color>(nameof(PlaceholderColor));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Of<InputView, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Of<InputView, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Of<InputView, string>(nameof(FontFamily));
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Of<InputView, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Of<InputView, Keyboard>(nameof(Keyboard));
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Of<InputView, int>(nameof(MaxLength), int.MaxValue);
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Of<InputView, bool>(nameof(IsReadOnly));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Of<Entry, bool>(nameof(IsPassword));
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Of<Entry, ReturnType>(nameof(ReturnType));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Of<Entry, TextAlignment>(nameof(HorizontalTextAlignment));
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Of<Entry, TextAlignment>(nameof(VerticalTextAlignment));
        public static readonly BindableProperty ClearButtonVisibilityProperty = BindableProperty.Of<Entry, int>(nameof(ClearButtonVisibility));
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        /// <summary>
        /// This is a plain int in this stub, where MAUI uses the ClearButtonVisibility enum, so any
        /// integer is accepted.
        /// </summary>
        public int ClearButtonVisibility { get => (int)GetValue(ClearButtonVisibilityProperty); set => SetValue(ClearButtonVisibilityProperty, value); }
        public event EventHandler Completed;

        /// <summary>The user presses the keyboard's return key.</summary>
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class Editor : InputView
    {
        public static readonly BindableProperty AutoSizeProperty = BindableProperty.Of<Editor, int>(nameof(AutoSize));
        /// <summary>
        /// This is a plain int in this stub, where MAUI uses the EditorAutoSizeOption enum, so any
        /// integer is accepted.
        /// </summary>
        public int AutoSize { get => (int)GetValue(AutoSizeProperty); set => SetValue(AutoSizeProperty, value); }
        public event EventHandler Completed;
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(DateTime oldDate, DateTime newDate) { OldDate = oldDate; NewDate = newDate; }
        public DateTime OldDate { get; }
        public DateTime NewDate { get; }
    }

    public class DatePicker : View, IFontElement
    {
        /// <summary>
        /// The default DateTime.Today is read once, when the type is first used, and Date is not
        /// held between MinimumDate and MaximumDate. MAUI works out the default on each new picker
        /// and coerces Date into that range.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePicker), DateTime.Today, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)));
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Of<DatePicker, DateTime>(nameof(MinimumDate), new DateTime(1900, 1, 1));
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Of<DatePicker, DateTime>(nameof(MaximumDate), new DateTime(2100, 12, 31));
        public static readonly BindableProperty FormatProperty = BindableProperty.Of<DatePicker, string>(nameof(Format), "d");
        public static readonly BindableProperty TextColorProperty = BindableProperty.Of<DatePicker, Color>(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Of<DatePicker, double>(nameof(FontSize), 14.0);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Of<DatePicker, string>(nameof(FontFamily));
        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
        public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public event EventHandler<DateChangedEventArgs> DateSelected;
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool value) => Value = value;
        public bool Value { get; }
    }

    public class CheckBox : View, ITappable
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CheckBox)b).CheckedChanged?.Invoke(b, new CheckedChangedEventArgs((bool)n)));
        public static readonly BindableProperty ColorProperty = BindableProperty.Of<CheckBox, Color>(nameof(Color));
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        public bool SendTapped()
        {
            if (!IsEnabled) return false;
            IsChecked = !IsChecked;
            return true;
        }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Of<ActivityIndicator, bool>(nameof(IsRunning));
        public static readonly BindableProperty ColorProperty = BindableProperty.Of<ActivityIndicator, Color>(nameof(Color));
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Of<BoxView, Color>(nameof(Color));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Of<BoxView, CornerRadius>(nameof(CornerRadius));
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    // ---- web view ----

    public abstract class WebViewSource : BindableObject
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
        public static implicit operator WebViewSource(Uri url) => new UrlWebViewSource { Url = url?.AbsoluteUri };
    }

    public class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
        public override string ToString() => Url;
    }

    public class HtmlWebViewSource : WebViewSource
    {
        public string Html { get; set; }
        public string BaseUrl { get; set; }
        public override string ToString() => "(html page)";
    }

    public enum WebNavigationEvent { Back = 1, Forward, NewPage, Refresh }
    public enum WebNavigationResult { Success = 1, Cancel, Timeout, Failure }

    public class WebNavigationEventArgs : EventArgs
    {
        protected WebNavigationEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) { NavigationEvent = navigationEvent; Source = source; Url = url; }
        public WebNavigationEvent NavigationEvent { get; }
        public WebViewSource Source { get; }
        public string Url { get; }
    }

    public class WebNavigatingEventArgs : WebNavigationEventArgs
    {
        public WebNavigatingEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url) : base(navigationEvent, source, url) { }
        public bool Cancel { get; set; }
    }

    public class WebNavigatedEventArgs : WebNavigationEventArgs
    {
        public WebNavigatedEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url, WebNavigationResult result) : base(navigationEvent, source, url) => Result = result;
        public WebNavigationResult Result { get; }
    }

    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Of<WebView, WebViewSource>(nameof(Source), null, (w, o, n) => w.SourceChanged(n));
        public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool CanGoBack { get; private set; }
        /// <summary>
        /// This is always false in this stub. MAUI reports whether the platform web view has a page
        /// to go forward to.
        /// </summary>
        public bool CanGoForward => false;
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        /// <summary>The page the web view shows now.</summary>
        public string Url { get; private set; }

        bool navigatingFromSource;

        void SourceChanged(WebViewSource source)
        {
            if (navigatingFromSource) return;
            SendNavigation(source?.ToString(), WebNavigationEvent.NewPage);
        }

        /// <summary>The page in the web view goes to <paramref name="url"/> (a link, a redirect, a form post).</summary>
        public bool SendNavigation(string url, WebNavigationEvent kind = WebNavigationEvent.NewPage)
        {
            var source = new UrlWebViewSource { Url = url };
            var args = new WebNavigatingEventArgs(kind, source, url);
            Navigating?.Invoke(this, args);
            if (args.Cancel) return false;
            // Once any page has been shown, CanGoBack stays true here, even after Reload sends the
            // same URL again. MAUI reflects the platform's real history.
            CanGoBack = Url != null;
            Url = url;
            // Navigated always reports Success here, because nothing is loaded. MAUI reports the
            // real outcome, such as Failure or Timeout.
            Navigated?.Invoke(this, new WebNavigatedEventArgs(kind, source, url, WebNavigationResult.Success));
            return true;
        }

        /// <summary>
        /// This does nothing in this stub: Url, CanGoBack and the events stay as they are. MAUI's
        /// GoBack moves the platform web view back one page.
        /// </summary>
        public void GoBack() { }
        public void Reload() => SendNavigation(Url, WebNavigationEvent.Refresh);
        /// <summary>
        /// No script runs here, and the result is always null. MAUI runs the script in the page and
        /// returns its result as a string.
        /// </summary>
        public Task<string> EvaluateJavaScriptAsync(string script) => Task.FromResult<string>(null);
    }

    // ---- gestures ----

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;
        public object Parameter { get; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Of<TapGestureRecognizer, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Of<TapGestureRecognizer, object>(nameof(CommandParameter));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Of<TapGestureRecognizer, int>(nameof(NumberOfTapsRequired), 1);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler<TappedEventArgs> Tapped;

        /// <summary>
        /// NumberOfTapsRequired is ignored, so each call fires once however many taps are required.
        /// In MAUI the platform counts taps before firing.
        /// </summary>
        public void SendTapped(View sender)
        {
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    public class SwipedEventArgs : EventArgs
    {
        public SwipedEventArgs(object parameter, SwipeDirection direction) { Parameter = parameter; Direction = direction; }
        public object Parameter { get; }
        public SwipeDirection Direction { get; }
    }

    public sealed class SwipeGestureRecognizer : GestureRecognizer
    {
        public SwipeDirection Direction { get; set; }
        public uint Threshold { get; set; } = 100;
        public object CommandParameter { get; set; }
        public ICommand Command { get; set; }
        public event EventHandler<SwipedEventArgs> Swiped;

        /// <summary>
        /// Direction and Threshold are not consulted here, so Swiped and the command fire for
        /// whatever direction is passed.
        /// </summary>
        public void SendSwiped(View sender, SwipeDirection direction)
        {
            Swiped?.Invoke(sender, new SwipedEventArgs(CommandParameter, direction));
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    // ---- brushes and shadow ----

    public abstract class Brush : Element
    {
        public static implicit operator Brush(Color color) => color == null ? null : new SolidColorBrush(color);
        public static Brush Transparent => new SolidColorBrush(Colors.Transparent);
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) => Color = color;
        public Color Color { get; set; }
    }

    public class GradientStop : Element
    {
        public GradientStop() { }
        public GradientStop(Color color, float offset) { Color = color; Offset = offset; }
        public Color Color { get; set; }
        public float Offset { get; set; }
    }

    public abstract class GradientBrush : Brush
    {
        public IList<GradientStop> GradientStops { get; set; } = new List<GradientStop>();
    }

    public class LinearGradientBrush : GradientBrush
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; } = new(1, 1);
    }

    public class Shadow : Element
    {
        public Brush Brush { get; set; }
        public Point Offset { get; set; }
        public float Radius { get; set; } = 10;
        public float Opacity { get; set; } = 1;
    }
}

namespace Microsoft.Maui.Controls.Shapes
{
    public interface IShape { }

    public abstract class Shape : View, IShape
    {
        /// <summary>
        /// Fill, Stroke and StrokeThickness are plain properties in this stub, so bindings, styles
        /// and DynamicResource cannot set them. MAUI backs them with FillProperty, StrokeProperty
        /// and StrokeThicknessProperty.
        /// </summary>
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
    }

    public class RoundRectangle : Shape
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Of<RoundRectangle, CornerRadius>(nameof(CornerRadius));
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class Rectangle : Shape { }
    public class Ellipse : Shape { }

    public class Polygon : Shape
    {
        /// <summary>
        /// Points is a plain list here, with no bindable PointsProperty as in MAUI, so binding or
        /// styling the points is not possible.
        /// </summary>
        public IList<Point> Points { get; set; } = new List<Point>();
    }
}
