namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    /// What a subset dialog is opened for: one dimension alone, or the comparison elements.
    /// </summary>
    public enum ESubsetPanelType
    {
        OneDim,
        Comparison
    }
}
