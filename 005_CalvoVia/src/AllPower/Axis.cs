namespace CalvoVia.AllPower
{
    public enum AxisType
    {
        Cols, Rows, None
    }
    public enum EAxisScalingType
    {
        Automatic,
        Fixed,
        Percent
    }
}
