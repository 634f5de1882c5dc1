/*
 * Chooses the font style for chart data labels from the GraphicViewControl found in the binding
 * values. Sum labels, marked by the parameter "DoSum", take SumLabelFontStyle. Other labels take
 * LabelFontStyle only when GraphDef.UseFixedPointColor is true, and otherwise
 * DefaultLabelFontStyle. If the control is missing, or an exception occurs, it returns null and
 * logs the exception.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SolriNia.WPF.Models;
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    public class LabelFontStyleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl(values, out _);
                return graphicViewControl == null
                    ? null
                    : (string)parameter == "DoSum"
                        ? graphicViewControl.SumLabelFontStyle
                        : (graphicViewControl.GraphDef?.UseFixedPointColor ?? false)
                            ? graphicViewControl.LabelFontStyle
                            : GraphicViewControl.DefaultLabelFontStyle;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                return new[] { value };
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
    }
}
