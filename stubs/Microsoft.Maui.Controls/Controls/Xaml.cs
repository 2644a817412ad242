// Stand-in for MAUI's value converter and markup extension contracts.
using System.Globalization;

namespace Microsoft.Maui.Controls
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace Microsoft.Maui.Controls.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }
}
