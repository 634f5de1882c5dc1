/*
 * Builds the text and brushes for Syncfusion chart tooltips and data labels as WPF multi-value
 * converters. Every converter first passes the bound values to
 * BindingHelper.GetGraphicViewControl, which returns the owning GraphicViewControl and puts the
 * bound chart item into outx. The converter then branches on the runtime type of outx, which is a
 * chart segment, a ChartAdornment or a plain string. Numbers are written with the control's
 * FormatString and NumberFormatInfo. Cell comments are looked up with GetCommentStatic, using a
 * row taken from the series' YBindingPath and a column taken from the segment's X value. Every
 * Convert logs any exception and returns null, and every ConvertBack returns the incoming value
 * wrapped in a one-element array.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using CalvoVia.AllPower;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using PrinoVia.Helpers;
using SolriNia.WPF.Models;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.SunburstChart;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Documents;
using BelveRio.Helpers;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Builds the tooltip text for the segment under the pointer, with one branch for each
    /// supported Syncfusion segment type, and adds the cell comment on column and bar charts.
    /// </summary>
    public class TooltipConverter : IMultiValueConverter
    {
        /// <summary>
        /// Adds the comment for one chart cell to a tooltip that is already formatted. The column
        /// comes from rounding segmentXData to an int; System.Convert.ToInt32 rounds halves to
        /// even, so 2.5 becomes 2. The row comes from ParseYBindingPath. For example, XData 3.0
        /// with a binding path that parses to row 2 looks up GetCommentStatic(2, 3). A null or
        /// empty comment leaves the tooltip unchanged.
        /// </summary>
        private string AppendComment(GraphicViewControl graphicViewControlIn, string tooltip, string seriesYBindingPath, double segmentXData)
        {
            int xColIndex = System.Convert.ToInt32(segmentXData);
            int yRowIndex = GraphicViewControl.ParseYBindingPath(seriesYBindingPath);
            // In IsAbc mode the X position is treated as the row and the column is fixed at 0. The
            // same XData 3.0 therefore reads GetCommentStatic(3, 0).
            if (graphicViewControlIn.IsAbc)
            {
                yRowIndex = xColIndex;
                xColIndex = 0;
            }
            string comment = graphicViewControlIn.GetCommentStatic(yRowIndex, xColIndex);
            if (!String.IsNullOrEmpty(comment))
            {
                try
                {
                    FlowDocument commentFlowDocument;
                    // A comment may be stored as XAML markup, so the code first tries to load it
                    // as a FlowDocument. The reader is disposed as soon as loading ends.
                    using (var commentReader = XmlReader.Create(new StringReader(comment)))
                    {
                        commentFlowDocument = XamlReader.Load(commentReader, true) as FlowDocument;
                    }
                    // The "as" cast gives null when the markup loads but its root is not a
                    // FlowDocument; the raw comment string is appended in that case.
                    if (commentFlowDocument != null)
                    {
                        // A TextRange spanning the whole document gives only its plain text, so
                        // the tooltip shows no markup or formatting.
                        TextRange textRange = new TextRange(commentFlowDocument.ContentStart, commentFlowDocument.ContentEnd);
                        string rtfText = textRange.Text;
                        tooltip = tooltip + "\nComment: " + rtfText;
                    }
                    else
                    {
                        tooltip = tooltip + "\nComment: " + comment;
                    }
                }
                catch (Exception parseEx) when (parseEx is XamlParseException || parseEx is XmlException)
                {
                    tooltip = tooltip + "\nComment: " + comment;
                }
                catch (Exception ex)
                {
                    PrinoVia.Helpers.Logger.Log("TooltipConverter exception = " + ex.Message);
                }
            }

            return tooltip;
        }
        /// <summary>
        /// Tests outx against each segment type in turn and returns from the first branch that
        /// matches, so the order of the checks decides which branch handles a segment. Every branch
        /// formats one value with the control's number settings.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The control is null when the bound values give no GraphicViewControl. The method
                // then skips every branch and returns an empty string.
                var graphicViewControlIn = BindingHelper.GetGraphicViewControl(values, out object outx);

                // A comment line is added only when comments are allowed, CommentCubeId is set and
                // the chart type is COLUMN or BAR. Only the stacking column, column, stacking bar
                // and bar branches check this flag.
                if (graphicViewControlIn != null)
                {
                    // comments
                    bool isCommentSupported = (graphicViewControlIn.AllowComments &&
                                              (!string.IsNullOrEmpty(graphicViewControlIn.CommentCubeId)) &&
                                                graphicViewControlIn.ChartType.IsAnyOf(EChartType.COLUMN, EChartType.BAR));


                    // StackingColumn
                    var stackingColumn = outx as StackingColumnSegment;
                    // The text is built as "ColCaption - Label : value". For example, YData 12.5
                    // with FormatString "0.00" gives "Q1 - Sales : 12.50". The string then goes
                    // through GetFormattedValWithUnit together with the series. If the item is not
                    // a ColumnDataModel, the caption part is empty.
                    if (stackingColumn != null)
                    {
                        StackingColumnSeries series = stackingColumn.Series as StackingColumnSeries;
                        double yData = stackingColumn.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = $"{(stackingColumn.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        // example: \nComment: comment for EXP - 10 hav
                        if (isCommentSupported)
                        {
                            // The comment is looked up with this series' binding path and the
                            // segment's XData, so each stacked part of a column finds its own
                            // cell.
                            yDataStrRet = AppendComment(graphicViewControlIn, yDataStrRet, series.YBindingPath, stackingColumn.XData);
                        }
                        return yDataStrRet;
                    }

                    // Column
                    var column = outx as ColumnSegment;
                    // Same text and comment handling as the stacking column branch, for plain
                    // column segments.
                    if (column != null)
                    {
                        ColumnSeries series = column.Series as ColumnSeries;
                        double yData = column.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = $"{(column.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        // example: \nComment: comment for EXP - 10 hav
                        if (isCommentSupported)
                        {
                            yDataStrRet = AppendComment(graphicViewControlIn, yDataStrRet, series.YBindingPath, column.XData);
                        }
                        return yDataStrRet;
                    }

                    // StackingBarSegment
                    var stackingBar = outx as StackingBarSegment;
                    // Stacking bar segments use the same caption, label and value layout.
                    if (stackingBar != null)
                    {
                        StackingBarSeries series = stackingBar.Series as StackingBarSeries;
                        double yData = stackingBar.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = $"{(stackingBar.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        // example: \nComment: comment for EXP - 10 hav
                        if (isCommentSupported)
                        {
                            yDataStrRet = AppendComment(graphicViewControlIn, yDataStrRet, series.YBindingPath, stackingBar.XData);
                        }
                        return yDataStrRet;
                    }

                    // Bar
                    var bar = outx as BarSegment;
                    // Plain bar segments use the same layout, followed by the optional comment.
                    if (bar != null)
                    {
                        BarSeries series = bar.Series as BarSeries;
                        double yData = bar.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = $"{(bar.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        // example: \nComment: comment for EXP - 10 hav
                        if (isCommentSupported)
                        {
                            yDataStrRet = AppendComment(graphicViewControlIn, yDataStrRet, series.YBindingPath, bar.XData);
                        }
                        return yDataStrRet;
                    }

                    // LineSegment
                    var lines = outx as Syncfusion.UI.Xaml.Charts.LineSegment;
                    // Line segments do not use a segment Y value here. The value is read from the
                    // item's RowValues at the row parsed from the series' YBindingPath.
                    if (lines != null)
                    {
                        LineSeries series = lines.Series as LineSeries;
                        var col = lines.Item as ColumnDataModel;
                        int rowOfValue = GraphicViewControl.ParseYBindingPath(series.YBindingPath);

                        // When the item is not a ColumnDataModel, col?.RowValues[...] is null and
                        // the code falls back. It also falls back when the parsed row is negative
                        // or that row's entry is null.
                        if (rowOfValue >= 0 && col?.RowValues[rowOfValue] != null)
                        {
                            double yData = (double)col.RowValues[rowOfValue].Value;
                            string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                            string yDataStrRet = $"{(lines.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                            yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                            return yDataStrRet;
                        }
                        // The fallback shows only the caption and series label, with no value.
                        return (lines.Item as ColumnDataModel)?.ColCaption + " - " + series?.Label;
                    }

                    // StepLineSegment
                    var stepLines = outx as StepLineSegment;
                    // Step line segments read their value from RowValues in the same way as line
                    // segments.
                    if (stepLines != null)
                    {
                        StepLineSeries series = stepLines.Series as StepLineSeries;
                        var col = stepLines.Item as ColumnDataModel;
                        int rowOfValue = GraphicViewControl.ParseYBindingPath(series.YBindingPath);
                        if (rowOfValue >= 0 && col?.RowValues[rowOfValue] != null)
                        {
                            double yData = (double)col.RowValues[rowOfValue].Value;
                            string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                            string yDataStrRet = $"{(stepLines.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                            yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                            return yDataStrRet;
                        }
                        // Unlike the line branch, the fallback here is the caption alone, or an
                        // empty string when the item has no ColumnDataModel.
                        return ((stepLines.Item as ColumnDataModel)?.ColCaption ?? "");
                    }

                    // SplineSegment
                    var spline = outx as SplineSegment;
                    // Spline segments take their value from Y1 instead of YData, and no comment or
                    // RowValues lookup is done.
                    if (spline != null)
                    {
                        SplineSeries series = spline.Series as SplineSeries;
                        double yData = spline.Y1;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = $"{(spline.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        return yDataStrRet;
                    }

                    // SplineAreaSegment
                    var splineArea = outx as SplineAreaSegment;
                    // Spline area segments take their value from RowValues, as line segments do.
                    // The fallback is the caption alone or an empty string.
                    if (splineArea != null)
                    {
                        SplineAreaSeries series = splineArea.Series as SplineAreaSeries;
                        var col = splineArea.Item as ColumnDataModel;
                        int rowOfValue = GraphicViewControl.ParseYBindingPath(series.YBindingPath);

                        if (rowOfValue >= 0 && col?.RowValues[rowOfValue] != null)
                        {
                            double yData = (double)col.RowValues[rowOfValue].Value;
                            string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                            string yDataStrRet = $"{(splineArea.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                            yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                            return yDataStrRet;
                        }
                        return (splineArea.Item as ColumnDataModel)?.ColCaption ?? "";
                    }

                    // StackingArea
                    var stackingArea = outx as StackingAreaSegment;
                    // Stacking area segments use the segment's YData directly and add no comment.
                    if (stackingArea != null)
                    {
                        StackingAreaSeries series = stackingArea.Series as StackingAreaSeries;
                        double yData = stackingArea.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = $"{(stackingArea.Item as ColumnDataModel)?.ColCaption} - {series?.Label} : {yDataStr}";
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        return yDataStrRet;
                    }

                    // Pie
                    var pie = outx as PieSegment;
                    // Pie-style charts use the "RowCaption: value" layout from PieDataModel and
                    // show no series label. For example, RowCaption "North" with YData 40 and
                    // format "0.00" gives "North: 40.00" before the unit step.
                    if (pie != null)
                    {
                        PieSeries series = pie.Series as PieSeries;
                        double yData = pie.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = (pie.Item as PieDataModel)?.RowCaption + ": " + yDataStr;
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        return yDataStrRet;
                    }

                    // Pyramid
                    var pyramid = outx as PyramidSegment;
                    // Pyramid segments use the same "RowCaption: value" layout as pie segments.
                    if (pyramid != null)
                    {
                        PyramidSeries series = pyramid.Series as PyramidSeries;
                        double yData = pyramid.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = (pyramid.Item as PieDataModel)?.RowCaption + ": " + yDataStr;
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        return yDataStrRet;
                    }

                    // Doughnut
                    var doughnut = outx as DoughnutSegment;
                    // Doughnut segments use the same "RowCaption: value" layout.
                    if (doughnut != null)
                    {
                        DoughnutSeries series = doughnut.Series as DoughnutSeries;
                        double yData = doughnut.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = (doughnut.Item as PieDataModel)?.RowCaption + ": " + yDataStr;
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        return yDataStrRet;
                    }

                    // Funnel
                    var funnel = outx as FunnelSegment;
                    // Funnel segments use the same "RowCaption: value" layout.
                    if (funnel != null)
                    {
                        FunnelSeries series = funnel.Series as FunnelSeries;
                        double yData = funnel.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        string yDataStrRet = (funnel.Item as PieDataModel)?.RowCaption + ": " + yDataStr;
                        yDataStrRet = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStrRet, series);

                        return yDataStrRet;
                    }

                    // Sunburst
                    var sunburst = outx as SunburstSegment;
                    // Sunburst segments do not go through GetFormattedValWithUnit. When
                    // LabelFormatStrings has entries, only the first is used as a suffix. For
                    // example, category "A", value 5, format "0" and a first entry "kg" give "A: 5
                    // kg".
                    if (sunburst != null)
                    {
                        double yData = sunburst.Value;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);

                        // The category is shown only if it is a string; any other type becomes
                        // null and leaves the text before the colon empty.
                        string catReal = (sunburst.Category as string);

                        if (graphicViewControlIn.LabelFormatStrings != null && graphicViewControlIn.LabelFormatStrings.Count > 0)
                        {
                            return $"{catReal}: {yDataStr} {graphicViewControlIn.LabelFormatStrings[0]}";
                        }
                        else
                        {
                            return catReal + ": " + yDataStr;
                        }
                    }
                    // Reached only when no branch matched; the unknown segment type is logged and
                    // the tooltip is empty.
                    Logger.LogError($"TooltipConverter undefined for series segment {outx}");
                }
                return "";
            }
            catch (Exception ex)
            {
                // Returning null, rather than an empty string, is the signal that conversion
                // failed.
                Logger.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// Pass-through that returns the value in an array with one element, whatever targetTypes
        /// holds.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                return new object[] { value };
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
        }
    }
    /// <summary>
    /// Produces data label text for adornments. The formatted value gets the LabelFormatStrings
    /// entry that matches the series' row, and string inputs are handed to BindingHelper.ValString.
    /// </summary>
    public class LabelCommentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControlIn = BindingHelper.GetGraphicViewControl(values, out object outx);
                // Goes on when there is a control or when the bound item is a string. The
                // adornment branch reads members of graphicViewControlIn.
                if (graphicViewControlIn != null || outx is string)
                {
                    ChartAdornment adornment = outx as ChartAdornment;
                    if (adornment != null)
                    {
                        double yData = adornment.YData;
                        // GetSeriesRowIndex gives the row of the adornment's series, and that row
                        // selects the suffix from LabelFormatStrings.
                        int rowIndexY = BindingHelper.GetSeriesRowIndex(adornment.Series);
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);

                        // The suffix is used only when the row is within the list and the entry is
                        // not empty. For example, row 1 with LabelFormatStrings ["", "%"] and
                        // YData 12.5 gives "12.50 %", while row 0 gives "12.50".
                        if (rowIndexY >= 0 && graphicViewControlIn.LabelFormatStrings.Count > rowIndexY && !String.IsNullOrEmpty(graphicViewControlIn.LabelFormatStrings[rowIndexY]))
                        {
                            return yDataStr + " " + graphicViewControlIn.LabelFormatStrings[rowIndexY];
                        }
                        else
                        {
                            return yDataStr;
                        }
                    }
                    else if (outx is string)
                    {
                        string strOut = outx as string;

                        // Empty or null strings become an empty label, without calling ValString.
                        if (String.IsNullOrEmpty(strOut))
                        {
                            return "";
                        }

                        return BindingHelper.ValString(strOut, graphicViewControlIn);
                    }
                    // Any other item type is returned unchanged for WPF to display.
                    return outx;
                }
                // Reached when there is no control and the item is not a string.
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
                return new object[] { value };
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
        }
    }

    /// <summary>
    /// Produces standard data label text. Adornment values get the series unit and, on rotated
    /// labels, side padding; single numeric words are reformatted with the control's number format.
    /// </summary>
    public class StandardLabelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControlIn = BindingHelper.GetGraphicViewControl(values, out object outx);
                if (graphicViewControlIn != null || outx is string)
                {
                    ChartAdornment adornment = outx as ChartAdornment;
                    if (adornment != null)
                    {
                        double yData = adornment.YData;
                        string yDataStr = yData.ToString(graphicViewControlIn.FormatString, graphicViewControlIn.NumberFormatInfo);
                        // The unit is applied before any padding, so the padding wraps the whole
                        // text, unit included.
                        yDataStr = BindingHelper.GetFormattedValWithUnit(graphicViewControlIn, yDataStr, adornment.Series);

                        // Padding applies only when labels are rotated, either by the runtime
                        // auto-rotate flag or by GraphDef, on COLUMN charts whose series is marked
                        // as a sum series.
                        if (graphicViewControlIn.rtAutoRotateDataPointLabels || graphicViewControlIn.GraphDef.RotateDataPointLabels)
                        {
                            if ((graphicViewControlIn.GraphDef.ChartType == EChartType.COLUMN) && ChartSeriesAttachedProperties.GetIsSumSeries(adornment.Series))
                            {
                                // Negative values get six trailing spaces and all others get four
                                // leading spaces. For example, -3 with "0.00" gives "-3.00"
                                // followed by six spaces.
                                if (yData < 0)
                                {
                                    yDataStr = yDataStr + "      ";
                                }
                                else
                                {
                                    yDataStr = "    " + yDataStr;
                                }
                            }
                        }
                        return yDataStr;
                    }
                    else if (outx is string)
                    {
                        string strOut = outx as string;

                        if (String.IsNullOrEmpty(strOut))
                        {
                            return "";
                        }
                        else
                        {
                            // Splitting on single spaces counts words, so only a string with no
                            // space at all is tried as a number.
                            int wordCount = strOut.Split(' ').Length;
                            if (wordCount == 1)
                            {
                                // double.TryParse uses the current culture. With a control, "7"
                                // and format "0.00" give "7.00". Without a control the original
                                // string is returned. Strings that are not numbers, or that
                                // contain spaces, fall through to return outx unchanged.
                                if (double.TryParse(strOut, out double val))
                                    return (graphicViewControlIn != null) ? val.ToString(graphicViewControlIn.FormatString,
                                           graphicViewControlIn.NumberFormatInfo) : strOut;
                            }
                        }
                    }
                    return outx;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
            // Reached only when there is no control and the item is not a string.
            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                return new object[] { value };
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
        }
    }

    /// <summary>
    /// Picks the foreground brush for data labels. When enabled, negative values are red; after
    /// that comes either a fixed configured color or the adornment's own foreground.
    /// </summary>
    public class LabelForegroundConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControlIn = BindingHelper.GetGraphicViewControl(values, out object outx);
                if (graphicViewControlIn != null)
                {
                    var adornment = outx as ChartAdornment;
                    // The red check runs only when GraphDef is present and ShowNegativeValuesRed
                    // is true; a null GraphDef counts as false.
                    if (graphicViewControlIn.GraphDef?.ShowNegativeValuesRed == true)
                    {
                        bool parse = false;
                        // The value starts as NaN, and NaN < 0 is false, so an item that gives no
                        // number never turns red.
                        double value = double.NaN;

                        if (adornment is ChartAdornment)
                        {
                            value = adornment.YData;
                            parse = true;
                        }
                        else if (outx is string)
                        {
                            string str = outx as string;

                            if (!String.IsNullOrEmpty(str))
                            {
                                // TryParse sets parse to false for text that is not a number, so
                                // such labels keep the normal color.
                                parse = double.TryParse(str, out value);
                            }
                        }
                        if (parse && value < 0)
                        {
                            return new SolidColorBrush(Colors.Red);
                        }
                    }

                    // With fixed point colors, the converter parameter picks the sum-label color
                    // or the data-label color. The (string) cast throws for a parameter that is
                    // not a string, and the catch block then returns null.
                    if (graphicViewControlIn.GraphDef?.UseFixedPointColor == true)
                    {
                        if ((string)parameter == "DoSum") // convertParameter
                        {
                            return StyleHelper.GetSolidColorBrushFromArgbColor(graphicViewControlIn.DataSumLabelAppearanceForeColor);
                        }
                        else
                        {
                            return StyleHelper.GetSolidColorBrushFromArgbColor(graphicViewControlIn.DataLabelAppearanceForeColor);
                        }
                    }
                    else
                    {
                        // Without fixed colors the adornment keeps its own Foreground.
                        // Non-adornment items use the control's default label foreground.
                        if (adornment != null)
                        {
                            return adornment.Foreground;
                        }
                        else
                        {
                            return GraphicViewControl.DefaultLabelFontForeground;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
            // Reached only when no GraphicViewControl was found.
            return null;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                return new object[] { value };
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
        }
    }

    /// <summary>
    /// Picks the label foreground for column and bar adornments so that commented cells can be
    /// shown in a separate comment color. Negative values are shown in red first, when that is
    /// enabled.
    /// </summary>
    public class LabelCommentsForegroundConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControlIn = BindingHelper.GetGraphicViewControl(values, out object outx);
                if (graphicViewControlIn != null)
                {
                    if (outx is ChartAdornment)
                    {
                        ChartAdornment adornment = outx as ChartAdornment;

                        // Only one of these casts is used. The if/else chain below takes the first
                        // non-null one in the order stacking column, stacking bar, column, bar.
                        StackingColumnSeries stackingSeriesX = adornment.Series as StackingColumnSeries;

                        StackingBarSeries stackingBarSeriesX = adornment.Series as StackingBarSeries;

                        ColumnSeries columnSeries = adornment.Series as ColumnSeries;

                        BarSeries barSeries = adornment.Series as BarSeries;

                        int xColumn = -1;
                        int yRow = -1;
                        bool found = false;
                        // Only the stacking column series applies the IsAbc swap of row and
                        // column. The other three series types always look up the comment at (row
                        // from binding path, column from XData).
                        if (stackingSeriesX != null)
                        {
                            xColumn = System.Convert.ToInt32(adornment.XData);
                            yRow = GraphicViewControl.ParseYBindingPath(stackingSeriesX.YBindingPath);
                            if (graphicViewControlIn.IsAbc)
                            {
                                yRow = xColumn;
                                xColumn = 0;
                            }
                            found = true;
                        }
                        else if (stackingBarSeriesX != null)
                        {
                            xColumn = System.Convert.ToInt32(adornment.XData);
                            yRow = GraphicViewControl.ParseYBindingPath(stackingBarSeriesX.YBindingPath);
                            found = true;
                        }
                        else if (columnSeries != null)
                        {
                            xColumn = System.Convert.ToInt32(adornment.XData);
                            yRow = GraphicViewControl.ParseYBindingPath(columnSeries.YBindingPath);
                            found = true;
                        }
                        else if (barSeries != null)
                        {
                            xColumn = System.Convert.ToInt32(adornment.XData);
                            yRow = GraphicViewControl.ParseYBindingPath(barSeries.YBindingPath);
                            found = true;
                        }

                        // Adornments of any other series type skip to the default data label color
                        // at the end.
                        if (found)
                        {
                            if (graphicViewControlIn.GraphDef?.ShowNegativeValuesRed == true)
                            {
                                bool isValueFound = false;
                                double value = double.NaN;

                                // The negative check reads the first bound value, values[0], and
                                // does not use outx. That value is used as a number only if it is
                                // an adornment or a string that parses.
                                ChartAdornment adornmentFirstValue = values[0] as ChartAdornment;
                                if (adornmentFirstValue != null)
                                {
                                    value = adornmentFirstValue.YData;
                                    isValueFound = true;
                                }
                                else if (values[0] is string)
                                {
                                    string str = values[0] as string;

                                    if (!String.IsNullOrEmpty(str))
                                    {
                                        isValueFound = double.TryParse(str, out value);
                                    }
                                }
                                if (isValueFound && value < 0)
                                {
                                    return new SolidColorBrush(Colors.Red);
                                }
                            }
                            // The data label color is used when comment appearance is off or the
                            // cell has no comment. The comment color is used only when it is set
                            // and not empty.
                            if ((!graphicViewControlIn.ShowCommentAppearance) || (String.IsNullOrEmpty(graphicViewControlIn.GetCommentStatic(yRow, xColumn))))
                            {
                                return StyleHelper.GetSolidColorBrushFromArgbColor(graphicViewControlIn.DataLabelAppearanceForeColor);
                            }
                            // A null color, or one whose isEmpty flag is set, falls back to the
                            // data label color.
                            if ((graphicViewControlIn.DataCommentLabelAppearanceForeColor == null) || (graphicViewControlIn.DataCommentLabelAppearanceForeColor?.isEmpty ?? false))
                            {
                                return StyleHelper.GetSolidColorBrushFromArgbColor(graphicViewControlIn.DataLabelAppearanceForeColor);
                            }
                            else
                            {
                                return StyleHelper.GetSolidColorBrushFromArgbColor(graphicViewControlIn.DataCommentLabelAppearanceForeColor);
                            }
                        }
                    }

                    // Default for every adornment that does not match, and for items that are not
                    // adornments, when a control exists.
                    return StyleHelper.GetSolidColorBrushFromArgbColor(graphicViewControlIn.DataLabelAppearanceForeColor);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
            // Reached only when no GraphicViewControl was found.
            return null;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                return new object[] { value };
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
        }
    }

    /// <summary>
    /// Gives the border brush for comment indicators. When indicator appearance is on, the
    /// configured border color is used; otherwise the brush is transparent. The bound item and
    /// whether a comment exists are not checked here.
    /// </summary>
    public class LabelCommentsIndicatorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControlIn = BindingHelper.GetGraphicViewControl(values, out object outx);

                if (graphicViewControlIn != null)
                {
                    if (graphicViewControlIn.ShowCommentIndicatorAppearance)
                    {
                        return StyleHelper.GetSolidColorBrushFromArgbColor(graphicViewControlIn.DataCommentLabelAppearanceBorderColor);
                    }
                }
                // A missing control also gives a transparent brush and not null.
                return Brushes.Transparent;
                }
            catch (Exception ex)
            {
                // After an exception is logged, the code falls through to the final return null.
                Logger.Log(ex);
            }
            return null;
        }
        /// <summary>
        /// Pass-through that returns the value as the only element, and null only if wrapping it
        /// fails.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            try
            {
                return new object[] { value };
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            return null;
        }
    }
}
