/*
 * Runs the in-app card payment for whatever the basket holds: the constructor fixes the payment
 * type and booking ID and builds the title from the amount. OnAppearing loads the client's saved
 * cards and raises SavedCardsChanged so the page can list them. MakePayment then either pays with
 * a saved card or first turns the details in Card into a token. It sends a gift card purchase
 * request or a general payment request. GetAmount and GetPaymentRequest read the shared basket on
 * Base, so the basket must already hold the item before any of these run.
 */
using melvoza.Models;
using melvoza.Services;
using melvoza.Services.Constants;
using System.Globalization;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class MakePaymentViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once in the constructor; it picks the amount, the request shape and which basket
        /// section is read.
        /// </summary>
        private readonly MakePaymentType Type;
        /// <summary>
        /// Used as the order ID only when no other case in GetPaymentRequest applies.
        /// </summary>
        private readonly string BookingID;

        public MakePaymentViewModel(EXAppViewModel basePageViewModel, MakePaymentType type, string bookingID) : base(basePageViewModel)
        {
            Type = type;
            BookingID = bookingID;
            // Starts empty so the list is never null before OnAppearing replaces it.
            SavedCards = new();

            double amount = GetAmount();
            // A positive amount of 25.5 gives "Pay " + currency + "25.50", because "F" with the
            // invariant culture uses two decimals; an amount of 0, as for a booking's bill, leaves
            // just "Pay".
            Title = "Pay" + (amount > 0 ? " " + AppConstants.GetCurrency() + amount.ToString("F", CultureInfo.InvariantCulture) : "");
        }

        public EventHandler SavedCardsChanged;
        public CardData Card { get; } = new();
        public List<API_SavedCard> SavedCards { get; set; }
        bool _SaveCard;
        public bool SaveCard
        {
            get
            {
                return _SaveCard;
            }
            set
            {
                _SaveCard = value;
                OnPropertyChanged();
            }
        }

        string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                OnPropertyChanged();
            }
        }

        public async Task OnAppearing()
        {
            // A null Cards list in the reply becomes an empty list, so listeners can enumerate
            // SavedCards without a null check.
            var cards = await RensanorAPIService.API_GetSavedCards(Base.Client.Cid);
            SavedCards = cards.Cards ?? new();
            SavedCardsChanged?.Invoke(this, EventArgs.Empty);
        }

        // pays with the saved card cardID, or else with the new card in Card
        public async Task<PaymentResult> MakePayment(string cardID)
        {
            string cardToken = "";
            // An empty cardID means a new card, so its number, expiry and CVC are first exchanged
            // for a token; a failed exchange returns the token call's message and nothing is
            // charged.
            if (string.IsNullOrEmpty(cardID))
            {
                var token = await RensanorAPIService.API_CreateCardToken(Card.CardNo, Card.Exp, Card.Cvc);
                if (!token.Success)
                    return new PaymentResult { Success = false, Message = token.Message };

                // On success the token call returns the token itself in its Message.
                cardToken = token.Message;
            }

            API_Generic_Response response;
            if (IsGiftCard())
            {
                response = await RensanorAPIService.API_BuyGiftCard(new APIRequest_BuyGiftCard
                {
                    ClientID = Base.Client.Cid,
                    GiftCardID = Base.Basket.Data.GiftCard.GiftCard.GCDenominationId,
                    StripeTokenID = cardToken,
                    CardID = cardID,
                    NewCard = string.IsNullOrEmpty(cardID),
                    SaveCard = SaveCard,
                    Address = Base.Basket.Data.GiftCard.Address
                });
            }
            else
            {
                response = await RensanorAPIService.API_MakePayment(GetPaymentRequest(cardToken, cardID));
            }

            // The status is compared in lower case, so "Success" and "SUCCESS" both count; a null
            // status counts as failure.
            bool success = response.Status?.ToLower() == "success";
            return new PaymentResult
            {
                Success = success,
                Message = success ? response.Data?.Message : response.Message,
                NavigateBack = !success && response.Type == 2
            };
        }

        // a gift card or a course is paid for the item in the basket (BuySingleItemPage puts it there)
        bool IsGiftCard() => (Type == MakePaymentType.GiftCard || Type == MakePaymentType.Courses) && Base.Basket.Data.Type == Basket_Type.GiftCard;

        /// <summary>
        /// True for either payment type when the basket holds a course; the basket's type, not the
        /// payment type, tells a course from a gift card.
        /// </summary>
        bool IsCourse() => (Type == MakePaymentType.GiftCard || Type == MakePaymentType.Courses) && Base.Basket.Data.Type == Basket_Type.Course;

        double GetAmount()
        {
            switch (Type)
            {
                case MakePaymentType.AppointmentDeposit:
                    // A missing DepositData gives 0, which leaves the title as plain "Pay".
                    return Base.Basket.Data.Appointments.DepositData?.DepositAmount ?? 0;
                case MakePaymentType.AppointmentFull:
                    return Base.Basket.Data.Appointments.DepositData?.FullAmount ?? 0;
                case MakePaymentType.SundriesOrder:
                    return Base.Basket.Data.Sundries.SundriesTotal.Total;
                default:
                    if (IsGiftCard())
                        return Base.Basket.Data.GiftCard.GiftCard.ActualValue;
                    if (IsCourse())
                        return Base.Basket.Data.Course.Course.DefaultPrice;
                    // a booking's bill: the hub knows its amount
                    return 0;
            }
        }

        APIRequest_MakePayment GetPaymentRequest(string cardToken, string cardID)
        {
            // A new card sends its token with NewCard true; a saved card sends its ID and an empty
            // token.
            var request = new APIRequest_MakePayment
            {
                ClientID = Base.Client.Cid,
                SalonID = Base.CoreData.HomeSalon.Salon.SalonID,
                StripeTokenID = cardToken,
                NewCard = string.IsNullOrEmpty(cardID),
                CardID = cardID,
                SaveCard = SaveCard,
                Amount = GetAmount().ToString("F", CultureInfo.InvariantCulture)
            };

            if (Type == MakePaymentType.AppointmentDeposit || Type == MakePaymentType.AppointmentFull)
            {
                var appointments = Base.Basket.Data.Appointments;
                // Every item shares the basket's selected day, formatted day first; each start
                // time is that day plus the item's own StartTimeString.
                string date = appointments.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                request.PromoCode = appointments.Promocode;
                request.Memo = appointments.Memo;
                request.SelectedOptions = new APIRequest_BookingBase
                {
                    SelectedOptions = new APIRequest_BookingSelectedItems
                    {
                        ClientID = Base.Client.Cid,
                        items = appointments.ApptItems.Select(x => new APIRequest_BookingItem
                        {
                            SalonID = request.SalonID,
                            ServiceID = x.ServiceID,
                            TeamMemberID = x.TeamMemberID,
                            SelectedDate = date,
                            StartDateTime = date + " " + x.StartTimeString,
                            RoomID = x.RoomID
                        }).ToList()
                    }
                };
            }
            else if (Type == MakePaymentType.SundriesOrder)
            {
                request.OrderID = Base.Basket.Data.Sundries.OrderID;
            }
            else if (IsCourse())
            {
                request.OrderID = Base.Basket.Data.Course.Course.CourseID;
            }
            else
            {
                // Reached for a booking's bill, and also for the GiftCard or Courses types when
                // the basket holds neither.
                request.OrderID = BookingID;
            }

            return request;
        }

        /// <summary>
        /// The new card's details, filled in by the page and read only when MakePayment gets no
        /// saved card ID.
        /// </summary>
        public class CardData
        {
            public string CardNo { get; set; }
            public string Exp { get; set; }
            public string Cvc { get; set; }
        }

        /// <summary>
        /// Adds NavigateBack to the success flag and message, telling the page to leave the payment
        /// screen after certain failures.
        /// </summary>
        public class PaymentResult : BoolPlusString
        {
            public bool NavigateBack { get; set; }
        }
    }
}
