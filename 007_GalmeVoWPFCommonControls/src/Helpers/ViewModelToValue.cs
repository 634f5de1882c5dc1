/*
 * Shows a StarElement's Caption in one direction only: any other value, including null, gives
 * null, and ConvertBack throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Helpers{
    public class ViewModelToValue : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var element = value as StarElement;
            return element?.Caption;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
