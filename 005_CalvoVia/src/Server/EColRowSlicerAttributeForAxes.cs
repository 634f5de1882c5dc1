/*
 * Names six axis kinds, numbered zero to five in declaration order.
 */
namespace CalvoVia.Server
{
    public enum EColRowSlicerAttributeForAxes
    {
        Column,
        Row,
        Slicer,
        BI4Column = 3,
        BI4Row = 4,
        Col = 5
    }
}
