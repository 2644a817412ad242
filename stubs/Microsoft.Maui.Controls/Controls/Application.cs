// Stand-in for MAUI's Microsoft.Maui.Controls.Application.
namespace Microsoft.Maui.Controls
{
    public class Application
    {
        public static Application Current { get; set; }

        public Application() => Current = this;

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
    }
}
