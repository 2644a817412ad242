/*
 * Offers each country as a button labelled with its name and dialling code, with Cancel last. A
 * tap records the country and removes the popup, and OnDisappearing then raises Completed with it,
 * or with null when nothing was picked.
 */
using melvoza.Models;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>The countries a mobile number can be in, one button each; raises Completed with the one picked, or null, once closed.</summary>
    public class SelectCountryPopUp : Mopups.Pages.PopupPage
    {
        public event EventHandler<Country> Completed;
        Country Selected;

        public SelectCountryPopUp(List<Country> countries)
        {
            BackgroundColor = Color.FromArgb("#80000000");

            var buttons = new List<View>();
            foreach (var country in countries)
            {
                // CountryName Spain with CountryCode 34 gives the caption Spain (+34).
                var button = PopUpCard.Button(country.CountryName + " (+" + country.CountryCode + ")", false);
                button.Clicked += async (s, e) =>
                {
                    Selected = country;
                    await MopupService.Instance.RemovePageAsync(this);
                };
                buttons.Add(button);
            }

            var cancel = PopUpCard.Button("Cancel", true);
            cancel.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);
            buttons.Add(cancel);

            Content = new ScrollView { Content = PopUpCard.Create("Please select your country", buttons.ToArray()) };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Any dismissal reports here, so handlers must accept null.
            Completed?.Invoke(this, Selected);
        }
    }
}
