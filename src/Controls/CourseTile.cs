/*
 * Builds a rounded course card in code from a CourseTileData: a picture row on top, then title,
 * details and price labels in the colours and fonts from AppConstants. Unless the card is static,
 * a tap plays a short shrink-and-grow animation and only then raises Clicked, so listeners hear of
 * the tap about 200 ms after it happens.
 */
using melvoza.Services.Constants;
using Microsoft.Maui.Controls.Shapes;

namespace melvoza.Controls
{
    /// <summary>A course card: image, title, details and price; tapping it raises Clicked.</summary>
    public class CourseTile : Border
    {
        /// <summary>
        /// A plain delegate field, not an event: the page that shows the card assigns its handler.
        /// It stays null until then, and a static tile never raises it.
        /// </summary>
        public EventHandler Clicked;

        public CourseTile(CourseTileData data, bool isSlimTile = false, bool isStatic = false)
        {
            var colors = AppConstants.GetColors();

            StrokeThickness = 0;
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) };
            BackgroundColor = colors.Primary;
            WidthRequest = data.Width;

            // The image row's height follows the card width: a width of 300 gives a 100-high image
            // on a slim tile and a 150-high one otherwise. The other rows size to their labels,
            // and the bottom padding keeps the price off the card's edge.
            var grid = new Grid
            {
                RowSpacing = 5,
                Padding = new Thickness(0, 0, 0, 10),
                RowDefinitions =
                {
                    new RowDefinition { Height = isSlimTile ? data.Width / 3 : data.Width / 2 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            grid.Add(new Image { Source = data.ImageSrc, Aspect = Aspect.AspectFill }, 0, 0);
            grid.Add(new Label { Text = data.Title, TextColor = colors.TextOnPrimary, FontFamily = AppConstants.GetFonts().Bold, FontSize = 18, Margin = new Thickness(10, 0) }, 0, 1);
            grid.Add(new Label { Text = data.Details, TextColor = colors.TextOnPrimary, FontFamily = AppConstants.GetFonts().Regular, FontSize = 14, Margin = new Thickness(10, 0) }, 0, 2);
            grid.Add(new Label { Text = data.Price, TextColor = colors.TextOnPrimary, FontFamily = AppConstants.GetFonts().Bold, FontSize = 16, Margin = new Thickness(10, 0) }, 0, 3);
            Content = grid;

            if (!isStatic)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += async (s, e) =>
                {
                    // The card shrinks to 95% in 100 ms and returns in another 100 ms before
                    // Clicked is raised.
                    await this.ScaleTo(0.95, 100);
                    await this.ScaleTo(1, 100);
                    Clicked?.Invoke(this, EventArgs.Empty);
                };
                GestureRecognizers.Add(tap);
            }
        }

        public class CourseTileData
        {
            public double Width { get; set; }
            public string Title { get; set; }
            public string Details { get; set; }
            public string ImageSrc { get; set; }
            public string Price { get; set; }
        }
    }
}
