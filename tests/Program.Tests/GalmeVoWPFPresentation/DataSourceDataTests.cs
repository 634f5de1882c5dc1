/*
 * Checks DataSourceData's item list. CaptionList follows adds and removes in order, the
 * AddDataSourceItem overloads store item ID, key, parent and level, and items can be removed by
 * caption or by position.
 */
using GalmeVo.WPF.Presentation.Scripts;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class DataSourceDataTests
    {
        [Fact]
        public void CaptionListFollowsTheItemsAfterARemoveAndAnAdd()
        {
            var data = new DataSourceData();
            data.AddDataSourceItem("North", 0, 0, 0);
            data.AddDataSourceItem("South", 1, 1, 1);
            Assert.Equal(new[] { "North", "South" }, data.CaptionList);

            data.RemoveDataSourceItem("North");
            data.AddDataSourceItem("West", 1, 2, 2);

            // North has left the front and West is appended, so the list keeps insertion order.
            Assert.Equal(new[] { "South", "West" }, data.CaptionList);
        }

        [Fact]
        public void IntItemIdOverloadsKeepTheItemIdAndNarrowTheLevel()
        {
            var data = new DataSourceData();
            data.AddDataSourceItem("A", 40000UL, 3, 4, 17, "parent", "key");
            data.AddDataSourceItem("B", 1UL, 5, 6, "id", "parent");
            data.AddDataSourceItem("C", (short)2, 7, 8, 5, "parent");

            var first = data.GetDataSourceItem(0);
            Assert.Equal("17", first.DDIItemID);
            Assert.Equal("key", first.DDIKey);
            Assert.Equal("parent", first.DDIParentID);
            // 40000 does not fit a short: 40000 - 65536 = -25536, the wrapped value stored as
            // DDILevel, while 17 becomes the item ID "17".
            Assert.Equal((short)-25536, first.DDILevel);

            var second = data.GetDataSourceItem(1);
            Assert.Equal("id", second.DDIItemID);
            // The overload without a key leaves DDIKey as an empty string, not null.
            Assert.Equal("", second.DDIKey);
            Assert.Equal("5", data.GetDataSourceItem(2).DDIItemID);
        }

        [Fact]
        public void RemovingByCaptionTakesOnlyTheFirstMatchAndByIndexThePosition()
        {
            var data = new DataSourceData();
            data.AddDataSourceItem("X", 0, 10, 0);
            data.AddDataSourceItem("X", 0, 11, 1);
            data.AddDataSourceItem("Y", 0, 12, 2);

            data.RemoveDataSourceItem("X");
            // Only the first "X" (index 10) is removed, so the second "X", with DDIIndex 11, is
            // now at position 0.
            Assert.Equal(11, data.GetDataSourceItem(0).DDIIndex);

            // After the caption removal, position 1 holds "Y", so only the second "X" remains.
            data.RemoveDataSourceItem(1);
            Assert.Equal(new[] { "X" }, data.CaptionList);
        }
    }
}
