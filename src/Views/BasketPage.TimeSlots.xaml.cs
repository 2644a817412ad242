namespace melvoza.Views;

public partial class BasketPage : BasePage
{


    private async void CheckOutButton_Clicked(object sender, EventArgs e)
    {
        SetLoading(true);
        var fromDate = DateTime.Today;
        var timeslots = await ViewModel.Base.GetTimeSlots(true, fromDate);

        if (!string.IsNullOrEmpty(timeslots.Error))
        {
            SetLoading(false);
            await DisplayMessage(timeslots.Error);
            return;
        }

        var popUp = new Views.PopUps.TimeSlotsPopUp(ViewModel.Base, timeslots);

        SetLoading(false);
        popUp.Completed += TimeSlotsPopUpCompletedHandler;

        await Mopups.Services.MopupService.Instance.PushAsync(popUp);
    }

    private async void TimeSlotsPopUpCompletedHandler(object? sender, EventArgs e)
    {
        SetLoading(true);
        if (ViewModel.Base.Basket.Data.Appointments.State == Models.Basket_AppointmentState.NoDeposit)
        {
            await GetDeposit();
        }
        else
        {
            await DisplayContent();
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        double topPadding = 0;
        double rightPadding = 0;
        double bottomPadding = 0;
        double leftPadding = 0;

#if ANDROID
        var view = this.GetRenderer().View;
        topPadding = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!.GetStatusBarHeight();
        bottomPadding = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!.GetNavigationBarHeight();
        view.SetPadding((int)leftPadding, (int)topPadding, (int)rightPadding, (int)bottomPadding);
#endif
        base.OnSizeAllocated(width, height);
    }

   
}
