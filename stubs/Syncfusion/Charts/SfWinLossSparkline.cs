// Stand-in for the win/loss sparkline of Syncfusion.UI.Xaml.Charts: a plain sparkline control with the
// members of SparklineBase that the table's cell templates set; no drawing.
namespace Syncfusion.UI.Xaml.Charts
{
    public class SfWinLossSparkline : SparklineBase
    {
    }
}
