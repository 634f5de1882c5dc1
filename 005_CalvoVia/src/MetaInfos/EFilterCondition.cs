namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// None is 0; Equal is 1, so these values differ from EHighlightingFilterCondition.
    /// </summary>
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
        BeginntMit = 11,
        EndetMit = 13,
        Enthält = 15,
        EnthältNicht = 16,
        Gleich = 17,
        GroesserAls = 18,
        GroesserGleich = 19,
        Keine = 20,
        KleinerAls = 21,
        KleinerGleich = 22,
        Ungleich = 23,
        fctNone = 24,
        NoCondition = None
    }
}
