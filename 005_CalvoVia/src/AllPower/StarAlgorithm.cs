using System;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// None is -1 so the zero value means And; a default-initialized field is therefore And, not
    /// None.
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
    /// NoCondition is -1 while None is 0, so the two are distinct values.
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
    /// Stored by position; inserting a format anywhere but the end shifts all later formats in
    /// saved data.
    /// </summary>
    public enum ECellFormat
    {
        None, Euro, Dollar, sFr, Percent, SpecialSymbol, PercentNoFactor,
        TEuro, MioEuro, BioEuro, TDollar, MioDollar,
        BioDollar, TsFr, MiosFr, BiosFr, Time, Date, DateTime, Pound,
        FullPound, TPound, MioPound, BioPound, CHF,
        TCHF, MioCHF, BioCHF,
        BnChf = 28,
        BnDollar = 29,
        BnEuro = 30,
        BnPound = 31,
        BnSfr = 32,
        Chf = CHF,
        Datum = 33,
        Dec0 = 34,
        EUR = 35,
        GBP = 36,
        GBP2 = 37,
        GBPNotRound = 38,
        GENERAL = 39,
        InBSfr = 40,
        InKDollar = 41,
        InKEuro = 42,
        InKPound = 43,
        InKSfr = 44,
        InKSfr2 = 45,
        InMSfr = 46,
        InMioDollar = 47,
        InMioEuro = 48,
        InMioPound = 49,
        InMioSfr = 50,
        InMrdDollar = 51,
        InMrdEuro = 52,
        InMrdPound = 53,
        InMrdSfr = 54,
        MillardCHF = 55,
        MillardChf = MillardCHF,
        MillardEuro = 56,
        MillardGBP = 57,
        MillardUSD = 58,
        MilleniumCHF = 59,
        MilleniumCHF_GBP = 60,
        MilleniumEUR = 61,
        MilleniumGBP = 62,
        MilleniumUSD = 63,
        MilliardenSchweizerFranken2DP = 64,
        MillionCHF = 65,
        MillionCHF2 = 66,
        MillionEUR = 67,
        MillionGBP = 68,
        MillionUSD = 69,
        MillionenDollar = 70,
        MillionenEuro = 71,
        MillionenPfund = 72,
        MillionenSchweizerFranken = 73,
        MillionenSchweizerFranken2DP = 74,
        MioCHF2 = 75,
        MioChf = MioCHF,
        MioEUR = 76,
        MioGBP = 77,
        MioUSD = 78,
        MnChf = 79,
        MnDollar = 80,
        MnEuro = 81,
        MnPound = 82,
        MnSfr = 83,
        NoFormat = 84,
        NotSet = 85,
        PERCENT = Percent,
        Percent1 = 86,
        Percent2 = 87,
        PercentPoint = 88,
        PercentScalar = 89,
        Percentage = 90,
        Percentage100 = 91,
        Percentage2 = 92,
        PercentageChanges = 93,
        Pound_Sterling = 94,
        SFr = sFr,
        SFr_4p = 95,
        Sfr = sFr,
        TauCHF = 96,
        TauChf = TauCHF,
        TauEURO = 97,
        TauGBP = 98,
        TauUSD = 99,
        TausendDollar = 100,
        TausendDollar2DP = 101,
        TausendEuro = 102,
        TausendEuro2DP = 103,
        TausendPfund = 104,
        TausendPfund2DP = 105,
        TausendSchweizerFranken = 106,
        TausendSchweizerFranken2DP = 107,
        TausendSchweizerFranken2DPCCU = 108,
        TimestampDate = 109,
        TimestampDateTime = 110,
        TimestampTime = 111,
        TnChf = 112,
        TnDollar = 113,
        TnEuro = 114,
        TnPound = 115,
        TnSfr = 116,
        USD = 117,
        Uhrzeit = 118,
        Unknown = 119,
        Usd = USD,
        ZahlDollar = 120,
        ZahlEuro = 121,
        ZahlPfund = 122,
        ZahlPfund2DP = 123,
        ZahlProzent = 124,
        ZahlSchweizerFranken = 125,
        ZahlSchweizerFranken2DPCCU = 126,
        Zeitstempel = 127,
        ctCurrencyCHFIntegral = 128,
        ctCurrencyCHFIntegral2 = 129,
        ctCurrencyCHFKilo = 130,
        ctCurrencyCHFKilo2 = 131,
        ctCurrencyCHFMio = 132,
        ctCurrencyCHFMio2 = 133,
        ctCurrencyCHFMrd = 134,
        ctCurrencyChFMrd2 = 135,
        ctCurrencyEUR = 136,
        ctCurrencyEURKilo = 137,
        ctCurrencyEURMio = 138,
        ctCurrencyEURMrd = 139,
        ctCurrencyGBP = 140,
        ctCurrencyGBPIntegral = 141,
        ctCurrencyGBPKilo = 142,
        ctCurrencyGBPMio = 143,
        ctCurrencyGBPMrd = 144,
        ctCurrencyUSD = 145,
        ctCurrencyUSDKilo = 146,
        ctCurrencyUSDMio = 147,
        ctCurrencyUSDMrd = 148,
        ctDate = 149,
        ctDateTime = 150,
        ctPercentWiF = 151,
        ctPercentWoF = 152,
        ctTime = 153,
        integer = 154
    }

    public enum EStarQueryComparison
    {
        None = 0,
        PrevYear = 1,
        PrevPeriod = 2,
        Dataset = 3,
        Perious = 4,
        PreviousYear = 5
    }
    public enum EStarQueryRelation
    {
        Absolute = 0,
        RelativeDeviation = 1,
        AbsoluteDeviation = 2
    }
        public enum EStarQueryOperand
        {
            Ignore,
            And,
            Or,
            AndNot,
            OrNot
        }

        /// <summary>
        /// Stored by position, so new actions must be appended; the Reserved entries hold their
        /// slots to keep later values stable.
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
    /// The obsolete values keep numbers 3 and 4 so stored columns still map to the right types.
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
