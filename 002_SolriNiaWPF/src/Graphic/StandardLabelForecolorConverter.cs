/*
 * Choose brushes for chart data labels and their comment markers. Each converter first gets the
 * GraphicViewControl and the visual value through BindingHelper.GetGraphicViewControl. With no
 * control, LabelForegroundSingleConverter and LabelCommentsForegroundSingleConverter return null
 * and LabelCommentsIndicatorSingleConverter returns a transparent brush. Both foreground
 * converters first give negative values a red brush when the graph definition asks for it, then
 * fall back to configured appearance colours. Those are fixed point colours for ordinary labels,
 * and comment colours for column and bar labels whose cell holds a comment. Exceptions are logged
 * and turn into null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using PrinoVia.Helpers;
using Syncfusion.UI.Xaml.Charts;
using Brushes = System.Windows.Media.Brushes;

namespace SolriNia.WPF.Graphic
{
    public class LabelForegroundSingleConverter : IValueConverter
    {
        public object Convert(object valueIn, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl([valueIn], out object valueVis);
                if (graphicViewControl != null)
                {
                    var dataLabel = valueVis as ChartAdornment;
                    // Red for negatives wins over every later rule. The number comes from an
                    // adornment's YData, or from parsing a non-empty string, and a string that
                    // does not parse never turns red.
                    if (graphicViewControl.GraphDef?.ShowNegativeValuesRed ?? false)
                    {
                        var hasNumValue = false;
                        double numValue = double.NaN;
                        if (dataLabel != null)
                        {
                            numValue = dataLabel.YData;
                            hasNumValue = true;
                        }
                        else if (valueVis is string)
                        {
                            string strVisible = valueVis as string;
                            if (!string.IsNullOrEmpty(strVisible))
                                hasNumValue = double.TryParse(strVisible, out numValue);
                        }
                        if (hasNumValue && numValue < 0)
                            return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    }

                    // With fixed point colours the parameter picks the colour: "DoSum" selects the
                    // sum-label colour, and any other string or null selects the normal label
                    // colour. The parameter must be a string or null, since it is cast directly.
                    if (graphicViewControl.GraphDef?.UseFixedPointColor ?? false)
                    {
                        var clr = (string)parameter == "DoSum"
                            ? graphicViewControl.DataSumLabelAppearanceForeColor
                            : graphicViewControl.DataLabelAppearanceForeColor;
                        return clr.GetSolidColorBrushFromArgbColor();
                    }

                    // Otherwise an adornment keeps its own Foreground, and a non-adornment value
                    // gets the shared default label foreground.
                    return dataLabel != null ? dataLabel.Foreground : GraphicViewControl.DefaultLabelFontForeground;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
            return null;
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

    public class LabelCommentsForegroundSingleConverter : IValueConverter
    {
        public object Convert(object valueIn, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl([valueIn], out object valueVis);
                if (graphicViewControl != null)
                {
                    if (valueVis is ChartAdornment)
                    {
                        var adornment = valueVis as ChartAdornment;
                        // The first matching cast in the chain below decides. For each of the four
                        // handled series kinds the column index comes from XData and the row index
                        // from ParseYBindingPath on the series' Y binding path. Any other series
                        // leaves isOk false and gets the plain label colour at the end.
                        var stackingColumnSeries = adornment.Series as StackingColumnSeries;
                        var stackingBarSeries = adornment.Series as StackingBarSeries;
                        var columnSeries = adornment.Series as ColumnSeries;
                        var barSeries = adornment.Series as BarSeries;
                        int colIx = -1;
                        int rowIx = -1;
                        var isOk = false;
                        if (stackingColumnSeries != null)
                        {
                            colIx = System.Convert.ToInt32(adornment.XData);
                            rowIx = GraphicViewControl.ParseYBindingPath(stackingColumnSeries.YBindingPath);
                            // Only for IsAbc controls with a stacking column series are the
                            // indices swapped, so an adornment at XData 4 looks up the comment at
                            // row 4, column 0. The other series kinds keep row = path index and
                            // column = XData.
                            if (graphicViewControl.IsAbc)
                            {
                                rowIx = colIx;
                                colIx = 0;
                            }
                            isOk = true;
                        }
                        else if (stackingBarSeries != null)
                        {
                            colIx = System.Convert.ToInt32(adornment.XData);
                            rowIx = GraphicViewControl.ParseYBindingPath(stackingBarSeries.YBindingPath);
                            isOk = true;
                        }
                        else if (columnSeries != null)
                        {
                            colIx = System.Convert.ToInt32(adornment.XData);
                            rowIx = GraphicViewControl.ParseYBindingPath(columnSeries.YBindingPath);
                            isOk = true;
                        }
                        else if (barSeries != null)
                        {
                            colIx = System.Convert.ToInt32(adornment.XData);
                            rowIx = GraphicViewControl.ParseYBindingPath(barSeries.YBindingPath);
                            isOk = true;
                        }

                        if (isOk)
                        {
                            // Negative values turn red here, before any comment colour is
                            // considered.
                            if (graphicViewControl.GraphDef?.ShowNegativeValuesRed ?? false)
                            {
                                var hasNumValue = false;
                                double numValue = double.NaN;
                                // This checks the resolved value. It applies when that value is
                                // an adornment or a numeric string.
                                var dataLabel = valueVis as ChartAdornment;
                                if (dataLabel != null)
                                {
                                    numValue = dataLabel.YData;
                                    hasNumValue = true;
                                }
                                else if (valueVis is string)
                                {
                                    string strVisible = valueVis as string;
                                    if (!string.IsNullOrEmpty(strVisible))
                                        hasNumValue = double.TryParse(strVisible, out numValue);
                                }
                                if (hasNumValue && numValue < 0)
                                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                            }

                            // The comment colour is considered only when comment appearance is on
                            // and GetCommentStatic returns a non-empty comment for this row and
                            // column. A cell with no comment keeps the normal label colour.
                            if (!graphicViewControl.ShowCommentAppearance || string.IsNullOrEmpty(graphicViewControl.GetCommentStatic(rowIx, colIx)))
                                return graphicViewControl.DataLabelAppearanceForeColor.GetSolidColorBrushFromArgbColor();

                            // A missing or empty comment colour also falls back to the normal
                            // label colour.
                            if (graphicViewControl.DataCommentLabelAppearanceForeColor == null ||
                                (graphicViewControl.DataCommentLabelAppearanceForeColor?.isEmpty ?? true)
                                )
                                return graphicViewControl.DataLabelAppearanceForeColor.GetSolidColorBrushFromArgbColor();

                            return graphicViewControl.DataCommentLabelAppearanceForeColor.GetSolidColorBrushFromArgbColor();
                        }
                    }

                    // Adornments of unhandled series kinds and non-adornment values reach this
                    // line and get the normal label colour.
                    return graphicViewControl.DataLabelAppearanceForeColor.GetSolidColorBrushFromArgbColor();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
            return null;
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

    public class LabelCommentsIndicatorSingleConverter : IValueConverter
    {
        public object Convert(object valueIn, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl([valueIn], out object valueVis);
                // The comment border colour is shown only when the control turns comment
                // indicators on. Otherwise Transparent is returned, which also covers a missing
                // control.
                if (graphicViewControl != null && graphicViewControl.ShowCommentIndicatorAppearance)
                    return graphicViewControl.DataCommentLabelAppearanceBorderColor.GetSolidColorBrushFromArgbColor();
                return Brushes.Transparent;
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
                // ConvertBack returns the value unchanged.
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
