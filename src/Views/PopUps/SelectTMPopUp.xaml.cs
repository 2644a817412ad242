/*
 * Shows team members as tappable rows separated by thin divider lines and reports the one picked.
 * With forced false the constructor builds the rows under the existing title and callers listen on
 * Completed. With forced true nothing is built until GetTeamMember, which adds its own title row,
 * pushes the popup and returns a task carrying the picked member's ID. Any pick pops the top popup
 * and then raises Completed.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using Mopups.Animations;
using Mopups.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace melvoza.Views.PopUps;

public partial class SelectTMPopUp
{
    /// <summary>
    /// Plain delegate field, not an event; it is raised with a null sender after the popup closes.
    /// </summary>
    public EventHandler<TeamMember> Completed;
    List<TeamMember> TeamMembers = new();

    public SelectTMPopUp(List<TeamMember> teamMembers, bool forced = false)
    {
        InitializeComponent();

        TeamMembers = teamMembers;

        // GetTeamMember depends on forced being true, since only that path creates the completion
        // source it completes.
        if (!forced)
            DisplayContents();
        else
            TeamMemberIDSelected = new TaskCompletionSource<string>();

        // Layout tweaks applied only for specific account codes.
        if (App.AccountCode == "rhb003")
        {
            MainView.Margin = new Thickness(0, 150, 0, 0);
        }

        if (App.AccountCode == "ots002")
        {
            title.BackgroundColor = AppConstants.GetColors().TextOnBackground;
        }
    }

    TaskCompletionSource<string> TeamMemberIDSelected;
    public Task<string> GetTeamMember(string serviceName)
    {
        // The title takes grid row 0, so members start at row 1 here but at row 0 in
        // DisplayContents.
        MainGrid.Children.Clear();
        MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        MainGrid.Add(new PageTitle { Text = "Choose a team member for"+Environment.NewLine+serviceName }, 0,0);
        foreach (TeamMember tm in TeamMembers)
        {
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var view = new TeamMemberView
            {
                Margin = new Thickness(10, 0),
                Name = (App.AccountCode == "zap001" ? tm.NickName : tm.FirstName),
                Price = tm.FormattedPrice,
                Duration = tm.Duration,
                ImgSource = tm.HasImage ? tm.Imageurl : ((string)Application.Current.Resources["LogoSq"])
            };
            view.Clicked += async (sender, e) =>
            {
                // TrySetResult returns false once the task is set, so only the first tap closes
                // the popup and raises Completed.
                if (!TeamMemberIDSelected.TrySetResult(tm.TeamMemberID))
                    return;
                await TMSelected(tm);
            };

            // Each child fills one row, so the child count is the next free row: title 0, first
            // member 1, divider 2, second member 3.
            MainGrid.Add(view, 0, MainGrid.Children.Count);
            // Dividers go only between members, not after the last.
            if (tm != TeamMembers.Last())
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
                MainGrid.Add(new BoxView { HeightRequest = 1, Margin = new Thickness(10, 0), HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = AppConstants.GetColors().TextOnBackground.AddAlpha(50) }, 0, MainGrid.Children.Count);
            }
        }

        // The push is not awaited, so the task is returned right away and completes when a member
        // is tapped.
        _=MopupService.Instance.PushAsync(this);

        return TeamMemberIDSelected.Task;
    }
    void DisplayContents(string serviceName = null)
    {
        MainGrid.Children.Clear();
        // A null or empty serviceName leaves the title without the "for" suffix.
        title.Text = "Choose a team member"+(!string.IsNullOrEmpty(serviceName)?" for "+serviceName:"");
        foreach (TeamMember tm in TeamMembers)
        {
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var view = new TeamMemberView
            {
                Margin = new Thickness(10, 0),
                IsAnyTM = tm.TeamMemberID == "0",
                Name = (App.AccountCode == "zap001" ? tm.NickName : tm.FirstName),
                Price = tm.FormattedPrice,
                Duration = tm.Duration,
                ImgSource = tm.HasImage ? tm.Imageurl : ((string)Application.Current.Resources["LogoSq"])
            };
            // Unlike GetTeamMember, no guard here, so every tap pops and raises Completed.
            view.Clicked += async (sender, e) =>
            {
                await TMSelected(tm);
            };

            MainGrid.Add(view, 0, MainGrid.Children.Count);
            if (tm != TeamMembers.Last())
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
                MainGrid.Add(new BoxView { HeightRequest = 1, Margin = new Thickness(10, 0), HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = AppConstants.GetColors().TextOnBackground.AddAlpha(50) }, 0, MainGrid.Children.Count);
            }
        }

    }

    async Task TMSelected(TeamMember teamMember)
    {
        // Popping first means Completed handlers run after the popup is gone.
        await MopupService.Instance.PopAsync();
        Completed?.Invoke(null, teamMember);
    }
}
