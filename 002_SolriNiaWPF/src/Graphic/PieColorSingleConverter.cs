using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class PieColorSingleConverter : IValueConverter
    {
        /// <summary>
        /// Apply light to color
        /// </summary>
        /// <param name="color">color</param>
        /// <returns>A light brush</returns>
        private SolidColorBrush ApplyLight(Color color)
        {
            // Darkens each channel to 90% and keeps alpha. Byte truncation turns (200, 100, 255)
            // into (180, 90, 229).
            try
            {
                return new SolidColorBrush(Color.FromArgb(color.A, (byte)(color.R * 0.9), (byte)(color.G * 0.9), (byte)(color.B * 0.9)));
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// Convert value
        /// </summary>
        /// <param name="value">ChartAdornment</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The property value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The slice index is its position in the series Adornments, and it selects the
                // matching palette brush from the ColorModel.
                if (value != null && value is ChartAdornment ca)
                {
                    int index = ca.Series.Adornments.IndexOf(ca);
                    var brush = ca.Series.ColorModel.GetBrush(index) as SolidColorBrush;
                    // A palette brush that is not solid leaves the value unchanged.
                    if (brush != null)
                    {
                        return ApplyLight(brush.Color);
                    }
                }
                return value;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// Converting back (only used by LabelContent property)
        /// </summary>
        /// <param name="value">Value from the UI</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The value returned</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Pass-through so two-way bindings do not fail.
            try
            {
                return value;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
    }
}
