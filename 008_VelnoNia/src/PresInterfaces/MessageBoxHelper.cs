namespace VelnoNia.PresInterfaces
{
    public enum MessageBoxIcon
    {
        Information,
        Warning,
        Exclamation,
        Question,
        /// <summary>
        /// Asterisk is another name for Information.
        /// </summary>
        Asterisk = Information,
        Hand = Question + 1,
        None
    }
    public enum MessageBoxDefaultButton
    {
        /// <summary>
        /// Default button values are spaced by 0x100 so they do not overlap the button set values
        /// below.
        /// </summary>
        Button1 = 0x000,
        Button2 = 0x100,
        Button3 = 0x200
    }
    public enum MessageBoxButtons
    {
        Ok = 0x000,
        Cancel = 0x001,
        YesNo = 0x002,
        YesNoCancel = 0x003,
        /// <summary>
        /// OK and OKCancel are other names for Ok and Cancel (an OK and a Cancel button).
        /// </summary>
        OK = Ok,
        OKCancel = Cancel
    }
}
