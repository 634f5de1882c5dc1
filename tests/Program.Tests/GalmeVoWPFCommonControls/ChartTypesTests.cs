/*
 * Checks that each chart type ChartTypes enumerates has a non-empty ChartTypeName to show in a
 * choice list.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class ChartTypesTests
    {
        [Fact]
        public void EveryChartTypeOfTheChoiceListHasADisplayName()
        {
            Assert.DoesNotContain(new ChartTypes(), lcType => string.IsNullOrEmpty(lcType.ChartTypeName));
        }
    }
}
