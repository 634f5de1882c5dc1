using CalvoVia.Themes;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// Names the theme image (in the Images folder of this assembly) that stands for a theme item
    /// type in the add, edit, move and save document dialogs; the names are the ones the add
    /// dialog's type buttons show.
    /// </summary>
    public static class ThemeItemIcons
    {
        /// <summary>
        /// CSV tables share the relational icon; a type without an own icon gets the plain file
        /// icon.
        /// </summary>
        public static string GetIconName(ELanravanThemeItemType pmType)
        {
            switch (pmType)
            {
                case ELanravanThemeItemType.Table:
                    return "table-25_black.png";
                case ELanravanThemeItemType.Graphic:
                    return "combochart-25_black.png";
                case ELanravanThemeItemType.Map:
                    return "map_marker-25_black.png";
                case ELanravanThemeItemType.Tacho:
                    return "speedometer-25_black.png";
                case ELanravanThemeItemType.TableRelational:
                case ELanravanThemeItemType.TableRelational_Csv:
                    return "table-25_csv_black.png";
                case ELanravanThemeItemType.SqlView:
                    return "table-25_rel_black.png";
                case ELanravanThemeItemType.Comment:
                    return "folder-25_black.png";
                case ELanravanThemeItemType.FileLocal:
                    return "FileLocal-24_black.png";
                case ELanravanThemeItemType.XylonaSheet:
                    return "xylona-25_black.png";
                case ELanravanThemeItemType.XylonaSheetLocal:
                    return "xylona-25_black_local.png";
                default:
                    return "File-24_black.png";
            }
        }
    }
}
