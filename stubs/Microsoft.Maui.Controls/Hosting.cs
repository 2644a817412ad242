// Stand-in for MAUI's app host (Microsoft.Maui.Hosting): the builder collects services and the fonts the app registers.
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string alias = null);
    }

    internal class FontCollection : List<(string File, string Alias)>, IFontCollection
    {
        public IFontCollection AddFont(string filename, string alias = null) { Add((filename, alias)); return this; }
    }

    public sealed class MauiAppBuilder
    {
        internal readonly FontCollection Fonts = new();
        internal Func<IServiceProvider, Microsoft.Maui.Controls.Application> AppFactory;

        public IServiceCollection Services { get; } = new ServiceCollection();

        /// <summary>
        /// Fonts are only recorded here as file and alias pairs, not loaded, whereas MAUI loads the
        /// registered font files so that the alias works as a FontFamily.
        /// </summary>
        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configure) { configure?.Invoke(Fonts); return this; }

        public MauiAppBuilder UseMauiApp<TApp>() where TApp : Microsoft.Maui.Controls.Application
        {
            Services.AddSingleton<TApp>();
            AppFactory = sp => sp.GetRequiredService<TApp>();
            return this;
        }

        public MauiApp Build() => new MauiApp(Services.BuildServiceProvider(), AppFactory, Fonts.ToList());
    }

    public sealed class MauiApp : IDisposable
    {
        readonly Func<IServiceProvider, Microsoft.Maui.Controls.Application> appFactory;

        internal MauiApp(IServiceProvider services, Func<IServiceProvider, Microsoft.Maui.Controls.Application> appFactory, IReadOnlyList<(string File, string Alias)> fonts)
        {
            Services = services;
            this.appFactory = appFactory;
            Fonts = fonts;
        }

        public static MauiAppBuilder CreateBuilder() => new MauiAppBuilder();

        public IServiceProvider Services { get; }

        /// <summary>The fonts registered by ConfigureFonts, as (file, alias).</summary>
        public IReadOnlyList<(string File, string Alias)> Fonts { get; }

        /// <summary>Creates the application the way the OS does once the host is built.</summary>
        public Microsoft.Maui.Controls.Application CreateApplication() => appFactory(Services);

        public void Dispose() => (Services as IDisposable)?.Dispose();
    }
}
