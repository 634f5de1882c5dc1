/*
 * Two operators, And 0 and Or 1; every other name is an alias of one of them.
 */
namespace CalvoVia.MetaInfos
{
  public enum EFilterConditionOperator
    {
        And,
        Or,
        Oder = Or,
        Und = And,
        cfOpAnd = And,
        AND = And,
        OR = Or
    }
}
