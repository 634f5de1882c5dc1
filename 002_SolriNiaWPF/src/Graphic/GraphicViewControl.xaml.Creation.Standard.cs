/*
 * Reacts to a change of comparison type or data attributes by adjusting the temporary data source
 * of the current result, starting a recalculation through the query helper and storing the new
 * state as a navigation history entry. It also styles Syncfusion chart axes from appearance
 * settings and works out the Y axis offsets, label format and range from the graph definition and,
 * for line charts, from the plotted cell values. InitAsync binds the control to its document view,
 * result view, result and helpers, attaches the graphic toolbox for ad hoc documents and then
 * builds the chart with CreateAsync. Fields such as rtGraphDef, rtQueryHelper and
 * rtDocumentViewControl, which InitAsync assigns, are read by the other methods. DefineYAxis
 * resets and then writes rtYMax, rtYMin and the two interval offsets on each call. Exceptions in
 * the comparison, attribute and Y axis methods are logged and not rethrown, so callers see a
 * completed task or a normal return even when a step failed.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Models;
using SolriNia.WPF.Properties;
using VelnoNia.PresInterfaces;
using static CalvoVia.AllPower.StarAnalysisOptions;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using Application = System.Windows.Application;
using System.Windows.Markup;
using static CalvoVia.Controls.Graph.PresGraphDef;
using System.Windows.Media.Media3D;
using System.Windows.Documents;
using CalvoVia.AllPower;
using System.Net.Mail;
using VelnoNia.CtrlInterfaces;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    ///     Class GraphicViewControl.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="VelnoNia.CtrlInterfaces.IGraphicViewControl" />
    public partial class GraphicViewControl
        : UserControl, IDisposable, IGraphicViewControl
    {
        /// <summary>
        /// Applies one comparison type to the current result. It does nothing when rtAllPowerResult
        /// is null. NONE, COMPPERCENTCHANGE and COMPMEANPERCENTPOINTSCHANGE always recalculate,
        /// whatever doRecalc says. The other three types recalculate only when doRecalc is true.
        /// Saved comparison elements are used only by COMPMEANPERCENTCHANGE and
        /// COMPTIMEFUNCTIONPLOT. A null list keeps the elements already on the data source. With
        /// setHistory false, the result is recalculated but no history entry or toolbar update is
        /// made.
        /// </summary>
        public async Task ComparisonTypesChangedAsync(EStarComparison pmComparisonType, List<StarSubsetElement> pmSavedComparisonElements = null, bool setHistory = true, bool doRecalc = true)
        {
            try
            {
                if (rtAllPowerResult != null)
                {
                    if (pmSavedComparisonElements != null)
                    {
                        PrinoVia.Helpers.Logger.LogDebug($"START ComparisonTypesChanged Comparison='{pmComparisonType}'  nrComparisons={pmSavedComparisonElements.Count}");
                    }
                    else
                    {
                        PrinoVia.Helpers.Logger.LogDebug($"START ComparisonTypesChanged Comparison='{pmComparisonType}'  Comparison elements = null");
                    }

                    // All five comparison options are removed first, so at most the one for the
                    // requested type is present afterwards. Switching from z scores to percent
                    // change, for example, leaves only COMPPERCENTCHANGE, and NONE leaves none of
                    // them.
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.COMPMEANPERCENTCHANGE);
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.COMPMEANPERCENTPOINTSCHANGE);
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.COMPMEANZ);
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.COMPPERCENTCHANGE);
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(EPLanravanDataOption.COMPTIMEFUNCTIONPLOT);
                    // With NONE, none of the comparison options are present, so the basic
                    // recalculation runs without any comparison.
                    if (pmComparisonType == EStarComparison.NONE)
                    {
                        await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ON_BASIC_CHANGE_1, rtAllPowerResult.TempDataSource, true, false);

                        if (setHistory)
                        {
                            var starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                            // This branch and the next two put TempDataSource itself on the
                            // history object, while the mean, z and time-plot branches put a
                            // ProtobufHelper.Clone of it there.
                            starObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource;
                            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ON_BASIC_CHANGE_1);
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }

                    // Percent change adds its option and recalculates in basic-change mode,
                    // ignoring doRecalc.
                    if (pmComparisonType == EStarComparison.COMPPERCENTCHANGE)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.COMPPERCENTCHANGE);
                        await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ON_BASIC_CHANGE_1, rtAllPowerResult.TempDataSource, true, false);

                        if (setHistory)
                        {
                            var starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                            starObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource;
                            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ON_BASIC_CHANGE_1);
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }

                    }

                    // Percent-points change takes the same path as percent change, with its own
                    // option.
                    if (pmComparisonType == EStarComparison.COMPMEANPERCENTPOINTSCHANGE)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.COMPMEANPERCENTPOINTSCHANGE);
                        await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ON_BASIC_CHANGE_1, rtAllPowerResult.TempDataSource, true, false);

                        if (setHistory)
                        {
                            var starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                            starObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource;
                            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ON_BASIC_CHANGE_1);
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }

                    // The saved elements are set before the recalculation so that it uses them.
                    // The recalculation runs in the limited comparison mode, and the history entry
                    // records that same mode.
                    if (pmComparisonType == EStarComparison.COMPMEANPERCENTCHANGE)
                    {
                        if (pmSavedComparisonElements != null)
                        {
                            rtAllPowerResult.TempDataSource.ComparisonElements = pmSavedComparisonElements;
                        }

                        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.COMPMEANPERCENTCHANGE);

                        if (doRecalc)
                        {
                            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ON_COMPARISON_CHANGE_1_LIMITED, rtAllPowerResult.TempDataSource, true, false);
                        }

                        if (setHistory)
                        {
                            var starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                            // The history entry gets a clone, so later edits to TempDataSource do
                            // not change this recorded state.
                            starObj.LanravanObj.DataSource = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);

                            // update StarElement before saving to history
                            foreach (StarSubsetElement t in starObj.LanravanObj.DataSource.ComparisonElements)
                            {
                                // Elements that are not yet resolved are looked up by ElementId,
                                // using the view id of the first row dimension and the dataset's
                                // database name. An empty RowDimIDs array makes the index throw,
                                // and the outer catch logs that exception.
                                if (t.Element == null)
                                {
                                    t.Element = rtStarHelper.GetStarElement(t.ElementId, starObj.LanravanObj.AllPowerData.StarDataset.RowDimIDs[0].ViewId, starObj.LanravanObj.AllPowerData.StarDataset.DatabaseName);
                                }
                            }

                            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ON_COMPARISON_CHANGE_1_LIMITED);
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }

                    // The z comparison uses the existing comparison elements, because the saved
                    // list is not applied in this branch.
                    if (pmComparisonType == EStarComparison.COMPMEANZ)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.COMPMEANZ);

                        if (doRecalc)
                        {
                            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ON_COMPARISON_CHANGE_1_LIMITED, rtAllPowerResult.TempDataSource, true, false);
                        }

                        if (setHistory)
                        {
                            var starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                            starObj.LanravanObj.DataSource = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);

                            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ON_COMPARISON_CHANGE_1_LIMITED);
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }

                    // The time-function plot is the only type that uses
                    // ON_COMPARISON_CHANGE_3_TIME_FCT_PLOT, both for the recalculation and for the
                    // history entry.
                    if (pmComparisonType == EStarComparison.COMPTIMEFUNCTIONPLOT)
                    {
                        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(EPLanravanDataOption.COMPTIMEFUNCTIONPLOT);

                        if (pmSavedComparisonElements != null)
                        {
                            rtAllPowerResult.TempDataSource.ComparisonElements = pmSavedComparisonElements;
                        }

                        if (doRecalc)
                        {
                            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ON_COMPARISON_CHANGE_3_TIME_FCT_PLOT, rtAllPowerResult.TempDataSource, true, false);
                        }

                        if (setHistory)
                        {
                            var starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                            starObj.LanravanObj.DataSource = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);

                            GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ON_COMPARISON_CHANGE_3_TIME_FCT_PLOT);
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }

                    PrinoVia.Helpers.Logger.LogDebug($"END ComparisonTypesChanged");
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. Options removed or added before the failure stay
                // as they are on TempDataSource.
                PrinoVia.Helpers.Logger.Log(ex);
            }
        }

        /// <summary>
        /// Replaces the star attributes on the temporary data source and recalculates in
        /// data-attributes mode. A null argument, which is the default, sets the attributes to
        /// null. It then stores a clone of rtAllPowerResult.TempDataSource as a history entry.
        /// Unlike the comparison method, it has no switch to skip history.
        /// </summary>
        public async Task DataAttributesChangedAsync(StarAttributes pmChangedStarAttributes = null)
        {
            try
            {
                if (ActualAllPowerResult != null)
                {
                    // use star attributes
                    ActualAllPowerResult.TempDataSource.StarAttributes = pmChangedStarAttributes;
                    await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ON_DATAATTRIBUTES_CHANGE_6, ActualAllPowerResult.TempDataSource, true, false);

                    IStarObj starObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                    // When the document returns no star object, the recalculation stands but no
                    // history entry is added.
                    if (starObj != null)
                    {
                        starObj.LanravanObj.DataSource = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);
                        GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ON_DATAATTRIBUTES_CHANGE_6);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }
            }
            catch (Exception ex)
            {
                PrinoVia.Helpers.Logger.Log(ex);
            }
        }

        /// <summary>
        /// Defines the category axis from appearance.
        /// </summary>
        /// <param name="pmAxis">The pm axis.</param>
        /// <param name="pmAxisAppearance">The pm axis appearance.</param>
        public void DefineCategoryAxisFromAppearance(CategoryAxis pmAxis, PresAppearance pmAxisAppearance)
        {
            // A new LabelStyle replaces any earlier one on each call. Font sizes are converted
            // from points with StyleHelper.ConvertPointsToUwp. The font family is changed only
            // when a name is given, otherwise the axis keeps its current family. Label and axis
            // both get the same foreground and size.
            pmAxis.LabelStyle = new LabelStyle();
            pmAxis.LabelStyle.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmAxisAppearance.ForeColor);
            pmAxis.LabelStyle.FontSize = StyleHelper.ConvertPointsToUwp(pmAxisAppearance.FontData.SizeInPoints);
            if (pmAxisAppearance.FontData != null)
            {
                if(pmAxisAppearance.FontData.Name is not null)
                    pmAxis.FontFamily = new FontFamily(pmAxisAppearance.FontData.Name);
            }
            pmAxis.FontStyle = pmAxisAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal; ;
            pmAxis.FontWeight = pmAxisAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            pmAxis.FontSize = StyleHelper.ConvertPointsToUwp(pmAxisAppearance.FontData.SizeInPoints);
            pmAxis.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmAxisAppearance.ForeColor);
        }

        /// <summary>
        /// Defines the numerical axis from appearance.
        /// </summary>
        /// <param name="pmAxis">The pm axis.</param>
        /// <param name="pmAxisAppearance">The pm axis appearance.</param>
        public void DefineNumericalAxisFromAppearance(NumericalAxis pmAxis, PresAppearance pmAxisAppearance)
        {
            // Unlike the category version, this sets the foreground and size only on the label
            // style, not on the axis itself.
            pmAxis.LabelStyle = new LabelStyle();
            pmAxis.LabelStyle.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(pmAxisAppearance.ForeColor);
            pmAxis.LabelStyle.FontSize = StyleHelper.ConvertPointsToUwp(pmAxisAppearance.FontData.SizeInPoints);
            if (pmAxisAppearance.FontData != null)
            {
                if (pmAxisAppearance.FontData.Name is not null)
                    pmAxis.FontFamily = new System.Windows.Media.FontFamily(pmAxisAppearance.FontData.Name);
            }

            pmAxis.FontStyle = pmAxisAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal; ;
            pmAxis.FontWeight = pmAxisAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
        }

        /// <summary>
        /// Defines the Y axis.
        /// </summary>
        /// <param name="pmYAxis">The pm Y axis.</param>
        /// <param name="pmYMax">The pm Y maximum.</param>
        /// <param name="pmYMin">The pm Y minimum.</param>
        /// <param name="pmShowDataPointLabelsSum"></param>
        /// <param name="pmOcColumnDataModel"></param>
        public void DefineYAxis(NumericalAxis pmYAxis, double pmYMax, double pmYMin, bool pmShowDataPointLabelsSum, ObservableCollection<ColumnDataModel> pmOcColumnDataModel = null)
        {
            // Configures the Y axis in stages: plot offsets, appearance and visibility, label
            // format, fixed scale, then either zero-line suppression for line charts or the scale
            // factor, and finally room for data labels. The fixed-scale flags decide which of the
            // later stages may still move Maximum or Minimum.
            try
            {
                PrinoVia.Helpers.Logger.LogDebug($"START GraphicViewControl DefineYAxis YMax = {pmYMax} YMin = {pmYMin} GraphDef.MaxYScale = {rtGraphDef.MaxYScale}");
                

                pmYAxis.Header = string.Empty;
                pmYAxis.ShowOrigin = false;
                pmYAxis.LabelClicked += PmYAxis_LabelClicked;

                bool applyCustomOffset = false;
                // A value of -1 means unset, so 0 or more is applied. A start or end offset takes
                // precedence over the uniform PlotOffset below.
                if (rtGraphDef.YAxisPlotOffsetStart > -1)
                {
                    pmYAxis.PlotOffsetStart = rtGraphDef.YAxisPlotOffsetStart;
                    applyCustomOffset = true;
                }

                if (rtGraphDef.YAxisPlotOffsetEnd > -1)
                {
                    pmYAxis.PlotOffsetEnd = rtGraphDef.YAxisPlotOffsetEnd;
                    applyCustomOffset = true;
                }

                if (!applyCustomOffset)
                {
                    // The uniform offset is used only when neither a start nor an end offset is
                    // set. Otherwise, when data point labels are shown, the padding equals the Y
                    // axis font size in points; a 10 pt font gives an offset of 10.
                    if (rtGraphDef.YAxisPlotOffset > -1)
                    {
                        pmYAxis.PlotOffset = rtGraphDef.YAxisPlotOffset;
                    }
                    else if (rtGraphDef.ShowDataPointLabels)
                    {
                        pmYAxis.PlotOffset = rtGraphDef.YAxisAppearance.FontData.SizeInPoints;
                    }
                }

                DefineNumericalAxisFromAppearance(pmYAxis, rtGraphDef.YAxisAppearance);
                pmYAxis.ShowGridLines = rtGraphDef.ShowYGrid;
                // The axis shows only when both ShowYAxis and ShowYScale are true.
                pmYAxis.Visibility = rtGraphDef.ShowYAxis && rtGraphDef.ShowYScale ? Visibility.Visible : Visibility.Collapsed;
                
                // Format precedence is: an explicit YAxisFormat first, then a format built from
                // NrAxisDecimals when that is above -1, and otherwise the control's FormatString.
                rtYLabelFormatString = FormatString;

                if (!string.IsNullOrEmpty(rtGraphDef.YAxisFormat))
                {
                    rtYLabelFormatString = rtGraphDef.YAxisFormat;
                }
                else if (rtGraphDef.NrAxisDecimals > -1)
                {
                    rtYLabelFormatString = GetFormatString(rtGraphDef.NrAxisDecimals);
                }

                pmYAxis.LabelFormat = rtYLabelFormatString;
                pmYAxis.LabelCreated += YAxis_LabelCreated;

                // Both offsets are reset on every call. Only the data-label block at the end
                // raises them again.
                rtYaxisPosIntervalOffset = 0;
                rtYaxisNegIntervalOffset = 0;

                // The tracked range starts as the passed values, and the scale-factor and
                // data-label stages below may overwrite it.
                rtYMax = pmYMax;
                rtYMin = pmYMin;

                bool minYscaleDefined = false;
                bool maxYscaleDefined = false;
                if (rtGraphDef.YAxisFixedScale)
                {
                    // A bound within ZeroTolerance of zero counts as not set. With MaxYScale 100
                    // and MinYScale 0, for example, only Maximum is fixed to 100, and the minimum
                    // stays automatic and may still be set later.
                    if (Math.Abs(rtGraphDef.MaxYScale) > ZeroTolerance)
                    {
                        pmYAxis.Maximum = rtGraphDef.MaxYScale;
                        maxYscaleDefined = true;
                    }
                    if (Math.Abs(rtGraphDef.MinYScale) > ZeroTolerance)
                    {
                        pmYAxis.Minimum = rtGraphDef.MinYScale;
                        minYscaleDefined = true;
                    }
                }

                // Zero-line suppression applies only to line chart types with MinZeroLinePercent
                // from 10 up to but not including 100. When this branch is taken, the scale factor
                // below is not applied.
                if (rtGraphDef.SuppressZeroLine && rtGraphDef.MinZeroLinePercent >= 10 && rtGraphDef.MinZeroLinePercent < 100 && IsLineType(rtGraphDef.ChartType))
                {
                    // line types, exclude secondary Y axis line and check whether Y scale is neg or positive

                    int secondaryYaxisIndex = -1;
                    // The secondary-axis row is found by matching the element ID. Rows without an
                    // element never match. If no row is found, the index stays -1 and every row is
                    // counted.
                    if (rtGraphDef.SecondaryYaxis && !string.IsNullOrEmpty(rtGraphDef.SecondaryYaxisRowID))
                    {
                        for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                        {
                            if (rtAllPowerResult.StarDataset.Rows[i].Element?.ID == rtGraphDef.SecondaryYaxisRowID )
                            {
                                secondaryYaxisIndex = i;
                                break;
                            }
                        }
                    }

                    if (pmOcColumnDataModel != null)
                    {
                        double cellValueMinPositive = double.MaxValue;
                        double cellValueMaxNegative = double.MinValue;
                        bool posContainsValue = false;
                        bool negContainsValue = false;

                        foreach (var columnDataModel in pmOcColumnDataModel)
                        {
                            int rowIndex = 0;
                            foreach (var rowValue in columnDataModel.RowValues)
                            {
                                // A value's position in RowValues is treated as the dataset row
                                // index, so only the secondary-axis row is skipped.
                                if (secondaryYaxisIndex != rowIndex)
                                {
                                    // Zero counts as a positive value.
                                    if (rowValue >= 0)
                                    {
                                        posContainsValue = true;
                                        cellValueMinPositive = Math.Min(cellValueMinPositive, (double)rowValue);
                                    }
                                    else if (rowValue < 0)
                                    {
                                        negContainsValue = true;
                                        cellValueMaxNegative = Math.Max(cellValueMaxNegative, (double)rowValue);
                                    }
                                }

                                rowIndex += 1;
                            }
                        }

                        // Moves the baseline only when all counted values share one sign. Positive
                        // values 50, 80 and 120 with MinZeroLinePercent 40 give Minimum 50 × 40 ×
                        // 0.01 = 20. A zero among them makes the smallest positive value 0, so no
                        // minimum is set, and a mix of signs leaves both bounds alone.
                        if (cellValueMinPositive > 0 && cellValueMinPositive < double.MaxValue && !(posContainsValue && negContainsValue))
                        {
                            pmYAxis.Minimum = cellValueMinPositive * rtGraphDef.MinZeroLinePercent * 0.01;
                        }
                        else if (cellValueMaxNegative < 0 && cellValueMaxNegative > double.MinValue && !(posContainsValue && negContainsValue))
                        {
                            // For all-negative data, -30 and -60 with 40 percent give Maximum -30
                            // × 40 × 0.01 = -12, which is also kept in
                            // rtMaxNegLineValueCalculated.
                            pmYAxis.Maximum = rtMaxNegLineValueCalculated = cellValueMaxNegative * rtGraphDef.MinZeroLinePercent * 0.01;
                        }
                    }
                }
                else if (rtGraphDef.YAxisScaleFactor != 0 && !rtGraphDef.YAxisFixedScale)
                {
                    // determine min and max
                    if (Math.Abs(pmYMax) >= 0 && pmYMax > 0)
                    {
                        // The scale factor is a percentage of headroom, rounded up. A maximum of
                        // 87 with factor 10 gives 87 × 1.1 = 95.7, which rounds up to 96.
                        pmYAxis.Maximum = Math.Ceiling(pmYMax * (1 + rtGraphDef.YAxisScaleFactor / 100d));
                        rtYMax = Math.Ceiling(pmYMax * (1 + rtGraphDef.YAxisScaleFactor / 100d));
                    }

                    if (Math.Abs(pmYMin) >= 0)
                    {
                        if (pmYMin < 0)
                        {
                            // A negative minimum is widened away from zero. -42 with factor 10
                            // gives -46.2, and Math.Ceiling rounds that toward positive infinity
                            // to -46.
                            pmYAxis.Minimum = Math.Ceiling(pmYMin * (1 + rtGraphDef.YAxisScaleFactor / 100d));
                            rtYMin = Math.Ceiling(pmYMin * (1 + rtGraphDef.YAxisScaleFactor / 100d));
                        }
                        else if (pmYMin > 0)
                        {
                            // A positive minimum is lowered toward zero. 25 with factor 10 gives
                            // 22.5, which rounds up to 23.
                            pmYAxis.Minimum = Math.Ceiling(pmYMin * (1 - rtGraphDef.YAxisScaleFactor / 100d));
                            rtYMin = Math.Ceiling(pmYMin * (1 - rtGraphDef.YAxisScaleFactor / 100d));
                        }
                    }
                }

                // add interval offset to y-axis for extra space for dataLabel in Column, Bar or Area chart type. ignore for special cases
                if ((rtGraphDef.ChartType == EChartType.BAR || rtGraphDef.ChartType == EChartType.COLUMN || rtGraphDef.ChartType == EChartType.AREA || rtGraphDef.ChartType == EChartType.RANGEAREA) &&
                    ((pmShowDataPointLabelsSum || rtGraphDef.ChartType == EChartType.AREA || rtGraphDef.ChartType == EChartType.RANGEAREA) && (rtGraphDef.StackedChartType != PresGraphDef.EStackedChartType.CUMULATED && rtGraphDef.YAxisScaleFactor == 0)) ||
                    (rtGraphDef.ChartType == EChartType.BAR && rtGraphDef.StackedChartType != PresGraphDef.EStackedChartType.CUMULATED && rtGraphDef.YAxisScaleFactor == 0 && rtGraphDef.ChartTypeDeviant?.Count > 0))
                {
                    // The block runs in two cases, because && binds tighter than ||. The first is
                    // bar, column, area or range-area charts that show summed labels, or are area
                    // or range-area, and are not cumulated and have no scale factor. The second is
                    // non-cumulated bar charts with no scale factor that have deviant chart types.
                    // A fixed maximum set earlier is never overridden here.
                    if (pmYMax >= 0 && !maxYscaleDefined)
                    {
                        pmYAxis.Maximum = pmYMax;
                        rtYMax = pmYMax;

                        PrinoVia.Helpers.Logger.LogDebug($"DefineYAxis max y: {pmYAxis.Maximum}");

                        // Rotated labels and column charts get an offset of 1.5, and other cases
                        // get 1.0.
                        if ( rtGraphDef.RotateDataPointLabels || rtAutoRotateDataPointLabels || rtGraphDef.ChartType == EChartType.COLUMN)
                        {
                            rtYaxisPosIntervalOffset = 1.5;
                        }
                        else
                        {
                            rtYaxisPosIntervalOffset = 1.0;
                        }
                    }

                    // The negative side mirrors the positive one, but only when there are values
                    // below zero and no fixed minimum.
                    if (pmYMin < 0 && !minYscaleDefined)
                    {
                        pmYAxis.Minimum = pmYMin;
                        rtYMin = pmYMin;

                        if (rtGraphDef.RotateDataPointLabels || rtAutoRotateDataPointLabels || rtGraphDef.ChartType == EChartType.COLUMN)
                        {
                            rtYaxisNegIntervalOffset = 1.5;
                        }
                        else
                        {
                            rtYaxisNegIntervalOffset = 1.0;
                        }
                    }
                }

                PrinoVia.Helpers.Logger.LogDebug("END GraphicViewControl DefineYAxis");
            }
            catch (Exception ex)
            {
                // A failure part way leaves the axis with whatever settings were applied before
                // it.
                PrinoVia.Helpers.Logger.Log(ex);
            }
        }

        /// <summary>
        /// After any Y label is clicked, the chart's context menu becomes the Y axis menu built by
        /// GetContextMenuYAxis.
        /// </summary>
        private void PmYAxis_LabelClicked(object sender, AxisLabelClickedEventArgs e)
        {
            rtChart.ContextMenu = GetContextMenuYAxis();
        }

        /// <summary>
        /// Gets the document view.
        /// </summary>
        /// <returns>DocumentViewControl.</returns>
        public IDocumentViewControl GetDocumentView()
        {
            // Falls back to the query helper's document view when this control has none assigned.
            return rtDocumentViewControl ?? rtQueryHelper.GetDocumentView();
        }

        /// <summary>
        /// Provides access to the created graphic for saving or copying.
        /// </summary>
        /// <returns>Graphic or null.</returns>
        public object GetGraphic()
        {
            return rtChart;
        }

        public int ToolTipFontSize
        {
            get
            {
                // A fixed size that does not depend on the graph appearance.
                return 24;
            }
        }

        /// <summary>
        ///     Handles the Loaded event of the RtSunburstChart control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void RtSunburstChart_Loaded(object sender, RoutedEventArgs e)
        {
            // Turns on sunburst data labels once the chart has loaded.
            rtSunburstChart.DataLabelInfo.ShowLabel = true;
        }

        /// <summary>
        /// Called from the ResultViewControl.
        /// </summary>
        /// <param name="pmDocumentViewControl">The document view control.</param>
        /// <param name="pmResultViewControl"></param>
        /// <param name="pmAllPowerResult">The pm all power dataset.</param>
        /// <param name="pmStarHelper"></param>
        /// <param name="pmQueryHelper">The pm query helper.</param>
        /// <param name="pmToolBoxContainer">The tool box container.</param>
        /// <returns>System.String.</returns>
        public async Task<string> InitAsync(Document.DocumentViewControl pmDocumentViewControl, Result.ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, Helpers.QueryHelper pmQueryHelper, ContentControl pmToolBoxContainer)
        {
            // Assigns the document view, result view, result and graph definition before anything
            // reads them. It returns null without creating a chart when the dataset has no columns
            // or rows. Otherwise it returns the result of CreateAsync.
            PrinoVia.Helpers.Logger.LogDebug("START GraphicViewControl 2 Init");
            DocumentViewControl = pmDocumentViewControl;
            rtResultViewControl = pmResultViewControl;
            ActualAllPowerResult = pmAllPowerResult;
            rtGraphDef = pmAllPowerResult.GraphDef;
            // The label passes on layout read the graph definition, so they start once it is set.
            rtChart.LayoutUpdated -= ChartOnLayoutUpdated;
            rtChart.LayoutUpdated += ChartOnLayoutUpdated;
            rtStarHelper = pmStarHelper;
            rtQueryHelper = pmQueryHelper;
            // ResourceId is taken from the result only on the first initialisation and is kept on
            // later calls.
            if (ResourceId == null)
            {
                ResourceId = pmAllPowerResult.ActiveAllPowerControlID;
                
            }
            rtToolBoxContainer = pmToolBoxContainer;

            // The graphic toolbox is attached only for ad hoc documents.
            if (rtDocumentViewControl?.IsAdhoc == true)
            {
                // A toolbox already in the container is reused, and its accordion is initialised
                // with this result and control.
                if (rtGraphicToolBox == null && pmToolBoxContainer != null)
                {
                    if (pmToolBoxContainer?.Content is GraphicToolBox gm)
                    {
                        rtGraphicToolBox = gm;
                    }
                }

                if (rtGraphicToolBox != null)
                {
                    rtGraphicToolBox.InitAccordion(pmResultViewControl, pmAllPowerResult, this);
                    rtGraphicToolBox.CtlQueryToolBar.UpdateIconForeground();
                }

                // If the container holds something other than a GraphicToolBox, a new one is
                // created. The container content is then set through _dispatcher.
                if (pmToolBoxContainer != null)
                {
                    if (pmToolBoxContainer?.Content is GraphicToolBox gm)
                    {
                        rtGraphicToolBox = gm;
                    }
                    else
                    {
                        rtGraphicToolBox = new GraphicToolBox(pmDocumentViewControl, pmResultViewControl, pmAllPowerResult, this);
                    }
                    _dispatcher.Run(() =>
                    {
                        pmToolBoxContainer.Content = rtGraphicToolBox;
                    });
                }
            }
            LocalizeContextMenu();

            // Missing columns or rows stop initialisation before the chart is built. Ad hoc
            // documents also show a 400 by 150 dialog asking the user to check the definition.
            if (rtAllPowerResult.StarDataset.Cols == null || rtAllPowerResult.StarDataset.Rows == null)
            {
                PrinoVia.Helpers.Logger.LogWarning("InitLocally Cols or Row = null");
                if (rtDocumentViewControl?.IsAdhoc == true)
                {
                    var dialogText = "CheckDefinition".GetLocalized();
                    await _dialogService.ShowDialogWithResultAsync(dialogText, "ok".GetLocalized(), "", 400, 150);
                }
                return null;
            }

            // ConfigureAwait(true) resumes on the captured context, so FakeSizeChange runs there
            // once the chart is created.
            var result = await CreateAsync(pmAllPowerResult, pmStarHelper, pmQueryHelper).ConfigureAwait(true);
            FakeSizeChange();

            PrinoVia.Helpers.Logger.LogDebug("END GraphicViewControl 2 Init");
            return result;
        }
    }
}
