/*
 * Axis kinds and scaling modes; several aliases share the values of Cols (0) and Rows (1).
 */
namespace CalvoVia.AllPower
{
    public enum AxisType
    {
        Cols, Rows, None, Col = Cols, ColAxis = Cols, Columns = Cols, Multi = 3, Pov = 4, Row = Rows, RowAxis = Rows, Slicer = 5
    }
    public enum EAxisScalingType
    {
        Automatic,
        Fixed,
        Percent
    }
}
