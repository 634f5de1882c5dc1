/*
 * Turn chart data-label bindings into display text. Each converter gets the owning
 * GraphicViewControl and the visual value from the bound object through
 * BindingHelper.GetGraphicViewControl. It then formats a ChartAdornment's YData with the control's
 * FormatString and NumberFormatInfo, or reworks a string value. LabelCommentSingleConverter adds a
 * per-row label format string after the number. StandardLabelSingleConverter can drop thousand
 * separators, passes the text through GetFormattedValWithUnit and pads sum labels on rotated
 * column charts. Any exception is logged and the binding receives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    public class LabelCommentSingleConverter : IValueConverter
    {
        public object Convert(object valueIn, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl([valueIn], out object valueVis);
                if (graphicViewControl != null || valueVis is string)
                {
                    if (valueVis is ChartAdornment)
                    {
                        double value = (valueVis as ChartAdornment).YData;
                        var rowIndex = BindingHelper.GetSeriesRowIndex((valueVis as ChartAdornment).Series);
                        // With YData 12.5, FormatString N1, row index 1 and LabelFormatStrings
                        // ["", "%"], the label is "12.5 %". Row 0, a negative index or an index
                        // past the end of the list gives just "12.5".
                        string strFormattedVal = value.ToString(graphicViewControl.FormatString, graphicViewControl.NumberFormatInfo);
                        if (rowIndex >= 0 && graphicViewControl.LabelFormatStrings.Count > rowIndex && !string.IsNullOrEmpty(graphicViewControl.LabelFormatStrings[rowIndex]))
                        {
                            return strFormattedVal + " " + graphicViewControl.LabelFormatStrings[rowIndex];
                        }
                        return strFormattedVal;
                    }
                    if (valueVis is string)
                    {
                        string strVisible = valueVis as string;
                        // Empty or null strings give an empty label without calling ValString.
                        if (string.IsNullOrEmpty(strVisible))
                            return "";
                        return BindingHelper.ValString(strVisible, graphicViewControl);
                    }

                    return valueVis;
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter,
            CultureInfo culture)
        {
            try
            {
                // Unlike StandardLabelSingleConverter, ConvertBack wraps the value in a
                // one-element object array.
                return new[] { value };
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }
    }

    public class StandardLabelSingleConverter : IValueConverter
    {
        public object Convert(object valueIn, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl([valueIn], out object valueVis);
                if (graphicViewControl != null || valueVis is string)
                {
                    var info = graphicViewControl?.NumberFormatInfo;
                    // When the graph definition hides thousand separators, the group separator is
                    // emptied before any formatting. With format N2 the value 1234.5 then prints
                    // as 1234.50 instead of 1,234.50.
                    if (info != null && graphicViewControl.GraphDef.HideThousandSeparator)
                        info.NumberGroupSeparator = "";

                    if (valueVis is ChartAdornment)
                    {
                        double value = (valueVis as ChartAdornment).YData;

                        string format = graphicViewControl.FormatString;
                        string strFormattedVal = value.ToString(format, info);

                        strFormattedVal = BindingHelper.GetFormattedValWithUnit(graphicViewControl, strFormattedVal, (valueVis as ChartAdornment).Series);
                        // Padding applies only to summed labels of a Column chart's sum series,
                        // and only when labels rotate automatically or by the graph definition.
                        // Negative sums get trailing spaces and others get leading spaces.
                        if (graphicViewControl.rtAutoRotateDataPointLabels || graphicViewControl.GraphDef.RotateDataPointLabels)
                        {
                            var isSingleSummedLabel = graphicViewControl.GraphDef.ChartType == EChartType.Column &&
                                ChartSeriesAttachedProperties.GetIsSumSeries((valueVis as ChartAdornment).Series);
                            if (isSingleSummedLabel)
                            {
                                if (value < 0)
                                {
                                    strFormattedVal = strFormattedVal + "      "; //so the end of the string does not get close or overlapping the end of the stack
                                }
                                else
                                {
                                    strFormattedVal = "         " + strFormattedVal; //so the end of the string does not get close or overlapping the end of the stack
                                }
                            }
                        }
                        return strFormattedVal;
                    }
                    if (valueVis is string)
                    {
                        string strVisible = valueVis as string;
                        if (string.IsNullOrEmpty(strVisible))
                            return "";

                        if (strVisible.Split(' ').Length == 1)
                        {
                            var numVal = System.Convert.ToDouble(strVisible);

                            // Without a control the string is returned as it came in.
                            return graphicViewControl != null
                                ? numVal.ToString(graphicViewControl.FormatString, info)
                                : strVisible;
                        }
                    }

                    // Other values, and strings containing spaces, pass through unchanged.
                    return valueVis;
                }
                return "";
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter,
            CultureInfo culture)
        {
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
