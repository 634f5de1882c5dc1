/*
 * Lists period options; Default is 14 because the five Reserved members hold 9 through 13.
 */
namespace VelnoNia.PresInterfaces
{
    public enum ELanravanPeriodOption
    {
        None,
        Cumulation,
        Average,
        MovingCumulation,
        MovingAverage,
        Decumulation,
        GjCumulation,
        MonthCumulation,
        AllYearCumulation,
        Reserved1,
        Reserved2,
        Reserved3,
        Reserved4,
        Reserved5,
        Default
    }
}
