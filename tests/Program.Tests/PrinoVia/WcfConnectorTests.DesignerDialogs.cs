using CalvoVia.Themes;
using Xunit;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// What the presentation designer fetches through the connector for its dialogs.
    /// </summary>
    public partial class WcfConnectorTests
    {
        [Fact(Timeout = 60000)]
        public async Task InsertExistingTableAndGraphListTheServersTableAndGraphicDocuments()
        {
            // InsertObjectCommand's AddExistTable and AddExistGraphic list StarHelper.GetPublicDocs
            // of TableArea and Graph, which keeps the items of exactly that type.
            var starHelper = (await LoggedIn("demo")).StarHelper;

            Assert.Equal(new[] { "Sales by region", "Cost accounts" }, (await starHelper.GetPublicDocs(ELanravanThemeItemType.TableArea, false)).Select(i => i.Caption));
            Assert.Equal(new[] { "Sales by product" }, (await starHelper.GetPublicDocs(ELanravanThemeItemType.Graph, false)).Select(i => i.Caption));
        }
    }
}
