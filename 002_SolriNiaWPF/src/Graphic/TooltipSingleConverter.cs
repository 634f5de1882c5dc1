/*
 * Build tooltip text for the segment under the pointer in column, bar, line, spline, area, pie,
 * pyramid, doughnut, funnel and sunburst charts. Convert gets the GraphicViewControl and the
 * segment through BindingHelper.GetGraphicViewControl. It formats the segment's number with the
 * control's FormatString and NumberFormatInfo, then tests the segment's type in a fixed chain
 * where each branch builds caption, series label and value. Most results then pass through
 * GetFormattedValWithUnit with the segment's series, and the four column and bar branches can add
 * a comment line through AppendComment. Exceptions are logged and give null, while an unknown
 * segment type is logged and gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Models;
using BelveRio.Helpers;
using PrinoVia.Helpers;

using CalvoVia.AllPower;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.SunburstChart;

using EChartType = CalvoVia.AllPower.EChartType;

namespace SolriNia.WPF.Graphic
{
    public class TooltipSingleConverter : IValueConverter
    {
        /// <summary>
        /// Appends the cell's comment only when GetCommentStatic returns a non-empty one; otherwise
        /// the tooltip comes back as given. The first index passed comes from ParseYBindingPath on
        /// the series' Y binding path and the second is the segment's XData, so XData 3 on path
        /// index 1 looks up (1, 3).
        /// </summary>
        private string AppendComment(GraphicViewControl graphicViewControlIn, string tooltip, string seriesYBindingPath,
            double segmentXData)
        {
            // add comment for selected cells
            var rowIx = System.Convert.ToInt32(segmentXData);
            var colIx = GraphicViewControl.ParseYBindingPath(seriesYBindingPath);
            // For IsAbc controls XData moves to the first position and the second becomes 0, so
            // XData 3 looks up (3, 0) whatever the path index.
            if (graphicViewControlIn.IsAbc)
            {
                colIx = rowIx;
                rowIx = 0;
            }
            var comm = graphicViewControlIn.GetCommentStatic(colIx, rowIx);
            if (!string.IsNullOrEmpty(comm))
                tooltip += "\nComment: " + comm;
            return tooltip;
        }



        public object Convert(object valueIn, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var graphicViewControl = BindingHelper.GetGraphicViewControl([valueIn], out object valueVis);
                // Without a control no branch runs and the tooltip is empty.
                if (graphicViewControl != null)
                {
                    // Comments are added only when the control allows them, names a comment cube
                    // and its chart type is Column or Bar.
                    bool hasComments = graphicViewControl.AllowComments && !string.IsNullOrEmpty(graphicViewControl.CommentCubeId) &&
                                       graphicViewControl.ChartType
                                           .IsAnyOf(EChartType.Column, EChartType.Bar);

                    var info = graphicViewControl.NumberFormatInfo;
                    // The group separator is emptied before any branch formats, so 1234.5 with
                    // format N2 shows as 1234.50 in every tooltip built below.
                    if (info != null && graphicViewControl.GraphDef.HideThousandSeparator)
                        info.NumberGroupSeparator = "";

                    // The four column and bar branches share one shape: caption from the
                    // ColumnDataModel item, series label, then the segment's YData, as in "Q1 -
                    // Sales : 1,250.00". Unit formatting follows, and then the comment line when
                    // hasComments holds. A null item leaves the caption blank.
                    if (valueVis is StackingColumnSegment stackingColumnSegment)
                    {
                        var series = stackingColumnSegment.Series as StackingColumnSeries;
                        double numValue = stackingColumnSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string colName = (stackingColumnSegment.Item as ColumnDataModel)?.ColCaption;
                        string seriesName = series?.Label;

                        string tooltip = $"{colName} - {seriesName} : {strValue}";
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        if (hasComments)
                            tooltip = AppendComment(graphicViewControl, tooltip, series.YBindingPath, stackingColumnSegment.XData);

                        return tooltip;
                    }
                    else if (valueVis is ColumnSegment columnSegment)
                    {
                        var series = columnSegment.Series as ColumnSeries;
                        double numValue = columnSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string colName = (columnSegment.Item as ColumnDataModel)?.ColCaption;
                        string seriesName = series?.Label;

                        string tooltip = $"{colName} - {seriesName} : {strValue}";
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        if (hasComments)
                            tooltip = AppendComment(graphicViewControl, tooltip, series.YBindingPath, columnSegment.XData);

                        return tooltip;
                    }
                    else if (valueVis is StackingBarSegment stackingBarSegment)
                    {
                        var series = stackingBarSegment.Series as StackingBarSeries;
                        double numValue = stackingBarSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string colName = (stackingBarSegment.Item as ColumnDataModel)?.ColCaption;
                        string seriesName = series?.Label;

                        string tooltip = $"{colName} - {seriesName} : {strValue}";
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        if (hasComments)
                            tooltip = AppendComment(graphicViewControl, tooltip, series.YBindingPath, stackingBarSegment.XData);

                        return tooltip;
                    }
                    else if (valueVis is BarSegment barSegment)
                    {
                        var series = barSegment.Series as BarSeries;
                        double numValue = barSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string colName = (barSegment.Item as ColumnDataModel)?.ColCaption;
                        string seriesName = series?.Label;

                        string tooltip = $"{colName} - {seriesName} : {strValue}";
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        if (hasComments)
                            tooltip = AppendComment(graphicViewControl, tooltip, series.YBindingPath, barSegment.XData);

                        return tooltip;
                    }
                    else if (valueVis is Syncfusion.UI.Xaml.Charts.LineSegment lineSegment)
                    {
                        var series = lineSegment.Series as LineSeries;
                        var rowData = lineSegment.Item as ColumnDataModel;
                        int rowIx = GraphicViewControl.ParseYBindingPath(series.YBindingPath);
                        // A negative index, an item that is not a ColumnDataModel or a missing
                        // value sends control to the fallback. The ?. with == true turns a null
                        // item into false instead of an exception.
                        if (rowIx >= 0 && rowData?.RowValues[rowIx].HasValue == true)
                        {
                            double numValue = (double)rowData.RowValues[rowIx];
                            string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                            string colName = (lineSegment.Item as ColumnDataModel)?.ColCaption;
                            string seriesName = series?.Label;

                            string tooltip = $"{colName} - {seriesName} : {strValue}";
                            tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                            return tooltip;
                        }
                        else
                        {
                            var colName = (lineSegment.Item as ColumnDataModel)?.ColCaption;
                            var seriesName = series?.Label;
                            // The fallback shows only "caption - series label", with no number and
                            // no unit formatting.
                            return colName + " - " + seriesName;
                        }
                    }
                    else if (valueVis is StepLineSegment stepLineSegment)
                    {
                        var series = stepLineSegment.Series as StepLineSeries;
                        var rowData = stepLineSegment.Item as ColumnDataModel;
                        var rowIx = GraphicViewControl.ParseYBindingPath(series.YBindingPath);
                        if (rowIx >= 0 && rowData?.RowValues[rowIx].HasValue == true)
                        {
                            double numValue = (double)rowData.RowValues[rowIx];
                            string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                            string colName = (stepLineSegment.Item as ColumnDataModel)?.ColCaption;
                            string seriesName = series?.Label;

                            string tooltip = $"{colName} - {seriesName} : {strValue}";
                            tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                            return tooltip;
                        }
                        else
                        {
                            var colName = (stepLineSegment.Item as ColumnDataModel)?.ColCaption;
                            return colName ?? "";
                        }
                    }
                    else if (valueVis is SplineSegment splineSegment)
                    {
                        var series = splineSegment.Series as SplineSeries;
                        // Spline segments report their Y1 value directly and never get a comment
                        // line.
                        double numValue = splineSegment.Y1;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string colName = (splineSegment.Item as ColumnDataModel)?.ColCaption;
                        string seriesName = series?.Label;

                        string tooltip = $"{colName} - {seriesName} : {strValue}";
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        return tooltip;
                    }
                    else if (valueVis is SplineAreaSegment splineAreaSegment)
                    {
                        // Spline areas follow the step-line rule: the RowValues value when
                        // present, otherwise the caption alone.
                        var series = splineAreaSegment.Series as SplineAreaSeries;
                        var rowData = splineAreaSegment.Item as ColumnDataModel;
                        var rowIx = GraphicViewControl.ParseYBindingPath(series.YBindingPath);
                        if (rowIx >= 0 && rowData?.RowValues[rowIx].HasValue == true)
                        {
                            double numValue = (double)rowData.RowValues[rowIx];
                            string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                            string colName = (splineAreaSegment.Item as ColumnDataModel)?.ColCaption;
                            string seriesName = series?.Label;

                            string tooltip = $"{colName} - {seriesName} : {strValue}";
                            tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                            return tooltip;
                        }
                        else
                        {
                            var colName = (splineAreaSegment.Item as ColumnDataModel)?.ColCaption;
                            return colName ?? "";
                        }
                    }
                    else if (valueVis is StackingAreaSegment stackingAreaSegment)
                    {
                        var series = stackingAreaSegment.Series as StackingAreaSeries;
                        // Stacking areas use the segment's YData with the column-style text,
                        // without any comment.
                        double numValue = stackingAreaSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string colName = (stackingAreaSegment.Item as ColumnDataModel)?.ColCaption;
                        string seriesName = series?.Label;

                        string tooltip = $"{colName} - {seriesName} : {strValue}";
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        return tooltip;
                    }
                    else if (valueVis is PieSegment pieSegment)
                    {
                        // The pie, pyramid, doughnut and funnel branches use the PieDataModel row
                        // caption and a "caption: value" text, such as "North: 42.00", before unit
                        // formatting.
                        var series = pieSegment.Series as PieSeries;
                        double numValue = pieSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string rowName = (pieSegment.Item as PieDataModel)?.RowCaption;

                        string tooltip = rowName + ": " + strValue;
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        return tooltip;
                    }
                    else if (valueVis is PyramidSegment pyramidSegment)
                    {
                        var series = pyramidSegment.Series as PyramidSeries;
                        double numValue = pyramidSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string rowName = (pyramidSegment.Item as PieDataModel)?.RowCaption;

                        string tooltip = rowName + ": " + strValue;
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        return tooltip;
                    }
                    else if (valueVis is DoughnutSegment doughnutSegment)
                    {
                        var series = doughnutSegment.Series as DoughnutSeries;
                        double numValue = doughnutSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string rowName = (doughnutSegment.Item as PieDataModel)?.RowCaption;

                        string tooltip = rowName + ": " + strValue;
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        return tooltip;
                    }
                    else if (valueVis is FunnelSegment funnelSegment)
                    {
                        var series = funnelSegment.Series as FunnelSeries;
                        double numValue = funnelSegment.YData;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        string rowName = (funnelSegment.Item as PieDataModel)?.RowCaption;

                        string tooltip = rowName + ": " + strValue;
                        tooltip = BindingHelper.GetFormattedValWithUnit(graphicViewControl, tooltip, series);

                        return tooltip;
                    }
                    else if (valueVis is SunburstSegment sunburstSegment)
                    {
                        // Sunburst tooltips skip unit formatting. Instead, when LabelFormatStrings
                        // is non-empty, its first entry follows the value after a space, so
                        // category "A" with Value 42, format N0 and entries ["kg"] gives "A: 42
                        // kg". A category that is not a string shows as empty.
                        double numValue = sunburstSegment.Value;
                        string strValue = numValue.ToString(graphicViewControl.FormatString, info);

                        var catName = sunburstSegment.Category as string;

                        if (graphicViewControl.LabelFormatStrings != null &&
                            graphicViewControl.LabelFormatStrings.Count > 0)
                            return catName + ": " + strValue + " " + graphicViewControl.LabelFormatStrings[0];

                        return catName + ": " + strValue;
                    }
                    else Logger.LogError($"TooltipConverter undefined for series segment {valueVis}");
                }

                return "";
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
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
