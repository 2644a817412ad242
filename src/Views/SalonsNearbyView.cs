/*
 * Splits a list of nearby salons into fixed-size pages, prebuilds a row-per-salon Grid for each
 * page, and shows one page at a time inside this Grid. The constructor does all slicing and layout
 * up front. When there is more than one page, it adds a status label row and a row of navigation
 * buttons. Their clicks run BtnClicked, which moves the 1-based currentPage, raises PageChanging
 * and calls ShowPage to swap the shown grid, refresh the label and toggle button visibility.
 * Tapping a salon row stores that salon's token and details through storage services, then pushes
 * a new page.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using static melvoza.Services.LocalStorageService;
using melvoza.Services.SiQAPIService;
using melvoza.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace melvoza.Views;

/// <summary>
/// Is itself the layout root: row 0 holds PageView, and only multi-page lists add row 1 for
/// StatusLbl and row 2 for the buttons.
/// </summary>
public class SalonsNearbyView : Grid
{
    /// <summary>
    /// Raised by BtnClicked before the new page is shown, with null for both sender and arguments;
    /// as a public delegate field rather than an event, outside code can also assign or invoke it.
    /// </summary>
    public EventHandler PageChanging;
    /// <summary>
    /// Success false means salonList was null or empty or the slicing threw; then Pages is null and
    /// the constructor builds no children.
    /// </summary>
    private readonly SalonsNearbyViewData Data;
    /// <summary>
    /// One prebuilt Grid per entry of Data.Pages, in the same order; ShowPage indexes it with
    /// currentPage - 1.
    /// </summary>
    private readonly List<Grid> PageList;
    /// <summary>
    /// FirstBtn and LastBtn stay null when there are exactly two pages, so ShowPage null-checks
    /// them; all four stay null for a single page.
    /// </summary>
    private readonly AnimButton FirstBtn, PrevBtn, NextBtn, LastBtn;
    private Label StatusLbl;
    private readonly Grid PageView;
    /// <summary>
    /// 1-based; BtnClicked does no range check and relies on ShowPage hiding the buttons that would
    /// step past either end.
    /// </summary>
    private int currentPage;

    /// <summary>
    /// totalSalons is derived once in the constructor, and both values feed the ranges shown by the
    /// status label.
    /// </summary>
    private readonly int SalonsPerPage, totalSalons;

    public SalonsNearbyView(List<JALMETRA_SalonNearby> salonList, int salonsPerPage = 20)
    {
        this.SalonsPerPage = salonsPerPage;
        #region Create Pages

        try
        {
            // The thrown exception routes null or empty input to the catch below, which marks the
            // data unsuccessful.
            if (salonList == null || salonList.Count < 1)
                throw new Exception();

            // A list that fits on one page is used as is, so the page holds the same list instance
            // the caller passed.
            if (salonList.Count <= salonsPerPage)
            {
                this.Data = new SalonsNearbyViewData
                {
                    Success = true,
                    Pages = new List<SalonsNearbyViewPageData>
                    {
                        new SalonsNearbyViewPageData{
                            PageSalons = salonList
                        }
                    }
                };
            }
            else
            {
                // Example with 45 salons and 20 per page: pageCount is 2 full pages and
                // needsLastPage is true for the 5 left over. A salonsPerPage of 0 throws here and
                // ends in the catch.
                int pageCount = salonList.Count / salonsPerPage;
                bool needsLastPage = salonList.Count % salonsPerPage > 0;

                for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
                {
                    // The first page is created already holding salonList[0], so the inner loop
                    // below fills it from index 1 and stops one step early.
                    if (pageIndex == 0)
                    {
                        this.Data = new SalonsNearbyViewData
                        {
                            Success = true,
                            Pages = new List<SalonsNearbyViewPageData>
                            {
                                new SalonsNearbyViewPageData{
                                    PageSalons =  new List<JALMETRA_SalonNearby>
                                    {
                                        salonList[0]
                                    }
                                }
                            }
                        };
                    }
                    else
                    {
                        this.Data.Pages.Add(new SalonsNearbyViewPageData { PageSalons = new List<JALMETRA_SalonNearby>() });
                    }

                    // salonNumber is 1-based. For page 0 it adds indices 1 to salonsPerPage - 1.
                    // For later pages, listIndex runs from pageIndex * salonsPerPage through
                    // pageIndex * salonsPerPage + salonsPerPage - 1, e.g. 20 to 39 for the second
                    // page with 20 per page.
                    for (int salonNumber = 1; salonNumber <= salonsPerPage; salonNumber++)
                    {
                        if (pageIndex == 0 && salonNumber == salonsPerPage)
                            break;

                        int listIndex = pageIndex == 0 ? salonNumber : salonNumber - 1 + pageIndex * salonsPerPage;
                        this.Data.Pages[pageIndex].PageSalons.Add(salonList[listIndex]);
                    }
                }

                // After foreach jobs, if needed the create a new page for salons
                if (needsLastPage)
                {
                    // The partial page sits at index pageCount and takes the remaining items; with
                    // 45 salons and 20 per page that is indices 40 to 44.
                    this.Data.Pages.Add(new SalonsNearbyViewPageData { PageSalons = new List<JALMETRA_SalonNearby>() });

                    for (int i = pageCount * salonsPerPage; i < salonList.Count(); i++)
                    {
                        this.Data.Pages[pageCount].PageSalons.Add(salonList[i]);
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any exception from the slicing above ends up here, leaving Pages null.
            this.Data = new SalonsNearbyViewData { Success = false };
        }
        #endregion

        if (this.Data.Success)
        {
            currentPage = 1;
            // Every page but the last is full, so the count is rebuilt from page sizes: 20 * (3 -
            // 1) + 5 = 45 for the example above.
            totalSalons = (salonsPerPage * (this.Data.Pages.Count - 1)) + this.Data.Pages.Last().PageSalons.Count();

            PageList = new List<Grid>();

            foreach (var page in this.Data.Pages)
            {
                PageList.Add(GetPageContent(page.PageSalons));
            }

            // PageView holds only the currently shown page grid; ShowPage swaps its single child.
            PageView = new Grid
            {
                Children = { PageList[0] }
            };

            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            this.Add(PageView, 0, 0);

            // A single page gets no status label or buttons, so ShowPage and SetStatusLbl are only
            // reachable for multi-page data.
            if (this.Data.IsMultiPage)
            {
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Add(StatusLbl = new Label { TextColor = AppConstants.GetColors().TextOnBackground }, 0, 1);
                // Runs after StatusLbl is assigned, since SetStatusLbl writes to it, and with
                // currentPage already set to 1.
                SetStatusLbl();

                Grid grid = new();

                // With exactly two pages only Prev and Next are built, each taking half the width;
                // otherwise four equal columns hold First, Prev, Next and Last.
                bool onlyTwoPages = this.Data.Pages.Count == 2;

                // Prev and First start hidden because the view opens on page 1; Next and Last
                // start visible.
                PrevBtn = new AnimButton
                {
                    HeightRequest = 40,
                    Text = "Prev",
                    CornerRadius = 5,
                    BackgroundColor = AppConstants.GetColors().Primary,
                    TextColor = AppConstants.GetColors().TextOnPrimary,
                    IsVisible = false
                };
                PrevBtn.Clicked += async (s, e) =>
                {
                    await BtnClicked(ControlBtnType.PREV);
                };
                NextBtn = new AnimButton
                {
                    HeightRequest = 40,
                    Text = "Next",
                    CornerRadius = 5,
                    BackgroundColor = AppConstants.GetColors().Primary,
                    TextColor = AppConstants.GetColors().TextOnPrimary
                };
                NextBtn.Clicked += async (s, e) =>
                {
                    await BtnClicked(ControlBtnType.NEXT);
                };

                if (onlyTwoPages)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    grid.Add(PrevBtn, 0, 0);
                    grid.Add(NextBtn, 1, 0);
                }
                else
                {
                    FirstBtn = new AnimButton
                    {
                        HeightRequest = 40,
                        Text = "First",
                        CornerRadius = 5,
                        BackgroundColor = AppConstants.GetColors().Primary,
                        TextColor = AppConstants.GetColors().TextOnPrimary,
                        IsVisible = false
                    };
                    FirstBtn.Clicked += async (s, e) =>
                    {
                        await BtnClicked(ControlBtnType.FIRST);
                    };
                    LastBtn = new AnimButton
                    {
                        HeightRequest = 40,
                        Text = "Last",
                        CornerRadius = 5,
                        BackgroundColor = AppConstants.GetColors().Primary,
                        TextColor = AppConstants.GetColors().TextOnPrimary
                    };
                    LastBtn.Clicked += async (s, e) =>
                    {
                        await BtnClicked(ControlBtnType.LAST);
                    };

                    for (int i = 0; i < 4; i++)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    }
                    grid.Add(FirstBtn, 0, 0);
                    grid.Add(PrevBtn, 1, 0);
                    grid.Add(NextBtn, 2, 0);
                    grid.Add(LastBtn, 3, 0);
                }

                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                this.Add(grid, 0, 2);
            }
        }
    }

    /// <summary>
    /// Moves currentPage according to the pressed button, then raises PageChanging before ShowPage
    /// swaps content, so handlers run while the old page is still in PageView.
    /// </summary>
    private async Task BtnClicked(ControlBtnType type)
    {
        switch (type)
        {
            case ControlBtnType.FIRST: currentPage = 1; break;
            case ControlBtnType.LAST: currentPage = this.Data.Pages.Count; break;
            case ControlBtnType.NEXT: currentPage++; break;
            case ControlBtnType.PREV: currentPage--; break;
        }

        PageChanging?.Invoke(null, null);
        ShowPage();
    }

    private void ShowPage()
    {
        // Clearing first keeps PageView at one child; the prebuilt page grid is reused, so
        // revisiting a page creates no new views.
        this.PageView.Children.Clear();
        SetStatusLbl();


        // Page 1 is checked first. On page 1 the backward buttons hide, on the last page the
        // forward buttons hide, and middle pages show every button that exists.
        if (currentPage == 1)
        {
            if (FirstBtn != null)
            {
                FirstBtn.IsVisible = false;
            }
            PrevBtn.IsVisible = false;
            if (LastBtn != null)
            {
                LastBtn.IsVisible = true;
            }
            NextBtn.IsVisible = true;
        }
        else if (currentPage == this.PageList.Count)
        {
            if (FirstBtn != null)
            {
                FirstBtn.IsVisible = true;
            }
            PrevBtn.IsVisible = true;
            if (LastBtn != null)
            {
                LastBtn.IsVisible = false;
            }
            NextBtn.IsVisible = false;
        }
        else
        {
            if (FirstBtn != null)
            {
                FirstBtn.IsVisible = true;
            }
            PrevBtn.IsVisible = true;
            if (LastBtn != null)
            {
                LastBtn.IsVisible = true;
            }
            NextBtn.IsVisible = true;
        }

        // currentPage is 1-based while PageList is 0-based.
        this.PageView.Children.Add(this.PageList[currentPage - 1]);
    }

    private void SetStatusLbl()
    {
        // Example with 45 salons and 20 per page: page 2 shows 21 - 40 / 45, and page 3, being the
        // last, ends at totalSalons to show 41 - 45 / 45.
        int showFrom = this.SalonsPerPage * (currentPage - 1) + 1;
        int showTo = currentPage == this.Data.Pages.Count ? this.totalSalons : this.SalonsPerPage * currentPage;
        StatusLbl.Text = $"Page: {currentPage} / {this.Data.Pages.Count}, " +
            $"Showing: {showFrom} " +
            $"- {showTo} / {this.totalSalons}";
    }

    /// <summary>
    /// Stacks salon rows of height 70 with a separator row of height 2 between consecutive entries.
    /// </summary>
    private Grid GetPageContent(List<JALMETRA_SalonNearby> pageSalons)
    {
        Grid grid = new();

        foreach (var salon in pageSalons)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            // Each child fills exactly one row, so the current child count equals the index of the
            // row just added.
            grid.Add(GetSalonView(salon), 0, grid.Children.Count);

            // Compared with the list's last element, so no separator follows the final row.
            if (salon != pageSalons.Last())
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = 2 });
                grid.Add(new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 2,
                    BackgroundColor = AppConstants.GetColors().TextOnBackground.AddAlpha(50)
                }, 0, grid.Children.Count);
            }
        }


        return grid;
    }

    /// <summary>
    /// Builds one row of height 70 with a thumbnail column and a text column; the tap handler
    /// captures this salon.
    /// </summary>
    private Grid GetSalonView(JALMETRA_SalonNearby salon)
    {
        TapGestureRecognizer tap = new();

        tap.Tapped += async (sender, e) =>
        {
            // The account code is lowercased both for App.AccountCode and for the history entry.
            App.AccountCode = salon.AccountCode.ToLower();

            // The token fetched by SalonID is saved, then the salon ID and a history entry stamped
            // with local time are stored, all before the navigation push.
            JALMETRA_SalonTokenID tokenIDObj = await BSGAPIService.API_GetSalonTokenID(salon.SalonID);
            JALMETRA_SalonTokenID_Storage.Save(tokenIDObj);
            SelectedSalonIDStorage.Save(salon.SalonID);
            JALMETRA_SalonHistory_Storage.Add(new JALMETRA_VisitedSalon
            {
                AccountCode = salon.AccountCode.ToLower(),
                LastVisited = DateTime.Now,
                TokenIDObj = tokenIDObj,
                SalonID = salon.SalonID,
                Name = salon.Name,
                HasImage = salon.HasImage,
                ImageLink = salon.ImageLink
            });

            // A plain empty Page is pushed unless the app's main page type is TILES, in which case
            // MainPage2 is built instead.
            Page firstPage = new();

            if (App.mainPageType == App.MainPageType.TILES)
            {
                firstPage = new MainPage2(new EXAppViewModel(false), false);
            }

            await Navigation.PushAsync(firstPage);
        };

        Grid grid = new Grid
        {
            ColumnSpacing = 10,
            GestureRecognizers = { tap },
            HeightRequest = 70,
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = 70 },
                new ColumnDefinition { Width = GridLength.Star },
            },
        };

        // Salons without an image, and images still loading or failing, all show the
        // SALONPLACEHOLDER source.
        grid.Add(new Border
        {
            HeightRequest = 70,
            WidthRequest = 70,
            VerticalOptions = LayoutOptions.Start,
            StrokeShape = new RoundRectangle
            {
                CornerRadius = 5
            },
            Content = new FFImageLoading.Maui.CachedImage
            {
                Source = salon.HasImage ? salon.ImageLink : "SALONPLACEHOLDER",
                LoadingPlaceholder = "SALONPLACEHOLDER",
                ErrorPlaceholder = "SALONPLACEHOLDER",
                WidthRequest = 70,
                HeightRequest = 70,
                Aspect = Microsoft.Maui.Aspect.AspectFill
            }
        }, 0, 0);
        // Takes the first non-null of Address4, Address3, Address2, Address1 in that order; an
        // empty string is not null and so still wins.
        string addressText = salon.Address4 ?? salon.Address3 ?? salon.Address2 ?? salon.Address1;
        grid.Add(
            new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HeightRequest = 70,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Children =
                {
                    new Label
                    {
                        Text = salon.Name,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                    },
                    new StackLayout
                    {
                        Padding = 0,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Label
                            {
                                // Fixed-point format with the invariant culture uses a period as
                                // separator and, by default, two decimals, so 1.5 shows as 1.50
                                // miles away on any device locale.
                                Text = $"{salon.DistanceM.ToString("F", CultureInfo.InvariantCulture)} miles away",
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontFamily = AppConstants.GetFonts().Italic,
                                FontSize = AppConstants.GetLabelFontSizes().Small
                            },
                            new Label
                            {
                                HorizontalTextAlignment = TextAlignment.End,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                Text = addressText,
                                TextColor = AppConstants.GetColors().TextOnBackground,
                                FontSize = AppConstants.GetLabelFontSizes().Small
                            },
                        }
                    }
                    
                }
            }, 1, 0);

        return grid;
    }
}

/// <summary>
/// Result of slicing the constructor's input into pages.
/// </summary>
public class SalonsNearbyViewData
{
    public bool Success { get; set; }
    /// <summary>
    /// True only for more than one page whose first page has at least one salon; false when Pages
    /// is null, as after failed slicing.
    /// </summary>
    public bool IsMultiPage => this.Pages != null
        && this.Pages.Count > 1
        && this.Pages[0].PageSalons != null
        && this.Pages[0].PageSalons.Count > 0;

    public List<SalonsNearbyViewPageData> Pages { get; set; }
}

/// <summary>
/// One page's salons; for single-page input this is the caller's own list.
/// </summary>
public class SalonsNearbyViewPageData
{
    public List<JALMETRA_SalonNearby> PageSalons { get; set; }
}
