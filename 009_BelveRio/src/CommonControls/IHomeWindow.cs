namespace BelveRio.CommonControls
{
    /// <summary>
    /// The home window the navigation service shows.
    /// </summary>
    public interface IHomeWindow
    {
    }
}
