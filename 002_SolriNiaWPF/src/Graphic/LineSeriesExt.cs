using System.Collections.ObjectModel;
using System.Windows;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// This class is an extension of <see cref="LineSeries"/>
    /// in this code a new segment creation structure has provided.
    ///
    /// This series is used primarily for plotting features
    /// in the <see cref="Syncfusion.UI.Xaml.Charts.SfChart"/>
    /// <code>
    ///SfChart linechart = new SfChart();
    ///linechart.Series.Add(new LineSeriesExt(graphicViewControl)
    ///{
    ///    ItemsSource = viewModel.DataPoints,
    ///    XBindingPath="Days",
    ///    YBindingPath="Income"
    ///});
    /// </code> 
    /// </summary>
    public class LineSeriesExt : LineSeries
    {
        GraphicViewControl graphicViewControl;
        /// <summary>
        /// Exposes the protected Segments collection, so segments can find their own index and
        /// detect whether they are first or last.
        /// </summary>
        public ObservableCollection<ChartSegment> ChartSegments
        {
            get { return this.Segments; }
        }

        public LineSeriesExt(GraphicViewControl lcGraphicViewControl) : base()
        {
            this.graphicViewControl = lcGraphicViewControl;
        }

        /// <summary>
        /// This method creates line segment
        /// </summary>
        /// <returns></returns>
        protected override ChartSegment CreateSegment()
        {
            return new LineSegmentExt(this.graphicViewControl);
        }
    }
}
