/*
 * Recalc modes 0 to 7, all distinct: Formulas (1), CalcOnlyFormulas (3) and OnlyFormulas (7) are
 * separate values.
 */
namespace CalvoVia.Planner
{
  public enum EStarTableRecalcType
    {
        Full, Formulas, NoCalc, CalcOnlyFormulas = 3, DontCalc = 4, No_Recalc = 5, None = 6, OnlyFormulas = 7
    }
}
