/*
 * One data point of a spark line: its position, value and column header.
 */
using System.Globalization;

namespace SolriNia.WPF.Table
{
    public class SparkLineModel
    {
        public int Number { get; set; }

        public double Value { get; set; }

        public string ColumnHeader { get; set; }

        /// <summary>
        /// Invariant culture always gives a dot as the decimal separator, e.g. "2.5", whatever the
        /// user's locale.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
