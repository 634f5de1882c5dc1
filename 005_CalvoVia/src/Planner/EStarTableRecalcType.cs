namespace CalvoVia.Planner
{
  /// <summary>
  /// Full is 0, so an unset value causes a full recalculation.
  /// </summary>
  public enum EStarTableRecalcType
    {
        Full, Formulas, NoCalc
    }
}
