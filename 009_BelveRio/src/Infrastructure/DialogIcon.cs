namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Icon shown beside a dialog message; None shows no icon.
    /// </summary>
    public enum DialogIcon
    {
        None,
        Error,
        Info,
        Question,
        Warning
    }
}
