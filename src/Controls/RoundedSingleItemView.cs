/*
 * Card for a single gift card or course: a white, rounded, shadowed Border with an image on the
 * left and the value plus an optional name on the right. Its height is half the requested width,
 * so the image fills a square. When clickable, a tap bounces the card and raises GCClicked or
 * CourseClicked with the matching object from the data. An info icon, shown only when there is a
 * description, opens that description in an AlertPopup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Mopups.Pages;
using Mopups.Services;
using melvoza.Views.PopUps;
using melvoza.Services.Constants;
namespace melvoza.Controls
{
    public class RoundedSingleItemView : Border
    {
        /// <summary>
        /// Raised with this view as sender and data.GiftCard, only for GIFTCARD data.
        /// </summary>
        public EventHandler<melvoza.Models.API_SalonGiftCard> GCClicked;
        /// <summary>
        /// Raised with this view as sender and data.Course, only for COURSE data.
        /// </summary>
        public EventHandler<melvoza.Models.APICourse> CourseClicked;
        public RoundedSingleItemView(RoundedSingleItemData data, double size, bool clickable = true)
        {
            this.BackgroundColor = Colors.White;
            this.Padding = new Thickness(0);
            this.StrokeThickness = 0;
            this.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = 10
            };
            this.Shadow = new Shadow
            {
                Opacity = 0.2f,
                Offset = new Point(10, 10),
                Brush = Colors.Black
            };
            this.WidthRequest = size;
            this.VerticalOptions = LayoutOptions.Start;
            this.Margin = new Thickness(0,0,0,15);
            // Height is half of size. For example, with size 300 the card is 300 by 150 and the
            // image column is 150 wide, giving a square image.
            this.HeightRequest = size * 0.5;

            var grid = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = size * 0.5 },
                    new ColumnDefinition {Width = GridLength.Star}
                }
            };
            var textContainer = new Grid { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, RowDefinitions = { new RowDefinition { Height = GridLength.Auto } } };
            var valueLabel = new Label
            {
                FontSize = AppConstants.GetLabelFontSizes().Large,
                FontFamily = AppConstants.GetFonts().Bold,
                TextColor = AppConstants.GetColors().TextOnBackground,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = data.Value,
            };
            // These sizes override the Large size set above. A GIFTCARD value without
            // GCHasDifferentValues gets 50 below 7 characters (for example "50.00") and 42 from 7
            // characters up. A GIFTCARD with GCHasDifferentValues gets 30, and every other type
            // gets 20.
            if (data.Type == RoundedSingleItemDataType.GIFTCARD && !data.GCHasDifferentValues)
            {
                valueLabel.FontSize = data.Value.Length < 7 ? 50 : 42;
            }
            else if (data.Type == RoundedSingleItemDataType.GIFTCARD)
            {
                valueLabel.FontSize = 30;
            }
            else
            {
                valueLabel.FontSize = 20;
            }
            textContainer.Add(valueLabel, 0, 0);
            // The name row is added only when a name exists; otherwise the value sits alone in the
            // centred container.
            if (!string.IsNullOrEmpty(data.Name))
            {
                var nameLabel = new Label
                {
                    FontSize = AppConstants.GetLabelFontSizes().Medium,
                    FontFamily = AppConstants.GetFonts().Regular,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = data.Name,
                };
                textContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                textContainer.Add(nameLabel, 0, 1);
            }
            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFill,
                HeightRequest = size * 0.5,
                WidthRequest = size *  0.5,
                Source = data.ImageSrc,
            };
            grid.Add(image, 0, 0);
            grid.Add(textContainer, 1, 0);
            // The info icon needs both a description and a clickable card. It sits in the text
            // column's bottom-right corner, 10 units in from each edge.
            if (!string.IsNullOrEmpty(data.Description) & clickable)
            {
            
                var infoIcon = new TintedImage()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 22,
                    WidthRequest = 22,
                    Margin = new Thickness(0 , 0, 10, 10),
                    
                    Source = "info_crc",
                    Colour = AppConstants.GetColors().TextOnBackground,
                    ShouldTint = true,
                };
                var infTapEvent = new TapGestureRecognizer();
                // The icon's own tap pushes a popup with the description and an Ok button through
                // MopupService.
                infTapEvent.Tapped += async (s, e) =>
                {
                    await MopupService.Instance.PushAsync(new AlertPopup(data.Description, "Ok"));
                };
                infoIcon.GestureRecognizers.Add(infTapEvent);
                grid.Add(infoIcon,1,0);
            }
            this.Content = grid;

            // Cards that are not clickable get no tap handling at all.
            if (clickable)
            {
                var tapEvent = new TapGestureRecognizer();
                // Bounce first, then raise the event for the data type; types other than GIFTCARD
                // and COURSE bounce but raise nothing.
                tapEvent.Tapped += async (s, e) =>
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);
                    if (data.Type == RoundedSingleItemDataType.GIFTCARD)
                    {
                        GCClicked?.Invoke(this, data.GiftCard);
                    } else if (data.Type == RoundedSingleItemDataType.COURSE)
                    {
                        CourseClicked?.Invoke(this, data.Course);
                    }
                };
                this.GestureRecognizers.Add(tapEvent);
            }
        }
    }
}
