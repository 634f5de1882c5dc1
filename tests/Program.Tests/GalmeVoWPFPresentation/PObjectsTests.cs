/*
 * Tests the name indexer of PObjects. A read gives the first PObject whose wrapped object has that
 * name, or null. Writing to a missing name changes nothing. Writing to an existing name replaces
 * only the first match, so the second Btn becomes the one found.
 */
using CalvoVia.Controls;
using GalmeVo.WPF.Presentation.Scripts;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class PObjectsTests
    {
        [Fact]
        public void ScriptObjectsAreFoundByTheFirstMatchingNameOnly()
        {
            var first = new PObject(new PresBaseObj { Name = "Btn" });
            var second = new PObject(new PresBaseObj { Name = "Btn" });
            var objects = new PObjects { first, second };

            Assert.Same(first, objects["Btn"]);
            Assert.Null(objects["Missing"]);

            var replacement = new PObject(new PresBaseObj { Name = "Other" });
            objects["Missing"] = replacement;
            Assert.Equal(2, objects.Count);

            objects["Btn"] = replacement;
            Assert.Same(replacement, objects[0]);
            Assert.Same(second, objects["Btn"]);
        }
    }
}
