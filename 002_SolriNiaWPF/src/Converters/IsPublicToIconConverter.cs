/*
 * Maps a theme or a flag to one of three icon glyph strings and back, based on whether the theme
 * is public and visible to additional groups.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Helpers;
using VelnoNia;
using PrinoVia;
using CalvoVia.Themes;
using System;
using System.Globalization;
using System.Windows.Data;
using Unity;

namespace SolriNia.WPF.Converters
{
    internal class IsPublicToIconConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LanravanTheme lanravanTheme)
            {
                // A public theme gets the additional-visibility glyph when its group qualifies
                // under the user's extended infos, otherwise the public glyph.
                if (lanravanTheme?.IsPublic ?? false)
                {
                    WcfConnector wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;

                    if (UserInfosAcessHelper.IsAdditionalVisibilityTheme(lanravanTheme.GroupId, wcfConnector.ExtendedUserInfos))
                        return "\xE7B3";

                    return "\xE902";
                }
            }
            else if (value is bool && (bool)value)
                return "\xE902";

            return "\xE13D";
        }

        /// <summary>
        /// Answers true for a public theme or for the public glyph string, and false for everything
        /// else, including the additional-visibility glyph.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LanravanTheme rtLanravanTheme = value as LanravanTheme;
            if (rtLanravanTheme != null && rtLanravanTheme.IsPublic)
            {
                return true;
            }
            else if (value is string && ((String)value).Equals("\xE902"))
            {
                return true;
            }

            return false;
        }
    }
}
