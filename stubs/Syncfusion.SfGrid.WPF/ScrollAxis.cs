// Stand-in for Syncfusion.UI.Xaml.ScrollAxis (row/column addressing of the Syncfusion grids).
namespace Syncfusion.UI.Xaml.ScrollAxis
{
    /// <summary>A row and column position in a grid.</summary>
    public struct RowColumnIndex : IEquatable<RowColumnIndex>
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public bool Equals(RowColumnIndex other) => RowIndex == other.RowIndex && ColumnIndex == other.ColumnIndex;

        public override bool Equals(object obj) => obj is RowColumnIndex other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(RowIndex, ColumnIndex);

        public override string ToString() => $"RowColumnIndex({RowIndex}, {ColumnIndex})";
    }
}
