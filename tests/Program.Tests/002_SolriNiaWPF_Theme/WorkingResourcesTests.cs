using SolriNia.WPF.Theme;
using Xunit;

namespace Program.Tests.SolriNiaWPFTheme
{
    public class WorkingResourcesTests
    {
        [Fact]
        public void ThemesAreKeptLocallyWithoutAConnector()
        {
            Assert.Equal(WorkingResources.EDataSource.Local, WorkingResources.IsThemesWorkingOffline(null));
        }
    }
}
