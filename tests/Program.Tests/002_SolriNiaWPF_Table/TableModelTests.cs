using System.Globalization;
using System.Threading;
using SolriNia.WPF.Table;
using Xunit;

namespace Program.Tests.SolriNiaWPFTable
{
    public class TableModelTests
    {
        [Fact]
        public void SparkLineValuesJoinInTheUiCultureWhileOneValueIsInvariant()
        {
            var previous = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var line = new SparkLineModelViewModel();
                line.Match.Add(new SparkLineModel { Number = 1, Value = 1.5 });
                line.Match.Add(new SparkLineModel { Number = 2, Value = 2 });

                Assert.Equal("1,5;2;", line.ToString());
                Assert.Equal("1.5", line.Match[0].ToString());
                Assert.Equal("", new SparkLineModelViewModel().ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
