/*
 * Drives a page that buys a single gift card or course. The constructor sets the title, button
 * text, image and payment options from the item, then sets ForSomeoneElse, whose setter runs Init
 * to choose the postal or e-gift form and prefill the client's details. Purchase validates the
 * form, may save changed client details through ClientDataAPIService, adds the item to Base.Basket
 * and reports the outcome through the Purchasing event. Validation failures carry a numeric code
 * in the inner exception, and the catch maps that code to the form field to flag.
 */
using System.Windows.Input;
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.SiQAPIService;
using melvoza.Views;

namespace melvoza.ViewModels
{
    public class BuySingleItemViewModel : MyDetailsViewModel
    {
        /// <summary>
        /// The constructor sets at most one of GiftCard and Course, according to the payment type,
        /// and the other stays null. GetPaymentType, Init and Purchase branch on whichever one is
        /// non-null.
        /// </summary>
        public readonly API_SalonGiftCard GiftCard;
        readonly APICourse Course;
        /// <summary>
        /// Raised with a null sender after Purchase either adds an item or fails. Success, Type and
        /// IsStripeExpressPayment describe a success; FieldType and Message describe a failure.
        /// </summary>
        public EventHandler<BuySingleItemActionArgs> Purchasing;

        public ICommand PurchaseCommand { get; private set; }
        public ICommand KlarnaCommand { get; private set; }

        /// <summary>
        /// item must be an API_SalonGiftCard for GiftCard and an APICourse for Courses, otherwise
        /// the cast throws; any other type leaves both fields null. Both commands go through
        /// Purchase, and "klarna" marks the basket payment as IsKlarnaPayment.
        /// </summary>
        public BuySingleItemViewModel(EXAppViewModel appViewModel, MakePaymentType type, object item) : base(appViewModel)
        {
            PurchaseCommand = new Command(async () => {
                await Purchase("");
            });

            KlarnaCommand = new Command(async () => {
                await Purchase("klarna");
            });

            if (type == MakePaymentType.GiftCard)
            {
                GiftCard = (API_SalonGiftCard)item;
                PageTitle = "Buy a gift card";

                if (App.AccountCode == "hab002")
                    PageTitle = "BUY HOUSE MONEY";

                // If face and actual value match, the title gets a blank line and then "Worth: "
                // plus the value, except for one account code. If they differ, the block below
                // adds a "Worth" line and a "Costs" line instead.
                if (App.AccountCode != "leo001" && GiftCard.FormattedFaceValue == GiftCard.FormattedActualValue)
                    PageTitle += Environment.NewLine + Environment.NewLine + "Worth: " + GiftCard.FormattedFaceValue;

                if (GiftCard.FormattedFaceValue != GiftCard.FormattedActualValue)
                {
                    if (App.AccountCode.StartsWith("hob"))
                        PageTitle = "Buy an E-GIFT CARD";

                    PageTitle += Environment.NewLine + "Worth: " + GiftCard.FormattedFaceValue + Environment.NewLine + "Costs: " + GiftCard.FormattedActualValue;
                }

                // The button shows the actual value, which is the amount charged, not the face
                // value.
                PurchaseBtnText = "Buy now - " + GiftCard.FormattedActualValue;

                ItemImage = "giftcard";
                if (App.AccountCode == "cbr002")
                    ItemImage += "_sq";
                if (App.AccountCode == "tri003")
                    ItemImage = "mysalon";
                // These two account codes use the settings image link only when one is configured;
                // otherwise they keep the default image name.
                if (App.AccountCode == "sbr002" || App.AccountCode == "jus001")
                    if (!string.IsNullOrEmpty(Base.CoreData.Settings.GiftCardImageLink))
                        ItemImage = Base.CoreData.Settings.GiftCardImageLink;

                TandCs = Base.CoreData.GiftCards.GiftcardTandC;

                // The option to buy for someone else is offered only when the salon's
                // EnablePayment is off.
                ForSomeoneElseVisible = !Base.CoreData.HomeSalon.Salon.EnablePayment;
                CourseTitleVisible = false;

                // The Klarna option follows the salon setting but is turned off for gift cards
                // whose ActualValue is under 30. The course branch applies the same limit to
                // DefaultPrice.
                IsKlarnaEnabled = Base.CoreData.HomeSalon.Salon.KlarnaPayments;
                if (GiftCard.ActualValue < 30)
                    IsKlarnaEnabled = false;
            }

            else if (type == MakePaymentType.Courses)
            {
                Course = (APICourse)item;
                PageTitle = "Purchase a course" + Environment.NewLine + Environment.NewLine + "Worth: " + Course.FormattedPrice;
                PurchaseBtnText = "Buy now - " + Course.FormattedPrice;
                ItemImage = "courses";

                if (App.AccountCode == "sak003" && 
                    Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("beauty") &&
                    !Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("hair"))
                    ItemImage = "courses_b";

                if (App.AccountCode == "cbr002" && Course.Description.ToLower().StartsWith("wow"))
                    ItemImage = "wow";

                CourseTitle = Course.Description;
                ForSomeoneElseVisible = false;
                CourseTitleVisible = true;

                IsKlarnaEnabled = Base.CoreData.HomeSalon.Salon.KlarnaPayments;
                if (Course.DefaultPrice < 30)
                    IsKlarnaEnabled = false;
            }

            // The ForSomeoneElse setter runs Init, so this line fills the form; it must stay after
            // GiftCard or Course is assigned, because Init branches on them.
            ForSomeoneElse = false;
        }

        /// <summary>
        /// GiftCard is checked first. Returns NONE when the constructor received neither type.
        /// </summary>
        public MakePaymentType GetPaymentType()
        {
            if (GiftCard != null)
                return MakePaymentType.GiftCard;

            else if (Course != null)
                return MakePaymentType.Courses;

            return MakePaymentType.NONE;
        }

        /// <summary>
        /// Loading is on for the whole attempt and is cleared in finally. Every exception, whether
        /// from validation or from an API call, is caught and reported through Purchasing rather
        /// than thrown. For a gift card with neither PostalGC nor EGC set, nothing is added and no
        /// event is raised.
        /// </summary>
        public async Task Purchase(string paymentMethod)
        {
            Loading = true;

            try
            {
                Base.Basket.Data.IsKlarnaPayment = paymentMethod == "klarna";
                // Captured from the salon's EnablePayment before validation, and passed on
                // unchanged in each success event.
                var isStripeExpressPayment = Base.CoreData.HomeSalon.Salon.EnablePayment;

                if (GiftCard != null)
                {
                    // The postal checks run in a fixed order, from first name to post code, so
                    // only the first missing field is reported. Each throw carries its code as the
                    // inner exception's message; for example, an empty Town throws with "4", which
                    // the catch maps to the Town field. The wording switches between "your" and
                    // "the recipient's" according to ForSomeoneElse.
                    if (PostalGC)
                    {
                        if (string.IsNullOrEmpty(FirstName))
                        {
                            string someone = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception("Please enter" + someone + "first name", new Exception("1"));
                        }

                        if (string.IsNullOrEmpty(LastName))
                        {
                            string someone = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception("Please enter" + someone + "last name", new Exception("2"));
                        }

                        if (string.IsNullOrEmpty(AddressLine1))
                        {
                            string someone = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception("Please enter" + someone + "house number and address", new Exception("3"));
                        }

                        if (string.IsNullOrEmpty(Town))
                        {
                            string someone = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception("Please enter" + someone + "town", new Exception("4"));
                        }

                        if (string.IsNullOrEmpty(County))
                        {
                            string someone = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception("Please enter" + someone + "county", new Exception("5"));
                        }

                        if (string.IsNullOrEmpty(PostCode))
                        {
                            string someone = ForSomeoneElse ? " the recipient's " : " your ";
                            throw new Exception("Please enter" + someone + "post code", new Exception("6"));
                        }

                        // For someone else, the sender's FullName and ToName are also required and
                        // the client's record is left alone. Otherwise, changed details are copied
                        // into Base.Client and saved, and a failed save aborts with the server's
                        // message and no field flagged.
                        if (ForSomeoneElse)
                        {
                            if (string.IsNullOrEmpty(FullName))
                                throw new Exception("Please enter your name", new Exception("7"));

                            if (string.IsNullOrEmpty(ToName))
                                throw new Exception("Please enter the recipient's name", new Exception("8"));
                        }

                        else if (HasDataChanged())
                        {
                            Base.Client.Address1 = AddressLine1;
                            Base.Client.Address2 = AddressLine2;
                            Base.Client.Town = Town;
                            Base.Client.County = County;
                            Base.Client.Postcode = PostCode;

                            var result = await ClientDataAPIService.API_UpdateClient(Base.Client);
                            if (!result.Success)
                                throw new Exception(result.Message);
                        }

                        // A postal card is never emailed, so ShouldSend is false; Transfer records
                        // whether the card is for someone else.
                        Basket_GiftCard basketData = new Basket_GiftCard()
                        {
                            Transfer = ForSomeoneElse,
                            GiftCard = GiftCard,
                            SendEGC = new Basket_GiftCardSendEGC()
                            {
                                ShouldSend = false
                            },
                            Address = new Basket_GiftCardAddress()
                            {
                                FirstName = FirstName,
                                LastName = LastName,
                                Address1 = AddressLine1,
                                Address2 = AddressLine2,
                                Town = Town,
                                County = County,
                                Postcode = PostCode
                            }
                        };

                        Base.Basket.Add(basketData);
                        Base.Basket.Data.IsKlarnaPayment = paymentMethod == "klarna";
                        Purchasing?.Invoke(null, new BuySingleItemActionArgs()
                        {
                            Success = true,
                            Type = MakePaymentType.GiftCard,
                            IsStripeExpressPayment = isStripeExpressPayment
                        });
                    }

                    // Runs after the postal block rather than in place of it; Init never sets both
                    // flags at once.
                    if (EGC)
                    {
                        if (string.IsNullOrEmpty(Username))
                        {
                            throw new Exception("Please enter your email", new Exception("9"));
                        }

                        if (ForSomeoneElse)
                        {
                            if (string.IsNullOrEmpty(ToEmail))
                            {
                                throw new Exception("Please enter the recipient's email", new Exception("10"));
                            }

                            if (string.IsNullOrEmpty(ToName))
                            {
                                throw new Exception("Please enter the recipient's name", new Exception("11"));
                            }
                        }

                        else if (HasDataChanged())
                        {
                            Base.Client.Email = Username;

                            var result = await ClientDataAPIService.API_UpdateClient(Base.Client);
                            if (!result.Success)
                                throw new Exception(result.Message);
                        }

                        // The card is emailed on only when it is for someone else, using ToEmail,
                        // FullName as the sender, Message and ToName. The address fields are
                        // copied from the form whatever they contain.
                        Basket_GiftCard basketData = new Basket_GiftCard()
                        {
                            GiftCard = GiftCard,
                            Transfer = ForSomeoneElse,
                            SendEGC = new Basket_GiftCardSendEGC()
                            {
                                ShouldSend = ForSomeoneElse,
                                EmailAddress = ToEmail,
                                Fromname = FullName,
                                Message = Message,
                                Toname = ToName
                            },

                            Address = new Basket_GiftCardAddress()
                            {
                                FirstName = FirstName,
                                LastName = LastName,
                                Address1 = AddressLine1,
                                Address2 = AddressLine2,
                                Town = Town,
                                County = County,
                                Postcode = PostCode
                            }
                        };

                        Base.Basket.Add(basketData);
                        Base.Basket.Data.IsKlarnaPayment = paymentMethod == "klarna";
                        Purchasing?.Invoke(null, new BuySingleItemActionArgs()
                        {
                            Success = true,
                            Type = MakePaymentType.GiftCard,
                            IsStripeExpressPayment = isStripeExpressPayment
                        });
                    }
                }

                else if (Course != null)
                {
                    // A course needs only the email. There is no for-someone-else branch here, so
                    // the client is saved whenever any compared field differs, with only Email
                    // copied across.
                    if (string.IsNullOrEmpty(Username))
                    {
                        throw new Exception("Please enter your email", new Exception("9"));
                    }

                    if (HasDataChanged())
                    {
                        Base.Client.Email = Username;

                        var result = await ClientDataAPIService.API_UpdateClient(Base.Client);
                        if (!result.Success)
                            throw new Exception(result.Message);
                    }

                    // KlarnaCourse copies the salon's KlarnaPayments setting, whichever payment
                    // method was chosen.
                    Basket_CourseData basketData = new Basket_CourseData()
                    {
                        Course = Course,
                        KlarnaCourse = Base.CoreData.HomeSalon.Salon.KlarnaPayments
                    };

                    Base.Basket.Add(basketData);
                    Base.Basket.Data.IsKlarnaPayment = paymentMethod == "klarna";
                    Purchasing?.Invoke(null, new BuySingleItemActionArgs()
                    {
                        Success = true,
                        Type = MakePaymentType.Courses,
                        IsStripeExpressPayment = isStripeExpressPayment
                    });
                }
            }

            catch (Exception ex)
            {
                // Maps the inner exception's code back to a form field so the page can flag it.
                // These codes must stay in step with the throws above; "9" serves both the e-gift
                // and course email checks. API errors carry no inner exception, and any unlisted
                // code leaves the field as NONE.
                LoginFormFieldType fieldType = LoginFormFieldType.NONE;
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message == "1")
                        fieldType = LoginFormFieldType.Firstname;
                    else if (ex.InnerException.Message == "2")
                        fieldType = LoginFormFieldType.Lastname;
                    else if (ex.InnerException.Message == "3")
                        fieldType = LoginFormFieldType.Address1;
                    else if (ex.InnerException.Message == "4")
                        fieldType = LoginFormFieldType.Town;
                    else if (ex.InnerException.Message == "5")
                        fieldType = LoginFormFieldType.County;
                    else if (ex.InnerException.Message == "6")
                        fieldType = LoginFormFieldType.PostCode;
                    else if (ex.InnerException.Message == "7")
                        fieldType = LoginFormFieldType.GiftCardFromName;
                    else if (ex.InnerException.Message == "8")
                        fieldType = LoginFormFieldType.GiftCardToName;
                    else if (ex.InnerException.Message == "9")
                        fieldType = LoginFormFieldType.EGCUsername;
                    else if (ex.InnerException.Message == "10")
                        fieldType = LoginFormFieldType.EGCToEmail;
                    else if (ex.InnerException.Message == "11")
                        fieldType = LoginFormFieldType.EGCToName;
                }

                Purchasing?.Invoke(null, new BuySingleItemActionArgs()
                {
                    Success = false,
                    FieldType = fieldType,
                    Message = ex.Message
                });
            }

            finally
            {
                Loading = false;
            }
        }

        /// <summary>
        /// Compares the form to Base.Client field by field using string equality, so null against
        /// an empty string counts as a change.
        /// </summary>
        bool HasDataChanged()
        {
            if (Username != Base.Client.Email ||
                FirstName != Base.Client.FirstName ||
                LastName != Base.Client.LastName ||
                AddressLine1 != Base.Client.Address1 ||
                AddressLine2 != Base.Client.Address2 ||
                Town != Base.Client.Town ||
                County != Base.Client.County ||
                PostCode != Base.Client.Postcode)
                return true;

            return false;
        }
        
        /// <summary>
        /// Gift cards take their form from the GiftCardType setting; courses always use the email
        /// form. A logged-in client gets a prefilled form. A guest gets ShouldLogIn and neither
        /// form, so a gift card Purchase does nothing until Init runs again with a logged-in
        /// client.
        /// </summary>
        public void Init()
        {
            if (GiftCard != null)
            {
                switch (Base.CoreData.Settings.GiftCardType)
                {
                    case GiftCardType.eGiftCard:
                        EGC = true;
                        PostalGC = false;
                        break;

                    case GiftCardType.Postal:
                        EGC = false;
                        PostalGC = true;
                        break;

                    default:
                        EGC = false;
                        PostalGC = false;
                        break;
                }
            }

            else if (Course != null)
            {
                EGC = true;
                PostalGC = false;
                ForSomeoneElseVisible = false;
            }

            if (Base.Client.IsLoggedIn)
            {
                ShouldLogIn = false;
                Username = Base.Client.Email;

                // For someone else, FirstName and LastName come from splitting ToName and the
                // address fields are blanked. Otherwise the names and address come from the
                // client. FullName, the sender's name, is always the client's.
                if (ForSomeoneElse)
                    ToNameChanged();

                else
                {
                    FirstName = Base.Client.FirstName;
                    LastName = Base.Client.LastName;
                }

                Username = Base.Client.Email;
                FullName = Base.Client.FirstName + " " + Base.Client.LastName;
                AddressLine1 = !ForSomeoneElse ? Base.Client.Address1 : "";
                AddressLine2 = !ForSomeoneElse ? Base.Client.Address2 : "";
                Town = !ForSomeoneElse ? Base.Client.Town : "";
                County = !ForSomeoneElse ? Base.Client.County : "";
                PostCode = !ForSomeoneElse ? Base.Client.Postcode : "";
            }

            else
            {
                ShouldLogIn = true;
                EGC = false;
                PostalGC = false;
            }
        }

        /// <summary>
        /// True when the basket count is zero or below.
        /// </summary>
        public bool IsBasketEmpty()
        {
            return Base.Basket.GetCount() < 1;
        }

        string _PageTitle;
        public string PageTitle
        {
            get
            {
                return _PageTitle;
            }
            set
            {
                _PageTitle = value;
                OnPropertyChanged();
            }
        }

        string _FullName;
        public string FullName
        {
            get
            {
                return _FullName;
            }
            set
            {
                _FullName = value;
                OnPropertyChanged();
            }
        }

        string _ToName;
        public string ToName
        {
            get
            {
                return _ToName;
            }
            // Every set runs ToNameChanged and overwrites FirstName and LastName, whatever
            // ForSomeoneElse is.
            set
            {
                _ToName = value;
                OnPropertyChanged();

                ToNameChanged();
            }
        }

        /// <summary>
        /// Splits ToName at its last space: everything before it becomes FirstName and the rest
        /// LastName, both trimmed. "A B C" gives "A B" and "C". A single word fills only FirstName,
        /// and "A " gives "A" and an empty last name. An empty ToName leaves both names empty.
        /// </summary>
        void ToNameChanged()
        {
            FirstName = "";
            LastName = "";

            if (!string.IsNullOrEmpty(ToName))
            {
                // The total number of spaces is counted first so the second pass can tell when it
                // has reached the last one.
                int numberOfSpacesTotal = 0;
                foreach (var c in ToName)
                    if (c == ' ')
                        numberOfSpacesTotal++;

                int numberOfSpaces = 0;
                string firstname = "", lastname = "";

                foreach (var c in ToName)
                {
                    if (c == ' ')
                        numberOfSpaces++;

                    if (numberOfSpaces == 0)
                        firstname += c;

                    else
                    {
                        // A character counts toward the first name until the running count reaches
                        // the total. The last space and everything after it go to the last name,
                        // and Trim then removes that space.
                        if (numberOfSpaces < numberOfSpacesTotal)
                            firstname += c;

                        else
                            lastname += c;
                    }
                }

                FirstName = firstname.Trim();
                LastName = lastname.Trim();
            }
        }

        string _ToEmail;
        public string ToEmail
        {
            get
            {
                return _ToEmail;
            }
            set
            {
                _ToEmail = value;
                OnPropertyChanged();
            }
        }

        string _Message;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
                OnPropertyChanged();
            }
        }

        string _PurchaseBtnText;
        public string PurchaseBtnText
        {
            get
            {
                return _PurchaseBtnText;
            }
            set
            {
                _PurchaseBtnText = value;
                OnPropertyChanged();
            }
        }

        string _ItemImage;
        public string ItemImage
        {
            get
            {
                return _ItemImage;
            }
            // HasItemImage follows whether an image name or link is set; an empty or null value
            // clears it.
            set
            {
                _ItemImage = value;
                OnPropertyChanged();
                HasItemImage = !string.IsNullOrEmpty(value);
            }
        }

        string _TandCs;
        public string TandCs
        {
            get
            {
                return _TandCs;
            }
            set
            {
                _TandCs = value;
                OnPropertyChanged();
            }
        }

        string _CourseTitle;
        public string CourseTitle
        {
            get
            {
                return _CourseTitle;
            }
            set
            {
                _CourseTitle = value;
                OnPropertyChanged();
            }
        }

        bool _ForSomeoneElse;
        public bool ForSomeoneElse
        {
            get
            {
                return _ForSomeoneElse;
            }
            // Every set reruns Init, even when the value is unchanged, which re-prefills or blanks
            // the form fields and overwrites anything already typed.
            set
            {
                _ForSomeoneElse = value;
                OnPropertyChanged();
                Init();
            }
        }

        bool _PostalGC;
        public bool PostalGC
        {
            get
            {
                return _PostalGC;
            }
            // Together with EGC, chooses which validation and basket branch Purchase takes for a
            // gift card; only Init sets these two flags here.
            set
            {
                _PostalGC = value;
                OnPropertyChanged();
            }
        }

        bool _EGC;
        public bool EGC
        {
            get
            {
                return _EGC;
            }
            set
            {
                _EGC = value;
                OnPropertyChanged();
            }
        }

        bool _ShouldLogIn;
        public bool ShouldLogIn
        {
            get
            {
                return _ShouldLogIn;
            }
            // Set to true only by Init, when no client is logged in.
            set
            {
                _ShouldLogIn = value;
                OnPropertyChanged();
            }
        }

        bool _HasItemImage;
        public bool HasItemImage
        {
            get
            {
                return _HasItemImage;
            }
            set
            {
                _HasItemImage = value;
                OnPropertyChanged();
            }
        }

        bool _ForSomeoneElseVisible;
        public bool ForSomeoneElseVisible
        {
            get
            {
                return _ForSomeoneElseVisible;
            }
            set
            {
                _ForSomeoneElseVisible = value;
                OnPropertyChanged();
            }
        }

        bool _IsKlarnaEnabled;
        public bool IsKlarnaEnabled
        {
            get
            {
                return _IsKlarnaEnabled;
            }
            // Set only by the constructor, from the salon setting and the 30 price limit.
            set
            {
                _IsKlarnaEnabled = value;
                OnPropertyChanged();
            }
        }

        bool _CourseTitleVisible;
        public bool CourseTitleVisible
        {
            get
            {
                return _CourseTitleVisible;
            }
            // True for courses, where CourseTitle shows the course description; false for gift
            // cards.
            set
            {
                _CourseTitleVisible = value;
                OnPropertyChanged();
            }
        }
    }
}
