/*
 * Two converters pick the font size and font weight for chart data labels. Both make the same
 * three-way choice, using the GraphicViewControl that BindingHelper finds in the binding values.
 * The parameter "DoSum" selects the Sum value. Otherwise GraphDef.UseFixedPointColor selects the
 * control's own value. Failing both, the static default is used.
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
    /// <summary>
    /// Font size variant. It returns null when no control is found or when an exception occurs.
    /// </summary>
    public class LabelFontSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl(values, out _);
                // Example: "DoSum" returns SumLabelFontSize even when UseFixedPointColor is false.
                // No parameter and a null GraphDef fall through to DefaultLabelFontSize.
                return graphicViewControl == null
                    ? null
                    : (string)parameter == "DoSum"
                        ? graphicViewControl.SumLabelFontSize
                        : (graphicViewControl.GraphDef?.UseFixedPointColor ?? false)
                            ? graphicViewControl.LabelFontSize
                            : GraphicViewControl.DefaultLabelFontSize;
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

    /// <summary>
    /// Font weight variant with the same branching. A null parameter casts to a null string, so it
    /// skips the sum branch.
    /// </summary>
    public class LabelFontWeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl(values, out _);
                // The "DoSum" test runs before UseFixedPointColor, so sum labels ignore that flag.
                return graphicViewControl == null
                    ? null
                    : (string)parameter == "DoSum"
                        ? graphicViewControl.SumLabelFontWeight
                        : (graphicViewControl.GraphDef?.UseFixedPointColor ?? false)
                            ? graphicViewControl.LabelFontWeight
                            : GraphicViewControl.DefaultLabelFontWeight;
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
