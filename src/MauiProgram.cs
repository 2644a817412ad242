/*
 * Builds the MAUI app by registering the toolkit, image loading, barcode reader and popup
 * libraries, then maps font files to the RegFont and BoldFont aliases based on App settings. It
 * then registers the shared services and returns the built app.
 */
using CommunityToolkit.Maui;
using FFImageLoading.Maui;
using Microsoft.Extensions.Logging;
using ZXing.Net.Maui.Controls;
using Plugin.Maui.CalendarStore;
using Mopups.Hosting;
using Mopups.Interfaces;
using Mopups.Services;
using CommunityToolkit.Maui.Behaviors;
using melvoza.Views;

namespace melvoza
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .UseFFImageLoading()
                .UseBarcodeReader()
                .ConfigureMopups()
                .ConfigureFonts(fonts =>
                {
                    // App.HasCustomFont and App.AccountCode are read when this delegate runs, so
                    // they must be set before then. Every branch fills the same two aliases, so
                    // styles using RegFont or BoldFont resolve whichever files are chosen.
                    if (App.HasCustomFont == true)
                    {
						if (App.AccountCode == "blc001")
						{
							fonts.AddFont("GillSans.otf", "RegFont");
                            fonts.AddFont("customBold.otf", "BoldFont");
						}
						else if (App.AccountCode == "mad003")
						{
							fonts.AddFont("custom.otf", "RegFont");
							fonts.AddFont("customBold.otf", "BoldFont");
						}
						else
						{
							// Both aliases point to one file here, so BoldFont renders exactly
							// like RegFont for these accounts.
							fonts.AddFont("custom.otf", "RegFont");
							fonts.AddFont("custom.otf", "BoldFont");
						}
                    }
                    else
                    {
						if (App.AccountCode == "koo001")
						{
							// This account maps even RegFont to the bold file, so all text using
							// either alias appears bold.
							fonts.AddFont("GillSans_Bold.otf", "RegFont");
							fonts.AddFont("GillSans_Bold.otf", "BoldFont");
						}
						else
						{
							fonts.AddFont("GillSans.otf", "RegFont");
							fonts.AddFont("GillSans.otf", "BoldFont");
						}
                    }
                });

			builder.UseMauiCommunityToolkit(options =>
			{
				// Passing false lets exceptions from converters, behaviors and animations surface
				// instead of being swallowed by the toolkit.
				options.SetShouldSuppressExceptionsInConverters(false);
				options.SetShouldSuppressExceptionsInBehaviors(false);
				options.SetShouldSuppressExceptionsInAnimations(false);
			});

			// Registering the static MopupService.Instance means injected IPopupNavigation and
			// direct static use share one popup stack.
			builder.Services.AddSingleton<IPopupNavigation>(MopupService.Instance);
            // Transient registration builds a new MainPage2 on every resolution.
            builder.Services.AddTransient<MainPage2>();
            builder.UseBarcodeReader();
            builder.Services.AddSingleton(CalendarStore.Default);

            return builder.Build();
		}
    }
}
