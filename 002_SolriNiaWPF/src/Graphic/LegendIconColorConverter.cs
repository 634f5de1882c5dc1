using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.Charts;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class LegendIconColorConverter : IValueConverter
    {

        /// <summary>
        /// Adjusts the alpha value to 255
        /// </summary>
        /// <param name="colorBrush">colorBrush to convert</param>
        /// <returns>new brush</returns>
        private SolidColorBrush AdjustAlphaValue(Brush colorBrush)
        {
            // Works only for a SolidColorBrush. Any other brush type makes the cast throw, is
            // logged, and returns null.
            try
            {
                var G = ((SolidColorBrush)colorBrush).Color.G;
                var R = ((SolidColorBrush)colorBrush).Color.R;
                var B = ((SolidColorBrush)colorBrush).Color.B;

                // Alpha is forced to 255 and RGB is kept, so a translucent series colour shows as
                // a fully opaque legend icon. For example, ARGB (128, 200, 50, 50) becomes (255,
                // 200, 50, 50).
                return new SolidColorBrush(Color.FromArgb(255, R, G, B));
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
        /// <param name="value">Db model with Id used for binding lookup</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The property value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Anything that is not a LegendItem, or a LegendItem with no Interior, is returned
                // unchanged.
                if (value != null && value is LegendItem legendItem)
                {
                    if (legendItem.Interior != null)
                    {
                        return AdjustAlphaValue(legendItem.Interior);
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
