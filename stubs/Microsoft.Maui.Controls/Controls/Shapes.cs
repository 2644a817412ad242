// Stand-in for MAUI's Microsoft.Maui.Controls.Shapes.
namespace Microsoft.Maui.Controls.Shapes
{
    public class RoundRectangle
    {
    }
}
