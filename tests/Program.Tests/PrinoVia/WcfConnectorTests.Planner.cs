using CalvoVia.AllPower;
using CalvoVia.Functions;
using Xunit;

namespace Program.Tests.PrinoVia
{
    /// <summary>
    /// The planner's write against the stand-in.
    /// </summary>
    public partial class WcfConnectorTests
    {
        /// <summary>
        /// The planner's end dialog shows the values used and the protocol of what was written.
        /// </summary>
        [Fact(Timeout = 60000)]
        public async Task PlannerWriteReportsTheValuesItChanged()
        {
            var connector = await LoggedIn();
            var table = await OpenSalesByRegion(connector);

            var answer = await connector.WriteDataWithPlannerInfos(0, 0, table.ActiveAllPowerControlID, 600, 510, "600", null);

            var planner = ((AllPowerResult)CompressAndSerializer.Deserialize<AllPowerResult>(answer.Data, out _, answer.SerializerTypeResult)).PlannerResultInfos;
            Assert.Equal(1, planner.NumberUsedValues);
            Assert.Equal("North; All products; 2024: 510 -> 600", planner.Protocol);
        }
    }
}
