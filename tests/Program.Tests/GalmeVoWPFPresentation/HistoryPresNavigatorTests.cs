/*
 * Tests the page history that HistoryPresNavigator keeps in static members, so the test clears it
 * first. A new page goes in right after the current one. A name equal to the current or next page,
 * ignoring case, only moves the index. Forward past the last page returns null without moving.
 */
using System.Linq;
using GalmeVo.WPF.Presentation.Helpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFPresentation
{
    public class HistoryPresNavigatorTests
    {
        [Fact]
        public void PagesGoInAfterTheCurrentOneAndTheEndsDoNotMove()
        {
            HistoryPresNavigator.HistoryElements = null;

            // The first page added returns an empty string; a blank name later returns a non-empty
            // one and is not added, so the list stays at three.
            Assert.Equal("", HistoryPresNavigator.AddToHistory("Start"));
            HistoryPresNavigator.AddToHistory("START");
            HistoryPresNavigator.AddToHistory("Sales");
            Assert.Equal(new[] { "Start", "Sales" }, HistoryPresNavigator.HistoryElements.Select(h => h.PageName));

            Assert.Equal("Start", HistoryPresNavigator.Backward().GetAwaiter().GetResult().PageName);
            // the next page again only steps forward
            HistoryPresNavigator.AddToHistory("sales");
            Assert.Equal(1, HistoryPresNavigator.CurrentHistElementIndex);
            Assert.Equal(2, HistoryPresNavigator.HistoryElements.Count);

            HistoryPresNavigator.Backward().GetAwaiter().GetResult();
            HistoryPresNavigator.AddToHistory("Other");
            // After stepping back to Start, Other goes in at index 1 ahead of Sales, and the pages
            // after it are kept rather than dropped.
            Assert.Equal(new[] { "Start", "Other", "Sales" }, HistoryPresNavigator.HistoryElements.Select(h => h.PageName));

            Assert.Equal("Sales", HistoryPresNavigator.Forward().GetAwaiter().GetResult().PageName);
            Assert.Null(HistoryPresNavigator.Forward().GetAwaiter().GetResult());
            Assert.Equal(2, HistoryPresNavigator.CurrentHistElementIndex);

            Assert.NotEqual("", HistoryPresNavigator.AddToHistory(" "));
            Assert.Equal(3, HistoryPresNavigator.HistoryElements.Count);
        }
    }
}
