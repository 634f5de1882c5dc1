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
        OK = Ok,
        // names the callers use for no button chosen
        eNone = None,
        Not_A_Dialog = None,
        // names the callers use for the OK button
        Accept = Ok,
        eOK = Ok,
        ok = Ok,
        Okay = Ok,
        Primary = Ok,
        Result1 = Ok,
        // names the callers use for the yes button
        YES = Yes,
        // names the callers use for the cancel button
        eCancel = Cancel,
        // names the callers use for the no button
        eYesNoCancel = No,
        Secondary = No
    }
}
