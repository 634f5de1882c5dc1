/*
 * Period kinds numbered 0 to 46 by position; explicit numbers appear only at the end, where they
 * match the count.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarPeriodTypeElement
    {
            NoPeriod,
            DayBasis,
            WeekBasis,
            MonthBasis,
            TertialBasis,
            QuarterBasis,
            HalfYearBasis,
            YearBasis,
            /// <summary>
            /// WeekD is 8, directly after YearBasis (7), so every later implicit number depends on
            /// this order.
            /// </summary>
            WeekD, 
            TertialM, 
            TertialW, 
            TertialD, 
            MonthW, 
            MonthD, 
            QuarterM, 
            QuarterW, 
            QuarterD, 
            HalfYearQ, 
            HalfYearM, 
            HalfYearW, 
            HalfYearD, 
            YearH, 
            YearM, 
            YearQ, 
            YearW, 
            YearD, 
            OtherPeriod,
            YearQb, 
            QuarterMd,
            YearQmd,
            YearWb,
            /// <summary>
            /// HalfYear is 31 and differs from HalfYearBasis (6), just as Year (46) differs from
            /// YearBasis (7).
            /// </summary>
            HalfYear,
            MonthDecember,
            /// <summary>
            /// DayBasis1 is 33, not the 1 of DayBasis; DayBasis10 is 42.
            /// </summary>
            DayBasis1,
            DayBasis2,
            DayBasis3,
            DayBasis4,
            DayBasis5,
            DayBasis6,
            DayBasis7,
            DayBasis8,
            DayBasis9,
            DayBasis10,
            Lastxx,
            /// <summary>
            /// Actual = 44 follows Lastxx (43), so the explicit tail stays contiguous.
            /// </summary>
            Actual = 44,
            Current = 45,
            Year = 46
    }
}
