using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalmeVo.WPF.Presentation.Helpers
{
    /// <summary>
    /// Turns a caption into a wrapping TextBlock, so that a label's or button's text breaks into
    /// lines inside the control instead of being cut off.
    /// </summary>
    public class StringToWrappedTextBoxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new TextBlock
            {
                Text = value as string ?? value?.ToString() ?? "",
                TextWrapping = TextWrapping.Wrap
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TextBlock textBlock ? textBlock.Text : value;
        }
    }
}
