/*
 * Holds three XAML value converters that are also markup extensions, so each can be written inline
 * in a binding without being declared as a resource. Only the colour converter works in both
 * directions; the other two throw in ConvertBack.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace melvoza.Converters
{
    public class ColorToHexConverter : IValueConverter, IMarkupExtension
    {
        /// <summary>
        /// Casts value straight to Color, so a null or non-Color value throws instead of producing
        /// a default string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => ((Color)value).ToHex();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Color.FromArgb((string)value);

        /// <summary>
        /// Returns this same instance, so XAML markup uses the extension object itself as the
        /// converter.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    public class HasIntValueConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True only for negative numbers: -1 gives true, while 0 and 5 both give false.
            return (int)value < 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    public class IntToStringConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((int)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
