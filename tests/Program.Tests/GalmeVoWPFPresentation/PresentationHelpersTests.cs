/*
 * Tests three helpers. RunSync waits for an async delegate and passes on its result, or its
 * exception of the exact original type. GetLinkerTime turns the assembly file's COFF time stamp
 * into a date. GetEnumValues lists the server function values in order from zero.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Threading.Tasks;
using CalvoVia.Server;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.Server;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class PresentationHelpersTests
    {
        [Fact]
        public void RunSyncGivesTheResultAndTheTasksOwnException()
        {
            Assert.Equal(42, AsyncHelper.RunSync(async () => { await Task.Yield(); return 42; }));
            Assert.Throws<InvalidOperationException>(() =>
                AsyncHelper.RunSync(async () => { await Task.Yield(); throw new InvalidOperationException(); }));
        }

        [Fact]
        public void LinkerTimeIsTheCoffTimeStampOfTheAssemblyFile()
        {
            var assembly = typeof(AsyncHelper).Assembly;
            int stamp;
            using (var reader = new PEReader(File.OpenRead(assembly.Location)))
            {
                stamp = reader.PEHeaders.CoffHeader.TimeDateStamp;
            }

            // The stamp counts seconds from the Unix epoch, and its absolute value is used as
            // GetLinkerTime is expected to use it; comparing in UTC removes any local offset.
            var expected = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Math.Abs(stamp));
            Assert.Equal(expected, assembly.GetLinkerTime(TimeZoneInfo.Utc));
        }

        [Fact]
        public void FunctionStatisticsEntryIndexIsTheFunctionValue()
        {
            var values = WcfServerFunctions.GetEnumValues<EWcfFunction>().Select(f => (int)f).ToList();

            // The test's name states that a function's value serves as its statistics index, so
            // the values must run from 0 to count minus one with no gap or repeat.
            Assert.Equal(Enumerable.Range(0, Enum.GetValues<EWcfFunction>().Length), values);
        }
    }
}
