/*
 * Carries one item's title, image source and tap callback to the double-list views, plus a
 * favourite flag.
 */
using melvoza.Services;
using melvoza.Services.Constants;
using Microsoft.Maui.Controls;
using ZXing.Net.Maui;

namespace melvoza.Controls;

public class DoubleListItemViewModel
{
    public string Title { get; set; }
    public string Image { get; set; }
    public Action ItemClicked { get; set; }  
    public bool IsFav { get; set; }  
}
