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

        public App()
        {
        }
    }
}
