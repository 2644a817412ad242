using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class MakePaymentViewModel : BaseViewModel
    {
        public MakePaymentViewModel(EXAppViewModel basePageViewModel, MakePaymentType type, string bookingID) : base(basePageViewModel)
        {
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

        public Task OnAppearing() => throw new NotImplementedException();
        public Task<PaymentResult> MakePayment(string cardID) => throw new NotImplementedException();
        public class CardData
        {
            public string CardNo { get; set; }
            public string Exp { get; set; }
            public string Cvc { get; set; }
        }

        public class PaymentResult : BoolPlusString
        {
            public bool NavigateBack { get; set; }
        }
    }
}
