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

        protected override void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            if (propertyName == FontSizeProperty.PropertyName)
            {
                FontSize = originalSize;
                return;
            }

            base.OnPropertyChanging(propertyName);
        }
    }
}
