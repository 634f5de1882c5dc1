using SolriNia.WPF.Models;
using PrinoVia.Helpers;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Syncfusion.UI.Xaml.Charts;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class AllowDrillDownSingleConverter : IValueConverter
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
            // Yields the control's AllowDrilldown flag. It yields null, not false, when no control
            // is found or on an exception, so the target must accept null.
            try
            {
                var gVc = BindingHelper.GetGraphicViewControl(new object[] { valueIn }, out _);
                if (gVc != null)
                {
                    return gVc.AllowDrilldown;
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
