/*
 * Builds one 150 by 100 tile: an image area chosen from the image argument sits above a 25-high
 * strip holding the trimmed title. While Active is true, a tap plays a short shrink-and-return
 * animation and then raises Clicked with the title, so subscribers identify the tile by its title
 * and not by the sender, which is always null.
 */
using System;
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using melvoza.Services.Constants;

namespace melvoza.Controls;

public class HorizontalCollectionItemView : Border
{
    /// <summary>
    /// When false, taps are ignored: no animation plays and Clicked is not raised.
    /// </summary>
    public bool Active = true;
    /// <summary>
    /// Public delegate field rather than an event; it receives a null sender and the untrimmed
    /// title given to the constructor.
    /// </summary>
    public EventHandler<string> Clicked;

    public HorizontalCollectionItemView(string title, string image)
    {
        HeightRequest = 100.0;
        WidthRequest = 150.0;
        StrokeShape = new RoundRectangle {
            CornerRadius = new CornerRadius(5.0)
        };
        Padding = 0.0;
        BackgroundColor = AppConstants.GetColors().Primary;

        // Image choice: a null or empty image gives the Logo resource with ShouldTint false; a
        // value starting with "http" or equal to "GIFTCARD" gives a CachedImage filling 150 by 75;
        // any other value, such as a local asset name, gives a TintedImage in TextOnPrimary. The
        // 65-high image with its 10 top margin, or the 75-high CachedImage, leaves 25 of the 100
        // height for the title strip.
        var stackLayout = new StackLayout {
            Spacing = 0.0,
            Padding = 0.0,
            Orientation = StackOrientation.Vertical,
            Children = {
                string.IsNullOrEmpty(image) || (!image.StartsWith("http") && !(image == "GIFTCARD"))
                    ? (View) (string.IsNullOrEmpty(image)
                        ? new TintedImage {
                            VerticalOptions = LayoutOptions.Center,
                            HeightRequest = 65.0,
                            Source = (string) Application.Current.Resources["Logo"],
                            Aspect = Aspect.AspectFit,
                            Margin = new Thickness(10.0, 10.0, 10.0, 0.0),
                            Colour = AppConstants.GetColors().TextOnPrimary,
                            ShouldTint = false
                        }
                        : new TintedImage {
                            VerticalOptions = LayoutOptions.Center,
                            HeightRequest = 65.0,
                            Source = image,
                            Aspect = Aspect.AspectFit,
                            Margin = new Thickness(10.0, 10.0, 10.0, 0.0),
                            Colour = AppConstants.GetColors().TextOnPrimary
                        })
                    : new CachedImage {
                        HeightRequest = 75.0,
                        WidthRequest = 150.0,
                        Source = image,
                        Aspect = Aspect.AspectFill
                    },
                new StackLayout {
                    BackgroundColor = AppConstants.GetColors().Primary,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HeightRequest = 25.0,
                    Children = {
                        new Label {
                            // Trim is called directly, so a null title throws here during
                            // construction.
                            Text = title.Trim(),
                            Margin = new Thickness(10.0, 3.0, 0.0, 0.0),
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            TextColor = AppConstants.GetColors().TextOnPrimary
                        }
                    }
                }
            }
        };
        
        Content = stackLayout;
        
        TapGestureRecognizer tapGestureRecognizer;
        GestureRecognizers.Add(tapGestureRecognizer = new TapGestureRecognizer());
        tapGestureRecognizer.Tapped += async (s, e) =>
        {
            if (Active)
            {
                // Two 65 ms steps, so Clicked fires about 130 ms after the tap; a second tap in
                // that time runs its own animation and raises Clicked again.
                await this.ScaleTo(0.96, 65U, Easing.CubicInOut);
                await this.ScaleTo(1.0, 65U, Easing.CubicInOut);
                Clicked?.Invoke(null, title);
            }
        };
    }
}
