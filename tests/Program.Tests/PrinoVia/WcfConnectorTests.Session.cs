/*
 * Checks the session lifecycle. InitializeAsync answers empty on success and OpenSession answers
 * "OK", after which extended user infos, general settings and the cube list are loaded.
 * CloseSessionAsync brings the host's open-session count back to zero. Two further tests cover
 * error answers: extended infos asked for without an open session, and a query on an unknown cube,
 * which returns null and leaves a logged message.
 */
using CalvoVia.Themes;
using PrinoVia.Helpers;
using Xunit;

namespace Program.Tests.PrinoVia
{
    public partial class WcfConnectorTests
    {
        [Fact(Timeout = 60000)]
        public async Task LogInKeepsTheSessionInfosUntilTheSessionIsClosed()
        {
            var connector = Connector("demo");
            // Null or empty means success; a refused login returns the server's message instead.
            Assert.True(string.IsNullOrEmpty(await connector.InitializeAsync()));

            Assert.Equal("OK", await connector.OpenSession());
            Assert.True(connector.IsValidSession());
            Assert.Equal("Demo", connector.DatabaseName);
            Assert.Equal("demo", connector.User);

            // 2 is the language index, checked again in UserLanguageIndex below.
            Assert.Equal("", await connector.GetExtendedUserInfos(null, 2));
            Assert.Equal("", await connector.GetGenSettings());
            var infos = connector.ExtendedUserInfos;
            Assert.Equal(2, infos.UserInfos.UserLanguageIndex);
            Assert.Equal(new[] { "Users", "Admins" }, infos.UserInfos.UserGroups);
            Assert.True(infos.UserInfos.HasSyreVoAdmin);
            Assert.Equal("demo", infos.UserInfos.UserData["UserId"]);
            Assert.Contains(infos.MetaData.Users, u => u.ID == "demo" && u.loggedIn);
            Assert.NotNull(connector.StarGenSettings);
            // Cube order matters: other tests reach Sales by index 0 and Costs by index 1.
            Assert.Equal(new[] { "Sales", "Costs", "SalesSnapshot" }, connector.AllStarCubes.Select(c => c.Caption));
            Assert.Equal(new[] { "Region", "Product", "Year" }, connector.AllStarCubes[0].Dims.Select(d => d.Caption));

            Assert.True(await connector.CloseSessionAsync());
            Assert.False(connector.IsValidSession());
            // OpenSessions is counted by the host's service, so zero proves the server side was
            // closed too.
            Assert.Equal(0, host.Service.OpenSessions);
        }

        [Fact(Timeout = 60000)]
        public async Task ExtendedUserInfosThatTheServerDoesNotGiveAreReportedAsAnError()
        {
            var connector = Connector("demo");
            await connector.InitializeAsync();

            // No OpenSession was called, so a non-empty string reports the error instead of
            // throwing.
            Assert.NotEqual("", await connector.GetExtendedUserInfos(null, 0));
        }

        [Fact(Timeout = 60000)]
        public async Task QueryIsAnsweredAsTheConnectorsResultAndAnUnknownCubeIsReported()
        {
            var connector = Connector("demo");
            await connector.InitializeAsync();
            await connector.OpenSession();

            // The ResourceID carries a database prefix, while the result's CubeID holds only the
            // cube's name.
            var result = await connector.GetAllPowerAsync(new LanravanThemeItem { ResourceID = "Demo.Sales", Caption = "Sales" });
            Assert.Equal("Sales", result.CubeID);
            Assert.Equal("Sales", result.ServerResultMessage);

            // With an unknown prefix the connector returns null and writes the server result and
            // error text to Logger.WcfMessage.
            Assert.Null(await connector.GetAllPowerAsync(new LanravanThemeItem { ResourceID = "Other.Sales", Caption = "Sales" }));
            Assert.Equal("GetAllPowerAsync ServerResult = 'StarlightObjNotAvailable' Error = Cube not available: Other.Sales ", Logger.WcfMessage);
        }
    }
}
