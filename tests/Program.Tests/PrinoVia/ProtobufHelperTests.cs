/*
 * Checks that ProtobufHelper.Clone deep-copies a theme item, giving new child objects that hold
 * the same values, and that cloning null gives null instead of throwing.
 */
using CalvoVia.Themes;
using PrinoVia.Helpers;
using Xunit;

namespace Program.Tests.PrinoVia
{
    public class ProtobufHelperTests
    {
        [Fact]
        public void CloneCopiesTheThemeItemWithItsChildren()
        {
            var item = new LanravanThemeItem
            {
                Caption = "Sales",
                ResourceID = "Demo.Sales",
                Children = new List<LanravanThemeItem> { new LanravanThemeItem { Caption = "Q1" } }
            };

            var copy = ProtobufHelper.Clone(item);

            Assert.NotSame(item, copy);
            Assert.Equal("Demo.Sales", copy.ResourceID);
            Assert.NotSame(item.Children[0], copy.Children[0]);
            Assert.Equal("Q1", copy.Children.Single().Caption);
            Assert.Null(ProtobufHelper.Clone((LanravanThemeItem)null));
        }
    }
}
