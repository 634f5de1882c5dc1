/*
 * Highlighting conditions 0 to 4; Contains is 0 here but 7 in EFilterCondition, so a numeric cast
 * between the two changes meaning.
 */
namespace CalvoVia.MetaInfos
{
    public enum EHighlightingFilterCondition
    {
        Contains,
        Equal,
        BeginsWith,
        EndsWith,
        EqualsString = 4
    }
}
