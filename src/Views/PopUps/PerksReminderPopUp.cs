/*
 * Shows a perks reminder whose wording depends on success, with Book now and Close buttons. Book
 * now removes the popup and then raises BookNow, while Close only removes it.
 */
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>reg001's "Northfield Perks" reminder: book again within 42 days of the last perks service for 10% off; Book now raises BookNow.</summary>
    public class PerksReminderPopUp : Mopups.Pages.PopupPage
    {
        public event EventHandler BookNow;

        public PerksReminderPopUp(bool success, DateTime date)
        {
            BackgroundColor = Color.FromArgb("#80000000");

            // Both texts give a deadline of the date plus 42 days, with no year shown; for
            // example, the 1st of a 30-day month gives the 13th of the next month. When success is
            // false, the passed date still sets that deadline.
            string message = success
                ? "Your most recent Northfield Perks Service was booked at " + date.ToString("d MMMM") + Environment.NewLine + "Book a new appointment before " + date.AddDays(42).ToString("d MMMM") + " to recieve 10% off"
                : "We couldn't find any recent Northfield Perks services booked with us." + Environment.NewLine + "Make a booking now, and if you book your next Northfield Perks Service before " + date.AddDays(42).ToString("d MMMM") + ", you will receive 10% off.";

            var book = PopUpCard.Button("Book now", true);
            book.Clicked += async (s, e) =>
            {
                await MopupService.Instance.RemovePageAsync(this);
                BookNow?.Invoke(this, EventArgs.Empty);
            };

            var close = PopUpCard.Button("Close", false);
            close.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);

            Content = PopUpCard.Create(message, book, close);
        }
    }
}
