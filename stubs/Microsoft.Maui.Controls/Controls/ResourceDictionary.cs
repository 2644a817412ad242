// Stand-in for MAUI's Microsoft.Maui.Controls.ResourceDictionary and the DynamicResource/StaticResource lookups.
using System.Collections;

namespace Microsoft.Maui.Controls
{
    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> values = new();

        /// <summary>Raised when any dictionary changes, so that DynamicResource users look again.</summary>
        internal static event Action AnyChanged;

        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

        public object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set { values[key] = value; AnyChanged?.Invoke(); }
        }

        /// <summary>
        /// Writing a key that already exists replaces its value and raises AnyChanged in this stub,
        /// unlike MAUI, whose Add throws ArgumentException for a duplicate key.
        /// </summary>
        public void Add(string key, object value) => this[key] = value;

        /// <summary>An implicit style: keyed by its target type.</summary>
        public void Add(Style style) => this[style.TargetType.FullName] = style;

        public bool TryGetValue(string key, out object value)
        {
            if (values.TryGetValue(key, out value)) return true;
            // Merged dictionaries are searched first to last here, so the first match wins; MAUI
            // searches them in reverse order, so the last merged dictionary wins.
            foreach (var merged in MergedDictionaries)
                if (merged.TryGetValue(key, out value)) return true;
            return false;
        }

        public bool ContainsKey(string key) => TryGetValue(key, out _);
        public bool Remove(string key) { var r = values.Remove(key); AnyChanged?.Invoke(); return r; }
        public ICollection<string> Keys => values.Keys;
        public ICollection<object> Values => values.Values;
        public int Count => values.Count;
        public bool IsReadOnly => false;
        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        public void Clear() => values.Clear();
        public bool Contains(KeyValuePair<string, object> item) => values.Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)values).CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal static class ResourceLookup
    {
        static readonly List<WeakReference<BindableObject>> users = new();

        static ResourceLookup() => ResourceDictionary.AnyChanged += Refresh;

        public static void Track(BindableObject user)
        {
            lock (users)
            {
                if (!users.Any(w => w.TryGetTarget(out var t) && ReferenceEquals(t, user))) users.Add(new WeakReference<BindableObject>(user));
            }
        }

        static void Refresh()
        {
            List<BindableObject> alive;
            lock (users)
            {
                users.RemoveAll(w => !w.TryGetTarget(out _));
                alive = users.Select(w => w.TryGetTarget(out var t) ? t : null).Where(t => t != null).ToList();
            }
            foreach (var user in alive) user.ApplyDynamicResources();
        }

        /// <summary>Looks a key up through the element's resources and its parents', then the application's.</summary>
        public static bool TryFind(Element element, string key, out object value)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e.HasResources && e.Resources.TryGetValue(key, out value)) return true;
            value = null;
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value);
        }
    }
}
