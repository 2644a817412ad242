/*
 * Shows a URL inside a titled, rounded popup. When a card-auth redirect prefix is given, the web
 * view's navigations are watched. A navigation whose URL starts with that prefix is cancelled, its
 * full URL is handed to Completed, and the top popup is popped. In that mode the hardware back
 * button is also blocked, so the page closes through the redirect; without a prefix it is a plain
 * viewer.
 */
using melvoza.Controls;
using melvoza.Services.Constants;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Animations;
using Mopups.Pages;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    public class WebViewPopUp : PopupPage
    {
        private readonly string CardAuthRedirect;
        public EventHandler<string> Completed;

        public WebViewPopUp(string url, string title, string cardAuthRedirect = "") 
        {
            // Touches on the area around the card do not reach the page below.
            BackgroundInputTransparent = false;

            Animation = new FadeAnimation()
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear
            };

            CardAuthRedirect = cardAuthRedirect;

            var webView = new CustomWebView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Source = new UrlWebViewSource()
                {
                    Url = url
                }            
            };

            // Only a non-empty prefix attaches the navigation watcher.
            if (!string.IsNullOrEmpty(cardAuthRedirect))
            {
                webView.Navigating += async (s, e) => {
                    // A prefix match: anything after the redirect prefix is passed on unchanged to
                    // Completed.
                    if (e.Url.StartsWith(cardAuthRedirect))
                    {
                        // Cancelling keeps the web view from loading the redirect target.
                        // Completed is raised before the pop, so listeners get the URL while the
                        // popup is still on the stack.
                        e.Cancel = true;

                        Completed?.Invoke(null, e.Url);

                        await MopupService.Instance.PopAsync();
                    }
                };
            }
                       
            // A margin of 20 horizontally and 50 vertically keeps the card inset from the screen
            // edges.
            var border = new Microsoft.Maui.Controls.Border()
            {
                Margin = new Thickness(20, 50),
                BackgroundColor = AppConstants.GetColors().Background,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(20),
                StrokeShape = new RoundRectangle()
                {
                    CornerRadius = new CornerRadius(5)
                }
            };

            var stack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 20,
                Children =
                {
                    new Microsoft.Maui.Controls.Border()
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        Padding = new Thickness(5),
                        StrokeShape = new RoundRectangle()
                        {
                            CornerRadius = new CornerRadius(5)
                        },
                        BackgroundColor = AppConstants.GetColors().Primary,
                        Content = new Label()
                        {
                            Text = title,
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontFamily = AppConstants.GetFonts().Bold,
                            TextColor = AppConstants.GetColors().TextOnPrimary,
                            FontSize= AppConstants.GetLabelFontSizes().Medium
                        }
                    },
                   
                    webView
                }
            };

            border.Content = stack;

            Content = border;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so in redirect mode the popup stays open
        /// until the redirect arrives.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Prevent hardware back button.
            if (!string.IsNullOrEmpty(CardAuthRedirect))
                return true;

            return base.OnBackButtonPressed();
        }
    }  
}
