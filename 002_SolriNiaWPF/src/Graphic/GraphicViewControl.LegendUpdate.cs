/*
 * Sizes the chart legend, handles chart zoom, exports the current result to Excel, opens a
 * drill-down table popup and loads a box-and-whisker demo series. UpdateLegend reads the sizing
 * flags and limits from rtGraphDef and writes sizes straight onto either the sunburst legend or
 * the standard chart legend, then offsets the header text by the legend's measured width.
 * ZoomChanged and DoChartZoomChanged work as a pair: the first records the factor, the second
 * invalidates every series and axis. DoPopup fills GraphicPopup, and GraphicPopupOnOpened
 * positions it. Dispose2 drops rtChart, so methods that use rtChart must not run after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Slicer;
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Table;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.SunburstChart;
using Unity;

namespace SolriNia.WPF.Graphic;

/// <summary>
/// Interaction logic for GraphicViewControl.xaml
/// </summary>
public partial class GraphicViewControl : IGraphicViewControl
{
    /// <summary>
    /// Applies one of three legend sizing modes, in priority order: fixed size, percent of the
    /// chart, or pixel maximum. Along the legend's docking axis it uses width for Left/Right and
    /// height for Top/Bottom. The sunburst chart and the standard chart take separate but parallel
    /// paths, because their legends are separate objects. Any exception anywhere ends the update
    /// silently.
    /// </summary>
    private void UpdateLegend()
    {
        // This catch has no handler body, so layout failures never reach the caller. A failure
        // also skips RemoveLabelsWithSmallValues at the end.
        try
        {
            // When the legend is shown but no sizing mode is switched on, the first mode with a
            // positive value is enabled. The order is fixed, then percent, then pixel. The flag is
            // written back into rtGraphDef, so later calls skip this block. If all three values
            // are zero or negative, no mode is enabled and the legend keeps its natural size.
            if (rtGraphDef.ShowLegend && !rtGraphDef.UseFixLegendWidth &&
                !rtGraphDef.UseMaxLegendWidthPercent && !rtGraphDef.UseMaxLegendWidthPixel)
            {
                //Make sure that we got at least one legend sizing info at all
                if (rtGraphDef.FixLegendWidth > 0)
                {
                    rtGraphDef.UseFixLegendWidth = true;
                }
                else if (rtGraphDef.MaxLegendWidthPercent > 0)
                {
                    rtGraphDef.UseMaxLegendWidthPercent = true;
                }
                else if (rtGraphDef.MaxLegendWidthPixel > 0)
                {
                    rtGraphDef.UseMaxLegendWidthPixel = true;
                }
            }

            // The sunburst chart keeps its own Legend property, so it is handled apart from the
            // standard chart stored in rtChart.
            if (rtGraphDef.ChartType == EChartType.SunburstChart)
            {
                tbChartHeader.Visibility = Visibility.Hidden;
                // The slicer button strip follows the chart's rendered width. The (int) cast
                // truncates, so 412.7 becomes 412.
                ctlSlicerButtons.SetWidth((int) rtSunburstChart.ActualWidth);
                if (ctlSlicerButtons.rtIsVertical && ctlSlicerButtons.rtVerticalStretch)
                {
                    // Only a vertical strip that stretches also gets its item width set, so each
                    // button fills the full chart width.
                    ctlSlicerButtons.SetItemWidth((int) rtSunburstChart.ActualWidth);
                }

                var lcLegend = rtSunburstChart.Legend;
                if (rtGraphDef.ShowLegend && lcLegend != null)
                {
                    tbChartHeader.Visibility = Visibility.Visible;
                    if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Left ||
                        rtGraphDef.LegendPos == PresGraphDef.EDockarea.Right)
                    {
                        // ActualHeight is 0 before the first layout pass, so the height is only
                        // copied once the chart has been measured.
                        if (rtSunburstChart.ActualHeight > 0)
                        {
                            lcLegend.Height = rtSunburstChart.ActualHeight;
                        }

                        // Before the chart has a rendered width, the width is estimated as
                        // rtContentWidth minus the parent's horizontal margins. For example, 1000
                        // - 10 - 10 = 980. If the parent is not a ContentControl, the estimate
                        // stays 0. That blocks the fixed and percent modes, but not the pixel
                        // mode.
                        double lcChartWidth = 0;
                        if (rtSunburstChart.ActualWidth <= 0)
                        {
                            if (rtSunburstChart.Parent is ContentControl lcParent)
                            {
                                lcChartWidth = rtContentWidth - lcParent.Margin.Left - lcParent.Margin.Right;
                            }
                        }
                        else
                        {
                            lcChartWidth = rtSunburstChart.ActualWidth;
                        }

                        if (!double.IsNaN(rtSunburstChart.ActualWidth))
                        {
                            // The fixed width is capped so at least 100 pixels stay for the chart.
                            // With a chart width of 500, a fixed width of 350 is used as is. A
                            // fixed width of 450 exceeds 400 and becomes 400.
                            if (rtGraphDef.UseFixLegendWidth && rtGraphDef.FixLegendWidth > 0)
                            {
                                if (lcChartWidth > 0)
                                {
                                    if (rtGraphDef.FixLegendWidth <= lcChartWidth - 100)
                                    {
                                        lcLegend.Width = rtGraphDef.FixLegendWidth;
                                    }
                                    else
                                    {
                                        lcLegend.Width = lcChartWidth - 100;
                                    }
                                }
                            }
                            else if (rtGraphDef.UseMaxLegendWidthPercent && rtGraphDef.MaxLegendWidthPercent > 0)
                            {
                                if (lcChartWidth > 0)
                                {
                                    // For example, a chart width of 800 at 25 percent gives
                                    // Convert.ToInt32(200.0) = 200. The legend width then becomes
                                    // automatic, capped at 200. Convert.ToInt32 rounds to the
                                    // nearest integer, with ties going to the even number.
                                    var lcMaxWidth =
                                        Convert.ToInt32(lcChartWidth * rtGraphDef.MaxLegendWidthPercent /
                                                        100.0);
                                    // The cap is skipped only when the computed maximum equals the
                                    // whole chart width, for example at 100 percent with an
                                    // integral width. In that case the current width is left
                                    // untouched.
                                    if (lcChartWidth != lcMaxWidth)
                                    {
                                        lcLegend.Width = double.NaN;
                                        lcLegend.MaxWidth = lcMaxWidth;
                                    }
                                }
                            }
                            else if (rtGraphDef.UseMaxLegendWidthPixel && rtGraphDef.MaxLegendWidthPixel > 0)
                            {
                                // Only MaxWidth is set here. Any explicit Width set by an earlier
                                // call still applies within this cap.
                                lcLegend.MaxWidth = rtGraphDef.MaxLegendWidthPixel;
                            }
                        }


                        // ActualWidth reflects the last completed layout pass, so the offset uses
                        // the size from before the changes just made above. New sizes show up on a
                        // later pass.
                        var lcActualWidth = lcLegend.ActualWidth;
                        if (lcActualWidth > 0)
                        {
                            // A right legend shifts the header left by the legend width, and a
                            // left legend shifts it right. With a legend width of 150, the header
                            // margins become -150 and +150 on the left side. The final else cannot
                            // be reached inside this Left/Right branch.
                            if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Right)
                            {
                                tbChartHeader.Margin = new Thickness(-lcActualWidth, 0, 0, 0);
                            }
                            else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Left)
                            {
                                tbChartHeader.Margin = new Thickness(lcActualWidth, 0, 0, 0);
                            }
                            else
                            {
                                tbChartHeader.Margin = new Thickness(0);
                            }
                        }
                    }
                    else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Top ||
                             rtGraphDef.LegendPos == PresGraphDef.EDockarea.Bottom)
                    {
                        // For Top and Bottom docking, the legend spans the chart's width. The
                        // right padding of 10 keeps its last entry off the edge.
                        if (rtSunburstChart.ActualWidth > 0)
                        {
                            lcLegend.Width = rtSunburstChart.ActualWidth;
                            lcLegend.Padding = new Thickness(0, 0, 10, 0);
                        }

                        // Before layout, the fallback height is built from the parent's top and
                        // bottom margins. If the parent is not a ContentControl, the value stays
                        // 0.
                        double lcChartHeight = 0;
                        if (rtSunburstChart.ActualHeight <= 0)
                        {
                            if (rtSunburstChart.Parent is ContentControl lcParent)
                            {
                                lcChartHeight = lcParent.Margin.Top - lcParent.Margin.Bottom;
                            }
                        }
                        else
                        {
                            lcChartHeight = rtSunburstChart.ActualHeight;
                        }

                        if (!double.IsNaN(rtSunburstChart.ActualHeight))
                        {
                            // For a horizontal legend, the properties named for width act as
                            // height limits. For example, with a chart height of 300, a fixed
                            // value of 250 exceeds 300 - 100 = 200, so the legend height becomes
                            // 200.
                            if (rtGraphDef.UseFixLegendWidth && rtGraphDef.FixLegendWidth > 0)
                            {
                                if (lcChartHeight > 0)
                                {
                                    if (rtGraphDef.FixLegendWidth <= lcChartHeight - 100)
                                    {
                                        lcLegend.Height = rtGraphDef.FixLegendWidth;
                                    }
                                    else
                                    {
                                        lcLegend.Height = lcChartHeight - 100;
                                    }
                                }
                            }
                            else if (rtGraphDef.UseMaxLegendWidthPercent && rtGraphDef.MaxLegendWidthPercent > 0)
                            {
                                if (lcChartHeight > 0)
                                {
                                    // For example, a chart height of 400 at 30 percent gives a
                                    // maximum of 120. The legend height becomes automatic, capped
                                    // at 120.
                                    var lcMaxHeight =
                                        Convert.ToInt32(lcChartHeight * rtGraphDef.MaxLegendWidthPercent /
                                                        100.0);
                                    if (lcChartHeight != lcMaxHeight)
                                    {
                                        lcLegend.Height = double.NaN;
                                        lcLegend.MaxHeight = lcMaxHeight;
                                    }
                                }
                            }
                            else if (rtGraphDef.UseMaxLegendWidthPixel && rtGraphDef.MaxLegendWidthPixel > 0)
                            {
                                lcLegend.MaxHeight = rtGraphDef.MaxLegendWidthPixel;
                            }
                        }
                    }

                    // Counts calls that reach this point with a legend shown. A debug line is
                    // logged only at every hundredth call (100, 200 and so on), which keeps the
                    // log small when the count climbs quickly.
                    nrChartOnLayoutUpdatedLegend++;
                    if (nrChartOnLayoutUpdatedLegend % 100 == 0)
                    {
                        Logger.LogDebug(
                            $"GVC.Events Legend_LayoutUpdated nrCalls: {nrChartOnLayoutUpdatedLegend}");
                    }
                }
            }
            else
            {
                // The standard-chart branch repeats the slicer sizing with rtChart's width in
                // place of the sunburst's width.
                ctlSlicerButtons.SetWidth((int) rtChart.ActualWidth);
                if (ctlSlicerButtons.rtIsVertical && ctlSlicerButtons.rtVerticalStretch)
                {
                    ctlSlicerButtons.SetItemWidth((int) rtChart.ActualWidth);
                }

                if (rtGraphDef.ShowLegend)
                {
                    // A direct cast is used, so a legend of another type throws here. The outer
                    // catch then ends the whole update.
                    var lcLegend = (ChartLegend) rtChart.Legend;
                    if (lcLegend != null)
                    {
                        // Only pie-type charts shift the header by the legend width. The margin is
                        // set from the legend's previous layout size, before this call resizes the
                        // legend.
                        if (IsPieType(rtGraphDef.ChartType))
                        {
                            var lcLegendActualWidth = lcLegend.ActualWidth;
                            if (lcLegendActualWidth > 0)
                            {
                                if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Right)
                                {
                                    tbChartHeader.Margin = new Thickness(-lcLegendActualWidth, 0, 0, 0);
                                }
                                else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Left)
                                {
                                    tbChartHeader.Margin = new Thickness(lcLegendActualWidth, 0, 0, 0);
                                }
                                else
                                {
                                    tbChartHeader.Margin = new Thickness(0);
                                }
                            }
                        }

                        // Width, height and their maximums are reset to automatic and unbounded
                        // before one mode is applied again. This keeps limits from an earlier
                        // call, such as an earlier MaxWidth, from lingering after the position or
                        // mode changes.
                        try
                        {
                            lcLegend.Width = double.NaN;
                            lcLegend.Height = double.NaN;
                            lcLegend.MaxHeight = double.PositiveInfinity;
                            lcLegend.MaxWidth = double.PositiveInfinity;
                        }
                        catch (Exception)
                        {
                        }

                        if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Left ||
                            rtGraphDef.LegendPos == PresGraphDef.EDockarea.Right)
                        {
                            // For a side legend, both Height and MaxHeight are pinned to the chart
                            // height, so the legend cannot grow taller than the plot.
                            if (rtChart.ActualHeight > 0)
                            {
                                lcLegend.Height = rtChart.ActualHeight;
                                lcLegend.MaxHeight = rtChart.ActualHeight;
                            }

                            // The width estimate matches the sunburst path: the rendered width if
                            // there is one, otherwise rtContentWidth minus the parent's left and
                            // right margins.
                            double lcChartWidth = 0;
                            if (rtChart.ActualWidth <= 0)
                            {
                                if (rtChart.Parent is ContentControl lcParent)
                                {
                                    lcChartWidth = rtContentWidth - lcParent.Margin.Left - lcParent.Margin.Right;
                                }
                            }
                            else
                            {
                                lcChartWidth = rtChart.ActualWidth;
                            }

                            if (!double.IsNaN(rtChart.ActualWidth))
                            {
                                if (rtGraphDef.UseFixLegendWidth && rtGraphDef.FixLegendWidth > 0)
                                {
                                    if (lcChartWidth > 0)
                                    {
                                        // The width is capped at the chart width minus 100 pixels
                                        // and never set negative. With a chart width of 600 and a
                                        // fixed width of 550, the cap gives 500. With a chart
                                        // width of 80, the legend width becomes 0.
                                        if (rtGraphDef.FixLegendWidth <= lcChartWidth - 100)
                                        {
                                            lcLegend.Width = rtGraphDef.FixLegendWidth;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                lcLegend.Width = (lcChartWidth >= 100) ? lcChartWidth - 100 : 0;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                                else if (rtGraphDef.UseMaxLegendWidthPercent && rtGraphDef.MaxLegendWidthPercent > 0)
                                {
                                    if (lcChartWidth > 0)
                                    {
                                        // For example, a chart width of 1000 at 20 percent gives a
                                        // legend that sizes itself up to 200 pixels wide.
                                        var lcMaxWidth =
                                            Convert.ToInt32(lcChartWidth * rtGraphDef.MaxLegendWidthPercent /
                                                            100.0);
                                        if (lcChartWidth != lcMaxWidth)
                                        {
                                            lcLegend.Width = double.NaN;
                                            lcLegend.MaxWidth = lcMaxWidth;
                                        }
                                    }
                                }
                                else if (rtGraphDef.UseMaxLegendWidthPixel && rtGraphDef.MaxLegendWidthPixel > 0)
                                {
                                    lcLegend.MaxWidth = rtGraphDef.MaxLegendWidthPixel;
                                }
                            }
                        }
                        else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.Top ||
                                 rtGraphDef.LegendPos == PresGraphDef.EDockarea.Bottom)
                        {
                            if (rtChart.ActualWidth > 0)
                            {
                                // A Bar chart's legend width is the chart width minus the primary
                                // axis width. For example, 900 - 60 = 840. This is skipped until
                                // the axis has a rendered width. Every other chart type keeps an
                                // automatic width.
                                if (rtGraphDef.ChartType == EChartType.Bar)
                                {
                                    if (rtChart.PrimaryAxis.ActualWidth > 0)
                                    {
                                        lcLegend.Width = rtChart.ActualWidth - rtChart.PrimaryAxis.ActualWidth;
                                    }
                                }
                                else
                                {
                                    lcLegend.Width = double.NaN;
                                }

                                lcLegend.Padding = new Thickness(0, 0, 10, 0);
                            }

                            // The height fallback uses the parent's vertical margins, as in the
                            // sunburst path, and stays 0 for a parent that is not a
                            // ContentControl.
                            double lcChartHeight = 0;
                            if (rtChart.ActualHeight <= 0)
                            {
                                if (rtChart.Parent is ContentControl lcParent)
                                {
                                    lcChartHeight = lcParent.Margin.Top - lcParent.Margin.Bottom;
                                }
                            }
                            else
                            {
                                lcChartHeight = rtChart.ActualHeight;
                            }

                            if (!double.IsNaN(rtChart.ActualHeight))
                            {
                                if (rtGraphDef.UseFixLegendWidth && rtGraphDef.FixLegendWidth > 0)
                                {
                                    if (lcChartHeight > 0)
                                    {
                                        // With a chart height of 150, the cap is 50. A chart
                                        // shorter than 100 pixels gives a legend height of 0
                                        // instead of a negative value.
                                        if (rtGraphDef.FixLegendWidth <= lcChartHeight - 100)
                                        {
                                            lcLegend.Height = rtGraphDef.FixLegendWidth;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                lcLegend.Height = (lcChartHeight >= 100) ? lcChartHeight - 100 : 0;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                                else if (rtGraphDef.UseMaxLegendWidthPercent && rtGraphDef.MaxLegendWidthPercent > 0)
                                {
                                    if (lcChartHeight > 0)
                                    {
                                        // For example, a chart height of 500 at 10 percent gives a
                                        // maximum legend height of 50.
                                        var lcMaxHeight =
                                            Convert.ToInt32(lcChartHeight * rtGraphDef.MaxLegendWidthPercent /
                                                            100.0);
                                        if (lcChartHeight != lcMaxHeight)
                                        {
                                            lcLegend.Height = double.NaN;
                                            lcLegend.MaxHeight = lcMaxHeight;
                                        }
                                    }
                                }
                                else if (rtGraphDef.UseMaxLegendWidthPixel && rtGraphDef.MaxLegendWidthPixel > 0)
                                {
                                    lcLegend.MaxHeight = rtGraphDef.MaxLegendWidthPixel;
                                }
                            }
                        }
                    }

                    // This counter is shared with the sunburst path, so both chart kinds add to
                    // the same running total.
                    nrChartOnLayoutUpdatedLegend++;
                    if (nrChartOnLayoutUpdatedLegend % 100 == 0)
                    {
                        Logger.LogDebug(
                            $"GVC.Events Legend_LayoutUpdated nrCalls: {nrChartOnLayoutUpdatedLegend}");
                    }
                }
            }

            // Runs after either branch has finished, and only when no exception happened first.
            RemoveLabelsWithSmallValues();
        }
        catch (Exception)
        {
        }
    }

    public void FakeSizeChange()
    {
    }

    /// <summary>
    /// Zooming is allowed only while Ctrl is held. Without Ctrl, the chart's zoom is cancelled, so
    /// the mouse wheel keeps its other behaviour.
    /// </summary>
    private 
        void SfChart_ZoomChanging(object sender, ZoomChangingEventArgs e)
    {
        //Cancel zoom if no control key is pressed
        e.Cancel = (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control;
    }

    /// <summary>
    /// Stores the chart's new zoom factor in ZoomFactor, then forces a redraw at that factor.
    /// </summary>
    private void SfChart_ZoomChanged(object sender, ZoomChangedEventArgs e)
    {
        ZoomFactor = e.CurrentFactor;
        Logger.LogDebug($"Zoomfactor {ZoomFactor}");

        DoChartZoomChanged(); //Invalidate Measure & Visual
    }

    /// <summary>
    /// Invalidates the visual and measure of every series, then the visuals of both axes and the
    /// chart's measure. Together these make the layout re-run at the new zoom factor. rtChart must
    /// not be null here.
    /// </summary>
    private void DoChartZoomChanged()
    {
        foreach (var lcItem in rtChart.Series)
        {
            lcItem.InvalidateVisual();
            lcItem.InvalidateMeasure();
        }

        rtChart.PrimaryAxis.InvalidateVisual();
        rtChart.SecondaryAxis.InvalidateVisual();
        rtChart.InvalidateMeasure();
    }

    /// <summary>
    /// Builds an Excel server action from rtAllPowerResult and passes it to ExcelHelper.CreateXls,
    /// using the WCF connector resolved from the container. The "as" cast yields null when the
    /// registered IWcfConnector is not a WcfConnector. Exceptions are logged and not rethrown, so
    /// the END line is always written.
    /// </summary>
    public async Task CallExcelAsync(string documentName, bool createStaticIn, object sender)
    {
        Logger.LogDebug("START GVC CallExcelAsync");
        try
        {
            var lcServerAction = ExcelHelper.CreateXlsServerAction(rtAllPowerResult, false);
      
            await ExcelHelper.CreateXls(StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector, rtAllPowerResult, lcServerAction, true, false,
                createStaticIn, false, false, false, false, true);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception);
        }

        Logger.LogDebug("END GVC CallExcelAsync");
    }

    #region Properties

    /// <summary>
    /// is incremented by each instance
    /// </summary>
    public static ulong InstanceNumber
    {
        // Each read returns the current value of the static counter and then increments it.
        // Reading the property twice therefore gives two consecutive numbers, starting from the
        // counter's initial value.
        get
        {
            var lcResult = instances;
            instances++;

            return lcResult;
        }
    }

    public string InstanceID { get; }

    #endregion

    /// <summary>
    /// Releases the chart reference by setting rtChart to null. After this, DoChartZoomChanged and
    /// DrawBoxPlotSample would dereference null, so they must run before this call.
    /// </summary>
    public void Dispose2()
    {
        try
        {
            rtChart = null;
        }
        catch (Exception exception)
        {
            Logger.Log(exception);
        }
    }

    //gets the index of the given item in the given list
    private int IndexOf(LanravanThemeItem pmLanravanThemeItem, List<LanravanThemeItem> pmList)
    {
        // Returns the index of the first item whose ResourceID and Caption both equal those of the
        // given item, or -1 if none match. For example, a match at position 2 returns 2, even if a
        // later item also matches.
        var lcIndex = -1; // -1 = not in list
        for (var i = 0; i < pmList.Count; i++)
        {
            var lcListItem = pmList[i];
            if (lcListItem.ResourceID.Equals(pmLanravanThemeItem.ResourceID) && lcListItem.Caption.Equals(pmLanravanThemeItem.Caption))
            {
                lcIndex = i;
                break;
            }
        }

        return lcIndex;
    }

    /// <summary>
    /// Fetches the result if the popup model has none and caches it in the model. The row dimension
    /// IDs are written to the rtDimIds field. If a cell definition is given, the result is
    /// recalculated for that cell's member. The result is then shown in a table inside
    /// GraphicPopup.
    /// </summary>
    private async Task DoPopup(GraphicPopupModel pmPopupModel, ColRowDefinition pmColRowDefinition)
    {
        if (pmPopupModel.AllPowerResult == null)
        {
            pmPopupModel.AllPowerResult = await rtDocumentViewControl.GetAllPowerAsync(pmPopupModel.LanravanThemeItem);
        }

        rtDimIds = pmPopupModel.AllPowerResult.StarDataset.RowDimIDs;
        var lcAllPowerResult = pmPopupModel.AllPowerResult;
        if (pmColRowDefinition != null)
        {
            // Only the first row dimension and the first member of the tuple are used. Metadata is
            // loaded before the element lookup.
            var lcDim = rtStarHelper.GetDimFromDimId(rtDimIds[0], true);
            lcDim = await rtStarHelper.AssureMetaData(lcDim);
            var lcMemId = pmColRowDefinition.MemIdTupel[0];
            var lcElement = lcDim.GetElementById(lcMemId);
            // If the member is not found in the dimension, the method returns without opening a
            // popup. rtDimIds has already been updated at this point.
            if (lcElement == null)
            {
                return;
            }

            // The slicer change is built against the popup's result and the current result, then
            // executed on the server.
            var lcServerAction = ServerActionHelper.CreateChangeSlicerRecalcServerAction(lcElement,
                pmPopupModel.AllPowerResult, ActualAllPowerResult);
            lcAllPowerResult = await rtDocumentViewControl.ExecuteServerActionAsync(lcServerAction, default, "");
            // The presentation definitions from the popup's original result are carried over into
            // the recalculated result.
            lcAllPowerResult = QueryHelper.PreservePresDefs(pmPopupModel.AllPowerResult, lcAllPowerResult);
        }

        // The table is sized relative to this control. At 800 by 1000, the limits are a maximum
        // height of 600 and a maximum width of 850, with a minimum height of 100.
        var lcTableViewControl = new TableViewControl(false, true)
        {
            MinHeight = 100,
            MaxHeight = ActualHeight * 0.75,
            MaxWidth = ActualWidth * 0.85
        };
        await lcTableViewControl.Init(lcAllPowerResult, rtStarHelper, null, true, false, null, null, 0);
        GraphicPopup.Child = new GraphicPopupControl(lcTableViewControl);
        // Opening the popup triggers GraphicPopupOnOpened, which positions it.
        GraphicPopup.IsOpen = true;
    }

    private void GraphicPopupOnOpened(object sender, EventArgs eventArgs)
    {
        if (GraphicPopup.Child is UserControl lcChild)
        {
            // Centers the popup horizontally over this control and places it 50 pixels down. For
            // example, a width of 1000 and a child width of 600 give a horizontal offset of 200.
            GraphicPopup.HorizontalOffset = (ActualWidth - lcChild.ActualWidth) / 2.0;
            GraphicPopup.VerticalOffset = 50;
        }
    }

    private void GraphicMouseDown(object sender, MouseButtonEventArgs e)
    {
        // With StaysOpen set to false, a WPF Popup closes when a click lands outside it. This
        // makes the opened table dismissible.
        GraphicPopup.StaysOpen = false;
    }
    #region Box whisker chart         

    public ObservableCollection<BoxWhiskerChartModel> BoxWhiskerData { get; set; }

    /// <summary>
    /// Replaces all series on rtChart with a single box-and-whisker series bound to fixed sample
    /// data. Each model supplies a category through Department and a list of values through Age.
    /// </summary>
    public void DrawBoxPlotSample()
    {
        BoxWhiskerData = new ObservableCollection<BoxWhiskerChartModel>
        {
            new()
            {
                Department = "Development",
                Age = new List<double>
                {
                    22, 22, 23, 25, 25, 25, 26, 27, 27, 28, 28, 29, 30, 32, 34, 32, 34, 36, 35, 38
                }
            },

            new()
            {
                Department = "HR",
                Age = new List<double>() {22, 24, 25, 30, 32, 34, 36, 38, 39, 41, 35, 36, 40, 56}
            },

            new()
            {
                Department = "Sales",
                Age = new List<double> {26, 27, 28, 30, 32, 34, 35, 37, 35, 37, 45}
            },

            new()
            {
                Department = "Inventory",
                Age = new List<double> {26, 27, 29, 32, 34, 35, 36, 37, 38, 39, 41, 43, 58}
            },

            new()
            {
                Department = "Graphics",
                Age = new List<double> {21, 23, 24, 25, 26, 27, 28, 30, 34, 36, 38}
            },

            new()
            {
                Department = "Training", Age = new List<double> {26, 28, 29, 30, 32, 33, 35, 36, 52}
            }
        };

        // XBindingPath and YBindingPath are property names resolved by reflection, so they must
        // match the BoxWhiskerChartModel property names exactly.
        var lcBWSeries = new BoxAndWhiskerSeries
        {
            ItemsSource = BoxWhiskerData, XBindingPath = "Department", YBindingPath = "Age"
        };

        // The chart is cleared first, so the sample is the only series shown.
        rtChart.Series.Clear();
        // Hides the series from the legend, so the legend shows no entry for it.
        lcBWSeries.VisibilityOnLegend = Visibility.Hidden;

        rtChart.Series.Add(lcBWSeries);
    }
}

#endregion
