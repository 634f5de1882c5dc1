/*
 * Sparkline kinds 0 to 6; the explicit values continue the implicit count.
 */
namespace CalvoVia.AllPower
{
    public enum ESparkLineType
    {
        Default,
        Lines,
        Bar,
        Area,
        Column = 4,
        Line = 5,
        NoSparkLine = 6
    }
}
