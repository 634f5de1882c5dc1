namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Button the user chose; None means the dialog closed without a button choice.
    /// </summary>
    public enum DialogResult
    {
        None,
        Ok,
        Cancel,
        // the dialog's OK button answers Yes too: DialogService maps MessageBoxResult.Yes to Ok
        Yes = Ok,
        No = 4,
        OK = Ok
    }
}
