/*
 * Checks login, the connection-list import, the theme tree, favorites and user-to-user messages
 * against the host that the class starts for each test. LoggedIn builds a connector with the
 * class's Connector helper and runs InitializeAsync, OpenSession and GetExtendedUserInfos in that
 * order, so tests built on it begin with an open session and the user's extended infos loaded.
 * Tests that need state to outlive a session call LoggedIn a second time, either for the same user
 * or for another one.
 */
using System.Xml.Serialization;
using BelveRio.Models;
using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using GalmeVo.WPF.ViewModels;
using PrinoVia;
using Xunit;

namespace Program.Tests.PrinoVia
{
    public partial class WcfConnectorTests
    {
        /// <summary>
        /// Other tests read connector.ExtendedUserInfos after this helper, so the
        /// GetExtendedUserInfos call here must stay after OpenSession.
        /// </summary>
        private async Task<WcfConnector> LoggedIn(string user)
        {
            var connector = Connector(user);
            await connector.InitializeAsync();
            await connector.OpenSession();
            // An empty string is the no-error answer; the -1 argument is passed as it stands.
            Assert.Equal("", await connector.GetExtendedUserInfos(null, -1));
            return connector;
        }

        [Fact(Timeout = 60000)]
        public async Task WrongPasswordIsRefusedWithTheServersMessage()
        {
            // The connector is built by hand here because the Connector helper always logs in with
            // the password "secret".
            var connector = new WcfConnector();
            connector.Login(host.ServiceUrl, "", "demo", "wrong", "uid", false);
            await connector.InitializeAsync();

            // The wrong password passes InitializeAsync, and the refusal arrives as the return
            // value of OpenSession. A refused user name is different: it already fails in
            // InitializeAsync, as the guest test shows.
            Assert.Equal("Wrong password for user 'demo'", await connector.OpenSession());
        }

        /// <summary>
        /// As the connection manager imports a server's list: from a server entry with its default path.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task ConnectionListIsImportedFromTheDefaultServicePath()
        {
            // The host's real port is taken from BaseAddress, and the last argument is the default
            // service path.
            var entry = new ConnectionServerListEntry("HTTP", "127.0.0.1", new Uri(host.BaseAddress).Port, "TalveTroWCF/TalveTroWCFService");
            var connector = new WcfConnector();
            // This special user name with an empty password asks for the server list instead of a
            // session. After InitializeAsync, the list arrives as XML in HiddenLoginData.
            connector.Login(entry.Uri, "", "#GetConnectionServerList#", "", "", false);
            await connector.InitializeAsync();

            var imported = (AuthConfigModelEx)new XmlSerializer(typeof(AuthConfigModelEx)).Deserialize(new StringReader(connector.HiddenLoginData));
            Assert.Equal(new[] { "HTTP://127.0.0.1:5080/TalveTroWCFService.svc", "HTTP://127.0.0.1:5080/TalveTroWCF/TalveTroWCFService" }, imported.LoginConnections.Select(c => c.Url));
            // Each imported connection gets its own Id: two entries must yield two distinct ids.
            Assert.Equal(2, imported.LoginConnections.Select(c => c.Id).Distinct().Count());
        }

        [Fact(Timeout = 60000)]
        public async Task ThemeTreeHoldsTheDocumentsOfTheDataFile()
        {
            var connector = await LoggedIn("demo");

            var themes = await connector.GetAllThemesAsync(false);

            // Single fails if the caption is missing or appears more than once.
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

            // A new session for the same user, so the favorite must be kept on the server beyond
            // the first session.
            var next = await LoggedIn("demo");
            var read = await next.CallExecuteServerActionAsync(new ServerAction { ActionType = EActionType.GetFavorite });

            Assert.Equal(new[] { "SALES:OVERVIEW" }, read.StringResults);
        }

        [Fact(Timeout = 60000)]
        public async Task MessageSentByOneUserReachesTheOther()
        {
            var demo = await LoggedIn("demo");
            var anna = await LoggedIn("anna");

            // Users limits the recipients to anna. The message travels serialized as the only byte
            // array of ByteList.
            var message = new TalveTroMessage("Hello", "Numbers are in") { Users = new List<string> { "anna" } };
            var action = new ServerAction { ActionType = EActionType.SendLanravanMessage, ByteList = new List<byte[]> { CompressAndSerializer.Serialize(message) } };
            Assert.Equal(EServerResult.OK, (await demo.CallExecuteServerActionAsync(action)).ServerResult);

            anna.StartSyreVoMessagesPolling();
            // Polls at most 100 times with 100 ms waits, about 10 seconds, and stops early once a
            // message has arrived.
            for (var i = 0; i < 100 && anna.LanravanMessages.Count == 0; i++)
            {
                await Task.Delay(100);
            }
            // Setting PollMessages to false ends the polling that StartSyreVoMessagesPolling
            // began.
            anna.PollMessages = false;
            Assert.Equal("Hello", anna.LanravanMessages.Single().Header);
            Assert.Equal("Numbers are in", anna.LanravanMessages.Single().Content);
            // The sender is not among the recipients, so its own poll gets no data.
            Assert.Null((await demo.GetSyreVoMessages()).Data);
        }
    }
}
