/*
 * Builds tooltip text for the theme tree: themes get caption and rights, and document rows reached
 * through a tree-grid cell context also get a last-modified line read from their extended infos.
 * Both add the description as a comment line when it is not empty, and any other value yields no
 * tooltip.
 */
using GalmeVo.WPF.Localization;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.TreeGrid.Cells;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SolriNia.WPF.Converters
{
    internal class ItemToTooltipConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LanravanTheme)
            {
                // Rights are shown by the enum's first name; the "Thema" prefix is fixed text, not
                // a localized resource.
                string tt = $"Thema: {((LanravanTheme)value).Caption}\n{ResourceExtensions.GetLocalized("Rights")}: {CalvoVia.Functions.EnumUtils.FirstName(((LanravanTheme)value).UserRights)}";
                if (!string.IsNullOrEmpty(((LanravanTheme)value).Description))
                {
                    tt += "\n" + ResourceExtensions.GetLocalized("Comment") + ": " + ((LanravanTheme)value).Description;
                }
                return tt;
            }
            else if (value is TreeGridDataContextHelper cellInformation)
            {
                // Only cell contexts whose record is a LanravanThemeItem get a tooltip.
                if (cellInformation?.Record is LanravanThemeItem lanravanThemeItem)
                {
                    string tt = $"{ResourceExtensions.GetLocalized("LanravanThemeItemRow_Document")}: {lanravanThemeItem.Caption}\n" +
                        $"{ResourceExtensions.GetLocalized("Rights")}: {CalvoVia.Functions.EnumUtils.FirstName(lanravanThemeItem.UserRights)}";
                    if (!string.IsNullOrEmpty(lanravanThemeItem.Description))
                    {
                        tt += "\n" + ResourceExtensions.GetLocalized("Comment") + ": " + lanravanThemeItem.Description;
                    }
                    if (lanravanThemeItem.ExtendedInfos != null)
                    {
                        // Only the first extended info is read, as a key=value pair; entries
                        // without exactly one '=' add nothing.
                        string[] extInfo = lanravanThemeItem.ExtendedInfos.FirstOrDefault().Split('=');
                        if (extInfo.Length == 2)
                        {
                            DateTime dtValue;
                            // en-US is tried before de-DE, so text that both cultures accept, such
                            // as an ambiguous day/month pair, is read month-first; parsed values
                            // are adjusted to UTC.
                            if (DateTime.TryParse(extInfo[1], new CultureInfo("en-US"), DateTimeStyles.AdjustToUniversal, out dtValue))
                            {
                                tt += "\n" + ResourceExtensions.GetLocalized("LastModified") + ": " + dtValue;
                            }
                            else if (DateTime.TryParse(extInfo[1], new CultureInfo("de-DE"), DateTimeStyles.AdjustToUniversal, out dtValue))
                            {
                                tt += "\n" + ResourceExtensions.GetLocalized("LastModified") + ": " + dtValue;
                            }
                            else
                            {
                                // Text neither culture can parse is shown as it stands.
                                tt += "\n" + ResourceExtensions.GetLocalized("LastModified") + ": " + extInfo[1];
                            }
                        }
                    }
                    return tt;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
