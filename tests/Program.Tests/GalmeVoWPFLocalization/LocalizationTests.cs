/*
 * Tests the localization helpers, which all work on process-wide state: switching the resource
 * culture, an argument language against later calls, the number format taken from an argument
 * culture, captions picked by a meta-info language index, and lookups by key or display text with
 * their fallbacks. Every test that changes shared state resets it in a finally block, so the next
 * test in the same collection starts from null cultures, index 0 and no argument language.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Localization.Localization;
using VelnoNia;
using Xunit;

namespace Program.Tests.GalmeVoWPFLocalization
{
    /// <summary>
    /// LanguageHelper and the resource culture are process-wide; these tests run one after another.
    /// </summary>
    [Collection("LanguageState")]
    public class LocalizationTests
    {
        /// <summary>
        /// After the switch, the same text is expected from the generated property and from
        /// GetLocalized with the key, so both routes must resolve through the culture just set.
        /// </summary>
        [Fact]
        public void LanguageSwitchSetsTheCultureAndFallsBackToTheNeutralStrings()
        {
            try
            {
                IResourceLanguageChangerService changer = new ResourceLanguageChangerService();
                changer.ChangeResourceLanguage("de-DE");

                Assert.Equal("de-DE", StringsToTranslate.Culture.Name);
                Assert.Equal("de-DE", GalmeVo.WPF.Localization.LocalizationSyntaxEditor.StringsToTranslate.Culture.Name);
                Assert.Equal("Col header height", StringsToTranslate.ColHeaderHeight);
                Assert.Equal("Col header height", "ColHeaderHeight".GetLocalized());
            }
            finally
            {
                // A null Culture makes each generated resource class use the thread's UI culture
                // again, so the next test does not inherit de-DE.
                StringsToTranslate.Culture = null;
                GalmeVo.WPF.Localization.LocalizationSyntaxEditor.StringsToTranslate.Culture = null;
            }
        }

        [Fact]
        public void ArgumentLanguageWinsOverLaterSetLanguage()
        {
            try
            {
                LanguageHelper.SetLanguage("de-DE");
                Assert.Equal("de-DE", LanguageHelper.GetLanguage());

                // Once the argument language is set, Language and GetLanguage report it even after
                // SetLanguage is called with fr-FR; before that, SetLanguage alone decides, as the
                // de-DE check shows.
                LanguageHelper.SetArgumentGuiLangauge("en-US");
                LanguageHelper.SetLanguage("fr-FR");

                Assert.Equal("en-US", LanguageHelper.Language);
                Assert.Equal("en-US", LanguageHelper.GetLanguage());
            }
            finally
            {
                // Both languages are cleared, because a leftover argument language would override
                // every later SetLanguage in other tests.
                LanguageHelper.ArgumentLanguage = null;
                LanguageHelper.Language = null;
            }
        }

        [Fact]
        public void ArgumentCultureNumberFormatSetsTheCultureAndKeepsABlankedSeparator()
        {
            try
            {
                // The argument culture fills CultureInfo and sets NumberFormatInfoIsSet, and
                // NumberFormatInfo is the very NumberFormat object of that culture, not a separate
                // instance.
                LanguageHelper.SetArgumentCultureNumberFormat("de-DE");

                Assert.True(LanguageHelper.NumberFormatInfoIsSet);
                Assert.Equal("de-DE", LanguageHelper.CultureInfo.Name);
                Assert.Same(LanguageHelper.CultureInfo.NumberFormat, LanguageHelper.NumberFormatInfo);

                // Hiding and then showing the thousands separator still leaves it empty, so
                // turning the flag off is expected not to bring back the de-DE group separator.
                LanguageHelper.SetHideThousandSeparator(true);
                LanguageHelper.SetHideThousandSeparator(false);
                Assert.Equal("", LanguageHelper.NumberFormatInfo.NumberGroupSeparator);
            }
            finally
            {
                // All four members are reset, because a NumberFormatInfoIsSet left true would make
                // later tests act as if a culture format were in force.
                LanguageHelper.ArgumentCultureNumberFormat = null;
                LanguageHelper.CultureInfo = null;
                LanguageHelper.NumberFormatInfo = null;
                LanguageHelper.NumberFormatInfoIsSet = false;
            }
        }

        [Fact]
        public void CaptionsByLanguageIndexFallBackAndDoubleCaptionsAreDropped()
        {
            try
            {
                // With index 1 the second entry of a caption list is chosen; an empty entry, or a
                // list too short for the index, falls back to the default text.
                LanguageHelper.SetMetaInfosLanguageIndex(1);
                Assert.Equal("Sales", LanguageHelper.GetCaptionFromIndex(new List<string> { "Umsatz", "Sales" }, "Default"));
                Assert.Equal("Default", LanguageHelper.GetCaptionFromIndex(new List<string> { "Umsatz", "" }, "Default"));
                Assert.Equal("Default", LanguageHelper.GetCaptionFromIndex(new List<string> { "Umsatz" }, "Default"));

                var elements = new List<StarElement>
                {
                    new StarElement { Caption = "a", Captions = new List<string> { "a", "X" } },
                    new StarElement { Caption = "b", Captions = new List<string> { "b", "X" } },
                    new StarElement { Caption = "c", Captions = new List<string> { "c", "X" } },
                    new StarElement { Caption = "d" },
                };
                // Elements a, b and c all get caption X at index 1, so X is doubled; the result
                // keeps one X plus d, which has no captions and keeps its own, while doubles lists
                // X once for each repeat, here twice.
                var result = LanguageHelper.GetElementCaptions(elements, out List<string> doubles);

                Assert.Equal(new[] { "X", "d" }, result.ConvertAll(e => e.Caption));
                Assert.Equal(new[] { "X", "X" }, doubles);
            }
            finally
            {
                // The index lives in the process-wide LanguageHelper, so it is put back to 0 for
                // the other tests.
                LanguageHelper.SetMetaInfosLanguageIndex(0);
            }
        }

        [Fact]
        public void ResourceExtensionsLookUpKeysTextsAndFallbacks()
        {
            Assert.Equal("Col header height", "ColHeaderHeight".GetLocalized());
            // An unknown key comes back as the key with a leading exclamation mark instead of
            // throwing.
            Assert.Equal("!NoSuchKey", "NoSuchKey".GetLocalized());

            // a display text is looked up in the cut form its resource name was made of
            Assert.Equal("Erste ebenedarfnichtgeloeschtwerden", ResourceExtensions.GetTs("Erste Ebene darf nicht gelöscht werden."));
            Assert.Equal("Die Datei ist weg", "NoSuchKey".GetTs("Die Datei ist weg"));
            // With the flag false, Col Header Height is not found and null comes back, whereas the
            // service call below with true finds the ColHeaderHeight string for the same text.
            Assert.Null(ResourceExtensions.GetTs("Col Header Height", false));

            IResourcesService service = new ResourceService();
            Assert.Equal("Col header height", service.GetTs("Col Header Height", true));
        }

        [Fact]
        public void AbstractElementsOfTheSpecialDimensionsGetTheirLocalizedLabel()
        {
            // Only an abstract element of a CurrentPeriod dimension gets the localized label; a
            // non-abstract one, or an abstract one of a plain Period dimension, keeps its caption.
            var dim = new StarDim { Type = EStarDimType.CurrentPeriod };
            Assert.Equal("Current period", ResourceExtensions.GetLocalized(new StarElement { Caption = "P", isAbstract = true, Dim = dim }));
            Assert.Equal("P", ResourceExtensions.GetLocalized(new StarElement { Caption = "P", isAbstract = false, Dim = dim }));
            Assert.Equal("Jan", ResourceExtensions.GetLocalized(new StarElement { Caption = "Jan", isAbstract = true, Dim = new StarDim { Type = EStarDimType.Period } }));
        }
    }
}
