// Stand-in for MAUI's core value types and enums (Microsoft.Maui, Microsoft.Maui.Controls, Microsoft.Maui.Layouts).
using System.Globalization;

namespace Microsoft.Maui
{
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;
        public static Thickness Zero => new(0);
        public static implicit operator Thickness(double uniformSize) => new(uniformSize);
        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }

    public struct CornerRadius : IEquatable<CornerRadius>
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
        { TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight; }
        public double TopLeft { get; }
        public double TopRight { get; }
        public double BottomLeft { get; }
        public double BottomRight { get; }
        public static implicit operator CornerRadius(double uniformRadius) => new(uniformRadius);
        public bool Equals(CornerRadius o) => TopLeft == o.TopLeft && TopRight == o.TopRight && BottomLeft == o.BottomLeft && BottomRight == o.BottomRight;
        public override bool Equals(object obj) => obj is CornerRadius c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength : IEquatable<GridLength>
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        /// <summary>
        /// There is no range check here. MAUI's GridLength throws an ArgumentException for a
        /// negative or NaN value, but this stub stores any double, so a negative width goes through
        /// without error.
        /// </summary>
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public static readonly GridLength Auto = new(1, GridUnitType.Auto);
        public static readonly GridLength Star = new(1, GridUnitType.Star);
        public static implicit operator GridLength(double absoluteValue) => new(absoluteValue);
        public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public override string ToString() => IsAuto ? "Auto" : IsStar ? $"{Value}*" : Value.ToString(CultureInfo.InvariantCulture);
    }

    public enum TextAlignment { Start, Center, End, Justify }
    public enum Aspect { AspectFit, AspectFill, Fill, Center }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum ScrollBarVisibility { Default, Always, Never }
    /// <summary>
    /// MAUI marks FontAttributes as Flags, but this stub enum lacks that attribute. Bold | Italic
    /// still has the value 3, but it prints as "3" rather than "Bold, Italic".
    /// </summary>
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum TextType { Text, Html }

    public readonly struct Font
    {
        public string Family { get; init; }
        public double Size { get; init; }
        public static Font OfSize(string name, double size) => new() { Family = name, Size = size };
    }

    /// <summary>An easing curve; animations end at once here, so only its identity matters.</summary>
    public class Easing
    {
        readonly Func<double, double> func;
        public Easing(Func<double, double> easingFunc) => func = easingFunc;
        public double Ease(double v) => func(v);
        public static readonly Easing Linear = new(x => x);
        public static readonly Easing SinIn = new(x => 1 - Math.Cos(x * Math.PI / 2));
        public static readonly Easing SinOut = new(x => Math.Sin(x * Math.PI / 2));
        public static readonly Easing SinInOut = new(x => -Math.Cos(Math.PI * x) / 2 + 0.5);
        public static readonly Easing CubicIn = new(x => x * x * x);
        public static readonly Easing CubicOut = new(x => Math.Pow(x - 1, 3) + 1);
        public static readonly Easing CubicInOut = new(x => x < 0.5 ? 4 * x * x * x : Math.Pow(2 * x - 2, 3) / 2 + 1);
        public static readonly Easing BounceIn = new(x => 1 - BounceOut.Ease(1 - x));
        public static readonly Easing BounceOut = new(x => x < 1 / 2.75 ? 7.5625 * x * x : x < 2 / 2.75 ? 7.5625 * (x -= 1.5 / 2.75) * x + .75 : x < 2.5 / 2.75 ? 7.5625 * (x -= 2.25 / 2.75) * x + .9375 : 7.5625 * (x -= 2.625 / 2.75) * x + .984375);
        public static readonly Easing SpringIn = new(x => x * x * ((1.70158 + 1) * x - 1.70158));
        public static readonly Easing SpringOut = new(x => (x - 1) * (x - 1) * ((1.70158 + 1) * (x - 1) + 1.70158) + 1);
    }
}

namespace Microsoft.Maui.Controls
{
    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }
        public static readonly LayoutOptions Start = new(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new(LayoutAlignment.Fill, true);
        public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions l && Equals(l);
        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
    }

    public enum StackOrientation { Vertical, Horizontal }
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    [Flags] public enum SwipeDirection { Right = 1, Left = 2, Up = 4, Down = 8 }
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum ReturnType { Default, Done, Go, Next, Search, Send }

    public class Keyboard
    {
        readonly string name;
        Keyboard(string name) => this.name = name;
        public static Keyboard Default { get; } = new("Default");
        public static Keyboard Email { get; } = new("Email");
        public static Keyboard Numeric { get; } = new("Numeric");
        public static Keyboard Telephone { get; } = new("Telephone");
        public static Keyboard Text { get; } = new("Text");
        public static Keyboard Chat { get; } = new("Chat");
        public static Keyboard Url { get; } = new("Url");
        public static Keyboard Plain { get; } = new("Plain");
        public override string ToString() => name;
    }
}

namespace Microsoft.Maui.Layouts
{
    public enum FlexDirection { Row, RowReverse, Column, ColumnReverse }
    public enum FlexJustify { Start = 1, Center, End, SpaceBetween, SpaceAround, SpaceEvenly }
    public enum FlexAlignItems { Stretch, Center, Start, End }
    public enum FlexAlignContent { Stretch, Center, Start, End, SpaceBetween, SpaceAround, SpaceEvenly }
    public enum FlexWrap { NoWrap, Wrap, Reverse }
}
