// Stands in for the analysis server's analysis data options (StarAnalysisOptions of the data source the
// program sends): the options that the sidebars and option pages set hide empty rows and columns, reverse
// the sign, sort rows and columns and scale the cells of the result.

using CalvoVia.AllPower;
using static CalvoVia.AllPower.StarAnalysisOptions;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        /// <summary>
        /// The "Zero rows" switches: the table's (HideEmptyLines), the chart's (ReturnZeroRows) and the map's (NoZeros).
        /// </summary>
        private static readonly EPLanravanDataOption[] HideEmptyRows = { EPLanravanDataOption.SuppressZeroRows, EPLanravanDataOption.ReturnZeroRows, EPLanravanDataOption.NoZeros };

        /// <summary>
        /// The "Zero cols" switches: the table's and the map's (HideEmptyColumns, NoZeroCols) and the chart's (ReturnZeroCols).
        /// </summary>
        private static readonly EPLanravanDataOption[] HideEmptyCols = { EPLanravanDataOption.SuppressZeroCols, EPLanravanDataOption.ReturnZeroCols };

        /// <summary>
        /// The factor from a stored value to the value a cell shows: -1 for ReverseSign, divided by the
        /// ScaleFactor (Thousand, Million, Billion; the other scale types show the values as they are).
        /// </summary>
        private static double ShownFactor(OpenDocument opened)
        {
            var options = opened.DataSource?.AnalysisOptions;
            return (options?.DataOptions?.Contains(EPLanravanDataOption.RevertSign) == true ? -1 : 1) / ScaleFactor(opened);
        }

        private static double ScaleFactor(OpenDocument opened)
        {
            switch (opened.DataSource?.AnalysisOptions?.ScaleType)
            {
                case EScaleType.Thousand:
                    return 1e3;
                case EScaleType.Million:
                    return 1e6;
                case EScaleType.Billion:
                    return 1e9;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Sets the row and column elements the result shows: the axes' elements without the rows (columns)
        /// whose cells are all 0 when an option hides them, in the order the graph sidebar's sorts ask for,
        /// as it names them: rows "Descending" (AscendingRows), "Ascending" (AscendingRowsName),
        /// "Alphabetically" (DescendingRowsName), "Reverse" (ReverseRows); columns "Descending" (AscendingCols),
        /// "Ascending" (DescendingCols), "Alphabetically" (AscendingColsName), "Reverse" (ReverseCols). Rows sort
        /// by their cell in the reference column (MarkedColId), else by their sum; columns by the reference row
        /// (MarkedRowId), else by their sum.
        /// </summary>
        private void ShowByDataOptions(OpenDocument opened)
        {
            var options = opened.DataSource?.AnalysisOptions?.DataOptions ?? new List<EPLanravanDataOption>();
            var rowAxis = opened.Now.Rows.FirstOrDefault() ?? new DataAxis();
            var colAxis = opened.Now.Columns.FirstOrDefault() ?? new DataAxis();
            var factor = ShownFactor(opened);
            double Value(string row, string col)
            {
                var at = CellAt(opened, -1, -1);
                at[rowAxis.Dimension] = row;
                at[colAxis.Dimension] = col;
                return CellValue(opened.Cube, at) * factor;
            }
            var rows = rowAxis.Elements.ToList();
            var cols = colAxis.Elements.ToList();
            if (options.Any(HideEmptyRows.Contains))
            {
                rows = rows.Where(r => cols.Any(c => Value(r, c) != 0)).ToList();
            }
            if (options.Any(HideEmptyCols.Contains))
            {
                cols = cols.Where(c => rows.Any(r => Value(r, c) != 0)).ToList();
            }
            var markedCol = ElementName(data.Dimension(colAxis.Dimension ?? ""), opened.DataSource?.AnalysisOptions?.MarkedColId);
            var markedRow = ElementName(data.Dimension(rowAxis.Dimension ?? ""), opened.DataSource?.AnalysisOptions?.MarkedRowId);
            double RowKey(string row) => cols.Contains(markedCol) ? Value(row, markedCol) : cols.Sum(c => Value(row, c));
            double ColKey(string col) => rows.Contains(markedRow) ? Value(markedRow, col) : rows.Sum(r => Value(r, col));
            opened.ShownRows = Sorted(rows, RowKey, options, EPLanravanDataOption.AscendingRows, EPLanravanDataOption.AscendingRowsName, EPLanravanDataOption.DescendingRowsName, EPLanravanDataOption.ReverseRows);
            opened.ShownCols = Sorted(cols, ColKey, options, EPLanravanDataOption.AscendingCols, EPLanravanDataOption.DescendingCols, EPLanravanDataOption.AscendingColsName, EPLanravanDataOption.ReverseCols);
        }

        private static List<string> Sorted(List<string> elements, Func<string, double> key, List<EPLanravanDataOption> options,
            EPLanravanDataOption descending, EPLanravanDataOption ascending, EPLanravanDataOption alphabetically, EPLanravanDataOption reverse)
        {
            if (options.Contains(descending))
            {
                return elements.OrderByDescending(key).ToList();
            }
            if (options.Contains(ascending))
            {
                return elements.OrderBy(key).ToList();
            }
            if (options.Contains(alphabetically))
            {
                return elements.OrderBy(e => e, StringComparer.CurrentCultureIgnoreCase).ToList();
            }
            return options.Contains(reverse) ? Enumerable.Reverse(elements).ToList() : elements;
        }
    }
}
