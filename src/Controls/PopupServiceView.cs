/*
 * Lays out a service to choose as a two-column grid: the name takes the free width and the price
 * only its own width in the first row, and the duration or description line spans both columns in
 * the second row. A tap shrinks the row to 96% and back, 65 ms each way, before Clicked is raised.
 * The text properties read and write the labels directly.
 */
using melvoza.Services.Constants;

namespace melvoza.Controls
{
    /// <summary>A service to choose: name and price, and a line under them (its duration or description); a tap raises Clicked.</summary>
    public class PopupServiceView : Grid
    {
        /// <summary>
        /// Assigned by the page that lists the services; while it is null a tap only plays the
        /// animation.
        /// </summary>
        public EventHandler Clicked;

        readonly Label NameLabel, DurationLabel, PriceLabel;

        public PopupServiceView()
        {
            var colors = AppConstants.GetColors();
            var sizes = AppConstants.GetLabelFontSizes();
            Padding = new Thickness(0, 10);
            ColumnSpacing = 10;
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            };
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            };

            Add(NameLabel = new Label { TextColor = colors.TextOnBackground, FontFamily = AppConstants.GetFonts().Bold, FontSize = sizes.Medium }, 0, 0);
            Add(PriceLabel = new Label { TextColor = colors.TextOnBackground, FontFamily = AppConstants.GetFonts().Bold, FontSize = sizes.Medium }, 1, 0);
            // AddWithSpan takes row, column, row span and column span: row 1, column 0, across two
            // columns, so a long line runs under the price as well.
            AddWithSpan(DurationLabel = new Label { TextColor = colors.TextOnBackground, FontFamily = AppConstants.GetFonts().Italic, FontSize = sizes.Small }, 1, 0, 1, 2);

            var tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) =>
            {
                await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                await this.ScaleTo(1, 65, Easing.CubicInOut);
                Clicked?.Invoke(this, EventArgs.Empty);
            };
            GestureRecognizers.Add(tap);
        }

        public string Name { get => NameLabel.Text; set => NameLabel.Text = value; }
        public string Price { get => PriceLabel.Text; set => PriceLabel.Text = value; }
        public string Duration { get => DurationLabel.Text; set => DurationLabel.Text = value; }
    }
}
