/*
 * Unit tests pin the rules that LanravanDataPoints, GeneralHelper and HistoryHelper apply to an
 * AllPowerResult when building chart data and chart options. The Result helper builds the input
 * each test needs. It holds a dataset with the given column, row and comparison counts and an
 * empty row list, an empty data source, and a Bar graph definition with an empty deviant list.
 * DataRow fills one row with cells. Tests share no state, since each builds its own result.
 * Several tests change that result step by step and assert after each change, so the order of
 * steps inside a test carries the expectations.
 */
using System.Collections.Generic;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using Xunit;

namespace Program.Tests.SolriNiaWPFGraphic
{
    public class GraphicRulesTests
    {
        /// <summary>
        /// Each tuple becomes one cell holding its column index, comparison index and value, added
        /// to the row in the order given.
        /// </summary>
        private static StarDataRow DataRow(int row, params (int Col, short Comp, double Val)[] cols)
        {
            var dataRow = new StarDataRow(row);
            foreach (var c in cols)
            {
                dataRow.StarDataCols.Add(new StarDataCol { Col = c.Col, Comp = c.Comp, Val = c.Val });
            }
            return dataRow;
        }

        /// <summary>
        /// ChartTypeDeviant and DataRows start as empty collections so tests can Add to them
        /// directly. The main chart type is Bar, which the deviant-row tests compare against.
        /// </summary>
        private static AllPowerResult Result(int cols, int rows, int comps)
        {
            return new AllPowerResult
            {
                StarDataset = new StarDataset { NumberCols = cols, NumberRows = rows, NumberComparisons = comps, DataRows = new StarDataRows() },
                TempDataSource = new StarDataSource(),
                GraphDef = new PresGraphDef { ChartType = EChartType.Bar, ChartTypeDeviant = new List<DeviantChartType>() }
            };
        }

        [Fact]
        public void CellArrayIsColumnRowComparisonAndDropsColumnsBeyondTheDataset()
        {
            // Two columns, two rows and two comparisons give a 2 by 2 by 2 array.
            var result = Result(2, 2, 2);
            // The cell at column 5 lies past NumberCols 2. The test expects it to be dropped
            // without an exception.
            result.StarDataset.DataRows.Add(DataRow(0, (0, 0, 1.5), (1, 1, 2.5), (5, 0, 9)));
            result.StarDataset.DataRows.Add(DataRow(1, (1, 0, -3)));

            var values = LanravanDataPoints.GetCellArrayFromAllPowerData(result);

            // The array is indexed [column, row, comparison]. Row 0, column 1, comparison 1 is
            // therefore read at [1, 0, 1].
            Assert.Equal(1.5, values[0, 0, 0]);
            Assert.Equal(2.5, values[1, 0, 1]);
            Assert.Equal(-3, values[1, 1, 0]);
            // Row 1 has no cell for column 0, so that slot keeps the default 0.
            Assert.Equal(0, values[0, 1, 0]);
            // Extra info rows add that many rows plus one.
            Assert.Equal(2 + 3 + 1, LanravanDataPoints.GetCellArrayFromAllPowerData(result, 3).GetLength(1));
            // A dataset with zero columns gives null, and so does a result with no dataset at all.
            Assert.Null(LanravanDataPoints.GetCellArrayFromAllPowerData(Result(0, 2, 1)));
            Assert.Null(LanravanDataPoints.GetCellArrayFromAllPowerData(new AllPowerResult()));
        }

        [Fact]
        public void MapPopupCellArrayKeepsOnlyVisibleColumnsInTheFirstSlot()
        {
            var result = Result(2, 1, 1);
            // Column 0 is hidden, so only column 1 counts when the map popup flag is passed.
            result.StarDataset.Cols = new[] { new ColRowDefinition { Hidden = true }, new ColRowDefinition { Hidden = false } };
            result.StarDataset.DataRows.Add(DataRow(0, (0, 0, 7), (1, 0, 8)));

            var values = LanravanDataPoints.GetCellArrayFromAllPowerData(result, 0, true);

            // The hidden column is left out of the first dimension, so the length is 1 and column
            // 1's value 8 moves to slot 0.
            Assert.Equal(1, values.GetLength(0));
            Assert.Equal(8, values[0, 0, 0]);
        }

        [Fact]
        public void MapPopupCellArrayKeepsEachVisibleColumnAtItsOwnSlot()
        {
            var result = Result(3, 1, 1);
            result.StarDataset.Cols = new[] { new ColRowDefinition { Hidden = true }, new ColRowDefinition { Hidden = false }, new ColRowDefinition { Hidden = false } };
            result.StarDataset.DataRows.Add(DataRow(0, (0, 0, 7), (1, 0, 8), (2, 0, 9)));

            var values = LanravanDataPoints.GetCellArrayFromAllPowerData(result, 0, true);

            // Hidden column 0 is dropped, and visible columns 1 and 2 land at slots 0 and 1 in
            // their column order.
            Assert.Equal(2, values.GetLength(0));
            Assert.Equal(8, values[0, 0, 0]);
            Assert.Equal(9, values[1, 0, 0]);
        }

        [Fact]
        public void TextCellArraySkipsTheCaptionColumnAndReadsNonNumbersAsZero()
        {
            // Three columns with a caption in column 0 give a first dimension of 3 - 1 = 2.
            var result = Result(3, 1, 1);
            var textRow = new StarTextRow(0);
            textRow.StarTextCols.Add(new StarTextCol { Col = 0, Text = "Caption" });
            textRow.StarTextCols.Add(new StarTextCol { Col = 1, Text = "12" });
            textRow.StarTextCols.Add(new StarTextCol { Col = 2, Text = "n/a" });
            result.StarDataset.TextRows = new List<StarTextRow> { textRow };

            var values = LanravanDataPoints.GetCellArrayFromTextAllPowerData(result);

            Assert.Equal(2, values.GetLength(0));
            // Text "12" in column 1 parses to 12 at slot 0. Text "n/a" in column 2 yields 0 at
            // slot 1.
            Assert.Equal(12, values[0, 0, 0]);
            Assert.Equal(0, values[1, 0, 0]);
        }

        [Fact]
        public void SumArrayIsNullWithoutSumValuesAndFilledWithThem()
        {
            var result = Result(2, 1, 1);
            // With HasSumValues false the result is null.
            Assert.Null(LanravanDataPoints.GetSumCellArrayFromAllPowerData(result));

            result.StarDataset.HasSumValues = true;
            // The flag alone is not enough: SumValues is still null, so the result stays null.
            Assert.Null(LanravanDataPoints.GetSumCellArrayFromAllPowerData(result));

            result.StarDataset.SumValues = DataRow(0, (1, 0, 42));
            // The sum array is two-dimensional, [column, comparison]. The cell (1, 0, 42) is read
            // at [1, 0].
            Assert.Equal(42, LanravanDataPoints.GetSumCellArrayFromAllPowerData(result)[1, 0]);
        }

        [Fact]
        public void DeviantRowsDecideCombinationSumAndLineOptions()
        {
            var result = Result(1, 2, 1);
            // Deviant entries are matched to rows through the ElementId, which here equals a row's
            // MemIdTupel entry.
            result.StarDataset.Rows = new[]
            {
                new ColRowDefinition { MemIdTupel = new List<string> { "A" } },
                new ColRowDefinition { MemIdTupel = new List<string> { "B" } }
            };

            // A deviant entry with the main chart type is no deviation.
            result.GraphDef.ChartTypeDeviant.Add(new DeviantChartType { ElementId = "A", ChartType = EChartType.Bar });
            // The entry's type equals the main Bar type, so it is no deviation, and
            // DeviantRowChartType reports AutoDef for row A.
            Assert.False(GeneralHelper.IsDeviantRowsChart(result));
            Assert.Equal(EChartType.AutoDef, GeneralHelper.DeviantRowChartType(result, "A"));

            result.GraphDef.ChartTypeDeviant[0].ChartType = EChartType.Line;
            Assert.True(GeneralHelper.IsDeviantRowsChart(result));
            Assert.Equal(EChartType.Line, GeneralHelper.DeviantRowChartType(result, "A"));
            // Row B keeps the main type, so the sum is still shown.
            Assert.True(GeneralHelper.ShowSumForDeviantRowsChart(result));

            result.GraphDef.ChartTypeDeviant.Add(new DeviantChartType { ElementId = "B", ChartType = EChartType.Pie });
            // Now both rows deviate, so the sum is hidden.
            Assert.False(GeneralHelper.ShowSumForDeviantRowsChart(result));

            // With ultimate rows the deviant entries do not count.
            result.TempDataSource.UseUltimateRows = true;
            Assert.False(GeneralHelper.IsDeviantRowsChart(result));
        }

        [Fact]
        public void ARowSetToStairInAStepChartKeepsTheMainTypeAndItsSum()
        {
            // The sidebar's Step button stores StepLine, the row menu's Stair entry Stair.
            var result = Result(1, 1, 1);
            result.StarDataset.Rows = new[] { new ColRowDefinition { MemIdTupel = new List<string> { "A" } } };
            // The main type is StepLine and row A is set to Stair.
            result.GraphDef.ChartType = EChartType.StepLine;
            result.GraphDef.ChartTypeDeviant.Add(new DeviantChartType { ElementId = "A", ChartType = EChartType.Stair });

            // The test expects Stair under a StepLine chart to count as the main type, so the
            // chart is not deviant and the sum is still shown.
            Assert.False(GeneralHelper.IsDeviantRowsChart(result));
            Assert.True(GeneralHelper.ShowSumForDeviantRowsChart(result));
        }

        [Fact]
        public void UltimateRowsMakeACombinationOnlyWithAnotherChartType()
        {
            var result = Result(1, 1, 1);
            result.TempDataSource.UseUltimateRows = true;
            // AutoDef and Bar alone do not make a combination; Bar is also the main type.
            result.TempDataSource.UltimateRows.Items.Add(new StarUltimateColRow { GraphGallery = EChartType.AutoDef });
            result.TempDataSource.UltimateRows.Items.Add(new StarUltimateColRow { GraphGallery = EChartType.Bar });
            Assert.False(GeneralHelper.IsCombinationUltimateChart(result));
            Assert.False(result.IsCombinationUltimateChartWithLineType());

            // Adding an Area row makes it a combination. The line-type extension also reports
            // true, so Area counts toward it.
            result.TempDataSource.UltimateRows.Items.Add(new StarUltimateColRow { GraphGallery = EChartType.Area });
            Assert.True(GeneralHelper.IsCombinationUltimateChart(result));
            Assert.True(result.IsCombinationUltimateChartWithLineType());

            // Turning off UseUltimateRows ends the combination even though the rows remain.
            result.TempDataSource.UseUltimateRows = false;
            Assert.False(GeneralHelper.IsCombinationUltimateChart(result));
        }

        [Fact]
        public void ScalingAndDecimalsMapToComboIndices()
        {
            // Scale types map to combo indices: None 0, Auto 1, Thousand 2, Milliard 4.
            Assert.Equal(0, GeneralHelper.GetSelectedAnalysisScalingOption(StarAnalysisOptions.EScaleType.None));
            Assert.Equal(1, GeneralHelper.GetSelectedAnalysisScalingOption(StarAnalysisOptions.EScaleType.Auto));
            Assert.Equal(2, GeneralHelper.GetSelectedAnalysisScalingOption(StarAnalysisOptions.EScaleType.Thousand));
            Assert.Equal(4, GeneralHelper.GetSelectedAnalysisScalingOption(StarAnalysisOptions.EScaleType.Milliard));

            // Null options or negative decimals select index 0. Otherwise the index is decimals
            // plus one: 2 gives 3. With the limit 4, decimals 7 is capped at 4 + 1 = 5.
            Assert.Equal(0, GeneralHelper.GetSelectedAnalysisDecimalPlaces(null, 4));
            Assert.Equal(0, GeneralHelper.GetSelectedAnalysisDecimalPlaces(new StarAnalysisOptions { Decimals = -1 }, 4));
            Assert.Equal(3, GeneralHelper.GetSelectedAnalysisDecimalPlaces(new StarAnalysisOptions { Decimals = 2 }, 4));
            Assert.Equal(5, GeneralHelper.GetSelectedAnalysisDecimalPlaces(new StarAnalysisOptions { Decimals = 7 }, 4));
        }

        [Fact]
        public void UnitTextsAndScalingCaptionsComeFromTheResourceKeys()
        {
            // Cell formats map to unit texts that the test expects from resource keys.
            Assert.Equal("Tsd $", GeneralHelper.GetFormattedCellValue(ECellFormat.TauUSD));
            Assert.Equal("Mio €", GeneralHelper.GetFormattedCellValue(ECellFormat.MioEuro));
            Assert.Equal("%", GeneralHelper.GetFormattedCellValue(ECellFormat.Percent1));

            // The string is matched against the localized caption. Text that matches no caption
            // falls back to None.
            Assert.Equal(StarAnalysisOptions.EScaleType.Thousand, GeneralHelper.GetEScaleTypeFromString("Thousand".GetLocalized()));
            Assert.Equal(StarAnalysisOptions.EScaleType.None, GeneralHelper.GetEScaleTypeFromString("unknown"));
        }

        [Fact]
        public void SidebarIndicesFollowTheFirstMatchingDataOptionPerAxis()
        {
            var options = new List<StarAnalysisOptions.EPLanravanDataOption>
            {
                StarAnalysisOptions.EPLanravanDataOption.DiffInPercent,
                StarAnalysisOptions.EPLanravanDataOption.DiffInAbs,
                StarAnalysisOptions.EPLanravanDataOption.SAlphabetically,
                StarAnalysisOptions.EPLanravanDataOption.SAscending
            };

            // DiffInPercent and DiffInAbs are both present, and the expected deviation index is
            // DeviationAbsolute.
            Assert.Equal((int)GeneralHelper.EAnalysisDeviationOptions.DeviationAbsolute, GeneralHelper.GetSelectedAnalysisDeviationOption(options));
            // the table sidebar writes SAscending for its "Ascending" entry and shows it again
            Assert.Equal((int)EAnalysisSorting.Ascending, GeneralHelper.GetSelectedAnalysisSortRowOption(options));
            // The list holds no column sort option, so the column sort index is None.
            Assert.Equal((int)EAnalysisSorting.None, GeneralHelper.GetSelectedAnalysisSortColOption(options));
        }

        [Fact]
        public void TheFirstComboSettingOfADimDecidesWhetherItsComboShows()
        {
            // The dim has MasterId "7" and DatabaseId "DB". The settings below use "db", so the
            // match shown does not depend on case.
            var dim = new StarDim { DimId = new DimId { MasterId = "7", DatabaseId = "DB" } };
            var settings = new List<PresElementSetting>
            {
                new PresElementSetting { DimId = new DimId { MasterId = "8" } },
                new PresElementSetting { DimId = new DimId { MasterId = "7", DatabaseId = "db" }, DontShowCombo = true },
                new PresElementSetting { DimId = new DimId { MasterId = "7", DatabaseId = "db" } }
            };

            // The first setting for MasterId 8 does not match. The second matches and has
            // DontShowCombo set, so it decides false and the third is never consulted.
            Assert.False(GeneralHelper.CheckDimFromComboElementSettings(dim, settings));
            settings[1].DontShowCombo = false;
            Assert.True(GeneralHelper.CheckDimFromComboElementSettings(dim, settings));
            // Null settings give false.
            Assert.False(GeneralHelper.CheckDimFromComboElementSettings(dim, null));
        }

        [Fact]
        public void HistoryCopiesShareTheDrillDownColoursOnlyWhileTheyAreKept()
        {
            var colours = new List<ArgbColor> { new ArgbColor(1, 2, 3) };
            var entry = new StarHistory
            {
                ResourceId = "doc",
                GraphDef = new PresGraphDef { KeepColorsOnDrillDown = true, DrillDownColorsForElements = colours, DrillDownColorsIndexForElements = new List<int> { 4 } }
            };

            // The clone gets a new GraphDef but keeps the same ResourceId.
            var copy = HistoryHelper.CloneInstance(entry);

            Assert.NotSame(entry.GraphDef, copy.GraphDef);
            Assert.Equal("doc", copy.ResourceId);
            // While KeepColorsOnDrillDown is true, the clone refers to the same colour list, not a
            // copy. The index list matches by content.
            Assert.Same(colours, copy.GraphDef.DrillDownColorsForElements);
            Assert.Equal(new[] { 4 }, copy.GraphDef.DrillDownColorsIndexForElements);

            entry.GraphDef.KeepColorsOnDrillDown = false;
            // Without KeepColorsOnDrillDown the clone carries no drill-down colours.
            Assert.Null(HistoryHelper.CloneInstance(entry).GraphDef.DrillDownColorsForElements);
        }
    }
}
