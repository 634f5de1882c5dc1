/*
 * Picks the theme icon as a bitmap from this assembly's embedded Images folder, using the user's
 * extended infos to tell which public themes are visible to additional groups. The image folder
 * URI and the connector are set up once per converter instance, and any value that is not a theme
 * gets no image.
 */
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using GalmeVo.WPF.CommonControls.Helpers;
using Unity;

namespace SolriNia.WPF.Converters
{
    internal partial class ThemeIconConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Resolved once in the constructor; its extended user infos are read on every conversion.
        /// </summary>
        private WcfConnector _wcfConnector;

        private string imagePath;

        public ThemeIconConverter()
        {
            // A pack URI built from the executing assembly's name, so the images resolve as
            // resources of this assembly wherever the converter is used.
            this.imagePath = $"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/";
            _wcfConnector = (WcfConnector)WcfStaticInstances.Container.Resolve<IWcfConnector>();
        }

        /// <summary>
        /// Gives the icon image of a theme: public themes that are visible to additional groups,
        /// other public themes and private themes each get their own image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LanravanTheme lanravanTheme)
            {
                string imageName = "theme_private.png";

                if (lanravanTheme.IsPublic)
                {
                    imageName = UserInfosAcessHelper.IsAdditionalVisibilityTheme(lanravanTheme.GroupId, _wcfConnector.ExtendedUserInfos)
                        ? "theme_public_additional.png"
                        : "theme_public.png";
                }

                // For example, a public theme whose group qualifies loads
                // ".../component/Images/theme_public_additional.png" as an absolute URI.
                return new BitmapImage(new Uri(imagePath + imageName));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
