/*
 * Drives a logged-in WcfConnector through the "Sales by region" document (D1) and related items.
 * The tests cover opening it, drilling and changing row subsets, writing values and comments,
 * saving a chart and a subset, creating a new document and exporting to Excel. Several tests
 * change the opened result's TempDataSource and send it back in a ServerAction, then read cells of
 * the returned AllPowerResult with Cell. Writes and comments address a cell column first, then
 * row, while Cell takes row, then column. The chart test reopens with a new connector, so it sees
 * what the server stored rather than the session's state.
 */
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using ClosedXML.Excel;
using PrinoVia;
using Xunit;
using ServerActionHelper = BelveRio.Helpers.ServerActionHelper;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// Documents of the stand-in's data file through the connector: cells, drill, written values,
    /// comments, saved subsets and the Excel export.
    /// </summary>
    public partial class WcfConnectorTests
    {
        /// <summary>
        /// Initializes the connector, then opens its session, before handing it to a test.
        /// </summary>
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
            // The theme item is built locally from its resource id, caption and type rather than
            // read from the theme list.
            return connector.GetAllPowerAsync(new LanravanThemeItem { ResourceID = "D1", Caption = "Sales by region", Type = ELanravanThemeItemType.Table });
        }

        /// <summary>
        /// Single throws when no cell or more than one cell matches, for example when several
        /// comparisons share one Col, so this only fits results with one value per row and column.
        /// </summary>
        private static double Cell(AllPowerResult result, int row, int col)
        {
            return result.StarDataset.DataRows.Single(r => r.RowNumber == row).StarDataCols.Single(c => c.Col == col).Val;
        }

        /// <summary>
        /// The RecalcStarAllPower carries the result's own TempDataSource, so edits made to it
        /// before the call are what the server recalculates; actionType defaults to RECALC, and the
        /// drill test passes DrillDownTable.
        /// </summary>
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
            // North 2024 is 510 and South 2025 is 470, read row first, then column.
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
            // Replaces the row subsets wholesale, so the drill sees only North, with MemberIdOnly.
            result.TempDataSource.RowSubsets = new StarDimSubsets();
            result.TempDataSource.RowSubsets.Subsets.Add(new StarDimSubset
            {
                DimId = region.DimId,
                Dim = region,
                SubsetElements = { new StarSubsetElement { ElementId = north.ID, Element = north, SubsetElementSpec = EStarSubsetElementSpec.MemberIdOnly } }
            });

            var drilled = await connector.GetAllPowerResultByServerActionAsync(Recalc(result, RecalcStarAllPower.ERecalcStarAllPower.DrillDown, EActionType.DrillDownTable));

            // North's children come back, Hamburg first, with 420 in 2024.
            Assert.Equal(new[] { "Hamburg", "Berlin" }, drilled.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(420, Cell(drilled, 0, 0));
        }

        [Fact(Timeout = 60000)]
        public async Task RowSubsetOfADimLevelElementShowsTheElementsOfThatLevel()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);
            // As the subset designer hands its rows over (a picked element, its spec and the level entered) and the
            // table sends them for the row axis (PerformServerActionForOlapSubsetAsync).
            var subsets = new StarDimSubsets();
            // DimLevel with Nummer 2 names a level; the answer lists all four level-2 cities,
            // South's as well, not only North's children.
            subsets.Subsets.Add(new StarDimSubset
            {
                DimId = result.StarDataset.RowDimIDs[0],
                SubsetElements = { new StarSubsetElement { ElementId = result.StarDataset.Rows[0].MemIdTupel[0], SubsetElementSpec = EStarSubsetElementSpec.DimLevel, Nummer = 2 } }
            });

            var changed = await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateChangeSubsetsRecalcServerAction(string.Empty, string.Empty, null, null, subsets, result));

            Assert.Equal(new[] { "Hamburg", "Berlin", "Munich", "Stuttgart" }, changed.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(420, Cell(changed, 0, 0));
        }

        [Fact(Timeout = 60000)]
        public async Task PagesDrillUpOfTheRowsShowsTheLevelOfTheFirstRowsParent()
        {
            var connector = await LoggedIn();
            // As StarObj.DrillDownRows/DrillUpRows and StarLightLanravanObj.DrillUpOrDownRowNeu send it: the first row's
            // element alone in the first row subset, with an empty hint extension, recalculated with IsCols false.
            async Task<AllPowerResult> Drill(AllPowerResult result, RecalcStarAllPower.ERecalcStarAllPower type)
            {
                // Only the first row's element is taken, so each drill acts on row 0 whatever the
                // other rows are.
                var first = new StarElement { ID = result.StarDataset.Rows[0].MemIdTupel[0], Caption = result.StarDataset.Rows[0].Caption };
                var subset = result.TempDataSource.RowSubsets.Subsets[0];
                // Drill changes the passed result's TempDataSource in place, so the second call
                // edits the data source of down, whose first row is Hamburg.
                subset.SubsetElements.Clear();
                // DimId is cloned so the element does not share the subset's instance; the
                // extension list holds one extension built from two nulls.
                subset.SubsetElements.Add(new StarSubsetElement { Element = first, ElementId = first.ID, DimId = subset.DimId.Clone(), Extensions = new StarSubsetElementExtensions { new StarSubsetElementExtension(null, null) } });
                return await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateRecalcServerAction(result, type));
            }

            var down = await Drill(await OpenSalesByRegion(connector), RecalcStarAllPower.ERecalcStarAllPower.RowElementChangedWithInformationsNoStackDrillDown);
            // Drilling up from Hamburg returns the level of its parent: North and South.
            var up = await Drill(down, RecalcStarAllPower.ERecalcStarAllPower.RowElementChangedWithInformations);

            Assert.Equal(new[] { "Hamburg", "Berlin" }, down.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(new[] { "North", "South" }, up.StarDataset.Rows.Select(r => r.Caption));
        }

        [Fact(Timeout = 60000)]
        public async Task WrittenValueAndCommentAreInTheNextResult()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);

            // Column 1, row 0, which is North 2025; 390 is the value the cell held before, and
            // 1000 is the new one.
            await connector.WriteOlapDataAsync(1, 0, result.ActiveAllPowerControlID, 1000, 390, "", null);
            await connector.WriteCommentAsync("checked", 1, 0, result.ActiveAllPowerControlID);
            var next = await connector.GetAllPowerResultByServerActionAsync(Recalc(result, RecalcStarAllPower.ERecalcStarAllPower.Recalc));

            // The written value shows up at row 0, column 1, the same cell seen in row-then-column
            // order.
            Assert.Equal(1000, Cell(next, 0, 1));
            var comment = Assert.Single(next.StarDataset.CommentText);
            // Compared as one tuple, so a wrong row, column or text fails the same assert.
            Assert.Equal((0, 1, "checked"), (comment.Row, comment.Col, comment.Text));
        }

        [Fact(Timeout = 60000)]
        public async Task ChartsCommentOptionsAndCommentComeBackWithTheSavedChart()
        {
            var connector = await LoggedIn("demo");
            var chart = await connector.GetAllPowerAsync(new LanravanThemeItem { ResourceID = "D2", Caption = "Sales by product", Type = ELanravanThemeItemType.Graphic });
            // GraphOptionsComment offers the Snapshot cubes; the chart sends its definition (QueryHelper.SetGraphDefChanged: GRAPHSAVE),
            // writes a comment on the Cars 2024 segment (EditCommentAsync: column, then row) and is saved (SaveDocAsync).
            chart.GraphDef.AllowComments = true;
            // Single also fails if there are no Snapshot cubes or several of them.
            chart.GraphDef.CommentCubeId = connector.AllStarCubes.Single(c => c.Type == EStarCubeType.Snapshot).CubeId.ID;
            var send = Recalc(chart, RecalcStarAllPower.ERecalcStarAllPower.GRAPHSAVE);
            // Recalc fills only DataSource, so the edited GraphDef is attached to the save entry
            // by hand.
            send.SaveList[0].GraphDef = chart.GraphDef;
            await connector.GetAllPowerResultByServerActionAsync(send);
            // Column 0, row 1, which reads back after reopening as row 1, column 0.
            await connector.WriteCommentAsync("estimate", 0, 1, chart.ActiveAllPowerControlID);
            await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateSaveDocServerAction(chart));

            // A new connector, so the options and the comment must come from the saved document
            // rather than this session.
            var reopened = await (await LoggedIn()).GetAllPowerAsync(new LanravanThemeItem { ResourceID = "D2", Caption = "Sales by product", Type = ELanravanThemeItemType.Graphic });
            Assert.True(reopened.GraphDef.AllowComments);
            Assert.Equal("SalesSnapshot", reopened.GraphDef.CommentCubeId);
            var comment = Assert.Single(reopened.StarDataset.CommentText);
            Assert.Equal((1, 0, "estimate"), (comment.Row, comment.Col, comment.Text));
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
                    // For a NewSubset entry the server creates the subset and returns its id in
                    // StringResult.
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

            // The save list goes over serialized with the Binary serializer type.
            var saved = await connector.CallSaveStarLight(CompressAndSerializer.Serialize(save, CompressAndSerializer.ESerializerType.Binary));
            // The metadata is fetched again, so the new subset is matched by the returned id and
            // its caption in what the server now reports.
            var infos = await connector.GetExtendedUserInfosAsync(0);

            Assert.Equal(EServerResult.Ok, saved.ServerResult);
            Assert.Contains(infos.MetaData.Subsets, s => s.SubsetID == saved.StringResult && s.Caption == "Both halves");
        }

        [Fact(Timeout = 60000)]
        public async Task SubsetItemLoadedInTheMetaDataComesWithItsElements()
        {
            var connector = await LoggedIn("demo");
            // Only DimId.MasterId is set, to "S9", which the request's SubsetID names below; the
            // subset is added to the connector's metadata in memory, not saved.
            var loaded = new StarSubset { DimId = new DimId { MasterId = "S9" }, Elements = new List<StarElement> { new StarElement { ID = "S9.1", Caption = "Hamburg" } } };
            connector.ExtendedUserInfos.MetaData.Subsets.Add(loaded);

            // The lookup answers from that metadata and returns the loaded subset's Elements list
            // itself.
            var dim = connector.CallGetElements(new StarDim(), new PresItemInfos { ItemSource = PresItemInfos.EItemSource.SubsetItem, SubsetID = "S9" }, null);

            // Assert.Same requires the very same list instance, not an equal copy.
            Assert.Same(loaded.Elements, dim.Elements);
        }

        /// <summary>
        /// A new document as the themes panel asks for it (NewStarAllPower with the cube and the row and column
        /// dimensions chosen), after another document was opened, is the one its theme item opens.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task NewDocumentIsTheOneItsThemeItemOpens()
        {
            var connector = await LoggedIn("demo");
            // D1 is opened first, so the new document is made while another one is already open.
            await OpenSalesByRegion(connector);
            var sales = connector.AllStarCubes[0];
            // Rows come from the cube's second dimension and columns from its third, each as an
            // empty subset.
            var source = new StarDataSource { CubeId = sales.CubeId.ID, DataBaseId = sales.CubeId.DatabaseCaption, RowSubsets = new StarDimSubsets(), ColSubsets = new StarDimSubsets() };
            source.RowSubsets.Subsets.Add(new StarDimSubset { DimId = sales.Dims[1].DimId });
            source.ColSubsets.Subsets.Add(new StarDimSubset { DimId = sales.Dims[2].DimId });
            var theme = (await connector.GetAllThemesAsync(false)).Themes.Single(t => t.Caption == "Sales");
            // StringParam1 becomes the new document's title and StringParam2 is the theme's
            // resource id, as the asserts on the title and on the theme item show.
            await connector.GetAllPowerResultByServerActionAsync(new ServerAction
            {
                ActionType = EActionType.NewStarAllPower,
                ResType = ELanravanThemeItemType.Table,
                StringParam1 = "Products by year",
                StringParam2 = theme.ResourceId,
                SaveList = new List<RecalcStarAllPower> { new RecalcStarAllPower { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.AllPowerCalcObject, DataSource = source } }
            });

            // The theme list is fetched again, since the new item only exists after the action.
            var item = (await connector.GetAllThemesAsync(false)).Themes.Single(t => t.Caption == "Sales").ThemeItems.Single(i => i.Caption == "Products by year");
            var opened = await connector.GetAllPowerAsync(item);

            Assert.Equal("Products by year", opened.StarDataset.Title);
            // The empty row subset opens with the single row "All products".
            Assert.Equal(new[] { "All products" }, opened.StarDataset.Rows.Select(r => r.Caption));
        }

        [Fact(Timeout = 60000)]
        public async Task ExcelExportIsAWorkbookOfTheCells()
        {
            var connector = await LoggedIn();
            var result = await OpenSalesByRegion(connector);

            // The export comes back as bytes in Data and is read straight from memory.
            var export = await connector.GetServerDataByServerActionAsync(new ServerAction { ActionType = EActionType.EExecuteXlsExport, ObjectUid = result.ActiveAllPowerControlID });

            using var book = new XLWorkbook(new MemoryStream(export.Data));
            var sheet = book.Worksheets.First();
            // The same layout ExcelCreator writes: captions in column A below a header row, and
            // North's 2024 value of 510 in B2.
            Assert.Equal("North", sheet.Cell(2, 1).GetString());
            Assert.Equal(510, sheet.Cell(2, 2).GetDouble());
        }
    }
}
