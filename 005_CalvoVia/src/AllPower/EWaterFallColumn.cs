/*
 * Waterfall column kinds 0 to 6; DECREMENTAL continues the implicit count at 4.
 */
namespace CalvoVia.AllPower
{
    public enum EWaterFallColumn
    {
        Base,
        Add,
        Decrease,
        Auto,
        DECREMENTAL = 4,
        INCREMENTAL = 5,
        RED_VALUE = 6
    }
}
