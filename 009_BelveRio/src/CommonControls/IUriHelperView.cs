namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the URI helper dialog (view model: UriHelperViewModel).
    /// </summary>
    public interface IUriHelperView
    {
    }
}
