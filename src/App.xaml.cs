using melvoza.ViewModels;
using melvoza.Views;
using Plugin.LocalNotification;

namespace melvoza
{
    public partial class App : Application
    {
        public enum MainPageType { TILES, MENU }
        public enum MySalonPopUpType { ORIGINAL, ALT, LEO }

        // The brand values: a salon's build sets them before the app starts.
        public static string AccountCode { get; set; } = "dem001";
        public static bool IsJALMETRAApp { get; set; }
        public static string Version { get; set; } = "2.0";
        public static bool HasCustomFont { get; set; }
        public static bool HasBgImage { get; set; }
        public static bool IsPromoApp { get; set; }
        public static MainPageType mainPageType = MainPageType.TILES;
        public static MySalonPopUpType mySalonPopUpType = MySalonPopUpType.ORIGINAL;
        public static bool FromAddMore { get; set; }

        // a tapped notification (a booking reminder) shows the home, which goes on to My bookings; heard once a process,
        // as the plug-in's center is
        static App()
        {
            LocalNotificationCenter.Current.NotificationActionTapped += e =>
            {
                if (e.IsTapped)
                    Current.MainPage = new NavigationPage(GetFirstPage(true));
            };
        }

        public App()
        {
            InitializeComponent();

            MainPage = new NavigationPage(GetFirstPage());
        }

        // the home of the build: the salon directory, the menu or the tiles
        static Page GetFirstPage(bool fromNotification = false)
        {
            if (IsJALMETRAApp)
                return new JALMETRAHomePage();

            if (mainPageType == MainPageType.MENU)
                return new MainPage3(new EXAppViewModel(false), fromNotification);

            return new MainPage2(new EXAppViewModel(false), fromNotification);
        }

        // the home page could not load: back to the salon directory, or load the home page again
        public static async void TryNavigateBack()
        {
            if (IsJALMETRAApp)
                await Current.MainPage.Navigation.PopToRootAsync();
            else if ((Current.MainPage as NavigationPage)?.CurrentPage?.BindingContext is MainPageViewModel home)
                await home.GetData("", true);
        }

        public static Task PushPage(Page page)
        {
            return Current.MainPage.Navigation.PushAsync(page);
        }
    }
}
