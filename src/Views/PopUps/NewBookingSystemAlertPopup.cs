/*
 * Shows a message with a Register button and a second button captioned by the caller. Tapping the
 * background does not close it. Register removes the popup before raising its event, so handlers
 * run with the popup already gone, while the second button only closes it.
 */
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>tay002's alert for clients of the old booking system: Register raises Register, the other button only closes.</summary>
    public class NewBookingSystemAlertPopup : Mopups.Pages.PopupPage
    {
        public event EventHandler Register;

        public NewBookingSystemAlertPopup(string message, string buttonText)
        {
            CloseWhenBackgroundIsClicked = false;
            BackgroundColor = Color.FromArgb("#80000000");

            var register = PopUpCard.Button("Register", true);
            register.Clicked += async (s, e) =>
            {
                await MopupService.Instance.RemovePageAsync(this);
                Register?.Invoke(this, EventArgs.Empty);
            };

            var close = PopUpCard.Button(buttonText, false);
            close.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);

            Content = PopUpCard.Create(message, register, close);
        }
    }
}
