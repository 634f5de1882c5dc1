/*
 * Builds one Syncfusion chart series for a single data row and appends it to rtChart.Series,
 * picking the series class from the requested chart type. Every series binds X to ColCaption and Y
 * to the row-th entry of RowValues on each ColumnDataModel, so a caller adds one series per row by
 * passing that row's index. Colours follow a fixed order: general-settings colours for the row's
 * ColRowDefinition first, then, for bars only, a softened model when compCount exceeds 1, then the
 * one-time drill-down colour, then a colour kept in dictKeepColors for the member, then
 * customColors. Besides adding the series, a call may set rtGraphDef.HasGenSettingsElementColors,
 * fill in colRow.Element and clear drilldownColor, so calls for later rows see those changes.
 */
using SolriNia.WPF.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Syncfusion.Windows.Controls.Notification;
using System.Windows.Shapes;

namespace SolriNia.WPF.Graphic;

/// <summary>
/// Interaction logic for GraphicViewControl.xaml
/// </summary>
public partial class GraphicViewControl : UserControl, IGraphicViewControl
{
    #region range detail chart

    /// <summary>
    /// row must be a valid index into each ColumnDataModel.RowValues, and into rowCaptions wherever
    /// rowCaptions is indexed. rowCount only matters when it is 1, which enables the drill-down
    /// colour. rowsFormatString reaches every SetSeriesAdornmentsInfos call. compCount defaults to
    /// 1 and is read only by the two bar branches. isCombinationChart is read only by the spline
    /// branch.
    /// </summary>
    void AddSeriesToChart(EChartType chartTypeToAdd, ColRowDefinition colRow, StarDim rowDim, ObservableCollection<ColumnDataModel> ocColumnDataModel, List<string> rowCaptions, int row, int rowCount, string rowsFormatString, ChartColorModel customColors = null, int compCount = 1, bool isCombinationChart = false)
    {
        // The line, spline and step branches set this to the brush the series is finally drawn
        // with. They then pass it to SetSeriesAdornmentsInfos so the data labels share that
        // colour. The bar and stacking-area branches leave it null.
        Brush currSeriesBrush = null;
        // Computed once before the switch. When it holds at least one brush, it beats every other
        // colour source in each branch and sets rtGraphDef.HasGenSettingsElementColors to true. A
        // null result or an empty CustomBrushes falls through to the other sources.
        ChartColorModel customBrushes = GetChartColorModelFromGenSettings(colRow);

        // Derived from rtGraphDef.ChartType, the chart's overall type, not from chartTypeToAdd. In
        // a combination chart every bar series therefore uses the position of the main type. Only
        // the two bar branches read this value.
        Syncfusion.UI.Xaml.Charts.AdornmentsPosition dataLabelPosition = GetAdornmentsPosition(rtGraphDef.ChartType);

        switch (chartTypeToAdd)
        {

            // The three line variants share this one LineSeries branch and differ only in the dash
            // pattern set further down.
            case EChartType.Line:
            case EChartType.LineDashed:
            case EChartType.LineDotted:
                // Fills in the row's element when it is missing, using an id built from the
                // dimension's MasterId and ElementNumID. For example, MasterId 4 and ElementNumID
                // 17 give "4.17". The result is stored on colRow, so a later call with the same
                // ColRowDefinition skips the lookup. Without a row dimension or its elements,
                // Element stays null.
                if (colRow.Element == null && rowDim != null && rowDim.Elements != null)
                {
                    string eindex = string.Format("{0}.{1}", rowDim.DimId.MasterId, colRow.ElementNumID);
                    colRow.Element = rowDim.GetElementById(eindex);
                }
                LineSeries lineSeries = new LineSeries();
                lineSeries.ItemsSource = ocColumnDataModel;
                lineSeries.XBindingPath = "ColCaption";
                // Binds Y to the row-th slot of each column's RowValues. For row 2 the path is
                // RowValues[2], so every column contributes one point to this series.
                lineSeries.YBindingPath = $"RowValues[{row}]";
                // When rowCaptions is null, the label is left unset and a log line is written
                // instead. An empty list gives an empty label.
                if (rowCaptions != null)
                {
                    lineSeries.Label = rowCaptions != null && rowCaptions.Count > 0 ?
                        rowCaptions[row] : "";
                }
                else
                {
                    Logger.Log("DrawStandardChartAsync pmRowCaptions == null");
                }

                lineSeries.StrokeThickness = rtGraphDef.LineWidth;
                // The configured dash pattern applies only when both the chart and this series are
                // plain Line and both LineDottedWidth and LineDottedSpace are positive. Dotted and
                // dashed series never meet this test; they get the fixed patterns set just below.
                if (rtGraphDef.ChartType == EChartType.Line && chartTypeToAdd == EChartType.Line && rtGraphDef.LineDottedWidth > 0 && rtGraphDef.LineDottedSpace > 0)
                {
                    lineSeries.StrokeDashArray = new DoubleCollection() { rtGraphDef.LineDottedWidth, rtGraphDef.LineDottedSpace };
                }
                if (chartTypeToAdd == EChartType.LineDotted)
                {
                    lineSeries.StrokeDashArray = new DoubleCollection() { 1, 1 };
                }
                else if (chartTypeToAdd == EChartType.LineDashed)
                {
                    lineSeries.StrokeDashArray = new DoubleCollection() { 5, 2 };
                }
                lineSeries.LegendIcon = ChartLegendIcon.SeriesType;
                // The colour priority starts here. The first brush of the general-settings model
                // becomes currSeriesBrush, so the data labels take the same colour as the line.
                if (customBrushes != null && customBrushes.CustomBrushes.Count > 0)
                {
                    rtGraphDef.HasGenSettingsElementColors = true;
                    lineSeries.Palette = ChartColorPalette.Custom;
                    lineSeries.ColorModel = customBrushes;
                    currSeriesBrush = customBrushes.CustomBrushes[0];
                }
                else
                {
                    // This default brush colours the labels unless a drill-down or kept colour
                    // replaces it below. On the customColors path, the same GetSeriesBrush result
                    // is also added to the series' colour model.
                    currSeriesBrush = GetSeriesBrush(customColors, row);
                    // The drill-down colour applies only when exactly one row is drawn. It is used
                    // once: clearing drilldownColor stops a later series from taking it.
                    // drilldownColorSet is not changed here.
                    if (rtGraphDef.KeepColorsOnDrillDown && rowCount == 1 && drilldownColorSet)
                    {
                        lineSeries.Palette = ChartColorPalette.Custom;
                        lineSeries.ColorModel = new ChartColorModel();
                        lineSeries.ColorModel.CustomBrushes.Add(drilldownColor);
                        currSeriesBrush = drilldownColor;
                        drilldownColor = null;
                    }
                    else
                    {
                        lineSeries.ColorModel = new ChartColorModel();
                        // Kept colours are looked up by the string form of the row's MemIdTupel,
                        // and a hit switches the palette to Custom. Without a hit, the new
                        // ColorModel gets this row's customColors brush or stays empty, and
                        // Palette is not changed here.
                        string memId = GetMemIdString(colRow.MemIdTupel);
                        if (dictKeepColors.ContainsKey(memId))
                        {
                            lineSeries.Palette = ChartColorPalette.Custom;
                            dictKeepColors.TryGetValue(memId, out Brush keepBrush);
                            lineSeries.ColorModel.CustomBrushes.Add(keepBrush);
                            currSeriesBrush = keepBrush;
                        }
                        else if (customColors is not null)
                        {
                            if (customColors.CustomBrushes?.Count > 0)
                            {
                                lineSeries.ColorModel.CustomBrushes.Add(GetSeriesBrush(customColors, row));
                            }
                        }
                    }
                }
                // Line, spline and step series pass the chosen brush as the label colour argument,
                // placed Inner and Top. Bar series instead pass an ArgbColor as the last argument.
                lineSeries.AdornmentsInfo = SetSeriesAdornmentsInfos(rowsFormatString, Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Inner, Syncfusion.UI.Xaml.Charts.AdornmentsPosition.Top, true, currSeriesBrush, null);
                lineSeries.ShowTooltip = rtGraphDef.ShowTooltip;
                ChartTooltip.SetShowDuration(lineSeries, TooltipDuration);
                lineSeries.TooltipTemplate = TooltipDataTemplateFromXAML;
                rtChart.Series.Add(lineSeries);

                break;
            // StackingBarHorizontal is built as a StackingColumnSeries. The vertical, plain and
            // default bar types further down use StackingBarSeries.
            case EChartType.StackingBarHorizontal:
                StackingColumnSeries scsHorizontal = new StackingColumnSeries();
                scsHorizontal.ItemsSource = ocColumnDataModel;
                scsHorizontal.XBindingPath = "ColCaption";
                scsHorizontal.YBindingPath = $"RowValues[{row}]";
                scsHorizontal.Label = rowCaptions != null && rowCaptions.Count > 0 ?
                    rowCaptions[row] : "";
                scsHorizontal.SegmentSpacing = SetSeriesSegmentSpacing();

                // Data-label boldness follows the Bold flag of the chart's DataLabelAppearance
                // font.
                scsHorizontal.FontWeight = rtGraphDef.DataLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
                // Bars colour their data labels with an ArgbColor rather than a Brush. That is why
                // each brush chosen below is converted through StyleHelper.GetArgbColorFromBrush.
                ArgbColor adornmentColor = null;
                if (customBrushes != null && customBrushes.CustomBrushes.Count > 0)
                {
                    rtGraphDef.HasGenSettingsElementColors = true;
                    scsHorizontal.Palette = ChartColorPalette.Custom;
                    scsHorizontal.ColorModel = customBrushes;
                    adornmentColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(customBrushes.CustomBrushes[0]);
                }
                else
                {
                    // The default label colour comes from customColors for this row. It stays in
                    // place on the softened and customColors paths, and is replaced by the
                    // drill-down or kept colour when one of those is used.
                    adornmentColor = GetSeriesColor(customColors, row);
                    // When compCount is above 1, the row gets a softened colour model built from
                    // row, compCount and colRow, plus the chartLegendIconTemplate resource. In
                    // that case the drill-down and kept colours are not consulted. The as-cast
                    // gives a null template if the resource is missing or is not a DataTemplate.
                    if (compCount > 1)
                    {
                        scsHorizontal.Palette = ChartColorPalette.Custom;
                        scsHorizontal.ColorModel = GetSoftenChartColorModelFromRow(row, compCount, colRow);
                        scsHorizontal.LegendIconTemplate = Resources["chartLegendIconTemplate"] as DataTemplate;
                    }
                    else if (rtGraphDef.KeepColorsOnDrillDown && rowCount == 1 && drilldownColorSet)
                    {
                        scsHorizontal.Palette = ChartColorPalette.Custom;
                        scsHorizontal.ColorModel = new ChartColorModel();
                        scsHorizontal.ColorModel.CustomBrushes.Add(drilldownColor);
                        adornmentColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(drilldownColor);
                        drilldownColor = null;
                    }
                    else
                    {
                        scsHorizontal.ColorModel = new ChartColorModel();
                        string memId = GetMemIdString(colRow.MemIdTupel);
                        if (dictKeepColors.ContainsKey(memId))
                        {
                            scsHorizontal.Palette = ChartColorPalette.Custom;
                            dictKeepColors.TryGetValue(memId, out Brush keepBrush);
                            scsHorizontal.ColorModel.CustomBrushes.Add(keepBrush);
                            adornmentColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(keepBrush);
                        }
                        else if (customColors is not null)
                        {
                            if (customColors.CustomBrushes?.Count > 0)
                            {
                                scsHorizontal.ColorModel.CustomBrushes.Add(GetSeriesBrush(customColors, row));
                            }
                        }
                    }
                }

                // This is the largest absolute value in the row, passed on to size the labels. For
                // values -3, 2 and 1 it gives 3. With no columns it stays double.MinValue, and a
                // missing Value is skipped.
                double dataLabelValueMaxHorz = double.MinValue;
                foreach (ColumnDataModel cd in ocColumnDataModel)
                {
                    if (cd.RowValues[row] is double cellValue)
                    {
                        dataLabelValueMaxHorz = Math.Max(dataLabelValueMaxHorz, Math.Abs(cellValue));
                    }
                }
                // Labels are centred when the overall position is TopAndBottom; any other position
                // places them Outer.
                Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition dataLabelSide = (dataLabelPosition == AdornmentsPosition.TopAndBottom) ? Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Center : Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Outer;
                scsHorizontal.AdornmentsInfo = SetSeriesAdornmentsInfos(rowsFormatString, dataLabelSide, dataLabelPosition, false, null, adornmentColor);

                scsHorizontal.ShowTooltip = rtGraphDef.ShowTooltip;
                ChartTooltip.SetShowDuration(scsHorizontal, TooltipDuration);
                scsHorizontal.TooltipTemplate = TooltipDataTemplateFromXAML;
                rtChart.Series.Add(scsHorizontal);
                break;
            case EChartType.Spline:
                SplineSeries splineSeries = new SplineSeries();
                splineSeries.ItemsSource = ocColumnDataModel;
                splineSeries.XBindingPath = "ColCaption";
                splineSeries.YBindingPath = $"RowValues[{row}]";
                // This line indexes rowCaptions without the null or empty check used in the line
                // and bar branches. So rowCaptions must be non-null and hold an entry for row
                // here.
                splineSeries.Label = rowCaptions[row];
                splineSeries.StrokeThickness = rtGraphDef.LineWidth;
                // The series-type legend icon is set only for combination charts; otherwise the
                // series keeps its default legend icon.
                if (isCombinationChart)
                {
                    splineSeries.LegendIcon = ChartLegendIcon.SeriesType;
                }
                splineSeries.FontWeight = rtGraphDef.DataLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;

                // The configured dash pattern applies when the overall chart type is Spline and
                // both width and space are positive. Here chartTypeToAdd is not checked, because
                // this branch is reached only for Spline.
                if (rtGraphDef.ChartType == EChartType.Spline && rtGraphDef.LineDottedWidth > 0 && rtGraphDef.LineDottedSpace > 0)
                {
                    splineSeries.StrokeDashArray = new DoubleCollection() { rtGraphDef.LineDottedWidth, rtGraphDef.LineDottedSpace };
                }
                // Same element lookup as in the line branch, building the id as
                // MasterId.ElementNumID when a row dimension with elements is present.
                if (colRow.Element == null)
                {
                    if (rowDim?.Elements != null)
                    {
                        string eindex = string.Format("{0}.{1}", rowDim.DimId.MasterId, colRow.ElementNumID);
                        colRow.Element = rowDim.GetElementById(eindex);
                    }
                }
                if (customBrushes != null && customBrushes.CustomBrushes.Count > 0)
                {
                    rtGraphDef.HasGenSettingsElementColors = true;
                    splineSeries.Palette = ChartColorPalette.Custom;
                    splineSeries.ColorModel = customBrushes;
                    currSeriesBrush = customBrushes.CustomBrushes[0];
                }
                else
                {
                    // Same colour priority and brush tracking as the line branch: general
                    // settings, then the one-time drill-down colour, then the kept colour, then
                    // customColors.
                    currSeriesBrush = GetSeriesBrush(customColors, row);
                    if (rtGraphDef.KeepColorsOnDrillDown && rowCount == 1 && drilldownColorSet)
                    {
                        splineSeries.Palette = ChartColorPalette.Custom;
                        splineSeries.ColorModel = new ChartColorModel();
                        splineSeries.ColorModel.CustomBrushes.Add(drilldownColor);
                        currSeriesBrush = drilldownColor;
                        drilldownColor = null;
                    }
                    else
                    {
                        splineSeries.ColorModel = new ChartColorModel();
                        string memId = GetMemIdString(colRow.MemIdTupel);
                        if (dictKeepColors.ContainsKey(memId))
                        {
                            splineSeries.Palette = ChartColorPalette.Custom;
                            dictKeepColors.TryGetValue(memId, out Brush keepBrush);
                            splineSeries.ColorModel.CustomBrushes.Add(keepBrush);
                            currSeriesBrush = keepBrush;
                        }
                        else if (customColors is not null)
                        {
                            if (customColors.CustomBrushes?.Count > 0)
                            {
                                splineSeries.ColorModel.CustomBrushes.Add(GetSeriesBrush(customColors, row));
                            }
                        }
                    }
                }
                splineSeries.AdornmentsInfo = SetSeriesAdornmentsInfos(rowsFormatString, Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Inner, Syncfusion.UI.Xaml.Charts.AdornmentsPosition.Top, true, currSeriesBrush, null);

                splineSeries.ShowTooltip = rtGraphDef.ShowTooltip;
                ChartTooltip.SetShowDuration(splineSeries, TooltipDuration);
                splineSeries.TooltipTemplate = TooltipDataTemplateFromXAML;
                rtChart.Series.Add(splineSeries);
                break;
            case EChartType.StepArea:
                // StepArea is drawn as a StepLineSeries whose stroke thickness comes from
                // rtGraphDef.LineWidth.
                StepLineSeries stepLineSeries = new StepLineSeries();
                stepLineSeries.ItemsSource = ocColumnDataModel;
                stepLineSeries.XBindingPath = "ColCaption";
                stepLineSeries.YBindingPath = $"RowValues[{row}]";
                stepLineSeries.Label = rowCaptions != null && rowCaptions.Count > 0 ?
                    rowCaptions[row] : "";
                stepLineSeries.StrokeThickness = rtGraphDef.LineWidth;
                stepLineSeries.AdornmentsInfo = SetSeriesAdornmentsInfos(rowsFormatString, Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Inner, Syncfusion.UI.Xaml.Charts.AdornmentsPosition.Top, false, null);

                stepLineSeries.FontWeight = rtGraphDef.DataLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
                if (colRow.Element == null && rowDim != null && rowDim.Elements != null)
                {
                    string eindex = string.Format("{0}.{1}", rowDim.DimId.MasterId, colRow.ElementNumID);
                    colRow.Element = rowDim.GetElementById(eindex);
                }
                if (customBrushes != null && customBrushes.CustomBrushes.Count > 0)
                {
                    rtGraphDef.HasGenSettingsElementColors = true;
                    stepLineSeries.Palette = ChartColorPalette.Custom;
                    stepLineSeries.ColorModel = customBrushes;
                    currSeriesBrush = customBrushes.CustomBrushes[0];
                }
                else
                {
                    // As for lines, the label brush starts as this row's customColors brush and is
                    // overwritten by the drill-down or kept colour when either applies.
                    currSeriesBrush = GetSeriesBrush(customColors, row);
                    if (rtGraphDef.KeepColorsOnDrillDown && rowCount == 1 && drilldownColorSet)
                    {
                        stepLineSeries.Palette = ChartColorPalette.Custom;
                        stepLineSeries.ColorModel = new ChartColorModel();
                        stepLineSeries.ColorModel.CustomBrushes.Add(drilldownColor);
                        currSeriesBrush = drilldownColor;
                        drilldownColor = null;
                    }
                    else
                    {
                        stepLineSeries.ColorModel = new ChartColorModel();
                        string memId = GetMemIdString(colRow.MemIdTupel);
                        if (dictKeepColors.ContainsKey(memId))
                        {
                            stepLineSeries.Palette = ChartColorPalette.Custom;
                            dictKeepColors.TryGetValue(memId, out Brush keepBrush);
                            stepLineSeries.ColorModel.CustomBrushes.Add(keepBrush);
                            currSeriesBrush = keepBrush;
                        }
                        else if (customColors is not null)
                        {
                            if (customColors.CustomBrushes?.Count > 0)
                            {
                                stepLineSeries.ColorModel.CustomBrushes.Add(GetSeriesBrush(customColors, row));
                            }
                        }
                    }
                }
                stepLineSeries.AdornmentsInfo = SetSeriesAdornmentsInfos(rowsFormatString, Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Inner, Syncfusion.UI.Xaml.Charts.AdornmentsPosition.Top, true, currSeriesBrush, null);

                stepLineSeries.ShowTooltip = rtGraphDef.ShowTooltip;
                ChartTooltip.SetShowDuration(stepLineSeries, TooltipDuration);
                stepLineSeries.TooltipTemplate = TooltipDataTemplateFromXAML;
                rtChart.Series.Add(stepLineSeries);
                break;
            case EChartType.StackingArea:
                StackingAreaSeries stackingAreaSeries = new StackingAreaSeries();
                stackingAreaSeries.ItemsSource = ocColumnDataModel;
                stackingAreaSeries.XBindingPath = "ColCaption";
                stackingAreaSeries.YBindingPath = $"RowValues[{row}]";
                // As in the spline branch, rowCaptions is indexed directly here, so it must be
                // non-null and contain an entry for row.
                stackingAreaSeries.Label = rowCaptions[row];
                // The stacking area sets its data labels before any colour is chosen. It passes
                // rtGraphDef.ShowMarker as the flag and no brush or colour, so its labels do not
                // follow the series colour.
                stackingAreaSeries.AdornmentsInfo = SetSeriesAdornmentsInfos(rowsFormatString, Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Inner, Syncfusion.UI.Xaml.Charts.AdornmentsPosition.Top, rtGraphDef.ShowMarker, null, null);

                stackingAreaSeries.FontWeight = rtGraphDef.DataLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
                if (colRow.Element == null && rowDim != null && rowDim.Elements != null)
                {
                    string eindex = string.Format("{0}.{1}", rowDim.DimId.MasterId, colRow.ElementNumID);
                    colRow.Element = rowDim.GetElementById(eindex);
                }
                // Same colour priority as the other branches, but no brush is tracked for the
                // labels and there is no compCount path.
                if (customBrushes != null && customBrushes.CustomBrushes.Count > 0)
                {
                    rtGraphDef.HasGenSettingsElementColors = true;
                    stackingAreaSeries.Palette = ChartColorPalette.Custom;
                    stackingAreaSeries.ColorModel = customBrushes;
                }
                else
                {
                    // The drill-down colour is again consumed by nulling drilldownColor, so only
                    // the first single-row series after it is set receives it.
                    if (rtGraphDef.KeepColorsOnDrillDown && rowCount == 1 && drilldownColorSet)
                    {
                        stackingAreaSeries.Palette = ChartColorPalette.Custom;
                        stackingAreaSeries.ColorModel = new ChartColorModel();
                        stackingAreaSeries.ColorModel.CustomBrushes.Add(drilldownColor);
                        drilldownColor = null;
                    }
                    else
                    {
                        stackingAreaSeries.ColorModel = new ChartColorModel();
                        string memId = GetMemIdString(colRow.MemIdTupel);
                        if (dictKeepColors.ContainsKey(memId))
                        {
                            stackingAreaSeries.Palette = ChartColorPalette.Custom;
                            dictKeepColors.TryGetValue(memId, out Brush keepBrush);
                            stackingAreaSeries.ColorModel.CustomBrushes.Add(keepBrush);
                        }
                        else if (customColors is not null)
                        {
                            if (customColors.CustomBrushes?.Count > 0)
                            {
                                stackingAreaSeries.ColorModel.CustomBrushes.Add(GetSeriesBrush(customColors, row));
                            }
                        }
                    }
                }
                stackingAreaSeries.ShowTooltip = rtGraphDef.ShowTooltip;
                ChartTooltip.SetShowDuration(stackingAreaSeries, TooltipDuration);
                stackingAreaSeries.TooltipTemplate = TooltipDataTemplateFromXAML;
                rtChart.Series.Add(stackingAreaSeries);
                break;
            // Jitter, both explicit bar types and any chart type without its own case all end up
            // as a StackingBarSeries.
            case EChartType.Jitter:
            case EChartType.StackingBarVertical:
            case EChartType.Bar:
            default:
                StackingBarSeries sbs = new StackingBarSeries();
                sbs.ItemsSource = ocColumnDataModel;
                sbs.XBindingPath = "ColCaption";
                sbs.YBindingPath = $"RowValues[{row}]";
                sbs.Label = rowCaptions != null && rowCaptions.Count > 0 ?
                    rowCaptions[row] : "";
                sbs.SegmentSpacing = SetSeriesSegmentSpacing();
                sbs.FontWeight = rtGraphDef.DataLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
                ArgbColor adorColor = null;
                if (customBrushes != null && customBrushes.CustomBrushes.Count > 0)
                {
                    rtGraphDef.HasGenSettingsElementColors = true;
                    sbs.Palette = ChartColorPalette.Custom;
                    sbs.ColorModel = customBrushes;
                    adorColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(customBrushes.CustomBrushes[0]);
                }
                else
                {
                    adorColor = GetSeriesColor(customColors, row);
                    // As in the horizontal branch, a compCount above 1 takes the softened colour
                    // model and legend template and skips the drill-down and kept colours.
                    if (compCount > 1)
                    {
                        sbs.Palette = ChartColorPalette.Custom;
                        sbs.ColorModel = GetSoftenChartColorModelFromRow(row, compCount, colRow);
                        sbs.LegendIconTemplate = Resources["chartLegendIconTemplate"] as DataTemplate;
                    }
                    else if (rtGraphDef.KeepColorsOnDrillDown && rowCount == 1 && drilldownColorSet)
                    {
                        sbs.Palette = ChartColorPalette.Custom;
                        sbs.ColorModel = new ChartColorModel();
                        sbs.ColorModel.CustomBrushes.Add(drilldownColor);
                        adorColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(drilldownColor);
                        drilldownColor = null;
                    }
                    else
                    {
                        sbs.ColorModel = new ChartColorModel();
                        string memId = GetMemIdString(colRow.MemIdTupel);
                        if (dictKeepColors.ContainsKey(memId))
                        {
                            sbs.Palette = ChartColorPalette.Custom;
                            dictKeepColors.TryGetValue(memId, out Brush keepBrush);
                            sbs.ColorModel.CustomBrushes.Add(keepBrush);
                            adorColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(keepBrush);
                        }
                        else if (customColors is not null)
                        {
                            if (customColors.CustomBrushes?.Count > 0)
                            {
                                sbs.ColorModel.CustomBrushes.Add(GetSeriesBrush(customColors, row));
                            }
                        }
                    }
                }

                // Same rule as the horizontal branch: centred labels for TopAndBottom, Outer
                // labels for every other position.
                Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition barDataLabelSide = (dataLabelPosition == AdornmentsPosition.TopAndBottom) ? Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Center : Syncfusion.UI.Xaml.Charts.AdornmentsLabelPosition.Outer;
                sbs.AdornmentsInfo = SetSeriesAdornmentsInfos(rowsFormatString, barDataLabelSide, dataLabelPosition, false, null, adorColor);
                // In this branch the element lookup runs after the colours are chosen. So
                // GetChartColorModelFromGenSettings and GetSoftenChartColorModelFromRow see
                // colRow.Element as it was when the method was called.
                if (colRow.Element == null && rowDim != null && rowDim.Elements != null)
                {
                    string eindex = string.Format("{0}.{1}", rowDim.DimId.MasterId, colRow.ElementNumID);
                    colRow.Element = rowDim.GetElementById(eindex);
                }
                sbs.ShowTooltip = rtGraphDef.ShowTooltip;
                ChartTooltip.SetShowDuration(sbs, TooltipDuration);
                sbs.TooltipTemplate = TooltipDataTemplateFromXAML;
                // Each branch adds exactly one series. Calling once per row therefore leaves one
                // series per row in rtChart.Series, in call order.
                rtChart.Series.Add(sbs);
                break;
        }
    }
    #endregion
}
