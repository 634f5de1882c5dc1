using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Xunit;
using ServerActionHelper = BelveRio.Helpers.ServerActionHelper;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// Analysing a document of the stand-in through the program's own server actions: recalculation,
    /// swapped axes, named subsets, comment cubes and the data options.
    /// </summary>
    public partial class WcfConnectorTests
    {
        [Fact(Timeout = 60000)]
        public async Task RecalculatedResultNamesItsResourceForTheTableToRedraw()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);

            var next = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateRecalcServerAction(result, RecalcStarAllPower.ERecalcStarAllPower.Recalc));

            Assert.Equal("D1|Sales by region", next.StarDataset.ActualResourceCaption);
        }

        [Fact(Timeout = 60000)]
        public async Task SwappingAxesSwapsRowsAndColumns()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);

            var swapped = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreatePivotRecalcServerAction(result));

            Assert.Equal(new[] { "2024", "2025" }, swapped.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(new[] { "North", "South" }, swapped.StarDataset.Cols.Select(c => c.Caption));
            Assert.Equal(390, Cell(swapped, 1, 0));
        }

        /// <summary>
        /// As the chart's saved subset dialog does: the named subset's elements replace the row subset's.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task ChosenNamedSubsetIsTheRowAxis()
        {
            var connector = await LoggedIn("demo");
            var result = await OpenSalesByRegion(connector);
            var named = connector.ExtendedUserInfos.MetaData.Subsets.Single(s => s.Caption == "Northern cities");
            var rows = result.TempDataSource.RowSubsets;
            rows.Subsets[0].SubsetElements.Clear();
            rows.Subsets[0].SubsetElements.AddRange(named.SubsetElements);

            var chosen = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, null, rows, result));

            Assert.Equal(new[] { "Hamburg", "Berlin" }, chosen.StarDataset.Rows.Select(r => r.Caption));
        }

        /// <summary>
        /// The table's comment options offer the cubes of type UserWriteableCube.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task CommentCubesAreTheUserWriteableCubes()
        {
            var connector = await LoggedIn("demo");

            Assert.Equal(new[] { "Costs" }, connector.AllStarCubes.Where(c => c.Type == EStarCubeType.UserWriteableCube).Select(c => c.Caption));
        }

        /// <summary>
        /// The 2025 column emptied; the options as the table's sidebar and options page set them (reverse
        /// sign, hide empty columns, scale in thousands, rows sorted "Ascending"). A value written to a shown cell is taken as shown.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task DataOptionsShapeTheCellsAndWrittenValues()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);
            await connector.WriteOlapDataAsync(1, 0, result.ActiveAllPowerControlID, 0, 390, "", null);
            await connector.WriteOlapDataAsync(1, 1, result.ActiveAllPowerControlID, 0, 470, "", null);
            var options = result.TempDataSource.AnalysisOptions;
            options.DataOptions.AddRange(new[] { StarAnalysisOptions.EPLanravanDataOption.ReverseSign, StarAnalysisOptions.EPLanravanDataOption.HideEmptyColumns, StarAnalysisOptions.EPLanravanDataOption.SAscending });
            options.ScaleType = StarAnalysisOptions.EScaleType.Thousand;

            var shown = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateRecalcServerAction(result, RecalcStarAllPower.ERecalcStarAllPower.DATA_ANALYSIS_CHANGED));
            await connector.WriteOlapDataAsync(0, 0, shown.ActiveAllPowerControlID, -1, Cell(shown, 0, 0), "", null);
            var written = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateRecalcServerAction(shown, RecalcStarAllPower.ERecalcStarAllPower.Recalc));

            Assert.Equal(new[] { "South", "North" }, shown.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(new[] { "2024" }, shown.StarDataset.Cols.Select(c => c.Caption));
            Assert.Equal(-0.79, Cell(shown, 0, 0), 9);
            Assert.Equal(1000, shown.StarDataset.ScaleFactor);
            Assert.Equal(-1, Cell(written, 0, 0), 9);
        }

        /// <summary>
        /// "Cumulation" as the table's sidebar sets it (ToolClickCumulationOptions: Cumulate), sent as a period
        /// change: the 2025 column shows the sum of 2024 and 2025.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task CumulationSumsTheYearsInOrder()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);
            result.TempDataSource.AnalysisOptions.PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Cumulate;

            var shown = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateRecalcServerAction(result, RecalcStarAllPower.ERecalcStarAllPower.PERIOD_ANALYSIS_CHANGED));

            Assert.Equal(new[] { 510.0, 900 }, new[] { Cell(shown, 0, 0), Cell(shown, 0, 1) });
            Assert.Equal(new[] { 790.0, 1260 }, new[] { Cell(shown, 1, 0), Cell(shown, 1, 1) });
        }

        /// <summary>
        /// Comparisons as the comparison sidebars build them (GetDefaultComparisonElements: the dimension's first three
        /// elements, spec Default), here of the slicer's Product: comparison k shows the cells of element k.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task ComparisonsShowTheCellsOfTheirElements()
        {
            var connector = await LoggedIn("demo");
            var result = await OpenSalesByRegion(connector);
            var product = await connector.StarHelper.AssureMetaData(connector.StarHelper.GetStarCube(result).DimByCaption("Product"));
            result.TempDataSource.ComparisonElements = product.Elements.Take(3).Select(e => new StarSubsetElement
            {
                DimId = product.DimId, Element = e, ElementId = e.ID, SubsetElementSpec = EStarSubsetElementSpec.Default
            }).ToList();

            var compared = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateRecalcServerAction(result, RecalcStarAllPower.ERecalcStarAllPower.ON_COMPARISON_CHANGE_1_LIMITED));

            Assert.Equal(3, compared.StarDataset.NumberComparisons);
            Assert.Equal(new[] { 510.0, 210, 300 }, compared.StarDataset.DataRows[0].StarDataCols.Where(c => c.Col == 0).OrderBy(c => c.Comp).Select(c => c.Val));
            Assert.Equal(new[] { "All products", "Bikes", "Cars" }, compared.StarDataset.ComparisonElements.Select(e => e.Caption));
        }
    }
}
