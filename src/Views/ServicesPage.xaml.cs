/*
 * Builds a scrollable list of service categories for either a chosen category or a search term,
 * and adds a pressed service to the basket after a chain of checks. The constructor hooks the view
 * model's StateChanged event to SetState, which switches between loading, error and content views
 * and, on Success with data, rebuilds MainGrid through DataToView. Each category grid carries its
 * category name in AutomationId, and that string ties the header strip to the content: picking a
 * header item scrolls to the matching grid, and a settled scroll moves the header selection back.
 * A service button runs CheckSkinTestQuestions, then SetTeamMember, then CheckMandatoryServices,
 * which adds the service and any companion service and refreshes the basket button through
 * BasketChanged. Many layout and flow details branch on App.AccountCode.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using System.Globalization;
using Mopups.Pages;
using Mopups.Services;

namespace melvoza.Views;

public partial class ServicesPage : BasePage
{
    /// <summary>
    /// Lets MainGrid_SizeChanged do its initial header selection and scroll once; it is cleared
    /// only after that step has been queued.
    /// </summary>
    bool FirstLaunch = true;
    /// <summary>
    /// Filled only when the constructor argument's Success is true. DataToView uses it for
    /// per-account filtering, and MainGrid_SizeChanged uses it to scroll to that category on first
    /// layout.
    /// </summary>
    string CategoryName = "";
    /// <summary>
    /// Last state that SetState applied; SetState compares against it and ignores a repeat of the
    /// same state.
    /// </summary>
    PageStateType State = new();
    ServicesPageViewModel ViewModel;

    /// <summary>
    /// When categoryOrSearch.Success is true, Message is a category name and the view model gets an
    /// empty search; when it is false, Message is passed to the view model as the search
    /// expression.
    /// </summary>
    public ServicesPage(ViewModels.EXAppViewModel basePageViewModel, BoolPlusString categoryOrSearch)
        : base(new()
        {
            BasePageViewModel = basePageViewModel,
            IsChild = true,
            BackToRoot = false,
            HideBasket = false
        })
    {
        InitializeComponent();
        if (categoryOrSearch.Success)
        {
            //# save category name
            CategoryName = categoryOrSearch.Message;
        }
        string searchExpr = categoryOrSearch.Success
            ? ""
            : categoryOrSearch.Message;
        BindingContext = ViewModel = new(basePageViewModel, searchExpr);

        // The header grid binds to the shared base view model, not the page view model that the
        // rest of the page uses.
        HeaderGrid.BindingContext = ViewModel.Base;

        // Subscribes before asking for Loading, so state changes raised by the view model from
        // here on reach SetState.
        ViewModel.StateChanged += SetState;
        // Asks for the loading indicator before any data arrives; SetState acts only if this
        // differs from the stored state.
        SetState(null, new()
        {
            State = PageStateType.Loading
        });

        // The basket page gets the shared base view model, so it works on the same basket that
        // this page adds to.
        BasketBtn.Clicked += async (object s, EventArgs e) =>
        {
            await Navigation.PushAsync(new BasketPage(ViewModel.Base));
        };

        // Restyles the basket button for one account code only; the text and visibility are still
        // set by BasketChanged.
        if (App.AccountCode == "leo001")
        {
            BasketBtn.BackgroundColor = AppConstants.GetColors().Background;
            BasketBtn.BorderColor = AppConstants.GetColors().TextOnPrimary;
            BasketBtn.BorderWidth = 1;
            BasketBtn.FontSize = 10;
            BasketBtn.HeightRequest = 40;
        }

        // Finds the category grid whose trimmed AutomationId equals the selected header text.
        // Header items are added with trimmed names, so the trim keeps the two sides matching.
        // gridToScroll starts as a blank Grid with an empty AutomationId, so when nothing matches
        // the scroll is skipped.
        CatHeader.ItemSelected += async (object s, string e) =>
        {
            Grid gridToScroll = new();
            foreach (Grid grid in MainGrid.Children)
            {
                if (grid.AutomationId.Trim() == e)
                {
                    gridToScroll = grid;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(gridToScroll.AutomationId))
            {
                // The short delay comes before the scroll, and the grid's top is offset by 10 so
                // the target sits slightly below the top edge.
                await Task.Delay(10);
                await MainScroll.ScrollToAsync(0, gridToScroll.Y - 10, true);
            }
        };

        // Moves the header selection to follow the content, but only once scrolling has settled. A
        // position of zero or less selects the first child grid instead.
        MainScroll.Scrolled += async (object s, ScrolledEventArgs e) =>
        {
            if (e.ScrollY > 0)
            {
                double currentPos = e.ScrollY;
                // Waits 500 ms and compares positions, so that one selection happens after the
                // user stops scrolling rather than one per scroll event.
                await Task.Delay(500);
                //# only if still in the same pos
                if (currentPos == MainScroll.ScrollY)
                {
                    // OfType filters out any non-Grid child, such as the extra button DataToView
                    // can append after the categories.
                    var grids = MainGrid.Children.OfType<Grid>().ToList();
                    // Picks the first grid whose next grid's top is more than 200 above... lower
                    // than the current offset by 200, and falls back to the last grid. Example:
                    // grids at Y 0, 600 and 1400 with the scroll at 500. At i=0, 500 < 400 fails.
                    // At i=1, 500 < 1200 holds, so the second category is selected.
                    for (int i = 0; i < grids.Count; i++)
                    {
                        if (i == grids.Count - 1)
                        {
                            Grid thisGrid = grids[i];
                            await CatHeader.SelectItem(thisGrid.AutomationId.Trim());
                        }
                        else
                        {
                            Grid thisGrid = grids[i];
                            Grid nextGrid = grids[i + 1];
                            if (currentPos < nextGrid.Y - 200)
                            {
                                await CatHeader.SelectItem(thisGrid.AutomationId.Trim());
                                break;
                            }
                        }
                    }
                }
            }
            else if (MainGrid.Children.Count > 0)
            {
                await CatHeader.SelectItem(((Grid)MainGrid.Children[0]).AutomationId.Trim());
            }
        };
    }

    /// <summary>
    /// Refreshes the basket button before the view model reloads, so coming back from another page
    /// shows the current basket count.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        BasketChanged();
        await ViewModel.OnAppearing();
    }

    /// <summary>
    /// Shows the basket button only while the basket holds at least one item. For one account code
    /// the label leaves out the count; for the others it reads, for example, "Go to basket (3)".
    /// </summary>
    void BasketChanged()
    {
        if (ViewModel.Base.Basket.GetCount() > 0)
        {
            if (App.AccountCode == "fox002")
            {
                BasketBtn.Text = "Go to basket";
            }
            else
            {
                BasketBtn.Text = "Go to basket (" + ViewModel.Base.Basket.GetCount() + ")";
            }
            BasketBtn.IsVisible = true;
        }
        else
        {
            BasketBtn.IsVisible = false;
        }
    }

    /// <summary>
    /// Rebuilds the whole content from data. It clears MainGrid and the header strip, applies
    /// per-account filtering, then adds one outer grid per category (title on row 0, services on
    /// row 1) and one header item per category. Any exception, including an empty list, is caught
    /// and turned into the Error state with its message.
    /// </summary>
    void DataToView(List<ServiceCategory> data)
    {
        try
        {
            MainGrid.Children.Clear();
            CatHeader.Reset();

            // An empty list is routed through the catch block below, so the user sees "No services
            // found" in the error view.
            if (data.Count < 1)
            {
                throw new Exception("No services found");
            }

            AppColors colors = AppConstants.GetColors();
            AppFonts fonts = AppConstants.GetFonts();
            LabelFontSizes fontSizes = AppConstants.GetLabelFontSizes();

            // Filters categories for one account code by the saved CategoryName, matching on
            // lower-cased substrings.
            if (App.AccountCode == "mad003")
            {
                List<ServiceCategory> filteredData = [];
                // For "female", a name containing "male" is kept only if it also contains
                // "female"; other names are kept unless they contain "member". Example: "Female
                // Cuts" and "Colour" stay, while "Male Cuts" and "Membership" are dropped.
                if (CategoryName == "female")
                {
                    foreach (ServiceCategory category in data)
                    {
                        if (category.CategoryName.ToLower().Contains("male"))
                        {
                            if (category.CategoryName.ToLower().Contains("female"))
                            {
                                filteredData.Add(category);
                            }
                        }
                        else if (!category.CategoryName.ToLower().Contains("member"))
                        {
                            filteredData.Add(category);
                        }
                    }
                    // Empties the list object that was passed in before the local variable is
                    // pointed at the filtered copy, so the caller's list ends up empty.
                    data.Clear();
                    data = filteredData;
                }
                else if (CategoryName == "male")
                {
                    // For "male", a name must contain "male" and must not contain "female" or "add
                    // on". Example: "Male Cuts" stays, while "Male Add On" and "Female Cuts" are
                    // dropped.
                    foreach (ServiceCategory category in data)
                    {
                        if (category.CategoryName.ToLower().Contains("male")
                            && !category.CategoryName.ToLower().Contains("female")
                            && !category.CategoryName.ToLower().Contains("add on")
                            )
                        {
                            filteredData.Add(category);
                        }
                    }
                    data.Clear();
                    data = filteredData;
                }
                // Clearing the name here makes MainGrid_SizeChanged take its first-grid branch
                // instead of scrolling to a named category for this account.
                CategoryName = "";
            }

            // For this account, a saved category narrows the list to the category whose name
            // matches exactly; when several match, the last one is kept.
            if (App.AccountCode == "bts002" && !string.IsNullOrEmpty(CategoryName))
            {
                ServiceCategory selectedCategory = new();
                foreach (ServiceCategory category in data)
                {
                    if (category.CategoryName == CategoryName)
                    {
                        selectedCategory = category;
                    }
                }
                data = [selectedCategory];
            }

            foreach (ServiceCategory category in data)
            {
                // AutomationId holds the untrimmed category name. The header handler trims it
                // before comparing, while MainGrid_SizeChanged compares it as is with
                // CategoryName.
                Grid outerContainerGrid = new()
                {
                    AutomationId = category.CategoryName,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    RowSpacing = 0,
                    RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto },
                            }
                };

                Border categoryTitle = new()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = colors.Primary,
                    Margin = new(20, 0),
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 5 },
                    Padding = new Thickness(7),
                    Content =
                          new Label
                          {
                              Text = App.AccountCode == "mad003" ? category.CategoryName.Trim() : category.CategoryName.Trim().ToUpper(),
                              TextColor = colors.TextOnPrimary,
                              HorizontalTextAlignment = TextAlignment.Center,
                              FontSize = fontSizes.Medium,
                              FontFamily = fonts.Bold
                          }
                };
                // One account code gets a transparent title background and lower-case title text.
                if (App.AccountCode == "leo001")
                {
                    categoryTitle.BackgroundColor = Colors.Transparent;
                    ((Label)categoryTitle.Content).Text = ((Label)categoryTitle.Content).Text.ToLower();
                    ((Label)categoryTitle.Content).FontSize = fontSizes.Medium;
                }
                // This account code shows no category title, since this account narrows the list
                // to one category above.
                if (App.AccountCode != "bts002")
                {
                    outerContainerGrid.Add(categoryTitle, 0, 0);
                }

                Grid innerContainerGrid = new()
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    RowSpacing = 10,
                    Margin = new(5, 10),
                };

                outerContainerGrid.Add(innerContainerGrid, 0, 1);

                // A new auto-height row is added first, and the grid is then placed at a row index
                // equal to the current child count, so each category lands on its own new row. The
                // same pattern is used for services and sub-category labels below.
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                MainGrid.Add(outerContainerGrid, 0, MainGrid.Children.Count);

                // Tracks the last sub-category seen, so a heading is inserted each time
                // SubCategoryID changes between consecutive services; services are grouped only in
                // the order they arrive.
                string currentSubCategory = "";
                foreach (APIService service in category.Services)
                {
                    if (App.AccountCode == "cll001" && service.SubCategoryID != currentSubCategory)
                    {
                        currentSubCategory = service.SubCategoryID;
                        innerContainerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        innerContainerGrid.Add(new Label
                        {
                            Text = service.SubCategory.Trim().ToUpper(),
                            HorizontalTextAlignment = TextAlignment.Center,
                            FontSize = fontSizes.Medium,
                            FontFamily = fonts.Bold,
                            Margin = new(0, 10),
                            TextColor = colors.TextOnBackground
                        }, 0, innerContainerGrid.Children.Count);
                    }
                    Grid container = new()
                    {
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Margin = new(15, 0),
                        RowSpacing = 10,
                        RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto },
                            }
                    };
                    // The label and width of the add button depend on the account code: "BOOK" at
                    // width 100 for two codes, and "add" at width 70 for the rest.
                    AnimButton addBtn = new()
                    {
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        Text = (App.AccountCode == "rhb003" || App.AccountCode == "bts002") ? "BOOK" : "add",
                        WidthRequest = (App.AccountCode == "rhb003" || App.AccountCode == "bts002") ? 100 : 70,
                        TextColor = colors.TextOnButton,
                        BackgroundColor = colors.Button,
                        CornerRadius = 5
                    };

                    if (App.AccountCode == "leo001")
                    {
                        addBtn.ImageSource = "";
                        addBtn.BackgroundColor = Colors.Transparent;
                        addBtn.Text = "book";
                        addBtn.FontSize = 10;
                    }

                    // Each handler captures this iteration's service, so a press starts the basket
                    // flow for that service only.
                    addBtn.Clicked += async (object s, EventArgs e) =>
                    {
                        await CheckSkinTestQuestions(service);
                    };

                    Grid serviceHeader = new()
                    {
                        ColumnDefinitions =
                                        {
                                            new ColumnDefinition { Width = GridLength.Star },
                                            new ColumnDefinition { Width = GridLength.Auto },
                                        }
                    };

                    serviceHeader.Add(
                        new Label
                        {
                            Text = service.Service,
                            FontSize = App.AccountCode == "vgl001" || App.AccountCode == "rhb003" || App.AccountCode == "bts002"
                                ? fontSizes.Medium + 3
                                : fontSizes.Medium,
                            TextColor = colors.TextOnBackground,
                            LineBreakMode = LineBreakMode.WordWrap,
                        }, 0, 0);

                    if (App.AccountCode != "leo001")
                    {
                        // The price label is empty when Price is 0. Otherwise it shows the
                        // currency symbol followed by DefaultPrice, with "From " in front when the
                        // salon setting FromPriceEnabledOnline is on.
                        serviceHeader.Add(
                        new Label
                        {
                            Text = service.Price == 0
                                ? ""
                                : ViewModel.Base.CoreData.Settings.FromPriceEnabledOnline
                                ? "From " + AppConstants.GetCurrency() + service.DefaultPrice
                                : AppConstants.GetCurrency() + service.DefaultPrice,
                            FontSize = App.AccountCode == "vgl001" || App.AccountCode == "rhb003" || App.AccountCode == "bts002"
                                ? fontSizes.Medium + 3
                                : fontSizes.Medium,
                            LineBreakMode = LineBreakMode.WordWrap,
                            Margin = 0,
                            HorizontalTextAlignment = TextAlignment.End,
                            FontFamily = App.AccountCode == "rhb003" ? fonts.Regular : fonts.Bold,
                            TextColor = colors.TextOnBackground
                        }, 1, 0);
                    }

                    container.Add(serviceHeader, 0, 0);

                    Grid serviceFooter = new()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        ColumnDefinitions =
                                        {
                                            new ColumnDefinition { Width = GridLength.Star },
                                            new ColumnDefinition { Width = GridLength.Auto },
                                        }
                    };

                    // A description appears either as an info icon for three account codes or as
                    // an italic label for the rest; both sit in column 0 of the footer, beside the
                    // add button in column 1.
                    if (!string.IsNullOrEmpty(service.ServiceDescription))
                    {
                        if (App.AccountCode == "rhb003" || App.AccountCode == "bts002" || App.AccountCode == "sak003")
                        {
                            TintedImage info = new()
                            {
                                Source = "info_crc",
                                HeightRequest = 22,
                                WidthRequest = 22,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                Colour = colors.TextOnBackground,
                                ShouldTint = true
                            };
                            TapGestureRecognizer gesture = new();
                            gesture.Tapped += async (object sender, TappedEventArgs e) =>
                            {
                                // The popup text is the service name, a blank line, and then the
                                // description.
                                await MopupService.Instance.PushAsync(
                                    new AlertPopup(service.Service + Environment.NewLine + Environment.NewLine + service.ServiceDescription, "Ok"),
                                    true
                                );
                            };
                            info.GestureRecognizers.Add(gesture);
                            serviceFooter.Children.Add(info);
                        }
                        else
                        {
                            serviceFooter.Children.Add(
                            new Label
                            {
                                Text = service.ServiceDescription,
                                FontSize = (App.AccountCode == "vgl001")
                                    ? fontSizes.Small + 3
                                    : fontSizes.Small,
                                LineBreakMode = LineBreakMode.WordWrap,
                                FontFamily = fonts.Italic,
                                Margin = new(0, 0, 10, 0),
                                TextColor = colors.TextOnBackground
                            });
                        }
                    }

                    serviceFooter.Add(addBtn, 1, 0);

                    container.Add(serviceFooter, 0, 1);

                    // Adds a divider after every service except the last in its category (compared
                    // by reference), and after every service for one account code.
                    if (service != category.Services[^1] || App.AccountCode == "leo001")
                    {
                        container.Add(new BoxView
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 1,
                            BackgroundColor = APPServices.AddAlpha(colors.TextOnBackground, 30)
                        }, 0, container.Children.Count);
                    }

                    // Adds the row first, then places the service container at the next free row
                    // index.
                    innerContainerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    innerContainerGrid.Add(container, 0, innerContainerGrid.Children.Count);
                }

                // The header item is added with the trimmed name after the category's grid has
                // been built, so header order follows category order.
                CatHeader.AddItem(category.CategoryName.Trim(), false);
            }

            // One account code gets a full-width button after all categories; it opens an external
            // document through the platform launcher.
            if (App.AccountCode == "tay002")
            {
                MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                AnimButton moreBtn = new()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    Text = "See all services",
                    Padding = new(7),
                    TextColor = colors.TextOnButton,
                    BackgroundColor = colors.Button,
                    CornerRadius = 5,
                    Margin = new(15)
                };
                moreBtn.Clicked += async (object sender, EventArgs e) =>
                {
                    await Launcher.OpenAsync("https://salon-menu.example/hair-menu.pdf");
                };
                MainGrid.Add(moreBtn, 0, MainGrid.Children.Count);
            }
        }
        catch (Exception e)
        {
            // Any failure while building the view ends in the Error state, with the exception
            // message shown in ErrorLabel.
            SetState(null, new()
            {
                Error = e.Message,
                State = PageStateType.Error
            });
        }
    }

    /// <summary>
    /// Skips the questions popup when the service needs no skin test, when the basket already
    /// records answered questions, or when the home salon has no questions. Otherwise it shows the
    /// popup. Correct answers set QuestionsAnswered, so later services in the same basket skip the
    /// popup, and then continue to SetTeamMember. Wrong answers show a refusal alert after 500 ms
    /// and add nothing.
    /// </summary>
    async Task CheckSkinTestQuestions(APIService service, bool forced = false)
    {
        if (!service.SkinTestRequired
            || ViewModel.Base.Basket.Data.Appointments.QuestionsAnswered
            || ViewModel.Base.CoreData.HomeSalon.Questions.Count < 1)
        {
            await SetTeamMember(service, forced);
        }
        else
        {
            QuestionsPopUp questionsPopUp = new(ViewModel.Base.CoreData.HomeSalon.Questions);
            questionsPopUp.Answered += async (object s, bool e) =>
            {
                if (e)
                {
                    ViewModel.Base.Basket.Data.Appointments.QuestionsAnswered = true;
                    await SetTeamMember(service, forced);
                }
                else
                {
                    await Task.Delay(500);
                    AlertPopup alertPopup = new(
                        "We cannot let you continue as you have answered one " +
                        " or more questions incorrectly",
                        "Ok"
                    );
                    await MopupService.Instance.PushAsync(alertPopup, true);
                }
            };
            await MopupService.Instance.PushAsync(questionsPopUp, true);
        }
    }

    /// <summary>
    /// Picks the team member for the service. A team member ID already held by the view model is
    /// used directly, and in that branch forced is not passed on, so it reaches
    /// CheckMandatoryServices as false. Otherwise the members for the service are fetched: exactly
    /// two means the second entry is used without asking, more than two opens a selection popup,
    /// and fewer than two shows an alert.
    /// </summary>
    async Task SetTeamMember(APIService service, bool forced = false)
    {
        if (!string.IsNullOrEmpty(ViewModel.TeamMemberID))
        {
            await CheckMandatoryServices(service, ViewModel.Base.GetTeamMemberForID(ViewModel.TeamMemberID));
        }
        else
        {
            List<TeamMember> teamMembers = await ViewModel.GetTmsForService(service.ServiceId);
            if (teamMembers.Count == 2)
            {
                await CheckMandatoryServices(service, teamMembers[1], forced);
            }
            else if (teamMembers.Count > 2)
            {
                SelectTMPopUp selectTMPopUp = new(teamMembers, false);
                selectTMPopUp.Completed += async (object? sender, TeamMember teamMember) =>
                {
                    await CheckMandatoryServices(service, teamMember, forced);
                };
                await MopupService.Instance.PushAsync(selectTMPopUp, true);
            }
            else
            {
                await MopupService.Instance.PushAsync(
                    new AlertPopup(
                        "No team member available for the selected service.",
                        "Ok"
                    ),
                    true
               );
            }
        }
    }

    /// <summary>
    /// Adds the service to the basket, together with a required companion service when
    /// MandatoryServices lists any that the basket does not already satisfy. One account code adds
    /// the companion through AddExtraToBasket; the others use AddToBasket with forced true.
    /// BasketChanged follows each add so the basket button stays current.
    /// </summary>
    async Task CheckMandatoryServices(APIService service, TeamMember teamMember, bool forced = false)
    {
        if (service.MandatoryServices != null && service.MandatoryServices.Count > 0) //# critical if statement
        {
            // The requirement counts as met when any basket appointment item has a ServiceID in
            // this service's MandatoryServices. That basket item's service is then marked as the
            // companion of this one, and both loops stop at the first match.
            bool needsMandatoryService = true;
            if (ViewModel.Base.Basket.GetCount() > 0)
            {
                foreach (Basket_AppointmentItem apptItem in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                {
                    foreach (string item in service.MandatoryServices)
                    {
                        if (item == apptItem.ServiceID)
                        {
                            needsMandatoryService = false;
                            ViewModel.Base.GetServiceForID(apptItem.ServiceID).MandataroryServiceFor = service.ServiceId;
                            break;
                        }
                    }
                    if (!needsMandatoryService)
                    {
                        break;
                    }
                }
            }

            if (needsMandatoryService)
            {
                // With exactly one mandatory ID, the main service is added first, and then the ID
                // is resolved. A resolved service has a non-empty ServiceId.
                if (service.MandatoryServices.Count == 1)
                {
                    ViewModel.AddToBasket(teamMember, service, forced);
                    APIService mandatoryService = ViewModel.Base.GetServiceForID(service.MandatoryServices[0]);
                    if (!string.IsNullOrEmpty(mandatoryService.ServiceId))
                    {
                        mandatoryService.MandataroryServiceFor = service.ServiceId;
                        if (App.AccountCode == "fox002") //# online price
                        {
                            await ViewModel.AddExtraToBasket(
                                teamMember,
                                mandatoryService
                            );
                            BasketChanged();
                        }
                        else
                        {
                            // The companion keeps the chosen member only when that member is the
                            // view model's preset team member; in every other case it is booked
                            // with AnyTeamMember.
                            ViewModel.AddToBasket(
                                ViewModel.TeamMemberID == teamMember.TeamMemberID
                                    ? teamMember
                                    : ViewModel.Base.AnyTeamMember,
                                mandatoryService,
                                true
                            );
                            BasketChanged();
                        }
                        await MopupService.Instance.PushAsync(
                            new AlertPopup(
                                "Your choice required other accompanying service which has been added to your basket automatically.",
                                "Ok"
                            ),
                            true
                        );
                    }
                    else
                    {
                        ViewModel.AddToBasket(
                            teamMember,
                            service,
                            forced
                        );
                        BasketChanged();
                    }
                }
                else
                {
                    // With several mandatory IDs, each is resolved, and only lookups with a
                    // non-empty ServiceId count. Whether there are zero, one or several valid
                    // services then decides between a plain add, an automatic add or a choice
                    // popup.
                    List<APIService> mandatoryServices = [];
                    foreach (string item in service.MandatoryServices)
                    {
                        mandatoryServices.Add(ViewModel.Base.GetServiceForID(item));
                    }
                    List<APIService> validMandatoryServices = [];
                    foreach (APIService item in mandatoryServices)
                    {
                        if (!string.IsNullOrEmpty(item.ServiceId))
                        {
                            validMandatoryServices.Add(item);
                        }
                    }
                    if (validMandatoryServices.Count == 1)
                    {
                        ViewModel.AddToBasket(
                            teamMember,
                            service,
                            forced
                        );
                        APIService mandatoryService = validMandatoryServices[0];
                        mandatoryService.MandataroryServiceFor = service.ServiceId;
                        if (App.AccountCode == "fox002") //# online price
                        {
                            await ViewModel.AddExtraToBasket(teamMember, mandatoryService);
                            BasketChanged();
                        }
                        else
                        {
                            ViewModel.AddToBasket(
                                ViewModel.TeamMemberID == teamMember.TeamMemberID
                                    ? teamMember
                                    : ViewModel.Base.AnyTeamMember,
                                mandatoryService,
                                true
                            );
                            BasketChanged();
                        }
                        // Closes any open popups, such as the team member picker, before the
                        // confirmation alert is shown.
                        if (MopupService.Instance.PopupStack.Count > 0)
                        {
                            await MopupService.Instance.PopAllAsync(true);
                        }
                        await MopupService.Instance.PushAsync(
                            new AlertPopup(
                                "Your choice required other accompanying service which has been added to your basket automatically.",
                                "Ok"
                            ),
                            true
                        );
                    }
                    else if (validMandatoryServices.Count > 1)
                    {
                        // For one account code with a specific member chosen, each mandatory
                        // service's DefaultPrice is set from that member's PriceDouble, formatted
                        // with two decimals in invariant culture (25 becomes "25.00"). The Loading
                        // and Success states hide and then show the list while this runs.
                        if (App.AccountCode == "fox002" && teamMember != ViewModel.Base.AnyTeamMember)
                        {
                            SetState(null, new()
                            {
                                State = PageStateType.Loading
                            });
                            foreach (APIService mandatoryService in mandatoryServices)
                            {
                                foreach (TeamMember tm in await ViewModel.GetTmsForService(mandatoryService.ServiceId))
                                {
                                    if (teamMember.TeamMemberID == tm.TeamMemberID)
                                    {
                                        mandatoryService.DefaultPrice = tm.PriceDouble.ToString("F", CultureInfo.InvariantCulture);
                                        break;
                                    }
                                }
                            }
                            // Success is sent without Data, so SetState shows the existing list
                            // again without calling DataToView.
                            SetState(null, new()
                            {
                                State = PageStateType.Success
                            });
                        }
                        SelectMandatoryServicePopUp selectMandatoryServicePopUp = new(validMandatoryServices, false);
                        // The main service is added only after the user picks a companion.
                        // Dismissing the popup without a pick adds nothing.
                        selectMandatoryServicePopUp.Completed += async (object? se, APIService selectedService) =>
                        {
                            //# add given service anyway
                            ViewModel.AddToBasket(
                                teamMember,
                                service,
                                forced,
                                //# be sure online price gets updated for mandatory service
                                App.AccountCode == "fox002"
                            );
                            //# add selected service
                            selectedService.MandataroryServiceFor = service.ServiceId;
                            if (App.AccountCode == "fox002") //# online price
                            {
                                await ViewModel.AddExtraToBasket(teamMember, selectedService);
                                BasketChanged();
                            }
                            else
                            {
                                ViewModel.AddToBasket(
                                    ViewModel.TeamMemberID == teamMember.TeamMemberID
                                        ? teamMember
                                        : ViewModel.Base.AnyTeamMember,
                                    selectedService,
                                    true
                                );
                                BasketChanged();
                            }
                            // For one account code, the basket page opens here after the pick,
                            // because the check at the end of this method runs while the popup is
                            // still open.
                            if (App.AccountCode == "rhb003")
                                await Navigation.PushAsync(new BasketPage(ViewModel.Base));
                        };
                        // Clears the popup stack so that the selection popup is the only popup
                        // shown.
                        if (MopupService.Instance.PopupStack.Count > 0)
                        {
                            await MopupService.Instance.PopAllAsync(true);
                        }
                        await MopupService.Instance.PushAsync(selectMandatoryServicePopUp, true);
                    }
                    else
                    {
                        ViewModel.AddToBasket(
                            teamMember,
                            service,
                            forced
                        );
                        BasketChanged();
                    }
                }
            }
            else
            {
                ViewModel.AddToBasket(
                    teamMember,
                    service,
                    forced
                );
                BasketChanged();
            }
        }
        else
        {
            ViewModel.AddToBasket(
                teamMember,
                service,
                forced
            );
            BasketChanged();
        }

        // with a mandatory service to pick in the popup first, the basket opens once it is picked
        if (App.AccountCode == "rhb003" && MopupService.Instance.PopupStack.Count == 0)
        {
            await Task.Delay(500);
            await Navigation.PushAsync(new BasketPage(ViewModel.Base));
        }
    }

    /// <summary>
    /// Acts only while FirstLaunch is set and MainGrid has a positive height, meaning after content
    /// has been laid out. With a saved CategoryName it selects and scrolls to the grid whose
    /// untrimmed AutomationId equals that name, offset by 5. Without one it selects the first child
    /// grid. When a name is saved but no grid matches, FirstLaunch stays set and later size changes
    /// try again.
    /// </summary>
    void MainGrid_SizeChanged(object sender, EventArgs e)
    {
        if (FirstLaunch && !string.IsNullOrEmpty(CategoryName) && MainGrid.Height > 0)
        {
            Grid gridToScroll = new();
            foreach (Grid grid in MainGrid.Children)
            {
                if (grid.AutomationId == CategoryName)
                {
                    gridToScroll = grid;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(gridToScroll.AutomationId))
            {
                // The select and scroll are posted to the main thread after a short delay, which
                // lets the size change finish before scrolling.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(10);
                    await CatHeader.SelectItem(gridToScroll.AutomationId.Trim());
                    await MainScroll.ScrollToAsync(0, gridToScroll.Y - 5, true);

                });
                FirstLaunch = false;
            }
        }
        else if (FirstLaunch && MainGrid.Height > 0)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await CatHeader.SelectItem(((Grid)MainGrid.Children[0]).AutomationId.Trim());
            });
            FirstLaunch = false;
        }
    }

    /// <summary>
    /// Applies a state only when it differs from the stored one, so a second Success carrying new
    /// data does nothing. Refreshing hides the header, indicator and error but leaves MainGrid as
    /// it is. Loading hides everything except the indicator. Error shows the message. Success shows
    /// the content and, when Data is present, posts DataToView to the main thread.
    /// </summary>
    public void SetState(object? sender, ServicesPageStateChangedArgs args)
    {
        if (args.State != State)
        {
            State = args.State;
            switch (State)
            {
                case PageStateType.Refreshing:
                    CatHeader.IsVisible = false;
                    ServiceIndicator.IsVisible = false;
                    ServiceIndicator.IsRunning = false;
                    ServiceError.IsVisible = false;
                    break;
                case PageStateType.Loading:
                    CatHeader.IsVisible = false;
                    ServiceIndicator.IsVisible = false;
                    ServiceIndicator.IsRunning = false;
                    MainGrid.IsVisible = false;
                    ServiceError.IsVisible = false;

                    ServiceIndicator.IsVisible = true;
                    ServiceIndicator.IsRunning = true;
                    break;
                case PageStateType.Error:
                    CatHeader.IsVisible = false;
                    ServiceIndicator.IsVisible = false;
                    ServiceIndicator.IsRunning = false;
                    MainGrid.IsVisible = false;
                    ServiceError.IsVisible = true;
                    ErrorLabel.Text = args.Error;
                    break;
                case PageStateType.Success:
                    CatHeader.IsVisible = true;
                    ServiceIndicator.IsVisible = false;
                    ServiceIndicator.IsRunning = false;
                    ServiceError.IsVisible = false;
                    MainGrid.IsVisible = true;
                    if (args.Data is not null)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            DataToView(args.Data);
                        });
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
