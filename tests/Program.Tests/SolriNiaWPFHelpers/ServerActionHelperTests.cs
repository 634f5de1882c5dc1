/*
 * Unit tests check how ServerActionHelper turns slicer, theme and new-document changes into
 * ServerAction objects, and which action fields carry each input. The Result helper gives every
 * test a result with a fixed control id, database "db" and the slicers named by the given ids. The
 * new-document test instead starts from a ServerAction whose SaveList is already seeded. Each test
 * asserts on the returned or mutated action.
 */
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using System.Collections.Generic;
using SolriNia.WPF.Helpers;
using Xunit;

namespace Program.Tests.SolriNiaWPFHelpers
{
    public class ServerActionHelperTests
    {
        /// <summary>
        /// One StarElement is created per id, in the order given, so slicer indices match argument
        /// positions.
        /// </summary>
        private static AllPowerResult Result(params string[] slicerIds)
        {
            var slicers = new StarElement[slicerIds.Length];
            for (int i = 0; i < slicerIds.Length; i++)
            {
                slicers[i] = new StarElement { ID = slicerIds[i] };
            }
            return new AllPowerResult
            {
                ActiveAllPowerControlID = "ctl|1",
                StarDataset = new StarDataset { DatabaseName = "db" },
                TempDataSource = new StarDataSource { Slicers = slicers }
            };
        }

        [Fact]
        public void SlicerChangeWithoutSecondResultReplacesOnlyTheSlicerOfItsDimension()
        {
            var result = Result("1.1", "2.1");
            var changed = new StarElement { ID = "2.7" };

            // Without a second result the action holds exactly one SaveList entry.
            var action = ServerActionHelper.CreateChangeSlicerRecalcServerAction(changed, result);

            var slicers = Assert.Single(action.SaveList).DataSource.Slicers;
            // Slicer "2.7" replaces "2.1" at index 1 as the same instance. "1.1" at index 0 stays
            // unchanged.
            Assert.Equal("1.1", slicers[0].ID);
            Assert.Same(changed, slicers[1]);
        }

        [Fact]
        public void CopyAndMoveOfADocumentDifferOnlyInTheActionTypeAndTakeTheTargetItemsRights()
        {
            var source = new LanravanThemeItem { ResourceID = "doc", Type = ELanravanThemeItemType.Table };
            var sourceTheme = new LanravanTheme { UserRights = EStarUserRights.ReadOnly };
            var destTheme = new LanravanTheme();
            var target = new LanravanThemeItem { ResourceID = "folder", Caption = "Folder", UserRights = EStarUserRights.Admin };

            // The fifth argument marks a target item. The last argument chooses move over copy,
            // and nothing else differs between the two.
            var copy = ServerActionHelper.CreateCopyOrMoveThemeItemServerAction(source, destTheme, sourceTheme, target, true, false);
            var move = ServerActionHelper.CreateCopyOrMoveThemeItemServerAction(source, destTheme, sourceTheme, target, true, true);
            // With no target item, Parameter is the empty string and the rights come from the
            // source theme (ReadOnly).
            var toTheme = ServerActionHelper.CreateCopyOrMoveThemeItemServerAction(source, destTheme, sourceTheme, null, false, true);

            Assert.Equal(EActionType.CopyThemeItem, copy.ActionType);
            Assert.Equal(EActionType.MoveThemeItem, move.ActionType);
            Assert.Equal("folder", move.Parameter);
            // A move into a target item takes that item's id as Parameter and the item's rights
            // (Admin), not the source theme's.
            Assert.Equal(EStarUserRights.Admin, move.UserRights);
            Assert.True(move.BoolParam2);
            Assert.Same(destTheme, move.DestinationTheme);
            Assert.Equal("", toTheme.Parameter);
            Assert.Equal(EStarUserRights.ReadOnly, toTheme.UserRights);
        }

        [Fact]
        public void ThemeBecomesPublicExactlyWhenItHasAGroup()
        {
            var theme = new LanravanTheme { GroupId = "", CaptionList = new string[0] };
            // An empty GroupId makes BoolParam1 false. The new group goes into StringParam5 and
            // the bool argument into BoolParam2.
            var action = ServerActionHelper.CreateChangeThemePropertiesServerAction(theme, "g1", true);
            Assert.False(action.BoolParam1);
            Assert.Equal("g1", action.StringParam5);
            Assert.True(action.BoolParam2);

            theme.GroupId = "g2";
            // BoolParam1 follows the theme's own GroupId: "g2" makes it true even though the
            // passed group is empty.
            Assert.True(ServerActionHelper.CreateChangeThemePropertiesServerAction(theme, "", false).BoolParam1);
        }

        [Fact]
        public void NewOlapDocumentQueuesItsCubeWithOneBareSubsetPerAxis()
        {
            // The SaveList is seeded with one entry so the test can show that a call appends
            // rather than replaces.
            var action = new ServerAction { SaveList = new List<RecalcStarAllPower> { new RecalcStarAllPower() } };
            var cube = new StarCube { CubeId = new CubeId { ID = "c1", DatabaseCaption = "db" } };
            var col = new StarDim { DimId = new DimId { MasterId = "1" } };
            var row = new StarDim { DimId = new DimId { MasterId = "2" } };

            ServerActionHelper.SetNewDocOlapParams(cube, col, row, action);
            // A null cube appends nothing, which leaves the count at 2.
            ServerActionHelper.SetNewDocOlapParams(null, col, row, action);

            Assert.Equal(2, action.SaveList.Count);
            var entry = action.SaveList[1];
            Assert.Equal(RecalcStarAllPower.ERecalcStarAllPower.SetNewDocSource, entry.RecalcType);
            Assert.Equal("c1", entry.DataSource.CubeId);
            Assert.Equal("db", entry.DataSource.DataBaseId);
            // Each axis gets exactly one subset, and it shares the dim's DimId instance.
            Assert.Same(col.DimId, Assert.Single(entry.DataSource.ColSubsets.Subsets).DimId);
            Assert.Same(row.DimId, Assert.Single(entry.DataSource.RowSubsets.Subsets).DimId);
        }
    }
}
