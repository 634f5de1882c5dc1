namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// None is 0 and leaves the order as it is.
    /// </summary>
    public enum EAnalysisSorting
    {
        None,
        Descending,
        Ascending,
        Alphabetically,
        Reverse,
        // the names the sidebars read the sort options back under (GeneralHelper.GetSelectedAnalysisSort*Option)
        Alphabetical = Alphabetically,
        Off = None,
        RelativeSize = Ascending,
        Size = Descending
    }
}
