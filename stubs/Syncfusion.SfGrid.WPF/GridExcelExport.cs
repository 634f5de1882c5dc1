// Stand-in for Syncfusion.UI.Xaml.Grid.Converter (grid export to Excel): writes the grid's visible columns
// and the view's records into an XlsIO workbook.
using System.Globalization;
using Syncfusion.Data;
using Syncfusion.XlsIO;

namespace Syncfusion.UI.Xaml.Grid.Converter
{
    /// <summary>How a grid is written to Excel.</summary>
    public class ExcelExportingOptions
    {
        public ExportMode ExportMode { get; set; } = ExportMode.Value;

        public ExcelVersion ExcelVersion { get; set; } = ExcelVersion.Excel2013;

        public List<string> ExcludeColumns { get; set; } = new List<string>();
    }

    public static class GridExcelExportExtension
    {
        /// <summary>
        /// Writes a header row with the column headers, then one row per record of the view; numbers stay
        /// numbers in value mode. The workbook is the engine's first.
        /// </summary>
        public static ExcelEngine ExportToExcel(this SfDataGrid grid, ICollectionViewAdv view, ExcelExportingOptions options)
        {
            var engine = new ExcelEngine();
            engine.Excel.DefaultVersion = options.ExcelVersion;
            var sheet = engine.Excel.Workbooks.Create(1).Worksheets[0];
            var columns = grid.Columns.Where(c => !c.IsHidden && !options.ExcludeColumns.Contains(c.MappingName)).ToList();
            for (int i = 0; i < columns.Count; i++)
            {
                sheet[1, i + 1].Text = columns[i].HeaderText ?? columns[i].MappingName;
            }
            int row = 2;
            foreach (var record in view?.Records ?? new RecordsList())
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    var value = record.Data?.GetType().GetProperty(columns[i].MappingName ?? string.Empty)?.GetValue(record.Data);
                    var cell = sheet[row, i + 1];
                    if (options.ExportMode == ExportMode.Value && value is IConvertible && value is not string && value is not DateTime && value is not bool && value is not char && value is not Enum)
                    {
                        cell.Number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        cell.Text = Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
                    }
                }
                row++;
            }
            return engine;
        }
    }
}
