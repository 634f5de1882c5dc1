namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Read is 0, so an unset cell type reads and sends nothing.
    /// </summary>
    public enum EStarDataCellType
    {
        Read,
        SendCellData,
        SendCellDataWithOffset,
        SendCellDataToOffset
    }
}
