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
        Yes,
        No
    }
}
