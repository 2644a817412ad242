/*
 * Lays out a team member to choose in three columns: a 50-wide round photo spanning both rows, the
 * name over the duration in the middle, and the price at the right of the first row. A tap shrinks
 * the row to 96% and back, 65 ms each way, before Clicked is raised. IsAnyTM hides the duration
 * and price labels, so the same view also serves as the choice of any team member.
 */
using melvoza.Services.Constants;

namespace melvoza.Controls
{
    /// <summary>A team member to choose: photo, name, duration and price (none for "any team member"); a tap raises Clicked.</summary>
    public class TeamMemberView : Grid
    {
        /// <summary>
        /// Assigned by the page that lists the team; while it is null a tap only plays the
        /// animation.
        /// </summary>
        public EventHandler Clicked;

        readonly CircleImage Image;
        readonly Label NameLabel, DurationLabel, PriceLabel;

        public TeamMemberView()
        {
            var colors = AppConstants.GetColors();
            var sizes = AppConstants.GetLabelFontSizes();
            Padding = new Thickness(0, 10);
            ColumnSpacing = 10;
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = 50 },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            };
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            };

            // Row 0, column 0, spanning two rows, so the photo sits beside both the name and the
            // duration.
            AddWithSpan(Image = new CircleImage { HeightRequest = 50, WidthRequest = 50, Aspect = Aspect.AspectFill }, 0, 0, 2);
            Add(NameLabel = new Label { TextColor = colors.TextOnBackground, FontFamily = AppConstants.GetFonts().Bold, FontSize = sizes.Medium, VerticalTextAlignment = TextAlignment.Center }, 1, 0);
            Add(DurationLabel = new Label { TextColor = colors.TextOnBackground, FontSize = sizes.Small }, 1, 1);
            Add(PriceLabel = new Label { TextColor = colors.TextOnBackground, FontFamily = AppConstants.GetFonts().Bold, FontSize = sizes.Medium, VerticalTextAlignment = TextAlignment.Center }, 2, 0);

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
        public string Duration { get => DurationLabel.Text; set => DurationLabel.Text = value; }
        public string Price { get => PriceLabel.Text; set => PriceLabel.Text = value; }
        /// <summary>
        /// Write-only: the value goes straight to the image's Source and cannot be read back
        /// through this view.
        /// </summary>
        public string ImgSource { set => Image.Source = value; }

        bool _IsAnyTM;
        // "any team member" has no own duration or price
        public bool IsAnyTM
        {
            get => _IsAnyTM;
            set
            {
                _IsAnyTM = value;
                // True hides both labels and false shows them again; their texts are kept, so
                // switching back shows the earlier duration and price.
                DurationLabel.IsVisible = PriceLabel.IsVisible = !value;
            }
        }
    }
}
