using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.CommonControls.Controls.Subset.Queries;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class StarQueryToShowTests
    {
        [Fact]
        public void QueryCopyKeepsTheQueryAndNamesItsOperandAndRelation()
        {
            var element = new StarElement { ID = "1.2", Caption = "Sales" };
            var query = new StarQuery
            {
                StarElement = element,
                Caption = "Q1",
                Operand = EStarQueryOperand.OrNot,
                Relation = EStarQueryRelation.RelativeDeviation,
                MinValue = 1,
                MaxValue = 5,
                Cumulated = true
            };

            var shown = new StarQueryToShow(query);

            Assert.Same(element, shown.StarElement);
            Assert.Equal(("Q1", 1d, 5d, true), (shown.Caption, shown.MinValue, shown.MaxValue, shown.Cumulated));
            Assert.Equal(EStarQueryOperand.OrNot, shown.QueryOperand.StarQueryOperandType);
            Assert.False(shown.QueryOperand.ShowOnlyEnglish);

            Assert.Equal("Or not", new StarQueryOperand { StarQueryOperandType = shown.Operand, ShowOnlyEnglish = true }.StarQueryOperandName);
            Assert.Equal("Relative deviation", new StarQueryRelation { StarQueryRelationType = shown.Relation, ShowOnlyEnglish = true }.StarQueryRelationName);
            // The lists offer every relation and comparison in a fixed order.
            Assert.Equal(new[] { EStarQueryRelation.Absolute, EStarQueryRelation.AbsoluteDeviation, EStarQueryRelation.RelativeDeviation },
                new StarQueryRelations().ConvertAll(r => r.StarQueryRelationType));
            Assert.Equal(new[] { EStarQueryComparison.Dataset, EStarQueryComparison.None, EStarQueryComparison.Perious, EStarQueryComparison.PreviousYear },
                new StarQueryComparisons().ConvertAll(c => c.StarQueryComparisonType));
        }
    }
}
