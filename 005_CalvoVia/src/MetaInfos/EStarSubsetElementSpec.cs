namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Self is 0; the values run up to 8 in the order written.
    /// </summary>
    public enum EStarSubsetElementSpec
    {
        Self,
        Children,
        SelfAndChildren,
        Descendants,
        SelfAndDescendants,
        RangeFirst,
        RangeLast,
        DimLevel,
        DimAllMems
    }
}
