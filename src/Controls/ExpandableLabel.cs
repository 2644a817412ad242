/*
 * Shows a text cut to three lines, with a tappable label under it that switches between the
 * clipped and the full text. Expanded is the only state: the tap handler flips it and sets the
 * line limit, the wrapping and the button text together. The title setters read the flag too, so a
 * title set for the state not showing waits until the next toggle.
 */
namespace melvoza.Controls
{
    // a text shown in a few lines, with a button that shows it whole ("Read more") or collapses it again
    public class ExpandableLabel : ContentView
    {
        private const int CollapsedLines = 3;

        private readonly Label TextLabel;
        private readonly Label ButtonLabel;
        /// <summary>
        /// False at start, so the text starts collapsed; the button label shows no text until
        /// DefaultButtonTitle is set.
        /// </summary>
        private bool Expanded;

        public ExpandableLabel()
        {
            TextLabel = new Label() { MaxLines = CollapsedLines, LineBreakMode = LineBreakMode.TailTruncation };
            ButtonLabel = new Label() { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End };

            var toggleRec = new TapGestureRecognizer();
            toggleRec.Tapped += (s, e) =>
            {
                Expanded = !Expanded;
                // A MaxLines of -1 lifts the line limit; collapsing restores three lines with an
                // ellipsis at the end.
                TextLabel.MaxLines = Expanded ? -1 : CollapsedLines;
                TextLabel.LineBreakMode = Expanded ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation;
                ButtonLabel.Text = Expanded ? ExpandedButtonTitle : DefaultButtonTitle;
            };
            ButtonLabel.GestureRecognizers.Add(toggleRec);

            Content = new StackLayout()
            {
                Spacing = 5,
                Children = { TextLabel, ButtonLabel }
            };
        }

        public string Text { get => TextLabel.Text; set => TextLabel.Text = value; }

        public Color TextColor { get => TextLabel.TextColor; set => TextLabel.TextColor = value; }

        public double TextFontSize { get => TextLabel.FontSize; set => TextLabel.FontSize = value; }

        public TextType TextType { get => TextLabel.TextType; set => TextLabel.TextType = value; }

        public Color ButtonTextColor { get => ButtonLabel.TextColor; set => ButtonLabel.TextColor = value; }

        string _DefaultButtonTitle;
        public string DefaultButtonTitle
        {
            get => _DefaultButtonTitle;
            set
            {
                _DefaultButtonTitle = value;
                // Shown at once only while collapsed; otherwise the tap handler puts it on the
                // button when the text collapses.
                if (!Expanded) ButtonLabel.Text = value;
            }
        }

        string _ExpandedButtonTitle;
        public string ExpandedButtonTitle
        {
            get => _ExpandedButtonTitle;
            set
            {
                _ExpandedButtonTitle = value;
                if (Expanded) ButtonLabel.Text = value;
            }
        }
    }
}
