using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Unity;

namespace SolriNia.WPF.Converters
{
    internal partial class ThemeIconConverter : DependencyObject, IValueConverter
    {
        private WcfConnector _wcfConnector;

        private string imagePath;

        public ThemeIconConverter()
        {
            // Absolute pack URI built from the executing assembly's name, so images resolve from
            // this assembly's resources.
            this.imagePath = $"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/";
            // Resolved once at construction. This requires prior registration and the concrete
            // WcfConnector type.
            _wcfConnector = (WcfConnector)WcfStaticInstances.Container.Resolve<IWcfConnector>();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
