// Stand-in for MAUI's element tree: Element, VisualElement, View, their collections, styles, triggers and behaviors.
// There is no layout engine: an element is given its requested size, or its parent's, when it joins a sized tree.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Microsoft.Maui
{
    /// <summary>A view of the visual tree.</summary>
    public interface IView { }
}

namespace Microsoft.Maui.Controls
{
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) => Element = element;
        public Element Element { get; }
    }

    public abstract class Element : BindableObject
    {
        Element parent;
        ResourceDictionary resources;
        readonly Dictionary<string, object> names = new();

        public Guid Id { get; } = Guid.NewGuid();
        public string AutomationId { get; set; }
        public string StyleId { get; set; }

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;
        public event EventHandler ParentChanged;

        public Element Parent
        {
            get => parent;
            set
            {
                if (ReferenceEquals(parent, value)) return;
                parent = value;
                SetInheritedBindingContext(value?.BindingContext);
                ResourcesChanged();
                OnParentSet();
                ParentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal bool HasResources => resources != null;

        public ResourceDictionary Resources
        {
            get => resources ??= new ResourceDictionary();
            set => resources = value;
        }

        /// <summary>The elements below this one: content, children, spans, gestures, behaviors.</summary>
        public virtual IReadOnlyList<Element> LogicalChildren => Array.Empty<Element>();

        protected virtual void OnParentSet() { }

        protected virtual void OnChildAdded(Element child) => ChildAdded?.Invoke(this, new ElementEventArgs(child));
        protected virtual void OnChildRemoved(Element child, int oldLogicalIndex) => ChildRemoved?.Invoke(this, new ElementEventArgs(child));

        internal void AdoptChild(Element child)
        {
            if (child == null) return;
            child.Parent = this;
            OnChildAdded(child);
        }

        internal void ReleaseChild(Element child)
        {
            if (child == null) return;
            if (ReferenceEquals(child.Parent, this)) child.Parent = null;
            // The old logical index is always passed as 0 here, where MAUI passes the child's
            // former position among the logical children, so an override of OnChildRemoved cannot
            // rely on this argument.
            OnChildRemoved(child, 0);
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildren) child.SetInheritedBindingContext(BindingContext);
            base.OnBindingContextChanged();
        }

        internal virtual void ApplyImplicitStyle() { }

        /// <summary>The element and those below it look their resources up again (a subtree built first and then added).</summary>
        void ResourcesChanged()
        {
            ApplyDynamicResources();
            ApplyImplicitStyle();
            foreach (var child in LogicalChildren) child.ResourcesChanged();
        }

        // ---- name scope (x:Name) ----
        public void RegisterName(string name, object scopedElement) => names[name] = scopedElement;

        public object FindByName(string name)
        {
            for (var e = this; e != null; e = e.Parent)
                if (e.names.TryGetValue(name, out var found)) return found;
            return null;
        }

        public T FindByName<T>(string name) => (T)FindByName(name);

        internal IEnumerable<Element> Descendants()
        {
            foreach (var child in LogicalChildren)
            {
                yield return child;
                foreach (var d in child.Descendants()) yield return d;
            }
        }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class VisualElement : Element, IView
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Of<VisualElement, bool>(nameof(IsVisible), true, (v, o, n) => { if (n) v.Reallocate(); });
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Of<VisualElement, bool>(nameof(IsEnabled), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Of<VisualElement, Color>(nameof(BackgroundColor));
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Of<VisualElement, Brush>(nameof(Background));
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(WidthRequest), -1, (v, o, n) => v.Reallocate());
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(HeightRequest), -1, (v, o, n) => v.Reallocate());
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(MinimumWidthRequest), -1);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(MinimumHeightRequest), -1);
        public static readonly BindableProperty MaximumWidthRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(MaximumWidthRequest), double.PositiveInfinity);
        public static readonly BindableProperty MaximumHeightRequestProperty = BindableProperty.Of<VisualElement, double>(nameof(MaximumHeightRequest), double.PositiveInfinity);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Of<VisualElement, double>(nameof(Opacity), 1.0);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Of<VisualElement, double>(nameof(Scale), 1.0);
        public static readonly BindableProperty ScaleXProperty = BindableProperty.Of<VisualElement, double>(nameof(ScaleX), 1.0);
        public static readonly BindableProperty ScaleYProperty = BindableProperty.Of<VisualElement, double>(nameof(ScaleY), 1.0);
        public static readonly BindableProperty RotationProperty = BindableProperty.Of<VisualElement, double>(nameof(Rotation));
        public static readonly BindableProperty RotationXProperty = BindableProperty.Of<VisualElement, double>(nameof(RotationX));
        public static readonly BindableProperty RotationYProperty = BindableProperty.Of<VisualElement, double>(nameof(RotationY));
        public static readonly BindableProperty AnchorXProperty = BindableProperty.Of<VisualElement, double>(nameof(AnchorX), 0.5);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Of<VisualElement, double>(nameof(AnchorY), 0.5);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Of<VisualElement, double>(nameof(TranslationX));
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Of<VisualElement, double>(nameof(TranslationY));
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Of<VisualElement, bool>(nameof(InputTransparent));
        public static readonly BindableProperty ShadowProperty = BindableProperty.Of<VisualElement, Shadow>(nameof(Shadow));
        public static readonly BindableProperty StyleProperty = BindableProperty.Of<VisualElement, Style>(nameof(Style), null, (v, o, n) => v.ApplyStyle(o, n));
        public static readonly BindableProperty ZIndexProperty = BindableProperty.Of<VisualElement, int>(nameof(ZIndex));

        Style implicitStyle;
        IList<Behavior> behaviors;
        IList<TriggerBase> triggers;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        /// <summary>False also when a parent is disabled, as in MAUI.</summary>
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty) && (Parent is not VisualElement parent || parent.IsEnabled); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        /// <summary>
        /// The minimum and maximum requests are only stored in this stub; Measure and the sizing
        /// below never read them, whereas MAUI clamps an element's measured and arranged size
        /// between them.
        /// </summary>
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MaximumWidthRequest { get => (double)GetValue(MaximumWidthRequestProperty); set => SetValue(MaximumWidthRequestProperty, value); }
        public double MaximumHeightRequest { get => (double)GetValue(MaximumHeightRequestProperty); set => SetValue(MaximumHeightRequestProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double ScaleX { get => (double)GetValue(ScaleXProperty); set => SetValue(ScaleXProperty, value); }
        public double ScaleY { get => (double)GetValue(ScaleYProperty); set => SetValue(ScaleYProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double RotationX { get => (double)GetValue(RotationXProperty); set => SetValue(RotationXProperty, value); }
        public double RotationY { get => (double)GetValue(RotationYProperty); set => SetValue(RotationYProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public Shadow Shadow { get => (Shadow)GetValue(ShadowProperty); set => SetValue(ShadowProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public int ZIndex { get => (int)GetValue(ZIndexProperty); set => SetValue(ZIndexProperty, value); }

        public IList<Behavior> Behaviors => behaviors ??= new AttachedCollection<Behavior>(this, b => b.AttachTo(this), b => b.DetachFrom(this));
        public IList<TriggerBase> Triggers => triggers ??= new AttachedCollection<TriggerBase>(this, t => t.AttachTo(this), t => t.DetachFrom(this));

        public override IReadOnlyList<Element> LogicalChildren =>
            (behaviors?.Cast<Element>() ?? Enumerable.Empty<Element>()).Concat(ContentChildren).ToList();

        /// <summary>The content elements (what the screen shows), without behaviors.</summary>
        public virtual IEnumerable<Element> ContentChildren => Enumerable.Empty<Element>();

        public INavigation Navigation => NavigationLookup.For(this);

        public double Width { get; private set; } = -1;
        public double Height { get; private set; } = -1;
        public double X { get; private set; }
        public double Y { get; private set; }
        public Rect Bounds => new(X, Y, Width, Height);
        public bool IsFocused { get; private set; }

        public event EventHandler SizeChanged;
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool Focus()
        {
            if (!IsEnabled || !IsVisible) return false;
            IsFocused = true;
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused) return;
            IsFocused = false;
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        /// <summary>
        /// There is no platform measurement: an explicit request wins, otherwise the smaller of the
        /// constraint and the current size is used. For example, with no WidthRequest, a Width of
        /// 300 and a constraint of 200, the result is 200. MAUI instead asks the platform handler
        /// for a desired size and adds the margin.
        /// </summary>
        protected virtual Size MeasureOverride(double widthConstraint, double heightConstraint) =>
            new(WidthRequest >= 0 ? WidthRequest : Math.Min(widthConstraint, Width >= 0 ? Width : widthConstraint),
                HeightRequest >= 0 ? HeightRequest : Math.Min(heightConstraint, Height >= 0 ? Height : heightConstraint));

        public Size Measure(double widthConstraint, double heightConstraint) => MeasureOverride(widthConstraint, heightConstraint);

        protected virtual void OnSizeAllocated(double width, double height) { }

        /// <summary>Gives the element a size (the phone's screen for a page) and passes sizes down the tree.</summary>
        internal void Allocate(double width, double height)
        {
            if (width != Width || height != Height)
            {
                Width = width; Height = height;
                OnSizeAllocated(width, height);
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
            foreach (var child in ContentChildren.OfType<VisualElement>()) child.AllocateFrom(this);
        }

        internal void AllocateFrom(VisualElement parent)
        {
            if (parent.Width < 0 || !IsVisible) return;   // MAUI arranges no hidden (collapsed) element
            var margin = this is View v ? v.Margin : new Thickness(0);
            var padding = parent is IPadding p ? p.Padding : new Thickness(0);
            // HorizontalOptions and VerticalOptions are never consulted, so every child without a
            // request fills its parent's remaining space as if it used Fill. In MAUI, a child set
            // to Start, Center or End gets its measured size instead.
            var width = WidthRequest >= 0 ? WidthRequest : Math.Max(0, parent.ColumnWidthFor(this) - padding.HorizontalThickness - margin.HorizontalThickness);
            var height = HeightRequest >= 0 ? HeightRequest : Math.Max(0, parent.Height - padding.VerticalThickness - margin.VerticalThickness);
            Allocate(width, height);
        }

        internal virtual double ColumnWidthFor(VisualElement child) => Width;

        void Reallocate()
        {
            if (Parent is VisualElement p && p.Width >= 0) AllocateFrom(p);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            Reallocate();
        }

        internal override void ApplyImplicitStyle()
        {
            if (IsSet(StyleProperty)) return;
            var style = FindImplicitStyle();
            if (ReferenceEquals(style, implicitStyle)) return;
            implicitStyle?.Unapply(this);
            implicitStyle = style;
            style?.Apply(this);
        }

        Style FindImplicitStyle()
        {
            for (var type = GetType(); type != null && type != typeof(Element); type = type.BaseType)
            {
                if (ResourceLookup.TryFind(Parent, type.FullName, out var found) && found is Style s && (type == GetType() || s.ApplyToDerivedTypes))
                    return s;
            }
            return null;
        }

        void ApplyStyle(Style old, Style now)
        {
            implicitStyle?.Unapply(this);
            implicitStyle = null;
            old?.Unapply(this);
            now?.Apply(this);
        }

        internal void SetStyleValue(BindableProperty property, object value) => SetValueCore(property, value, ValueLayer.Style, fromBinding: true);
        internal void ClearStyleValue(BindableProperty property) => ClearValueCore(property, ValueLayer.Style);
        internal void SetTriggerValue(BindableProperty property, object value) => SetValueCore(property, value, ValueLayer.Trigger, fromBinding: true);
        internal void ClearTriggerValue(BindableProperty property) => ClearValueCore(property, ValueLayer.Trigger);
    }

    public interface IPadding { Thickness Padding { get; } }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Of<View, Thickness>(nameof(Margin));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Of<View, LayoutOptions>(nameof(HorizontalOptions), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Of<View, LayoutOptions>(nameof(VerticalOptions), LayoutOptions.Fill);

        IList<IGestureRecognizer> gestureRecognizers;

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }

        public IList<IGestureRecognizer> GestureRecognizers =>
            gestureRecognizers ??= new AttachedCollection<IGestureRecognizer>(this, g => AdoptChild(g as Element), g => ReleaseChild(g as Element));

        public override IReadOnlyList<Element> LogicalChildren =>
            base.LogicalChildren.Concat(gestureRecognizers?.OfType<Element>() ?? Enumerable.Empty<Element>()).ToList();
    }

    /// <summary>A list whose items join the owner (behaviors, triggers, gesture recognizers).</summary>
    internal class AttachedCollection<T> : Collection<T>
    {
        readonly Element owner;
        readonly Action<T> attach, detach;
        public AttachedCollection(Element owner, Action<T> attach, Action<T> detach) { this.owner = owner; this.attach = attach; this.detach = detach; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); attach(item); }
        protected override void RemoveItem(int index) { var item = this[index]; base.RemoveItem(index); detach(item); }
        protected override void SetItem(int index, T item) { detach(this[index]); base.SetItem(index, item); attach(item); }
        protected override void ClearItems() { var items = this.ToList(); base.ClearItems(); foreach (var i in items) detach(i); }
    }

    /// <summary>Children of a layout: each joins the tree (parent, binding context, size) as it is added.</summary>
    public class ElementChildren<T> : Collection<T> where T : class
    {
        readonly Element owner;
        internal ElementChildren(Element owner) => this.owner = owner;
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); owner.AdoptChild(item as Element); }
        protected override void RemoveItem(int index) { var item = this[index]; base.RemoveItem(index); owner.ReleaseChild(item as Element); }
        protected override void SetItem(int index, T item) { owner.ReleaseChild(this[index] as Element); base.SetItem(index, item); owner.AdoptChild(item as Element); }
        protected override void ClearItems() { var items = this.ToList(); base.ClearItems(); foreach (var i in items) owner.ReleaseChild(i as Element); }
    }

    // ---- styles, triggers, behaviors ----

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style() { }
        public Style(Type targetType) => TargetType = targetType;
        public Type TargetType { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public Style BasedOn { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();

        /// <summary>
        /// TargetType is not checked here, so a style applies to any element. MAUI rejects a style
        /// whose TargetType the element is not an instance of.
        /// </summary>
        internal void Apply(VisualElement element)
        {
            BasedOn?.Apply(element);
            foreach (var s in Setters) element.SetStyleValue(s.Property, s.Value);
            foreach (var t in Triggers) t.AttachTo(element);
        }

        internal void Unapply(VisualElement element)
        {
            foreach (var s in Setters) element.ClearStyleValue(s.Property);
            foreach (var t in Triggers) t.DetachFrom(element);
            BasedOn?.Unapply(element);
        }
    }

    [ContentProperty(nameof(Setters))]
    public abstract class TriggerBase : BindableObject
    {
        protected TriggerBase(Type targetType) => TargetType = targetType;
        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        internal abstract void AttachTo(BindableObject target);
        internal abstract void DetachFrom(BindableObject target);
    }

    /// <summary>Applies its setters while the bound value equals Value.</summary>
    public sealed class DataTrigger : TriggerBase
    {
        static readonly BindableProperty WatchedProperty = BindableProperty.Create("Watched", typeof(object), typeof(Watcher), propertyChanged: (b, o, n) => ((Watcher)b).Check());
        readonly Dictionary<BindableObject, Watcher> watchers = new();

        public DataTrigger(Type targetType) : base(targetType) { }
        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override void AttachTo(BindableObject target)
        {
            if (watchers.ContainsKey(target)) return;
            var watcher = new Watcher(this, (VisualElement)target);
            watchers[target] = watcher;
            watcher.Start();
        }

        internal override void DetachFrom(BindableObject target)
        {
            if (watchers.Remove(target, out var w)) w.Stop();
        }

        sealed class Watcher : BindableObject
        {
            readonly DataTrigger trigger;
            readonly VisualElement target;
            bool active;

            public Watcher(DataTrigger trigger, VisualElement target) { this.trigger = trigger; this.target = target; }

            public void Start()
            {
                target.BindingContextChanged += ContextChanged;
                BindingContext = target.BindingContext;
                SetBinding(WatchedProperty, trigger.Binding);
                Check();
            }

            public void Stop()
            {
                target.BindingContextChanged -= ContextChanged;
                RemoveBinding(WatchedProperty);
                Set(false);
            }

            void ContextChanged(object sender, EventArgs e) => BindingContext = target.BindingContext;

            public void Check()
            {
                var value = GetValue(WatchedProperty);
                var wanted = trigger.Value;
                Set(Equals(value, wanted) || (value != null && wanted != null && string.Equals(value.ToString(), wanted.ToString(), StringComparison.OrdinalIgnoreCase)));
            }

            void Set(bool on)
            {
                if (on == active) return;
                active = on;
                foreach (var s in trigger.Setters)
                {
                    if (on) target.SetTriggerValue(s.Property, s.Value); else target.ClearTriggerValue(s.Property);
                }
            }
        }
    }

    /// <summary>
    /// In MAUI, Behavior derives from BindableObject and is not an element. Here it is an Element
    /// whose Parent becomes the element it is attached to, and VisualElement lists it among its
    /// LogicalChildren, so it inherits that element's binding context and takes part in resource
    /// lookups.
    /// </summary>
    public abstract class Behavior : Element
    {
        protected Behavior() : this(typeof(BindableObject)) { }
        protected Behavior(Type associatedType) => AssociatedType = associatedType;
        protected Type AssociatedType { get; }
        /// <summary>
        /// MAUI throws when the bindable is not an instance of AssociatedType. This stub does no
        /// such check, so Behavior&lt;T&gt; fails only on its cast to T, and only when an
        /// OnAttachedTo(T) override is called.
        /// </summary>
        internal void AttachTo(BindableObject bindable) { (this as Element).Parent = bindable as Element; OnAttachedTo(bindable); }
        internal void DetachFrom(BindableObject bindable) { OnDetachingFrom(bindable); (this as Element).Parent = null; }
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }
        protected override void OnAttachedTo(BindableObject bindable) => OnAttachedTo((T)bindable);
        protected override void OnDetachingFrom(BindableObject bindable) => OnDetachingFrom((T)bindable);
        protected virtual void OnAttachedTo(T bindable) { }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    // ---- commands ----

    public class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        public Command(Action execute) : this(_ => execute()) { }
        public Command(Action execute, Func<bool> canExecute) : this(_ => execute(), _ => canExecute()) { }
        /// <summary>
        /// A null execute is accepted here and fails only when Execute runs, whereas MAUI's Command
        /// constructors throw ArgumentNullException for a null execute.
        /// </summary>
        public Command(Action<object> execute, Func<object, bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;
        public void Execute(object parameter) => execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class Command<T> : Command
    {
        /// <summary>
        /// The parameter is cast straight to T, so an argument of another type throws
        /// InvalidCastException from both Execute and CanExecute. MAUI's Command&lt;T&gt; instead
        /// reports CanExecute as false for such a parameter and does not run the action.
        /// </summary>
        public Command(Action<T> execute) : base(o => execute((T)o)) { }
        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => canExecute((T)o)) { }
    }
}
