/*
 * Lets a user request a password reset for a username and shows the result. The view model does
 * the request and reports back through its Action event. On success the page pops itself and
 * raises Completed with the message and username. On failure it focuses the username entry when
 * that field is at fault and shows the message under the title for five seconds.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;

namespace melvoza.Views;

public partial class ForgotPasswordPage : BasePage
{
    ForgotPasswordViewModel ViewModel;
    
    public EventHandler<LogInCompletedArgs> Completed;
    
    public ForgotPasswordPage(EXAppViewModel basePageViewModel, string email = null) : base(new BasePageData { BasePageViewModel = basePageViewModel, IsChild = true, BackToRoot = false, HideBasket = true })
    {
        InitializeComponent();
        // With no message, this sets the plain title.
        DisplayMessage();
        BindingContext = ViewModel = new ForgotPasswordViewModel(basePageViewModel);
        if (!String.IsNullOrEmpty(email))
        {
            ViewModel.Username = email;
        }
        HeaderGrid.BindingContext = ViewModel.Base;
        ViewModel.Action += DisplayAction;
    }
    
    void DisplayAction(object sender, LoginFormActionArgs e)
    {
        if (e.Success)
        {
            Navigation.PopAsync();
            // Completed is raised after the pop and with a null sender.
            Completed?.Invoke(null, new LogInCompletedArgs { Message = e.Message, Username = ViewModel.Username});
            return;
        }
        else
        {
            if (e.FieldType == LoginFormFieldType.Username)
            {
                UsernameEntry.Focus();
            }
        }
        DisplayMessage(e.Message);
    }

    async void UsernameCompleted(object s, EventArgs e)
    {
        await ViewModel.ProcessForgotPassword();
    }
    
    // the timer of the message on show: a newer message takes its place
    System.Timers.Timer MessageTimer;

    void DisplayMessage(string message = null)
    {
        if (!string.IsNullOrEmpty(message))
        {
            TitleLbl.Text = "Forgot password" + Environment.NewLine + Environment.NewLine + message;
            // This fires once, after 5000 ms, off the main thread, so the reset goes through
            // BeginInvokeOnMainThread.
            System.Timers.Timer timer = new System.Timers.Timer(5000);
            timer.Elapsed += (s, e) => { DisplayMessage(); };
            timer.AutoReset = false;
            timer.Enabled = true;
            // Disposing the previous timer keeps it from clearing the newer message early.
            MessageTimer?.Dispose();
            MessageTimer = timer;
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                TitleLbl.Text = "Forgot Password";
            });
        }
    }
}
