/*
 * Forecast period sources 0 to 9; FixedPeriod (5) is a separate value from Fixed (2).
 */
namespace CalvoVia.Planner
{
    public enum ECopyForecastPeriodType
    {
        FromSlicers,
        FromColRow,
        Fixed,
        FromDataspace,
        AktuellsteAusSpalte = 4,
        FixedPeriod = 5,
        HeaderElementAttr = 6,
        RowColTraverse = 7,
        VomSlicer = 8,
        VomSplash = 9
    }
}
