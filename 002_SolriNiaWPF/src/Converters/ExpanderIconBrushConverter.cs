/*
 * Chooses the expander icon brush from the user's dark-icon setting, ignoring the bound value.
 */
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Unity;

namespace SolriNia.WPF.Converters
{
    internal class ExpanderIconBrushConverter : IValueConverter
    {
        private WcfConnector _wcfConnector;

        public ExpanderIconBrushConverter()
        {
            // The connector is resolved once per converter instance from the static container.
            _wcfConnector = (WcfConnector)WcfStaticInstances.Container.Resolve<IWcfConnector>();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The setting is read on every conversion: white when dark icons are off, black when
            // they are on.
            if (!_wcfConnector.StarGenSettings.AppGuiUseDarkIcons)
            {
                return Brushes.White;
            }

            return Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
