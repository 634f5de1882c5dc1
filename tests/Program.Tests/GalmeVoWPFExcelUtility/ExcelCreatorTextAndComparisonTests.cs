/*
 * Runs ExcelCreator.ExportExcel on a small AllPowerResult and reopens the saved xlsx with
 * ClosedXML to check the layout. The static SaveWorkbook delegate is swapped for one that saves to
 * a temp file, then restored in finally. The value arrays are indexed [column, row, comparison],
 * as the cell positions show. Each column except the index column takes one sheet cell per
 * comparison after the row caption column.
 */
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using ClosedXML.Excel;
using GalmeVo.WPF.ExcelUtility;
using Xunit;

namespace Program.Tests.GalmeVoWPFExcelUtility
{
    /// <summary>
    /// ExcelCreator's save hook is static and shared with ExcelCreatorTests, so this runs apart.
    /// </summary>
    [CollectionDefinition("ExcelCreatorSaveHook", DisableParallelization = true)]
    public class ExcelCreatorSaveHookCollection
    {
    }

    [Collection("ExcelCreatorSaveHook")]
    public class ExcelCreatorTextAndComparisonTests
    {
        [Fact]
        public void ExportBlanksRepeatedCaptionsSkipsIndexColumnsAndGivesEachComparisonACell()
        {
            var name = new ColRowDefinition { Caption = "Name", ColRowType = ColRowDefinition.EColRowType.Text };
            var index = new ColRowDefinition { Caption = "Indexxx", ColRowType = ColRowDefinition.EColRowType.DataPoint };
            var sales = new ColRowDefinition { Caption = "Sales", ColRowType = ColRowDefinition.EColRowType.DataPoint };
            var result = new AllPowerResult();
            result.StarDataset.RowItemsFormat = new ColRowDefinition();
            result.StarDataset.RowItemsFormat.HeaderAppearance.Caption = "Region";
            result.StarDataset.Cols = new[] { name, index, sales };
            result.StarDataset.Rows = new[] { new ColRowDefinition { Caption = "North" }, new ColRowDefinition { Caption = "North" }, new ColRowDefinition { Caption = "South" } };
            result.StarDataset.NumberComparisons = 2;
            // Three columns, three rows and two comparisons, matching Cols, Rows and
            // NumberComparisons; text has only comparison 0.
            var data = new double[3, 3, 2];
            data[2, 0, 0] = 10;
            data[2, 0, 1] = 11;
            data[2, 2, 1] = 31;
            var text = new string[3, 3, 1];
            text[0, 0, 0] = "Anna";
            text[0, 2, 0] = "Ben";

            var file = Path.Combine(Path.GetTempPath(), $"h001-export-{Guid.NewGuid():N}.xlsx");
            var save = ExcelCreator.SaveWorkbook;
            // The workbook is saved to the temp file, so the dynamic and open-Excel flags play no
            // part here.
            ExcelCreator.SaveWorkbook = (book, dynamicExcel, openExcel) => book.SaveAs(file);
            try
            {
                ExcelCreator.ExportExcel(new List<ExcelParameters> { new ExcelParameters(result, new PresTableDef(), "Sales", data, text) }, true, false);

                using var workbook = new XLWorkbook(file);
                var sheet = workbook.Worksheet("Sales");
                Assert.Equal("Region", sheet.Cell(1, 1).GetString());
                Assert.Equal("Name", sheet.Cell(1, 2).GetString());
                Assert.Equal("Sales", sheet.Cell(1, 3).GetString());
                // With a text column a caption repeated by the next row is shown once.
                Assert.Equal("North", sheet.Cell(2, 1).GetString());
                // Worked case: rows North, North, South give sheet rows 2 to 4 as North, blank,
                // South, because row 3 repeats the caption above it.
                Assert.Equal("", sheet.Cell(3, 1).GetString());
                Assert.Equal("South", sheet.Cell(4, 1).GetString());
                // Text repeats comparison 0 in every comparison cell; the index column takes no cell.
                Assert.Equal("Anna", sheet.Cell(2, 2).GetString());
                Assert.Equal("Anna", sheet.Cell(2, 3).GetString());
                // data[2,0,0] = 10 and data[2,0,1] = 11 are Sales, row 0, comparisons 0 and 1.
                // They land in cells 4 and 5 of sheet row 2, after the name column's two cells,
                // and Indexxx takes none.
                Assert.Equal(10, sheet.Cell(2, 4).GetDouble());
                Assert.Equal(11, sheet.Cell(2, 5).GetDouble());
                Assert.Equal("Ben", sheet.Cell(4, 2).GetString());
                Assert.Equal(31, sheet.Cell(4, 5).GetDouble());
                // Column 6 is past the last comparison cell, showing that the index column added
                // no cells.
                Assert.True(sheet.Cell(2, 6).IsEmpty());
            }
            finally
            {
                // Restores the shared static hook so other tests in the collection save normally.
                ExcelCreator.SaveWorkbook = save;
                File.Delete(file);
            }
        }
    }
}
