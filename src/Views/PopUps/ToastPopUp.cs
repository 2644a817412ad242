/*
 * Shows short, non-blocking messages at the bottom of the screen through the Mopups popup stack.
 * ToastPopUpService lets only one toast show at a time: while IsActive is set, further calls
 * return without showing anything. A shown toast is removed by a one-shot timer after the
 * interval. Its Disappeared event also resets IsActive and detaches the timer handler, so
 * whichever path ends the toast first frees the slot.
 */
using melvoza.Services;
using melvoza.Services.Constants;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Services;
using System.Timers;


namespace melvoza.Views.PopUps
{
    public class ToastPopUp : Mopups.Pages.PopupPage
    {
        public EventHandler Disappeared;

        public ToastPopUp(string message)
        {
            Animation = new MoveAnimation()
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom
            };

            // Touches on the area around the toast pass through to the page underneath.
            BackgroundInputTransparent = true;
            BackgroundColor = Colors.Transparent;

            var border = new Microsoft.Maui.Controls.Border()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(30, 0, 30, 30),
                Padding = new Thickness(10),
                BackgroundColor = AppConstants.GetColors().Primary,
                StrokeShape = new RoundRectangle()
                {
                    CornerRadius = new CornerRadius(10)
                },
                Opacity = 0.7,
                Content = new Label()
                {
                    Text = message,                   
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = AppConstants.GetColors().TextOnPrimary,
                    FontFamily = AppConstants.GetFonts().Regular
                }
            };

            Content = border;
        }

        /// <summary>
        /// Returning false keeps the toast open when its background is tapped, so it ends by the
        /// timer or by code.
        /// </summary>
        protected override bool OnBackgroundClicked() => false;

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Disappeared?.Invoke(null, null);
        }
    }

    public static class ToastPopUpService
    {
        private static bool IsActive = false;

        /// <summary>
        /// The interval is in milliseconds, and the timer starts only after the push completes, so
        /// the default 5000 keeps the toast up about five seconds.
        /// </summary>
        public async static Task Toast(string message, double interval = 5000)
        {
            var popup = new ToastPopUp(message);

            if (!IsActive)
            {
                IsActive = true;

                await MopupService.Instance.PushAsync(popup);

                // With AutoReset false, Elapsed fires just once.
                System.Timers.Timer timer = new System.Timers.Timer()
                {
                    Interval = interval,
                    Enabled = true,
                    AutoReset = false
                };

                ElapsedEventHandler close = async (s, e) =>
                {
                    await Close(popup);
                };
                timer.Elapsed += close;

                popup.Disappeared += (sender, ea) =>
                {
                    // Detaching stops a late timer tick from trying to close a toast that has
                    // already gone.
                    timer.Elapsed -= close;
                    IsActive = false;
                };
            }           
        }

        private static async Task Close(ToastPopUp popup)
        {
            // The check skips removal when the toast has already left the stack.
            if (MopupService.Instance.PopupStack.Contains(popup))
            {              
                await MopupService.Instance.RemovePageAsync(popup);
            }

            IsActive = false;
        }
    }
}
