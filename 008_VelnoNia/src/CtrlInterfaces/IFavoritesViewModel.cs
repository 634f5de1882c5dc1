namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// View model for the favorites view; it is given the main page it belongs to.
    /// </summary>
    public interface IFavoritesViewModel
    {
        IStarMainPage StarMainPage { get; set; }

        /// <summary>
        /// A string result; the contract does not fix how it is filled.
        /// </summary>
        string Result { get; set; }

        /// <summary>
        /// wird hier nur gesetzt, damit die Constructors nicht abweichen müssen.
        /// </summary>
        string[] FavoritePages { get; set; }
    }
}
