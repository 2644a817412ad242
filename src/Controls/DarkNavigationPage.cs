/*
 * Subclasses NavigationPage and only forwards the root page to the base constructor.
 */
namespace melvoza.Controls
{
    public class DarkNavigationPage : Microsoft.Maui.Controls.NavigationPage
    {
        public DarkNavigationPage(Microsoft.Maui.Controls.Page root) : base(root)
        {
        }
    }
}
