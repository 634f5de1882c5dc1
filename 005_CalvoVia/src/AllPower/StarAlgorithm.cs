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
        OrNot = 3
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
        NoCondition = -1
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
        TCHF, MioCHF, BioCHF
    }

    public enum EStarQueryComparison
    {
        None = 0,
        PrevYear = 1,
        PrevPeriod = 2,
        Dataset = 3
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
            ReadWriteRowGroupWithIDs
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
        ProgressBar = 8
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
