using System.Reflection;
using System.Text;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.SerialPdf;
using CalvoVia.Server;
using CalvoVia.Themes;
using GalmeVo.WPF.StaticHelpers;
using SharpKml.Dom;
using SharpKml.Engine;
using Xunit;
using Kind = CalvoVia.Functions.CompressAndSerializer.ESerializerType;
using ServerActionHelper = BelveRio.Helpers.ServerActionHelper;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// The designer's jobs through the connector: scripts, ultimate rows and columns, maps and serial print subsets.
    /// </summary>
    public partial class WcfConnectorTests
    {
        [Fact(Timeout = 60000)]
        public async Task ProjectScriptCompilesToAnAssemblyAndAFaultyOneToItsErrors()
        {
            var connector = await OpenProjectAsync("demo");
            // As EditGlobalScriptCommand writes the project's script and StarMainPage.CompileAssembly reads the answer.
            var script = ScriptsPlus.FinalizeAndInsertImports(ScriptsPlus.CleanImports("") + "\r\nPublic Class CodePresentation2\r\nInherits CodePresentation\r\n"
                + "Public Sub InitCodePresentation2(ByVal project As StarMainPage)\r\nStarMainPage = project\r\nEnd Sub\r\nEnd Class\r\n", false);

            var compiled = await connector.CompileAssembly(true, script, "global");
            var faulty = await connector.CompileAssembly(false, script.Replace("End Sub", "End Function"), "global");

            Assert.DoesNotContain(Errors(compiled), e => e.isError);
            Assert.NotNull(Assembly.Load(compiled.Data).GetType("CodePresentation2"));
            Assert.Null(faulty.Data);
            Assert.Contains(Errors(faulty), e => e.isError && e.Line == script.Split("\r\n").ToList().FindIndex(l => l == "End Sub") + 1);
            // Saved, it is the assembly the project loads when opened (BuildPage.LoadVisualBasicAssemblies).
            Assert.Equal(compiled.Data, (await OpenProjectAsync("demo")).ActualProject.VBAssemblyDll);
        }

        [Fact(Timeout = 60000)]
        public async Task UltimateColumnsBuildTheAxisAndASavedDocumentReopensWithThem()
        {
            var connector = await LoggedIn();
            var table = await OpenSalesByRegion(connector);
            // As the ultimate designer converts the document's columns (UltimateDesignerView → StarNavigationUtilities.ConvertSubset:
            // the row captions' "@ROWDIMENSION" item, 2024 as A, 2025 as B, and switches them on), renames 2025 and adds their difference and a layout
            // column, and as its preview sends them (DocPanelCalculation.ChangeStarColsAndRowsNeu).
            var cols = StarNavigationUtilities.ConvertSubset(connector.StarHelper, table.TempDataSource.ColSubsets.Subsets[0].SubsetElements, true);
            cols.Items[2].Caption = "This year";
            cols.Items.AddRange(new[]
            {
                new StarUltimateColRow { ColRowType = ColRowDefinition.EColRowType.FormulaCol, Key = "C", Formula = "=[B]-[A]", Caption = "Change" },
                new StarUltimateColRow { ColRowType = ColRowDefinition.EColRowType.LayoutCol, Key = "D", Caption = "Note" }
            });
            table.TempDataSource.UltimateCols = cols;
            table.TempDataSource.UseUltimateCols = true;
            table.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.ReverseSign);

            var result = await connector.GetAllPowerResultByServerActionAsync(Recalc(table, RecalcStarAllPower.ERecalcStarAllPower.ColsInfos));
            // A value typed into the shown 2024 cell, then the document's Save (DocumentViewControl.SaveDocAsync).
            await connector.WriteOlapDataAsync(0, 0, result.ActiveAllPowerControlID, -500, -510, "", null);
            await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateSaveDocServerAction(result));
            var reopened = await OpenSalesByRegion(await LoggedIn());

            Assert.Equal(new[] { "2024", "This year", "Change", "Note" }, result.StarDataset.Cols.Select(c => c.Caption));
            Assert.Equal(new double[] { -510, -390, 120 }, result.StarDataset.DataRows[0].StarDataCols.Select(c => c.Val));
            Assert.True(reopened.TempDataSource.UseUltimateCols);
            Assert.Equal(110, Cell(reopened, 0, 2));
        }

        [Fact(Timeout = 60000)]
        public async Task MapDocumentsDefinitionHoldsAKmzWithARegionForEachRow()
        {
            var map = await (await LoggedIn()).GetAllPowerAsync(new LanravanThemeItem { ResourceID = "D4", Caption = "Costs by city", Type = ELanravanThemeItemType.Map });

            // As MapViewControl reads its regions: the KML of the definition's KMZ, a placemark a region.
            var kml = KmlFile.Load(new MemoryStream(Encoding.UTF8.GetBytes(KmzFile.Open(new MemoryStream(map.MapDef.KmzFile)).ReadKml())));
            var regions = kml.Root.Flatten().OfType<Placemark>().Select(p => p.Name).ToList();
            Assert.All(map.StarDataset.Rows, r => Assert.Contains(r.Caption, regions));
        }

        [Fact(Timeout = 60000)]
        public async Task SerialPrintSubsetsComeBackWithTheElementsTheirSubsetElementsName()
        {
            var connector = await OpenProjectAsync("demo");
            var region = new DimId { MasterId = "1" };
            // As SetupSerialPrintPdf._AddNewSubset makes one: SubsetElements only (North's children, Munich).
            var subset = new StarSubset { DimId = region, SubsetElements = { new StarSubsetElement { ElementId = "1.2", DimId = region, SubsetElementSpec = EStarSubsetElementSpec.Children }, new StarSubsetElement { ElementId = "1.6", DimId = region } } };
            await connector.SetPdfSerialDefinitionsAsync(new List<StarPresentationPagePrintDefs>
            {
                new StarPresentationPagePrintDefs { Caption = "PdfPrintDefNew.Cities", PrintDefs = { new StarPresentationPagePrintDef { PresPageName = "Overview", Subsets = new List<StarSubset> { subset } } } }
            });

            // LanravanActions queues a PDF for each of a subset's Elements.
            var got = Assert.Single(Assert.Single(Assert.Single(await connector.GetPdfSerialDefinitionsAsync()).PrintDefs).Subsets);
            Assert.Equal(new[] { "Hamburg", "Berlin", "Munich" }, got.Elements.Select(e => e.Caption));
        }

        private static List<StarCompileError> Errors(ServerData answer)
        {
            return (List<StarCompileError>)CompressAndSerializer.Deserialize<List<StarCompileError>>(answer.Data2, out _, Kind.CompressedBinary);
        }
    }
}
