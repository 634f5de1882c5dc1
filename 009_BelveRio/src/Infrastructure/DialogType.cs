namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Which set of buttons a dialog shows.
    /// </summary>
    public enum DialogType
    {
        None,
        Ok,
        YesNo,
        YesNoCancel,
        AcceptCancel,
        AddCancel,
        SelectCancel,
        RenameCancel,
        DialogClose,
        OkCancel,
        // the OK and close buttons are the OK and cancel buttons
        OkClose = OkCancel
    }
}
