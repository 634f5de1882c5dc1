/*
 * Builds one circular or funnel-style Syncfusion series in rtChart from the pie data rows and
 * wires it to the control's click, tooltip, label and legend settings. BindPieChart first resets
 * the chart: header, annotations, tooltip behaviour, series, and an optional column caption
 * shifted away from the legend. It adds a header note when the data is all zero or mixes signs,
 * then builds one shared label template. It then creates a pie, doughnut, pyramid or funnel series
 * depending on the configured type, choosing its palette from custom colours, the stored
 * drill-down colour or the default palette. After awaiting metadata for the main row dimension, it
 * resolves missing row elements, may replace the series colours with per-row brushes, and rebuilds
 * the legend.
 */
#region using

using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Models;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
#endregion


// ReSharper disable once CheckNamespace
namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Diagrammansicht als View_Class verwenden,
    /// dabei machen wir uns die bereits implementierten Klassen aus der ContentQ-Legacy zunutze
    /// </summary>
    
    public partial class GraphicViewControl : UserControl, IGraphicViewControl, IDisposable
    {

        #region Global declarations




        /// <summary>
        /// Any exception from the body is logged and swallowed, so the returned task completes
        /// normally even when the chart is only partly built.
        /// </summary>
        private async Task BindPieChart(AllPowerResult pmAllPowerResult,
                            ObservableCollection<PieDataModel> pmOcPieData,
                            List<string> pmRowCaptions)
        {
            ChartColorModel sfDoughnutColorModel = null;
            try
            {
                // graphDef comes from the result passed in, while most settings below are read
                // from the rtGraphDef field; the doughnut, pyramid and funnel branches read their
                // coefficients from graphDef.
                PresGraphDef graphDef = pmAllPowerResult.GraphDef;
                sfDoughnutColorModel = null;
                rtChart.Header = "";
                rtChart.AllowDrop = false;
                if (rtChart.Annotations != null)
                {
                    rtChart.Annotations.Clear();
                }

                ChartTooltipBehavior tooltipBehavior = new ChartTooltipBehavior() {  Position = TooltipPosition.Pointer };
                tooltipBehavior.Style = Resources["TooltipStyle"] as Style;
                rtChart.Behaviors.Add(tooltipBehavior);

                // Removing the handler before adding it keeps a single subscription however often
                // the chart is rebound; preview charts get no mouse handler.
                if (!isPreview)
                {
                    rtChart.MouseDown -= OnChart_MouseDown;
                    rtChart.MouseDown += OnChart_MouseDown;
                }

                ClearChartSeries();
                tbChartHeader.Visibility = rtGraphDef.SunburstShowColumnDim ? Visibility.Visible : Visibility.Collapsed;
                if (rtGraphDef.SunburstShowColumnDim)
                {
                    // Cols[0] assumes the dataset has at least one column; a null caption shows as
                    // an empty header.
                    tbChartHeader.Text = pmAllPowerResult.StarDataset.Cols[0].Caption ?? "";
                    // The header is shifted by the legend's measured width, away from the legend:
                    // a 120-wide legend on the right gives a left margin of -120, and on the left
                    // gives +120. While the legend has not been measured yet (width 0), the margin
                    // from the previous binding stays. If Legend is not a ChartLegend, the cast
                    // throws and the outer catch logs it.
                    double legendWidth = ((ChartLegend)rtChart.Legend).ActualWidth;
                    if (legendWidth > 0d)
                    {
                        if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.dockareaRight)
                        {
                            tbChartHeader.Margin = new Thickness(-legendWidth, 0, 0, 0);
                        }
                        else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.dockareaLeft)
                        {
                            tbChartHeader.Margin = new Thickness(legendWidth, 0, 0, 0);
                        }
                        else
                        {
                            
                            tbChartHeader.Margin = new Thickness(0);
                        }
                    }
                }

                //Message for EmptyData or MixedData
                {
                    // Zero values count as neither positive nor negative, so noData stays true for
                    // an empty collection or one holding only zeros. Example: values {3, 0, -2}
                    // set both sign flags and add the MixedData note, while {0, 0} adds NoData.
                    bool noData = true;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    foreach (PieDataModel singlePieDataModel in pmOcPieData)
                    {
                        if (singlePieDataModel.RowValue > 0D)
                        {
                            noData = false;
                            hasPositive = true;
                        }

                        if (singlePieDataModel.RowValue < 0D)
                        {
                            noData = false;
                            hasNegative = true;
                        }
                    }

                    if (noData)
                    {
                        // The header was reset to an empty string above, so the note ends up on
                        // its own line under an otherwise empty header.
                        rtChart.Header = rtChart.Header?.ToString() + " \n" + "NoData".GetLocalized();
                    }
                    else if (hasPositive && hasNegative)
                    {
                        rtChart.Header = rtChart.Header?.ToString() + " \n" + "MixedData".GetLocalized();
                    }
                }

                //customized Label Template


                var labelTemplate = new ChartAdornmentInfo
                {
                    ShowConnectorLine = !rtGraphDef.HideConnectorLine && !rtGraphDef.PieLabelsInside
                };

                // Connector lines are shown only when they are not hidden and labels sit outside
                // the slices, because labels drawn inside need no connector.
                labelTemplate.ConnectorRotationAngle = 0;

                // The pyramid label template is used only when connector lines are shown on a
                // pyramid chart; every other case gets the pie template.
                if (labelTemplate.ShowConnectorLine && rtGraphDef.ChartType == EChartType.GraficPyramideFunnel)
                {
                    labelTemplate.LabelTemplate = Resources["LabelTemplatePyramid"] as DataTemplate;
                }
                else
                {
                    labelTemplate.LabelTemplate = Resources["LabelTemplatePie"] as DataTemplate;
                }

                labelTemplate.LabelPosition = AdornmentsLabelPosition.Inner;
                labelTemplate.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                labelTemplate.HorizontalAlignment = HorizontalAlignment.Left;
                labelTemplate.VerticalAlignment = VerticalAlignment.Center;
                labelTemplate.ShowLabel = true;
                labelTemplate.SegmentLabelFormat = FormatString;
                labelTemplate.UseSeriesPalette = true;
                labelTemplate.ConnectorHeight = 30;
                labelTemplate.SymbolWidth = 12;
                labelTemplate.SegmentLabelContent = LabelContent.LabelContentPath;

                
                // Labels default to black and take the configured fore colour only when
                // UseFixedPointColor is set; SetLabelAppearanceForConverters runs after this
                // choice.
                DataLabelAppearanceForeColor = StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
                if (rtGraphDef.UseFixedPointColor)
                {
                    DataLabelAppearanceForeColor = rtGraphDef.DataLabelAppearance.ForeColor;
                }

                SetLabelAppearanceForConverters();

                // This later assignment overrides the width of 12 set above, so every series gets
                // a symbol width of 1.
                labelTemplate.SymbolWidth = 1;

                // A radar setting in ChartTypeUwp takes precedence over ChartType; if the
                // resulting type matches none of the four branches below, no series is added.
                var rtUsedChartType = rtGraphDef.ChartTypeUwp == EChartType.GraficRadar ? EChartType.GraficRadar : rtGraphDef.ChartType;

                if (rtUsedChartType == EChartType.GraficPie)
                {
                    // INTERACTIVE PIE CHART
                    labelTemplate.SymbolWidth = 1;

                    // The coefficient is stored as a percentage, so a setting of 80 gives a
                    // PieCoefficient of 0.8.
                    PieSeriesExt series1 = new PieSeriesExt
                    {
                        ItemsSource = pmOcPieData,
                        XBindingPath = "RowCaption",
                        YBindingPath = "RowValue",
                        ConnectorType = ConnectorMode.Line,
                        PieCoefficient = rtGraphDef.SfDoughnutCoeffizient / 100d,
                        EnableSmartLabels = true,
                        ShowEmptyPoints = true,
                        ExplodeAll = false
                    };

                    series1.MouseDown += OnChartPieSeries_MouseDownAsync;

                    // First explodes slice 0 and Last explodes the final slice; with an empty
                    // collection, Last yields an index of -1. All explodes every slice, and any
                    // other mode explodes none.
                    switch (rtGraphDef.PieExplodeType)
                    {
                        case (PresGraphDef.ExplodingMode.First):
                            series1.ExplodeIndex = 0;
                            break;
                        case (PresGraphDef.ExplodingMode.Last):
                            series1.ExplodeIndex = pmOcPieData.Count - 1;
                            break;
                        case (PresGraphDef.ExplodingMode.All):
                            series1.ExplodeAll = true;
                            break;
                    }

                    series1.LabelPosition = rtGraphDef.PieLabelsInside? CircularSeriesLabelPosition.Inside: CircularSeriesLabelPosition.Outside;

                    // GetCustomColors returns any configured brushes and also supplies a fallback
                    // palette through the out parameter; the fallback palette is used only when no
                    // custom brush exists.
                    ChartColorPalette palette;
                    ChartColorModel customColors = GetCustomColors(out palette);

                    if (customColors.CustomBrushes.Count > 0)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = customColors;
                    }
                    else
                    {
                        series1.Palette = palette;
                    }

                    // After a drill-down that leaves a single slice, that slice keeps the stored
                    // colour. Clearing drilldownColor afterwards makes this one-shot: the next
                    // binding uses the normal palette again.
                    if (rtGraphDef.KeepColorsOnDrillDown && pmOcPieData.Count == 1 && drilldownColor != null)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = new ChartColorModel();
                        series1.ColorModel.CustomBrushes.Add(drilldownColor);

                        drilldownColor = null;
                    }

                    // Without data point labels, no adornment info is attached, and the label
                    // template built above goes unused for this series.
                    if (rtGraphDef.ShowDataPointLabels)
                    {
                        series1.AdornmentsInfo = labelTemplate;
                    }

                    series1.ShowTooltip = rtGraphDef.ShowTooltip;
                    ChartTooltip.SetShowDuration(series1, TooltipDuration);
                    series1.TooltipTemplate = TooltipDataTemplateFromXAML;
                    series1.LegendIcon = ChartLegendIcon.SeriesType;

                    // This branch ends with the pie series added to the chart.
                    rtChart.Series.Add(series1);
                }
                else if (rtUsedChartType == EChartType.GraficDonut)
                {
                    // DOUGHNUT CHART

                    DoughnutSeries series1 = new DoughnutSeries
                    {
                        ItemsSource = pmOcPieData,
                        XBindingPath = "RowCaption",
                        YBindingPath = "RowValue",
                        Label = pmRowCaptions[0]
                    };

                    // The doughnut, pyramid and funnel branches set Label from pmRowCaptions[0],
                    // so they expect at least one row caption.
                    series1.MouseDown += OnChartPieSeries_MouseDownAsync;

                    series1.ConnectorType = ConnectorMode.Bezier;
                    series1.ConnectorLinePosition = ConnectorLinePosition.Auto;

                    // A zero hole size is replaced by 75 and written back into graphDef, so the
                    // default persists for later bindings.
                    if (graphDef.SfDoughnutCoeffizient == 0)
                    {
                        graphDef.SfDoughnutCoeffizient = 75;
                    }

                    // The setting is inverted: 75 gives a DoughnutCoefficient of 0.25 and 40 gives
                    // 0.6.
                    series1.DoughnutCoefficient = (100d - graphDef.SfDoughnutCoeffizient) / 100d;
                    series1.EnableSmartLabels = true;
                    series1.LabelPosition = CircularSeriesLabelPosition.Outside;

                    ChartColorPalette palette;
                    ChartColorModel customColors = GetCustomColors(out palette);

                    if (customColors.CustomBrushes.Count > 0)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = customColors;
                    }
                    else
                    {
                        series1.Palette = palette;
                    }

                    if (rtGraphDef.KeepColorsOnDrillDown && pmOcPieData.Count == 1 && drilldownColor != null)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = new ChartColorModel();
                        series1.ColorModel.CustomBrushes.Add(drilldownColor);

                        drilldownColor = null;
                    }

                    if (rtGraphDef.ShowDataPointLabels)
                    {
                        series1.AdornmentsInfo = labelTemplate;
                    }

                    series1.ShowTooltip = rtGraphDef.ShowTooltip;
                    ChartTooltip.SetShowDuration(series1, TooltipDuration);
                    series1.TooltipTemplate = TooltipDataTemplateFromXAML;
                    series1.LegendIcon = ChartLegendIcon.SeriesType;

                    // This branch ends with the doughnut series added to the chart.
                    rtChart.Series.Add(series1);
                }
                else if (rtUsedChartType == EChartType.GraficPyramideFunnel)
                {
                    //PYRAMID
                    PyramidSeries series1 = new PyramidSeries
                    {
                        ItemsSource = pmOcPieData,
                        XBindingPath = "RowCaption",
                        YBindingPath = "RowValue",
                        Label = pmRowCaptions[0],
                        GapRatio = graphDef.SfGapRatio / 100d
                    };

                    // GapRatio is also read as a percentage, so a gap setting of 10 becomes 0.1.
                    series1.MouseDown += OnChartPieSeries_MouseDownAsync;

                    ChartColorPalette palette;
                    ChartColorModel customColors = GetCustomColors(out palette);

                    if (customColors.CustomBrushes.Count > 0)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = customColors;
                    }
                    else
                    {
                        series1.Palette = palette;
                    }

                    if (rtGraphDef.KeepColorsOnDrillDown && pmOcPieData.Count == 1 && drilldownColor != null)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = new ChartColorModel();
                        series1.ColorModel.CustomBrushes.Add(drilldownColor);

                        drilldownColor = null;
                    }

                    if (rtGraphDef.ShowDataPointLabels)
                    {
                        series1.AdornmentsInfo = labelTemplate;
                    }

                    series1.ShowTooltip = rtGraphDef.ShowTooltip;
                    ChartTooltip.SetShowDuration(series1, TooltipDuration);
                    series1.TooltipTemplate = TooltipDataTemplateFromXAML;
                    series1.LegendIcon = ChartLegendIcon.SeriesType;

                    // This branch ends with the pyramid series added to the chart.
                    rtChart.Series.Add(series1);
                }
                else if (rtUsedChartType == EChartType.GraficRadar)
                {
                    // The radar branch draws a FunnelSeries, using the same percentage gap ratio
                    // as the pyramid branch.
                    FunnelSeries series1 = new FunnelSeries
                    {
                        ItemsSource = pmOcPieData,
                        XBindingPath = "RowCaption",
                        YBindingPath = "RowValue",
                        Label = pmRowCaptions[0],
                        GapRatio = graphDef.SfGapRatio / 100d
                    };

                    series1.MouseDown += OnChartPieSeries_MouseDownAsync;

                    ChartColorPalette palette;
                    ChartColorModel customColors = GetCustomColors(out palette);

                    if (customColors.CustomBrushes.Count > 0)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = customColors;
                    }
                    else
                    {
                        series1.Palette = palette;
                    }

                    if (rtGraphDef.KeepColorsOnDrillDown && pmOcPieData.Count == 1 && drilldownColor != null)
                    {
                        series1.Palette = ChartColorPalette.Custom;
                        series1.ColorModel = new ChartColorModel();
                        series1.ColorModel.CustomBrushes.Add(drilldownColor);

                        drilldownColor = null;
                    }

                    // The template is a single shared object, so changes made here after assigning
                    // AdornmentsInfo still reach this series.
                    labelTemplate.AdornmentsPosition = AdornmentsPosition.TopAndBottom;

                    if (rtGraphDef.ShowDataPointLabels)
                    {
                        labelTemplate.LabelTemplate = Resources["LabelTemplatePie"] as DataTemplate;
                        series1.AdornmentsInfo = labelTemplate;
                        labelTemplate.HorizontalAlignment = HorizontalAlignment.Right;
                        labelTemplate.ShowConnectorLine = false;
                    }

                    series1.ShowTooltip = rtGraphDef.ShowTooltip;
                    ChartTooltip.SetShowDuration(series1, TooltipDuration);
                    series1.TooltipTemplate = TooltipDataTemplateFromXAML;
                    series1.LegendIcon = ChartLegendIcon.SeriesType;

                    // This branch ends with the funnel series added to the chart.
                    rtChart.Series.Add(series1);
                }

                // The dimension comes from the rtAllPowerResult field, not from the parameter, and
                // RowDimIDs[0] requires at least one row dimension. Lookups below use this
                // dimension's elements.
                DimId mainRowDimId = rtAllPowerResult.StarDataset.RowDimIDs[0];
                StarDim curStarDim = rtStarHelper.GetDimFromDimId(mainRowDimId, true);

                // Asynchron sicherstellen, dass Elemente für die evtl. Einsatzebenen existieren.
                curStarDim = await rtStarHelper.AssureMetaData(curStarDim);

                #region Custom ColorModel


                // Rows that have no Element yet get one looked up by the id "<master id>.<element
                // number>". Such rows also get a brush, taken from their general settings if they
                // have one, otherwise from the current custom brushes by row position. Rows that
                // already have an element, or that find neither source, add no brush to the list.
                if (pmAllPowerResult.StarDataset.NumberRows > 0)
                {
                    int index = 0;
                    foreach (ColRowDefinition row in pmAllPowerResult.StarDataset.Rows)
                    {

                        if (row.Element == null)
                        {
                            var starElements = curStarDim?.Elements;
                            if (starElements != null)
                            {
                                var sElement = @"" + curStarDim.DimId.MasterId.ToString() + "." + row.ElementNumID.ToString();
                                row.Element = curStarDim.GetElementById(sElement);

                                // Die Ursprüngliche Einfärbung der Daten beibehalten.
                                sfDoughnutColorModel ??= new ChartColorModel();
                                // GetChartColorModelFromGenSettings may return null or an empty
                                // model; in both cases the cyclic fallback below is tried instead.
                                var tempColorModel = GetChartColorModelFromGenSettings(row);
                                if (tempColorModel != null && tempColorModel.CustomBrushes.Count > 0)
                                {
                                    sfDoughnutColorModel.CustomBrushes.Add(tempColorModel.CustomBrushes[0]);
                                }
                                else if (rtChart.Series[0].Palette == ChartColorPalette.Custom && rtChart.Series[0].ColorModel.CustomBrushes != null &&
                                         rtChart.Series[0].ColorModel.CustomBrushes.Count > 0)
                                {
                                    // The modulo cycles through the existing brushes: with 3
                                    // brushes, row index 4 takes brush 1. index counts every row,
                                    // including skipped ones, so the cycle follows the row's
                                    // position.
                                    int colorIndex = index % rtChart.Series[0].ColorModel.CustomBrushes.Count;
                                    sfDoughnutColorModel.CustomBrushes.Add(rtChart.Series[0].ColorModel.CustomBrushes[colorIndex]);
                                }

                            }
                        }

                        index++;
                    }

                    // The series colours are replaced only if at least one brush was collected;
                    // otherwise the colours chosen in the branch above stay.
                    if (sfDoughnutColorModel != null && sfDoughnutColorModel.CustomBrushes.Count > 0)
                    {
                        rtChart.Series[0].Palette = ChartColorPalette.Custom;
                        rtChart.Series[0].ColorModel = sfDoughnutColorModel;
                    }
                }
                #endregion

                // Clearing the legend is wrapped in its own try, with the error ignored, so a
                // failure here does not skip AddLegend.
                try
                {
                    chartLegend.ItemsSource = null;
                    chartLegend.Items?.Clear();
                }
                catch (Exception)
                {
                }
                AddLegend(false);

                // A margin of 5 is set only when connector lines are not hidden; otherwise the
                // chart keeps whatever margin it had before.
                if (!rtGraphDef.HideConnectorLine)
                {
                    rtChart.Margin = new Thickness(5);
                }
                sfDoughnutColorModel = null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        #endregion
    }
}
