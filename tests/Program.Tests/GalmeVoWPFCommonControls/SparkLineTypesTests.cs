/*
 * Enumerates a new SparkLineTypes as a collection and requires every entry's ToString to be
 * non-empty, so each choice shows a name.
 */
using System.Linq;
using GalmeVo.WPF.CommonControls.Helpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class SparkLineTypesTests
    {
        [Fact]
        public void EverySparkLineTypeOfTheChoiceListHasADisplayName()
        {
            Assert.DoesNotContain(new SparkLineTypes(), lcType => string.IsNullOrEmpty(lcType.ToString()));
        }
    }
}
