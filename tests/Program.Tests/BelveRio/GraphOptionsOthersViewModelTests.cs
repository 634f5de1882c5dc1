/*
 * Checks that the graph options panel's view model reads its values from a graph definition and a
 * data source's analysis options in Init, and writes the edited values back in GetData; the test
 * runs Init, then the edits, then GetData.
 */
using BelveRio.ViewModels;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using Xunit;

namespace Program.Tests.BelveRio
{
    public class GraphOptionsOthersViewModelTests
    {
        [Fact]
        public void PanelShowsDefaultThresholdsAndWritesItsValuesBack()
        {
            // A columns threshold of 0 counts as none stored, so Init shows the default values
            // below even though a rows threshold of 5 is set.
            var graph = new PresGraphDef { EmptyColsThreshold = 0, EmptyRowsThreshold = 5, AllowDrillDown = true };
            var result = new AllPowerResult { TempDataSource = new StarDataSource() };
            var options = result.TempDataSource.AnalysisOptions.DataOptions;
            var vm = new GraphOptionsOthersViewModel { GraphDef = graph, AllPowerResult = result };

            vm.Init();
            // No stored columns threshold: the threshold is on with the default values.
            Assert.True(vm.GraphOptionsOthersCheckboxThresholdActivateIsChecked);
            Assert.Equal(10000, vm.GraphOptionsOthersNumericUpDownThresholdColumnsValue);
            Assert.Equal(1000, vm.GraphOptionsOthersNumericUpDownThresholdRowsValue);
            Assert.True(vm.GraphOptionsOthersCheckboxAllowDrilldownIsChecked);
            Assert.False(vm.GraphOptionsOthersCheckboxRandomizeIsChecked);

            vm.GraphOptionsOthersCheckboxRandomizeIsChecked = true;
            vm.GraphOptionsOthersCheckboxAllowDrilldownIsChecked = null;
            // These halfway values show how the rounding works: 2.5 is stored as 2 and 3.5 as 4,
            // each going to its even neighbour.
            vm.GraphOptionsOthersNumericUpDownThresholdRowsValue = 2.5;
            vm.GraphOptionsOthersNumericUpDownThresholdColumnsValue = 3.5;
            // GetData runs twice so that the Single assert can show the randomizer option is not
            // added a second time.
            vm.GetData();
            vm.GetData();

            Assert.Single(options, StarAnalysisOptions.EPLanravanDataOption.m10_Randomizer);
            // An undecided checkbox leaves the graph's value as it was.
            Assert.True(graph.AllowDrillDown);
            Assert.Equal(2, graph.EmptyRowsThreshold);
            Assert.Equal(4, graph.EmptyColsThreshold);

            // An undecided drill-down checkbox leaves the graph's value alone, but an undecided
            // randomize checkbox removes the option.
            vm.GraphOptionsOthersCheckboxRandomizeIsChecked = null;
            vm.GetData();
            Assert.Empty(options);
        }
    }
}
