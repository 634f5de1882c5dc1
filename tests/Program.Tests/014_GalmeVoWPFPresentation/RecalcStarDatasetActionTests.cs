using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using AnalysisServer;
using CalvoVia.AllPower;
using CalvoVia.Project;
using CalvoVia.Server;
using PrinoVia;
using PrinoVia.Helpers;
using Program.Tests.PrinoVia;
using Unity;
using VelnoNia;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    /// <summary>
    /// The ultimate designer's accept/save recalculates through a FunctionRecalcStarDataset action
    /// (StarLightLanravanObj.RecalcStarDatasetSaveListImmediate), which StarObj.ExecuteInternalAction
    /// hands to the server call the other server actions go through; the WPF objects on that way
    /// can't run here, so the action goes from that call (WcfConnector.CallExecuteSeverAction) on.
    /// </summary>
    [CollectionDefinition("ServerActionCall", DisableParallelization = true)]
    public class ServerActionCallCollection
    {
    }

    [Collection("ServerActionCall")]
    public class RecalcStarDatasetActionTests
    {
        [Fact(Timeout = 60000)]
        public async Task TheUltimateDesignersRecalculationReachesTheServerAndItsAnswerThePage()
        {
            await using var host = AnalysisServerHost.Start(new[] { "--port", "0", "--Users:0", "demo" });
            if (WcfStaticInstances.Container == null)
            {
                var container = new UnityContainer();
                container.RegisterInstance(WcfConnectorTests.SettingsBag.Create());
                WcfStaticInstances.SetContainer(container);
            }
            var connector = new WcfConnector();
            connector.Login(host.ServiceUrl, "", "demo", "secret", "uid", false);
            await connector.InitializeAsync();
            Assert.Equal("OK", await connector.OpenSession());
            var page = DispatchProxy.Create<IStarMainPage, WcfConnectorTests.SettingsBag>();

            var action = new ServerAction
            {
                ActionType = EActionType.FunctionRecalcStarDataset,
                SaveList = new List<RecalcStarAllPower>
                {
                    new RecalcStarAllPower
                    {
                        Name = "Table1", RecalcType = RecalcStarAllPower.ERecalcStarAllPower.Ultimate, IsCols = true,
                        DataSource = new StarDataSource { CubeId = "Sales", DataBaseId = "Demo" }
                    }
                },
                RecalcType = ServerAction.ERecalcType.TableAndUltimateRefreshMain,
                TargetName = "Table1"
            };
            var sent = new List<ServerAction>();

            await Task.Run(() => connector.CallExecuteSeverAction("obj1", action, null, null, sent, true, page));

            // The action is recorded as sent and the server's answer (the session's OK) reaches the page.
            Assert.Same(action, Assert.Single(sent));
            Assert.Equal(EServerResult.Ok, page.LastServerResult);
        }
    }
}
