// Stands in for the analysis server's analysis data options (StarAnalysisOptions of the data source the
// program sends): the options that the sidebars and option pages set hide empty rows and columns, reverse
// the sign, sort rows and columns and scale the cells of the result; the period option cumulates, averages,
// cumulates or averages over the last MovingPeriodOptionCount periods (moving) or decumulates the cells along
// the axis of the period (Year) elements. The period options that need months (GjCumulation, MonthCumulation,
// AllYearCumulation) and the others show the values as they are.

using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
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
        /// Sets the row and column places the result shows: the axes' places without the rows (columns)
        /// whose cells are all 0 when an option hides them, in the order the sidebars' sorts ask for (the table's
        /// sidebar names the same options SDescending ... for rows, HDescending ... for columns), as the chart's
        /// names them: rows "Descending" (AscendingRows), "Ascending" (AscendingRowsName),
        /// "Alphabetically" (DescendingRowsName), "Reverse" (ReverseRows); columns "Descending" (AscendingCols),
        /// "Ascending" (DescendingCols), "Alphabetically" (AscendingColsName), "Reverse" (ReverseCols). Rows sort
        /// by their cell in the reference column (MarkedColId), else by their sum; columns by the reference row
        /// (MarkedRowId), else by their sum. Answers the value a cell shows (sign and scale applied).
        /// </summary>
        private Func<AxisPlace, AxisPlace, double?> ShowByDataOptions(OpenDocument opened, List<AxisPlace> rows, List<AxisPlace> cols)
        {
            var analysis = opened.DataSource?.AnalysisOptions;
            var options = analysis?.DataOptions ?? new List<EPLanravanDataOption>();
            var factor = ShownFactor(opened);
            var values = ByPeriodOption(opened, rows, cols, PlaceValues(opened, rows, cols));
            double? Value(AxisPlace row, AxisPlace col) => values(row, col) * factor;
            bool Empty(List<double?> cells) => cells.Contains(0) && cells.All(v => v == 0 || v == null);
            if (options.Any(HideEmptyRows.Contains))
            {
                rows = rows.Where(r => !Empty(cols.Select(c => Value(r, c)).ToList())).ToList();
            }
            if (options.Any(HideEmptyCols.Contains))
            {
                cols = cols.Where(c => !Empty(rows.Select(r => Value(r, c)).ToList())).ToList();
            }
            var markedCol = cols.FirstOrDefault(c => c.Header.MemIdTupel.Contains(analysis?.MarkedColId));
            var markedRow = rows.FirstOrDefault(r => r.Header.MemIdTupel.Contains(analysis?.MarkedRowId));
            double RowKey(AxisPlace row) => (markedCol != null ? Value(row, markedCol) : cols.Sum(c => Value(row, c))) ?? 0;
            double ColKey(AxisPlace col) => (markedRow != null ? Value(markedRow, col) : rows.Sum(r => Value(r, col))) ?? 0;
            opened.ShownRows = Sorted(rows, RowKey, options, EPLanravanDataOption.AscendingRows, EPLanravanDataOption.AscendingRowsName, EPLanravanDataOption.DescendingRowsName, EPLanravanDataOption.ReverseRows);
            opened.ShownCols = Sorted(cols, ColKey, options, EPLanravanDataOption.AscendingCols, EPLanravanDataOption.DescendingCols, EPLanravanDataOption.AscendingColsName, EPLanravanDataOption.ReverseCols);
            return Value;
        }

        /// <summary>
        /// The values as the period option shows them along the axis (columns, else rows) whose places stand for
        /// elements of the cube's period dimension (type Year or Period), in that dimension's order: Cumulation
        /// the running sum, Average the running average, MovingCumulation and MovingAverage the sum and average
        /// of the last MovingPeriodOptionCount periods (none below 1: the values as they are), Decumulation a
        /// period's value less the previous period's. Places of other elements keep their values.
        /// </summary>
        private Func<AxisPlace, AxisPlace, double?> ByPeriodOption(OpenDocument opened, List<AxisPlace> rows, List<AxisPlace> cols, Func<AxisPlace, AxisPlace, double?> values)
        {
            var analysis = opened.DataSource?.AnalysisOptions;
            var option = analysis?.PeriodOption ?? EPLanravanPeriodOption.None;
            var moving = option == EPLanravanPeriodOption.MovingCumulation || option == EPLanravanPeriodOption.MovingAverage;
            var period = opened.Cube.Dimensions.Select(data.Dimension).FirstOrDefault(d => d?.Type == EStarDimType.Year || d?.Type == EStarDimType.Period);
            if (period == null || (moving && analysis.MovingPeriodOptionCount < 1) || !(moving || option == EPLanravanPeriodOption.Cumulation
                || option == EPLanravanPeriodOption.Average || option == EPLanravanPeriodOption.Decumulation))
            {
                return values;
            }
            int Order(AxisPlace place) => period.Elements.FindIndex(e => string.Equals(e.Name, place.At[period.Name], StringComparison.OrdinalIgnoreCase));
            List<AxisPlace> Periods(List<AxisPlace> places) => places.Where(p => p.At?.ContainsKey(period.Name) == true).OrderBy(Order).ToList();
            var rowPeriods = Periods(rows);
            var colPeriods = Periods(cols);
            return (row, col) =>
            {
                var onCols = colPeriods.Contains(col);
                var periods = onCols ? colPeriods : rowPeriods;
                var at = periods.IndexOf(onCols ? col : row);
                if (at < 0)
                {
                    return values(row, col);
                }
                double? Cell(AxisPlace place) => onCols ? values(row, place) : values(place, col);
                if (option == EPLanravanPeriodOption.Decumulation)
                {
                    return Cell(periods[at]) - (at > 0 ? Cell(periods[at - 1]) ?? 0 : 0);
                }
                var from = moving ? Math.Max(0, at + 1 - analysis.MovingPeriodOptionCount) : 0;
                var cells = periods.Skip(from).Take(at + 1 - from).Select(Cell).ToList();
                return option == EPLanravanPeriodOption.Average || option == EPLanravanPeriodOption.MovingAverage ? cells.Average() : cells.Sum();
            };
        }

        private static List<AxisPlace> Sorted(List<AxisPlace> elements, Func<AxisPlace, double> key, List<EPLanravanDataOption> options,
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
                return elements.OrderBy(e => e.Header.Caption, StringComparer.CurrentCultureIgnoreCase).ToList();
            }
            return options.Contains(reverse) ? Enumerable.Reverse(elements).ToList() : elements;
        }
    }
}
