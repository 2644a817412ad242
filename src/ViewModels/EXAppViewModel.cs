namespace melvoza.ViewModels
{
    public class EXAppViewModel
    {
    }
}
