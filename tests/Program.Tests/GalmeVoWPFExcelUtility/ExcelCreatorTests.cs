/*
 * Exercises the Excel export of a result's dataset, where ExcelCreator.ExportExcel lays out a
 * sheet and then passes the workbook to the static SaveWorkbook delegate. The sheet has the row
 * items' header caption in A1, column captions along row 1, row captions down column A, and values
 * starting at B2. Each export test swaps that delegate for one that saves to a unique temporary
 * file, reopens the file with ClosedXML, and restores the delegate in finally, because the static
 * is shared by every caller. The last test pins the format strings GetExcelNumberFormat builds.
 */
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Table;
using ClosedXML.Excel;
using GalmeVo.WPF.ExcelUtility;
using Xunit;

namespace Program.Tests.GalmeVoWPFExcelUtility
{
    public class ExcelCreatorTests
    {
        [Fact]
        public void ExportWritesCaptionsValuesAndTheirFormatsToTheFile()
        {
            // The constructor argument 2 gives this column two decimals of its own, which is the
            // ".00" tail of the format asserted below; the bold, font and back color are this
            // column's appearance, which the exporter copies into its cells.
            var sales = new ColRowDefinition(2) { Caption = "Sales", ColRowType = ColRowDefinition.EColRowType.DataPoint };
            sales.Appearance.BackColor = new ArgbColor(255, 255, 0, 255);
            sales.Appearance.FontData.Bold = true;
            sales.Appearance.FontData.Name = "Calibri";
            // -1 means no decimals of its own, so with the table's NumberDecimals of 1 this
            // percent column ends up with "0.0 %".
            var share = new ColRowDefinition(-1) { Caption = "Share", ColRowType = ColRowDefinition.EColRowType.DataPoint, CellFormat = ECellFormat.Percent };
            var result = new AllPowerResult();
            // Its header caption "Region" is what the export writes into A1, above the row
            // captions.
            result.StarDataset.RowItemsFormat = new ColRowDefinition();
            result.StarDataset.RowItemsFormat.HeaderAppearance.Caption = "Region";
            result.StarDataset.Cols = new[] { sales, share };
            result.StarDataset.Rows = new[] { new ColRowDefinition { Caption = "North" }, new ColRowDefinition { Caption = "South", GridRowIndex = 1 } };
            result.StarDataset.NumberComparisons = 1;
            result.StarDataset.NumberDecimals = 1;
            // The third dimension has length 1, matching NumberComparisons; data[0,0,0] lands in
            // B2 (North, Sales) and data[1,1,0] in C3 (South, Share).
            var data = new double[2, 2, 1];
            data[0, 0, 0] = 1234.5;
            data[0, 1, 0] = 99;
            data[1, 0, 0] = 0.25;
            data[1, 1, 0] = 0.75;

            // A fresh Guid in the name keeps repeated or parallel runs from sharing one file.
            var file = Path.Combine(Path.GetTempPath(), $"h009-export-{Guid.NewGuid():N}.xlsx");
            var save = ExcelCreator.SaveWorkbook;
            // Redirects saving to the temporary file; the lambda ignores the two flags it is
            // handed.
            ExcelCreator.SaveWorkbook = (book, dynamicExcel, openExcel) => book.SaveAs(file);
            try
            {
                ExcelCreator.ExportExcel(new List<ExcelParameters> { new ExcelParameters(result, new PresTableDef(), "Sales table", data, null) }, true, false);

                using var workbook = new XLWorkbook(file);
                var sheet = workbook.Worksheet("Sales table");
                Assert.Equal("Region", sheet.Cell(1, 1).GetString());
                Assert.Equal("Sales", sheet.Cell(1, 2).GetString());
                Assert.Equal("Share", sheet.Cell(1, 3).GetString());
                Assert.Equal("North", sheet.Cell(2, 1).GetString());
                Assert.Equal("South", sheet.Cell(3, 1).GetString());
                Assert.Equal(1234.5, sheet.Cell(2, 2).GetDouble());
                Assert.Equal(0.75, sheet.Cell(3, 3).GetDouble());

                // The column's own appearance and decimals; the header row keeps no data format.
                var value = sheet.Cell(2, 2).Style;
                // Two decimals with comma thousand groups and a dot as the decimal separator.
                Assert.Equal("##,###,###,###,##0.00", value.NumberFormat.Format);
                Assert.True(value.Font.Bold);
                Assert.False(value.Font.VerticalAlignment == XLFontVerticalTextAlignmentValues.Subscript);
                Assert.Equal(XLAlignmentHorizontalValues.Right, value.Alignment.Horizontal);
                // Compared as ARGB integers, so the test checks the channel values the exporter
                // produced rather than the identity of a color object.
                Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 255, 0).ToArgb(), value.Fill.BackgroundColor.Color.ToArgb());
                Assert.Equal("", sheet.Cell(1, 2).Style.NumberFormat.Format);
                // Without decimals of its own the column takes the table's.
                Assert.Equal("0.0 %", sheet.Cell(3, 3).Style.NumberFormat.Format);
            }
            finally
            {
                // Restored in finally so the shared static is back even when an assertion fails;
                // File.Delete does not throw if no file was written.
                ExcelCreator.SaveWorkbook = save;
                File.Delete(file);
            }
        }

        [Fact]
        public void ExportWithoutPresentationDefinitionWritesColumnsWithoutOwnAppearance()
        {
            var result = new AllPowerResult();
            result.StarDataset.RowItemsFormat = new ColRowDefinition();
            result.StarDataset.Cols = new[] { new ColRowDefinition { Caption = "Sales", ColRowType = ColRowDefinition.EColRowType.DataPoint } };
            result.StarDataset.Rows = new[] { new ColRowDefinition { Caption = "North" } };
            result.StarDataset.NumberComparisons = 1;
            var data = new double[1, 1, 1];
            data[0, 0, 0] = 7;

            var file = Path.Combine(Path.GetTempPath(), $"h076-export-{Guid.NewGuid():N}.xlsx");
            var save = ExcelCreator.SaveWorkbook;
            ExcelCreator.SaveWorkbook = (book, dynamicExcel, openExcel) => book.SaveAs(file);
            try
            {
                // A null presentation definition must still export; B2 holds the single value 7,
                // below the header row and beside the row caption.
                ExcelCreator.ExportExcel(new List<ExcelParameters> { new ExcelParameters(result, null, "Plain", data, null) }, true, false);

                using var workbook = new XLWorkbook(file);
                Assert.Equal(7, workbook.Worksheet("Plain").Cell(2, 2).GetDouble());
            }
            finally
            {
                ExcelCreator.SaveWorkbook = save;
                File.Delete(file);
            }
        }

        [Fact]
        public void NumberFormatsUseDotDecimalsAndCommaThousands()
        {
            // With 0 decimals the pattern has no dot part and one thousand group fewer than the
            // decimal patterns.
            Assert.Equal("##,###,###,##0", ExcelCreator.GetExcelNumberFormat(0, ECellFormat.None));
            Assert.Equal("##,###,###,###,##0.000", ExcelCreator.GetExcelNumberFormat(3, ECellFormat.Euro));
            // -1 decimals on a percent type gives a bare "0 %", unlike the export above, where
            // such a column takes the table's one decimal.
            Assert.Equal("0 %", ExcelCreator.GetExcelNumberFormat(-1, ECellFormat.PercentPoint));
        }
    }
}
