/*
 * Three planner enums: copy and splash action types, the source of a splashed value, and OLAP copy
 * actions, each with its own numbering.
 */
namespace CalvoVia.Planner
{
    /// <summary>
    /// Values run 0 to 43 without gaps, and NONE is the only alias. Upper-case names such as
    /// COPYDATA (16), EXPORT (20) and FILLEXISTING (25) are separate values from CopyDataSet (1),
    /// ExportData (13) and FillExistingData (9).
    /// </summary>
    public enum ECopySplashType
    {
        None,
        CopyDataSet,
        SplashValueToBasicElementsByReferenceKeys,
        Reserved,
        SplashYearlyValueToMonths,
        SplashValueToBasicElements,
        CopyDataWithTable,
        SimpleSplash,
        RemoveData,
        FillExistingData,
        FillAlternativeData,
        CopyColDataToOlap,
        FillAllData,
        ExportData,
        ABSOLUTE = 14,
        ACTUALSTOPLANVALUES = 15,
        COPYDATA = 16,
        COPYFORMULASPLASHTOOLAP = 17,
        DELETEDATA = 18,
        Direct = 19,
        EXPORT = 20,
        FATHERQUOTAFORACTUALSEASONFACTORSTOMONTHS = 21,
        FATHERQUOTAFORACTUALVALUESTOMONTHS = 22,
        FILLALTERNATIVE = 23,
        FILLDATA = 24,
        FILLEXISTING = 25,
        INTERVALLYEARTOINTERVALMONTHS = 26,
        Inputformat = 27,
        Kennzahl = 28,
        NONE = None,
        Performance = 29,
        RELATIVE = 30,
        RESERVIERT1 = 31,
        RESERVIERT2 = 32,
        SIMPLE = 33,
        SPLITYEAR = 34,
        VomReferenzKopieren = 35,
        /// <summary>
        /// Planner action types the planner dialog switches on.
        /// </summary>
        Copy = 36,
        CopyAfterCheck = 37,
        Spread = 38,
        SpreadAfterCheck = 39,
        MPResult = 40,
        Fill = 41,
        Period = 42,
        DiffCluster = 43
    }

    /// <summary>
    /// Two values, InputValue 0 and NeighbourCell 1; None is an alias of InputValue, so choosing
    /// None selects the input value.
    /// </summary>
    public enum ECopySplashSource
    {
        InputValue,
        NeighbourCell,
        INPUTVALUE = InputValue,
        NEIGHBOURCELL = NeighbourCell,
        Neighbour = NeighbourCell,
        None = InputValue
    }

    /// <summary>
    /// These numbers do not match ECopySplashType's: RemoveData is 4 here and 8 there, and
    /// ExportData is 109 here and 13 there, so a numeric cast mixes up actions.
    /// </summary>
    public enum EOlapCopySplashType
    {
        None,
        CopyDataset,
        SplashExistingValues,
        SplashWithReferenceKeys,
        RemoveData,
        CopyYearMonthEqual,
        CopyYearMonthWithKeys,
        FillExistingData,
        FillAlternateData,
        /// <summary>
        /// TrafficLightData jumps to 108, leaving 9 to 107 unnamed.
        /// </summary>
        TrafficLightData=108,
        ExportData=109
    }
}
