using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    public class InternalReviewViewModel : BaseViewModel
    {
        public InternalReviewViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        public EventHandler<BoolPlusString> FeedbackSent;
        public ICommand SendCommand { get; }
        string _Feedback;
        public string Feedback
        {
            get
            {
                return _Feedback;
            }
            set
            {
                _Feedback = value;
                OnPropertyChanged();
            }
        }

    }
}
