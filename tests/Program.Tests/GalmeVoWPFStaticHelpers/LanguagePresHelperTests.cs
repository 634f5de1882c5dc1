/*
 * Tests how a new presentation object picks its text from Captions by the dashboard language
 * index. The index is process-wide, so each test resets it to 0 inside the LanguageState
 * collection.
 */
using CalvoVia.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFStaticHelpers
{
    [Collection("LanguageState")]
    public class LanguagePresHelperTests
    {
        [Fact]
        public void NewPresObjectsTakeTheCaptionOfTheDashboardLanguageElseTheirOwnText()
        {
            try
            {
                // With index 1 the second caption wins; an empty entry, a list too short for the
                // index, or no Captions at all leaves the text that was passed in.
                LanguageHelper.SetDashboardLanguageIndex(1, 2);

                Assert.Equal("Sales", LanguagePresHelper.SetLanguageOnCreation("Text", new PresBaseObj { Captions = new[] { "Umsatz", "Sales" } }));
                Assert.Equal("Text", LanguagePresHelper.SetLanguageOnCreation("Text", new PresBaseObj { Captions = new[] { "Umsatz", "" } }));
                Assert.Equal("Text", LanguagePresHelper.SetLanguageOnCreation("Text", new PresBaseObj { Captions = new[] { "Umsatz" } }));
                Assert.Equal("Text", LanguagePresHelper.SetLanguageOnCreation("Text", new PresBaseObj()));
            }
            finally
            {
                LanguageHelper.SetDashboardLanguageIndex(0);
            }
        }

        [Fact]
        public void NullCaptionAtTheLanguageIndexGivesTheDefaultText()
        {
            try
            {
                LanguageHelper.SetDashboardLanguageIndex(1, 2);
                // A null at the index is treated like an empty caption and falls back to the text
                // passed in.
                Assert.Equal("Text", LanguagePresHelper.SetLanguageOnCreation("Text", new PresBaseObj { Captions = new[] { "Umsatz", null } }));
            }
            finally
            {
                LanguageHelper.SetDashboardLanguageIndex(0);
            }
        }
    }
}
