namespace melvoza
{
    public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant
    {
    }
}
