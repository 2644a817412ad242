/*
 * Shows the salon's configured links as buttons, followed by Close. LinkButtons turns APPSettings
 * into those buttons and is also used by MySalonPopUp and ALT_MySalonPopUp, each adding them to
 * its own stack.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>The salon's social media and website links; each opens in the browser.</summary>
    public class SocialPopUp : Mopups.Pages.PopupPage
    {
        public SocialPopUp(EXAppViewModel appViewModel)
        {
            BackgroundColor = Color.FromArgb("#80000000");

            var buttons = LinkButtons(appViewModel.CoreData.Settings);
            var close = PopUpCard.Button("Close", false);
            close.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);
            buttons.Add(close);

            Content = PopUpCard.Create("Follow us", buttons.ToArray());
        }

        /// <summary>
        /// The order is Facebook, Instagram, Twitter, Pinterest, Website: the first four follow
        /// their Has flags, Website a non-empty link. A new list is returned on each call, so
        /// callers can append to it, and it is empty when nothing is configured.
        /// </summary>
        internal static List<View> LinkButtons(APPSettings settings)
        {
            var links = new List<(string Title, string Link)>();
            if (settings.HasFacebookLink) links.Add(("Facebook", settings.FacebookLink));
            if (settings.HasInstagramLink) links.Add(("Instagram", settings.InstagramLink));
            if (settings.HasTwitterLink) links.Add(("Twitter", settings.TwitterLink));
            if (settings.HasPinterestLink) links.Add(("Pinterest", settings.PinterestLink));
            if (!string.IsNullOrEmpty(settings.WebsiteLink)) links.Add(("Website", settings.WebsiteLink));

            var buttons = new List<View>();
            foreach (var link in links)
            {
                AnimButton button = PopUpCard.Button(link.Title, true);
                // Each button opens its own link, captured per iteration, with the system
                // launcher.
                button.Clicked += async (s, e) => await Launcher.OpenAsync(link.Link);
                buttons.Add(button);
            }
            return buttons;
        }
    }
}
