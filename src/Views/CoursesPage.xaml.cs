/*
 * Builds a tappable list of courses in a grid from the home salon's course data, with titles,
 * spacing, ordering, images and tile types that vary by account code. The grid is rebuilt each
 * time the page is given a size. Each rebuild takes a number from a shared pass counter and stops
 * after any delay if a newer rebuild has started. Tapping a course opens a purchase page for it. A
 * nested membership view raises a book event carrying a name, and a separate method finds the
 * service matching that name, adds it to the basket and opens the basket page.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using FFImageLoading.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using static melvoza.Controls.CourseTile;

namespace melvoza.Views;

public partial class CoursesPage : BasePage
{
    PageStateType State;
    EXAppViewModel ViewModel;

    bool IsMadMember;

    /// <summary>
    /// Raised by one at the start of every DrawData call; each draw keeps its own copy and stops
    /// once that copy no longer matches.
    /// </summary>
    int DrawPass;

    public CoursesPage(EXAppViewModel appViewModel, bool isMadMember = false) : base(new BasePageData
    {
        BackToRoot = false,
        BasePageViewModel = appViewModel,
        HideBasket = false,
        IsChild = true
    })
    {
        InitializeComponent();

        IsMadMember = isMadMember;

        // The page and the header grid bind to the same view model, so header bindings resolve
        // against it too.
        this.BindingContext = ViewModel = appViewModel;
        this.HeaderGrid.BindingContext = ViewModel;

        // Only these two account codes replace the title; any other account keeps TitleLbl's
        // existing text.
        if (App.AccountCode == "bts002")
        {
            TitleLbl.Text = "Promotions & Offers";
        }
        else 
        if (App.AccountCode == "cho001")
        {
            TitleLbl.Text = "Blow Dry Club";
        }
    }

    /// <summary>
    /// Clears all children and rows, then adds one row per course; width sizes only the CourseTile
    /// branch, while RoundedSingleItemView is sized from ViewModel.PageWidth.
    /// </summary>
    async Task DrawData(double width)
    {
        var pass = ++DrawPass;
        try
        {
            CoursesGrid.Children.Clear();

            CoursesGrid.VerticalOptions = LayoutOptions.Start;
            CoursesGrid.RowSpacing = App.AccountCode == "cho001" || App.AccountCode == "sak003" || App.AccountCode == "cbr002" ? 0 : 15;
            // A fresh row collection drops rows from an earlier draw, so each new tile can go into
            // the row whose index equals the current child count.
            CoursesGrid.RowDefinitions = new RowDefinitionCollection();
            CoursesGrid.Padding = new Thickness(0, 0, 0, 20);

            var courses = ViewModel.CoreData.HomeSalon.Courses.Courses;

            // Sorts by DefaultPrice ascending for this account only; other accounts keep the data
            // order.
            if (App.AccountCode == "ftf001")
            {
                courses = courses.OrderBy(x => x.DefaultPrice).ToList();
            }
            // This pause lets rapid size changes collapse into one draw: if another DrawData
            // started meanwhile, the pass numbers differ and this call returns before adding any
            // tile.
            await Task.Delay(200);
            if (pass != DrawPass)
                return;

            int count = 0;
            foreach (var course in courses)
            {
                try
                {
                    if (App.AccountCode == "cho001" || App.AccountCode == "cbr002")
                    {
                        // Tile width is the page width less 20, so a width of 400 gives 380.
                        var data = new CourseTileData()
                        {
                            Width = width - 20,
                            Title = course.Description,
                            Details = course.DetailedDescription,
                            ImageSrc = App.AccountCode == "mlh002" ? "course_item" : App.AccountCode == "sak003" ? "loyalty_bg" : "courses",
                            Price = "from " + course.FormattedPrice
                        };

                        // The first course gets "courses_sq0", the second "courses_sq1", and every
                        // later one "courses_sq".
                        if (App.AccountCode == "cho001")
                        {
                            var image = "courses_sq";
                            if (count == 0)
                                image += count.ToString();
                            else if (count == 1)
                                image += count.ToString();
                            data.ImageSrc = image;
                        }

                        if (App.AccountCode == "cbr002")
                        {
                            // The lowercased description makes the "wow" prefix check
                            // case-insensitive.
                            if(course.Description.ToLower().StartsWith("wow"))
                                data.ImageSrc = "WOW";
                        }

                        if (App.AccountCode == "bts002")
                        {
                            data.ImageSrc = "courses_sq";
                        }

                        var tile = new CourseTile(data, false, false) { Margin = new Thickness(0, 0, 0, 10) };
                        tile.Clicked += async (s, e) =>
                        {
                            var buyPage = new BuySingleItemPage(ViewModel, MakePaymentType.Courses, course);
                            await Navigation.PushAsync(buyPage);
                        };

                        CoursesGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                        // The row definition is added directly, but the tile is added through a
                        // main-thread dispatch, and its row is read from the child count at the
                        // moment that action runs.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            CoursesGrid.Add(tile, 0, CoursesGrid.Children.Count);
                        });
                        // The pause staggers tiles onto the screen one by one and gives another
                        // point to stop if a newer pass has begun.
                        await Task.Delay(100);
                        if (pass != DrawPass)
                            return;
                        count++;
                        // Skips the RoundedSingleItemView path below, which the other accounts
                        // use.
                        continue;
                    }

                    if (App.AccountCode == "sak003")
                    {
                        // Cycles image numbers 1 to 14: the first course gets "course1", the
                        // fourteenth "course14" and the fifteenth "course1" again.
                        if (count < 14)
                        {
                            count++;
                        }
                        else
                        {
                            count = 1;
                        }
                        course.SyvirexCourseImage = "course" + count.ToString();
                    }

                    var singleTile = new RoundedSingleItemView(new RoundedSingleItemData(null, course), ViewModel.PageWidth - 30, true);
                    // Replaces the spacing and padding set at the start of the draw for this tile
                    // style.
                    CoursesGrid.RowSpacing = 15;
                    CoursesGrid.Padding = new Thickness(0, 20);
                    singleTile.CourseClicked += async (s, e) =>
                    {
                        var buyPage = new BuySingleItemPage(ViewModel, MakePaymentType.Courses, course);
                        await Navigation.PushAsync(buyPage);
                    };
                    // The row height is half the tile width, so a PageWidth of 400 gives a
                    // 370-wide tile in a 185-high row.
                    CoursesGrid.RowDefinitions.Add(new RowDefinition() { Height = (ViewModel.PageWidth - 30) * 0.5 });
                    CoursesGrid.Add(singleTile, 0, CoursesGrid.Children.Count);
                }
                catch (Exception ex)
                {
                    // A failure on one course is logged with its description, and the loop goes on
                    // to the next course.
                    DEBUG.WriteLine(new DebugMessage { Message = course.Description + ex.Message });
                }
            }
        }
        catch (Exception ex)
        {
            DEBUG.WriteLine(new DebugMessage { Message = ex.Message });
        }
    }

    /// <summary>
    /// Starts with ScaleY 0 anchored at the top, so it stays collapsed until it is scaled up; row 0
    /// shows an image named "member_" plus the name, and row 1 a BOOK button that raises
    /// BookClicked with a null sender and the name.
    /// </summary>
    public class MadMembershipView : Grid
    {
        public EventHandler<string> BookClicked;
        public MadMembershipView(string name)
        {
            AnchorY = 0;
            ScaleY = 0;
            RowSpacing = 10;

            RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition(){Height = GridLength.Auto},
                new RowDefinition(){Height = GridLength.Auto},
            };

            var image = new CachedImage()
            {
                Source = "member_" + name,
                HorizontalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill,
            };

            image.SizeChanged += (s, e) =>
            {
                // Keeps the image at a 2.5 to 1 ratio, so a width of 300 gives a height of 120.
                image.HeightRequest = image.Width / 2.5;
            };

            Add(image, 0, 0);

            var btn = new AnimButton
            {
                Padding = new Thickness(5),
                BackgroundColor = AppConstants.GetColors().Button,
                Text = "BOOK",
                TextColor = AppConstants.GetColors().TextOnButton,
            };
            btn.Clicked += (s, e) =>
            {
                BookClicked?.Invoke(null, name);
            };
            Add(btn, 0 ,1);
        }

    }

    /// <summary>
    /// The placeholder service whose CategoryID is "empty" marks "not found"; a category matches
    /// when its lowercased name contains both "member" and name.
    /// </summary>
    async Task AddMadMembershipToBasket(string name)
    {
        var serv = new APIService { CategoryID = "empty" };

        foreach (var category in ViewModel.CoreData.HomeSalon.CategorisedServices)
        {
            if (category.CategoryName.ToLower().Contains("member") && category.CategoryName.ToLower().Contains(name))
            {
                // A single-service category is taken as it is; in a larger category, the first
                // service whose lowercased name contains name wins, and if none does, the search
                // goes on to the next category.
                if (category.Services.Count == 1)
                {
                    serv = category.Services[0];
                    break;
                }

                if (category.Services.Count > 1)
                {
                    foreach (var item in category.Services)
                    {
                        if (item.Service.ToLower().Contains(name))
                        {
                            serv = item;
                            break;
                        }
                    }

                    if (serv.CategoryID != "empty")
                        break;
                }
            }
        }

        // If no service matched, nothing is added and no page opens; otherwise the item is booked
        // with the view model's any-team-member choice.
        if (serv.CategoryID != "empty")
        {
            var item = new Basket_AppointmentItem
            {
                Price = serv.Price,
                ServiceID = serv.ServiceId,
                TeamMemberID = ViewModel.AnyTeamMember.TeamMemberID,
                UpgradeServiceIDs = serv.UpgradeServices,
                MandatoryServiceFor = ""
            };

            ViewModel.Basket.Add(item);

            await Navigation.PushAsync(new BasketPage(ViewModel));
        }
    }
    /// <summary>
    /// Layout can call this several times, and each call starts a new draw; DrawPass ensures only
    /// the newest one finishes adding tiles.
    /// </summary>
    protected override async void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        await DrawData(width);
    }
}
