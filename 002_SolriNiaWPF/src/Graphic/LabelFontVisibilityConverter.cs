/*
 * Shows or collapses a chart data label. A sum label is always visible when
 * GraphDef.ShowDataPointLabelsSum is set. Any other label is collapsed only when its adornment's
 * item is a BaseDataModel marked Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PrinoVia.Helpers;
using SolriNia.WPF.Models;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    public class LabelFontVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl(values, out _);
                if (graphicViewControl == null)
                {
                    // With no control found, the label stays visible, the same default the catch
                    // uses.
                    return Visibility.Visible;
                }

                // A "DoSum" label whose ShowDataPointLabelsSum is off does not return here. It
                // falls through to the Hidden check below.
                if ((string)parameter == "DoSum" && graphicViewControl.GraphDef.ShowDataPointLabelsSum)
                {
                    return Visibility.Visible;
                }

                var show = true;
                // This reads values[0] directly rather than the adornment returned by
                // BindingHelper. Anything that is not a ChartAdornment carrying a BaseDataModel
                // stays visible.
                if (values[0] is ChartAdornment item)
                {
                    if (item.Item is BaseDataModel child)
                    {
                        show = !child.Hidden;
                    }
                }

                // Collapsed, unlike Hidden, frees the label's layout space.
                return show ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return Visibility.Visible;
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
