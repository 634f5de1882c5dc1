namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the serial PDF print setup dialog (view model: SetupSerialPrintPdfViewModel).
    /// </summary>
    public interface ISetupSerialPrintPdf
    {
    }
}
