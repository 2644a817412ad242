/*
 * A label whose font size stays fixed at the Large size that is read when each instance is
 * created.
 */
using melvoza.Services.Constants;
using System.Runtime.CompilerServices;

namespace melvoza.Controls
{
    public class StaticSizeLabel : Label
    {
        private readonly double originalSize = AppConstants.GetLabelFontSizes().Large;

        public StaticSizeLabel()
        {

        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Any other size is replaced at once and base is skipped. Setting the original size
            // raises this again, so only that matching change reaches base.
            if (propertyName == FontSizeProperty.PropertyName && FontSize != originalSize)
            {
                FontSize = originalSize;
                return;
            }

            base.OnPropertyChanged(propertyName);
        }
    }
}
