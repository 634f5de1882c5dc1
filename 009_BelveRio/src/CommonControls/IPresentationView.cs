namespace BelveRio.CommonControls
{
    /// <summary>
    /// The presentation view the navigation service shows.
    /// </summary>
    public interface IPresentationView
    {
    }
}
