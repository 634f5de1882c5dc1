using PrinoVia.Helpers;
using GalmeVo.WPF.StaticHelpers;
using System;
using System.Globalization;
using System.Windows.Data;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class PieLabelForegroundSingleConverter : IValueConverter
    {
        /// <summary>
        /// Convert value
        /// </summary>
        /// <param name="valueIn">Db model with Id used for binding lookup</param>
        /// <param name="targetType">(not used/ignored)</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The property value</returns>
        public object Convert(object valueIn, Type targetType, object parameter, CultureInfo culture)
        {
            // Any failure to find the control, or an exception, returns null, and the binding then
            // falls back to its default foreground.
            try
            {
                var gVc = BindingHelper.GetGraphicViewControl(new object[] { valueIn }, out _);
                if (gVc != null)
                {
                    // The same forecolour applies to every pie label. It does not depend on the
                    // slice.
                    return StyleHelper.GetSolidColorBrushFromArgbColor(gVc.DataLabelAppearanceForeColor);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Converting back (only used by LabelContent property)
        /// </summary>
        /// <param name="value">Value from the UI</param>
        /// <param name="targetTypes">(not used/ignored)</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The value returned</returns>
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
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
