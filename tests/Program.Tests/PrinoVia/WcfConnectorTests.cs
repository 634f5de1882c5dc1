/*
 * Runs each test against an analysis server host on a free local port. Through IAsyncLifetime,
 * xUnit runs InitializeAsync before each test's instance and DisposeAsync after it, so each test
 * gets its own host. The static Unity container is set only once per process, with a SettingsBag
 * proxy as the settings. Connector only calls Login with the password "secret"; nothing is sent
 * until the test calls InitializeAsync. SettingsBag remembers each property value that is set and
 * returns defaults for the rest.
 */
using System.Reflection;
using AnalysisServer;
using PrinoVia;
using PrinoVia.Helpers;
using Unity;
using VelnoNia.PresInterfaces;
using Xunit;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// The connector's jobs against the analysis server stand-in, started on 127.0.0.1 on a free port.
    /// </summary>
    public partial class WcfConnectorTests : IAsyncLifetime
    {
        /// <summary>
        /// Holds the host for this test instance; DisposeAsync shuts it down.
        /// </summary>
        private AnalysisServerHost host;

        public Task InitializeAsync()
        {
            // Port 0 lets the host pick a free port; tests read the address back from the host.
            host = AnalysisServerHost.Start(new[] { "--port", "0", "--Users:0", "demo" });
            // Static state: the first test to run sets the container, and later tests reuse it
            // together with any settings stored in its SettingsBag.
            if (WcfStaticInstances.Container == null)
            {
                var container = new UnityContainer();
                container.RegisterInstance(SettingsBag.Create());
                WcfStaticInstances.SetContainer(container);
            }
            return Task.CompletedTask;
        }

        public async Task DisposeAsync()
        {
            await host.DisposeAsync();
        }

        private WcfConnector Connector(string user)
        {
            var connector = new WcfConnector();
            connector.Login(host.ServiceUrl, "", user, "secret", "uid", false);
            return connector;
        }

        [Fact(Timeout = 60000)]
        public async Task RefusedLoginIsReturnedAsTheServersMessage()
        {
            var connector = Connector("guest");

            // An unknown user is refused by InitializeAsync itself, so no session is ever opened.
            Assert.Equal("Login refused for user 'guest'", await connector.InitializeAsync());
            Assert.False(connector.IsValidSession());
            Assert.Equal(0, host.Service.OpenSessions);
        }

        /// <summary>
        /// Settings as the connector reads them: every property keeps the value set last.
        /// </summary>
        public class SettingsBag : DispatchProxy
        {
            /// <summary>
            /// Keyed by the property name without its accessor prefix.
            /// </summary>
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();

            public static IStarSettings Create()
            {
                return DispatchProxy.Create<IStarSettings, SettingsBag>();
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Cuts the four-character accessor prefix, so set_Language and get_Language both
                // map to "Language".
                var name = targetMethod.Name.Substring(4);
                if (targetMethod.Name.StartsWith("set_"))
                {
                    values[name] = args[0];
                    // Setters return void, so null is returned.
                    return null;
                }
                if (targetMethod.Name.StartsWith("get_") && values.TryGetValue(name, out var value))
                {
                    return value;
                }
                // Unset getters and any other member return the type's default: zero or false for
                // value types, null otherwise.
                return targetMethod.ReturnType.IsValueType ? Activator.CreateInstance(targetMethod.ReturnType) : null;
            }
        }
    }
}
