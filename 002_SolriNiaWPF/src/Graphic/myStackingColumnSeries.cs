using System.Collections.ObjectModel;
using Syncfusion.UI.Xaml.Charts;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Temp solution related to row select. Added extra exposure for segments in bar
    /// </summary>
    internal class myStackingColumnSeries : StackingColumnSeries
    {
        /// <summary>
        /// Exposes the protected Segments collection so row selection can reach the individual bar
        /// segments.
        /// </summary>
        public ObservableCollection<ChartSegment> GetSegments()
        {
            return this.Segments;
        }
    }
}
