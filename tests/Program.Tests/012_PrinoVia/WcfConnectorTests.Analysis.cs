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
    }
}
