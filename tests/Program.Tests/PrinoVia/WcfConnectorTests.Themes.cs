/*
 * Checks edits of the theme tree: changing properties, deleting, pasting a copy, drag and drop,
 * new folders and new documents. Each edit is built as a server action, mostly with
 * ServerActionHelper, and sent through GetAllPowerResultByServerActionAsync. The result is always
 * checked through ThemeAsync, which fetches the whole tree again, so the assertions see the
 * server's state and not the locally edited objects. The new-document test instead uses the
 * synchronous CallExecuteServerAction with a proxy page that receives the new id.
 */
using System.Reflection;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using PrinoVia;
using SolriNia.WPF.Helpers;
using VelnoNia;
using Xunit;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// The theme tree's jobs against the stand-in, with the actions the themes panel and the designer send.
    /// </summary>
    public partial class WcfConnectorTests
    {
        /// <summary>
        /// Fetches all themes on every call. Single fails if the caption is missing or appears more
        /// than once.
        /// </summary>
        private static async Task<LanravanTheme> ThemeAsync(WcfConnector connector, string caption)
        {
            return (await connector.GetAllThemesAsync(false)).Themes.Single(t => t.Caption == caption);
        }

        /// <summary>
        /// ThemeItemsTree takes the level-0 items as its roots; the properties dialog reads a caption per language.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task ThemeItemsAreRootsWithACaptionPerLanguage()
        {
            // Flattens the items of all themes into one list.
            var items = (await (await LoggedIn("demo")).GetAllThemesAsync(false)).Themes.SelectMany(t => t.ThemeItems).ToList();

            Assert.All(items, i => Assert.Equal(0, i.ThemeTreeLevel));
            // Every item holds its caption twice, once for each of the two languages.
            Assert.All(items, i => Assert.Equal(new[] { i.Caption, i.Caption }, i.CaptionList));
        }

        [Fact(Timeout = 60000)]
        public async Task ChangedPropertiesAreTheItemsNextTime()
        {
            var connector = await LoggedIn("demo");
            var sales = await ThemeAsync(connector, "Sales");
            var item = sales.ThemeItems[0];
            item.Caption = "Regions";
            item.CaptionList = new[] { "Regionen", "Regions" };
            item.Description = "Checked";
            // The edits were made on the fetched copy, so only this action carries them to the
            // server.
            await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateChangeThemeItemPropertiesServerAction(item, sales));

            var changed = (await ThemeAsync(connector, "Sales")).ThemeItems[0];
            Assert.Equal(("Regions", "Checked"), (changed.Caption, changed.Description));
            Assert.Equal(new[] { "Regionen", "Regions" }, changed.CaptionList);
        }

        [Fact(Timeout = 60000)]
        public async Task DeletedDocumentLeavesItsTheme()
        {
            var connector = await LoggedIn("demo");
            var costs = await ThemeAsync(connector, "Costs");
            // Deletes Costs' second item, which leaves only its first one.
            await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateDeleteDocServerAction(costs.ThemeItems[1], costs));

            Assert.Equal(new[] { "Costs by city" }, (await ThemeAsync(connector, "Costs")).ThemeItems.Select(i => i.Caption));
        }

        /// <summary>
        /// As the themes panel pastes: a copy of the remembered item behind the selected item of the theme shown.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task PastedCopyStandsBehindTheSelectedItem()
        {
            var connector = await LoggedIn("demo");
            var sales = await ThemeAsync(connector, "Sales");
            var costs = await ThemeAsync(connector, "Costs");
            // Copies Sales' first item into Costs behind Costs' first item; the two flags are
            // passed as false.
            await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateCopyOrMoveThemeItemServerAction(sales.ThemeItems[0], costs, sales, costs.ThemeItems[0], false, false));

            var items = (await ThemeAsync(connector, "Costs")).ThemeItems;
            Assert.Equal(new[] { "Costs by city", "Sales by region", "Cost accounts" }, items.Select(i => i.Caption));
            // The copy gets a new ResourceID.
            Assert.NotEqual(sales.ThemeItems[0].ResourceID, items[1].ResourceID);
            // The copy opens with the same rows as its source.
            Assert.Equal(new[] { "North", "South" }, (await connector.GetAllPowerAsync(items[1])).StarDataset.Rows.Select(r => r.Caption));
            // Sales still has its three items, so the paste copied rather than moved.
            Assert.Equal(3, (await ThemeAsync(connector, "Sales")).ThemeItems.Count);
        }

        /// <summary>
        /// As ThemeItemsTree.ProcessDragAndDrop sends a drop below an item, then one above the first item (before it).
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task DroppedItemStandsBelowOrAboveItsTarget()
        {
            var connector = await LoggedIn("demo");
            var items = (await ThemeAsync(connector, "Sales")).ThemeItems;
            // Uses the first fetch throughout: [region, product, gauge]. Dropping gauge below
            // region gives [region, gauge, product]. Then product, still items[1] here, is dropped
            // above region, giving [product, region, gauge].
            await connector.GetAllPowerResultByServerActionAsync(global::BelveRio.Helpers.ServerActionHelper.CreateDragAndDropThemeTreeItemsServerAction(items[2], items[0], false, false));
            await connector.GetAllPowerResultByServerActionAsync(global::BelveRio.Helpers.ServerActionHelper.CreateDragAndDropThemeTreeItemsServerAction(items[1], items[0], false, true));

            Assert.Equal(new[] { "Sales by product", "Sales by region", "Sales gauge" }, (await ThemeAsync(connector, "Sales")).ThemeItems.Select(i => i.Caption));
        }

        [Fact(Timeout = 60000)]
        public async Task NewFolderIsListed()
        {
            var connector = await LoggedIn("demo");
            // A new public theme with one caption for each of the two languages.
            var folder = new LanravanTheme { Caption = "Plans", CaptionList = new[] { "Pläne", "Plans" }, UserRights = EStarUserRights.Public };
            await connector.GetAllPowerResultByServerActionAsync(ServerActionHelper.CreateNewThemeServerAction(folder));

            // A new folder is listed and holds no items.
            Assert.Empty((await ThemeAsync(connector, "Plans")).ThemeItems);
        }

        /// <summary>
        /// As the designer's new Map button sends it (ObjectsTab.CallAddServerAction): the page reads the new
        /// document's id from ReturnString2.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task DesignersNewDocumentIsTheOneItsIdOpens()
        {
            var connector = await LoggedIn("demo");
            // Cube 1 is Costs, per the cube order checked in the session test.
            var costs = connector.AllStarCubes[1];
            // Puts the cube's first dimension on the columns and its second on the rows.
            var source = new StarDataSource { CubeId = costs.CubeId.ID, DataBaseId = costs.CubeId.DatabaseCaption, ColSubsets = new StarDimSubsets(), RowSubsets = new StarDimSubsets() };
            source.ColSubsets.Subsets.Add(new StarDimSubset { DimId = costs.Dims[0].DimId });
            source.RowSubsets.Subsets.Add(new StarDimSubset { DimId = costs.Dims[1].DimId });
            // AddTheme with ResType LanravanMap and the caption in StringParam1. StringParam2 is
            // the parent theme's ResourceId, and the save list carries one GetAreaList
            // recalculation over the source.
            var action = new ServerAction
            {
                ActionType = EActionType.AddTheme, ObjectUid = string.Empty, ResType = ELanravanThemeItemType.LanravanMap, StringParam1 = "Map1",
                BoolParam1 = true, StringParam2 = (await ThemeAsync(connector, "Costs")).ResourceId, StringParam5 = string.Empty,
                SaveList = new List<RecalcStarAllPower> { new RecalcStarAllPower { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.GetAreaList, DataSource = source } }
            };
            // A proxy page whose setters store values, so ReturnString2 can be read back after the
            // call.
            var page = DispatchProxy.Create<IStarMainPage, SettingsBag>();
            // The test reads ReturnString2 right after this call returns, so it relies on the call
            // having set it by then.
            connector.CallExecuteServerAction(new ManagedAutoResetEvent(false), action, null, null, true, page);

            var item = (await ThemeAsync(connector, "Costs")).ThemeItems.Single(i => i.ResourceID == page.ReturnString2);
            // The item was requested as LanravanMap and is expected to be listed as Map.
            Assert.Equal(("Map1", ELanravanThemeItemType.Map), (item.Caption, item.Type));
            var opened = await connector.GetAllPowerAsync(item);
            // The new map opens with one row, Total costs, and one column, All regions.
            Assert.Equal(new[] { "Total costs" }, opened.StarDataset.Rows.Select(r => r.Caption));
            Assert.Equal(new[] { "All regions" }, opened.StarDataset.Cols.Select(c => c.Caption));
        }
    }
}
