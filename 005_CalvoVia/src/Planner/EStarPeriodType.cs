/*
 * Period types None 0, Period 1 and Yearly 2.
 */
namespace CalvoVia.Planner
{
    public enum EStarPeriodType
    {
        None = 0, Period, Yearly
    }
}
