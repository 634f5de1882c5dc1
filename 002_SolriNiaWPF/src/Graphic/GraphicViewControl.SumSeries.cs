/*
 * Adds an extra chart series to GraphicViewControl that carries only the stacked-total labels for
 * stacked column, stacked bar and area charts. AddDataLabelSumSeries first filters by chart type,
 * label options and GeneralHelper.ShowSumForDeviantRowsChart. Unless CalcSumInFrontend holds, it
 * then inspects the dataset's slicers and row currencies to decide whether a total would be
 * meaningful. When the labels stay enabled, it builds a series with a transparent fill bound to
 * the same ColumnDataModel collection as the visible data, styles its labels from the graph
 * definition and appends it to rtChart.Series. The returned flag tells whether the sum labels
 * ended up hidden.
 */
using DevExpress.Data.Utils.ServiceModel;
using DevExpress.Map;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.PresentationRuntime;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Interaktionslogik für GraphicViewControl.xaml
    /// </summary>
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl
    {
        /// <summary>
        /// Returns true on every early exit and whenever the sum labels stay hidden, including when
        /// ShowDataPointLabelsSum is off. It returns false only after a sum series has been added,
        /// or when an exception was caught. The caller must pass pmOcColumnDataModel items exposing
        /// ColCaption and ColValSum, plus ColValNonDeviantSum for deviant-rows column charts. An
        /// empty pmFatherElementCaption hides the column and bar sum series from the legend.
        /// </summary>
        private async Task<bool> AddDataLabelSumSeries(PresGraphDef pmGraphDef, AllPowerResult pmAllPowerResult,
         ObservableCollection<ColumnDataModel> pmOcColumnDataModel, string pmFatherElementCaption)
        {
            try
            {
                Logger.LogDebug("START AddDataLabelSumSeries");
                // Only stacked columns, stacked bars and areas get a sum series; any other chart
                // type exits here with true and adds nothing.
                if (pmGraphDef.ChartType != EChartType.bw2DColumnStacked && pmGraphDef.ChartType != EChartType.bw2DRectangular && pmGraphDef.ChartType != EChartType.bw2DArea)
                {
                    return true;
                }
                // An area chart that already labels each data point gets no sum labels, so that
                // two label layers are not drawn at the same positions.
                if (pmGraphDef.ChartType == EChartType.bw2DArea && pmGraphDef.ShowDataPointLabels)
                {
                    return true;
                }
                if (!GeneralHelper.ShowSumForDeviantRowsChart(pmAllPowerResult))
                    return true;
                // Starts as hidden, so the method returns true when the sum-label option is off
                // and this block is skipped entirely.
                bool vlHideSumLabels = true;
                if (pmGraphDef.ShowDataPointLabelsSum)
                {
                    // The label appearance is prepared and the flag cleared before the checks
                    // below, which may set it back to hidden.
                    SetSumLabelAppearanceForConverters();
                    vlHideSumLabels = false;
                    // The slicer and currency checks run only when CalcSumInFrontend returns
                    // false. Otherwise the sum labels remain enabled without further tests. These
                    // checks read the control's stored rtAllPowerResult and rtStarHelper rather
                    // than the pmAllPowerResult parameter.
                    if (!CalcSumInFrontend(rtAllPowerResult))
                    {
                        string? vlDatabase = rtAllPowerResult.StarDataset.DatabaseName;
                        // Set when some slicer is an abstract element of an eVariable dimension.
                        // It is consumed only by the currency test after the loop.
                        bool vlLiquid = false;
                        if (rtAllPowerResult.StarDataset?.Slicers != null)
                        {
                            StarElement[] vlAllSlicers = rtAllPowerResult.StarDataset.Slicers;
                            for (int i = 0; i < vlAllSlicers.Length; i++)
                            {
                                StarElement vlSlicer = vlAllSlicers[i];
                                StarElement t = vlSlicer;
                                // A slicer without dimension metadata is completed through
                                // AssureMetaData, which is awaited. The returned element t is used
                                // only for the tests below; the slicer array itself is not
                                // replaced.
                                if (vlSlicer.Dim == null)
                                {
                                    t = await rtStarHelper.AssureMetaData(vlSlicer, vlDatabase);
                                }
                                if (t.Dim != null && t.Dim.Type == EStarDimType.eVariable && t.isAbstract)
                                {
                                    vlLiquid = true;
                                }
                                // A variance slicer measured in euros hides the totals at once.
                                // The break skips any remaining slicers, which no longer matter
                                // because the flag can only stay hidden afterwards.
                                if (t.Dim != null && t.Dim.Type == EStarDimType.eVariance && t.VarUnit == EStarVarMemUnit.vuEuro)
                                {
                                    vlHideSumLabels = true;
                                    break;
                                }
                            }
                        }
                        // Because & binds tighter than &&, this requires a non-null first-row
                        // element, then both a currency dimension on that row and vlLiquid.
                        // Rows[0].Element.Dim is dereferenced whenever the element is present. For
                        // example, with row currency IDs A, A, B the loop stops at the third row
                        // and the totals are hidden; with A, A, A they stay visible.
                        if (rtAllPowerResult.StarDataset.Rows[0].Element != null
                            && rtAllPowerResult.StarDataset.Rows[0].Element.Dim.Type == EStarDimType.eCurrency & vlLiquid)
                        {
                            ColRowDefinition vlFirstRow = rtAllPowerResult.StarDataset.Rows[0];
                            foreach (ColRowDefinition vlRow in rtAllPowerResult.StarDataset.Rows)
                            {
                                if (vlRow.Element.CurrencyID != vlFirstRow.Element.CurrencyID)
                                {
                                    vlHideSumLabels = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!vlHideSumLabels)
                    {
                        // The fore color is stored on the control before any series is built, so
                        // it is set whichever chart branch follows.
                        DataSumLabelAppearanceForeColor = pmGraphDef.DataSumLabelAppearance.ForeColor;
                        if (pmGraphDef.ChartType == EChartType.bw2DColumnStacked)
                        {
                            // A stacking column series bound to the same items is stacked above
                            // the visible columns, and its transparent segment serves only as an
                            // anchor for the total label.
                            StackingColumnSeries sumSeries = new StackingColumnSeries
                            {
                                ItemsSource = pmOcColumnDataModel,
                                XBindingPath = "ColCaption",
                            };
                            // For deviant-rows charts the column total binds to
                            // ColValNonDeviantSum instead of ColValSum. The bar and area branches
                            // always bind ColValSum.
                            if (GeneralHelper.IsDeviantRowsChart(pmAllPowerResult))
                            {
                                sumSeries.YBindingPath = "ColValNonDeviantSum";
                            }
                            else
                            {
                                sumSeries.YBindingPath = "ColValSum";
                            }
                            sumSeries.Interior = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            if (string.IsNullOrEmpty(pmFatherElementCaption))
                            {
                                sumSeries.VisibilityOnLegend = Visibility.Collapsed;
                            }
                            // No legend icon is drawn, so when the caption is non-empty the legend
                            // entry shows only the father element's text.
                            sumSeries.LegendIcon = ChartLegendIcon.None;
                            sumSeries.Label = pmFatherElementCaption;
                            ChartSeriesAttachedProperties.SetIsSumSeries(sumSeries, true);
                            sumSeries.AdornmentsInfo = new ChartAdornmentInfo();
                            // Bottom and Inner place the label at the base of the invisible sum
                            // segment, which is the top edge of the visible stack.
                            sumSeries.AdornmentsInfo.AdornmentsPosition = AdornmentsPosition.Bottom;
                            sumSeries.AdornmentsInfo.LabelPosition = AdornmentsLabelPosition.Inner;
                            sumSeries.AdornmentsInfo.ShowLabel = true;
                            sumSeries.AdornmentsInfo.SegmentLabelFormat = this.FormatString;
                            // Labels turn to -90 degrees when rotation is configured in rtGraphDef
                            // or was chosen automatically; otherwise they stay horizontal.
                            sumSeries.AdornmentsInfo.LabelRotationAngle = (this.rtGraphDef.RotateDataPointLabels || this.rtAutoRotateDataPointLabels) ? -90 : 0;
                            DataSumLabelAppearanceForeColor = pmGraphDef.DataSumLabelAppearance.ForeColor;
                            // The as cast yields null when the resource is missing or is not a
                            // DataTemplate, and the null is then assigned as the label template.
                            DataTemplate dt = this.Resources["LabelTemplateStandardSumValues"] as DataTemplate;
                            sumSeries.AdornmentsInfo.LabelTemplate = dt;
                            sumSeries.AdornmentsInfo.SegmentLabelContent = LabelContent.LabelContentPath;
                            // With negative values shown in red, no fixed foreground or font is
                            // set on the labels, so their color comes from
                            // DataSumLabelAppearanceForeColor and the template. Otherwise color,
                            // size, family, style and weight are applied directly from
                            // DataSumLabelAppearance.
                            if (pmGraphDef.ShowNegativeValuesRed == true)
                            {
                                DataSumLabelAppearanceForeColor = pmGraphDef.DataSumLabelAppearance.ForeColor;
                            }
                            else
                            {
                                sumSeries.AdornmentsInfo.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmGraphDef.DataSumLabelAppearance.ForeColor);
                                sumSeries.AdornmentsInfo.FontSize = StyleHelper.ConvertPointsToUwp(pmGraphDef.DataSumLabelAppearance.FontData.SizeInPoints);
                                // The font family is changed only when a name is given; otherwise
                                // the adornment's existing font family stays in place.
                                if (pmGraphDef.DataSumLabelAppearance.FontData?.Name != null)
                                {
                                    sumSeries.AdornmentsInfo.FontFamily = new System.Windows.Media.FontFamily(pmGraphDef.DataSumLabelAppearance.FontData.Name);
                                }
                                sumSeries.AdornmentsInfo.FontStyle = pmGraphDef.DataSumLabelAppearance?.FontData?.Italic == true ? FontStyles.Italic : FontStyles.Normal;
                                // The weight is set on the series itself, not on AdornmentsInfo,
                                // unlike the other font settings.
                                sumSeries.FontWeight = pmGraphDef.DataSumLabelAppearance?.FontData?.Bold == true ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                            }
                            sumSeries.ShowTooltip = this.rtGraphDef.ShowTooltip;
                            ChartTooltip.SetShowDuration(sumSeries, TooltipDuration);
                            sumSeries.TooltipTemplate = TooltipDataTemplateFromXAML;
                            // The tooltip settings mirror rtGraphDef, and the series is appended
                            // to rtChart.Series.
                            this.rtChart.Series.Add(sumSeries);
                        }
                        else if (pmGraphDef.ChartType == EChartType.bw2DRectangular)
                        {
                            // The horizontal counterpart of the column branch. It uses the same
                            // transparent stacking trick but has no deviant-rows binding and no
                            // label rotation.
                            StackingBarSeries sumSeries = new StackingBarSeries()
                            {
                                ItemsSource = pmOcColumnDataModel,
                                XBindingPath = "ColCaption",
                                YBindingPath = "ColValSum",
                            };
                            sumSeries.Interior = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            if (string.IsNullOrEmpty(pmFatherElementCaption))
                            {
                                sumSeries.VisibilityOnLegend = Visibility.Collapsed;
                            }
                            sumSeries.AdornmentsInfo = new ChartAdornmentInfo();
                            sumSeries.LegendIcon = ChartLegendIcon.None;
                            sumSeries.Label = pmFatherElementCaption;
                            ChartSeriesAttachedProperties.SetIsSumSeries(sumSeries, true);
                            DataTemplate dt = this.Resources["LabelTemplateStandardSumValues"] as DataTemplate;
                            sumSeries.AdornmentsInfo.LabelTemplate = dt;
                            sumSeries.AdornmentsInfo.SegmentLabelContent = LabelContent.LabelContentPath;
                            // In this branch only the foreground depends on ShowNegativeValuesRed.
                            // Font size, family, style and weight are applied below in both cases.
                            if (pmGraphDef.ShowNegativeValuesRed == true)
                            {
                                DataSumLabelAppearanceForeColor = pmGraphDef.DataSumLabelAppearance.ForeColor;
                            }
                            else
                            {
                                sumSeries.AdornmentsInfo.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmGraphDef.DataSumLabelAppearance.ForeColor);
                            }
                            sumSeries.AdornmentsInfo.AdornmentsPosition = AdornmentsPosition.Bottom;
                            sumSeries.AdornmentsInfo.LabelPosition = AdornmentsLabelPosition.Inner;
                            sumSeries.AdornmentsInfo.ShowLabel = true;
                            sumSeries.AdornmentsInfo.SegmentLabelFormat = this.FormatString;
                            // The foreground is assigned here regardless of ShowNegativeValuesRed,
                            // so the brush from the graph definition ends up on the bar labels in
                            // both cases.
                            sumSeries.AdornmentsInfo.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmGraphDef.DataSumLabelAppearance.ForeColor);
                            sumSeries.AdornmentsInfo.FontSize = StyleHelper.ConvertPointsToUwp(pmGraphDef.DataSumLabelAppearance.FontData.SizeInPoints);
                            if (pmGraphDef.DataSumLabelAppearance.FontData?.Name != null)
                            {
                                sumSeries.AdornmentsInfo.FontFamily = new System.Windows.Media.FontFamily(pmGraphDef.DataSumLabelAppearance.FontData.Name);
                            }
                            sumSeries.AdornmentsInfo.FontStyle = pmGraphDef.DataSumLabelAppearance?.FontData?.Italic == true ? FontStyles.Italic : FontStyles.Normal;
                            sumSeries.FontWeight = pmGraphDef.DataSumLabelAppearance?.FontData?.Bold == true ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                            sumSeries.ShowTooltip = this.rtGraphDef.ShowTooltip;
                            ChartTooltip.SetShowDuration(sumSeries, TooltipDuration);
                            sumSeries.TooltipTemplate = TooltipDataTemplateFromXAML;
                            this.rtChart.Series.Add(sumSeries);
                        }
                        else if (pmGraphDef.ChartType == EChartType.bw2DArea)
                        {
                            // An area series does not stack on the data series, so its transparent
                            // area is drawn over them and its labels sit at the plotted ColValSum
                            // values. The series is always hidden from the legend, whatever the
                            // father caption.
                            AreaSeries sumSeries = new AreaSeries
                            {
                                ItemsSource = pmOcColumnDataModel,
                                XBindingPath = "ColCaption",
                                YBindingPath = "ColValSum",
                            };
                            sumSeries.Interior = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            sumSeries.VisibilityOnLegend = Visibility.Collapsed;
                            sumSeries.AdornmentsInfo = new ChartAdornmentInfo();
                            DataTemplate dt = this.Resources["LabelTemplateStandardSumValues"] as DataTemplate;
                            sumSeries.AdornmentsInfo.LabelTemplate = dt;
                            sumSeries.AdornmentsInfo.SegmentLabelContent = LabelContent.LabelContentPath;
                            if (pmGraphDef.ShowNegativeValuesRed == true)
                            {
                                DataSumLabelAppearanceForeColor = pmGraphDef.DataSumLabelAppearance.ForeColor;
                            }
                            else
                            {
                                sumSeries.AdornmentsInfo.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmGraphDef.DataSumLabelAppearance.ForeColor);
                            }
                            // Top and Outer place each total label above its data point.
                            sumSeries.AdornmentsInfo.AdornmentsPosition = AdornmentsPosition.Top;
                            sumSeries.AdornmentsInfo.LabelPosition = AdornmentsLabelPosition.Outer;
                            sumSeries.AdornmentsInfo.ShowLabel = true;
                            sumSeries.AdornmentsInfo.SegmentLabelFormat = this.FormatString;
                            sumSeries.AdornmentsInfo.LabelRotationAngle = (this.rtGraphDef.RotateDataPointLabels || this.rtAutoRotateDataPointLabels) ? -90 : 0;
                            // Here the point size is assigned unconverted, whereas the column and
                            // bar branches pass it through StyleHelper.ConvertPointsToUwp.
                            sumSeries.AdornmentsInfo.FontSize = pmGraphDef.DataSumLabelAppearance.FontData.SizeInPoints;
                            if (pmGraphDef.DataSumLabelAppearance.FontData?.Name != null)
                            {
                                sumSeries.AdornmentsInfo.FontFamily = new System.Windows.Media.FontFamily(pmGraphDef.DataSumLabelAppearance.FontData.Name);
                            }
                            // FontData is dereferenced directly here, without the null-conditional
                            // checks used in the other two branches.
                            sumSeries.AdornmentsInfo.FontStyle = pmGraphDef.DataSumLabelAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
                            sumSeries.FontWeight = pmGraphDef.DataSumLabelAppearance.FontData.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
                            sumSeries.ShowTooltip = this.rtGraphDef.ShowTooltip;
                            ChartTooltip.SetShowDuration(sumSeries, TooltipDuration);
                            sumSeries.TooltipTemplate = TooltipDataTemplateFromXAML;
                            this.rtChart.Series.Add(sumSeries);
                        }
                    }
                }
                Logger.LogDebug($"END AddDataLabelSumSeries HideSumLabe = {vlHideSumLabels}");
                // True means no sum series was added. False means one was appended to
                // rtChart.Series.
                return vlHideSumLabels;
            }
            catch (Exception exception)
            {
                // Any exception, including one from the awaited metadata load, is logged and
                // reported as false, which is the same value returned after a successful add.
                Logger.Log(exception);
                return false;
            }
        }
    }
}
