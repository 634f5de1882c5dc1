/*
 * Checks projects, pages, the designer's save, page check-out, PDF serial definitions, data
 * import, server file listing and single-cell queries. OpenProjectAsync opens a session and loads
 * the "Sales review" project into ActualProject. PageAsync reads the project name from
 * ActualProject, so it only works on a connector that went through OpenProjectAsync. Projects,
 * pages, save lists and command infos travel as CompressAndSerializer byte arrays. The serializer
 * kind is chosen per call: Bond for the project and the save list, Binary or CompressedBinary
 * elsewhere, and none at all for pages.
 */
using System.Text;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Table;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.SerialPdf;
using CalvoVia.Server;
using PrinoVia;
using Xunit;
using Kind = CalvoVia.Functions.CompressAndSerializer.ESerializerType;

namespace Program.Tests.PrinoVia
{
    public partial class WcfConnectorTests
    {
        /// <summary>
        /// Unlike LoggedIn, this helper does not call GetExtendedUserInfos.
        /// </summary>
        private async Task<WcfConnector> OpenProjectAsync(string user)
        {
            var connector = Connector(user);
            await connector.InitializeAsync();
            await connector.OpenSession();
            // As WcfServerFunctions.GetSerializedPresProjectAsync reads it.
            var answer = await connector.CallSerializedPresProjectAsync2("Sales review");
            Assert.Equal(EServerResult.Ok, answer.ServerResult);
            // Deserialize returns an object; the project is cast and stored, so PageAsync and
            // later calls can use its ProjectName.
            connector.ActualProject = (PresProject)CompressAndSerializer.Deserialize<PresProject>(answer.Data, out _, Kind.Bond);
            return connector;
        }

        /// <summary>
        /// As StarMainPage.GetSerializedPresPageAsync and BuildPage.GetPageFromBytes read it.
        /// </summary>
        private static async Task<PresPageS> PageAsync(WcfConnector connector, string name)
        {
            var answer = await connector.GetPresentationPage(connector.ActualProject.ProjectName, name);
            Assert.Equal(EServerResult.Ok, answer.ServerResult);
            // Because of the as-cast, data of another type yields null instead of throwing here.
            return CompressAndSerializer.Deserialize<PresPageS>(answer.Data, out _) as PresPageS;
        }

        [Fact(Timeout = 60000)]
        public async Task ProjectsPagesComeBackWithTablesChartsAndAButtonToTheOtherPage()
        {
            var connector = await OpenProjectAsync("demo");
            // The page names are expected in this exact order.
            Assert.Equal(new[] { "Layout", "Overview", "Regions" }, connector.ActualProject.PageNames);

            // The start page is taken from the project rather than named; the next assertion
            // expects it to be Overview.
            var page = await PageAsync(connector, connector.ActualProject.StartPage);

            Assert.Equal("Overview", page.PageName.Text);
            // Assert.Single returns the only element and fails on none or several.
            Assert.Equal("Sales by region", Assert.Single(page.PageObjects.OfType<TableBaseObj>()).ResourceCaption);
            Assert.Equal("Sales by product", Assert.Single(page.PageObjects.OfType<GraphBaseObj>()).ResourceCaption);
            var button = Assert.Single(page.PageObjects.OfType<ButtonBaseObj>());
            // The button's only action has the other page's name as its parameter.
            Assert.Equal("Regions", Assert.Single(button.Actions).Parameter);
        }

        [Fact(Timeout = 60000)]
        public async Task AProjectIsListedWithAGroupOfItsNonAdminUser()
        {
            var connector = await LoggedIn("anna");

            // HomeViewModel.InitializeProjects shows a non-admin only the projects of a group in
            // the user's metadata.
            var project = Assert.Single(await connector.GetAllProjects());
            // The single project listed must belong to one of the groups in the user's metadata.
            Assert.Contains(connector.ExtendedUserInfos.MetaData.UserGroups, g => g.ID == project.GroupID);
        }

        [Fact(Timeout = 60000)]
        public async Task PageSavedByTheDesignerIsTheNextPageAnswered()
        {
            var connector = await OpenProjectAsync("demo");
            var page = await PageAsync(connector, "Regions");
            // The label's text "Saved" is what the later re-read checks.
            page.PageObjects.Add(new LabelBaseObj { Name = "Note", Text = "Saved", ObjectType = PresBaseObj.EObjectType.Label, Uid = "note" });

            // As WcfServerFunctions.CallSaveStarLight sends the designer's save list.
            var saveList = new List<SaveStarLight> { new SaveStarLight { Page = page, SaveType = SaveStarLight.ESaveType.Page, CheckIn = true } };
            // The save list is serialized with Bond, the same kind used to read the project.
            var saved = await connector.CallSaveStarLight(CompressAndSerializer.Serialize(saveList, Kind.Bond));

            Assert.Equal(EServerResult.Ok, saved.ServerResult);
            // PageAsync fetches the page from the server again, so the label must have come
            // through the save and not from the local object.
            Assert.Equal("Saved", (await PageAsync(connector, "Regions")).PageObjects.OfType<LabelBaseObj>().Single().Text);
        }

        [Fact(Timeout = 60000)]
        public async Task AnActionHoldingItsLiveTargetStillReachesTheServer()
        {
            var connector = await LoggedIn();
            var table = await OpenSalesByRegion(connector);
            // As StarObj.SetChildrenFromFatherAxes sends it: Target holds the target's live
            // control (here any object of the process), resolved from TargetName at run time.
            var action = new ServerAction { ActionType = EActionType.SetElementsByDim, ObjectUid = table.ActiveAllPowerControlID, TargetName = "SalesTable", Target = this };

            // Only a non-null result is required: the call must not fail because of the Target
            // object.
            Assert.NotNull(await connector.GetAllPowerResultByServerActionAsync(action));
        }

        [Fact(Timeout = 60000)]
        public async Task SecondUsersCheckOutOfATakenPageIsRefused()
        {
            var demo = await OpenProjectAsync("demo");
            var anna = await OpenProjectAsync("anna");
            // As DashboardDesignerHelper.CheckOutPage sends it.
            var infos = CompressAndSerializer.Serialize(new CommandInfos { PageName = "Overview" }, Kind.Binary);

            // BooleanResult2 true means demo now holds the page.
            Assert.True((await demo.CallServerCommand(WcfServerommands.EServerComand.StartCheckOutDevServer, infos, null)).BooleanResult2);
            var refused = await anna.CallServerCommand(WcfServerommands.EServerComand.StartCheckOutDevServer, infos, null);

            // The second user gets AskKill with BooleanResult2 false, and StringResult3 names the
            // user who holds the page.
            Assert.Equal(EServerResult.AskKill, refused.ServerResult);
            Assert.False(refused.BooleanResult2);
            Assert.Equal("demo", refused.StringResult3);
        }

        [Fact(Timeout = 60000)]
        public async Task SerialDefinitionsSetAreTheOnesGot()
        {
            var connector = await OpenProjectAsync("demo");
            // A freshly opened project has no serial definitions.
            Assert.Empty(await connector.GetPdfSerialDefinitionsAsync());

            // As SetupSerialPrintPdfViewModel saves a new definition.
            await connector.SetPdfSerialDefinitionsAsync(new List<StarPresentationPagePrintDefs>
            {
                new StarPresentationPagePrintDefs { Caption = "PdfPrintDefNew.Monthly", PrintDefs = { new StarPresentationPagePrintDef { PresPageName = "Overview" } } }
            });

            var got = Assert.Single(await connector.GetPdfSerialDefinitionsAsync());
            // The definition was saved with the caption "PdfPrintDefNew.Monthly", and the test
            // expects it to come back as "PdfPrintDef.Monthly.xml".
            Assert.Equal("PdfPrintDef.Monthly.xml", got.Caption);
            Assert.Equal("Overview", Assert.Single(got.PrintDefs).PresPageName);
        }

        [Fact(Timeout = 60000)]
        public async Task ImportOfADataFileShowsInTheNextQuery()
        {
            var connector = await LoggedIn();
            // As StarMainPage.GetImportDefs and CodePresentation's import dialog call them.
            var definitions = await connector.GetImportDefs("Demo", 1, "Sales");
            // The definition names arrive as a CompressedBinary string array. Exactly one is
            // expected, and it is passed to CallDoImport.
            var name = Assert.Single((string[])CompressAndSerializer.Deserialize<string[]>(definitions.Data, out _, Kind.CompressedBinary));
            // One semicolon-separated line, UTF-8 encoded and then wrapped with Binary
            // serialization, forms the import buffer.
            var buffer = CompressAndSerializer.Serialize(Encoding.UTF8.GetBytes("Berlin;Bikes;2025;60\n"), Kind.Binary);

            var imported = await connector.CallDoImport(name, "Demo", 1, "Sales", true, buffer);

            Assert.Equal(EServerResult.Ok, imported.ServerResult);
            // The expected cell is 450: 140 and 250 plus the imported 60.
            Assert.Equal(140 + 250 + 60, Cell(await OpenSalesByRegion(connector), 0, 1));
        }

        [Fact(Timeout = 60000)]
        public async Task GetFilesListsTheFilesOfTheFolder()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "sales.csv"), "");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
            // FilesFolder is set before the session opens, so the connector sees the temporary
            // folder as the server's file root.
            host.Service.FilesFolder = folder;
            var connector = Connector("demo");
            await connector.InitializeAsync();
            await connector.OpenSession();

            // The temporary folder is the only logical drive reported.
            Assert.Equal(new[] { folder }, await connector.GetServerLogicalDrives());
            // The *.csv pattern keeps sales.csv and leaves notes.txt out.
            Assert.Equal(new[] { Path.Combine(folder, "sales.csv") }, await connector.GetServerFiles(folder, "*.csv"));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A page's data field (BuildObjects.CreateDataFieldAsync) on North, 2025 and the table's product, its year
        /// offset ticked at -1 as the designer's element picker stores it, shows North's 2024 value.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task DataFieldWithYearOffsetShowsThePreviousYear()
        {
            var connector = await LoggedIn("demo");
            var table = await OpenSalesByRegion(connector);
            // Cube 0 is Sales, in the order the session test asserts.
            var sales = connector.AllStarCubes[0];
            // The property is read only for its getter's effect, and the value is discarded.
            _ = connector.StarHelper;
            var cell = new StarDataCell { CubeId = sales.CubeId, YearOffset = -1, EnableYearOffset = true };
            // The cell takes the first row element and the second column element of the table's
            // data source.
            foreach (var element in new[] { table.TempDataSource.RowSubsets.Subsets[0].SubsetElements[0], table.TempDataSource.ColSubsets.Subsets[0].SubsetElements[1] })
            {
                cell.ElementIds.Add(new ElementId { ID = element.ElementId, DimId = element.DimId });
            }
            // The slicer's id is paired with the cube's second dimension.
            cell.ElementIds.Add(new ElementId { ID = table.TempDataSource.Slicers[0].ID, DimId = sales.Dims[1].DimId });

            // The expected value is read from the table's cell at row 0, column 0 rather than
            // written as a literal.
            Assert.Equal(Cell(table, 0, 0), await connector.GetLanravanDataAsync(cell));
        }
    }
}
