/*
 * Sends the client's feedback text through the shared view model and hands the result to
 * FeedbackSent.
 */
using melvoza.Models;
using System.Windows.Input;

namespace melvoza.ViewModels
{
    /// <summary>The private feedback of a client who was not happy (thumbs down): their comments, sent to the salon.</summary>
    public class InternalReviewViewModel : BaseViewModel
    {
        public InternalReviewViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            SendCommand = new Command(async () =>
            {
                Loading = true;
                // Feedback is passed exactly as typed, and is null if the client wrote nothing.
                BoolPlusString result = await Base.LeaveFeedback(1, Feedback);
                // Loading is cleared before FeedbackSent, so a handler that shows a message or
                // closes the page finds the page idle.
                Loading = false;
                FeedbackSent?.Invoke(this, result);
            });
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
