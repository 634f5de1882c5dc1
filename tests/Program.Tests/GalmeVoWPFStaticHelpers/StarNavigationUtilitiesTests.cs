/*
 * Tests helpers that copy and convert navigation data. CloneInstance deep-copies a history entry
 * but may share the drill-down colour list. ConvertSubset turns subset elements into column or row
 * items with spreadsheet-style keys. The slicer helpers find or build a subset for a dimension.
 * Every test builds its objects in memory.
 */
using CalvoVia.Controls.Table;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.StaticHelpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFStaticHelpers
{
    public class StarNavigationUtilitiesTests
    {
        [Fact]
        public void HistoryCloneIsDeepButKeepsTheDrillDownColoursWhenAskedTo()
        {
            var colours = new List<ArgbColor> { new ArgbColor(255, 1, 2, 3) };
            var history = new StarHistory
            {
                ResourceId = "Sales",
                GraphDef = new PresGraphDef { KeepColorsOnDrillDown = true, DrillDownColorsForElements = colours }
            };

            // With KeepColorsOnDrillDown true, the clone gets its own GraphDef but the very same
            // colour list; with the flag false, the list is copied and still holds its one colour.
            var clone = StarNavigationUtilities.CloneInstance(history);

            Assert.Equal("Sales", clone.ResourceId);
            Assert.NotSame(history.GraphDef, clone.GraphDef);
            Assert.Same(colours, clone.GraphDef.DrillDownColorsForElements);

            history.GraphDef.KeepColorsOnDrillDown = false;
            var copied = StarNavigationUtilities.CloneInstance(history).GraphDef.DrillDownColorsForElements;
            Assert.NotSame(colours, copied);
            Assert.Single(copied);
        }

        [Fact]
        public void TableHistoryClonesWithoutTheGridDefThatIsNeverStored()
        {
            var history = new StarHistory { TableDef = new PresTableDef { EmptyRowsThreshold = 3 } };

            // The clone carries EmptyRowsThreshold but GridDef comes back null, so code that reads
            // a cloned table history must not rely on GridDef.
            var clone = StarNavigationUtilities.CloneInstance(history);

            Assert.Equal(3, clone.TableDef.EmptyRowsThreshold);
            Assert.Null(clone.TableDef.GridDef);
        }

        [Fact]
        public void SubsetColumnsGetThePlaceholderAndLetterKeysWhileRowsAreNumbered()
        {
            var elements = Enumerable.Range(0, 28).Select(i => new StarSubsetElement { Element = new StarElement { Caption = "E" + i } }).ToList();

            // Columns get a placeholder item first, then one item per element keyed A to Z and on
            // to AA and AB; rows get no placeholder and are keyed from 1.
            var cols = StarNavigationUtilities.ConvertSubset(null, elements, true).Items;
            var rows = StarNavigationUtilities.ConvertSubset(null, elements.Take(2).ToList(), false).Items;

            // 28 elements plus the placeholder make 29 items: E25 is Z at index 26, E26 is AA at
            // index 27, and E27 is AB at index 28.
            Assert.Equal(29, cols.Count);
            Assert.Equal("@ROWDIMENSION", cols[0].Caption);
            Assert.Equal(new[] { "A", "B" }, cols.Skip(1).Take(2).Select(c => c.Key));
            Assert.Equal("Z", cols[26].Key);
            Assert.Equal("AA", cols[27].Key);
            Assert.Equal("AB", cols[28].Key);
            Assert.Equal("E27", cols[28].Caption);
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.Key));
        }

        [Fact]
        public void SlicerUsesTheDimensionsExtendedSubsetElseOneBuiltFromTheSelectedElement()
        {
            var north = new StarElement { ID = "N", Caption = "North" };
            var south = new StarElement { ID = "S", Caption = "South" };
            var region = new StarDim { DimId = new DimId { MasterId = "region" }, Elements = new List<StarElement> { north, south } };
            var product = new StarDim { DimId = new DimId { MasterId = "product" }, Elements = new List<StarElement>() };
            var slicer = new StarDimSubset
            {
                DimId = new DimId { MasterId = "region" },
                SubsetElements = new List<StarSubsetElement> { new StarSubsetElement { ElementId = "S" }, new StarSubsetElement { ElementId = "X" } }
            };
            var dataset = new StarDataset { ExtendedSlicers = new[] { slicer } };

            // The extended slicer is matched to the dimension by MasterId, and its subset elements
            // are filled from the dimension's elements by ID. S gets South, while X, which is not
            // in the dimension, stays null. Product has no slicer, so null comes back.
            var found = StarNavigationUtilities.FindExtendedSlicer(dataset, region);
            Assert.Same(slicer, found);
            Assert.Same(south, found.SubsetElements[0].Element);
            Assert.Null(found.SubsetElements[1].Element);
            Assert.Null(StarNavigationUtilities.FindExtendedSlicer(dataset, product));

            // Without an extended slicer, a one-element subset is built from the chosen element,
            // or from the dimension's first element when none is chosen; a dimension with no
            // elements gives an empty subset.
            Assert.Same(south, Assert.Single(StarNavigationUtilities.CreateDimSubsetFromSelectedElement(region, south).SubsetElements).Element);
            Assert.Same(north, Assert.Single(StarNavigationUtilities.CreateDimSubsetFromSelectedElement(region, null).SubsetElements).Element);
            Assert.Empty(StarNavigationUtilities.CreateDimSubsetFromSelectedElement(product, null).SubsetElements);
        }
    }
}
