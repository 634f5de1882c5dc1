namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the log viewer dialog (view model: LogViewerViewModel).
    /// </summary>
    public interface ILoggerView
    {
    }
}
