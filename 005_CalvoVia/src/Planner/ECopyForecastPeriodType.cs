namespace CalvoVia.Planner
{
    /// <summary>
    /// FromSlicers is 0 and the default.
    /// </summary>
    public enum ECopyForecastPeriodType
    {
        FromSlicers,
        FromColRow,
        Fixed,
        FromDataspace
    }
}
