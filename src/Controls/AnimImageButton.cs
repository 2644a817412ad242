/*
 * Image button with the same press feedback as AnimButton: Pressed scales it to 96% and Released
 * scales it back to full size, each a 65 ms cubic ease.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using System;

namespace melvoza.Controls
{
    public class AnimImageButton : ImageButton
    {
        public AnimImageButton()
        {
            this.Pressed += AnimImageButton_Pressed;
            this.Released += AnimImageButton_Released;
        }

        private async void AnimImageButton_Released(object sender, EventArgs e)
        {
            await this.ScaleTo(1, 65, Easing.CubicInOut);
        }

        private async void AnimImageButton_Pressed(object sender, EventArgs e)
        {
            await this.ScaleTo(0.96, 65, Easing.CubicInOut);
        }

    }
}
