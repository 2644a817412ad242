/*
 * Three item kinds; GIFTCARD is implicitly zero, so it is the default value.
 */
namespace melvoza.Controls
{
    public enum RoundedSingleItemDataType
    {
        GIFTCARD,
        COURSE,
        ERROR
    }
}
