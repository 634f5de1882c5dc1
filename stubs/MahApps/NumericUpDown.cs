// Stand-in for MahApps.Metro.Controls.NumericUpDown: a plain control with the culture and the
// display format that LanravanNumericUpDown sets; no template, no spinning, no drawing.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class NumericUpDown : Control
    {
        public static readonly DependencyProperty CultureProperty = DependencyProperty.Register(
            nameof(Culture), typeof(CultureInfo), typeof(NumericUpDown), new PropertyMetadata(null));

        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register(
            nameof(StringFormat), typeof(string), typeof(NumericUpDown), new PropertyMetadata(string.Empty));

        public CultureInfo Culture
        {
            get => (CultureInfo)GetValue(CultureProperty);
            set => SetValue(CultureProperty, value);
        }

        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }
    }
}
