/*
 * Exports table results to XlsIO workbooks: ExcelParameters bundles one table's numbers, texts and
 * optional presentation definition, and ExcelCreator writes them into a worksheet with a header
 * row, a row-header column and styled data cells, either one table per workbook or one sheet per
 * table. Each export creates the workbook inside an ExcelEngine and stores it in the static
 * Workbook property, which the style helpers read for palette colours and style objects. It then
 * fills headers and rows and hands the result to the replaceable SaveWorkbook delegate before the
 * engine is disposed. Styles are resolved through GetFormat and GetStyleColAndRowDef, which fall
 * back from column to row to cell appearances and call GetStyle to write alignment, colours,
 * borders and font onto the cell's existing style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows;
using GalmeVo.WPF.Localization;
using Microsoft.Win32;
using GalmeVo.WPF.ExcelUtility;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using Syncfusion.XlsIO;
using Syncfusion.XlsIO.Implementation;


namespace GalmeVo.WPF.ExcelUtility
{
    /// <summary>
    /// Input for one exported table; the multi-sheet export takes a list of these, one per
    /// worksheet.
    /// </summary>
    public class ExcelParameters
    {
        /// <summary>
        /// Stores the arguments unchanged; presTableDef may be null, which switches both exports to
        /// fixed column widths and leaves column appearances as the only style source for data
        /// cells.
        /// </summary>
        public ExcelParameters(
            AllPowerResult allPowerData,
            PresTableDef presTableDef,
            string objName,
            double[,,] data,
            string[,,] text,
            bool dynamicExcel = true,
            bool openExcel = true)
        {
            AllPowerData = allPowerData;
            PresTableDef = presTableDef;
            // Data is indexed [visible column, row, comparison]; DataPoint and Total cells read
            // every comparison plane, other non-text cells only plane 0.
            Data = data;
            // Indexed like Data, but only plane 0 is ever read, so a text column repeats the same
            // text for each comparison.
            Text = text;
            Name = objName;
            IsDynamicExcel = dynamicExcel;
            OpenExcel = openExcel;
        }

        /// <summary>
        /// this is the part where we actually populate Rows and columns with data
        /// </summary>
        public AllPowerResult AllPowerData { get; private set; }
        /// <summary>
        /// Null means "not presenter": the row header and data columns get fixed widths and no
        /// table-level row, cell or header appearances are applied.
        /// </summary>
        public PresTableDef PresTableDef { get; private set; }
        /// <summary>
        /// Used as the worksheet name by the multi-sheet export; the single-sheet export does not
        /// read it.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Content Data
        /// </summary>
        public double[,,] Data { get; private set; }

        /// <summary>
        /// Content Text
        /// </summary>
        public string[,,] Text { get; private set; }

        /// <summary>
        /// Passed through to SaveWorkbook along with OpenExcel; the default save routine does not
        /// read it.
        /// </summary>
        public bool IsDynamicExcel { get; set; }
        public bool OpenExcel { get; set; }
    }

    /// <summary>
    /// Static exporter; all style helpers work on the shared Workbook property, so they may only
    /// run after an export has assigned it.
    /// </summary>
    public static class ExcelCreator
    {
        /// <summary>
        /// This is the base index for rows and columns in XlsIO
        /// </summary>
        private const int _BaseIndex = 1;

        /// <summary>
        /// Set by both ExportExcel overloads and read by _AddRowStyle, _PrepareCellStyle and
        /// _PrepareFontStyle for GetNearestColor and for creating new styles; the list overload
        /// clears it after saving, the single overload leaves it assigned.
        /// </summary>
        public static IWorkbook Workbook { get; set; }

        /// <summary>
        /// Saves the filled workbook (workbook, dynamic Excel, open Excel); by default it asks for
        /// the file with the save dialog.
        /// </summary>
        public static Action<IWorkbook, bool, bool> SaveWorkbook { get; set; } = SaveExport;

        /// <summary>
        /// Builds a one-sheet workbook: row 1 holds column captions, column 1 holds row captions,
        /// and each data row starts at sheet row 2. Failures while filling rows or saving are shown
        /// in a message box and logged instead of being thrown, and in that case nothing is saved.
        /// </summary>
        public static void ExportExcel(ExcelParameters parameters)
        {
            var allPowerData = parameters.AllPowerData;
            // Presenter mode is simply "a presentation definition was supplied"; it controls the
            // column widths below.
            bool isPresenter = parameters.PresTableDef != null;

            bool hasTextCols = false;
            // Holds the last row caption written, so repeated captions can be blanked when text
            // columns exist.
            string currentHeader = "";
            // The workbook belongs to this engine, so saving must happen inside the using block,
            // before the engine is disposed.
            using (var excelEngine = new ExcelEngine())
            {
                var workbook = excelEngine.Excel;
                workbook.DefaultVersion = ExcelVersion.Excel2013;
                // _BaseIndex doubles as the worksheet count here, so exactly one sheet is created.
                Workbook = workbook.Workbooks.Create(_BaseIndex);
                var sheet = Workbook.Worksheets[0];

                // Makes room for the row-header column at column 1 before the data columns are
                // inserted after it.
                sheet.InsertColumn(_BaseIndex);

                // Range A1; setting ColumnWidth on it sizes the whole first column.
                var rowHeaderColumn = sheet[_BaseIndex, _BaseIndex];

                // The row-header column is captioned and sized only when the row items carry a
                // header caption; otherwise column 1 keeps its default width and A1 stays empty.
                if (allPowerData.StarDataset.RowItemsFormat.HeaderAppearance.Caption != null)
                {
                    var caption = allPowerData.StarDataset.RowItemsFormat.HeaderAppearance.Caption;
                    sheet[_BaseIndex, _BaseIndex].Value = caption;

                    // Non-positive widths fall back to 30; widths above 255 are clamped to 255
                    // below, e.g. 300 becomes 255 and 120 stays 120.
                    var rowItemWidth = allPowerData.StarDataset.RowItemsFormat.Width > 0 ? allPowerData.StarDataset.RowItemsFormat.Width : 30;
                    if (rowItemWidth > 255)
                    {
                        rowHeaderColumn.ColumnWidth = 255;
                    }
                    else
                    {
                        rowHeaderColumn.ColumnWidth = rowItemWidth;
                    }

                    // Outside presenter mode the computed width is discarded and 40 is used.
                    if (!isPresenter)
                    {
                        rowHeaderColumn.ColumnWidth = 40;
                    }
                }

                // Data columns start right after the row-header column, i.e. at sheet column 2.
                int currentExcelCol = _BaseIndex + 1;
                // Setting column header
                foreach (ColRowDefinition col in allPowerData.StarDataset.Cols)
                {
                    // Columns captioned "Indexxx" get no header column; the data loop below skips
                    // them in the same way.
                    if (col.Caption != "Indexxx")
                    {
                        string columnHeader = col.Caption;
                        sheet.InsertColumn(currentExcelCol);
                        var currentColumn = sheet[_BaseIndex, currentExcelCol];

                        // The stored width is divided by 3 for the sheet, e.g. 90 gives 30;
                        // outside presenter mode every data column is 20 wide.
                        currentColumn.ColumnWidth = col.Width / 3;
                        if (!isPresenter)
                        {
                            currentColumn.ColumnWidth = 20;
                        }

                        currentColumn.Value = columnHeader;
                        // Styles the header cell just written; it must come after the value is
                        // set, because it replaces the cell's style.
                        _AddRowStyle(parameters, currentColumn, col, sheet, currentExcelCol);

                        currentExcelCol++;
                        // One text column is enough to switch row captions to the "blank repeated
                        // captions" mode below.
                        if (col.ColRowType == ColRowDefinition.EColRowType.Text)
                        {
                            hasTextCols = true;
                        }
                    }
                }

                // currentAxisRowPosition indexes Data and Text, while currentExcelRow is the sheet
                // row; they always differ by 2, which is why row captions are written at
                // currentAxisRowPosition + 2.
                int currentAxisRowPosition = 0;
                int currentExcelRow = _BaseIndex + 1;
                try
                {
                    foreach (ColRowDefinition row in allPowerData.StarDataset.Rows)
                    {
                        // Setting Row header
                        if (hasTextCols)
                        {
                            // Consecutive rows with the same caption show it only once, e.g.
                            // captions A, A, B are written as "A", "", "B"; a caption equal to the
                            // empty start value is written as empty.
                            if (row.Caption != currentHeader)
                            {
                                sheet[currentAxisRowPosition + 2, _BaseIndex].Value = row.Caption;
                                currentHeader = row.Caption;
                            }
                            else
                            {
                                sheet[currentAxisRowPosition + 2, _BaseIndex].Value = "";
                            }
                        }
                        else
                        {
                            sheet[currentAxisRowPosition + 2, _BaseIndex].Value = row.Caption;
                        }

                        var rowHeaderStyle = sheet[currentAxisRowPosition + 2, _BaseIndex].CellStyle;
                        // The row's own appearance wins; if it has none or it is empty, the
                        // table's general RowAppearance is tried, and if neither yields a style
                        // the cell keeps its default style.
                        var foundRowFormat = GetFormat(parameters.PresTableDef, rowHeaderStyle, row, false);
                        if (foundRowFormat == null)
                        {
                            IStyle cellStyle = sheet[currentAxisRowPosition + 2, _BaseIndex].CellStyle;
                            if (parameters.PresTableDef != null)
                            {
                                IStyle style = GetStyle(parameters.PresTableDef, cellStyle,
                                    parameters.PresTableDef.RowAppearance);
                                if (style != null)
                                {
                                    foundRowFormat = style;
                                }
                            }
                        }
                        if (foundRowFormat != null)
                        {
                            sheet[currentAxisRowPosition + 2, _BaseIndex].CellStyle = foundRowFormat;
                        }

                        // currentCol counts visible columns and indexes Data and Text;
                        // currentColIterator is the sheet column and advances once per written
                        // comparison, so it can run ahead of currentCol.
                        var currentCol = 0;
                        int currentColIterator = 2;
                        foreach (ColRowDefinition col in allPowerData.StarDataset.Cols)
                        {
                            // Hidden and null columns consume neither a Data index nor a sheet
                            // column.
                            if (col != null && !col.Hidden)
                            {
                                // Each visible column is expanded into NumberComparisons adjacent
                                // sheet columns; with 0 comparisons the column writes nothing, but
                                // still consumes a Data index.
                                var comparisonNrs = allPowerData.StarDataset.NumberComparisons;
                                for (int currentComparison = 0; currentComparison < comparisonNrs; currentComparison++)
                                {
                                    // An "Indexxx" column still advances currentCol after this
                                    // loop, so it takes up a Data index without getting a sheet
                                    // column.
                                    if (col.Caption != "Indexxx")
                                    {
                                        //Setting the content value
                                        switch (col.ColRowType)
                                        {
                                            case ColRowDefinition.EColRowType.DataPoint:
                                            case ColRowDefinition.EColRowType.Total:
                                                // Numbers are written as invariant-culture strings,
                                                // so the decimal point is always "." whatever the
                                                // user's locale.
                                                sheet[currentExcelRow, currentColIterator].Value =
                                                    parameters.Data[currentCol, currentAxisRowPosition, currentComparison].ToString(CultureInfo.InvariantCulture);
                                                sheet[currentExcelRow, currentColIterator].Value =
                                                    parameters.Data[currentCol, currentAxisRowPosition, currentComparison]
                                                        .ToString(CultureInfo.InvariantCulture);

                                                var foundColRow = sheet[currentExcelRow, currentColIterator].CellStyle;
                                    				// Column appearance first, then the row and cell
                                    				// fallbacks described on GetStyleColAndRowDef.
                                    				var style = GetStyleColAndRowDef(foundColRow, parameters.PresTableDef,Workbook, col, row);
                                     
                                                // Without any matching appearance, the cell's
                                                // current style is used, so alignment and number
                                                // format below still apply.
                                                if (style == null)
                                                {
                                                    // use the old definition
                                                    style = sheet[currentExcelRow, currentColIterator].CellStyle;
                                                }
                                                style.HorizontalAlignment = ExcelHAlign.HAlignRight;
                                                // A column's own NrDecimals overrides the dataset
                                                // default whenever it is zero or more; negative
                                                // means "use the default", e.g. default 2 with
                                                // column -1 gives 2, with column 0 gives 0.
                                                int nrDecimals = allPowerData.StarDataset.NumberDecimals;
                                                if (col.NrDecimals >= 0)
                                                {
                                                    nrDecimals = col.NrDecimals;
                                                }
                                                style.NumberFormat = GetExcelNumberFormat(nrDecimals, col.CellFormat);
                                                sheet[currentExcelRow, currentColIterator].CellStyle = style;
                                                break;
                                            case ColRowDefinition.EColRowType.LabelPoint:
                                                // Label points produce an empty but still styled
                                                // cell.
                                                sheet[currentExcelRow, currentColIterator].Value = "";
                                                var labelPointStyle = GetStyleColAndRowDef(sheet[currentExcelRow, currentColIterator].CellStyle, parameters.PresTableDef,
                                                    Workbook, col, row);
                                                if (labelPointStyle != null)
                                                {
                                                    sheet[currentExcelRow, currentColIterator].CellStyle = labelPointStyle;
                                                }
                                                break;
                                            case ColRowDefinition.EColRowType.Text:
                                                // Text cells take plane 0 regardless of the
                                                // comparison being written.
                                                sheet[currentExcelRow, currentColIterator].Value =
                                                    parameters.Text[currentCol, currentAxisRowPosition, 0];
                                                var textStyle = GetStyleColAndRowDef(sheet[currentExcelRow, currentColIterator].CellStyle,parameters.PresTableDef, 
                                                    Workbook, col, row);
                                                if (textStyle != null)
                                                {
                                                    sheet[currentExcelRow, currentColIterator]
                                                        .CellStyle = textStyle;
                                                }
                                                break;
                                            default:
                                                // Any other column type writes the plane-0 number as
                                                // text, without a number format.
                                                sheet[currentExcelRow, currentColIterator].Value =
                                                    parameters.Data[currentCol, currentAxisRowPosition, 0].ToString(CultureInfo.InvariantCulture);
                                                var labelStyle = GetStyleColAndRowDef(sheet[currentExcelRow, currentColIterator].CellStyle, parameters.PresTableDef,
                                                    Workbook,
                                                    col, row);
                                                if (labelStyle != null)
                                                {
                                                    sheet[currentExcelRow, currentColIterator].CellStyle = labelStyle;
                                                }
                                                break;
                                        }
                                        // Advances only when a cell was written, i.e. for
                                        // non-"Indexxx" columns.
                                        currentColIterator++;
                                    }
                                }
                                currentCol++;
                            }
                        }
                        currentAxisRowPosition++;
                        currentExcelRow++;                       
                    }

                    // Runs only after all rows are filled; with the default delegate this opens
                    // the save dialog.
                    SaveWorkbook(Workbook, parameters.IsDynamicExcel, parameters.OpenExcel);
                }
                catch (Exception ex)
                {
                    // Catches only failures from the row loop and the save; errors while creating
                    // the sheet or writing the headers above still propagate to the caller.
                    MessageBox.Show(ex.Message);
                    Logger.Log(ex);
                    Logger.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Styles one header cell: the column's HeaderAppearance first, then the table's
        /// HeaderAppearance, and finally a new style. The result is always centered horizontally.
        /// </summary>
        private static void _AddRowStyle(ExcelParameters parameters, IRange currentColumn, ColRowDefinition columnDefinition,
            IWorksheet worksheet, int currentColumnIndex)
        {
            var originalCellStyle = currentColumn.CellStyle;
            var foundColFormat = GetFormat(parameters.PresTableDef, originalCellStyle, columnDefinition, true);
            // In presenter mode the cell's original style object is kept as the result, restyled
            // in place when the table header appearance is not empty.
            if (foundColFormat == null && parameters.PresTableDef != null)
            {
                // get the standard starlight col style if no format is defined
                var cellStyle = originalCellStyle;
                GetStyle(parameters.PresTableDef, cellStyle, parameters.PresTableDef.HeaderAppearance);
                foundColFormat = cellStyle;
            }
            if (foundColFormat == null)
            {
                // Note the StyleImpl is internal to the XLSIO
                foundColFormat = new StyleImpl((WorkbookImpl)Workbook);
            }
            foundColFormat.HorizontalAlignment = ExcelHAlign.HAlignCenter;
            worksheet[_BaseIndex, currentColumnIndex].CellStyle = foundColFormat;
        }

        /// <summary>
        /// Builds one workbook with one sheet per parameter set, in list order, and saves it once
        /// at the end. Unlike the single-table export, header cells and row captions get no styles
        /// and exceptions are not caught here.
        /// </summary>
        public static void ExportExcel(List<ExcelParameters> paramList, bool isDynamicExcel, bool openExcel)
        {
            using (var excelEngine = new ExcelEngine())
            {
                var workbook = excelEngine.Excel;
                workbook.DefaultVersion = ExcelVersion.Excel2013;
                // One worksheet per entry, so Worksheets[z] below exists for each index.
                Workbook = workbook.Workbooks.Create(paramList.Count);

                for (int z = 0; z < paramList.Count; z++)
                {
                    var paras = paramList[z];
                    var sheet = Workbook.Worksheets[z];
                    // Each entry's Name becomes its sheet's name.
                    sheet.Name = paras.Name;

                    sheet.InsertColumn(_BaseIndex);

                    var rowheader = sheet[_BaseIndex, _BaseIndex];
                    var allPowerData = paras.AllPowerData;
                    bool isPresenter = paras.PresTableDef != null;
                    bool hasTextCols = false;
                    string currentHeader = "";

                    if (allPowerData.StarDataset.RowItemsFormat.HeaderAppearance.Caption != null)
                    {
                        var caption = allPowerData.StarDataset.RowItemsFormat.HeaderAppearance.Caption;
                        sheet[_BaseIndex, _BaseIndex].Value = caption;
                        // Here the stored width is multiplied by 16, and 40 replaces it outside
                        // presenter mode or when the result is below 1, e.g. width 0 gives 40,
                        // width 5 gives 80.
                        rowheader.ColumnWidth = allPowerData.StarDataset.RowItemsFormat.Width * 16;
                        if (!isPresenter || Math.Abs(rowheader.ColumnWidth) < 1.0){
                            rowheader.ColumnWidth = 40;
                        }
                    }

                    int currentExcelCol = _BaseIndex +1;
                    // Setting column header
                    foreach (ColRowDefinition col in allPowerData.StarDataset.Cols)
                    {
                        if (col.Caption != "Indexxx")
                        {
                            sheet.InsertColumn(currentExcelCol);
                            var currentColumn = sheet[_BaseIndex, currentExcelCol];

                            // Every data column is 20 wide in this export, presenter mode or not.
                            currentColumn.ColumnWidth = 20;
                            if (!isPresenter)
                            {
                                currentColumn.ColumnWidth = 20;
                            }
                            sheet[_BaseIndex, currentExcelCol].Value = col.Caption;
                            if (col.ColRowType == ColRowDefinition.EColRowType.Text)
                            {
                                hasTextCols = true;
                            }
                            currentExcelCol++;
                        }
                    }

                    int currentAxisRowPosition = 0;
                    // Data rows start at sheet row 2, matching the caption row at
                    // currentAxisRowPosition + 2.
                    int currentExcelRow = 2;
                    foreach (ColRowDefinition row in allPowerData.StarDataset.Rows)
                    {
                        // Setting Row header
                        if (hasTextCols)
                        {
                            // Same caption-blanking rule as the single-table export: consecutive
                            // repeats are written as empty.
                            if (row.Caption != currentHeader)
                            {
                                sheet[currentAxisRowPosition + 2, _BaseIndex].Value = row.Caption;
                                currentHeader = row.Caption;
                            }
                            else
                            {
                                sheet[currentAxisRowPosition + 2, _BaseIndex].Value = "";
                            }
                        }
                        else
                        {
                            sheet[currentAxisRowPosition + 2, _BaseIndex].Value = row.Caption;
                        }

                        int currentCol = 0;
                        // Reset for each row so every row's cells start at sheet column 2.
                        currentExcelCol = 2;
                        foreach (ColRowDefinition col in allPowerData.StarDataset.Cols)
                        {
                            if (col != null && !col.Hidden)
                            {
                                int comparisonNrs = allPowerData.StarDataset.NumberComparisons;
                                // Same column expansion as the single-table export:
                                // NumberComparisons sheet columns per visible column, with
                                // "Indexxx" consuming a Data index but no sheet column.
                                for (int currentComparison = 0; currentComparison < comparisonNrs; currentComparison++)
                                {
                                    if (col.Caption != "Indexxx")
                                    {
                                        //Setting the content value
                                        switch (col.ColRowType)
                                        {
                                            case ColRowDefinition.EColRowType.DataPoint:
                                            case ColRowDefinition.EColRowType.Total:
                                                sheet[currentExcelRow, currentExcelCol].Value =
                                                    paras.Data[currentCol, currentAxisRowPosition, currentComparison].ToString(CultureInfo
                                                        .InvariantCulture);
                                                var foundColRow = sheet[currentExcelRow, currentExcelCol].CellStyle;
                                                var style = GetStyleColAndRowDef(foundColRow, paras.PresTableDef,Workbook, col, row);
                                        
                                                if (style == null)
                                                {
                                                    style = sheet[currentExcelRow, currentExcelCol].CellStyle;
                                                }
                                                style.HorizontalAlignment = ExcelHAlign
                                                    .HAlignRight;
                                                // Column NrDecimals of zero or more overrides the
                                                // dataset default.
                                                int nrDecimals = allPowerData.StarDataset.NumberDecimals;
                                                if (col.NrDecimals >= 0)
                                                {
                                                    nrDecimals = col.NrDecimals;
                                                }
                                                style.NumberFormat = GetExcelNumberFormat(nrDecimals, col.CellFormat);
                                                sheet[currentExcelRow, currentExcelCol].CellStyle = style;
                                                break;
                                            case ColRowDefinition.EColRowType.LabelPoint:
                                                sheet[currentExcelRow, currentExcelCol].Value = "";
                                                var labelPointStyle = GetStyleColAndRowDef(
                                                    sheet[currentExcelRow, currentExcelCol].CellStyle, paras.PresTableDef, Workbook, col, row);
                                                if (labelPointStyle != null)
                                                {
                                                    sheet[currentExcelRow, currentExcelCol].CellStyle = labelPointStyle;
                                                }
                                                break;
                                            case ColRowDefinition.EColRowType.Text:
                                                // Text is taken from plane 0 for every comparison.
                                                sheet[currentExcelRow, currentExcelCol].Value = paras.Text[currentCol, currentAxisRowPosition, 0];
                                                var textStyle = GetStyleColAndRowDef(
                                                    sheet[currentExcelRow, currentExcelCol].CellStyle,paras.PresTableDef, Workbook, col, row);
                                                if (textStyle != null)
                                                {
                                                    sheet[currentExcelRow, currentExcelCol].CellStyle = textStyle;
                                                }
                                                break;
                                            default:
                                                sheet[currentExcelRow, currentExcelCol].Value = paras.Data[currentCol, currentAxisRowPosition,0].ToString(CultureInfo.InvariantCulture);
                                                var labelStyle = GetStyleColAndRowDef(sheet[currentExcelRow, currentExcelCol].CellStyle,paras.PresTableDef, Workbook,col, row);
                                                if (labelStyle != null)
                                                {
                                                    sheet[currentExcelRow, currentExcelCol].CellStyle = labelStyle;
                                                }
                                                break;
                                        }
                                        currentExcelCol++;
                                    }
                                }
                                currentCol++;
                            }
                        }
                        currentAxisRowPosition++;
                        currentExcelRow++;
                    }
                }
                // Saved once after all sheets are filled and still inside the engine's using
                // block; clearing Workbook afterwards leaves the style helpers without a workbook
                // until the next export.
                SaveWorkbook(Workbook, isDynamicExcel,openExcel);
                Workbook = null;
            }
        }

        /// <summary>
        /// Default SaveWorkbook: asks for a target file and writes the workbook there, optionally
        /// opening it afterwards. Cancelling the dialog saves nothing and raises no error.
        /// </summary>
        private static void SaveExport(IWorkbook book, bool isDynamicExcel, bool openExcel)
        {
            // The filter text goes through the localization lookup, so the dialog shows the
            // translated description.
            var filter = ResourceExtensions.GetLocalized("Excel Datei (*.xlsx) |*.xlsx");
            var saveFileDialog = new SaveFileDialog { Filter = filter, DefaultExt = "xlsx" };

            var dialogResult = saveFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true continues, while false and
            // null both mean cancelled.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                using (var stream = saveFileDialog.OpenFile())
                {
                    book.SaveAs(stream);
                    // The stream returned by the dialog is closed before the file is opened, so
                    // the program that opens it finds it complete and unlocked.
                    stream.Close();

                    if (openExcel)
                    {
                        // Starting the saved file by name through the shell opens it with whatever
                        // program is associated with .xlsx.
                        var openExcelProcess = new System.Diagnostics.Process
                        {
                            StartInfo = {FileName = saveFileDialog.FileName, UseShellExecute = true}
                        };
                        // Blocks until the started program is idle and waiting for input. When the
                        // file went to a program that was already running, no process is started
                        // and there is nothing to wait for.
                        if (openExcelProcess.Start())
                        {
                            // WaitForInputIdle needs a process with a message loop; it blocks the
                            // calling thread until then.
                            openExcelProcess.WaitForInputIdle();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a style from the definition's Appearance, or HeaderAppearance when isHeaderIn is
        /// true. Returns null if that appearance is null or GetStyle finds it empty, otherwise
        /// styleIn styled in place.
        /// </summary>
        internal static IStyle GetFormat(PresTableDef tableObjIn, IStyle styleIn, ColRowDefinition coldef, bool isHeaderIn)
        {
            PresAppearance objTempApp = coldef.Appearance;
            if (isHeaderIn)
            {
                objTempApp = coldef.HeaderAppearance;
            }

            IStyle style = styleIn;
            if (objTempApp != null)
            {
                style = GetStyle(tableObjIn, style, objTempApp);
            }
            else
            {
                style = null;
            }
            return style;
        }

        /// <summary>
        /// Applies app to styleIn in place and returns it, or returns null when app holds nothing
        /// worth applying. Callers use null to move on to the next fallback appearance.
        /// </summary>
        internal static IStyle GetStyle(PresTableDef tableObjIn, IStyle styleIn, PresAppearance app)
        {
            IStyle style = styleIn;
            bool isEmpty = false;
            // we need to doublecheck this here
            try
            {
                // An appearance counts as empty only when all six parts are unset; any single
                // colour, caption or font name makes it applicable.
                if (app.BackColor.isEmpty && app.ForeColor.isEmpty
                    && app.BorderColor.isEmpty && string.IsNullOrEmpty(app.Caption)
                    && string.IsNullOrEmpty(app.FontData.Name)
                    && app.StarlightBorderColor.isEmpty)
                {
                    isEmpty = true;
                }
            }
            catch (Exception)
            {
                // Any exception while checking, such as a null app or null FontData, is treated as
                // an empty appearance, so callers get null instead of an error.
                isEmpty = true;
            }

            
            if (app != null && !isEmpty)
            {
                // The returned style is the same object that was passed in, so styleIn itself is
                // modified; callers keep using that reference.
                _PrepareCellStyle(tableObjIn, app, style);
            }
            else
            {
                // if there is no appearance in the coldef definition it makes no sense to let the entry blank because then
                // there is no information for formatting
                style = null;
            }
            return style;
        }

        /// <summary>
        /// Resolves a data cell's style in order of precedence: the column's own appearance first.
        /// Then, if row-level appearance is enabled, the aggregated style for elements with
        /// children or the basis style for leaf elements. Then the alternate style on odd
        /// GridRowIndex (only if it has a back colour) or the plain row style. Last comes the cell
        /// appearance. If none apply, the incoming style is returned. Without tableObjIn only the
        /// column's appearance applies.
        /// </summary>
        private static IStyle GetStyleColAndRowDef(IStyle cellStyle, PresTableDef tableObjIn, IWorkbook book, ColRowDefinition coldef,
            ColRowDefinition rowdef)
        {
            IStyle style = cellStyle;
            // The column's Appearance is tried first; if it yields nothing, the row and cell
            // fallbacks are tried only when a presentation definition exists.
            IStyle foundColRow = GetFormat(tableObjIn, style, coldef, false);
            if (foundColRow != null)
            {
                style = foundColRow;
            }
            else if (tableObjIn != null)
            {
                if (tableObjIn.ApplyRowLevelApperance)
                {
                    // Elements with children count as aggregate rows, those with none as basis
                    // rows; rows without an Element skip straight to the standard row styles.
                    if (rowdef.Element != null && rowdef.Element.NrChilds > 0)
                    {
                        // Aggregate Row definition
                        if (tableObjIn.AggregatedRowAppearance != null &&
                            !tableObjIn.AggregatedRowAppearance.isEmpty)
                        {
                            foundColRow = GetStyle(tableObjIn, style, tableObjIn.AggregatedRowAppearance);
                        }
                    }
                    else if (rowdef.Element != null && rowdef.Element.NrChilds == 0)
                    {
                        if (tableObjIn.BasisRowAppearance != null &&
                            !tableObjIn.BasisRowAppearance.isEmpty)
                        {
                            foundColRow = GetStyle(tableObjIn, style, tableObjIn.BasisRowAppearance);
                        }
                    }
                }

                if (foundColRow == null)
                {
                    // Standard row definition - it's no problem if foundColRow is null since 
                    // it gets overridden by the following line of code
                    if ((rowdef.GridRowIndex % 2) == 1 &&
                        tableObjIn.AlternateRowAppearance != null && tableObjIn.AlternateRowAppearance.BackColor != null &&
                        !tableObjIn.AlternateRowAppearance.BackColor.isEmpty)
                    {
                        foundColRow = GetStyle(tableObjIn, style, tableObjIn.AlternateRowAppearance);
                    }
                    else
                    {
                        foundColRow = GetStyle(tableObjIn, style, tableObjIn.RowAppearance);
                    }
                }

                if (foundColRow == null)
                {
                    // Standard cell definition - it's no problem if foundColRow is null since 
                    // it gets overridden by the following line of code
                    foundColRow = GetStyle(tableObjIn, style, tableObjIn.CellAppearance);
                }

                if (foundColRow != null)
                {
                    style = foundColRow;
                }
            }
            return style;
        }

        /// <summary>
        /// Writes alignment, back colour, borders, diagonal line and font from app onto style and
        /// returns the same object. It uses the shared Workbook for colour matching.
        /// </summary>
        private static IStyle _PrepareCellStyle(PresTableDef tableObjIn, PresAppearance app, IStyle style)
        {
            style.HorizontalAlignment = ConvertTextAlignment(app.TextHAlign);
            style.VerticalAlignment = ConvertTextVertAlignment(app.TextVAlign);
            // An empty back colour becomes white, and a transparent or null one becomes
            // Color.Transparent.
            style.Color = ConvertColor(app.BackColor);
            if (tableObjIn != null)
            {
                // All four edges get the table's border colour, matched to the nearest colour in
                // the workbook palette, but a line is drawn only on edges whose StarlightBorder
                // flag is set.
                style.Borders[ExcelBordersIndex.EdgeBottom].Color = Workbook.GetNearestColor(ConvertColor(tableObjIn.StarlightBorderColor));
                style.Borders[ExcelBordersIndex.EdgeLeft].Color = Workbook.GetNearestColor(ConvertColor(tableObjIn.StarlightBorderColor));
                style.Borders[ExcelBordersIndex.EdgeRight].Color = Workbook.GetNearestColor(ConvertColor(tableObjIn.StarlightBorderColor));
                style.Borders[ExcelBordersIndex.EdgeTop].Color = Workbook.GetNearestColor(ConvertColor(tableObjIn.StarlightBorderColor));
                if (tableObjIn.StarlightBorderBottom)
                {
                    style.Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
                }

                if (tableObjIn.StarlightBorderLeft)
                {
                    style.Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
                }

                if (tableObjIn.StarlightBorderRight)
                {
                    style.Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
                }

                if (tableObjIn.StarlightBorderTop)
                {
                    style.Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
                }
            }

            // Only the two diagonal gradient styles have an equivalent here: a thin diagonal
            // border line.
            if (IsDiagonalNeeded(app.BackGradientStyle))
            {
                ConvertGradientStyle(app.BackGradientStyle, style);
            }

            style = _PrepareFontStyle(app, style);
            return style;
        }

        /// <summary>
        /// Copies font settings from app, defaulting to 10 points and Arial when size or name is
        /// missing; subscript is always switched off.
        /// </summary>
        private static IStyle _PrepareFontStyle(PresAppearance app, IStyle style)
        {
            // doWhiteIn false turns an empty fore colour into black rather than white, so text
            // stays visible on default backgrounds.
            style.Font.Color = Workbook.GetNearestColor(ConvertColor(app.ForeColor, false));
            float fontsize = 10;
            if (app.FontData.SizeInPoints > 0)
            {
                fontsize = app.FontData.SizeInPoints;
            }
            string fontname = "Arial";
            if (!string.IsNullOrEmpty(app.FontData.Name))
            {
                fontname = app.FontData.Name;
            }

            ExcelUnderline underline = ExcelUnderline.None;
            if (app.FontData.Underline)
            {
                underline = ExcelUnderline.Single;
            }

            style.Font.FontName = fontname;
            style.Font.Bold = app.FontData.Bold;
            style.Font.Italic = app.FontData.Italic;
            style.Font.Strikethrough = app.FontData.Strikeout;
            style.Font.Subscript = false;
            style.Font.Underline = underline;
            style.Font.Size = fontsize;
            return style;
        }

        /// <summary>
        /// True only for DiagonalLeft and DiagonalRight; every other gradient style is ignored by
        /// the export.
        /// </summary>
        public static bool IsDiagonalNeeded(EGradientStyle style)
        {
            if (style == EGradientStyle.DiagonalLeft || style == EGradientStyle.DiagonalRight)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws a thin diagonal border, top-left to bottom-right for DiagonalLeft and bottom-left
        /// to top-right for DiagonalRight, and returns which border was used. Any other style
        /// leaves the style untouched and returns EdgeTop.
        /// </summary>
        internal static ExcelBordersIndex ConvertGradientStyle(EGradientStyle starTableAlignmentIn, IStyle style)
        {
            ExcelBordersIndex excelAlignment = ExcelBordersIndex.EdgeTop;
            switch (starTableAlignmentIn)
            {
                case EGradientStyle.DiagonalLeft:
                    excelAlignment = ExcelBordersIndex.DiagonalDown;
                    style.Borders[ExcelBordersIndex.DiagonalDown].LineStyle = ExcelLineStyle.Thin;
                    break;
                case EGradientStyle.DiagonalRight:
                    excelAlignment = ExcelBordersIndex.DiagonalUp;
                    style.Borders[ExcelBordersIndex.DiagonalUp].LineStyle = ExcelLineStyle.Thin;
                    break;
                default:
                    break;
            }
            return excelAlignment;
        }

        /// <summary>
        /// Maps a colour to System.Drawing: set and non-transparent keeps its ARGB values, empty
        /// becomes white (or black with doWhiteIn false), and null or transparent becomes
        /// Color.Transparent.
        /// </summary>
        internal static Color ConvertColor(ArgbColor tempColor, bool doWhiteIn = true)
        {
            Color color = Color.Transparent;
            if (tempColor != null && !tempColor.isEmpty && !tempColor.isTransparent)
            {
                color = Color.FromArgb(tempColor.A, tempColor.R, tempColor.G, tempColor.B);
            }
            else if (tempColor != null && tempColor.isEmpty)
            {
                if (doWhiteIn)
                {
                    color = Color.White;
                }
                else
                {
                    color = Color.Black;
                }
            }

            return color;
        }

        /// <summary>
        /// Right, Left and Center map directly; Notset becomes distributed and any other value
        /// falls back to center.
        /// </summary>
        internal static ExcelHAlign ConvertTextAlignment(PresAppearance.HAlign starTableAlignmentIn)
        {
            ExcelHAlign excelAlignment = ExcelHAlign.HAlignCenter;
            switch (starTableAlignmentIn)
            {
                case PresAppearance.HAlign.Right:
                    excelAlignment = ExcelHAlign.HAlignRight;
                    break;
                case PresAppearance.HAlign.Left:
                    excelAlignment = ExcelHAlign.HAlignLeft;
                    break;
                case PresAppearance.HAlign.Center:
                    excelAlignment = ExcelHAlign.HAlignCenter;
                    break;
                case PresAppearance.HAlign.Notset:
                    excelAlignment = ExcelHAlign.HAlignDistributed;
                    break;
                default:
                    break;
            }
            return excelAlignment;
        }

        /// <summary>
        /// Top, Middle and Bottom map directly; Notset becomes distributed and any other value
        /// falls back to center.
        /// </summary>
        internal static ExcelVAlign ConvertTextVertAlignment(PresAppearance.VAlign starTableAlignmentIn)
        {
            ExcelVAlign excelAlignment = ExcelVAlign.VAlignCenter;
            switch (starTableAlignmentIn)
            {
                case PresAppearance.VAlign.Top:
                    excelAlignment = ExcelVAlign.VAlignTop;
                    break;
                case PresAppearance.VAlign.Middle:
                    excelAlignment = ExcelVAlign.VAlignCenter;
                    break;
                case PresAppearance.VAlign.Bottom:
                    excelAlignment = ExcelVAlign.VAlignBottom;
                    break;
                case PresAppearance.VAlign.Notset:
                    excelAlignment = ExcelVAlign.VAlignDistributed;
                    break;
                default:
                    break;
            }
            return excelAlignment;
        }

		/// <summary>
		/// Builds a number format with "," as a temporary decimal mark and "t" as a temporary
		/// thousands mark, then swaps them for "." and ",". E.g. 2 decimals gives
		/// "##,###,###,###,##0.00", 0 gives "##,###,###,##0", and a percent format with 1 decimal
		/// gives "0.0 %".
		/// </summary>
		public static string GetExcelNumberFormat(int nrdec, ECellFormat cellFormat)
		{
			string format = "";
		    string decimalSeparator = ".";
		    string thousandSeparator = ",";
		    // Percent and PercentPoint share the same pattern: a plain integer part followed by "
		    // %".
		    if (cellFormat == ECellFormat.Percent ||cellFormat == ECellFormat.PercentPoint)
			{
				// Zero or negative decimal counts give a pattern without a decimal part.
				if (nrdec <= 0)
				{
					format = "0 %";
				}
				else
				{
					format = "0,";
					for (int i = 0; i < nrdec; i++)
					{
						format += "0";
					}
					format += " %";
				}
			}
			else
			{
				if (nrdec <= 0)
				{
					format = "##t###t###t##0";
				}
				else
				{
					format = "##t###t###t###t##0,";
					for (int i = 0; i < nrdec; i++)
					{
						format += "0";
					}
				}
			}

			// The decimal mark must be replaced before "t" becomes ",", otherwise the new
			// thousands separators would also be turned into decimal points.
			format = format.Replace(",", decimalSeparator);
			format = format.Replace("t", thousandSeparator);

			return format;
		}
    }
}
