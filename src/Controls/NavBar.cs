/*
 * Empty Grid subclass that adds no layout or behaviour of its own.
 */
namespace melvoza.Controls
{
    public class NavBar : Grid
    {
        public NavBar()
        {
        }
    }
}
