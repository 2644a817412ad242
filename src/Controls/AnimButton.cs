/*
 * Button that shrinks to 96% when pressed and returns to full size on release, each over 65 ms
 * with cubic easing. Its font ignores system scaling, and its text is shown upper-case.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using System;

namespace melvoza.Controls
{
    public class AnimButton : Button
    {
        public AnimButton()
        {
            this.FontAutoScalingEnabled = false;
            this.Pressed += AnimButton_Pressed;
            this.Released += AnimButton_Released;
        }

        private async void AnimButton_Released(object sender, EventArgs e)
        {
            await this.ScaleTo(1, 65, Easing.CubicInOut);
        }

        private async void AnimButton_Pressed(object sender, EventArgs e)
        {
            await this.ScaleTo(0.96, 65, Easing.CubicInOut);
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TextProperty.PropertyName)
            {
                // Assigning the upper-cased text runs this method once more; that pass stores an
                // equal value, so no further change is raised.
                this.Text = this.Text.ToUpper();
            }
        }

        
    }
}
