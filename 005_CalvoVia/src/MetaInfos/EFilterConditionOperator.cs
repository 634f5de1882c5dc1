namespace CalvoVia.MetaInfos
{
  /// <summary>
  /// And is 0, so an unset operator combines conditions with And.
  /// </summary>
  public enum EFilterConditionOperator
    {
        And,
        Or,
        Oder = 2,
        Und = 3,
        cfOpAnd = 4,
        AND = And,
        OR = Or
    }
}
