/*
 * Builds a home-page tile: a bordered grid holding an image and, when the data has a title, a
 * coloured title strip whose colours, fonts, casing and layout vary with App.AccountCode. The
 * constructor builds everything from a MainPageTileData and leaves the tile at zero scale and
 * flipped, so it stays hidden until something animates it in. A tap plays a short bounce, skipped
 * for static tiles, and then raises the public Clicked delegate. GIF images are created paused and
 * marked so that OnSizeAllocated can start them after layout; the ImageSrc setter swaps the
 * picture later through the same tileImg field.
 */
using melvoza.Services;
using melvoza.Services.Constants;
using Mopups.Pages;
using Mopups.Services;
using Button = Microsoft.Maui.Controls.Button;
using Color = Microsoft.Maui.Graphics.Color;
using Image = Microsoft.Maui.Controls.Image;
using ImageSource = Microsoft.Maui.Controls.ImageSource;
using Label = Microsoft.Maui.Controls.Label;
using TapGestureRecognizer = Microsoft.Maui.Controls.TapGestureRecognizer;
using VisualElement = Microsoft.Maui.Controls.VisualElement;

namespace melvoza.Controls
{
    public class MainPageTile : Microsoft.Maui.Controls.Border
    {
        #region Properties
        /// <summary>
        /// Raised after each tap with a null sender and null arguments, so handlers cannot tell
        /// from the arguments which tile fired.
        /// </summary>
        public EventHandler Clicked;
        /// <summary>
        /// Holds the text shown in the title strip; it is set only when data.HasTitle is true and
        /// may differ from data.Title after the mad003 casing rule below.
        /// </summary>
        public string Title;
        /// <summary>
        /// Both constructor branches create an Image here, which the ImageSrc setter and
        /// OnSizeAllocated rely on when they cast it back.
        /// </summary>
        private View tileImg;

        // swaps the tile's picture once it is drawn
        public string ImageSrc
        {
            set { ((Image)tileImg).Source = value; }
        }

        #region Constructor
        public MainPageTile(MainPageTileData data, bool isSlimTile = false, bool isStatic = false)
        {
            StrokeThickness = 0;
            bool isColourClub = App.AccountCode == "leo001";
            bool AltColourClubTile = App.AccountCode == "hob003";

            melvoza.Models.AppColors appClr = AppConstants.GetColors();

            // Title text colour: a few account codes get a fixed hex colour or a named palette
            // entry, and every other account falls back to the palette's Background colour.
            Color textClr =  App.AccountCode == "sak003" ? Color.FromArgb("#473729") : App.AccountCode == "leo001" ? appClr.TextOnPrimary : App.AccountCode == "coc001" ? appClr.TextOnBackground : App.AccountCode == "gol001" ? appClr.TextOnButton : App.AccountCode == "leh001" ? appClr.Button : App.AccountCode == "tva001" ? appClr.TextOnPrimary : App.AccountCode == "tri003" ? appClr.TextOnPrimary : App.AccountCode == "ihb001" ? appClr.TextOnPrimary : App.AccountCode == "mad003" ? Color.FromArgb("#22536") : appClr.Background;
            // Strip background colour is chosen the same way and falls back to TextOnBackground,
            // so by default the strip swaps the page's usual text and background colours.
            Color backgroundClr = App.AccountCode == "sak003" ? Color.FromArgb("#D1CCBD") : App.AccountCode == "bla003" ? Color.FromArgb("#F7B984") : App.AccountCode == "sbk001" || App.AccountCode == "tay002" || App.AccountCode == "tri003" || App.AccountCode == "tbe002" || App.AccountCode == "sjo001" || App.AccountCode == "olo001" || App.AccountCode == "bts002" ? appClr.Button : App.AccountCode == "coc001" || App.AccountCode == "mad003" ? appClr.Background : App.AccountCode == "ihb001" || App.AccountCode == "sal008" ? appClr.Primary : appClr.TextOnBackground;

            Grid grid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, HeightRequest = data.Height, WidthRequest = data.Width };
            // Any source containing ".gif" takes the animated-image path.
            if (data.ImageSrc.Contains(".gif"))
            {
                // Created paused; the AutomationId marker is what OnSizeAllocated checks before
                // starting playback. For hob003 tiles with a title the image takes 80% of the
                // height, leaving 20% for the strip, and hob003's giftcard_sq image is fitted
                // rather than cropped.
                tileImg = new Image()
                {
                    HeightRequest = (App.AccountCode == "hob003" && data.HasTitle) ? data.Height * 0.8 : 
                    data.Height,
                    WidthRequest = data.Width,
                    Aspect = App.AccountCode == "hob003" && data.ImageSrc == "giftcard_sq" ? Aspect.AspectFit : Aspect.AspectFill,
                    Source = data.ImageSrc,
                    IsAnimationPlaying = false,
                    AutomationId = "gifImage"
                };

           
            }
            else
            {
                // Same sizing rules as the GIF branch, but with no pause and no marker, so
                // OnSizeAllocated leaves this image alone.
                tileImg = new Image()
                {
                    HeightRequest = (App.AccountCode == "hob003" && data.HasTitle) ? data.Height * 0.8 : data.Height,
                    WidthRequest = data.Width,
                    Aspect = App.AccountCode == "hob003" && data.ImageSrc == "giftcard_sq" ? Aspect.AspectFit : Aspect.AspectFill,
                    Source = data.ImageSrc
                };
            }
            if (data.HasTitle)
            {
                Title = data.Title;
                // For mad003, each space-separated word keeps its first character and lower-cases
                // the rest. For example, "BOOK NOW" becomes "Book Now", while "gift" stays "gift"
                // because the first letter is never upper-cased.
                if(App.AccountCode == "mad003")
                {
                    try
                    {
                        string[] split = data.Title.Split(' ');
                        // A single word is handled without the loop: first character kept,
                        // remainder lower-cased.
                        if(split.Count() == 1)
                        {
                            string remaining = data.Title.Remove(0,1);
                            Title = data.Title[0] + remaining.ToLower();
                            
                        }
                        else
                        {
                            Title = "";
                            for (int i = 0; i < split.Length; i++)
                            {
                                string s = split[i];
                                var fmt = s.Remove(0 ,1);
                                Title = Title + s[0] + fmt.ToLower();
                                if(i < split.Length - 1)
                                {
                                    Title = Title + " ";
                                }
                            }
                        }
                    }catch
                    {
                        // Any exception restores the original title; this covers an empty word
                        // from two adjacent spaces, where s[0] has no character.
                        Title = data.Title;
                    }
                    
                }
                


                // Base label: a 3-unit margin for the two colour-club accounts and 5 otherwise.
                // The font size is Medium - 2 for noc001, gry001 and hob003, Large for jac002, and
                // Medium for the rest; later blocks may override these per account.
                Label label = new Label { Margin = new Thickness((isColourClub || AltColourClubTile) ? 3 : 5), TextColor = textClr, FontFamily = AppConstants.GetFonts().Regular, Text = Title, FontSize = ((App.AccountCode == "noc001" || App.AccountCode == "gry001") || AltColourClubTile) ? AppConstants.GetLabelFontSizes().Medium - 2 :  App.AccountCode == "jac002" ? AppConstants.GetLabelFontSizes().Large : AppConstants.GetLabelFontSizes().Medium };
                if (App.AccountCode == "tom002" ||  App.AccountCode == "mad003" || App.AccountCode == "bts002")
                {
                    label.FontFamily = AppConstants.GetFonts().Bold;
                }
                if (App.AccountCode == "mad003" || App.AccountCode == "bts002")
                {
                    label.FontSize = AppConstants.GetLabelFontSizes().Medium + 3;
                }
                // Centred text for these accounts; for sak003 only on gift card images other than
                // the plain "giftcard" one.
                if (App.AccountCode.StartsWith("hob")  || App.AccountCode == "bts002" || App.AccountCode == "noc001" || App.AccountCode == "tbe002" || App.AccountCode == "tva001" || (App.AccountCode == "sak003" && data.ImageSrc.ToLower().StartsWith("giftcard") && data.ImageSrc != "giftcard"))
                {
                    label.HorizontalTextAlignment = TextAlignment.Center;
                }
                // koo001 and sak003 replace plain Text with a single bold span so the title
                // renders bold. Text is cleared first so only the formatted version shows.
                if(App.AccountCode == "koo001")
                {
                    label.HorizontalOptions = LayoutOptions.Fill;
                    label.HorizontalTextAlignment = TextAlignment.Center;
                    label.VerticalTextAlignment = TextAlignment.Center;
                    label.Margin = new Thickness(0, 0, 0, 4);
                    label.Text = "";
                    label.FormattedText = new FormattedString() { Spans = { new Span { Text = Title, FontAttributes = FontAttributes.Bold } } };
                    label.FontFamily = AppConstants.GetFonts().Bold;
                    label.FontSize += 2;
                }
                if(App.AccountCode == "sak003")
                {
                    label.HorizontalOptions = LayoutOptions.Fill;
                    label.HorizontalTextAlignment = TextAlignment.Center;
                    label.Text = "";
                    label.FormattedText = new FormattedString() { Spans = { new Span { Text = Title, FontAttributes = FontAttributes.Bold } } };
                    label.FontFamily = AppConstants.GetFonts().Bold;
                    label.FontSize += 2;
                }
                if (App.AccountCode == "hob003")
                {
                    label.VerticalTextAlignment = TextAlignment.Center;
                    label.VerticalOptions = LayoutOptions.FillAndExpand;
                    label.FontFamily = AppConstants.GetFonts().Regular;
                    label.FontSize += 2;
                }
                // The strip fills the grid width and is pushed to the bottom. Over an image, its
                // background goes through APPServices.AddAlpha with 70 and it gets a -1 bottom
                // margin.
                StackLayout labelContainer = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    WidthRequest = data.Width,
                    BackgroundColor = data.IsTileOverlay ? APPServices.AddAlpha(backgroundClr, 70) : backgroundClr,
                    Padding = 0,
                    Margin = new Thickness(0, 0, 0, data.IsTileOverlay ? -1 : 0),
                    Children =
                {
                    label,
                }
                };
                // Pairs with the 80% image height above to give hob003 an 80/20 split.
                if (App.AccountCode == "hob003")
                {
                    labelContainer.HeightRequest = data.Height * 0.2;
                }
                // Slim tiles show only the 40-unit title strip with vertically centred text; the
                // image is never added to the grid.
                if (isSlimTile)
                {
                    label.VerticalOptions = LayoutOptions.CenterAndExpand;
                    label.VerticalTextAlignment = TextAlignment.Center;

                    labelContainer.HeightRequest = 40;
                    grid.Children.Add(labelContainer);
                } else if (!data.IsTileOverlay)
                {
                    // Stacked layout: the image goes in a star row and the strip in a second row.
                    // That row is 25 units tall, 20% of the height for hob accounts, or sized to
                    // the label for noc001 and jac002.
                    grid.RowSpacing = 0;
                    grid.Children.Clear();

                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    grid.RowDefinitions.Add(new RowDefinition { Height = App.AccountCode.StartsWith("hob") ? data.Height * 0.2 : (App.AccountCode == "noc001" || App.AccountCode == "jac002") ? GridLength.Auto : 25 });

                    grid.Add(tileImg, 0, 0);
                    grid.Add(labelContainer, 0, 1);
                }
                else
                {
                    // Overlay layout: both share row 0, and the strip is drawn over the image,
                    // held at the bottom by its EndAndExpand option.
                    grid.Add(tileImg, 0, 0);
                    grid.Add(labelContainer, 0, 0);
                }
            }
            else
            {
                // Tiles without a title contain only the image.
                grid.Add(tileImg, 0, 0);
            }



            HeightRequest = data.Height;
            WidthRequest = data.Width;
            // Starts invisible and mirrored: the zero scale and 180-degree Y rotation must be
            // animated back before the tile can be seen.
            ScaleX = 0;
            ScaleY = 0;
            RotationY = 180;

            TapGestureRecognizer tgr = new TapGestureRecognizer();
            // Static tiles skip the bounce but still raise Clicked. Otherwise the two 65 ms steps
            // finish in sequence before the handler is invoked.
            tgr.Tapped += async (s, e) =>
            {
                if (!isStatic)
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);
                }
                Clicked?.Invoke(null, null);
            };

            this.GestureRecognizers.Add(tgr);
            this.Content = grid;

        }
        #endregion
        #endregion

        /// <summary>
        /// Runs on every size allocation, not just the first. For the marked GIF it waits 100 ms
        /// and then sets IsAnimationPlaying, so playback begins only once the tile has been given a
        /// size.
        /// </summary>
        protected async override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if(((Microsoft.Maui.Controls.Image)tileImg).AutomationId == "gifImage")
            {
                await Task.Delay(100);
                ((Microsoft.Maui.Controls.Image)tileImg).IsAnimationPlaying = true;
            }
        }

        #region Extras
        /// <summary>
        /// Tile kinds; the _WST members are separate entries alongside their plain counterparts.
        /// </summary>
        public enum MainPageTileType
        {
            NONE, EXTERNAL, BOOK_NOW, GIFTCARDS, SHOP, RECOMMENDATIONS, MY_SALON, LOYALTY, REFRESHMENTS, MY_ACCOUNT, MY_BOOKINGS, LOGIN, REGISTER, OFFERS, POINTS, COURSES, MY_ACCOUNT_WST, MY_BOOKINGS_WST,
            LOGIN_WST, REGISTER_WST, MEET_THE_TEAM, GIE_TEAM, COLOUR, SOCIAL, STATIC, COLOURCLUB, WEBSITE
        }

        /// <summary>
        /// Constructor input. Height and Width size both the grid and the tile, and ImageSrc must
        /// be non-null because the constructor calls Contains on it.
        /// </summary>
        public class MainPageTileData
        {
            public bool HasTitle { get; set; } = false;
            public bool IsTileOverlay { get; set; } = false;
            public double Height { get; set; }
            public double Width { get; set; }
            public string Title { get; set; }
            public string ImageSrc { get; set; }
            public string ImgPlaceholder { get; set; }
            public bool IsCourseTile { get; set; } = false;
        }
        #endregion
    }


}
