/*
 * Tests the name indexer of VObjects: a read gives the first object with that name, or null, and
 * assigning to a name not in the list does not add the object, so the count stays at two.
 */
using CalvoVia.Controls;
using GalmeVo.WPF.Presentation.Scripts;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class VObjectsTests
    {
        [Fact]
        public void GraphicObjectsAreFoundByNameAndAMissingNameIsNotAdded()
        {
            var first = new PresBaseObj { Name = "Line" };
            var objects = new VObjects { first, new PresBaseObj { Name = "Line" } };

            Assert.Same(first, objects["Line"]);
            Assert.Null(objects["Box"]);

            objects["Box"] = new PresBaseObj { Name = "Box" };
            Assert.Equal(2, objects.Count);
        }
    }
}
