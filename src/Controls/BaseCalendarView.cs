/*
 * Base Grid for the calendar views: each instance loads the app's colours, fonts and label font
 * sizes once into fields that derived views in the assembly can read.
 */
using melvoza.Models;

namespace melvoza.Controls;

public class BaseCalendarView : Grid
{
    internal readonly AppColors        AppColors = Services.Constants.AppConstants.GetColors();
    internal readonly AppFonts         Fonts     = Services.Constants.AppConstants.GetFonts();
    internal readonly LabelFontSizes   LabelSizes = Services.Constants.AppConstants.GetLabelFontSizes();
}
