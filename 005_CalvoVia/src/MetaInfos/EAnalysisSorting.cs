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
        Alphabetical = 5,
        Off = 6,
        RelativeSize = 7,
        Size = 8
    }
}
