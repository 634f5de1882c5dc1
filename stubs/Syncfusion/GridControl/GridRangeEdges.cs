// Stand-in for the edges of a Syncfusion.Windows.Controls.Grid.GridRangeInfo as its enumeration gives
// them: each edge is a position whose Record is the row or column index.
namespace Syncfusion.Windows.Controls.Grid
{
    /// <summary>The top, left, bottom and right edges of one range.</summary>
    public class GridRangeEdges
    {
        public GridRangeEdges(int top, int left, int bottom, int right)
        {
            Top = new GridRangePosition(top);
            Left = new GridRangePosition(left);
            Bottom = new GridRangePosition(bottom);
            Right = new GridRangePosition(right);
        }

        public GridRangePosition Top { get; }

        public GridRangePosition Left { get; }

        public GridRangePosition Bottom { get; }

        public GridRangePosition Right { get; }
    }

    /// <summary>One edge of a range: the row or column index it stands at.</summary>
    public readonly struct GridRangePosition
    {
        public GridRangePosition(int record)
        {
            Record = record;
        }

        public int Record { get; }
    }
}
