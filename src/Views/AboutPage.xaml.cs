using melvoza.Controls;
using melvoza.Models;
using melvoza.ViewModels;
using FFImageLoading.Extensions;

namespace melvoza.Views;

public partial class AboutPage : BasePage
{
    EXAppViewModel ViewModel;
    public AboutPage(EXAppViewModel basePageViewModel) : base(new BasePageData()
    {
        BasePageViewModel = basePageViewModel,
        IsChild = true,
        BackToRoot = false,
        HideBasket = true
    })
    {
        InitializeComponent();
        ViewModel = basePageViewModel;
        // Only the header grid gets the view model as its binding context; the rest of the page
        // uses the page's own context.
        HeaderGrid.BindingContext = ViewModel;
        // The year is read once when the page is built, so a page left open past New Year keeps
        // the old year.
        CopyLabel.Text = "Fabrikam Apps " + DateTime.Today.Year;
        PrivacyBtn.Clicked += async (s, e) => await Launcher.OpenAsync("https://fabrikam.example/privacy/");
        TCbtn.Clicked += async (s, e) => await Launcher.OpenAsync("https://fabrikam.example/terms/");

        // The XAML content is cleared here so that only the images added in OnSizeAllocated appear
        // for this account.
        if (App.AccountCode == "hab002")
        {
            CopyLabel.IsVisible = false;
            ContentStk.Children.Clear();
            ContentStk.Margin = 0;
            ContentStk.Padding = 0;
            ContentStk.HorizontalOptions = LayoutOptions.FillAndExpand;
            ContentStk.VerticalOptions = LayoutOptions.StartAndExpand;
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);


        // OnSizeAllocated can run many times, for example on rotation or resize, so the stack is
        // cleared first; otherwise each call would append another scroll view.
        if (App.AccountCode == "hab002")
        {
            ContentStk.Children.Clear();
            ContentStk.WidthRequest = width;
            ContentStk.IsClippedToBounds = false;
            StackLayout _stk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = width,
                Padding = 10,
                Margin = 0,
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                IsClippedToBounds = false,
            };

            // Each image requests width - 20 to leave room for the stack's Padding of 10 on both
            // sides, so a width of 400 gives 380.
            _stk.Children.Add(
                new FFImageLoading.Maui.CachedImage()
                {
                    Source = "HABPRICE1",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Aspect = Aspect.AspectFit,
                    WidthRequest = width - 20
                });

            // AspectFill fills the whole image area and may crop, while the other two images use
            // AspectFit, which shows the whole picture.
            _stk.Children.Add(
                new FFImageLoading.Maui.CachedImage()
                {
                    Source = "HABPRICE2",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Aspect = Aspect.AspectFill,
                    WidthRequest = width - 20
                });

            _stk.Add(
                new FFImageLoading.Maui.CachedImage()
                {
                    Source = "HABPRICE3",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Aspect = Aspect.AspectFit,
                    WidthRequest = width - 20
                });

            // Wrapping the column in a scroll view lets the three images run taller than the
            // screen.
            ContentStk.Add(new SafeScrollView()
            {
                Content = _stk,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = width,
                IsClippedToBounds = false
            });
        }
    }
}
