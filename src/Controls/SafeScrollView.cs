/*
 * A scroll view subclass that adds no behavior of its own.
 */
namespace melvoza.Controls;

public class SafeScrollView : ScrollView
{
    public SafeScrollView()
    {

    }
}
