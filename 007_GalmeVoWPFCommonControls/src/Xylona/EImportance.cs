namespace GalmeVo.WPF.CommonControls.Xylona
{
    /// <summary>
    /// Importance of a document handed to Xylona; its number is written into the hand-off file.
    /// </summary>
    public enum EImportance
    {
        doc
    }
}
