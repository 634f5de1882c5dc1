using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using ClosedXML.Excel;
using PrinoVia;
using Xunit;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// Documents of the stand-in's data file through the connector: cells, drill, written values,
    /// comments, saved subsets and the Excel export.
    /// </summary>
    public partial class WcfConnectorTests
    {
        private async Task<WcfConnector> LoggedIn()
        {
            var connector = Connector("demo");
            await connector.InitializeAsync();
            await connector.OpenSession();
            return connector;
        }

        /// <summary>
        /// "Sales by region": North and South by 2024 and 2025, all products.
        /// </summary>
        private static Task<AllPowerResult> OpenSalesByRegion(WcfConnector connector)
        {
            return connector.GetAllPowerAsync(new LanravanThemeItem { ResourceID = "D1", Caption = "Sales by region", Type = ELanravanThemeItemType.Table });
        }

        private static double Cell(AllPowerResult result, int row, int col)
        {
            return result.StarDataset.DataRows.Single(r => r.RowNumber == row).StarDataCols.Single(c => c.Col == col).Val;
        }

        private static ServerAction Recalc(AllPowerResult result, RecalcStarAllPower.ERecalcStarAllPower type, EActionType actionType = EActionType.RECALC)
        {
            return new ServerAction
            {
                ActionType = actionType,
                ObjectUid = result.ActiveAllPowerControlID,
                SaveList = new List<RecalcStarAllPower> { new RecalcStarAllPower { RecalcType = type, DataSource = result.TempDataSource, ObjectUid = result.ActiveAllPowerControlID } }
            };
        }

        [Fact(Timeout = 60000)]
        public async Task DocumentOpensWithTheSumsOfItsLeafCells()
        {
            var result = await OpenSalesByRegion(await LoggedIn());

            Assert.Equal(new[] { "North", "South" }, result.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(new[] { "2024", "2025" }, result.StarDataset.Cols.Select(c => c.Caption));
            Assert.Equal(510, Cell(result, 0, 0));
            Assert.Equal(470, Cell(result, 1, 1));
            Assert.NotNull(result.TableDef);
            // The table factory drops a result that carries an error list; the document view finds its object by the id's start.
            Assert.Null(result.ErrorList);
            Assert.StartsWith("D1", result.ActiveAllPowerControlID);
        }

        [Fact(Timeout = 60000)]
        public async Task DrillingARowShowsItsChildren()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);
            // The element as the dimension's metadata links it (its dimension holds it), as the table's row drill sends it.
            var region = new StarDim { DimId = result.StarDataset.RowDimIDs[0], Elements = new List<StarElement>() };
            var north = new StarElement { ID = result.StarDataset.Rows[0].MemIdTupel[0], Caption = "North", Dim = region };
            region.Elements.Add(north);
            result.TempDataSource.RowSubsets = new StarDimSubsets();
            result.TempDataSource.RowSubsets.Subsets.Add(new StarDimSubset
            {
                DimId = region.DimId,
                Dim = region,
                SubsetElements = { new StarSubsetElement { ElementId = north.ID, Element = north, SubsetElementSpec = EStarSubsetElementSpec.MemberIdOnly } }
            });

            var drilled = await connector.GetAllPowerResultByServerActionAsync(Recalc(result, RecalcStarAllPower.ERecalcStarAllPower.DrillDown, EActionType.DrillDownTable));

            Assert.Equal(new[] { "Hamburg", "Berlin" }, drilled.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(420, Cell(drilled, 0, 0));
        }

        [Fact(Timeout = 60000)]
        public async Task WrittenValueAndCommentAreInTheNextResult()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);

            await connector.WriteOlapDataAsync(1, 0, result.ActiveAllPowerControlID, 1000, 390, "", null);
            await connector.WriteCommentAsync("checked", 1, 0, result.ActiveAllPowerControlID);
            var next = await connector.GetAllPowerResultByServerActionAsync(Recalc(result, RecalcStarAllPower.ERecalcStarAllPower.Recalc));

            Assert.Equal(1000, Cell(next, 0, 1));
            var comment = Assert.Single(next.StarDataset.CommentText);
            Assert.Equal((0, 1, "checked"), (comment.Row, comment.Col, comment.Text));
        }

        [Fact(Timeout = 60000)]
        public async Task SavedSubsetIsInTheNextMetaData()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);
            var save = new List<SaveStarLight>
            {
                new SaveStarLight
                {
                    SaveType = SaveStarLight.ESaveType.NewSubset,
                    Name = "Both halves",
                    Subset = new StarSubset
                    {
                        Caption = "Both halves",
                        DimId = result.StarDataset.RowDimIDs[0],
                        SubsetElements = result.StarDataset.Rows.Select(r => new StarSubsetElement { ElementId = r.MemIdTupel[0] }).ToList()
                    }
                }
            };

            var saved = await connector.CallSaveStarLight(CompressAndSerializer.Serialize(save, CompressAndSerializer.ESerializerType.Binary));
            var infos = await connector.GetExtendedUserInfosAsync(0);

            Assert.Equal(EServerResult.Ok, saved.ServerResult);
            Assert.Contains(infos.MetaData.Subsets, s => s.SubsetID == saved.StringResult && s.Caption == "Both halves");
        }

        [Fact(Timeout = 60000)]
        public async Task ExcelExportIsAWorkbookOfTheCells()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);

            var export = await connector.GetServerDataByServerActionAsync(new ServerAction { ActionType = EActionType.EExecuteXlsExport, ObjectUid = result.ActiveAllPowerControlID });

            using var book = new XLWorkbook(new MemoryStream(export.Data));
            var sheet = book.Worksheets.First();
            Assert.Equal("North", sheet.Cell(2, 1).GetString());
            Assert.Equal(510, sheet.Cell(2, 2).GetDouble());
        }
    }
}
