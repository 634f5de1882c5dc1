/*
 * Five row sort choices matching the column enum; None is the default.
 */
namespace SolriNia.WPF.GraphicSidebar
{
    public enum EAnalysisSortRowOptions
    {
        None,
        Descending,
        Ascending,
        Alphabetically,
        Reverse,
    }
}
