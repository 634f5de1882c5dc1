using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using SolriNia.WPF.Helpers;
using Xunit;

namespace Program.Tests.SolriNiaWPFHelpers
{
    public class ServerActionHelperTests
    {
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
        public void SavingTheMasterAsksTheServerToCheckForChanges()
        {
            var result = Result();
            Assert.True(ServerActionHelper.CreateSaveDocServerAction(result, checkHasChanged: true).BoolParam3);
            Assert.False(ServerActionHelper.CreateSaveDocServerAction(result).BoolParam3);
        }

        [Fact]
        public void RecalcWithoutDefinitionSendsOneEntryOnTheCurrentDataSource()
        {
            var result = Result("1.1");
            var action = ServerActionHelper.CreateRecalcServerAction(result, RecalcStarAllPower.ERecalcStarAllPower.AllValuesAndCondColor);

            Assert.Equal("db", action.TargetName);
            var entry = Assert.Single(action.SaveList);
            Assert.Equal(RecalcStarAllPower.ERecalcStarAllPower.AllValuesAndCondColor, entry.RecalcType);
            Assert.Same(result.TempDataSource, entry.DataSource);
            Assert.Null(entry.TableDef);
        }

        [Fact]
        public void SlicerChangeWithoutSecondResultReplacesOnlyTheSlicerOfItsDimension()
        {
            var result = Result("1.1", "2.1");
            var changed = new StarElement { ID = "2.7" };

            var action = ServerActionHelper.CreateChangeSlicerRecalcServerAction(changed, result);

            var slicers = Assert.Single(action.SaveList).DataSource.Slicers;
            Assert.Equal("1.1", slicers[0].ID);
            Assert.Same(changed, slicers[1]);
        }
    }
}
