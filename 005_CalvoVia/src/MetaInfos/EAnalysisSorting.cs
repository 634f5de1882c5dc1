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
        Reverse
    }
}
