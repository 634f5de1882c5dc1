/*
 * A settings panel for a graph definition's row, column and drill-down options, using numeric and
 * checkbox controls. SetData stores a clone of the definition, and Init then fills the controls
 * from it and disables those that do not apply to the chart type. UpdateData calls UpdateGraphDef,
 * which writes the controls back into that clone and into the analysis options of AllPowerResult,
 * which are edited in place. The row key and alias fields exclude each other through their
 * ValueChanged handlers, and so do the column key and alias fields. The random-data and
 * reverse-sign handlers copy the current result into the document and record a history entry.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;

namespace SolriNia.WPF.GraphicOptions;

public partial class GraphOptionsRowsCol : ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
{
    #region Variables

    /// <summary>
    /// A working copy set by SetData. Edits stay here until UpdateData passes it to the callback.
    /// </summary>
    private PresGraphDef rtGraphDef;
    /// <summary>
    /// Unlike the graph definition, this is not cloned. UpdateGraphDef changes its NoOtherSums and
    /// DataOptions directly, so it must be set before that call.
    /// </summary>
    private AllPowerResult rtAllPowerResult;
    private DocumentViewControl documentViewControl;
    private QueryHelper queryHelper;
    private GraphicViewControl graphicViewControl;

    /// <summary>
    /// Lets a second Dispose call return at once.
    /// </summary>
    private bool rtDisposed;

    /// <summary>
    /// Wraps IntPtr.Zero with ownsHandle set to true. It is disposed together with the numeric
    /// controls in Dispose(true).
    /// </summary>
    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    #endregion

    #region Construction and Destructor

    public GraphOptionsRowsCol()
    {
        InitializeComponent();
    }

    #endregion

    #region Properties

    public PresGraphDef GraphDef
    {
        get => rtGraphDef;
        set => rtGraphDef = value;
    }

    public AllPowerResult AllPowerResult
    {
        get => rtAllPowerResult;
        set => rtAllPowerResult = value;
    }

    public DocumentViewControl DocumentViewControl
    {
        get => documentViewControl;
        set => documentViewControl = value;
    }

    public QueryHelper QueryHelper
    {
        get => queryHelper;
        set => queryHelper = value;
    }

    public GraphicViewControl GraphicViewControl
    {
        get => graphicViewControl;
        set => graphicViewControl = value;
    }

    #endregion

    #region interace ISettingsView

    /// <summary>
    /// Writes the control values into the definition first, so the callback receives the updated
    /// object. A null callback is skipped.
    /// </summary>
    public void UpdateData(Action<PresGraphDef> afterUpdateAction)
    {
        UpdateGraphDef();
        afterUpdateAction?.Invoke(rtGraphDef);
    }

    public void UpdateDataTileControl()
    {
    }

    /// <summary>
    /// Stores a Protobuf clone, so control edits never reach the object the caller passed in.
    /// </summary>
    public void SetData(PresGraphDef data)
    {
        rtGraphDef = ProtobufHelper.Clone(data);
    }

    /// <summary>
    /// Dereferences both rtGraphDef and rtAllPowerResult, so SetData and the AllPowerResult setter
    /// must run first.
    /// </summary>
    public void UpdateGraphDef()
    {
        // Convert.ToInt32 takes the double? value boxed: a null value becomes 0, and fractions
        // round to the nearest integer, with halves going to the even one.
        rtGraphDef.MaxLines = Convert.ToInt32(nupdRowOptionsMaxRows.Value);
        rtAllPowerResult.TempDataSource.AnalysisOptions.NoOtherSums = Convert.ToBoolean(cbNotTotalOthers.IsChecked);
        rtGraphDef.RowKeyNr = Convert.ToInt32(nupdOthersRowKeyNumber.Value);
        rtGraphDef.RowAliasNr = Convert.ToInt32(nupdOthersRowAliasNumber.Value);
        // A spacing of 0 in the control is stored as 25, the reverse of Init, which shows a stored
        // 25 as 0. For example, entering 0 saves 25, and reopening the panel shows 0 again.
        rtGraphDef.SeriesGap = Convert.ToInt32(nupdColumnsOptionsSegmentSpacing.Value) == 0 ? 25 : Convert.ToInt32(nupdColumnsOptionsSegmentSpacing.Value);
        rtGraphDef.DataPointWidthMax = Convert.ToInt32(nupdColumnsOptionsSegmentMaxWidth.Value);
        rtGraphDef.SfShowHScrollTresholdMaxCols = Convert.ToInt32(nupdColumnOptionsShowScrollMaxCols.Value);
        rtGraphDef.ColKeyNr = Convert.ToInt32(nupdColKeyNumber.Value);
        rtGraphDef.ColAliasNr = Convert.ToInt32(nupdColAliasNumber.Value);
        rtGraphDef.AllowDrillDown = Convert.ToBoolean(cbAllowDrilldown.IsChecked);
        rtGraphDef.SyncDrillDown = Convert.ToBoolean(cbSyncDrilldown.IsChecked);
        rtGraphDef.AllowInput = Convert.ToBoolean(cbAllowDataInput.IsChecked);
        rtGraphDef.ToggleRows = Convert.ToBoolean(cbToggleRows.IsChecked);

        // Each data option is added only when absent and removed only when present, so the list
        // holds each option at most once whatever its earlier state.
        if (cbRandomNumbers.IsChecked.Value)
        {
            if (!AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RandomData))
            {
                AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.RandomData);
            }
        }
        else if (AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RandomData))
        {
            AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.RandomData);
        }

        if (cbReverseSign.IsChecked.Value)
        {
            if (!AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseSignOtherItems))
            {
                AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.ReverseSignOtherItems);
            }
        }
        else if (AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseSignOtherItems))
        {
            AllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseSignOtherItems);
        }
    }

    /// <summary>
    /// Fills every control from rtGraphDef and the analysis options, so it must follow SetData.
    /// </summary>
    public void Init()
    {
        nupdRowOptionsMaxRows.Value = rtGraphDef.MaxLines;
        // The row limit and the no-other-sums checkbox are disabled for bubble and choropleth
        // charts.
        nupdRowOptionsMaxRows.IsEnabled = rtGraphDef.ChartType != EChartType.BubbleChart && rtGraphDef.ChartType != EChartType.Choropleth;
        nupdOthersRowKeyNumber.Value = rtGraphDef.RowKeyNr;
        var lmRowsShowRowKeys = Convert.ToInt32(nupdOthersRowKeyNumber.Value);
        nupdOthersRowAliasNumber.Value = rtGraphDef.RowAliasNr;
        // A row alias field is usable only while the key field reads -1, and the key field only
        // while the alias reads -1. If both are -1, both stay enabled.
        nupdOthersRowAliasNumber.IsEnabled = lmRowsShowRowKeys == -1;
        var lmRowsShowRowAliases = Convert.ToInt32(nupdOthersRowAliasNumber.Value);
        nupdOthersRowKeyNumber.IsEnabled = lmRowsShowRowAliases == -1;

        ToolTipService.SetToolTip(nupdOthersRowAliasNumber, "RowAliasNumber".GetLocalized());
        ToolTipService.SetToolTip(nupdOthersRowKeyNumber, "RowKeyNumber".GetLocalized());
        // The null-conditional chain leaves the box unchecked when the result, its data source or
        // its options are missing.
        cbNotTotalOthers.IsChecked = rtAllPowerResult?.TempDataSource?.AnalysisOptions?.NoOtherSums == true;
        cbNotTotalOthers.IsEnabled = rtGraphDef.ChartType != EChartType.BubbleChart && rtGraphDef.ChartType != EChartType.Choropleth;
        // This rewrites the definition itself, not just the display, to match UpdateGraphDef's
        // mapping of 0 to 25.
        if (rtGraphDef.SeriesGap == 25)
        {
            rtGraphDef.SeriesGap = 0;
        }

        nupdColumnsOptionsSegmentSpacing.Value = rtGraphDef.SeriesGap;
        nupdColumnsOptionsSegmentMaxWidth.Value = rtGraphDef.DataPointWidthMax;
        nupdColumnOptionsShowScrollMaxCols.Value = rtGraphDef.SfShowHScrollTresholdMaxCols;
        nupdColKeyNumber.Value = rtGraphDef.ColKeyNr;
        var lmColsShowColKeys = Convert.ToInt32(nupdColKeyNumber.Value);
        // Applies the same rule to columns as to rows: each field is enabled only while the other
        // one reads -1.
        nupdColAliasNumber.IsEnabled = lmColsShowColKeys == -1;
        nupdColAliasNumber.Value = rtGraphDef.ColAliasNr;
        var lmColsShowColAliases = Convert.ToInt32(nupdColAliasNumber.Value);
        nupdColKeyNumber.IsEnabled = lmColsShowColAliases == -1;
        ToolTipService.SetToolTip(nupdColKeyNumber, "ColKeyNumber".GetLocalized());
        ToolTipService.SetToolTip(nupdColAliasNumber, "ColAliasNumber".GetLocalized());

        cbAllowDrilldown.IsChecked = rtGraphDef.AllowDrillDown;
        // Pivot grids lock toggle rows on, so the next UpdateGraphDef stores true for them.
        if (rtGraphDef.ChartType == EChartType.PivotGrid)
        {
            cbToggleRows.IsChecked = true;
            cbToggleRows.IsEnabled = false;
        }
        else
        {
            cbToggleRows.IsChecked = rtGraphDef.ToggleRows;
            cbToggleRows.IsEnabled = true;
        }

        // Sync drill-down can be edited only while drill-down is allowed. Its stored value is
        // still shown.
        cbSyncDrilldown.IsEnabled = rtGraphDef.AllowDrillDown;
        cbSyncDrilldown.IsChecked = rtGraphDef.SyncDrillDown;
        // Without a DataOptions list, both data-option boxes show as unchecked.
        if (rtAllPowerResult?.TempDataSource?.AnalysisOptions.DataOptions != null)
        {
            cbRandomNumbers.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.RandomData);
            cbReverseSign.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseSignOtherItems);
        }
        else
        {
            cbRandomNumbers.IsChecked = cbReverseSign.IsChecked = false;
        }

        cbAllowDataInput.IsChecked = rtGraphDef.AllowInput;

        // Runs last so its disabling overrides the IsEnabled values set above, such as toggle rows
        // for bubble charts.
        GrayOptionsOut();
    }

    /// <summary>
    /// A key value of 0 or more forces the alias field to -1 and disables it. The alias handler is
    /// detached during that write so it cannot react and reset the key. For example, key 2 gives
    /// alias -1 and a disabled alias field, while key -1 re-enables the alias and leaves its value
    /// alone.
    /// </summary>
    private void nupdOthersRowKeyNumber_ValueChanged(object d, RoutedPropertyChangedEventArgs<double?> e)
    {
        var lmValue = Convert.ToInt32(nupdOthersRowKeyNumber.Value);
        nupdOthersRowAliasNumber.IsEnabled = lmValue == -1;

        if (lmValue >= 0)
        {
            nupdOthersRowAliasNumber.ValueChanged -= nupdOthersRowAliasNumber_ValueChanged;
            nupdOthersRowAliasNumber.Value = -1;
            nupdOthersRowAliasNumber.ValueChanged += nupdOthersRowAliasNumber_ValueChanged;
        }
    }

    /// <summary>
    /// Mirrors the row key handler: an alias of 0 or more forces the key to -1 and disables the key
    /// field.
    /// </summary>
    private void nupdOthersRowAliasNumber_ValueChanged(object d, RoutedPropertyChangedEventArgs<double?> e)
    {
        var lmValue = Convert.ToInt32(nupdOthersRowAliasNumber.Value);
        nupdOthersRowKeyNumber.IsEnabled = lmValue == -1;

        if (lmValue >= 0)
        {
            nupdOthersRowKeyNumber.ValueChanged -= nupdOthersRowKeyNumber_ValueChanged;
            nupdOthersRowKeyNumber.Value = -1;
            nupdOthersRowKeyNumber.ValueChanged += nupdOthersRowKeyNumber_ValueChanged;
        }
    }

    /// <summary>
    /// Applies the row key logic to columns: a column key of 0 or more sets the column alias to -1
    /// without triggering its handler.
    /// </summary>
    private void nupdColKeyNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
    {
        var lmValue = Convert.ToInt32(nupdColKeyNumber.Value);
        nupdColAliasNumber.IsEnabled = lmValue == -1;

        if (lmValue >= 0)
        {
            nupdColAliasNumber.ValueChanged -= nupdColAliasNumber_ValueChanged;
            nupdColAliasNumber.Value = -1;
            nupdColAliasNumber.ValueChanged += nupdColAliasNumber_ValueChanged;
        }
    }

    /// <summary>
    /// A column alias of 0 or more sets the column key to -1 and disables it. The key handler is
    /// detached around that write.
    /// </summary>
    private void nupdColAliasNumber_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
    {
        var lmValue = Convert.ToInt32(nupdColAliasNumber.Value);
        nupdColKeyNumber.IsEnabled = lmValue == -1;

        if (lmValue >= 0)
        {
            nupdColKeyNumber.ValueChanged -= nupdColKeyNumber_ValueChanged;
            nupdColKeyNumber.Value = -1;
            nupdColKeyNumber.ValueChanged += nupdColKeyNumber_ValueChanged;
        }
    }

    /// <summary>
    /// Only disables controls and never enables them. Chart types not listed here keep the enabled
    /// states that Init set.
    /// </summary>
    private void GrayOptionsOut()
    {
        var chartType = GraphDef.ChartType;
        switch ((int)chartType)
        {
            // Line-style charts have no column segments, so segment spacing and maximum width do
            // not apply.
            case (int)EChartType.Lines:
            case (int)EChartType.Area:
            case (int)EChartType.Curve:
            case (int)EChartType.Step:
            case (int)EChartType.CurveArea:
                nupdColumnsOptionsSegmentSpacing.IsEnabled = false;
                nupdColumnsOptionsSegmentMaxWidth.IsEnabled = false;

                break;
            // Radial and funnel-style charts also lose the horizontal scroll threshold.
            case (int)EChartType.Pie:
            case (int)EChartType.Polar:
            case (int)EChartType.Doughnut:
            case (int)EChartType.Pyramid:
            case (int)EChartType.Funnel:
            case (int)EChartType.RadarLine:
            case (int)EChartType.PolarLine:
            case (int)EChartType.Radar:
                nupdColumnsOptionsSegmentSpacing.IsEnabled = false;
                nupdColumnsOptionsSegmentMaxWidth.IsEnabled = false;
                nupdColumnOptionsShowScrollMaxCols.IsEnabled = false;

                break;
            // Bubble and choropleth charts also lose drill-down, sync and toggle rows, adding to
            // what Init already disabled.
            case (int)EChartType.BubbleChart:
            case (int)EChartType.Choropleth:
                nupdColumnsOptionsSegmentSpacing.IsEnabled = false;
                nupdColumnsOptionsSegmentMaxWidth.IsEnabled = false;
                cbAllowDrilldown.IsEnabled = false;
                cbSyncDrilldown.IsEnabled = false;
                cbToggleRows.IsEnabled = false;

                break;
        }
    }

    /// <summary>
    /// Performs no validation and accepts every state.
    /// </summary>
    public bool CheckUpdateData()
    {
        return true;
    }

    #endregion

    #region interface IDisposable

    /// <summary>
    /// Suppresses finalization because all cleanup happens in Dispose(bool).
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// With pmDisposing true, releases the handle and the numeric controls. rtDisposed is set in
    /// either case.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            rtHandle.Dispose();
            // Free any other managed objects here.
            nupdRowOptionsMaxRows?.Dispose();
            nupdOthersRowKeyNumber?.Dispose();
            nupdOthersRowAliasNumber?.Dispose();
            nupdColumnsOptionsSegmentSpacing?.Dispose();
            nupdColumnOptionsShowScrollMaxCols?.Dispose();
            nupdColumnsOptionsSegmentMaxWidth?.Dispose();
            nupdColKeyNumber?.Dispose();
            nupdColAliasNumber?.Dispose();
        }

        rtDisposed = true;
    }

    #endregion

    #region Event Handling and Methods

    /// <summary>
    /// Copies clones of the current result and its analysis options into the document's object,
    /// then adds a history entry of kind HeaderFootnoteChange and refreshes the toolbar's history
    /// buttons. The method is async but awaits nothing, so it runs synchronously.
    /// </summary>
    private async void CbRandomNumbersChecked(object sender, RoutedEventArgs e)
    {
        var lmStarObj = documentViewControl.GetStarObjectForDocument(true);

        lmStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(rtAllPowerResult);

        lmStarObj.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
        StarNavigationUtilities.AddHistory(lmStarObj, RecalcStarAllPower.ERecalcStarAllPower.HeaderFootnoteChange);
        documentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
    }

    /// <summary>
    /// Uses the same steps as the random-numbers handler, recording the current result and options
    /// as a history entry.
    /// </summary>
    private async void CbReverseSignChecked(object sender, RoutedEventArgs e)
    {
        var lmStarObj = documentViewControl.GetStarObjectForDocument(true);
        lmStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(rtAllPowerResult);
        lmStarObj.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
        StarNavigationUtilities.AddHistory(lmStarObj, RecalcStarAllPower.ERecalcStarAllPower.HeaderFootnoteChange);
        documentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
    }

    private async void CbAllowDataInputChecked(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// The control never holds 25, which Init and UpdateGraphDef reserve as the stored form of 0.
    /// Setting 24 raises this handler again, and that call leaves the value as it is.
    /// </summary>
    private void nupdColumnsOptionsSegmentSpacing_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
    {
        int lmValue = Convert.ToInt32(nupdColumnsOptionsSegmentSpacing.Value);

        if (lmValue == 25)
        {
            nupdColumnsOptionsSegmentSpacing.Value = 24;
        }
    }

    /// <summary>
    /// Unchecking drill-down disables sync and clears it. Checking drill-down again re-enables
    /// sync, but it stays unchecked because the earlier uncheck cleared it.
    /// </summary>
    private void cbAllowDrilldown_CheckedUnchecked(object sender, RoutedEventArgs e)
    {
        cbSyncDrilldown.IsEnabled = cbAllowDrilldown.IsChecked.Value;
        cbSyncDrilldown.IsChecked = cbAllowDrilldown.IsChecked.Value && cbSyncDrilldown.IsChecked.Value;
    }

    #endregion
}
