/*
 * Checks the lookups of dimensions, elements and cubes in the metadata collections: which entry
 * each lookup picks when the database, view or caption match loosely, and that a miss gives null.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using Xunit;

namespace Program.Tests.CalvoVia
{
    public class MetaInfosTests
    {
        /// <summary>
        /// Builds a dimension whose caption is its master id. Each element's ID is the master id, a
        /// dot and the element's caption, for example "D.7".
        /// </summary>
        private static StarDim Dim(string master, string db, string view, params string[] elements)
        {
            var dim = new StarDim { Caption = master, DimId = new DimId { MasterId = master, DatabaseId = db, ViewId = view }, Elements = new List<StarElement>() };
            foreach (string caption in elements)
            {
                dim.Elements.Add(new StarElement { Caption = caption, ID = master + "." + caption });
            }
            return dim;
        }

        [Fact]
        public void DimLookupByMasterIdTakesPrefixAndAnyDatabaseCase()
        {
            // The two dims differ only in master id and in the case of the database, so each
            // assert isolates one rule.
            var dims = new StarDims { Dim("AB", "Db", null), Dim("A.B", "DB", null) };

            // MasterId "A" finds the dim whose master is "A.B", not "AB". Database "db" matches
            // "DB" regardless of case.
            Assert.Equal("A.B", dims.GetDimByMasterId(new DimId { MasterId = "A", DatabaseId = "db" }).Caption);
            Assert.Null(dims.GetDimByMasterId(new DimId { MasterId = "A", DatabaseId = "Other" }));
            // With no database in the key, "AB" finds its own dim.
            Assert.Equal("AB", dims.GetDimByMasterId(new DimId { MasterId = "AB" }).Caption);
        }

        [Fact]
        public void DimLookupByDimIdNeedsTheViewWhenViewAndDatabaseAreSet()
        {
            // These are two views of one master in one database.
            StarDim v1 = Dim("P", "Db", "V1");
            StarDim v2 = Dim("P", "Db", "V2");
            var dims = new StarDims { v1, v2 };

            Assert.Same(v2, dims.GetDimByDimId(new DimId { MasterId = "P", DatabaseId = "db", ViewId = "V2" }));
            // Without a database the view is not used, so the first dim in the list, v1, is
            // returned.
            Assert.Same(v1, dims.GetDimByDimId(new DimId { MasterId = "P", ViewId = "V2" }));
            // This lookup uses the view even when no database is given.
            Assert.Same(v2, dims.GetDimByMasterAndViewId(new DimId { MasterId = "P", ViewId = "V2" }));
        }

        [Fact]
        public void ElementByCaptionFollowsTheSearchOption()
        {
            StarDim dim = Dim("P", null, null, "North America", "South America");
            var dims = new StarDims { dim };

            // Exact ignores case and the spaces around the searched caption.
            Assert.Equal("South America", dims.GetElementByCaption(dim.DimId, " south america ", -1, MetaData.ESearchOption.Exact).Caption);
            Assert.Null(dims.GetElementByCaption(dim.DimId, "South", -1, MetaData.ESearchOption.Exact));
            Assert.Equal("South America", dims.GetElementByCaption(dim.DimId, "South", -1, MetaData.ESearchOption.StartsWith).Caption);
            // Both elements contain "America", and the first in list order wins.
            Assert.Equal("North America", dims.GetElementByCaption(dim.DimId, "America", -1, MetaData.ESearchOption.Contains).Caption);
        }

        [Fact]
        public void NumericElementIdThatIsMissingGivesNull()
        {
            StarDim dim = Dim("D", null, null, "3", "7");
            // With numeric IDs switched on, a missing ID such as "D.5" gives null.
            dim.isNumIDs = true;
            var dims = new StarDims { dim };

            Assert.Equal("7", dims.GetElementByID(dim, "D.7").Caption);
            Assert.Null(dims.GetElementByID(dim, "D.5"));
        }

        [Fact]
        public void CubeLookupByCubeIdMatchesDatabaseCaseInsensitively()
        {
            var cubes = new StarCubes
            {
                new StarCube { Caption = "Sales1", CubeId = new CubeId { ID = "Sales", DatabaseCaption = "Db1" } },
                new StarCube { Caption = "Sales2", CubeId = new CubeId { ID = "Sales", DatabaseCaption = "Db2" } }
            };

            Assert.Equal("Sales2", cubes.GetCubeByCubeId(new CubeId { ID = "Sales", DatabaseCaption = "DB2" }).Caption);
            // Without a database caption, the first cube with that ID, Sales1, is returned.
            Assert.Equal("Sales1", cubes.GetCubeByCubeId(new CubeId { ID = "Sales" }).Caption);
        }
    }
}
