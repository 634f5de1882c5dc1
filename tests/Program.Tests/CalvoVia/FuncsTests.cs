/*
 * Checks that UniqeID returns a fresh GUID in its 32-digit form, cut to a requested length only
 * when that length is below 32.
 */
using CalvoVia.Functions;
using Xunit;

namespace Program.Tests.CalvoVia
{
    public class FuncsTests
    {
        [Fact]
        public void UniqeIdIsANewGuidCutToTheAskedLengthOnlyBelowItsOwn()
        {
            Assert.True(Guid.TryParse(Funcs.UniqeID(true), out _));
            Assert.NotEqual(Funcs.UniqeID(true), Funcs.UniqeID(true));
            Assert.Equal(8, Funcs.UniqeID(true, 8).Length);
            // Both 0 and 40 leave all 32 characters.
            Assert.Equal(32, Funcs.UniqeID(true, 0).Length);
            Assert.Equal(32, Funcs.UniqeID(true, 40).Length);
        }
    }
}
