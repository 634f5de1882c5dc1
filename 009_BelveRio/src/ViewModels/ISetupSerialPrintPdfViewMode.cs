namespace BelveRio.ViewModels
{
    /// <summary>
    /// View model of the serial PDF print setup dialog.
    /// </summary>
    public interface ISetupSerialPrintPdfViewMode
    {
    }
}
