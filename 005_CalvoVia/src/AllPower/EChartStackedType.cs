/*
 * Chart stacking modes; rf_Absolute is 4, directly after SidebySide at 3.
 */
namespace CalvoVia.AllPower
{
    public enum EChartStackedType
    {
        Standard,
        Stacked,
        Stacked100,
        SidebySide,
        rf_Absolute = 4
    }
}
