namespace BelveRio.Models
{
    /// <summary>
    /// Starts at 1, so zero is not a valid order.
    /// </summary>
    public enum ThemesOrder
    {
        Predefined = 1,
        AlphabeticAscending,
        AlphabeticDescending,
        PrivatThemesFirst,
        Custom,
        // the theme tool bar's names for these orders
        Ascending = AlphabeticAscending,
        Descending = AlphabeticDescending,
        PrivateFirst = PrivatThemesFirst
    }
}
