/*
 * Two page kinds; LOYALTY is implicitly zero and therefore the default.
 */
namespace melvoza.Views
{
    #region Loyalty Page
    public enum LoyaltyPageType
    {
        LOYALTY,
        POINTS
    }
    #endregion
}
