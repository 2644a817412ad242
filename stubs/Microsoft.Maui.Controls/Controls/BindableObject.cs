// Stand-in for MAUI's bindable property system: BindableProperty, BindableObject, Binding, and the value conversions
// that bindings, setters, resources and XAML go through.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls
{
    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        BindableProperty() { }

        public string PropertyName { get; private init; }
        public Type ReturnType { get; private init; }
        public Type DeclaringType { get; private init; }
        public object DefaultValue { get; private init; }
        public BindingMode DefaultBindingMode { get; private init; }
        public bool IsAttached { get; private init; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; private init; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; private init; }
        internal CoerceValueDelegate CoerceValue { get; private init; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; private init; }

        /// <summary>
        /// validateValue is accepted but never kept or called, so invalid values are stored; MAUI
        /// throws ArgumentException when a value fails validation.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new()
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType,
                DefaultValue = defaultValue ?? (returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null ? Activator.CreateInstance(returnType) : null),
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                PropertyChanged = propertyChanged, PropertyChanging = propertyChanging, CoerceValue = coerceValue, DefaultValueCreator = defaultValueCreator,
            };

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            return new BindableProperty
            {
                PropertyName = p.PropertyName, ReturnType = p.ReturnType, DeclaringType = p.DeclaringType, DefaultValue = p.DefaultValue,
                DefaultBindingMode = p.DefaultBindingMode, PropertyChanged = p.PropertyChanged, PropertyChanging = p.PropertyChanging,
                CoerceValue = p.CoerceValue, DefaultValueCreator = p.DefaultValueCreator, IsAttached = true,
            };
        }

        /// <summary>Shorthand for the stand-in's own properties.</summary>
        internal static BindableProperty Of<TOwner, T>(string name, T defaultValue = default, Action<TOwner, T, T> changed = null, BindingMode mode = BindingMode.OneWay)
            where TOwner : BindableObject
            => Create(name, typeof(T), typeof(TOwner), defaultValue, mode,
                propertyChanged: changed == null ? null : (b, o, n) => changed((TOwner)b, (T)o, (T)n));

        public override string ToString() => PropertyName;
    }

    /// <summary>Where a value comes from; a higher layer wins.</summary>
    internal enum ValueLayer { Style = 0, Local = 1, Trigger = 2 }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object>[] layers = { new(), new(), new() };
        readonly Dictionary<BindableProperty, BindingExpression> bindings = new();
        internal readonly Dictionary<BindableProperty, string> DynamicResources = new();
        object inheritedBindingContext;

        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), propertyChanged: (b, o, n) => b.BindingContextChangedInternal());

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        public IDispatcher Dispatcher => Microsoft.Maui.Dispatching.Dispatcher.Main;

        public object GetValue(BindableProperty property)
        {
            for (int i = layers.Length - 1; i >= 0; i--)
                if (layers[i].TryGetValue(property, out var v)) return v;
            if (property == BindingContextProperty) return inheritedBindingContext;
            return DefaultOf(property);
        }

        object DefaultOf(BindableProperty property)
        {
            if (property.DefaultValueCreator == null) return property.DefaultValue;
            var created = property.DefaultValueCreator(this);
            layers[(int)ValueLayer.Style][property] = created;
            return created;
        }

        /// <summary>
        /// Reading a property with a DefaultValueCreator stores the created value in the Style
        /// layer, so IsSet then answers true; MAUI's IsSet stays false for a created default.
        /// </summary>
        public bool IsSet(BindableProperty property) => layers.Any(l => l.ContainsKey(property));

        /// <summary>A value set here replaces the property's DynamicResource, as in MAUI.</summary>
        public void SetValue(BindableProperty property, object value)
        {
            DynamicResources.Remove(property);
            SetValueCore(property, value, ValueLayer.Local, fromBinding: false);
        }

        public void ClearValue(BindableProperty property) => ClearValueCore(property, ValueLayer.Local);

        internal void SetValueCore(BindableProperty property, object value, ValueLayer layer, bool fromBinding)
        {
            value = TypeConversion.ConvertTo(value, property.ReturnType);
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);
            var old = GetValue(property);
            layers[(int)layer][property] = value;
            var now = GetValue(property);
            if (!Equals(old, now)) Changed(property, old, now);
            if (!fromBinding && layer == ValueLayer.Local && bindings.TryGetValue(property, out var binding)) binding.TargetChanged(now);
        }

        internal void ClearValueCore(BindableProperty property, ValueLayer layer)
        {
            var old = GetValue(property);
            if (!layers[(int)layer].Remove(property)) return;
            var now = GetValue(property);
            if (!Equals(old, now)) Changed(property, old, now);
        }

        void Changed(BindableProperty property, object old, object now)
        {
            property.PropertyChanging?.Invoke(this, old, now);
            OnPropertyChanging(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, now);
            OnPropertyChanged(property.PropertyName);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            RemoveBinding(targetProperty);
            var expression = new BindingExpression(this, targetProperty, (Binding)binding);
            bindings[targetProperty] = expression;
            expression.Apply();
        }

        public void SetBinding(BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default)
            => SetBinding(targetProperty, new Binding(path, mode));

        public void RemoveBinding(BindableProperty property)
        {
            if (bindings.Remove(property, out var old)) old.Detach();
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            DynamicResources[property] = key;
            ResourceLookup.Track(this);
            ApplyDynamicResource(property, key);
        }

        internal void ApplyDynamicResources()
        {
            foreach (var (property, key) in DynamicResources.ToList()) ApplyDynamicResource(property, key);
        }

        void ApplyDynamicResource(BindableProperty property, string key)
        {
            if (ResourceLookup.TryFind(this as Element, key, out var value)) SetValueCore(property, value, ValueLayer.Local, fromBinding: true);
        }

        internal void SetInheritedBindingContext(object context)
        {
            if (layers.Any(l => l.ContainsKey(BindingContextProperty)))
            {
                inheritedBindingContext = context;
                return;
            }
            var old = inheritedBindingContext;
            inheritedBindingContext = context;
            if (!ReferenceEquals(old, context)) Changed(BindingContextProperty, old, context);
        }

        void BindingContextChangedInternal()
        {
            foreach (var b in bindings.Values.ToList()) b.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding() { }
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }
        public string Path { get; set; } = ".";
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    /// <summary>A live binding: follows the path from the source, listening for changes at every step.</summary>
    internal sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        readonly Binding binding;
        readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> listeners = new();
        object leafOwner;
        PropertyInfo leafProperty;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            this.target = target; this.property = property; this.binding = binding;
        }

        BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

        /// <summary>
        /// OneTime is treated like OneWay here: listeners are still attached and later source
        /// changes reapply the value, whereas MAUI doesn't track changes for a OneTime binding.
        /// </summary>
        public void Apply()
        {
            Detach();
            var source = binding.Source ?? target.BindingContext;
            var value = Resolve(source, out bool resolved);
            // MAUI writes the target's current value into the source when a OneWayToSource binding
            // is applied; here the binding returns without touching either side.
            if (Mode == BindingMode.OneWayToSource) return;
            if (!resolved) value = binding.FallbackValue ?? property.DefaultValue;
            if (value == null && binding.TargetNullValue != null) value = binding.TargetNullValue;
            if (binding.Converter != null) value = binding.Converter.Convert(value, property.ReturnType, binding.ConverterParameter, CultureInfo.CurrentCulture);
            if (binding.StringFormat != null && value != null) value = string.Format(CultureInfo.CurrentCulture, binding.StringFormat, value);
            target.SetValueCore(property, value, ValueLayer.Local, fromBinding: true);
        }

        object Resolve(object source, out bool resolved)
        {
            resolved = false;
            leafOwner = null; leafProperty = null;
            // Steps are split on dots only, so an indexer step such as Items[0], which MAUI
            // binding paths accept, finds no member and the binding falls back.
            var parts = (binding.Path ?? ".").Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            object current = source;
            for (int i = 0; i < parts.Length; i++)
            {
                if (current == null) return null;
                if (current is INotifyPropertyChanged npc)
                {
                    var name = parts[i];
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Dispatch(Apply);
                    };
                    npc.PropertyChanged += handler;
                    listeners.Add((npc, handler));
                }
                var prop = current.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
                if (prop == null)
                {
                    var field = current.GetType().GetField(parts[i], BindingFlags.Public | BindingFlags.Instance);
                    if (field == null) return null;
                    current = field.GetValue(current);
                    continue;
                }
                if (i == parts.Length - 1) { leafOwner = current; leafProperty = prop; }
                current = prop.GetValue(current);
            }
            resolved = true;
            return current;
        }

        static void Dispatch(Action action)
        {
            if (UiLoop.IsLoopThread) action(); else UiLoop.Post(action);
        }

        public void TargetChanged(object value)
        {
            if (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource) return;
            if (leafOwner == null || leafProperty == null || !leafProperty.CanWrite) return;
            if (binding.Converter != null) value = binding.Converter.ConvertBack(value, leafProperty.PropertyType, binding.ConverterParameter, CultureInfo.CurrentCulture);
            leafProperty.SetValue(leafOwner, TypeConversion.ConvertTo(value, leafProperty.PropertyType));
        }

        public void Detach()
        {
            foreach (var (source, handler) in listeners) source.PropertyChanged -= handler;
            listeners.Clear();
        }
    }

    /// <summary>Converts values the way MAUI's type converters do, for bindings, setters, resources and XAML attributes.</summary>
    public static class TypeConversion
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static object ConvertTo(object value, Type target)
        {
            if (target == null || target == typeof(object)) return value;
            var underlying = Nullable.GetUnderlyingType(target);
            if (value == null) return target.IsValueType && underlying == null ? Activator.CreateInstance(target) : null;
            if (target.IsInstanceOfType(value)) return value;
            if (underlying != null) return ConvertTo(value, underlying);
            if (value is string s) return FromString(s, target);
            if (target == typeof(string)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            var implicitOp = FindImplicit(target, value.GetType());
            if (implicitOp != null) return implicitOp.Invoke(null, new[] { value });
            if (value is IConvertible && (target.IsPrimitive || target == typeof(decimal)))
            {
                if (IsNumeric(target) && IsNumeric(value.GetType())) return Convert.ChangeType(value, target, Invariant);
                if (value is IConvertible) return Convert.ChangeType(value, target, Invariant);
            }
            if (target.IsEnum && IsNumeric(value.GetType())) return Enum.ToObject(target, value);
            if (IsNumeric(value.GetType()))
            {
                var viaDouble = FindImplicit(target, typeof(double));
                if (viaDouble != null) return viaDouble.Invoke(null, new object[] { Convert.ToDouble(value, Invariant) });
            }
            return value;
        }

        static bool IsNumeric(Type t) => t == typeof(int) || t == typeof(double) || t == typeof(float) || t == typeof(long) || t == typeof(uint) || t == typeof(short) || t == typeof(decimal) || t == typeof(byte);

        static MethodInfo FindImplicit(Type target, Type from) =>
            target.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(from.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == target && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

        public static object FromString(string s, Type target)
        {
            var text = s.Trim();
            if (target == typeof(string) || target == typeof(object)) return s;
            if (target == typeof(bool)) return bool.Parse(text);
            if (target.IsEnum)
                return Enum.Parse(target, text.Replace("|", ","), ignoreCase: true);
            if (IsNumeric(target)) return Convert.ChangeType(double.Parse(text, Invariant), target, Invariant);
            if (target == typeof(Microsoft.Maui.Graphics.Color)) return ParseColor(text);
            if (target == typeof(Thickness))
            {
                var n = Numbers(text);
                return n.Length switch { 1 => new Thickness(n[0]), 2 => new Thickness(n[0], n[1]), 4 => new Thickness(n[0], n[1], n[2], n[3]), _ => throw new FormatException($"Cannot convert \"{s}\" into Thickness") };
            }
            if (target == typeof(CornerRadius))
            {
                var n = Numbers(text);
                return n.Length == 1 ? new CornerRadius(n[0]) : new CornerRadius(n[0], n[1], n[2], n[3]);
            }
            if (target == typeof(GridLength))
            {
                if (text.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
                if (text.EndsWith('*')) return new GridLength(text.Length == 1 ? 1 : double.Parse(text[..^1], Invariant), GridUnitType.Star);
                return new GridLength(double.Parse(text, Invariant));
            }
            if (target == typeof(Microsoft.Maui.Graphics.Point))
            {
                var n = Numbers(text);
                return new Microsoft.Maui.Graphics.Point(n[0], n[1]);
            }
            if (target == typeof(ImageSource)) return ImageSource.FromFile(text);
            if (target == typeof(WebViewSource)) return new UrlWebViewSource { Url = text };
            if (target == typeof(Brush)) return new SolidColorBrush(ParseColor(text));
            if (target == typeof(TimeSpan)) return TimeSpan.Parse(text, Invariant);
            if (target == typeof(DateTime)) return DateTime.Parse(text, Invariant);
            // named statics: LayoutOptions.Center, Keyboard.Email, Easing.SinIn ...
            var member = (MemberInfo)target.GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)
                         ?? target.GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (member is FieldInfo f) return f.GetValue(null);
            if (member is PropertyInfo p) return p.GetValue(null);
            var implicitOp = FindImplicit(target, typeof(string));
            if (implicitOp != null) return implicitOp.Invoke(null, new object[] { s });
            throw new FormatException($"Cannot convert \"{s}\" into {target.Name}");
        }

        static double[] Numbers(string text) =>
            text.Split(',', StringSplitOptions.TrimEntries).Select(x => double.Parse(x, Invariant)).ToArray();

        /// <summary>
        /// Only named colours and hex strings are read here; MAUI's colour converter also reads
        /// forms such as rgb(...) and hsl(...).
        /// </summary>
        static Microsoft.Maui.Graphics.Color ParseColor(string text)
        {
            var named = typeof(Microsoft.Maui.Graphics.Colors).GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named != null) return (Microsoft.Maui.Graphics.Color)named.GetValue(null);
            return Microsoft.Maui.Graphics.Color.FromArgb(text);
        }
    }
}
