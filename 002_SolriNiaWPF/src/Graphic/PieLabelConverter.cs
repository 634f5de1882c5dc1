/*
 * Builds the text of a pie slice label. It formats the slice's YData with the PieDataModel's
 * FormatStringForPie and the control's NumberFormatInfo. The row caption is prefixed unless the
 * model has ShowLegendForPie set.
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
    public class PieLabelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl(values, out var adornment);
                if (graphicViewControl != null)
                {
                    if (adornment is ChartAdornment item)
                    {
                        var pieDataModel = item.Item as PieDataModel;
                        var value = item.YData;
                        // If the item is not a PieDataModel, the format string is null, which
                        // gives the general numeric format.
                        var str = value.ToString(pieDataModel?.FormatStringForPie, graphicViewControl.NumberFormatInfo);
                        // Example: caption "North", YData 12.5 and format "0.0" give "North 12.5",
                        // or just "12.5" when ShowLegendForPie is true. Without a PieDataModel the
                        // caption is empty, leaving a leading space.
                        return (pieDataModel?.ShowLegendForPie == true) ? str : $"{(item.Item as PieDataModel)?.RowCaption} {str}";
                    }

                    // When no ChartAdornment came back, the raw adornment object is returned as
                    // the label content.
                    return adornment;
                }

                // Without a control the label shows an empty string.
                return "";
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
