/*
 * Shows a team member's photo, name and bio in a scrolling card, with a Close button styled like
 * the app's other popups. Unlike the message popups, it leaves background taps enabled.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services.Constants;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>A team member's photo, name and bio; the bio's parts (split on the separator) one under another. Close or a tap outside closes it.</summary>
    public class BioPopUp : Mopups.Pages.PopupPage
    {
        public BioPopUp(TeamMember teamMember, string separator)
        {
            BackgroundColor = Color.FromArgb("#80000000");

            var colors = AppConstants.GetColors();
            var stack = new StackLayout { Spacing = 10 };
            stack.Add(new CircleImage
            {
                HeightRequest = 80,
                WidthRequest = 80,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill,
                Source = teamMember.HasImage ? teamMember.Imageurl : "logo_sq"
            });
            stack.Add(new Label
            {
                Text = teamMember.FullName,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = colors.TextOnBackground,
                FontFamily = AppConstants.GetFonts().Bold,
                FontSize = AppConstants.GetLabelFontSizes().Large
            });
            // Empty pieces are dropped and each piece is trimmed: with separator "||", "Colour ||
            // Cuts ||" gives two labels, "Colour" and "Cuts".
            foreach (var part in teamMember.PublicNotes.Split(separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                stack.Add(new Label
                {
                    Text = part,
                    TextColor = colors.TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });
            }
            var close = PopUpCard.Button("Close", true);
            // Reuses the main button style from PopUpCard, so this popup matches the alerts.
            close.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);
            stack.Add(close);

            Content = new Border
            {
                Margin = new Thickness(20, 60),
                Padding = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = colors.Background,
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
                Content = new ScrollView { Content = stack }
            };
        }
    }
}
