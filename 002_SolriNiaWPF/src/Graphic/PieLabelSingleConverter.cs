using SolriNia.WPF.Models;
using PrinoVia.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Converter for various properties in wpf binding
    /// </summary>
    public class PieLabelSingleConverter : IValueConverter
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
            // Returns an empty string when no control is found, and null on an exception.
            try
            {
                GraphicViewControl gVc = BindingHelper.GetGraphicViewControl(new object[] { valueIn }, out object passedInObject);
                if (gVc != null)
                {
                    if (passedInObject is Syncfusion.UI.Xaml.Charts.ChartAdornment)
                    {
                        Syncfusion.UI.Xaml.Charts.ChartAdornment cha = passedInObject as Syncfusion.UI.Xaml.Charts.ChartAdornment;
                        var piedata = cha.Item as PieDataModel;
                        double yData = (passedInObject as Syncfusion.UI.Xaml.Charts.ChartAdornment).YData;


                        var numFormat = gVc.NumberFormatInfo;
                        // This writes to the control's own NumberFormatInfo, not a copy, so the
                        // group separator stays removed for every later use of it. A read-only
                        // instance throws here, and the exception is caught and returns null.
                        if (numFormat != null && gVc.GraphDef.HideThousandSeparator)
                            numFormat.NumberGroupSeparator = "";
                        // If piedata is null, a null format gives the default "G" formatting.
                        string labelStrVal = yData.ToString(piedata?.FormatStringForPie, numFormat);
                        // When the legend already names each slice, the label shows only the
                        // value. Otherwise the caption comes first, for example "North 1234".
                        if (piedata?.ShowLegendForPie == true)
                        {
                            return labelStrVal;
                        }

                        return (cha.Item as PieDataModel)?.RowCaption + " " + labelStrVal;
                    }
                    else
                    {
                        // A non-adornment object is passed through as it is.
                        return passedInObject;
                    }
                }
                return "";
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
