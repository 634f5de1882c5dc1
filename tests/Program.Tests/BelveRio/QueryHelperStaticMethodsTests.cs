/*
 * Checks that PreservePresDefs carries the presentation definitions of the result in use over to
 * the result the server sent, and returns that server result itself.
 */
using BelveRio.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using Xunit;

namespace Program.Tests.BelveRio
{
    public class QueryHelperStaticMethodsTests
    {
        [Fact]
        public void PreservePresDefsPutsCopiesOfTheUsedDefinitionsIntoTheServerResult()
        {
            var used = new AllPowerResult { TableDef = new PresTableDef { ShowTooltip = true } };
            var serverMap = new PresMapDef();
            var server = new AllPowerResult { MapDef = serverMap };

            var result = QueryHelperStaticMethods.PreservePresDefs(used, server);

            Assert.Same(server, result);
            // The table definition arrives as a separate object that carries the same settings.
            Assert.NotSame(used.TableDef, result.TableDef);
            Assert.True(result.TableDef.ShowTooltip);
            // A definition the used result lacks stays as the server sent it.
            Assert.Same(serverMap, result.MapDef);
            // When there is no result in use, the server result comes back unchanged.
            Assert.Same(server, QueryHelperStaticMethods.PreservePresDefs(null, server));
        }
    }
}
