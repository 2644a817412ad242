// Stand-in for the CommunityToolkit.Maui package: the behaviors the app uses and its builder options.
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Core")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui
{
    public class Options
    {
        public bool ShouldSuppressExceptionsInConverters { get; private set; }
        public bool ShouldSuppressExceptionsInBehaviors { get; private set; }
        public bool ShouldSuppressExceptionsInAnimations { get; private set; }
        public void SetShouldSuppressExceptionsInConverters(bool value) => ShouldSuppressExceptionsInConverters = value;
        public void SetShouldSuppressExceptionsInBehaviors(bool value) => ShouldSuppressExceptionsInBehaviors = value;
        public void SetShouldSuppressExceptionsInAnimations(bool value) => ShouldSuppressExceptionsInAnimations = value;
    }

    public static class AppBuilderExtensions
    {
        /// <summary>
        /// The toolkit's method registers its handlers and services on the builder; this one
        /// returns the builder unchanged and drops the Options given to the callback.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder, Action<Options> options = null)
        {
            options?.Invoke(new Options());
            return builder;
        }
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle { Default, LightContent, DarkContent }
}

namespace CommunityToolkit.Maui.Core.Primitives
{
    public enum MediaElementState { None, Opening, Buffering, Playing, Paused, Stopped, Failed }
}

namespace CommunityToolkit.Maui.Extensions
{
    public static class ColorExtensions
    {
        public static Color WithAlpha(this Color color, float alpha) => color.WithAlpha(alpha);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public static class Toast { }
}

namespace CommunityToolkit.Maui.Views
{
    public class Popup : Element { }
}

namespace CommunityToolkit.Maui.Behaviors
{
    using CommunityToolkit.Maui.Core;

    /// <summary>Tints an image's icon (the host shows the tint colour).</summary>
    public class IconTintColorBehavior : Behavior<View>
    {
        /// <summary>
        /// Only stored here; the toolkit's behavior recolours the attached image.
        /// </summary>
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));
        public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
    }

    /// <summary>Colours the phone's status bar while the page is shown.</summary>
    public class StatusBarBehavior : Behavior<Page>
    {
        /// <summary>
        /// Only stored here; the toolkit's behavior sets the platform status bar colour and style.
        /// </summary>
        public static readonly BindableProperty StatusBarColorProperty = BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent);
        public static readonly BindableProperty StatusBarStyleProperty = BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior), StatusBarStyle.Default);
        public Color StatusBarColor { get => (Color)GetValue(StatusBarColorProperty); set => SetValue(StatusBarColorProperty, value); }
        public StatusBarStyle StatusBarStyle { get => (StatusBarStyle)GetValue(StatusBarStyleProperty); set => SetValue(StatusBarStyleProperty, value); }
    }
}
