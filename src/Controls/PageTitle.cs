/*
 * Title bar for pages: a padded Border wrapping one bold, centred label whose text mirrors the
 * bindable Text property. Changes to Text and IsJALMETRAMainPageTitle are applied to the label on
 * the main thread; the bar is hidden when the text is empty, and the text is upper-cased for some
 * accounts. Background and font size start from per-account settings in the constructor.
 */
using Microsoft.Maui;
using System;
using melvoza.Services.Constants;

namespace melvoza.Controls
{
    public class PageTitle : Border
    {
        /// <summary>
        /// When true, the label uses the Large font instead of Medium; the default is false.
        /// </summary>
        public static readonly BindableProperty IsJALMETRAMainPageTitleProperty =
           BindableProperty.Create(nameof(IsJALMETRAMainPageTitle), typeof(bool), typeof(PageTitle), false, BindingMode.OneWay);
        public bool IsJALMETRAMainPageTitle
        {
            get { return (bool)GetValue(IsJALMETRAMainPageTitleProperty); }
            set { SetValue(IsJALMETRAMainPageTitleProperty, value); }
        }

        /// <summary>
        /// Two-way bindable text. Its default is an empty string, so a new title stays hidden until
        /// text arrives.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PageTitle), string.Empty, BindingMode.TwoWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TextProperty.PropertyName)
            {
                // Queued on the main thread so the label is only changed there, whichever thread
                // set Text.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Null or empty text hides the bar. hob-prefixed accounts and sak003 get the
                    // title upper-cased, and ots002 switches to the Background colour when the
                    // bar's background equals TextOnBackground.
                    this.IsVisible = !string.IsNullOrEmpty(Text);
                    TitleLabel.Text = ((App.AccountCode.StartsWith("hob")) || App.AccountCode == "sak003") ? Text.ToUpper() : Text;
                    TitleLabel.TextColor = App.AccountCode == "ots002" && this.BackgroundColor == AppConstants.GetColors().TextOnBackground ? AppConstants.GetColors().Background : AppConstants.GetColors().TextOnPrimary;

                });

            }
            if (propertyName == IsJALMETRAMainPageTitleProperty.PropertyName)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    TitleLabel.FontSize = IsJALMETRAMainPageTitle ? AppConstants.GetLabelFontSizes().Large : AppConstants.GetLabelFontSizes().Medium;

                });

            }
            // Runs for every property, including BackgroundColor, so for ots002 the text colour
            // also follows later background changes, not only text changes.
            if (App.AccountCode == "ots002" && this.BackgroundColor == AppConstants.GetColors().TextOnBackground)
            {
                TitleLabel.TextColor = AppConstants.GetColors().Background;
            }
        }
        /// <summary>
        /// Set in the constructor and afterwards changed only through OnPropertyChanged.
        /// </summary>
        private Label TitleLabel;

        public PageTitle()
        {

            this.BackgroundColor = App.AccountCode == "gam002" ? AppConstants.GetColors().Primary : AppConstants.GetColors().Title;
            this.Padding = new Thickness(5);
            // Text still holds its empty default here, so the bar starts hidden.
            this.IsVisible = !string.IsNullOrEmpty(Text);
            // The negative top margin pulls the bar up one unit over whatever sits above it.
            this.Margin = new Thickness(0, -1, 0, 0);
            var label = new Label()
            {
                Text = Text,
                TextColor = AppConstants.GetColors().TextOnPrimary,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = AppConstants.GetFonts().Bold,
                FontSize = AppConstants.GetLabelFontSizes().Medium
            };
            this.Content = label;
            TitleLabel = label;
            // hab002 starts with the Large size, but a later IsJALMETRAMainPageTitle change resets
            // it to Large or Medium.
            if(App.AccountCode == "hab002")
            {
                TitleLabel.FontSize = AppConstants.GetLabelFontSizes().Large;
            }
        }
    }
}
