using CalvoVia.Themes;
using SolriNia.WPF.Theme;
using Xunit;

namespace Program.Tests.SolriNiaWPFDocument
{
    public class ThemeItemIconsTests
    {
        [Fact]
        public void DocumentDialogsShowTheIconOfTheItemType()
        {
            Assert.Equal("table-25_black.png", ThemeItemIcons.GetIconName(ELanravanThemeItemType.Table));
            Assert.Equal("map_marker-25_black.png", ThemeItemIcons.GetIconName(ELanravanThemeItemType.Map));
            Assert.Equal("xylona-25_black_local.png", ThemeItemIcons.GetIconName(ELanravanThemeItemType.XylonaSheetLocal));
        }

        [Fact]
        public void CsvTablesShareTheRelationalIconAndOtherTypesGetTheFileIcon()
        {
            Assert.Equal(ThemeItemIcons.GetIconName(ELanravanThemeItemType.TableRelational),
                ThemeItemIcons.GetIconName(ELanravanThemeItemType.TableRelational_Csv));
            Assert.Equal("File-24_black.png", ThemeItemIcons.GetIconName(ELanravanThemeItemType.Pdf));
        }
    }
}
