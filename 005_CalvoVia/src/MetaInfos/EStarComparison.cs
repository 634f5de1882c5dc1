namespace CalvoVia.MetaInfos
{
  /// <summary>
  /// None is 0; VIP is 6, and new comparisons belong after it.
  /// </summary>
  public enum EStarComparison
    {
        None, PrevYear, PrevPeriod, Dataset, Free, PrevYearPlus, VIP
    }
}
