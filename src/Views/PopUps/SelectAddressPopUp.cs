/*
 * Offers each address of an AddressList as a button, with Cancel last, and reports the choice
 * after the popup closes. A tap records the address and removes the popup. OnDisappearing then
 * raises Completed with that address, or with null when the popup closed without a pick.
 */
using melvoza.Models;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>The addresses found for a post code, one button each; raises Completed with the one picked, or null, once closed.</summary>
    public class SelectAddressPopUp : Mopups.Pages.PopupPage
    {
        public event EventHandler<Address> Completed;
        Address Selected;

        public SelectAddressPopUp(AddressList addressList)
        {
            BackgroundColor = Color.FromArgb("#80000000");

            var buttons = new List<View>();
            foreach (var address in addressList.Addresses)
            {
                var button = PopUpCard.Button(address.ShortAddress, false);
                button.Clicked += async (s, e) =>
                {
                    Selected = address;
                    await MopupService.Instance.RemovePageAsync(this);
                };
                buttons.Add(button);
            }

            var cancel = PopUpCard.Button("Cancel", true);
            cancel.Clicked += async (s, e) => await MopupService.Instance.RemovePageAsync(this);
            buttons.Add(cancel);

            Content = new ScrollView { Content = PopUpCard.Create("Please select your address", buttons.ToArray()) };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Raised from OnDisappearing, so Cancel and any other dismissal report too, with
            // Selected still null.
            Completed?.Invoke(this, Selected);
        }
    }
}
