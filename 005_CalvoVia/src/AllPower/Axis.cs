namespace CalvoVia.AllPower
{
    public enum AxisType
    {
        Cols, Rows, None, Col = 3, ColAxis = 4, Columns = 5, Multi = 6, Pov = 7, Row = 8, RowAxis = 9, Slicer = 10
    }
    public enum EAxisScalingType
    {
        Automatic,
        Fixed,
        Percent
    }
}
