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
        if (sender is Views.PopUps.TimeSlotsPopUp popUp)
        {

            if (popUp.Selected == null)
            {
                SetLoading(false);
                return;
            }
            else if (string.IsNullOrEmpty(popUp.Selected.Text))
            {
                SetLoading(false);
                return;
            }
            else if (popUp.Selected.Text.ToLower() == "I dont want to login".ToLower())
            {
                var checkout = await ViewModel.Base.DoCheckOut(false, DateTime.Today);
                if (!string.IsNullOrEmpty(checkout.ErrorMessage))
                {
                    SetLoading(false);
                    await DisplayMessage(checkout.ErrorMessage);
                    return;
                }
            }
            else if (popUp.Selected.Text.ToLower() == "continue".ToLower())
            {
                var checkout = await ViewModel.Base.DoCheckOut(true, DateTime.Today);
                if (!string.IsNullOrEmpty(checkout.ErrorMessage))
                {
                    SetLoading(false);
                    await DisplayMessage(checkout.ErrorMessage);

                }
            }
            else if (popUp.Selected.Text.ToLower() == "No Timeslot could be found today".ToLower() || popUp.Selected.Text.ToLower() == "No appointments could be found for today because they are not within local timing".ToLower() || popUp.Selected.Text == "No appointments could be found")
            {
                var fromDate = DateTime.Today.AddDays(60);
                var timeslots = await ViewModel.Base.GetTimeSlots(true, fromDate);
                if (!string.IsNullOrEmpty(timeslots.Error))
                {
                    SetLoading(false);
                    await DisplayMessage(timeslots.Error);
                    return;
                }

                var popUp2 = new Views.PopUps.TimeSlotsPopUp(ViewModel.Base, timeslots);

                SetLoading(false);
                popUp2.Completed += TimeSlotsPopUpCompletedHandler;

                await Mopups.Services.MopupService.Instance.PushAsync(popUp2);
            }

            SetLoading(false);
        }
    }


    private async void AddressEntry_Focused(object sender, FocusEventArgs e)
    {
        var actEntry = (Entry)sender;
        await actEntry.FadeTo(1.0);
    }

    private async void AddressEntry_Unfocused(object sender, FocusEventArgs e)
    {
        if (sender is Entry actEntry)
        {
            if (string.IsNullOrEmpty(actEntry.Text))
            {
                await actEntry.FadeTo(0.5, 500);
            }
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
