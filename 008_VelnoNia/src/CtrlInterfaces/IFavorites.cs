namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// The favorites view, shown as dialog content over an IFavoritesViewModel.
    /// </summary>
    public interface IFavorites
    {
    }
}
