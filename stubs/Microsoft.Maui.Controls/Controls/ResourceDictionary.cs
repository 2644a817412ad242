// Stand-in for MAUI's Microsoft.Maui.Controls.ResourceDictionary.
namespace Microsoft.Maui.Controls
{
    public class ResourceDictionary : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set => base[key] = value;
        }
    }
}
