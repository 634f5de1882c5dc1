/*
 * Picks the font family for a chart data label from the GraphicViewControl found in the binding
 * values. With the parameter "DoSum" it gives SumLabelFontFamily. Otherwise it gives the control's
 * LabelFontFamily only when GraphDef.UseFixedPointColor is true, and the static default in every
 * other case. A null GraphDef counts as false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Syncfusion.UI.Xaml.Charts;
using PrinoVia.Helpers;

namespace SolriNia.WPF.Graphic
{
    public class LabelFontFamilyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl(values, out _);
                // A non-string parameter makes the (string) cast throw InvalidCastException, and
                // the catch then returns null.
                return graphicViewControl == null
                    ? null
                    : (string)parameter == "DoSum"
                        ? graphicViewControl.SumLabelFontFamily
                        : (graphicViewControl.GraphDef?.UseFixedPointColor ?? false)
                            ? graphicViewControl.LabelFontFamily
                            : GraphicViewControl.DefaultLabelFontFamily;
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
