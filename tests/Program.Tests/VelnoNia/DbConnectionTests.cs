using VelnoNia;
using Xunit;

namespace Program.Tests.VelnoNia
{
    public class DbConnectionTests
    {
        [Fact]
        public void OnlyAConnectedDatabaseShowsItsCaptionWithoutTheState()
        {
            Assert.Equal("Sales", new DbConnection("Sales", DbConnection.EdbcState.Connected).ToString());
            // The int form maps by declaration order: 5 is Failed.
            Assert.Equal("Sales (Failed)", new DbConnection("Sales", 5).ToString());
        }
    }
}
