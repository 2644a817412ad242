/*
 * Builds the app's message popups: a one-button alert and a confirm-or-cancel question. Both share
 * the card and button styles from PopUpCard. Both ignore taps on the background, so only a button
 * closes them. Each button removes the popup first and then raises its event, so handlers run once
 * the popup is gone and can push another page or popup.
 */
using melvoza.Controls;
using melvoza.Services.Constants;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>A message with one button; the button closes the popup and raises Accepted.</summary>
    public class AlertPopup : Mopups.Pages.PopupPage
    {
        public event EventHandler Accepted;

        public AlertPopup(string message, string buttonText = "Ok")
        {
            // Closing only through the button makes sure Accepted is raised every time the popup
            // goes away.
            CloseWhenBackgroundIsClicked = false;
            BackgroundColor = Color.FromArgb("#80000000");

            var button = PopUpCard.Button(buttonText, true);
            button.Clicked += async (s, e) =>
            {
                await MopupService.Instance.RemovePageAsync(this);
                // Raised after removal completes, so a handler can safely push a new popup.
                Accepted?.Invoke(this, EventArgs.Empty);
            };

            Content = PopUpCard.Create(message, button);
        }
    }

    /// <summary>A question with a confirm and a cancel button, raising Confirmed or Cancelled once the popup is closed.</summary>
    public class ConfirmPopUp : Mopups.Pages.PopupPage
    {
        public event EventHandler Confirmed;
        public event EventHandler Cancelled;

        public ConfirmPopUp(string message, string confirmText, string cancelText = "Cancel")
        {
            CloseWhenBackgroundIsClicked = false;
            BackgroundColor = Color.FromArgb("#80000000");

            var confirm = PopUpCard.Button(confirmText, true);
            confirm.Clicked += async (s, e) =>
            {
                await MopupService.Instance.RemovePageAsync(this);
                Confirmed?.Invoke(this, EventArgs.Empty);
            };

            var cancel = PopUpCard.Button(cancelText, false);
            cancel.Clicked += async (s, e) =>
            {
                await MopupService.Instance.RemovePageAsync(this);
                // Cancelled is raised only by the cancel button, since a background tap does not
                // close this popup.
                Cancelled?.Invoke(this, EventArgs.Empty);
            };

            Content = PopUpCard.Create(message, confirm, cancel);
        }
    }

    /// <summary>The card that the app's message popups show.</summary>
    internal static class PopUpCard
    {
        /// <summary>
        /// The main button is filled with the button colour; the other is filled with the
        /// background colour. Both keep a button-coloured border, so they look like a pair.
        /// </summary>
        public static AnimButton Button(string text, bool isMain)
        {
            var colors = AppConstants.GetColors();
            return new AnimButton
            {
                Text = text,
                CornerRadius = 10,
                BackgroundColor = isMain ? colors.Button : colors.Background,
                TextColor = isMain ? colors.TextOnButton : colors.TextOnBackground,
                BorderColor = colors.Button,
                BorderWidth = 1,
                FontFamily = AppConstants.GetFonts().Bold
            };
        }

        /// <summary>
        /// The message comes first, then the buttons in the order passed, all inside a rounded card
        /// centred vertically with a 30 margin on each side.
        /// </summary>
        public static View Create(string message, params View[] buttons)
        {
            var stack = new StackLayout { Spacing = 15 };
            stack.Add(new Label
            {
                Text = message,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = AppConstants.GetColors().TextOnBackground,
                FontFamily = AppConstants.GetFonts().Regular,
                FontSize = 16
            });
            foreach (var button in buttons)
                stack.Add(button);

            return new Border
            {
                Margin = new Thickness(30),
                Padding = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = AppConstants.GetColors().Background,
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
                Content = stack
            };
        }
    }
}
