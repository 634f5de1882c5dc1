/*
 * Linear pointer kinds 0 to 5; Bar (2) and BarPointer (0) are distinct values.
 */
namespace CalvoVia.Controls.Tacho
{
 public enum ELinearPointerType
    {
       BarPointer, SymbolPointer,
       Bar = 2,
       Needle = 3,
       Pointer = 4,
       Symbol = 5
    }
}
