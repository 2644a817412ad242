namespace melvoza.Views;

public partial class BuySingleItemPage : BasePage
{

    void OnAddressesRetrieved(object s, Models.AddressList e) => AddressesRetrieved(e);

    void OnPurchase(object s, Models.BuySingleItemActionArgs e) => Purchasing(e);

    async void OnLoginInvoked(object s, EventArgs e) => await Navigation.PushAsync(new LoginPage(ViewModel.Base, "", ""));
    async void OnRegisterInvoked(object s, EventArgs e) => await Navigation.PushAsync(new RegisterPage(ViewModel.Base, false, ""));
}
