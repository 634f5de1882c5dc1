/*
 * Public enum of five column sort choices; None is zero, the default.
 */
namespace SolriNia.WPF.GraphicSidebar
{
    public enum EAnalysisSortColOptions
    {
        None,
        Descending,
        Ascending,
        Alphabetically,
        Reverse,

    }
}
