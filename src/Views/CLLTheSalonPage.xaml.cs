/*
 * Builds a salon page whose content depends on App.AccountCode. For one account code, the
 * constructor replaces MainGrid's content with a titled WebView that renders a bundled PDF through
 * a pdf.js viewer page in the Android assets. Otherwise, OnSizeAllocated fills ImgStk with a
 * column of cached images sized to the page width. PageWidth is shared between the size handler
 * and its own awaiting loop, so the layout is rebuilt only when the width changes, and a newer
 * width stops an older build.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using FFImageLoading.Maui;

namespace melvoza.Views;

public partial class CLLTheSalonPage : BasePage
{
    /// <summary>
    /// Last width the image grid was built for; it starts at 0, so the first real allocation always
    /// triggers a build.
    /// </summary>
    double PageWidth = 0;
    List<CachedImage> habimages = new List<CachedImage>();
    EXAppViewModel _appViewModel = null;
    // the web view mapping is the app's: it is added once, not again for each page
    static bool PdfMappingAdded;
    public CLLTheSalonPage(EXAppViewModel appViewModel) : base(new BasePageData
    {
        BackToRoot = false,
        BasePageViewModel = appViewModel,
        HideBasket = true,
        IsChild = true
    })
    {
        InitializeComponent();
        // Sets the field and the header binding in one expression; the field must be set here
        // because the PDF branch below reads CoreData through it.
        HeaderGrid.BindingContext = _appViewModel = appViewModel;
        if (App.AccountCode == "hab002")
        {
            TitleLbl.IsVisible = false;
        }
        if (App.AccountCode == "hab002")
        {
            string url = "";
            // The salon name is lowercased before the check, so any capitalisation of the word
            // selects the alternative PDF file.
            string pdf = _appViewModel.CoreData.HomeSalon.Salon.Name.ToLower().Contains("esher") ? "prices_esher.pdf" : "prices.pdf";

            if (!PdfMappingAdded)
            {
                PdfMappingAdded = true;
                // The mapping is appended to the global WebViewHandler mapper, so these settings
                // apply to every WebView created afterwards, not just this one; file access from
                // file URLs lets the viewer page load the PDF from the asset folder.
                Microsoft.Maui.Handlers.WebViewHandler.Mapper.AppendToMapping("pdfjs", (handler, view) =>
                {
                    var androidWebView = handler.PlatformView;
                    androidWebView.Settings.JavaScriptEnabled = true;
                    androidWebView.Settings.AllowFileAccess = true;
                    androidWebView.Settings.AllowFileAccessFromFileURLs = true;
                    androidWebView.Settings.AllowUniversalAccessFromFileURLs = true;
                });
            }

            // The PDF name is escaped so it stays a valid query value inside the viewer URL.
            url = "file:///android_asset/pdfjs/web/viewer.html?file=file:///android_asset/" + Uri.EscapeDataString(pdf);

            WebView webView = new WebView()
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Source = url
            };

            // Clearing MainGrid removes the XAML-defined content, so the title and the web view
            // take rows 0 and 1.
            MainGrid.Children.Clear();
            MainGrid.Add(new PageTitle { Text = "HARE MENU" }, 0, 0);
            MainGrid.Add(webView, 0, 1);
        }
    }

    protected override async void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // A size change that keeps the same width, such as a height-only change, skips the
        // rebuild.
        if(width == PageWidth)
        {
            return;
        }
        PageWidth = width;
        // Both children and row definitions are cleared, so a rebuild does not append rows after
        // the previous ones.
        ImgStk.Children.Clear();
        ImgStk.RowDefinitions.Clear();

        if (App.AccountCode == "hob003")
        {
            TitleLbl.IsVisible = false;
            TitleLbl.Text = "";
            this.ImgStk.RowSpacing = 0;
            // i runs 1 to 3, giving three images in rows 0 to 2, each square at the full width;
            // the subscription button then goes in row 3.
            for(int i = 1; i < 4; i++)
            {
                var imgstr = "bdc" + i;
                var img = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Aspect = Aspect.AspectFill,
                    Source = imgstr,
                    AnchorY = 0,
                    ScaleY = 1,
                    WidthRequest = width,
                    HeightRequest = width
                };
                ImgStk.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                ImgStk.Add(img, 0, i - 1);
            }
            var btn = new Button{Text = "Choose your subscription here", FontSize = AppConstants.GetLabelFontSizes().Large, BackgroundColor = Colors.Black, TextColor = Colors.White, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0,15), CornerRadius = 5};
            btn.Clicked += async (s, e) =>
            {
                await Launcher.OpenAsync("https://booking.example/BookingPortal/dist/?salonid=" + _appViewModel.CoreData.HomeSalon.Salon.SalonID + "&tab=subscriptions");
            };
            ImgStk.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ImgStk.Add(btn, 0, 3);
        }
        else 
        {
            ImgStk.RowSpacing = 20;
            // Fourteen images, with sources suffixed 1 to 14, go into rows 0 to 13, each square at
            // width minus 20. ScaleY starts at 0 and is animated to 1 one image at a time, so the
            // images unfold in sequence.
            for (int i = 1; i < 15; i++)
            {
                var imgstr = "_" + i;
                var img = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Aspect = Aspect.AspectFill,
                    Source = imgstr,
                    AnchorY = 0,
                    ScaleY = 0,
                    WidthRequest = width - 20,
                    HeightRequest = width - 20
                };
                ImgStk.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                ImgStk.Add(img, 0, i - 1);
                await img.ScaleYTo(1);
                // Each await yields to the UI. If a newer allocation has changed PageWidth
                // meanwhile, that call has already cleared the grid and started its own build, so
                // this loop stops.
                if (width != PageWidth)
                {
                    return;
                }
            }
        }
        
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
    }
}
