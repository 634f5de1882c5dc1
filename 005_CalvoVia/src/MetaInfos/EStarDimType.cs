using System;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Every value is explicit, so the listing order carries no meaning; Unknown is -1, and Free is
    /// 0 and therefore the default.
    /// </summary>
    public enum EStarDimType 
    {
            Free = 0,
            Dataset = 1,
            Period = 2,
            Year = 3,
            Currency = 4,
            Var = 5,
            Subsystem = 6,
            Attribute = 7,
            /// <summary>
            /// Twelve is placed here out of order; it sits between Attribute (7) and DocPeriod (20)
            /// only in the text.
            /// </summary>
            AttributeCurrency = 12,
            DayOfWeek = 11,
            DayOfWeekVirtual = 14,
            DocPeriod = 20,
            DocVar = 21,
            Ignore = 19,
            Objects = 16,
            ObjectStrcuture = 17,
            ObjectType = 18,
            Options = 8,
            PeroidFree = 9,
            Repository = 22,
            Unknown = -1,
            UserDim = 15,
            Week = 10,
            WeekVirtual = 13           
    }
}
