// Stand-in for MAUI's layouts and content holders: Layout, Grid, StackLayout, FlexLayout, ContentView, ScrollView,
// RefreshView, Border, Frame. They hold and hand on their children; they do no measuring or arranging.
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Controls.Shapes;

namespace Microsoft.Maui.Controls
{
    [ContentProperty(nameof(Children))]
    public abstract class Layout : View, IPadding
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<Layout, Thickness>(nameof(Padding));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Of<Layout, bool>(nameof(IsClippedToBounds));

        protected Layout() => Children = new ElementChildren<IView>(this);

        public IList<IView> Children { get; }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public int Count => Children.Count;
        public IView this[int index] { get => Children[index]; set => Children[index] = value; }

        public void Add(IView child) => Children.Add(child);
        public void Insert(int index, IView child) => Children.Insert(index, child);
        public bool Remove(IView child) => Children.Remove(child);
        public void RemoveAt(int index) => Children.RemoveAt(index);
        public void Clear() => Children.Clear();
        public bool Contains(IView child) => Children.Contains(child);
        public int IndexOf(IView child) => Children.IndexOf(child);

        public override IEnumerable<Element> ContentChildren => Children.OfType<Element>();
    }

    public class StackBase : Layout
    {
        public static readonly BindableProperty SpacingProperty = BindableProperty.Of<StackBase, double>(nameof(Spacing));
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public class StackLayout : StackBase
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Of<StackLayout, StackOrientation>(nameof(Orientation));
        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    public class VerticalStackLayout : StackBase { }
    public class HorizontalStackLayout : StackBase { }

    public class FlexLayout : Layout
    {
        public static readonly BindableProperty DirectionProperty = BindableProperty.Of<FlexLayout, Microsoft.Maui.Layouts.FlexDirection>(nameof(Direction));
        public static readonly BindableProperty JustifyContentProperty = BindableProperty.Of<FlexLayout, Microsoft.Maui.Layouts.FlexJustify>(nameof(JustifyContent), Microsoft.Maui.Layouts.FlexJustify.Start);
        public static readonly BindableProperty AlignItemsProperty = BindableProperty.Of<FlexLayout, Microsoft.Maui.Layouts.FlexAlignItems>(nameof(AlignItems));
        public static readonly BindableProperty AlignContentProperty = BindableProperty.Of<FlexLayout, Microsoft.Maui.Layouts.FlexAlignContent>(nameof(AlignContent));
        public static readonly BindableProperty WrapProperty = BindableProperty.Of<FlexLayout, Microsoft.Maui.Layouts.FlexWrap>(nameof(Wrap));
        public Microsoft.Maui.Layouts.FlexDirection Direction { get => (Microsoft.Maui.Layouts.FlexDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
        public Microsoft.Maui.Layouts.FlexJustify JustifyContent { get => (Microsoft.Maui.Layouts.FlexJustify)GetValue(JustifyContentProperty); set => SetValue(JustifyContentProperty, value); }
        public Microsoft.Maui.Layouts.FlexAlignItems AlignItems { get => (Microsoft.Maui.Layouts.FlexAlignItems)GetValue(AlignItemsProperty); set => SetValue(AlignItemsProperty, value); }
        public Microsoft.Maui.Layouts.FlexAlignContent AlignContent { get => (Microsoft.Maui.Layouts.FlexAlignContent)GetValue(AlignContentProperty); set => SetValue(AlignContentProperty, value); }
        public Microsoft.Maui.Layouts.FlexWrap Wrap { get => (Microsoft.Maui.Layouts.FlexWrap)GetValue(WrapProperty); set => SetValue(WrapProperty, value); }
    }

    public abstract class DefinitionBase : BindableObject { }

    public sealed class RowDefinition : DefinitionBase
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Of<RowDefinition, GridLength>(nameof(Height), GridLength.Star);
        public RowDefinition() { }
        public RowDefinition(GridLength height) => Height = height;
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public sealed class ColumnDefinition : DefinitionBase
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Of<ColumnDefinition, GridLength>(nameof(Width), GridLength.Star);
        public ColumnDefinition() { }
        public ColumnDefinition(GridLength width) => Width = width;
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    public class DefinitionCollection<T> : Collection<T> where T : DefinitionBase
    {
        public DefinitionCollection() { }
        public DefinitionCollection(params T[] definitions) { foreach (var d in definitions) Add(d); }
    }

    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition>
    {
        public RowDefinitionCollection() { }
        public RowDefinitionCollection(params RowDefinition[] definitions) : base(definitions) { }
    }

    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition>
    {
        public ColumnDefinitionCollection() { }
        public ColumnDefinitionCollection(params ColumnDefinition[] definitions) : base(definitions) { }
    }

    public class Grid : Layout
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Of<Grid, double>(nameof(RowSpacing));
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Of<Grid, double>(nameof(ColumnSpacing));

        public RowDefinitionCollection RowDefinitions { get; set; } = new();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new();
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

        public void Add(IView view, int column = 0, int row = 0)
        {
            if (view is BindableObject b) { SetColumn(b, column); SetRow(b, row); }
            Children.Add(view);
        }

        public void AddWithSpan(IView view, int row = 0, int column = 0, int rowSpan = 1, int columnSpan = 1)
        {
            if (view is BindableObject b) { SetRow(b, row); SetColumn(b, column); SetRowSpan(b, rowSpan); SetColumnSpan(b, columnSpan); }
            Children.Add(view);
        }

        public void SetRow(IView view, int row) => SetRow((BindableObject)view, row);
        public void SetColumn(IView view, int column) => SetColumn((BindableObject)view, column);
        public void SetRowSpan(IView view, int span) => SetRowSpan((BindableObject)view, span);
        public void SetColumnSpan(IView view, int span) => SetColumnSpan((BindableObject)view, span);

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

        /// <summary>A child's width: its columns' absolute widths when the grid gives them, else a share of the grid.</summary>
        internal override double ColumnWidthFor(VisualElement child)
        {
            if (ColumnDefinitions.Count == 0 || Width < 0) return Width;
            var column = Math.Min(GetColumn(child), ColumnDefinitions.Count - 1);
            var span = Math.Max(1, Math.Min(GetColumnSpan(child), ColumnDefinitions.Count - column));
            var available = Width - Padding.HorizontalThickness - ColumnSpacing * (ColumnDefinitions.Count - 1);
            var absolute = ColumnDefinitions.Where(c => c.Width.IsAbsolute).Sum(c => c.Width.Value);
            var stars = ColumnDefinitions.Where(c => c.Width.IsStar).Sum(c => c.Width.Value);
            var autos = ColumnDefinitions.Count(c => c.Width.IsAuto);
            // Auto columns take an even share of the width left after absolute columns (half of it
            // when star columns exist, the stars splitting the other half), not a size measured
            // from their content as in MAUI. For example, a grid 300 wide with no padding or
            // spacing and columns Auto and Star gives 300 × 0.5 = 150 to each.
            double widthOf(ColumnDefinition c) => c.Width.IsAbsolute ? c.Width.Value
                : c.Width.IsStar ? Math.Max(0, available - absolute) * c.Width.Value / Math.Max(stars, 1) * (autos > 0 ? 0.5 : 1)
                : stars > 0 ? Math.Max(0, available - absolute) * 0.5 / autos : Math.Max(0, available - absolute) / autos;
            return ColumnDefinitions.Skip(column).Take(span).Sum(widthOf) + ColumnSpacing * (span - 1) + Padding.HorizontalThickness;
        }
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : View, IPadding
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Of<ContentView, View>(nameof(Content), null, (v, o, n) => v.ContentChanged(o, n));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<ContentView, Thickness>(nameof(Padding));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public override IEnumerable<Element> ContentChildren => Content == null ? Enumerable.Empty<Element>() : new[] { Content };
        void ContentChanged(View old, View now) { ReleaseChild(old); AdoptChild(now); }
    }

    [ContentProperty(nameof(Content))]
    public class Border : View, IPadding
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Of<Border, View>(nameof(Content), null, (v, o, n) => { v.ReleaseChild(o); v.AdoptChild(n); });
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<Border, Thickness>(nameof(Padding));
        public static readonly BindableProperty StrokeShapeProperty = BindableProperty.Of<Border, IShape>(nameof(StrokeShape));
        public static readonly BindableProperty StrokeProperty = BindableProperty.Of<Border, Brush>(nameof(Stroke));
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Of<Border, double>(nameof(StrokeThickness), 1.0);
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public IShape StrokeShape { get => (IShape)GetValue(StrokeShapeProperty); set => SetValue(StrokeShapeProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public override IEnumerable<Element> ContentChildren => Content == null ? Enumerable.Empty<Element>() : new[] { Content };
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Of<Frame, float>(nameof(CornerRadius), -1f);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Of<Frame, bool>(nameof(HasShadow), true);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Of<Frame, Color>(nameof(BorderColor));
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
        public double ScrollX { get; }
        public double ScrollY { get; }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : View, IPadding
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Of<ScrollView, Thickness>(nameof(Padding));
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Of<ScrollView, bool>(nameof(IsClippedToBounds));
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public static readonly BindableProperty ContentProperty = BindableProperty.Of<ScrollView, View>(nameof(Content), null, (v, o, n) => { v.ReleaseChild(o); v.AdoptChild(n); });
        public static readonly BindableProperty OrientationProperty = BindableProperty.Of<ScrollView, ScrollOrientation>(nameof(Orientation));
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Of<ScrollView, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility));
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Of<ScrollView, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }
        /// <summary>
        /// Uses the content's own Width and Height, with negative (unset) sizes counted as 0,
        /// rather than a measured content size.
        /// </summary>
        public Size ContentSize => Content == null ? Size.Zero : new Size(Math.Max(Content.Width, 0), Math.Max(Content.Height, 0));

        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Sets the offsets and raises Scrolled at once on the calling thread, ignoring animated.
        /// In MAUI the platform scroll view performs the scroll.
        /// </summary>
        public Task ScrollToAsync(double x, double y, bool animated)
        {
            ScrollX = x; ScrollY = y;
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ignores element and position and only re-reports the current offsets, whereas MAUI
        /// scrolls the element into view.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => ScrollToAsync(ScrollX, ScrollY, animated);

        public override IEnumerable<Element> ContentChildren => Content == null ? Enumerable.Empty<Element>() : new[] { Content };
    }

    public class RefreshView : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Of<RefreshView, bool>(nameof(IsRefreshing), false, null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Of<RefreshView, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Of<RefreshView, object>(nameof(CommandParameter));
        public static readonly BindableProperty RefreshColorProperty = BindableProperty.Of<RefreshView, Color>(nameof(RefreshColor));
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Color RefreshColor { get => (Color)GetValue(RefreshColorProperty); set => SetValue(RefreshColorProperty, value); }
        public event EventHandler Refreshing;

        /// <summary>The user pulls to refresh.</summary>
        public void SendRefresh()
        {
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }
}
