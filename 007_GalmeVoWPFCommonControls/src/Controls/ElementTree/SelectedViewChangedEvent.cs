namespace GalmeVo.WPF.CommonControls.Controls.ElementTree
{
    /// <summary>
    /// Raised by the element tree when the user chose another view of the dimension.
    /// </summary>
    public delegate void SelectedViewChangedEvent();
}
