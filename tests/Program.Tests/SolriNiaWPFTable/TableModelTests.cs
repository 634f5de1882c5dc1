/*
 * Unit tests cover the table view models: sparkline text formatting, filter definition cloning,
 * the all/none button state of the filter dialog, and the equivalence between the dialog's and the
 * table's filter enum names. The sparkline test changes the thread culture, so it restores the old
 * culture in a finally block to keep later tests on the same thread unaffected. The filter tests
 * check which data is shared between a clone and its original.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using CalvoVia.MetaInfos;
using SolriNia.WPF.Table;
using Xunit;

namespace Program.Tests.SolriNiaWPFTable
{
    public class TableModelTests
    {
        [Fact]
        public void SparkLineValuesJoinInTheUiCultureWhileOneValueIsInvariant()
        {
            // The previous culture is captured so the finally block can restore it whether or not
            // an assert fails.
            var previous = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var line = new SparkLineModelViewModel();
                line.Match.Add(new SparkLineModel { Number = 1, Value = 1.5 });
                line.Match.Add(new SparkLineModel { Number = 2, Value = 2 });

                // The view model joins values in the current culture, de-DE here, so 1.5 becomes
                // "1,5". A ';' follows every value, the last one too.
                Assert.Equal("1,5;2;", line.ToString());
                // A single SparkLineModel formats its value invariantly, giving "1.5" even under
                // de-DE. An empty view model gives "".
                Assert.Equal("1.5", line.Match[0].ToString());
                Assert.Equal("", new SparkLineModelViewModel().ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void FilterCloneCopiesTheConditionsIntoANewListOfTheSameItems()
        {
            var item = new TableFilterItem { CellValue = "A", Checked = true };
            var filter = new TableFilterDefinition
            {
                FilterCondition1 = EFilterCondition.Enthält,
                FilterCondition1Text = "x",
                FilterConditionOperator = EFilterConditionOperator.Or,
                FilterColIndex = 3,
                IsTextCol = true
            };
            filter.FilterList.Add(item);

            var clone = filter.Clone();
            // Adding to the clone's list leaves the original's list at one item, so the list
            // itself is new.
            clone.FilterList.Add(new TableFilterItem { CellValue = "B" });
            // The items are shared, so unchecking through the clone also unchecks the original
            // item.
            clone.FilterList[0].Checked = false;

            Assert.Equal(EFilterCondition.Enthält, clone.FilterCondition1);
            Assert.Equal("x", clone.FilterCondition1Text);
            Assert.Equal(EFilterConditionOperator.Or, clone.FilterConditionOperator);
            Assert.Equal(3, clone.FilterColIndex);
            Assert.True(clone.IsTextCol);
            Assert.Single(filter.FilterList);
            Assert.False(item.Checked);
        }

        [Fact]
        public void FilterViewModelEnablesAllWhileAnyIsUncheckedAndNoneWhileAnyIsChecked()
        {
            var model = new TableFilterViewModel();
            model.InitializeCheckedItemList(new List<TableFilterItem>
            {
                new TableFilterItem { CellValue = "A", Checked = true },
                new TableFilterItem { CellValue = "B", Checked = false }
            });
            // With one item checked and one unchecked, both buttons are enabled.
            Assert.True(model.IsButtonAllEnabled);
            Assert.True(model.IsButtonNoEnabled);

            model.SetAllItemsToTheValue(false);
            // The test calls SetButtons itself after changing the items and before reading the
            // flags.
            model.SetButtons();
            Assert.True(model.IsButtonAllEnabled);
            Assert.False(model.IsButtonNoEnabled);

            // The filtered list still holds every item in its original order, the unchecked ones
            // included.
            var list = model.GetFilteredList();
            Assert.Equal(new[] { "A", "B" }, list.Select(x => x.CellValue));
            Assert.All(list, x => Assert.False(x.Checked));
        }

        [Fact]
        public void FilterConditionsTheDialogStoresAreTheOnesTheTableFilterTests()
        {
            // The dialog stores the values it lists and And/Or, a new filter starts with fctNone and
            // cfOpAnd; TableViewControl (WPF, not run here) decides rows on the names on the right.
            var dialogToTable = new (EFilterCondition Dialog, EFilterCondition Table)[]
            {
                (EFilterCondition.None, EFilterCondition.fctNone), (EFilterCondition.None, EFilterCondition.Keine),
                (EFilterCondition.Equal, EFilterCondition.Gleich), (EFilterCondition.NotEqual, EFilterCondition.Ungleich),
                (EFilterCondition.Greater, EFilterCondition.GroesserAls), (EFilterCondition.Smaller, EFilterCondition.KleinerAls),
                (EFilterCondition.GreaterEqual, EFilterCondition.GroesserGleich), (EFilterCondition.SmallerEqual, EFilterCondition.KleinerGleich),
                (EFilterCondition.Contains, EFilterCondition.Enthält), (EFilterCondition.NotContains, EFilterCondition.EnthältNicht),
                (EFilterCondition.BeginsWith, EFilterCondition.BeginntMit), (EFilterCondition.EndsWith, EFilterCondition.EndetMit)
            };
            // Each pair names the same enum value twice, so whichever name the dialog stores, the
            // table compares equal.
            Assert.All(dialogToTable, p => Assert.Equal(p.Dialog, p.Table));
            // Every EFilterCondition value appears on the table side, so the pairs cover the whole
            // enum.
            Assert.All(Enum.GetValues<EFilterCondition>(), c => Assert.Contains(c, dialogToTable.Select(p => p.Table)));
            // The And/Or operator aliases must share values, just as the condition names do.
            Assert.Equal(EFilterConditionOperator.And, EFilterConditionOperator.cfOpAnd);
            Assert.Equal(EFilterConditionOperator.And, EFilterConditionOperator.Und);
            Assert.Equal(EFilterConditionOperator.Or, EFilterConditionOperator.Oder);
        }
    }
}
