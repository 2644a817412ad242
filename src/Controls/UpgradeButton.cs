/*
 * Builds a rounded, button-styled card for an APIService offer. It shows "Add " plus the service
 * name, adds a price line when Price is positive, and adds an info icon that opens the service
 * description in a popup. The text grid and the icon share the outer grid's single cell, so the
 * icon sits over the bottom-right corner. Tapping the text grid plays a short press animation and
 * then raises Clicked.
 */
using melvoza.Models;
using melvoza.Services.Constants;
using melvoza.Views.PopUps;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;
using System.Globalization;

namespace melvoza.Controls
{
    public class UpgradeButton : Border
    {
        /// <summary>
        /// Raised with this control as sender and null event arguments, after the press animation
        /// finishes.
        /// </summary>
        public EventHandler Clicked;
        public UpgradeButton(APIService service)
        {
            BackgroundColor = AppConstants.GetColors().Button;
            Padding = new Thickness(0);
            StrokeThickness = 0;
            StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(10) };
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;

            Grid grid = new();

            Grid BtnGrid = new Grid() { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Padding = new Thickness(15,5) };
            var label = new Label()
            {
                FontSize = AppConstants.GetLabelFontSizes().Medium,
                FontFamily = AppConstants.GetFonts().Bold,
                TextColor = AppConstants.GetColors().TextOnButton,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Add " + service.Service,
            };

            // A positive price gives two auto-height rows, with the name above the price. A zero
            // or negative price uses one star row, so the name fills the height.
            if (service.Price > 0)
            {
            
                // The "F" format with invariant culture gives two decimals and a dot separator on
                // any device, so a Price of 4.5 is shown as the currency followed by 4.50.
                var priceLabel = new Label()
                {
                    FontSize = AppConstants.GetLabelFontSizes().Small,
                    FontFamily = AppConstants.GetFonts().Regular,
                    TextColor = AppConstants.GetColors().TextOnButton,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = "From " +  AppConstants.GetCurrency() + service.Price.ToString("F", System.Globalization.CultureInfo.InvariantCulture),
                };

                BtnGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                BtnGrid.Add(label, 0, 0);

                BtnGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                BtnGrid.Add(priceLabel, 0, 1);
            }
            else
            {
                BtnGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
                BtnGrid.Add(label, 0, 0);
            }
            grid.Add(BtnGrid, 0, 0);

            // The icon is added only when the description is non-null and non-empty.
            if (!string.IsNullOrEmpty(service.ServiceDescription))
            {
                var image = new TintedImage()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,

                    HeightRequest = 22,
                    WidthRequest = 22,
                    Margin = new Thickness(0, 12, 10, 10),

                    Source = "info_crc",
                    Colour = AppConstants.GetColors().TextOnButton,
                    ShouldTint = true,
                };

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (s, e) =>
                {
                    // Each tap pushes a new AlertPopup that shows the description with an Ok
                    // button.
                    await MopupService.Instance.PushAsync(new AlertPopup(service.ServiceDescription, "Ok"));
                };
                image.GestureRecognizers.Add(tapGestureRecognizer);

                grid.Add(image, 0, 0);
            }
            Content = grid;

            var ClickGesture = new TapGestureRecognizer();
            // The two 65 ms scale steps (to 96% and back) run one after the other. Clicked
            // therefore fires about 130 ms after the tap.
            ClickGesture.Tapped += async (s, e) =>
            {
                await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                await this.ScaleTo(1, 65, Easing.CubicInOut);
                Clicked?.Invoke(this, null);
            };
            // The press gesture is on the text grid rather than on the Border itself.
            BtnGrid.GestureRecognizers.Add(ClickGesture);
        }
    }
}
