using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using PrinoVia;
using Xunit;

namespace Program.Tests.PrinoVia
{
    public partial class WcfConnectorTests
    {
        private async Task<WcfConnector> LoggedIn(string user)
        {
            var connector = Connector(user);
            await connector.InitializeAsync();
            await connector.OpenSession();
            Assert.Equal("", await connector.GetExtendedUserInfos(null, -1));
            return connector;
        }

        [Fact(Timeout = 60000)]
        public async Task ThemeTreeHoldsTheDocumentsOfTheDataFile()
        {
            var connector = await LoggedIn("demo");

            var themes = await connector.GetAllThemesAsync(false);

            var sales = themes.Themes.Single(t => t.Caption == "Sales");
            Assert.Equal(new[] { "Sales by region", "Sales by product", "Sales gauge" }, sales.ThemeItems.Select(i => i.Caption));
            Assert.Equal(ELanravanThemeItemType.Map, themes.Themes.Single(t => t.Caption == "Costs").ThemeItems[0].Type);
        }

        /// <summary>
        /// As WcfServerFunctions.WriteUserFavorites and ReadUserFavorites send them: the favorite pages
        /// written in one session are the StringResults the next session reads.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task FavoritePagesWrittenAreReadInTheNextSession()
        {
            var demo = await LoggedIn("demo");
            var write = new ServerAction { ActionType = EActionType.SetFavorite, Favorites = new List<string> { "SALES:OVERVIEW" } };
            Assert.Equal(EServerResult.OK, (await demo.CallExecuteServerActionAsync(write)).ServerResult);

            var next = await LoggedIn("demo");
            var read = await next.CallExecuteServerActionAsync(new ServerAction { ActionType = EActionType.GetFavorite });

            Assert.Equal(new[] { "SALES:OVERVIEW" }, read.StringResults);
        }

        [Fact(Timeout = 60000)]
        public async Task MessageSentByOneUserReachesTheOther()
        {
            var demo = await LoggedIn("demo");
            var anna = await LoggedIn("anna");

            var message = new TalveTroMessage("Hello", "Numbers are in") { Users = new List<string> { "anna" } };
            var action = new ServerAction { ActionType = EActionType.SendLanravanMessage, ByteList = new List<byte[]> { CompressAndSerializer.Serialize(message) } };
            Assert.Equal(EServerResult.OK, (await demo.CallExecuteServerActionAsync(action)).ServerResult);

            anna.StartSyreVoMessagesPolling();
            for (var i = 0; i < 100 && anna.LanravanMessages.Count == 0; i++)
            {
                await Task.Delay(100);
            }
            anna.PollMessages = false;
            Assert.Equal("Hello", anna.LanravanMessages.Single().Header);
            Assert.Equal("Numbers are in", anna.LanravanMessages.Single().Content);
            Assert.Null((await demo.GetSyreVoMessages()).Data);
        }
    }
}
