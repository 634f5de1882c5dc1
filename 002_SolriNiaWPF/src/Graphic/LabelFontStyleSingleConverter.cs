using System;
using System.Globalization;
using System.Windows.Data;
using PrinoVia.Helpers;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class LabelFontStyleSingleConverter : IValueConverter
    {
        /// <summary>
        /// Convert value
        /// </summary>
        /// <param name="valueIn">Db model with Id used for binding lookup</param>
        /// <param name="targetType">(not used/ignored)</param>
        /// <param name="parameter">"DoSum" selects the sum label setting</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The property value</returns>
        public object Convert(object valueIn, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null when no control is found, so the binding uses its fallback or default
            // font style.
            try
            {
                var gVc = BindingHelper.GetGraphicViewControl(new object[] { valueIn }, out _);
                if (gVc != null)
                {
                    // Only the exact string "DoSum" selects the sum setting. Any other string, or
                    // null, gives the ordinary label style. A non-string parameter makes the cast
                    // throw, is logged, and returns null.
                    return ((string)parameter == "DoSum") ? gVc.SumLabelFontStyle : gVc.LabelFontStyle;
                }
                return null;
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
