using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.Controls
{
    /// <summary>
    /// Print manager of the log grid: prints the grid it is created for.
    /// </summary>
    public class CustomManagerBase : GridPrintManager
    {
        public CustomManagerBase(SfDataGrid grid) : base(grid)
        {
        }
    }
}
