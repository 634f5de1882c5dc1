namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Raised by the selector controls when the user changed the value they show.
    /// </summary>
    public delegate void ItemChanged();
}
