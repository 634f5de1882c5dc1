/*
 * Filter comparison conditions: eleven values 0 to 10, and every later name is an alias of one of
 * them.
 */
namespace CalvoVia.MetaInfos
{
    public enum EFilterCondition
    {
        None,
        Equal,
        NotEqual,
        Greater,
        Smaller,
        GreaterEqual,
        SmallerEqual,
        Contains,
        NotContains,
        BeginsWith,
        EndsWith,
        /// <summary>
        /// Every alias parses to the same number, but ToString on a shared value may return any of
        /// its names.
        /// </summary>
        BeginntMit = BeginsWith,
        EndetMit = EndsWith,
        Enthält = Contains,
        EnthältNicht = NotContains,
        Gleich = Equal,
        GroesserAls = Greater,
        GroesserGleich = GreaterEqual,
        Keine = None,
        KleinerAls = Smaller,
        KleinerGleich = SmallerEqual,
        Ungleich = NotEqual,
        fctNone = None,
        NoCondition = None
    }
}
