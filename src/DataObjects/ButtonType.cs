namespace melvoza.DataObjects
{
    /// <summary>The buttons of the menu home page (MainPage3).</summary>
    public enum ButtonType
    {
        NONE,
        MY_SALON,
        LOYALTY,
        POINTS,
        BOOK_NOW,
        GIFTCARDS,
        SHOP,
        MY_BOOKINGS,
        MY_ACCOUNT,
        LOGIN,
        REGISTER,
        OFFERS,
        MEET_THE_TEAM
    }
}
