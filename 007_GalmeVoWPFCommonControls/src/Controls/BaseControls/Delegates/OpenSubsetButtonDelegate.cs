using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.BaseControls.Delegates
{
    /// <summary>
    /// Called when the user opens a named subset from a subset dialog.
    /// </summary>
    public delegate void OpenSubsetButtonDelegate(StarSubset subsetIn);
}
