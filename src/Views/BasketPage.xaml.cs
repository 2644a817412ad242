/*
 * Sets up the basket page and decides when its body is drawn. The constructor wraps the app view
 * model in a BasketViewModel and redraws the body on each BasketStateChanged. OnAppearing draws at
 * once unless an appointment basket is still in the NoDeposit state. In that case GetDeposit
 * fetches the deposit first and then either draws the body or shows a popup about the failure.
 */
using melvoza.Models;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using Mopups.Services;

namespace melvoza.Views;

public partial class BasketPage : BasePage
{
    BasketViewModel ViewModel;

    public BasketPage(EXAppViewModel appViewModel) : base(new BasePageData
    {
        BasePageViewModel = appViewModel,
        HideBasket = true,
        IsChild = true,
        BackToRoot = false,
    })
    {
        InitializeComponent();

        HeaderGrid.BindingContext = appViewModel;
        ViewModel = new BasketViewModel(appViewModel);

        TitleLbl.Text = "Your basket";
        // Every basket state change redraws the whole body through DisplayContent.
        ViewModel.BasketStateChanged += (s, e) =>
        {
            DisplayContent();
        };
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();

        // With no message, this call only waits 200 ms.
        await DisplayMessage();

        if (ViewModel.Base.Basket.Data.Type == Basket_Type.Appointment && ViewModel.Base.Basket.Data.Appointments.State == Basket_AppointmentState.NoDeposit)
        {
            await GetDeposit();
        }
        else
        {
            DisplayContent();
        }
    }


    private async Task DisplayMessage(string message = null)
    {
        await Task.Delay(200);

        if (!string.IsNullOrEmpty(message)){

            await MopupService.Instance.PushAsync(new AlertPopup(message, "Ok"), true);
        }
    }


    private async Task GetDeposit()
    {
        SetLoading(true);

        BoolPlusString result = await ViewModel.GetDepositAmount(false);
        if(result.Success)
        {
            DisplayContent();
        }
        else
        {
            // A "skintest" result asks whether to call the salon. Confirming opens the salon's
            // phone number through a tel: link.
            if (result.Message == "skintest")
            {
                bool many = ViewModel.Base.Basket.Data.Appointments.ApptItems.Count > 1;
                string msg = "Your safety comes first!" + Environment.NewLine + "Unfortunately, your booking cannot be made as ";
                msg += many ? "one or more selected services require " : "The selected service requires ";
                msg += "a valid skin test. Would you like to call the salon to arrange a new skin test appointment?";

                var confirm = new ConfirmPopUp(msg, "Yes, call the salon", "Cancel");
                confirm.Confirmed += async (s, e) =>
                {
                    await Launcher.OpenAsync($"tel:{ViewModel.Base.CoreData.HomeSalon.Salon.PhoneNumber}");
                };

                // Loading is turned off before either popup. After a failed deposit lookup the
                // body is not drawn.
                SetLoading(false);
                await Task.Delay(500);
                await MopupService.Instance.PushAsync(confirm, true);

            }
            else
            {
                SetLoading(false);
                await DisplayMessage(result.Message);
            }
        }
        
    }

}
