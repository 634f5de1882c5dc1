/*
 * Query options with explicit, unordered values 0, 1, 2, 4, 5, 7, 8, 9 and 12; MonthKumulation (7)
 * comes last in the list.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarSubsetElementQueryOption
    {
        NoOption = 0,
        Kumulation = 1,
        Durchschnitt = 2,
        GjKumulation = 4,
        KumulationAlleJahre = 5,
        RKumulation = 8,
        RDurchschnitt = 9,
        Decumulation = 12,
        MonthKumulation = 7
    }
}
