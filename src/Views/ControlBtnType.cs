/*
 * Button kinds FIRST to LAST, with NONE = 0 as the default value.
 */
namespace melvoza.Views
{
    public enum ControlBtnType
    {
        NONE = 0,
        FIRST = 1,
        PREV = 2,
        NEXT = 3,
        LAST = 4
    }
}
