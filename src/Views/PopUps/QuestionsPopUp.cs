/*
 * Asks each question with a Yes/No pair, in Sequence order, and reports whether every answer given
 * matches the question's expected Answer. Each tap records the answer on the question object,
 * moves the highlight and re-checks whether any question is still unanswered. Continue is enabled
 * only when none is; it then removes the popup and raises Answered with the result. Tapping
 * outside the card doesn't close the popup.
 */
using melvoza.Controls;
using melvoza.Models;
using melvoza.Services.Constants;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;

namespace melvoza.Views.PopUps
{
    /// <summary>The salon's skin-test questions, each answered yes or no; Continue closes the popup and raises Answered(true) only when every answer is the expected one.</summary>
    public class QuestionsPopUp : Mopups.Pages.PopupPage
    {
        public event EventHandler<bool> Answered;

        public QuestionsPopUp(List<APIQuestion> questions)
        {
            CloseWhenBackgroundIsClicked = false;
            BackgroundColor = Color.FromArgb("#80000000");

            var colors = AppConstants.GetColors();
            var continueBtn = PopUpCard.Button("Continue", true);
            // With an empty question list no answer is ever given, so Continue stays disabled.
            continueBtn.IsEnabled = false;
            continueBtn.Clicked += async (s, e) =>
            {
                await MopupService.Instance.RemovePageAsync(this);
                // The check runs over the same question objects the buttons updated; expected yes,
                // no answered yes, yes gives false.
                Answered?.Invoke(this, questions.All(x => x.UserAnswer == x.Answer));
            };

            var stack = new StackLayout { Spacing = 15 };
            stack.Add(new PageTitle { Text = "Before you continue" });
            // Sequence order affects only the display; the result check doesn't depend on it.
            foreach (var question in questions.OrderBy(x => x.Sequence))
            {
                // Every question starts unanswered whatever flag it came with. UserAnswer isn't
                // cleared, but Continue can't be enabled until a tap has overwritten each one.
                question.NotAnswered = true;
                var yes = PopUpCard.Button("Yes", false);
                var no = PopUpCard.Button("No", false);
                void Answer(bool answer)
                {
                    question.UserAnswer = answer;
                    question.NotAnswered = false;
                    // The chosen button takes the button colours and the other the background
                    // colours, so a changed answer moves the highlight.
                    yes.BackgroundColor = answer ? colors.Button : colors.Background;
                    yes.TextColor = answer ? colors.TextOnButton : colors.TextOnBackground;
                    no.BackgroundColor = answer ? colors.Background : colors.Button;
                    no.TextColor = answer ? colors.TextOnBackground : colors.TextOnButton;
                    continueBtn.IsEnabled = questions.All(x => !x.NotAnswered);
                }
                yes.Clicked += (s, e) => Answer(true);
                no.Clicked += (s, e) => Answer(false);

                var answers = new Grid { ColumnSpacing = 10, ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition() } };
                answers.Add(yes, 0, 0);
                answers.Add(no, 1, 0);
                stack.Add(new Label
                {
                    Text = question.Question,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = colors.TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular,
                    FontSize = AppConstants.GetLabelFontSizes().Medium
                });
                stack.Add(answers);
            }
            stack.Add(continueBtn);

            Content = new Border
            {
                Margin = new Thickness(30),
                Padding = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = colors.Background,
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
                Content = new ScrollView { Content = stack }
            };
        }
    }
}
