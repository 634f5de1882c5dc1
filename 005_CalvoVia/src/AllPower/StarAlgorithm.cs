/*
 * Enumerations for star query operators, formula conditions, cell number formats, query comparison
 * and relation modes, table init actions, column types and axis label overlap handling. Many
 * members are aliases holding the same integer as another member, so comparisons cannot tell them
 * apart, and a switch cannot list two names of one value as separate cases. Where a set mixes
 * implicit and explicit numbers, the explicit ones mostly continue the implicit count, so
 * inserting a member into the implicit part renumbers everything after it.
 */
using System;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// None is -1, so default(EStarAttributeOperator), and any field not yet assigned, is And (0),
    /// not None.
    /// </summary>
    public enum EStarAttributeOperator
    {
        None = -1,
        And = 0,
        Or = 1,
        AndNot = 2,
        OrNot = 3,
        Equal = 4
    }
    /// <summary>
    /// None (0) and NoCondition (-1) are separate values; the default of this type is None, and
    /// Equal takes 12, the number after ResultIsSmallerEqual (11).
    /// </summary>
    public enum EStarFormulaCondition
    {
        None = 0,
        AnyOperandIsZero = 1,
        FirstOperandIsZero = 2,
        SecondOperandIsZero = 3,
        ResultIsZero = 4,
        ResultIsNonZero = 5,
        ResultIsEqual = 6,
        ResultIsNonEqual = 7,
        ResultIsBigger = 8,
        ResultIsBiggerEqual = 9,
        ResultIsSmaller = 10,
        ResultIsSmallerEqual = 11,
        NoCondition = -1,
        Equal = 12
    }

    /// <summary>
    /// Members from None to BioCHF count 0 to 27 in order; every later name either aliases one of
    /// these or takes an explicit number from 28 to 63. Enum.ToString on a shared value returns one
    /// of the names holding it, not necessarily the one written in code, so a round trip through
    /// strings can change the name.
    /// </summary>
    public enum ECellFormat
    {
        None, Euro, Dollar, sFr, Percent, SpecialSymbol, PercentNoFactor,
        TEuro, MioEuro, BioEuro, TDollar, MioDollar,
        BioDollar, TsFr, MiosFr, BiosFr, Time, Date, DateTime, Pound,
        FullPound, TPound, MioPound, BioPound, CHF,
        TCHF, MioCHF, BioCHF,
        BnChf = BioCHF,
        BnDollar = BioDollar,
        BnEuro = BioEuro,
        BnPound = BioPound,
        BnSfr = BiosFr,
        /// <summary>
        /// Chf is its own value, 63, separate from CHF (24); the two names differ only in case.
        /// </summary>
        Chf = 63,
        Datum = Date,
        Dec0 = 28,
        EUR = Euro,
        GBP = Pound,
        GBP2 = 29,
        GBPNotRound = 30,
        GENERAL = 31,
        InBSfr = 32,
        InKDollar = TDollar,
        InKEuro = TEuro,
        InKPound = TPound,
        InKSfr = TsFr,
        InKSfr2 = 33,
        InMSfr = 34,
        InMioDollar = MioDollar,
        InMioEuro = MioEuro,
        InMioPound = MioPound,
        InMioSfr = MiosFr,
        InMrdDollar = BioDollar,
        InMrdEuro = BioEuro,
        InMrdPound = BioPound,
        InMrdSfr = BiosFr,
        MillardCHF = BioCHF,
        /// <summary>
        /// MillardChf aliases BiosFr (15), while MillardCHF aliases BioCHF (27).
        /// </summary>
        MillardChf = BiosFr,
        MillardEuro = BioEuro,
        MillardGBP = BioPound,
        MillardUSD = BioDollar,
        MilleniumCHF = TCHF,
        MilleniumCHF_GBP = TsFr,
        MilleniumEUR = TEuro,
        MilleniumGBP = TPound,
        MilleniumUSD = TDollar,
        MilliardenSchweizerFranken2DP = 36,
        /// <summary>
        /// The Million aliases take the values of the Bio members, e.g. MillionEUR equals BioEuro
        /// (9) and not MioEuro (8), while the Millionen and Mio aliases take the Mio values.
        /// </summary>
        MillionCHF = BiosFr,
        MillionCHF2 = BioCHF,
        MillionEUR = BioEuro,
        MillionGBP = BioPound,
        MillionUSD = BioDollar,
        MillionenDollar = MioDollar,
        MillionenEuro = MioEuro,
        MillionenPfund = MioPound,
        MillionenSchweizerFranken = MiosFr,
        MillionenSchweizerFranken2DP = 38,
        /// <summary>
        /// MioCHF2 has its own value, 39, and MioChf aliases MiosFr (14) rather than MioCHF (26).
        /// </summary>
        MioCHF2 = 39,
        MioChf = MiosFr,
        MioEUR = MioEuro,
        MioGBP = MioPound,
        MioUSD = MioDollar,
        MnChf = MioCHF,
        MnDollar = MioDollar,
        MnEuro = MioEuro,
        MnPound = MioPound,
        MnSfr = MiosFr,
        NoFormat = None,
        NotSet = None,
        PERCENT = Percent,
        Percent1 = 40,
        Percent2 = 41,
        PercentPoint = 42,
        PercentScalar = PercentNoFactor,
        Percentage = Percent,
        Percentage100 = 43,
        Percentage2 = 44,
        PercentageChanges = 45,
        Pound_Sterling = 46,
        SFr = sFr,
        SFr_4p = 47,
        Sfr = sFr,
        TauCHF = TCHF,
        TauChf = TsFr,
        TauEURO = TEuro,
        TauGBP = TPound,
        TauUSD = TDollar,
        TausendDollar = TDollar,
        TausendDollar2DP = 48,
        TausendEuro = TEuro,
        TausendEuro2DP = 49,
        TausendPfund = TPound,
        TausendPfund2DP = 50,
        TausendSchweizerFranken = TsFr,
        TausendSchweizerFranken2DP = 51,
        TausendSchweizerFranken2DPCCU = 52,
        TimestampDate = Date,
        TimestampDateTime = DateTime,
        TimestampTime = Time,
        TnChf = TCHF,
        TnDollar = TDollar,
        TnEuro = TEuro,
        TnPound = TPound,
        TnSfr = TsFr,
        USD = Dollar,
        Uhrzeit = Time,
        Unknown = 53,
        /// <summary>
        /// Usd aliases USD, itself an alias of Dollar, so all three are 2.
        /// </summary>
        Usd = USD,
        ZahlDollar = Dollar,
        ZahlEuro = Euro,
        ZahlPfund = Pound,
        ZahlPfund2DP = 54,
        ZahlProzent = Percent,
        ZahlSchweizerFranken = sFr,
        ZahlSchweizerFranken2DPCCU = 55,
        Zeitstempel = DateTime,
        ctCurrencyCHFIntegral = 56,
        ctCurrencyCHFIntegral2 = 57,
        ctCurrencyCHFKilo = TCHF,
        ctCurrencyCHFKilo2 = 58,
        ctCurrencyCHFMio = MioCHF,
        ctCurrencyCHFMio2 = 59,
        ctCurrencyCHFMrd = BioCHF,
        ctCurrencyChFMrd2 = 60,
        ctCurrencyEUR = Euro,
        ctCurrencyEURKilo = TEuro,
        ctCurrencyEURMio = MioEuro,
        ctCurrencyEURMrd = BioEuro,
        ctCurrencyGBP = Pound,
        ctCurrencyGBPIntegral = 61,
        ctCurrencyGBPKilo = TPound,
        ctCurrencyGBPMio = MioPound,
        ctCurrencyGBPMrd = BioPound,
        ctCurrencyUSD = Dollar,
        ctCurrencyUSDKilo = TDollar,
        ctCurrencyUSDMio = MioDollar,
        ctCurrencyUSDMrd = BioDollar,
        ctDate = Date,
        ctDateTime = DateTime,
        ctPercentWiF = Percent,
        ctPercentWoF = PercentNoFactor,
        ctTime = Time,
        integer = 62
    }

    /// <summary>
    /// Perious aliases PrevPeriod (2) and PreviousYear aliases PrevYear (1).
    /// </summary>
    public enum EStarQueryComparison
    {
        None = 0,
        PrevYear = 1,
        PrevPeriod = 2,
        Dataset = 3,
        Perious = PrevPeriod,
        PreviousYear = PrevYear
    }
    public enum EStarQueryRelation
    {
        Absolute = 0,
        RelativeDeviation = 1,
        AbsoluteDeviation = 2
    }
        /// <summary>
        /// And is 1 here but 0 in EStarAttributeOperator, so casting one enum to the other through
        /// its number does not keep the name.
        /// </summary>
        public enum EStarQueryOperand
        {
            Ignore,
            And,
            Or,
            AndNot,
            OrNot
        }

        /// <summary>
        /// Implicit values run from HideCol1 (0) to ReadWriteRowGroupWithIDs (32), and the explicit
        /// ones continue from ApplyDecolsAt (33) to ÖffneKarte (53) with no gaps or shared values.
        /// UltimateInitAction.TableAction is a protobuf-net member of this type and is written as
        /// its number, so inserting a member into the implicit part would change what stored
        /// numbers mean.
        /// </summary>
        public enum EUltimateInitAction
        {
            HideCol1, HideCol2, HideRowSelector, ReservedSetSlicer, HideColGroupWithIDs, HideRowGroupWithIDs,
            ShowColGroupWithIDs, ShowRowGroupWithIDs, MessageBox, SendData, SendDataWithCalc,
            ReservedSetChildrenFromFather, CopyFuntionReserved, CopyOrSplashInputValue, ShowOtherTable,
            ReloadColRowDefinition, SelectElementAndChangeBaseValue, SetDataOption, ClearDataOption,
            ClearAllDataOptions, SetPeriodOption, SetSubsetElementsType, ShowInfoText, AlternativeInput,
            SetElementAggregationVisibility,ProcessValidation,
            CopyFormulaColToOlap,
            WriteData,
            ReadOnlyColGroupWithIDs,
            ReadWriteColGroupWithIDs,
            ExportCellData,
            ReadOnlyRowGroupWithIDs,
            ReadWriteRowGroupWithIDs,
            ApplyDecolsAt = 33,
            ApplyDerowsAt = 34,
            COPYSPLASHFROMACTION = 35,
            COPYSPLASHFROMPLANNERDEFINITION = 36,
            CallVBMacro = 37,
            CommentAction = 38,
            Copysplash = 39,
            CsetAction = 40,
            CwsetAction = 41,
            ExchangePanels = 42,
            Global_condition = 43,
            HideExcel = 44,
            NetDisplayCondition = 45,
            OpenModalForm = 46,
            OpenTable = 47,
            RowCommentAction = 48,
            SetzeZelleWennKlickAufText = 49,
            TableAction = 50,
            Zieltabelle = 51,
            ZuletztOffeneDokumente = 52,
            ÖffneKarte = 53
        }

    /// <summary>
    /// Databar and Sparkline alias DataBar (6) and SparkLine (7). NotSet is 12, distinct from
    /// Default (0), which is the value an unset field holds.
    /// </summary>
    public enum EStarLightColType {
        Default = 0,
        Data = 1,
        Text = 2,
        TrafficLightColorObsolete = 3,
        TrafficLightImageObsolete = 4,
        TrafficLightBulletGraph = 5,
        DataBar = 6,
        SparkLine = 7,
        ProgressBar = 8,
        Databar = DataBar,
        Fortschrittsbalken = 9,
        Graph = 10,
        Image = 11,
        NotSet = 12,
        PercentBar = 13,
        Ranking = 14,
        SpacerCol = 15,
        SparkData = 16,
        Sparkline = SparkLine,
        Value = 17,
        ValueCur = 18,
        ValuePercent = 19
    }

    public enum AxisLabelsIntersectAction
    {
        None,
        MultipleRows,
        Hide,
        Auto,
        Wrap
    }
}
