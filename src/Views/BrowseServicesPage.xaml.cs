/*
 * Builds a page that lists the home salon's service categories and team members as tappable labels
 * inside pageGrid. A tap plays a short press animation and then pushes ServicesPage with a
 * BoolPlusString: Success true with a category name, or Success false with a team member ID. A
 * team member who blocks new clients online gets a confirm popup instead, and its confirmation
 * dials the salon.
 */
using melvoza.Views.PopUps;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;
using System;
using System.Threading.Tasks;
using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Internals;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Maui;
using Microsoft.Maui.ApplicationModel;

namespace melvoza.Views;

public partial class BrowseServicesPage : BasePage
{

    public BrowseServicesPage(EXAppViewModel appViewModel) : base(new BasePageData
    {
        BasePageViewModel = appViewModel,
        IsChild = true,
        BackToRoot = false,
        HideBasket = false
    })
    {
        // InitializeComponent must run before DisplayContent, since pageGrid comes from the XAML
        // load and would otherwise still be null.
        this.InitializeComponent();
        DisplayContent(appViewModel);
    }

    // The salon's categories, then its team members: one line each
    private void DisplayContent(EXAppViewModel appViewModel)
    {
        StackLayout stack = new StackLayout { Spacing = 10, Padding = new Thickness(15) };
        stack.Add(GetLabel("Choose a category", true));
        foreach (ServiceCategory category in appViewModel.CoreData.HomeSalon.CategorisedServices)
        {
            // Only the displayed text is trimmed; OpenCategoryAsync still passes the untrimmed
            // CategoryName on to ServicesPage.
            stack.Add(GetLabel(category.CategoryName.Trim(), false, label => OpenCategoryAsync(appViewModel, category, label)));
        }
        stack.Add(GetLabel("or a team member", true));
        foreach (TeamMember tm in appViewModel.CoreData.HomeSalon.Salon.Team)
        {
            stack.Add(GetLabel(tm.NickName, false, label => OpenTeamMemberAsync(appViewModel, tm, label)));
        }
        pageGrid.Add(stack);
    }

    /// <summary>
    /// Headings pass no tapped handler, so they get no gesture; tappable labels hand themselves to
    /// the handler so it can animate the label that was tapped.
    /// </summary>
    private static Label GetLabel(string text, bool isHeading, Func<Label, Task> tapped = null)
    {
        Label label = new Label
        {
            Text = text,
            Padding = new Thickness(0, 5),
            TextColor = Services.Constants.AppConstants.GetColors().TextOnBackground,
            FontFamily = isHeading ? Services.Constants.AppConstants.GetFonts().Bold : Services.Constants.AppConstants.GetFonts().Regular,
            FontSize = Services.Constants.AppConstants.GetLabelFontSizes().Large
        };
        if (tapped != null)
        {
            TapGestureRecognizer gesture = new TapGestureRecognizer();
            // The handler awaits tapped with the captured label, so each label's tap runs its own
            // category or team member action.
            gesture.Tapped += async (s, e) => await tapped(label);
            label.GestureRecognizers.Add(gesture);
        }
        return label;
    }

    // Opens the services of the tapped category
    private async Task OpenCategoryAsync(EXAppViewModel appViewModel, ServiceCategory category, Label label)
    {
        // The two 65 ms scale steps shrink and restore the label, about 130 ms in all, before
        // navigation starts.
        await label.ScaleTo(0.96, 65, Easing.CubicInOut);
        await label.ScaleTo(1, 65, Easing.CubicInOut);
        await Navigation.PushAsync(new ServicesPage(appViewModel, new BoolPlusString
        {
            Success = true,
            Message = category.CategoryName
        }));
    }

    // Opens the services of the tapped team member, or offers to call the salon
    private async Task OpenTeamMemberAsync(EXAppViewModel appViewModel, TeamMember tm, Label label)
    {
        await label.ScaleTo(0.96, 65, Easing.CubicInOut);
        await label.ScaleTo(1, 65, Easing.CubicInOut);

        bool mustCall = false;
        // Booking is blocked only for clients who are not both logged in and existing: a logged-in
        // existing client skips the popup, while a guest or a new client sees it.
        if (tm.Disablenewclientbookingonline && !(appViewModel.Client.IsLoggedIn && !appViewModel.Client.IsNewClient))
        {
            mustCall = true;
            ConfirmPopUp popUp = new ConfirmPopUp("To book an appointment with " + tm.NickName, "Yes, call the salon", "Cancel");
            popUp.Confirmed += async (se, ea) => await CallSalonAsync(appViewModel);
            await MopupService.Instance.PushAsync(popUp, true);
        }

        // Once the popup is shown, this method does nothing more; calling the salon happens only
        // through the popup's Confirmed event.
        if (!mustCall)
        {
            await Navigation.PushAsync(new ServicesPage(appViewModel, new BoolPlusString
            {
                Success = false,
                Message = tm.TeamMemberID
            }));
        }
    }

    private static async Task CallSalonAsync(EXAppViewModel appViewModel)
    {
        // Spaces are removed so the tel URI holds the number as one run, for example "01 234"
        // becomes "tel:01234".
        await Launcher.OpenAsync(string.Format("tel:{0}", appViewModel.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", "")));
    }

}
