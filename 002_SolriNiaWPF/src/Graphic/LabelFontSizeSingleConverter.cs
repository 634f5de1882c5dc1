using System;
using System.Globalization;
using System.Windows.Data;
using PrinoVia.Helpers;
using SolriNia.WPF.Helpers;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class LabelFontSizeSingleConverter : IValueConverter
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
            // Returns null when no control is found or on an exception, so the binding falls back
            // to its default size.
            try
            {
                var gVc = BindingHelper.GetGraphicViewControl(new object[] { valueIn }, out _);
                if (gVc != null)
                {
                    bool doSum = ((string)parameter == "DoSum");
                    Logger.LogDebug($"LabelFontSizeSingleConverter {gVc.ZoomFactor}");
                    // The offset helper is called only when a global font-size offset is set. With
                    // zero steps the stored size is returned untouched.
                    if (UiHelper.GeneralFontSizeOffsetSteps != 0)
                    {
                        // The same offset applies to the sum label size and the ordinary label
                        // size alike.
                        return doSum ? UiHelper.GetFontSizeWithOffset(gVc.SumLabelFontSize) : UiHelper.GetFontSizeWithOffset(gVc.LabelFontSize);
                    }
                    else
                    {
                        return doSum ? gVc.SumLabelFontSize : gVc.LabelFontSize;
                    }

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
