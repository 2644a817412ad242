/*
 * Builds a page of offer and policy cards for the current account the first time it appears, then
 * reveals the cards one by one. The constructor sets up the base page and, for one account,
 * changes the title label. OnAppearing picks a hard-coded list of Offer records by App.AccountCode
 * and turns each record into a small grid of labels. Those grids are stacked into OffersGrid and
 * then animated open in sequence. Title and Description are typed as object so that a card can
 * carry either plain text or a FormattedString, and the rendering code branches on that type.
 */
using melvoza.Models;
using melvoza.Services.Constants;
using FFImageLoading.Maui;

namespace melvoza.Views
{
    public partial class OffersPage : BasePage
    {
        /// <summary>
        /// Starts true and is cleared on the first OnAppearing, so the cards are built only once
        /// per page instance. Without it, every return to the page would append a duplicate set of
        /// rows and cards to OffersGrid.
        /// </summary>
        public bool FirstRun = true;

        /// <summary>
        /// Passes fixed navigation flags to BasePage: the page is a child page, it does not return
        /// to the root, and it hides the basket. The supplied app view model becomes the page's
        /// base view model.
        /// </summary>
        public OffersPage(ViewModels.EXAppViewModel appViewModel)
            : base(new BasePageData()
            {
                BackToRoot = false,
                BasePageViewModel = appViewModel,
                HideBasket = true,
                IsChild = true
            })
        {
            // InitializeComponent must run first, because it creates TitleLbl and OffersGrid,
            // which are used below and in OnAppearing.
            this.InitializeComponent();
            // For this account the cards hold policies rather than promotions, so the heading is
            // replaced after the XAML has set its default text.
            if (App.AccountCode == "hab002")
            {
                TitleLbl.Text = "Good to know";
            }
        }

        /// <summary>
        /// This is async void, so the method returns to the caller at the first await in the reveal
        /// loop. The cards finish animating after the page is already showing.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The flag is cleared straight away, before any await. A second OnAppearing that fires
            // while the animations are still running therefore skips the build.
            if (this.FirstRun)
            {
                this.FirstRun = false;

                // If the account code matches none of the branches below, this empty list is used.
                // The page then shows no cards and only an extra image row is possible.
                var offers = new List<Offer>();

                // Each account gets its own hard-coded list of cards. The branches are exclusive,
                // so at most one list is assigned.
                if (App.AccountCode == "hob003")
                {
                    offers = new List<Offer>()
                {
                    new Offer()
                    {
                        // Plain-string titles and terms use Environment.NewLine to break lines
                        // inside a single Label. Each bullet of the terms sits on its own line.
                        Title = "I ❤ MONDAYS" + Environment.NewLine + "(for new and existing clients)",
                        Description = "Enjoy 20% OFF your colour service when having a full price cut and blow dry and step into a brand new week with gorgeous looking hair.",
                        TermsAndConditions = "• Quote “I Love Mondays offer” when booking for discount to be applied" + Environment.NewLine + "• Discount is redeemable against all full-priced colour services." + Environment.NewLine + "• The offer is not valid on balayage, t-section of highlights, hairline and parting tints, toners and colour packages." + Environment.NewLine + "• A full price cut and finish must be had on the same day to receive the discount." + Environment.NewLine + "• Not valid in conjunction with any other offer" + Environment.NewLine + "• A skin test will be required 48 hours prior to your appointment if you have not had your colour done with us before or within the last 6 months."
                    },
                    new Offer()
                    {
                        Title = "20% OFF YOUR FIRST COLOUR SERVICE (for new clients)",
                        Description = "We believe no cut is complete without a great colour. Enjoy 20% OFF your first colour service",
                        TermsAndConditions = "• A skin test will be required 48 hours prior to your appointment. This can be booked via the Maple Salons booking app or by phone." + Environment.NewLine + "• This offer is not valid on hair line parting tints, toners or pre discounted services such as colour packages."
                    },
                    new Offer()
                    {
                        Title = "RECOMMEND US AND WE’LL REWARD YOU" + Environment.NewLine + Environment.NewLine + "FOR HER",
                        Description = "Recommend your friends to your stylist/colourist and we will offer them 25% off their first appointment. Plus, we will reward you with 25% off your next colour or cut and blow dry as a thank you for your recommendation-win, win!",
                        TermsAndConditions = "• Offer valid 7 days a week, subject to availability." + Environment.NewLine + "• There is no limit to the discount. The more friends you recommend, the more discount you will be rewarded with." + Environment.NewLine + "• Offer not valid on kids and teenage services as these services are already discounted." + Environment.NewLine + "• Offer not valid on blow dry services." + Environment.NewLine + "• Not valid in conjunction with any other offer."
                    },
                    new Offer()
                    {
                        Title = "FOR HIM",
                        Description = "Recommend your friends to your stylist and we will offer them £5 off their first appointment. Plus, we will reward you with £5 off your next cut and finish as a thank you for your recommendation- win,win!",
                        TermsAndConditions = "• Offer valid on a full price cut and finish service only, 7 days a week, subject to availability." + Environment.NewLine + "• There is no limit to the discount. The more friends you recommend, the more discount you will be rewarded with." + Environment.NewLine + "• Offer not valid on kids and teenage services as these services are already discounted." + Environment.NewLine + "• Not valid in conjunction with any other offer."
                    },
                };
                }
                else if (App.AccountCode == "hob004")
                {
                    // The second card here leaves TermsAndConditions unset. The empty-text check
                    // in the loop therefore gives it only a title row and a description row.
                    offers = new List<Offer>()
                {
                    new Offer()
                    {
                        Title = "MAPLE MAN VIP MEMBERSHIP CARD",
                        Description = "Become a Maple Man VIP, perfect for treating yourself or any hair lover to great value for money, extra hairdressing services and the best loyalty rewards." + Environment.NewLine + Environment.NewLine + "SPEND £200" + Environment.NewLine + "SAVE £45 (22% saving)" + Environment.NewLine + Environment.NewLine + "WHAT DO I GET?" + Environment.NewLine + "",
                        TermsAndConditions = "• £30 GIFTED to you and added to your membership card totalling your VIP card to £230 that can be used towards all hairdressing services and retail products." + Environment.NewLine + "• £10 OFF any NIOXIN Loyalty pack 300ml (shampoo, conditioner and leave-in hair treatment) for thicker fuller looking hair." + Environment.NewLine + "• £5 OFF towards all retail products including ghds." + Environment.NewLine + "• 20% OFF all retail products excluding ghds."
                    },
                    new Offer()
                    {
                        Title = "SPEND & SAVE",
                        Description = "Spend £250 or more that we will load onto one of our VIP cards and receive an additional 10% that can be used towards all hairdressing services and retail products of your choice."
                    },
                };
                }
                else if (App.AccountCode == "hab002")
                {
                    // These cards use FormattedString values so that each title can be bold while
                    // the description stays regular weight. The rendering code detects the
                    // FormattedString type and uses FormattedText instead of Text.
                    offers = new List<Offer>()
                {
                    new Offer()
                    {
                        // Each title is one bold Span. The label's own FontAttributes is set to
                        // None, but that does not override the bold set on the span.
                        Title = new FormattedString(){ Spans= {new Span() {  Text = "CONSULTATIONS", FontAttributes = FontAttributes.Bold } } },
                        Description = new FormattedString(){ Spans= {new Span() {  Text = "We offer complimentary consultation to all clients. All of our colour services require an allergy test 48 hours before treatment. Whilst reactions are very rare, different people react to different ingredients so we cannot stress enough the importance of an allergy test before a colour service at Fern & Stone. Please contact our Front of House Team to arrange an appointment.", FontAttributes = FontAttributes.None } } }
                    },
                    new Offer()
                    {
                        Title = new FormattedString(){ Spans= {new Span() {  Text = "DEPOSIT POLICY", FontAttributes = FontAttributes.Bold } } },
                        Description = new FormattedString(){ Spans= {new Span() {  Text = "We kindly request a 50% deposit upon booking with us. By booking, you authorise us to store your card details and charge the relevant card if you fail to comply with our cancellation policy. We use the secure Stripe payment system to store your card information and your card will only be charged if our 48-hour cancellation policy is not followed. You will be informed before any payment is made. Our cancellation policy is below.", FontAttributes = FontAttributes.None } } }
                    },
                    new Offer()
                    {
                        Title = new FormattedString(){ Spans= {new Span() {  Text = "CANCELLATION POLICY", FontAttributes = FontAttributes.Bold } } },
                        Description = new FormattedString(){ Spans= {new Span() {  Text = "Our time, like yours, is precious, so we do require 48 hours’ notice for cancelling appointments otherwise a 50% cancellation fee will be payable. We will always send out a text reminder 48 hours before your appointment time to remind you to cancel your appointment in plenty of time to rebook for a more convenient time (and avoid the charge).", FontAttributes = FontAttributes.None } } }
                    },
                    new Offer()
                    {
                        Title = new FormattedString(){ Spans= {new Span() {  Text = "FERN MONEY", FontAttributes = FontAttributes.Bold } } },
                        Description = new FormattedString(){ Spans= {new Span() {  Text = "Treat your friends and loved ones to the full FERN & STONE experience. FERN Money can be purchased online and in the salons, and sent electronically for your convenience. Bespoke packages and vouchers can also be created to make the perfect, tailor - made gift.Further information can be obtained from Front of House in person or by email.FERN Money is valid for 12 months.", FontAttributes = FontAttributes.None } } }
                    },
                    new Offer()
                    {
                        Title = new FormattedString(){ Spans= {new Span() {  Text = "FERN BENEFITS", FontAttributes = FontAttributes.Bold } } },
                        FormattedDesc = new FormattedString(
                            ){ Spans=
                        {
                            new Span() {  Text = "Fern Miles. ", FontAttributes = FontAttributes.Bold },
                            new Span() {  Text = "We encourage all customers to join our innovative loyalty program called 'Fern Miles.' With each visit to our salon, you'll earn ten 'Fern Miles,' which can be collected and redeemed towards Salon Services, Luxurious Treatments, Home Care products, and more. " + System.Environment.NewLine + System.Environment.NewLine , FontAttributes = FontAttributes.None },
                            new Span() {  Text = "Friends & Neighbours. ", FontAttributes = FontAttributes.Bold },
                            new Span() {  Text = "We encourage all customers to join our innovative loyalty program called 'Fern Miles.' Please contact our salon manager to discuss our friends and neighbours rates policy." + System.Environment.NewLine + System.Environment.NewLine , FontAttributes = FontAttributes.None },
                            new Span() {  Text = "Club Fern. ", FontAttributes = FontAttributes.Bold },
                            new Span() {  Text = "We encourage all customers to join our innovative loyalty program called 'Fern Miles.' Exciting news for all 16–24-year-olds. Step into the world of Club Fern and enjoy a 25% discount on all core salon services. Swing by our Esher & Fitzrovia salons from Tuesday to Friday to experience this exclusive offer. Or book online now and enter the code CLUBFERN25.", FontAttributes = FontAttributes.None }
                        }
                        }
                    },
                    new Offer()
                    {
                        Title = new FormattedString(){ Spans= {new Span() {  Text = "BRAND PARTNERS", FontAttributes = FontAttributes.Bold } } },
                        Description = new FormattedString(){ Spans= {new Span() {  Text = "It is important to us to work with brands that we believe in, and whose values reflect ours. After extensive research and training, the team hand-picked the best salon partners with you in mind. " + System.Environment.NewLine, FontAttributes = FontAttributes.None } } },
                        FormattedDesc = new FormattedString(){ Spans=
                        {
                            new Span() {  Text = "Davines", FontAttributes = FontAttributes.Bold },
                            new Span() {  Text = System.Environment.NewLine + System.Environment.NewLine + "Davines is a renowned Italian haircare brand celebrated for its commitment to sustainability, innovation, and quality.With a holistic approach to beauty, Davines offers a range of products crafted to enhance hair health while promoting environmental responsibility.Each Davines product embodies a harmonious blend of nature-inspired ingredients and cutting-edge technology." , FontAttributes = FontAttributes.None },
                            new Span() {  Text = System.Environment.NewLine + System.Environment.NewLine},
                            new Span() {  Text = "Oribe", FontAttributes = FontAttributes.Bold },
                            new Span() {  Text = System.Environment.NewLine + System.Environment.NewLine + "Oribe is a luxury haircare brand synonymous with opulence, and elegance. The brand epitomizes the essence of high-end beauty with its formulations and textures. Offering a curated selection of haircare and styling products, Oribe combines innovative ingredients with artisanal craftsmanship to deliver exceptional results." , FontAttributes = FontAttributes.None },
                            new Span() {  Text = System.Environment.NewLine + System.Environment.NewLine},
                            new Span() {  Text = "BeautyWorks", FontAttributes = FontAttributes.Bold },
                            new Span() {  Text = System.Environment.NewLine + System.Environment.NewLine + "BeautyWorks is a leading name in the world of hair extensions and hair enhancement solutions, renowned for its premium quality. BeautyWorks offers a diverse range of extensions, wigs, and hairpieces crafted from the finest ethically sourced human hair and synthetic fibres. Whether it’s length, volume, or texture transformation, BeautyWorks provides versatility and natural-looking results." , FontAttributes = FontAttributes.None }
                        }
                        }
                    },
                };
                }

                // Holds the card grids in the order they were added, so the reveal loop can
                // animate them top to bottom after every card is in place.
                var grids = new List<Grid>();

                // This account gets a banner image above its cards. It is added before the loop,
                // so it takes the first row used here and the cards stack beneath it.
                if (App.AccountCode == "hob004")
                {
                    // Each child added to OffersGrid gets a matching Auto row, so the row count
                    // keeps pace with the child count used as the next row index.
                    this.OffersGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    // The row index is the current child count. The image lands on the next free
                    // row, for example row 0 when OffersGrid starts empty.
                    this.OffersGrid.Add(new CachedImage()
                    {
                        Margin = new Thickness(15, 10, 15, 25),
                        Source = "HOB_MAN_VIP",
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Aspect = Aspect.AspectFit,
                    }, 0, this.OffersGrid.Children.Count);
                }

                // Builds one card per offer, in list order. Each card is an inner grid of rows
                // with up to four labels: title, description, formatted description and terms.
                foreach (var item in offers)
                {
                    // Adds an Auto row to the outer grid for this card. The card is then placed at
                    // the current child count, which equals the index of this new row.
                    this.OffersGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

                    // ScaleY 0 with AnchorY 0 keeps the card collapsed at its top edge until the
                    // reveal loop grows it downward. The first Auto row is for the title; the
                    // blocks below add further rows only when they place a label.
                    var grid = new Grid()
                    {
                        AnchorY = 0,
                        ScaleY = 0,
                        Margin = new Thickness(15, 10, 15, 25),
                        RowSpacing = 10,
                        RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition() { Height = GridLength.Auto }
                    },
                    };

                    // add Title
                    grid.Add(new Label()
                    {
                        Text = item.Title is FormattedString ? "" : (string)item.Title,
                        FormattedText = item.Title is FormattedString ? (FormattedString)item.Title : null,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontAttributes = FontAttributes.None
                    }, 0, 0);

                    // add description

                    if (item.Description is FormattedString && ((FormattedString)item.Description).Spans.Count > 0
                        || !(item.Description is FormattedString) && !string.IsNullOrEmpty((string)item.Description))
                    {
                        // The description check passes for a FormattedString with at least one
                        // span, or for a non-empty string. A null Description fails both tests, so
                        // no row is added for it.
                        grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        // The description always goes to row 1, directly under the title. A
                        // FormattedString is shown through FormattedText with Text left empty;
                        // otherwise the value is cast to string. Any other object type would throw
                        // InvalidCastException.
                        grid.Add(new Label()
                        {
                            Text = item.Description is FormattedString ? "" : (string)item.Description,
                            FormattedText = item.Description is FormattedString ? (FormattedString)item.Description : null,
                            FontAttributes = FontAttributes.None,
                            TextColor = AppConstants.GetColors().TextOnBackground
                        }, 0, 1);
                    }

                    // add formatted description

                    if (item.FormattedDesc != null && item.FormattedDesc.Spans.Count > 0)
                    {
                        // This row is added only when FormattedDesc has spans, so cards without
                        // rich text get no empty row.
                        grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        // The row index is the inner child count, so the label follows whatever is
                        // already there. For the benefits card, which has no Description, the
                        // count is 1 and the label sits under the title. For the partners card,
                        // title and description come first, so the count is 2 and it goes to row
                        // 2.
                        grid.Add(new Label()
                        {
                            FormattedText = item.FormattedDesc,
                            FontFamily = AppConstants.GetFonts().Regular,
                            TextColor = AppConstants.GetColors().TextOnBackground
                        }, 0, grid.Children.Count);
                    }

                    // add T&Cs

                    if (!String.IsNullOrEmpty(item.TermsAndConditions))
                    {
                        // Terms are plain text only. A null or empty value adds neither a row nor
                        // a label, so the card ends after its last description.
                        grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        // The terms label is always placed at row 2. For the plain-text cards that
                        // carry terms, rows 0 and 1 are already the title and the description, so
                        // the terms come third.
                        grid.Add(new Label()
                        {
                            Text = item.TermsAndConditions,
                            TextColor = AppConstants.GetColors().TextOnBackground
                        }, 0, 2);
                    }

                    // The card is recorded for animation before it is added to the page, so the
                    // grids list and the on-screen order stay the same.
                    grids.Add(grid);

                    // The child count here includes the optional banner image. With the image
                    // present, the first card goes to row 1; without it, the first card goes to
                    // row 0.
                    this.OffersGrid.Add(grid, 0, this.OffersGrid.Children.Count);
                }

                // Cards are opened one after another, not all at once, because each step is
                // awaited before the next begins.
                foreach (var item in grids)
                {
                    // Each card grows from scale 0 to 1 over 300 ms with cubic ease-in-out.
                    // Because the anchor is at the top, the card unfolds downward.
                    await item.ScaleYTo(1, 300, Easing.CubicInOut);
                    // The 50 ms pause makes each card start about 350 ms after the previous one. A
                    // list of four cards therefore takes roughly 1.4 seconds to reveal in full.
                    await Task.Delay(50);
                }
            }
        }
    }

    /// <summary>
    /// A plain data holder for one card. The page reads its properties to decide which label rows
    /// to create.
    /// </summary>
    public class Offer
    {
        /// <summary>
        /// The title must hold a string, a FormattedString or null. The page shows a
        /// FormattedString through FormattedText and casts any other value to string.
        /// </summary>
        public object Title { get; set; }
        /// <summary>
        /// Follows the same rules as Title. A FormattedString with no spans or an empty string
        /// counts as absent, and no description row is created for it.
        /// </summary>
        public object Description { get; set; }
        /// <summary>
        /// Plain multi-line text shown in its own row below the descriptions. It is skipped when
        /// null or empty.
        /// </summary>
        public String TermsAndConditions { get; set; }
        /// <summary>
        /// Optional rich text with mixed bold and regular spans. It can appear together with
        /// Description, and its label uses the app's regular font family.
        /// </summary>
        public FormattedString FormattedDesc { get; set; }
    }
}
