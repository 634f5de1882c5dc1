/*
 * Lists the data options as implicitly numbered members, from None at 0 to ShowFreeComparison at
 * 42.
 */
namespace VelnoNia.PresInterfaces
{
    public enum ELanravanDataOption
    {
        /// <summary>
        /// None, at 0, is also what default(ELanravanDataOption) yields.
        /// </summary>
        None,
        NormCols,
        NormRows,
        Index,
        RelativeDeviation,
        AbsoluteDeviation,
        ColCumulate,
        Randomize,
        SuppressZeroCols,
        SuppressZeroRows,
        SortRowsReverse,
        SortRowsUp,
        SortRowsDown,
        SortRowsAlphabet,
        SortColsReverse,
        SortColsUp,
        SortColsDown,
        SortColsAlphabet,
        AbcAnalysis,
        TrafficLight,
        TrafficLightPrevYear,
        TrafficLightPrevPer,
        TrafficLightScenario,
        ComparisonPrevYear,
        ComparisonPrevYearMulti,
        ComparisonPrevPer,
        ComparisonScenario,
        ComparisonFreedDim,
        NoAutoCalc,
        ShowNumberOfChildren,
        SortRowsFirstComparison,
        CalcSumInFrontend,
        FixedColors,
        Vip,
        /// <summary>
        /// Top10 is 34 only by its position; adding a member above it would renumber it and every
        /// later one, so numbers kept outside the program would no longer match.
        /// </summary>
        Top10,
        FulfillmentDegree,
        NormColsFromBack,
        PeriodRolling,
        ClearPeriodsAfterActualPeriod,
        RevertSign,
        SuppressZeroRowsOnServer,
        ShowHierarchy,
        ShowFreeComparison
    }
}
