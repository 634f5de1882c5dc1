/*
 * Cell data transfer modes numbered 0 to 15, without gaps or aliases; each explicit number
 * continues the position count.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarDataCellType
    {
        /// <summary>
        /// Read is 0, so it is the default, and it is a different value from ReadWrite (7).
        /// </summary>
        Read,
        SendCellData,
        SendCellDataWithOffset,
        SendCellDataToOffset,
        CurrentPosToOffset = 4,
        FixedValue = 5,
        OffsetToCurrentPos = 6,
        ReadWrite = 7,
        ReadWriteSingleValueBasedOnSelectedViewNode = 8,
        SendCurrentCellValueToOffsetSetRrowAndColumn = 9,
        SendOffsetValueToCurrentCell = 10,
        SendValueOfTheCurrentCellToTheSelectedViewNode = 11,
        zSDCTDifference1_2 = 12,
        zSDCTRatio1_2 = 13,
        zSDCTValue1 = 14,
        zSDCTValue1_minus_p_multiply_2 = 15
    }
}
