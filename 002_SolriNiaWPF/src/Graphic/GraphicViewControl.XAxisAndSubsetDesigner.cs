/*
 * Builds pieces of a chart view from the graph definition in rtGraphDef: the category X axis, the
 * optional secondary Y axis on line series, titles and footers, and the subset designer round trip
 * to the server. DefineXAxis and FillLineProperties each return a configured chart object, and on
 * an exception they log it and return null. DoSecondaryAsync decides per row whether
 * FillLineProperties should put that row's line on the secondary axis. Subset changes come in
 * through PerformServerActionForOlapSubsetDesignerAsync, which validates the dialog and then hands
 * its subsets to PerformServerActionForOlapSubsetAsync. That method runs the recalculation, reload
 * and history update on the dispatcher.
 */
#nullable enable
namespace SolriNia.WPF.Graphic;

#region

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Document;
using Helpers;
using Microsoft.Win32;
using Models;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using Syncfusion.UI.Xaml.Charts;

#endregion

/// <summary>
///     Interaction logic for GraphicViewControl.xaml
/// </summary>
public partial class GraphicViewControl : IGraphicViewControl
{
    /// <summary>
    /// Creates a new CategoryAxis on each call. Label brush, font and grid lines come from
    /// rtGraphDef, and the label template comes from the control resource "axisLabelTemplate". A
    /// scroll bar is added only when pmShowHorizontalScrollbar is true.
    /// </summary>
    private CategoryAxis DefineXAxis(bool pmShowHorizontalScrollbar)
    {
        try
        {
            CategoryAxis lcPrimaryAxis = new();
            lcPrimaryAxis.Header = "";
            lcPrimaryAxis.HeaderPosition = AxisHeaderPosition.Center;
            lcPrimaryAxis.LabelsIntersectAction = rtGraphDef.AxisLabelsIntersectAction;
            lcPrimaryAxis.MultiLevelLabelsBorderType = BorderType.None;
            lcPrimaryAxis.LabelRotationAngle = rtGraphDef.XAxisLableAngle;
            lcPrimaryAxis.ShowGridLines = rtGraphDef.ShowXGrid;

            lcPrimaryAxis.LabelStyle = new LabelStyle();
            lcPrimaryAxis.LabelStyle.Foreground =
                StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.XAxisAppearance.ForeColor);
            lcPrimaryAxis.LabelStyle.FontSize =
                StyleHelper.ConvertPointsToUwp(rtGraphDef.XAxisAppearance.FontData.SizeInPoints);
            if (rtGraphDef.XAxisAppearance.FontData is { Name: not null })
            {
                lcPrimaryAxis.LabelStyle.FontFamily = new FontFamily(rtGraphDef.XAxisAppearance.FontData.Name);
            }

            lcPrimaryAxis.FontStyle = rtGraphDef.XAxisAppearance.FontData.Italic
                ? FontStyles.Italic
                : FontStyles.Normal;
            lcPrimaryAxis.FontWeight = rtGraphDef.XAxisAppearance.FontData.Bold
                ? FontWeights.Bold
                : FontWeights.Normal;

            // An interval below 1, such as 0 or a negative value, leaves the axis on its own
            // automatic interval.
            if (rtGraphDef.XAxisInterval >= 1)
            {
                lcPrimaryAxis.Interval = rtGraphDef.XAxisInterval;
            }

            // The range-changed handler is attached only when scrolling is enabled. Touch mode and
            // thumb resizing are turned off, so the visible range changes only through the scroll
            // bar.
            if (pmShowHorizontalScrollbar)
            {
                lcPrimaryAxis.EnableScrollBar = true;
                lcPrimaryAxis.EnableTouchMode = false;
                lcPrimaryAxis.EnableScrollBarResizing = false;

                lcPrimaryAxis.ActualRangeChanged += XAxisOnActualRangeChanged;
            }

            lcPrimaryAxis.Visibility = rtGraphDef.ShowXAxis ? Visibility.Visible : Visibility.Collapsed;

            // A stored offset of -1 means "use the default": 50 for line and area chart types, and
            // 10 for every other type. Any other value, including 0, is used exactly as stored.
            if (rtGraphDef.XAxisPlotOffset == -1)
            {
                if (IsLineAreaType(rtGraphDef.ChartType))
                {
                    lcPrimaryAxis.PlotOffsetStart = 50;
                }
                else
                {
                    lcPrimaryAxis.PlotOffsetStart = 10;
                }
            }
            else
            {
                lcPrimaryAxis.PlotOffsetStart = rtGraphDef.XAxisPlotOffset;
            }

            // Uses the same -1 default rule as the start offset, applied to the end of the axis.
            if (rtGraphDef.XAxisPlotOffsetEnd == -1)
            {
                if (IsLineAreaType(rtGraphDef.ChartType))
                {
                    lcPrimaryAxis.PlotOffsetEnd = 50;
                }
                else
                {
                    lcPrimaryAxis.PlotOffsetEnd = 10;
                }
            }
            else
            {
                lcPrimaryAxis.PlotOffsetEnd = rtGraphDef.XAxisPlotOffsetEnd;
            }

            var lcDataTemplate = Resources["axisLabelTemplate"] as DataTemplate;

            lcPrimaryAxis.LabelTemplate = lcDataTemplate;

            // Applies the remaining appearance settings after the label style is set here, so
            // whatever DefineCategoryAxisFromAppearance sets on the axis wins over the values
            // above.
            DefineCategoryAxisFromAppearance(lcPrimaryAxis, rtGraphDef.XAxisAppearance);
            lcPrimaryAxis.MouseDown += XAxis_MouseDownAsync;

            return lcPrimaryAxis;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return null;
        }
    }

    /// <summary>
    /// Returns true when the given row is the one configured for the secondary Y axis. The row's
    /// hint id must also equal SecondarYAxisRowHintID. When the secondary axis is off or has no row
    /// id, the result is false without a lookup.
    /// </summary>
    private async Task<bool>
        DoSecondaryAsync(
            ColRowDefinition pmColRow)
    {
        try
        {
            var lcDoSecondary = false;
            if (rtGraphDef.SecondaryYaxis && !string.IsNullOrEmpty(rtGraphDef.SecondaryYaxisRowID))
            {
                // First path: the row carries an element id, so it is compared directly with the
                // configured row id.
                if (pmColRow.ElementID != null)
                {
                    if ((rtGraphDef.SecondaryYaxisRowID == pmColRow.ElementID) &
                        (rtGraphDef.SecondarYAxisRowHintID == pmColRow.HintMemId))
                    {
                        lcDoSecondary = true;
                    }
                }
                else if (pmColRow.Element != null)
                {
                    // Second path: the row's caption matches its element's caption. The configured
                    // id must then have exactly two dot-separated parts, and the second part is
                    // read as the element number. For example, "A.7" gives 7, which must equal
                    // ElementNumID. Ids with any other number of parts never match.
                    if (string.Equals(pmColRow.Caption, pmColRow.Element.Caption))
                    {
                        var lcDoubleIds = rtGraphDef.SecondaryYaxisRowID.Split('.');
                        if (lcDoubleIds.Length == 2)
                        {
                            // int.Parse throws on a non-numeric second part. The catch below turns
                            // that into false.
                            var lcElementNum = int.Parse(lcDoubleIds[1]);
                            if ((lcElementNum == pmColRow.ElementNumID) &
                                (rtGraphDef.SecondarYAxisRowHintID == pmColRow.HintMemId))
                            {
                                lcDoSecondary = true;
                            }
                        }
                    }
                    else
                    {
                        // Third path: the caption has been changed from the element's own caption.
                        // The element is looked up by caption in its dimension, and if no element
                        // is found the row is not secondary.
                        var lcElementFromCaption =
                            await rtStarHelper.GetElementFromCaption(pmColRow.Element.Dim, pmColRow.Caption);

                        if (lcElementFromCaption == null)
                        {
                            return false;
                        }

                        if ((rtGraphDef.SecondaryYaxisRowID == lcElementFromCaption.ID) &
                            (rtGraphDef.SecondarYAxisRowHintID == pmColRow.HintMemId))
                        {
                            lcDoSecondary = true;
                        }
                    }
                }
            }

            return lcDoSecondary;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return false;
        }
    }

    /// <summary>
    /// Styles a line series and, when pmDoSecondary is set, gives it its own numeric Y axis on the
    /// opposite side. pmRow selects which entry of each item's RowValues is scanned for that axis's
    /// range.
    /// </summary>
    private LineSeries? FillLineProperties(LineSeries pmLineSeries, bool pmDoSecondary, int pmRow)
    {
        try
        {
            pmLineSeries.LegendIcon = ChartLegendIcon.SeriesType;

            var lcFormatString = FormatString;
            // A SecondYAxisNrDecimals of -1 or lower keeps the control's general FormatString.
            // Only secondary series get the decimal-specific format.
            if ((rtGraphDef.SecondYAxisNrDecimals > -1) & pmDoSecondary)
            {
                lcFormatString = GetFormatString(rtGraphDef.SecondYAxisNrDecimals);
            }


            //data points on line
            pmLineSeries.AdornmentsInfo =
                SetSeriesAdornmentsInfos(lcFormatString, AdornmentsLabelPosition.Outer,
                    AdornmentsPosition.Top, true);

            if (pmDoSecondary)
            {
                var lcSecondaryAxis = new NumericalAxis();
                // With a fixed scale the stored min and max are used unchanged. Otherwise the
                // range is derived from the data below.
                if (rtGraphDef.SecondYAxisFixedScale)
                {
                    lcSecondaryAxis.Minimum = rtGraphDef.SecondYAxisMin;
                    lcSecondaryAxis.Maximum = rtGraphDef.SecondYAxisMax;
                }
                else
                {
                    double lcMax = double.MinValue;
                    double lcMin = double.MaxValue;
                    // Scans every item bound to the series. The ItemsSource must be an
                    // ObservableCollection of ColumnDataModel or the cast throws, which the catch
                    // turns into a null result.
                    foreach (ColumnDataModel? lcObject in (ObservableCollection<ColumnDataModel>)pmLineSeries
                        .ItemsSource)
                    {
                        if (lcObject.RowValues[pmRow] < lcMin)
                        {
                            lcMin = Convert.ToDouble(lcObject.RowValues[pmRow]);
                        }

                        if (lcObject.RowValues[pmRow] > lcMax)
                        {
                            lcMax = Convert.ToDouble(lcObject.RowValues[pmRow]);
                        }
                    }

                    // The raw extremes are stored before any padding. With no items they stay
                    // double.MinValue and double.MaxValue, and then none of the bound rules below
                    // applies.
                    rtSecondYMax = lcMax;
                    rtSecondYMin = lcMin;

                    // All-negative data pins the top of the axis at 0, and all-positive data pins
                    // the bottom at 0, so zero stays visible. Mixed-sign data leaves both ends to
                    // the chart.
                    if ((lcMax < 0) && (lcMin < 0))
                    {
                        lcSecondaryAxis.Maximum = 0;
                    }

                    if ((lcMax > 0) && (lcMin > 0))
                    {
                        lcSecondaryAxis.Minimum = 0;
                    }

                    // Pads the range outward by the scale factor as a percentage. For example, a
                    // max of 83 with factor 10 gives Ceiling(91.3) = 92, and a min of -45 gives
                    // Floor(-49.5) = -50. A positive max overrides the 0 set for all-negative data
                    // only in the mixed case, because both conditions require the matching sign.
                    if ((lcMax > 0) && (rtGraphDef.SecondYAxisScaleFactor > 0))
                    {
                        lcSecondaryAxis.Maximum =
                            Math.Ceiling(lcMax * (1 + (rtGraphDef.SecondYAxisScaleFactor / 100.0)));
                    }

                    if ((lcMin < 0) && (rtGraphDef.SecondYAxisScaleFactor > 0))
                    {
                        lcSecondaryAxis.Minimum =
                            Math.Floor(lcMin * (1 + (rtGraphDef.SecondYAxisScaleFactor / 100.0)));
                    }
                }

                lcSecondaryAxis.ShowGridLines = false;
                lcSecondaryAxis.OpposedPosition = true;
                // The opposed axis is offset by the label font size in points.
                lcSecondaryAxis.PlotOffset = rtGraphDef.SecondYAxisAppearance.FontData.SizeInPoints;
                lcSecondaryAxis.LabelStyle = new LabelStyle();
                lcSecondaryAxis.LabelStyle.Foreground =
                    StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.SecondYAxisColor);
                lcSecondaryAxis.LabelStyle.FontSize =
                    StyleHelper.ConvertPointsToUwp(rtGraphDef.SecondYAxisAppearance.FontData.SizeInPoints);
                if (rtGraphDef.SecondYAxisAppearance.FontData is { Name: not null })
                {
                    lcSecondaryAxis.LabelStyle.FontFamily =
                        new FontFamily(rtGraphDef.SecondYAxisAppearance.FontData.Name);
                }

                lcSecondaryAxis.FontStyle = rtGraphDef.SecondYAxisAppearance.FontData.Italic
                    ? FontStyles.Italic
                    : FontStyles.Normal;
                lcSecondaryAxis.FontWeight = rtGraphDef.SecondYAxisAppearance.FontData.Bold
                    ? FontWeights.Bold
                    : FontWeights.Normal;
                // rtYLabelFormatString receives the general FormatString, while this axis's own
                // labels use lcFormatString, which may carry the secondary decimal count.
                rtYLabelFormatString = FormatString;
                lcSecondaryAxis.LabelFormat = lcFormatString;
                pmLineSeries.StrokeThickness = rtGraphDef.LineWidth;
                // A one-brush custom palette makes the whole secondary line use SecondYAxisColor,
                // whatever series colors are configured elsewhere.
                var lcModel = new ChartColorModel();
                //for now use the same color ignore user settings for secondary Y
                lcModel.CustomBrushes.Add(
                    StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.SecondYAxisColor));
                pmLineSeries.Palette = ChartColorPalette.Custom;
                pmLineSeries.ColorModel = lcModel;
                pmLineSeries.YAxis = lcSecondaryAxis;

                // Removing the handler before adding it keeps a single subscription.
                lcSecondaryAxis.ActualRangeChanged -= SecondaryYAxis_ActualRangeChanged;
                lcSecondaryAxis.ActualRangeChanged += SecondaryYAxis_ActualRangeChanged;
            }
            else
            {
                pmLineSeries.StrokeThickness = rtGraphDef.LineWidth;
            }

            return pmLineSeries;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return null;
        }
    }

    /// <summary>
    /// Loads the cube's dimensions and the star cube for the current result and passes them to the
    /// subset dialog's Init together with the axis being edited. The dialog must be initialised
    /// this way before its subsets are read in PerformServerActionForOlapSubsetDesignerAsync.
    /// </summary>
    private async Task
        InitSubsetDesignerControlAsync(StarDimSubset pmStarDimSubset, ISubsetDialog pmSubsetLevelControl,
            AxisType axisType)
    {
        var lcStarDims = rtStarHelper.GetDims(rtAllPowerResult.StarDataset.DatabaseName,
            rtAllPowerResult.StarDataset.CubeID,
            true);
        var lcStarCube = rtStarHelper.GetStarCube(rtAllPowerResult);

        await pmSubsetLevelControl.Init(lcStarCube, rtQueryHelper, false, rtStarHelper, lcStarDims,
            rtAllPowerResult, axisType, false);
    }


    /// <summary>
    /// Because of Conditional("DEBUG"), calls to this method are compiled away in builds without
    /// the DEBUG symbol. The debug text block then keeps the Collapsed state set in
    /// InitTitlesAndFooter.
    /// </summary>
    [Conditional("DEBUG")]
    private void SetDebugText()
    {
        tbDebugInfo.Text = InstanceID + ", " + ResourceId;
        if (rtUseFastBitMapSeries)
        {
            tbDebugInfo.Text += " FastBitmapSeries";
        }

        // Each data-source flag is appended only when it is true, so a missing result or data
        // source adds nothing.
        if (rtAllPowerResult?.TempDataSource?.UseUltimateCols == true)
        {
            tbDebugInfo.Text += " UltimateCols";
        }

        if (rtAllPowerResult?.TempDataSource?.UseUltimateRows == true)
        {
            tbDebugInfo.Text += " UltimateRows";
        }

        tbDebugInfo.Visibility = Visibility.Visible;
        tbDebugInfo.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.BackGroundColor);
    }

    /// <summary>
    /// Fills the title, additional title, footnote and unit title from the result through the
    /// document view control, and paints the main grid with the graph background.
    /// </summary>
    private void InitTitlesAndFooter(AllPowerResult pmAllPowerResult)
    {
        gridMain.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.BackGroundColor);
        rtDocumentViewControl.SetTitle(pmAllPowerResult, tbResolvedSlicers, tbPdfTitle, vbImage, bImagePreviewRect);

        // Handlers are removed before being added so that repeated calls leave exactly one
        // MouseDown subscription on each text block.
        tbResolvedSlicers.MouseDown -= OnTextBox_MouseDown;
        tbResolvedSlicers.MouseDown += OnTextBox_MouseDown;

        rtDocumentViewControl.SetAdditionalTitle(pmAllPowerResult, tbTitleAdditional);
        tbTitleAdditional.MouseDown -= OnTextBox_MouseDown;
        tbTitleAdditional.MouseDown += OnTextBox_MouseDown;
        // The chart header is always collapsed here. Its background is chosen only when
        // SunburstShowColumnDim is set, and a null background color falls back to transparent.
        tbChartHeader.Visibility = Visibility.Collapsed;
        if (rtGraphDef.SunburstShowColumnDim)
        {
            if (rtGraphDef.BackGroundColor != null)
            {
                tbChartHeader.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.BackGroundColor);
            }
            else
            {
                tbChartHeader.Background = Brushes.Transparent;
            }
        }

        rtDocumentViewControl.SetFootnote(pmAllPowerResult, tbFooter, tbPdfFooter, null);

        tbFooter.MouseDown -= OnTextBox_MouseDown;
        tbFooter.MouseDown += OnTextBox_MouseDown;

        rtDocumentViewControl.SetUnitTitle(pmAllPowerResult, tbUnitTitle);

        tbDebugInfo.Visibility = Visibility.Collapsed;
        tbDebugInfo.Visibility = Visibility.Collapsed;
    }


    /// <summary>
    /// Adds an empty, zero-width multi-level label at column pmCol on level pmLevel of the primary
    /// axis. It carries no text but still takes up that label level at that column.
    /// </summary>
    private void InsertDummyRowForSelectedColMarker(int pmCol, int pmLevel)
    {
        try
        {
            var lcDummyLabel = new ChartMultiLevelLabel
            {
                Start = pmCol,
                End = pmCol,
                Text = "",
                Level = pmLevel,
                LabelAlignment = LabelAlignment.Start
            };
            rtChart.PrimaryAxis.MultiLevelLabels.Add(lcDummyLabel);
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// Returns false without contacting the server when the dialog reports invalid data. Otherwise
    /// it reads the edited subsets and waits for the whole server round trip before returning true.
    /// </summary>
    private async Task<bool> PerformServerActionForOlapSubsetDesignerAsync(AxisType pmAxisType,
        ISubsetDialog? pmLevelControl)
    {
        var lcIsDataOk =
            await pmLevelControl.IsDataOk();

        if (!lcIsDataOk)
        {
            return false;
        }

        var lcStarDimSubsets = await pmLevelControl.GetStarDimSubsets();
        await PerformServerActionForOlapSubsetAsync(pmAxisType, lcStarDimSubsets);
        return true;
    }

    public async Task PerformServerActionForOlapSubsetAsync(AxisType pmAxisType, StarDimSubsets lcStarDimSubsets)
    {
        ServerAction lcServerAction;

        // The same helper builds both actions, and only the argument slot differs. Column subsets
        // go in the fourth argument, and any axis type other than ColAxis goes in the fifth, row
        // argument.
        if (pmAxisType == AxisType.ColAxis)
        {
            lcServerAction = BelveRio.Helpers.ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null,
                lcStarDimSubsets, null, ActualAllPowerResult);
        }
        else
        {
            lcServerAction = BelveRio.Helpers.ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, null,
                lcStarDimSubsets, ActualAllPowerResult);
        }

        // RunAsync takes an Action, so the async lambda is awaited through the completion
        // source; failures are logged there instead of escaping the lambda.
        TaskCompletionSource<bool> lcCompletion = new TaskCompletionSource<bool>();
        // The whole update runs on the UI dispatcher. SetResult is called after the try/catch, so
        // the awaiting caller resumes even when a step inside fails.
        await _dispatcher.RunAsync(async void () =>
        {
            try
            {
                var lcStarObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                //clone - we had lost and mixing up active overwrite and main return values.
                if (lcStarObj != null)
                {
                    // The star object gets protobuf clones of the current result and its data
                    // source rather than the live instances. The cube id is copied back onto each
                    // clone when one is set.
                    lcStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(rtAllPowerResult);

                    if (rtAllPowerResult.CubeID != null)
                    {
                        lcStarObj.LanravanObj.AllPowerData.CubeID = rtAllPowerResult.CubeID;
                    }

                    lcStarObj.LanravanObj.DataSource = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);
                    if (rtAllPowerResult.CubeID != null)
                    {
                        lcStarObj.LanravanObj.DataSource.CubeId = rtAllPowerResult.CubeID;
                    }
                }

                // Recalculation is started before the new result is requested with the server
                // action. Both calls use a fresh CancellationToken that is never cancelled.
                await rtQueryHelper.StartRecalc(this, ActualAllPowerResult,
                    RecalcStarAllPower.ERecalcStarAllPower.RecalculateRefreshLogic,
                    ActualAllPowerResult.TempDataSource, true);

                var lcAllPowerResult =
                    await rtQueryHelper.GetAllPowerResultByServerActionAsync(lcServerAction, true, new CancellationToken(),
                        "");

                // The view is updated with the result returned for the server action, under the
                // document view control's current instance id.
                await rtDocumentViewControl.UpdateAsync(lcAllPowerResult, rtDocumentViewControl.ActualInstanceId,
                    new CancellationToken(), false, true);
                //add history here explicitly
                if (lcStarObj != null)
                {
                    // The history entry records whether column or row dimensions were filtered.
                    // Other axis types add no entry, but the history buttons are still refreshed.
                    switch (pmAxisType)
                    {
                        case AxisType.ColAxis:
                            StarNavigationUtilities.AddHistory(lcStarObj,
                                RecalcStarAllPower.ERecalcStarAllPower.FilterColumnDimensionsRecalcData);
                            break;
                        case AxisType.RowAxis:
                            StarNavigationUtilities.AddHistory(lcStarObj,
                                RecalcStarAllPower.ERecalcStarAllPower.FilterRowDimensionsRecalcData);
                            break;
                    }

                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            lcCompletion.SetResult(true);
        });

        await lcCompletion.Task;
    }
}
