namespace CalvoVia.AllPower
{
    /// <summary>
    /// Values are partly explicit: Bar is 2 and the following names count up to 11, Cube restarts
    /// at 12 up to Sunburst at 25, then Radar 26, Waterfall 27, LinesDotted 28, LinesDashed 29,
    /// BoxPlot 30. A new type needs an explicit unused number, 31 or higher.
    /// </summary>
    public enum EChartType
    {
        None = 0,
        Lines = 1,
        LinesDotted = 28, LinesDashed = 29,
        Bar = 2,
        Area,
        Scatter,
        Pie,
        Curve,
        Pareto,
        Step,
        HighLowClose,
        Surface,
        Polar,
        Radar = 26,
        Cube = 12,
        Doughnut,
        Pyramid,
        Bubble,
        OpenHighLowClose,
        Candlestick,
        Contour,
        CurveArea,
        Gantt,
        Funnel,
        Sparkline,
        RadarLine,
        PolarLine,
        Sunburst,
        Waterfall = 27,
        BoxPlot = 30
    };
}
