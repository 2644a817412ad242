// Stand-in for MAUI's pages, navigation and application: Page, ContentPage, NavigationPage with its stack and
// page lifecycle, Application, Shell, Device, and the view animations (which end at once with their final values).
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.StandIn;

namespace Microsoft.Maui.Controls
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
    }

    public class Page : VisualElement, IPadding
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Of<Page, string>(nameof(Title));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<Page, Thickness>(nameof(Padding));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Of<Page, bool>(nameof(IsBusy));
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Of<Page, ImageSource>(nameof(BackgroundImageSource));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Of<Page, ImageSource>(nameof(IconImageSource));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        /// <summary>True between the page's Appearing and Disappearing.</summary>
        public bool IsShown { get; private set; }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public void SendAppearing()
        {
            if (IsShown) return;
            IsShown = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            ChildAppearing();
            // Gives an unsized page the host's screen size, since no platform lays pages out here.
            if (Width < 0) Allocate(PhoneHost.ScreenWidth, PhoneHost.ScreenHeight);
        }

        public void SendDisappearing()
        {
            if (!IsShown) return;
            ChildDisappearing();
            IsShown = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void ChildAppearing() { }
        internal virtual void ChildDisappearing() { }

        /// <summary>
        /// Only reports the alert to PhoneHost and completes at once. MAUI shows a dialog and
        /// completes when the user dismisses it.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            PhoneHost.Report("alert", $"{title}: {message} [{cancel}]");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Always yields false, as though cancel were chosen, and shows nothing.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            PhoneHost.Report("alert", $"{title}: {message} [{accept}] [{cancel}]");
            return Task.FromResult(false);
        }

        public Microsoft.Maui.Controls.PlatformConfiguration.IPlatformElementConfiguration<T, Page> On<T>() where T : Microsoft.Maui.Controls.PlatformConfiguration.IConfigPlatform
            => new Microsoft.Maui.Controls.PlatformConfiguration.PlatformElementConfiguration<T, Page>(this);
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Of<ContentPage, View>(nameof(Content), null, (p, o, n) => { p.ReleaseChild(o); p.AdoptChild(n); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public override IEnumerable<Element> ContentChildren => Content == null ? Enumerable.Empty<Element>() : new[] { Content };
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) => Page = page;
        public Page Page { get; }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Of<NavigationPage, Color>(nameof(BarBackgroundColor));
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Of<NavigationPage, Color>(nameof(BarTextColor));

        readonly List<Page> stack = new();
        readonly StackNavigation navigation;

        public NavigationPage() => navigation = new StackNavigation(this);
        public NavigationPage(Page root) : this() => Push(root);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
        public Page CurrentPage => stack.LastOrDefault();
        public Page RootPage => stack.FirstOrDefault();
        internal INavigation StackNavigation => navigation;

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(BindableObject page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(BindableObject page, bool value) => page.SetValue(HasBackButtonProperty, value);

        public override IReadOnlyList<Element> LogicalChildren => stack.ToList();
        public override IEnumerable<Element> ContentChildren => CurrentPage == null ? Enumerable.Empty<Element>() : new[] { CurrentPage };

        internal override void ChildAppearing() => CurrentPage?.SendAppearing();
        internal override void ChildDisappearing() => CurrentPage?.SendDisappearing();

        void Push(Page page)
        {
            stack.Add(page);
            AdoptChild(page);
        }

        internal Task PushAsync(Page page)
        {
            if (IsShown) CurrentPage?.SendDisappearing();
            Push(page);
            if (IsShown) page.SendAppearing();
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            return Task.CompletedTask;
        }

        internal Task<Page> PopAsync()
        {
            if (stack.Count <= 1) return Task.FromResult<Page>(null);
            var top = CurrentPage;
            if (IsShown) top.SendDisappearing();
            stack.Remove(top);
            ReleaseChild(top);
            if (IsShown) CurrentPage.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(top));
            if (!UiLoop.IsAttached) return Task.FromResult(top);
            var done = new TaskCompletionSource<Page>();   // the transition ends on the UI loop's next turn, as a real one ends later
            UiLoop.Post(() => done.SetResult(top));
            return done.Task;
        }

        internal Task PopToRootAsync()
        {
            if (stack.Count <= 1) return Task.CompletedTask;
            var top = CurrentPage;
            if (IsShown) top.SendDisappearing();
            foreach (var page in stack.Skip(1).ToList()) { stack.Remove(page); ReleaseChild(page); }
            if (IsShown) CurrentPage.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(top));
            return Task.CompletedTask;
        }

        internal void InsertPageBefore(Page page, Page before)
        {
            var index = stack.IndexOf(before);
            if (index < 0) throw new ArgumentException("before must be in the navigation stack");
            stack.Insert(index, page);
            AdoptChild(page);
        }

        internal void RemovePage(Page page)
        {
            if (ReferenceEquals(page, CurrentPage)) { _ = PopAsync(); return; }
            if (stack.Remove(page)) ReleaseChild(page);
        }

        internal IReadOnlyList<Page> Stack => stack.ToList();
    }

    internal sealed class StackNavigation : INavigation
    {
        readonly NavigationPage owner;
        public StackNavigation(NavigationPage owner) => this.owner = owner;
        public IReadOnlyList<Page> NavigationStack => owner.Stack;
        public IReadOnlyList<Page> ModalStack => Array.Empty<Page>();
        public Task PushAsync(Page page) => owner.PushAsync(page);
        /// <summary>
        /// The animated flag is ignored by every member here.
        /// </summary>
        public Task PushAsync(Page page, bool animated) => owner.PushAsync(page);
        public Task<Page> PopAsync() => owner.PopAsync();
        public Task<Page> PopAsync(bool animated) => owner.PopAsync();
        public Task PopToRootAsync() => owner.PopToRootAsync();
        public Task PopToRootAsync(bool animated) => owner.PopToRootAsync();
        /// <summary>
        /// Modal calls push and pop the ordinary stack, and ModalStack stays empty. MAUI keeps
        /// modal pages on a separate stack shown above the navigation stack.
        /// </summary>
        public Task PushModalAsync(Page page) => owner.PushAsync(page);
        public Task PushModalAsync(Page page, bool animated) => owner.PushAsync(page);
        public Task<Page> PopModalAsync() => owner.PopAsync();
        public Task<Page> PopModalAsync(bool animated) => owner.PopAsync();
        public void InsertPageBefore(Page page, Page before) => owner.InsertPageBefore(page, before);
        public void RemovePage(Page page) => owner.RemovePage(page);
    }

    /// <summary>The navigation an element reaches: its NavigationPage's, else the app's main one.</summary>
    internal static class NavigationLookup
    {
        public static INavigation For(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is NavigationPage np) return np.StackNavigation;
            return (Application.Current?.MainPage as NavigationPage)?.StackNavigation ?? NoNavigation.Instance;
        }

        sealed class NoNavigation : INavigation
        {
            public static readonly NoNavigation Instance = new();
            static Exception Unsupported() => new InvalidOperationException("PushAsync is not supported globally, please use a NavigationPage.");
            public IReadOnlyList<Page> NavigationStack => Array.Empty<Page>();
            public IReadOnlyList<Page> ModalStack => Array.Empty<Page>();
            public Task PushAsync(Page page) => throw Unsupported();
            public Task PushAsync(Page page, bool animated) => throw Unsupported();
            public Task<Page> PopAsync() => Task.FromResult<Page>(null);
            public Task<Page> PopAsync(bool animated) => Task.FromResult<Page>(null);
            public Task PopToRootAsync() => Task.CompletedTask;
            public Task PopToRootAsync(bool animated) => Task.CompletedTask;
            /// <summary>
            /// Throws even for modal pages, whereas MAUI allows PushModalAsync without a
            /// NavigationPage.
            /// </summary>
            public Task PushModalAsync(Page page) => throw Unsupported();
            public Task PushModalAsync(Page page, bool animated) => throw Unsupported();
            public Task<Page> PopModalAsync() => Task.FromResult<Page>(null);
            public Task<Page> PopModalAsync(bool animated) => Task.FromResult<Page>(null);
            public void InsertPageBefore(Page page, Page before) => throw Unsupported();
            public void RemovePage(Page page) { }
        }
    }

    public class Application : Element
    {
        static Application current;
        Page mainPage;

        public Application() => current = this;

        public static Application Current { get => current; set => current = value; }

        /// <summary>True once the host has shown the app (its first page appears then).</summary>
        public bool IsRunning { get; private set; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (ReferenceEquals(mainPage, value)) return;
                var old = mainPage;
                if (IsRunning) old?.SendDisappearing();
                ReleaseChild(old);
                mainPage = value;
                AdoptChild(value);
                if (IsRunning) value?.SendAppearing();
            }
        }

        public override IReadOnlyList<Element> LogicalChildren => mainPage == null ? Array.Empty<Element>() : new Element[] { mainPage };

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        /// <summary>The OS shows the app: its main page appears.</summary>
        public void SendStart()
        {
            IsRunning = true;
            OnStart();
            mainPage?.SendAppearing();
        }

        public void SendSleep() => OnSleep();
        public void SendResume() => OnResume();
    }

    public class ShellNavigationState
    {
        public ShellNavigationState(string location) => Location = new Uri(location, UriKind.RelativeOrAbsolute);
        public Uri Location { get; }
        public static implicit operator ShellNavigationState(string location) => new(location);
    }

    /// <summary>This app navigates with NavigationPage; there is no Shell, so Current stays null.</summary>
    public class Shell : Page
    {
        public static Shell Current => Application.Current?.MainPage as Shell;
        /// <summary>
        /// Ignores the route and completes at once, where MAUI's Shell would navigate to it.
        /// </summary>
        public Task GoToAsync(ShellNavigationState state) => Task.CompletedTask;
        public Task GoToAsync(ShellNavigationState state, bool animate) => Task.CompletedTask;
    }

    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
        /// <summary>
        /// Fixed to a phone on Android whatever the host, unlike MAUI, which reports the running
        /// device.
        /// </summary>
        public static TargetIdiom Idiom => TargetIdiom.Phone;
        public static string RuntimePlatform => Android;

        public static void BeginInvokeOnMainThread(Action action) => UiLoop.Post(action);

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            UiLoop.PostDelayed(interval, () =>
            {
                if (callback()) StartTimer(interval, callback);
            });
        }

        public static Task InvokeOnMainThreadAsync(Action action) => Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(action);

        /// <summary>
        /// The target type or element is ignored, and each name maps to one fixed size. In MAUI the
        /// result depends on the platform.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType) => NamedSizes.Of(size);
        public static double GetNamedSize(NamedSize size, Element targetElement) => NamedSizes.Of(size);
    }

    public static class NamedSizes
    {
        public static double Of(NamedSize size) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Header => 14, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14,
        };
    }

    /// <summary>Animations end at once with their final values (on the UI loop's next turn, as a real one ends later).</summary>
    public static class ViewExtensions
    {
        static Task<bool> Done()
        {
            if (!UiLoop.IsAttached) return Task.FromResult(false);
            var done = new TaskCompletionSource<bool>();
            UiLoop.Post(() => done.SetResult(false));
            return done.Task;
        }
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null) { view.Scale = scale; return Done(); }
        public static Task<bool> ScaleXTo(this VisualElement view, double scale, uint length = 250, Easing easing = null) { view.ScaleX = scale; return Done(); }
        public static Task<bool> ScaleYTo(this VisualElement view, double scale, uint length = 250, Easing easing = null) { view.ScaleY = scale; return Done(); }
        public static Task<bool> RelScaleTo(this VisualElement view, double dscale, uint length = 250, Easing easing = null) { view.Scale += dscale; return Done(); }
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null) { view.Opacity = opacity; return Done(); }
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null) { view.TranslationX = x; view.TranslationY = y; return Done(); }
        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) { view.Rotation = rotation; return Done(); }
        public static Task<bool> RelRotateTo(this VisualElement view, double drotation, uint length = 250, Easing easing = null) { view.Rotation += drotation; return Done(); }
        public static Task<bool> RotateXTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) { view.RotationX = rotation; return Done(); }
        public static Task<bool> RotateYTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) { view.RotationY = rotation; return Done(); }
        /// <summary>
        /// Empty, since every animation here has already set its final value; MAUI stops the view's
        /// running animations.
        /// </summary>
        public static void CancelAnimations(this VisualElement view) { }
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration
{
    public interface IConfigPlatform { }
    public sealed class iOS : IConfigPlatform { }
    public sealed class Android : IConfigPlatform { }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        TElement Element { get; }
    }

    internal sealed class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement>
        where TPlatform : IConfigPlatform where TElement : Element
    {
        public PlatformElementConfiguration(TElement element) => Element = element;
        public TElement Element { get; }
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific
{
    using FormsElement = Microsoft.Maui.Controls.Page;

    public static class Page
    {
        /// <summary>
        /// Ignores value and returns the configuration unchanged; MAUI records whether the page
        /// uses the safe area.
        /// </summary>
        public static IPlatformElementConfiguration<iOS, FormsElement> SetUseSafeArea(this IPlatformElementConfiguration<iOS, FormsElement> config, bool value) => config;
        /// <summary>
        /// Always zero insets, where MAUI gives the device's safe-area insets.
        /// </summary>
        public static Thickness SafeAreaInsets(this IPlatformElementConfiguration<iOS, FormsElement> config) => new(0);
    }
}

namespace Microsoft.Maui.Controls.Internals
{
    /// <summary>Marks code kept for the platform's own use.</summary>
    public sealed class PreserveAttribute : Attribute { }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public interface ILifecycleBuilder { }
}

namespace Microsoft.Maui.Platform
{
    /// <summary>The platform's native view behind a control (none here).</summary>
    public class PlatformView { }
}

namespace Microsoft.Maui.Handlers
{
    using Microsoft.Maui.Controls;

    /// <summary>What the app sets on the platform web view (an Android WebView's settings).</summary>
    public class PlatformWebViewSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public class PlatformWebView
    {
        public PlatformWebViewSettings Settings { get; } = new();
    }

    public class PropertyMapper<TVirtualView, TViewHandler>
    {
        readonly Dictionary<string, Action<TViewHandler, TVirtualView>> mappings = new();
        public void AppendToMapping(string key, Action<TViewHandler, TVirtualView> method) => mappings[key] = method;
        /// <summary>
        /// The wrapped method receives null as the previous mapping, whereas MAUI hands it the
        /// mapping being replaced. A method that calls that argument throws a
        /// NullReferenceException here.
        /// </summary>
        public void ModifyMapping(string key, Action<TViewHandler, TVirtualView, Action<TViewHandler, TVirtualView>> method) =>
            mappings[key] = (h, v) => method(h, v, null);
        internal void Apply(TViewHandler handler, TVirtualView view) { foreach (var m in mappings.Values) m(handler, view); }
    }

    public class WebViewHandler
    {
        public static PropertyMapper<WebView, WebViewHandler> Mapper { get; } = new();
        public PlatformWebView PlatformView { get; } = new();
        public WebView VirtualView { get; internal set; }
    }
}
