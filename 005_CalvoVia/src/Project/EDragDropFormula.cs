/*
 * Two drag-drop formulas, AbsDeviation 0 and RelDeviation 1.
 */
namespace CalvoVia.Project
{
    public enum EDragDropFormula
    {
        AbsDeviation,
        RelDeviation
    }
}
