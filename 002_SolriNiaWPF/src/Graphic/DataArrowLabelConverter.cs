using System;
using System.Globalization;
using System.Windows.Data;
using PrinoVia.Helpers;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class DataArrowLabelConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert value
        /// </summary>
        /// <param name="values">Db model with Id used for binding lookup and passed in object</param>
        /// <param name="targetType">(not used/ignored)</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The property value</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no try/catch here, unlike the other converters, so exceptions reach the
            // binding engine.
            var gVc = BindingHelper.GetGraphicViewControl(values, out var passedInObject);
            if (gVc != null)
            {
                // Only arrow line segments get the formatted difference label built from Y1 and
                // Y2.
                if (passedInObject is LineSegmentExt lse)
                {
                    return GraphicViewControl.GetArrowLabel(gVc, lse.Y1Value, lse.Y2Value);
                }

                // This throws if passedInObject is null.
                return passedInObject.ToString();
            }

            return "";
        }

        /// <summary>
        /// Converting back (only used by LabelContent property)
        /// </summary>
        /// <param name="value">Value from the UI</param>
        /// <param name="targetTypes">(not used/ignored)</param>
        /// <param name="parameter">(not used/ignored)</param>
        /// <param name="culture">(not used/ignored)</param>
        /// <returns>The value returned</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Wraps the value in a single-element array. This assumes one source binding receives
            // it.
            try
            {
                return new object[] { value };
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
    }
}
