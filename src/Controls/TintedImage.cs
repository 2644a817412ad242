/*
 * An image that recolours its source by attaching the toolkit's IconTintColorBehavior with Colour.
 * The tint is re-applied when Colour, Source or ShouldTint changes, and setting ShouldTint to
 * false removes it so the image shows untinted.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Runtime.CompilerServices;

namespace melvoza.Controls;
    public class TintedImage : Image
    {
        public static readonly BindableProperty ColourProperty = BindableProperty.Create
            (nameof(Colour), typeof(Color), typeof(TintedImage), Colors.Red, BindingMode.TwoWay);
        public Color Colour
        {
            get => (Color)GetValue(ColourProperty);
            set => SetValue(ColourProperty, value);
        }
        public static readonly BindableProperty ShouldTintProperty = BindableProperty.Create
            (nameof(ShouldTint), typeof(bool), typeof(TintedImage), true, BindingMode.TwoWay);
        public bool ShouldTint
        {
            get => (bool)GetValue(ShouldTintProperty);
            set => SetValue(ShouldTintProperty, value);
        }

        public TintedImage()
        {
            Aspect = Aspect.AspectFit;
        }
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Operator precedence groups this as (Colour changed, or Source changed while Colour
            // is explicitly set), and Source must be non-null. A new source alone does not tint
            // while Colour still holds only its red default.
            if ((propertyName == ColourProperty.PropertyName || propertyName == SourceProperty.PropertyName && IsSet(ColourProperty)) && Source != null)
            {
                Tint();
            }
            if (propertyName == ShouldTintProperty.PropertyName && Source != null)
            {
                Tint();
            }
        }
        internal void Tint()
        {
            // A fully transparent Colour with ShouldTint true skips both branches and leaves the
            // current behaviours in place.
            if (Colour.Alpha > 0 && ShouldTint)
            {
                // Clearing first keeps a single tint behaviour attached, but it also drops any
                // other behaviours on this image.
                Behaviors.Clear();
                Behaviors.Add(new IconTintColorBehavior
                {
                    TintColor = Colour,
                });
            }
            else if (!ShouldTint)
            {
                Behaviors.Clear();
            }
        }
    }
