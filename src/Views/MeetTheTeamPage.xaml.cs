/*
 * Builds the team list at runtime, one animated row per salon team member the current client may
 * see, instead of declaring the rows in markup. The first size allocation calls DisplayData once
 * on the main thread. DisplayData filters the members and may replace their notes with text from
 * GetHabBio. It reads each member's favourite flag from local storage, creates the row's views and
 * handlers, and adds the row to TeamGrid. Rows start collapsed and grow open one after another
 * once every row exists and the one-time favourites hint has been pushed. The tap handlers capture
 * the member and its views, so later taps update that member's model and storage directly.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using melvoza.ViewModels;
using melvoza.Views.PopUps;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;
using Mopups.Services;
using FavouriteStylistStorage = melvoza.Services.LocalStorageService.FavouriteStylistStorage;
using Label = Microsoft.Maui.Controls.Label;
using StackLayout = Microsoft.Maui.Controls.StackLayout;
using TapGestureRecognizer = Microsoft.Maui.Controls.TapGestureRecognizer;

namespace melvoza.Views;

public partial class MeetTheTeamPage : BasePage
{
    /// <summary>
    /// Holds the page's view model; DisplayData reads the salon team and client state from it, and
    /// the Book button hands it on to ServicesPage.
    /// </summary>
    private EXAppViewModel viewModel;
    /// <summary>
    /// Splits a bio string into sections (name, role, body, statement heading, statement).
    /// GetHabBio builds its strings with this value, and the bio tap passes the same value to
    /// BioPopUp with the member, so both sides must stay in step.
    /// </summary>
    readonly string _separator = "#";
    /// <summary>
    /// Guards OnSizeAllocated so the rows are built only once, even though layout can allocate a
    /// size many times (rotation, resizing, keyboard).
    /// </summary>
    bool FirstRun = true;

    /// <summary>
    /// Passes fixed page settings to BasePage and gives it the same view model this page keeps in
    /// viewModel.
    /// </summary>
    public MeetTheTeamPage(EXAppViewModel appViewModel) : base(new BasePageData()
    {
        BackToRoot = false,
        BasePageViewModel = appViewModel,
        HideBasket = true,
        IsChild = true
    })
    {
        // Loads the markup, which is where TeamGrid comes from; DisplayData adds rows to it and
        // needs this call to have run first.
        InitializeComponent();
        viewModel = appViewModel;
    }

    /// <summary>
    /// The grid is filled here rather than in the constructor, so rows are built once the page has
    /// a size. The override is async void because it is an event-style framework callback.
    /// </summary>
    protected override async void OnSizeAllocated(double width, double height)
    {
        // The base implementation runs first so the page's own layout completes no matter what the
        // guard below decides.
        base.OnSizeAllocated(width, height);

        // Only the first allocation builds rows; later calls just do the base layout, so rows are
        // never duplicated.
        if (FirstRun)
        {
            // The flag is cleared before the await. A second size allocation that arrives while
            // DisplayData is still awaiting storage therefore sees false and does not start a
            // second build.
            FirstRun = false;
            // All grid and view changes below touch UI objects, so the whole build runs on the
            // main thread, and the await keeps the method alive until the staggered animation
            // ends.
            await MainThread.InvokeOnMainThreadAsync(DisplayData);
        }
    }

    /// <summary>
    /// Builds one row per visible team member, in team order, then shows the one-time hint and
    /// finally opens the rows. Every await inside the loop is sequential, so rows are added in team
    /// order and later members wait for earlier members' storage lookups.
    /// </summary>
    private async Task DisplayData()
    {
        // Collects each row in the order it was added, so the opening animation later runs top to
        // bottom.
        var viewsToAnimate = new List<StackLayout>();

        // The team list comes from the home salon in the view model's core data. Each member
        // object is changed in place (PublicNotes, IsFavourite), so those changes are visible
        // wherever else the same objects are used.
        foreach (var teamMember in viewModel.CoreData.HomeSalon.Salon.Team)
        {
            // A member is shown by default and hidden only by the flag check below.
            var showMember = true;
            // Members flagged to refuse new online clients stay hidden from anyone who is not an
            // established, logged-in client. Flag false gives shown. Flag true and logged out
            // gives hidden. Flag true, logged in and new gives hidden. Flag true, logged in and
            // not new gives shown.
            if (teamMember.Disablenewclientbookingonline)
            {
                if (!viewModel.Client.IsLoggedIn || viewModel.Client.IsNewClient)
                {
                    showMember = false;
                }
            }

            if (showMember)
            {

                // For this one account code the member's notes are replaced with the built-in bio
                // matched on first name. Other accounts keep whatever PublicNotes came with the
                // data.
                if (App.AccountCode == "hab002")
                {
                    // GetHabBio matches on a lowercase substring of the first name and returns an
                    // empty string when nothing matches.
                    var bio = GetHabBio(teamMember.FirstName);
                    // An empty result leaves the existing PublicNotes alone, so unmatched members
                    // keep their own notes, and members with no notes stay unable to open the bio.
                    if (!string.IsNullOrEmpty(bio)) teamMember.PublicNotes = bio;
                }

                // Loads the saved favourite state per member ID before the star is drawn, so the
                // star's first image matches storage.
                teamMember.IsFavourite = await FavouriteStylistStorage.TmIsFav(teamMember.TeamMemberID);

                // Width and height of the avatar and the height of both inner columns. The outer
                // row is 110 high with 15 of padding on each side, leaving 110 - 15 - 15 = 80 of
                // content height, which this value fills exactly.
                int imgRadius = 80;

                // The outer row for one member holds the tappable avatar-and-name column on the
                // left and the favourite and Book column on the right. ScaleY 0 with AnchorY 0
                // makes the row start invisible and pinned to its top edge, so the later
                // ScaleYTo(1) grows it downward into place.
                var mainStack = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 110,
                    Padding = new Thickness(15),
                    Spacing = 15,
                    ScaleY = 0,
                    AnchorY = 0,
                };

                // The left column fills the remaining width. Its tap gesture covers both the
                // avatar and the name, so tapping either opens the bio.
                var stack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = imgRadius,
                    Spacing = 15,
                    Orientation = StackOrientation.Horizontal
                };

                // The member's own image URL is used unless it is empty or points at a
                // placeholder.
                var imgUrl = teamMember.Imageurl;
                // The ToLower() makes the placeholder check case-insensitive, so a URL containing
                // "NoImage" or "noimage" both fall back. An empty or null URL is caught first by
                // IsNullOrEmpty, before ToLower would run.
                if (string.IsNullOrEmpty(teamMember.Imageurl) || teamMember.Imageurl.ToLower().Contains("noimage"))
                {
                    // Falls back to the app's bundled square logo by resource name; the
                    // transformation choice below tests for this exact value.
                    imgUrl = "logo_sq";
                }

                // FFImageLoading's CachedImage caches remote avatars, and AspectFit keeps the
                // whole picture within the 80 by 80 box.
                var img = new CachedImage()
                {
                    Source = imgUrl,
                    WidthRequest = imgRadius,
                    HeightRequest = imgRadius,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit
                };
                // Only for this account code, and only when the bundled logo is the fallback, the
                // logo is flattened to one colour instead of being cropped to a circle. In every
                // other case, including the fallback logo for other accounts, the circle crop
                // below applies.
                if (App.AccountCode == "khh001" && imgUrl == "logo_sq")
                {
                    // The transformation list replaces the default with a single tint, so no
                    // circle crop is applied to this image.
                    img.Transformations = new List<FFImageLoading.Work.ITransformation>
                        {
                            new TintTransformation()
                            {
                                // EnableSolidColor paints all visible pixels in the button text
                                // colour, converted to the hex string the transformation expects.
                                EnableSolidColor = true,
                                HexColor = AppConstants.GetColors().TextOnButton.ToHex()
                            }
                        };
                }
                else
                {
                    // Real avatars, and the fallback logo for other accounts, are cropped to a
                    // circle.
                    img.Transformations = new List<FFImageLoading.Work.ITransformation>
                        {
                            new CircleTransformation()
                            {
                                // A zero border gives a plain circular crop with no outline.
                                BorderSize = 0
                            }
                        }
                        ;
                }
                // The avatar goes in first so it sits to the left of the name in the horizontal
                // column.
                stack.Children.Add(img);

                // Only the first name is shown, which is also the value GetHabBio matched against
                // for that one account.
                var name = teamMember.FirstName;

                // The name label is vertically centred against the 80-high avatar and uses the
                // theme's large font size and background text colour from AppConstants.
                var stackName = new Label()
                {
                    Text = name,
                    FontSize = AppConstants.GetLabelFontSizes().Large,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                };

                // Added after the avatar so the name appears to its right.
                stack.Children.Add(stackName);

                // A single recognizer on the left column handles taps on both the avatar and the
                // name label.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (sender, e) =>
                {
                    // Members with empty or null notes get no feedback at all on tap: no pulse and
                    // no pop-up.
                    if (!string.IsNullOrEmpty(teamMember.PublicNotes))
                    {
                        // A short pulse (down to 96% and back, 100 ms each) shows the tap
                        // registered. The pop-up is pushed only after the pulse finishes, because
                        // each ScaleTo is awaited in turn.
                        await mainStack.ScaleTo(0.96, 100, Easing.Linear);
                        await mainStack.ScaleTo(1, 100, Easing.Linear);
                        // Opens the bio pop-up animated through Mopups, giving it the member and
                        // the section separator used to build the notes.
                        await MopupService.Instance.PushAsync(new BioPopUp(teamMember, _separator), true);
                    }
                };

                // The recognizer is attached to the left column only, so taps on the star or Book
                // button on the right are not routed here.
                stack.GestureRecognizers.Add(tapGestureRecognizer);

                // The left column is added before the right one, so it takes the left side of the
                // horizontal row.
                mainStack.Children.Add(stack);

                // The right column stacks the star above the Book button within the same 80-high
                // content area as the avatar.
                var rightStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10,
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = imgRadius
                };

                // TintedImage shows the star filled or empty from the stored favourite flag. The
                // same two resource names are used again in the tap handler when the state flips.
                var favImage = new TintedImage
                {
                    Source = teamMember.IsFavourite ? "star_full" : "star_empty",
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };

                // Only this account code recolours the star to the theme's button colour; for
                // every other account the star images are shown untinted.
                if (App.AccountCode == "cam002")
                {
                    favImage.Colour = AppConstants.GetColors().Button;
                    favImage.ShouldTint = true;
                }
                // A tap on the star toggles the member's favourite state and persists it.
                var favTapGestureRecognizer = new TapGestureRecognizer();
                favTapGestureRecognizer.Tapped += async (sender, e) =>
                {
                    // The star shrinks to 70% over 100 ms before the state changes, so the image
                    // swap below happens while it is small.
                    await favImage.ScaleTo(0.7, 100, Easing.Linear);
                    // The flag is flipped on the shared member object, so anything that later
                    // reads IsFavourite from the same object sees the new value.
                    teamMember.IsFavourite = !teamMember.IsFavourite;
                    // Saves the new state under the member ID. This is the same key TmIsFav reads
                    // on the next visit, so the star comes back as it was left.
                    FavouriteStylistStorage.SaveTm(teamMember.IsFavourite, teamMember.TeamMemberID);
                    // The image is chosen from the updated flag, keeping the picture and the
                    // stored value the same.
                    favImage.Source = teamMember.IsFavourite ? "star_full" : "star_empty";
                    // Scales back to full size once the new image is in place, finishing the tap
                    // feedback.
                    await favImage.ScaleTo(1, 100, Easing.Linear);
                };

                // The recognizer is attached to the star image itself, so only taps on the star
                // toggle favourites.
                favImage.GestureRecognizers.Add(favTapGestureRecognizer);

                rightStack.Children.Add(favImage);


                // AnimButton labelled BOOK in the theme's button colours. It is placed at the
                // bottom-right of the right column, under the star.
                var btn = new AnimButton
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    Text = "BOOK",
                    HeightRequest = 25,
                    WidthRequest = 70,
                    TextColor = AppConstants.GetColors().TextOnButton,
                    BackgroundColor = AppConstants.GetColors().Button,
                    CornerRadius = 5
                };

                // Booking opens the services page on the navigation stack. The tapped member's ID
                // is passed in the Message of a BoolPlusString with Success set to false.
                btn.Clicked += async (s, args) =>
                {
                    // The same view model is handed on, so the services page sees the same core
                    // data and client state as this page.
                    await Navigation.PushAsync(new ServicesPage(viewModel, new BoolPlusString()
                    {
                        Success = false,
                        Message = teamMember.TeamMemberID
                    }));
                };

                // Added after the star, so the button sits beneath it in the vertical column.
                rightStack.Children.Add(btn);

                // The right column completes the row, which now holds the left column and the
                // right column.
                mainStack.Children.Add(rightStack);

                // A fixed 110-unit row is added for each shown member, matching the row's
                // HeightRequest, so hidden members leave no empty rows.
                TeamGrid.RowDefinitions.Add(new RowDefinition { Height = 110 });

                // The row index is the number of children already in the grid. Each shown member
                // adds one row definition and one child, so the counts stay in step. For example,
                // with two members already placed, Count is 2 and the third goes into row 2, which
                // the line above just created.
                TeamGrid.Add(mainStack, 0, TeamGrid.Children.Count);
                // Remembered for the opening animation; at this point the row is still collapsed
                // at ScaleY 0.
                viewsToAnimate.Add(mainStack);

            }
        }
        
       

        // The hint about stars is shown only if local storage has no record of it being shown
        // before.
        if (!await FavouriteStylistStorage.HasPopupDisplayed())
        {
            // The flag is saved before the pop-up is pushed, so even if the user leaves the page
            // straight away, the hint does not come back.
            FavouriteStylistStorage.SavePopupDisplayed();
            // The rows stay collapsed until this awaited push returns, so the opening animation
            // starts only after it.
            await MopupService.Instance.PushAsync(new AlertPopup("Click on the stars to mark a stylist to your favourite", "Ok"), true);
        }

        // The rows are opened one at a time in team order, because each step is awaited before the
        // next row starts.
        foreach (var x in viewsToAnimate)
        {
            // Grows the row from ScaleY 0 to 1 over 100 ms with a cubic ease-out, downward from
            // the top edge set by AnchorY 0.
            await x.ScaleYTo(1, 100, Easing.CubicOut);
            // Adds a 20 ms pause after each row, so every row takes about 120 ms. Ten visible
            // members open over roughly 1.2 seconds.
            await Task.Delay(20);
        }
    }

    /// <summary>
    /// Returns a built-in bio for a first name, or an empty string when no known name matches. Each
    /// bio joins five sections with _separator: display name, role, the main text (paragraphs
    /// joined with Environment.NewLine), a statement heading, and the statement text.
    /// </summary>
    private string GetHabBio(string name)
    {
        // Lowercasing makes the substring checks below case-insensitive. Each check is a Contains,
        // not an equality test, so any first name that includes a checked string matches it.
        name = name.ToLower();

        //TEAM MEMBERS

        if (name.Contains("theo"))
            return "" +
                "THEO MARSH" + _separator +
                "Owner & Creative Director" + _separator +
                "Theo is an award-winning hair stylist whose creativity and innovative designs have inspired international campaigns and brands globally. Whilst Theo’s work has attracted numerous international and high profile clients, it is his roots in South London and the capital’s vibrant street culture that inspire his visions." + Environment.NewLine +
                "Theo began his hairdressing career in a royal-warranted Mayfair salon, where he trained and developed his skills in finishing techniques. In 1999, Theo joined an emerging salon group where he studied technical cutting and colouring in depth. Theo quickly proved himself to be an inspiring member of the Artistic Team and travelled the world as an Artistic Director, working on campaigns, product development and educational media for a variety of global brands, at international shows and for brand imagery design." + Environment.NewLine +
                "At just 23 years old, Theo won the prestigious Newcomer of the Year award at the British Hairdressing Awards and was honoured as a member of the 2004 Fellowship F.A.M.E team." + Environment.NewLine +
                "Since 2010, Theo has also worked as a freelance session stylist, with his editorial work featuring in publications that include ES Magazine, Elle, In Style, Indie, Wonderland, Dazed, Beat, Nylon, Hope St, DIY, Vision China, Vogue Ukraine, Emirates Woman, ELLE Vietnam, HUF, Sid, Fault, Rough, Notion, Vice, Glassbook and Id-Online." + Environment.NewLine +
                "Theo’s clients have included: Make Up For Ever, Google, Samsung, Max Factor, L’Oreal, Goldwell, Atlantic Records, Tom Ford, PPQ, Pam Hogg, Yohji Yamamoto, Issey Miyake, Qasimi Homme, Belle Sauvage, Kristian Aadnevik, Kansai Yamamoto and Horace. He has also styled a growing celebrity list that includes: Dua Lipa, Erin O’Conner, Gwendoline Christie, Alice Dellal, Jessie J, Daisy Lowe, Emma Willis, Jaimie Alexander, Charli XCX, Rizzle Kicks, Jaimie Winstone, Laura Whitmore and Caroline Flack, to name a few." + Environment.NewLine +
                "Theo works closely with Davines, the leading sustainable brand in beauty. As an editorial and educational creative, the brands Theo works with must align with his vision." + _separator +
                "Personal Statement" + _separator +
                "\"Hairdressing is my vocation and I love working in the salon environment. I feel so honoured to have such wonderful and supportive clients. I am very honest and open, approaching everything I do with love and passion. I promise I will always give you my best when I’m cutting, colouring or styling your hair. I am driven by my love of hair, fashion and people, my enthusiasm and inspirations are forever evolving and I see the beauty in everyone.\"";

        // Each branch returns at once, so the checks act as an ordered chain and the first match
        // wins. A first name containing two of the checked substrings gets the bio whose check
        // comes first in this list.
        if (name.Contains("ivy"))
            return "" +
                "IVY" + _separator +
                "DIRECTOR – Colour & Cut" + _separator +
                "Ivy is an accomplished cutting expert and an instinctive hair-up specialist." +
                "These skills have lead to Ivy working with high-end designer brands including a regular and long standing relationship with Tom Ford. " + Environment.NewLine +
                "Ivy’s true passion is working in the salon with her extensive regular client base where she can express her individual and creative brilliance. A bespoke and honest approach to customer service and clear communication is at the heart of Ivy’s working philosophy." + _separator +
                "Personal Statement " + _separator +
                "\"Listening carefully to understand a client’s concerns, their particular needs and making them feel comfortable is extremely important to me. The hairdresser and client relationship is built on trust. Clients should feel confident that they can always rely on our skills and discretion.\"" + Environment.NewLine +
                "\"I have grown so much since I first started out on my hairdressing career. Working alongside so many talented people has given me the experience to develop and grow my skillset. Hairdressing is my passion and each day brings new excitement and the chance to build relationships with clients and fellow team members.\"";

        // Same five-section layout as the branches above. The body's paragraphs are joined with
        // Environment.NewLine, so line breaks stay inside a section and only the separator starts
        // a new one.
        if (name.Contains("nell"))
            return "" +
                "NELL" + _separator +
                "DIRECTOR – Colour & Cut" + _separator +
                "Nell is a skilled, accomplished cutter and a colour expert who holds a degree in colour, her balayage game is second to none and is fast becoming her trade mark, leading to her being named by Harpers Bizarre as in their prestigious \"London’s Best Colourist List\". Above all Nells biggest goal is to give every client a warm welcome and exceptional salon visit. She makes sure to understand each clients needs and expectations, firstly listening then giving honest advice depending on style, face shape, lifestyle and suitability. Nell says \"I believe this is the key to a great personalised, tailor made hair cut and colour.\" " + Environment.NewLine +
                "Nell works alongside the FERN & FLINT Art Team, contributing towards industry shows, Award entries, the salon campaign shoots and the Tom Ford Sales Campaigns. On top of all of this Nell still finds time to give back, delivering colour education on our Apprenticeship programme, guiding our assistants on their journey to becoming future Fern & Flint Stylists." + _separator +
                "Personal Statement" + _separator +
                "My passions and interests arise from the artistry, knowledge and science behind colour. " + Environment.NewLine +
                "I can honestly say that I love what I do. One of the greatest aspects of the industry is that you never stop learning; I am always looking for new and exciting ways to grow as a stylist. I feel privileged to work with some of the best in the business and better still can genuinely call the gang at FERN & FLINT my friends\"";

        // Same five-section layout. Quotation marks in the text are escaped within the C# literal
        // and do not affect how the sections are split.
        if (name.Contains("rosalind"))
            return "" +
                "ROSALIND" + _separator +
                "Artistic Director – Colour & Cut" + _separator +
                "Rosalind is more than a hairstylist, expressing her genuine passion for creating the perfect cut and colour for a client she is adamant that this is not the whole package. From the moment a client walks in the door, Rosalind is already using her intuition to understand not only their desires and needs, but their personality; adjusting her approach appropriately to suit. “Making a client feel completely at ease is imperative when having an initial consultation”, says Rosalind. \"You need to build real trust and honesty because it’s only then that a client will believe in your advice\"." + Environment.NewLine +
                "Alongside running a busy salon column Rosalind Heads Up our Apprenticeship programme, delivering cutting education and guiding our assistants on their journey to becoming future Fern & Flint Stylists." + Environment.NewLine +
                "Rosalind scooped up the title of Visionary 2020 at the prestigious Creative Head Magazine Awards, adding to With an array of merits to her name, Rosalind was part of Wella Generation Now 2013, the Fame team 2015 and twice nominated as the UK Finalist for the Wella Trendvision Award, as well as assisting countless times at London Fashion Week. Loving the variety of work that hairstyling brings, Rosalind enthuses that every client, whether famous, a model or a regular client, are treated with the same dedication and attention. Rosalind loves nothing more than finding out about what makes her clients tick, ensuring she creates a cut and colour that exceeds expectation and that upon leaving the salon, every client feels uniquely cared for." + _separator +
                "Personal Statement" + _separator +
                "\"I’m passionate about people, ensuring my clients always enjoy the whole experience of visiting the salon. It’s not just about the hair, it’s about the client feeling looked after. Working in partnership with them to truly understand what they are looking for and how they wish to feel, it’s then that we can get down to finding the right cut, colour and products to match. Along with a good injection of fun, good conversation and plenty of refreshments, it’s the perfect recipe for a happy client.\"";

        // Same five-section layout; here the body has four paragraphs joined with
        // Environment.NewLine before the statement heading.
        if (name.Contains("greta"))
            return "" +
                "GRETA" + _separator +
                "Director – Cut and Colour" + _separator +
                "Greta identifies as a strong, confident all rounder with exceptional skills in cut, colour and blow drying. Cutting is her true love, particularly when she is creating strong structured shapes." + Environment.NewLine +
                "Greta loves making people feel great about themselves, bringing out their inner confidence and style. Working with clients from all walks of life inspires her creativity that she loves to share with the rest of the team." + Environment.NewLine +
                "To ensure you get the best out of your salon visit Greta will endeavour to help her clients feel at ease by taking time to listen, consider your lifestyle then working with you so you leave happy with something to be proud to wear every day." + Environment.NewLine +
                "Greta works alongside the FERN & FLINT Art Team, contributing towards industry shows, Award entries, the salon campaign shoots. She secured herself a place on the highly competitive mentoring programme, The Fellowship for British Hairdressings Colour Project 2020/21." + _separator +
                "Personal Statement" + _separator +
                "\"Be yourself, be brave to be different, stand out from the rest.\"";

        // Same five-section layout, with three paragraphs in the body.
        if (name.Contains("maude"))
            return "" +
                "MAUDE" + _separator +
                "Master Stylist" + _separator +
                "Maude has made a welcome return to FERN & FLINT. After taking four years out to travel and live in Hong Kong, the team and clients are delighted to see her back in London." + Environment.NewLine +
                "Colour has always been Maude’s strength and direction but she loves every aspect of salon life. Interacting with clients, working with the team and supporting the next generation of FERN & FLINT stylists, Maude’s energy and enthusiasm for hair are infectious." + Environment.NewLine +
                "A source of inspiration and a creative understanding of translating trends demonstrates the strong partnership between Maude and FERN & FLINT. Seeing Maude in action, listening deeply to her client’s needs and exceeding their expectations, while ensuring the best possible salon journey, it is obvious that she takes great pleasure in making people feel good about themselves." + _separator +
                "Personal Statement" + _separator +
                "\"I am a very passionate, creative person and proud to be a hairstylist. I am lucky enough to love my work and feel hairdressing is more than a job to me. After 20 years in the industry, I still love it as much as I did from day 1. Education is so important to me, we can never stop learning and sharing knowledge. Being able to build relationships with my clients has to be one of the best parts of the job, truly understanding their hair needs and making friends along the way.\"";

        // Same five-section layout. The body's first two pieces are joined with no newline, so
        // they appear as one paragraph.
        if (name.Contains("hazel"))
            return "" +
                "HAZEL" + _separator +
                "Senior Stylist" + _separator +
                "At FERN & FLINT, client appreciation is at the core of our ethos and Hazel K embodies this with genuine and compassionate connection. Empowering and educating clients, Hazel K ensures that you’ll leave the salon not only with great hair but with the knowledge and confidence to effortlessly maintain your look between appointments. " +
                "\"I’m a big believer in making time each client deserves. To communicate effectively is to actively listen. Once I fully understand the needs and expectations of my client, then I can begin creating the desired result that will work for them.\"" + Environment.NewLine +
                "Through years of dedication and extensive training, Hazel K has honed her skills in the art of cutting, styling, and editorial work. Shooting for Vogue or creating looks for premiers and weddings, Hazel embraces the individuality of each client. She specialises in cutting curly texture and afro hair and provides practical solutions for everyday hair care." + _separator +
                "Personal Statement" + _separator +
                "\"I love the transformation process, specifically when the client says they never thought their hair could be like this! Getting to know your client and how you can make such positive changes in how they feel about themselves is the most rewarding part of being a stylist. Helping someone find their inner glam is what I’m here for.\"";

        // Same five-section layout, with two paragraphs in the body.
        if (name.Contains("wren"))
            return "" +
                "WREN" + _separator +
                "Stylist" + _separator +
                "Wren secured her place within the salon after graduating from an intense three-year course in all aspects of hairdressing. Her talent and enthusiasm have impressed the FERN & FLINT team since starting with us in 2020, and it’s a joy to see her on the salon floor full-time." + Environment.NewLine +
                "Wren is committed to offering the ultimate salon experience and enjoys working with a diverse clientele. Her passion for colour, especially highlights and balayage, shines through, while her communication skills complement FERN & FLINT’s ethos of listening, acknowledging, and understanding the needs of a client." + _separator +
                "Personal Statement" + _separator +
                "\"I’ve really enjoyed the education I’ve received at FERN & FLINT for the last three years. Working closely with the team and developing my technical and interpersonal skills has grown me as a stylist and a person. I’m excited to build my clientele, meet new people and forge lasting relationships\"";

        // Same five-section layout. This entry's display name section has two words, unlike most
        // entries above.
        if (name.Contains("owen"))
            return "" +
                "OWEN PRICE" + _separator +
                "Salon Manager" + _separator +
                "A welcome addition to the FERN & FLINT team, Owen Price brings with him a wealth of experience to his position as Front of House. His calm and welcoming demeanour complements the salon atmosphere, while his dedication to supporting the creative team generates a joyful experience for all." + Environment.NewLine +
                "Owen knows exceptional customer service comes from a seamless journey through the salon. From the moment you enter, to the final exchange he will ensure that you are well looked after. Attention to detail is his thing so while no two days are the same, you know that with Owen you will always receive the highest standard of care when visiting FERN & FLINT." + _separator +
                "Personal Statement" + _separator +
                "\"After 12 years in the hair industry the level of creativeness I see on a day-to-day basis never ceases to amaze me. Watching the care and attention to detail that our FERN & FLINT stylists put into their work inspires me to always give 100%.\"";

        // Same five-section layout, with two paragraphs in the body.
        if (name.Contains("tamsin"))
            return "" +
                "TAMSIN" + _separator +
                "Front of House" + _separator +
                "A customer care specialist, Tamsin brings a wealth of experience to her position as Front of House in the Fitzrovia salon. Having worked in various industries, Tamsin has gained knowledge and training in a section of customer service practices, allowing her to create the perfect, bespoke approach for our FERN & FLINT guests." + Environment.NewLine +
                "Always professional, Tamsin loves interacting with guests and team members, supporting the needs of both to ensure a flawless client experience. Understanding the value of our guest’s time, she efficiently handles all aspects of the salon journey in a pleasant and approachable manner." + _separator +
                "Personal Statement" + _separator +
                "\"I am continuously keen to learn and grow, and FERN & FLINT are an important part of that journey. My goal has always been to give guests a relaxing experience and the best customer care that I can. I enjoy seeing how happy guests are after having their hair done by the FERN & FLINT.\"";

        // Same five-section layout. The statement heading here is in capitals, unlike the other
        // entries, and it is passed through exactly as written.
        if (name.Contains("beatrix"))
            return "" +
                "BEATRIX" + _separator +
                "Master Stylist – Colour & Cut" + _separator +
                "With a colour degree to her name, Beatrix fits into the FERN & FLINT team perfectly. Her technical excellence is key to her loyal clientele and enables her to offer the ultimate salon experience. Beatrix believes you never stop learning, and loves to share with the team." + Environment.NewLine +
                "Providing undivided attention throughout your appointment, Beatrix insures that you will leave the salon knowing she has put her knowledge, effort and passion into creating the best outcome tailored to you." + _separator +
                "PERSONAL STATEMENT" + _separator +
                "\"I go the extra mile to make my clients happy. I strive to achieve technical excellence. I enjoy the time spent at work and get a buzz from helping people feel beautiful. I am passionate about colour and the science behind it all; my colour degree has given me the confidence and knowledge to know that I can give every client the finest bespoke service they can have. I get up each day looking forward to making people feel good about their look. Hair is the crown you wear every day so making sure it looks and you feel your best is what drives me.\"";

        // Same five-section layout, with three paragraphs in the body.
        if (name.Contains("felix"))
            return "" +
                "FELIX" + _separator +
                "Director – Colour & Cut" + _separator +
                "Felix is the man! Truly passionate about all areas of the industry so you’re in safe hands weather your looking for a precision haircut, perfect balayage or a glammed up bouncy blow out. an is a cutting expert having previously educated for major Uk brands." + Environment.NewLine +
                "Felix loves getting to know his guests on a personal level whilst working together to understand their needs so he can best visualise how to deliver outstanding results every time. Havening the ability to express himself creatively through his work is truly fulfilling so Felix thrives on the overall satisfaction from delighting his clients and making them feel fabulous." + Environment.NewLine +
                "Felix takes great pride in his work, guiding his guests through the entire salon experience so will ensure you are always topped up with refreshments and feeling pampered at all times." + _separator +
                "Personal Statement" + _separator +
                "\"11 years into my career as a hairstylist, I’m still as excited, passionate and in love with it as when I first started out. My clients are treated as friends and I believe they deserve the best from me and their experience. Whether my appointment is with a regular or someone new, I love that I have the opportunity to turn their day around and make them feel fabulous.\"";

        // Same five-section layout, with two paragraphs in the body.
        if (name.Contains("edith"))
            return "" +
                "EDITH" + _separator +
                "Independent Stylist – Colour & Cut" + _separator +
                "Edith’s determination to be the best is why she is in demand. Creating beautiful hair, both in the salon and assisting on photographic shoots, her commitment to producing a breathtaking result is contagious." + Environment.NewLine +
                "Good manners and strong communication skills allow Edith to build long-lasting relationships. Edith loves nothing more than the buzz of working in a salon, which is why our clients adore her. Bouncing ideas and energy off the FERN & FLINT team, she takes inspiration and new learnings from the salon environment. While Edith feels her strongest assets are in colour, particularly balayage techniques, it is her beautiful finishing skills that she appreciates the most." + _separator +
                "Personal Statement" + _separator +
                "\"I love making people happy. I am passionate about making the clients experience excellent and creating magic. My aim is for the client to leave with a spring in their step, feeling amazing and confident. Being a hairdresser isn’t only about creating beautiful hair, you have the ability to make that person feel great about themselves, inside and out.\"";

        // Same five-section layout. The statement heading here is in lower case after its first
        // letter.
        if (name.Contains("clara"))
            return "" +
                "CLARA" + _separator +
                "Senior Stylist – Colour & Cut" + _separator +
                "Clara’s commitment to customer service reflects her high standards of hairdressing. Appreciating that great hair increases confidence within a client, Clara ensures that everyone is educated in how to care and style their hair at home. Clara is also trained in Beauty Works extensions!" + Environment.NewLine +
                "As a respected colourist, she loves to create a bespoke application for each appointment. This may be a subtle change in tone or producing something completely different. All of which is discussed in detail during the consultation. Clara’s listening skills guarantee you will feel relaxed and comfortable during your time at FERN & FLINT." + _separator +
                "Personal statement" + _separator +
                "\"I love being part of the journey in making people look and feel great not just while they are in the salon but to give them the confidence in managing their hairstyle at home. We are on this journey together.\"";

        // Same five-section layout, with two paragraphs in the body.
        if (name.Contains("linnea"))
            return "" +
                "LINNEA" + _separator +
                "Senior Stylist – Colour & Cut" + _separator +
                "Linnea has been a valued member of the FERN & FLINT team since 2016. She started her career as Front of House and fell in love with hairdressing. The fast-pace, creative lifestyle inspired Linnea to train as a hairdresser." + Environment.NewLine +
                "Today she puts her knowledge into practice, providing trend conscious colour and cutting services to her clients. The science behind hairdressing keeps Linnea focused and her desire to continue learning is supported by those around her." + _separator +
                "Personal statement" + _separator +
                "\"Working along side some of the most talented stylists in the industry has been one of the most rewarding experiences in my career and prepared me for the salon environment. FERN & FLINT feel like family to me and I look forward to getting to know more clients during my time on the salon floor.\"";

        // Same five-section layout, with two paragraphs in the body.
        if (name.Contains("petra"))
            return "" +
                "PETRA" + _separator +
                "Salon Stylist" + _separator +
                "Petra, a former FERN & FLINT assistant, is the first ever fully graduated Stylist from the Esher salon. Since joining the salon, she has brought positive energy to everything she does and everyone she meets." + Environment.NewLine +
                "Working in the salon, meeting new clients and creating perfect colours is Petra’s passion. With a creative flair and the ability to understand the wants and needs of a client, she approaches her role as a Stylist with infectious joy." + _separator +
                "Personal Statement" + _separator +
                "\"My first day at FERN & FLINT as an assistant was the day I fell in love with hairdressing. The team has been a massive part of my journey to becoming a stylist and I’m glad to be working alongside them every day. I enjoy spending time with clients, being creative and making them smile.\"";

        // Same five-section layout; the body's two paragraphs are the longest in the list.
        if (name.Contains("desmond"))
            return "" +
                "DESMOND" + _separator +
                "Senior Stylist – Cut & Colour" + _separator +
                "Des’s passion lies in the transformative power of hairdressing. He loves working creatively within a team, drawing inspiration from collaboration and takes pride in seeing how a great haircut or colour can boost a client’s confidence. Known for his precision in cutting and styling, Des believes that understanding and executing a client’s true needs is the cornerstone of good customer service." + Environment.NewLine +
                "Originally from Australia, Des brings over a decade of experience and a passion for hairdressing that’s seen him recognised on both national and international stages. At 30, Des has already made his mark on the industry, with a list of accolades to his name. He was a finalist for the 2015 Australian Apprentice of the Year and took home the coveted Louis Cordony Apprentice of the Year in 2014. That same year, Des was a finalist for the Gold World Colour Zoom New Talent and also earned the title of Goldwell Rising Star. Most recently, in 2024, Des achieved the distinguished status of Goldwell Master Colourist, underscoring his expertise in the art of colour." + _separator +
                "Personal Statement" + _separator +
                "\"I am passionately committed to transforming not just hair, but also the confidence of my clients. There’s nothing more rewarding than seeing the difference that good hair can make in someone’s life. As a stylist, I blend technical skills with an artistic touch to create looks that resonate with each individual’s personality. I strive to provide a welcoming and safe environment where you can express yourself and feel at ease.\"";


        // The last checked name, with the same five-section layout; names not matched by this or
        // any earlier check fall through to the empty result.
        if (name.Contains("callum"))
            return "" +
                "CALLUM" + _separator +
                "Salon Stylist" + _separator +
                "Callum’s career is defined by creativity, colour, and a genuine love for making people feel their best. With a talent for transformative colour work, Callum has already made an impact on the industry, taking second place in the Male Innovation of Colour Award (2023) and reaching the finals of the L’Oréal Colour Trophy for Creative Colour (2021)." + Environment.NewLine +
                "For Callum, hairdressing is about more than just technique it’s about connection and when it comes to client care, Callum believes in good customer service that feels effortless. Warm, approachable, and attentive from start to finish, backed by knowledge and confidence that ensure you feel in safe hands every step of the way." + _separator +
                "Personal Statement" + _separator +
                "\"What I love most about being a stylist is the ability to make people feel confident and beautiful. Every client is different, and I enjoy building those relationships while bringing their vision to life. There’s nothing better than seeing someone smile after a transformation.\"";
        // An empty result tells DisplayData to keep the member's existing PublicNotes.
        return "";



    }
}
