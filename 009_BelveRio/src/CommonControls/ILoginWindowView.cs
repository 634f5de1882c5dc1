namespace BelveRio.CommonControls
{
    /// <summary>
    /// The login window the navigation service shows.
    /// </summary>
    public interface ILoginWindowView
    {
    }
}
