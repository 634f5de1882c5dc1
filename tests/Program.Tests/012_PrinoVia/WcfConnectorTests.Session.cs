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
            Assert.True(string.IsNullOrEmpty(await connector.InitializeAsync()));

            Assert.Equal("OK", await connector.OpenSession());
            Assert.True(connector.IsValidSession());
            Assert.Equal("Demo", connector.DatabaseName);
            Assert.Equal("demo", connector.User);

            var infos = await connector.GetExtendedUserInfosAsync(2);
            Assert.Equal(2, infos.UserInfos.UserLanguageIndex);
            Assert.Equal(new[] { "Users", "Admins" }, infos.UserInfos.UserGroups);

            Assert.True(await connector.CloseSessionAsync());
            Assert.False(connector.IsValidSession());
            Assert.Equal(0, host.Service.OpenSessions);
        }

        [Fact(Timeout = 60000)]
        public async Task QueryIsAnsweredAsTheConnectorsResultAndAnUnknownCubeIsReported()
        {
            var connector = Connector("demo");
            await connector.InitializeAsync();
            await connector.OpenSession();

            var result = await connector.GetAllPowerAsync(new LanravanThemeItem { ResourceID = "Demo.Sales", Caption = "Sales" });
            Assert.Equal("Sales", result.CubeID);
            Assert.Equal("Sales", result.ServerResultMessage);

            Assert.Null(await connector.GetAllPowerAsync(new LanravanThemeItem { ResourceID = "Other.Sales", Caption = "Sales" }));
            Assert.Equal("GetAllPowerAsync ServerResult = 'StarlightObjNotAvailable' Error = Cube not available: Other.Sales ", Logger.WcfMessage);
        }
    }
}
