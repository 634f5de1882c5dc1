/*
 * Loads one chart's axis settings into this settings view, lets the user edit them, and writes
 * them back into the same object. SetData keeps a ProtobufHelper.Clone of the given definition,
 * and both GraphDef and rtGraphDef then refer to that working copy. Init() first fills the
 * controls from it, then disables controls the chart type cannot use, then sets the offset
 * captions. UpdateData reads the controls back, starts the second-Y-axis write, and then passes
 * the copy to a callback. StarHelper and AllPowerResult must be set before Init, because the
 * second-axis row list and its ID lookup read the dataset rows and resolve elements through the
 * helper.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Graphic;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace SolriNia.WPF.GraphicOptions;

/// <summary>
///     Interaction logic for GraphOptionsAxes.xaml
/// </summary>
public partial class GraphOptionsAxes : ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
{
    /// <summary>
    /// Resolved once in the constructor. ColorButton_Click uses it to show the color picker as a
    /// dialog.
    /// </summary>
    private readonly IDialogService _dialogService;
    /// <summary>
    /// Owned by this view and released only in Dispose(true).
    /// </summary>
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
    /// <summary>
    /// Set through ParentViewControl. Init() passes it on to Init(GraphicViewControl), which stores
    /// it in rtParentViewControl, so after Init() both fields hold the same control.
    /// </summary>
    private GraphicViewControl parentViewControl;
    /// <summary>
    /// Working definition. Every read and write in this class, whether through GraphDef or this
    /// field, goes to this one object.
    /// </summary>
    private PresGraphDef rtGraphDef;
    /// <summary>
    /// Set-only through StarHelper. It looks up elements by caption and dimensions by ID while the
    /// second-axis row is listed and resolved.
    /// </summary>
    private IStarHelper rtStarHelper;
    /// <summary>
    /// Set-only through AllPowerResult. Its StarDataset.Rows supply the captions in the second-axis
    /// row combo, and GetColRowFromString maps a caption back to its row.
    /// </summary>
    private AllPowerResult rtAllPowerResult;
    private GraphicViewControl rtParentViewControl;
    /// <summary>
    /// Makes a second Dispose call do nothing.
    /// </summary>
    private bool rtDisposed;

    /// <summary>
    ///     Initializes a new instance of the <see cref="GraphOptionsAxes" /> class.
    /// </summary>
    public GraphOptionsAxes()
    {
        // Creates the named XAML controls, so it must run before anything below touches them.
        InitializeComponent();
        _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
    }

    /// <summary>
    ///     Gets or sets the ParentViewControl.
    /// </summary>
    public GraphicViewControl ParentViewControl
    {
        // Not read by Init(GraphicViewControl) directly. Init() forwards this value to it, and the
        // chart-type checks for the second axis are then made through it.
        get => parentViewControl;
        set => parentViewControl = value;
    }

    /// <summary>
    /// Same backing field as rtGraphDef, so the two names can be mixed freely within the class.
    /// </summary>
    public PresGraphDef GraphDef
    {
        get => rtGraphDef;
        set => rtGraphDef = value;
    }

    public IStarHelper StarHelper
    {
        // There is no getter. Callers assign the helper before Init so that caption lookups can
        // work.
        set => rtStarHelper = value;
    }

    public AllPowerResult AllPowerResult
    {
        // If this is null or has no rows, the second-axis row combo gets an empty list.
        set => rtAllPowerResult = value;
    }


    /// <summary>
    ///     Updates the data in Graph.
    /// </summary>
    /// <param name="afterUpdateAction">Called after event update graph.</param>
    public void UpdateData(Action<PresGraphDef> afterUpdateAction)
    {
        // The controls are copied into rtGraphDef first, so the callback receives the edited
        // definition rather than the loaded one.
        UpdateGraphDef();
        afterUpdateAction?.Invoke(rtGraphDef);
    }

    /// <summary>
    /// The caller discards this task, so any exception from the second-axis write is logged here
    /// instead of propagating.
    /// </summary>
    private async Task UpdateSecondYAxisAsync()
    {
        try
        {
            await GetGraphOptionsSecondYAxisAsync();
        }
        catch (Exception ex)
        {
            // Logging is the only handling. The second-axis fields that had not been written yet
            // keep their earlier values.
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// The body is empty, so calling this changes neither the controls nor the definition.
    /// </summary>
    public void UpdateDataTileControl()
    {
    }

    public void SetData(PresGraphDef data)
    {
        // Holds the cloned object, so the controls are edited against the copy and not against the
        // passed instance.
        rtGraphDef = ProtobufHelper.Clone(data);
    }

    /// <summary>
    ///     Initializes the controls from the graph definition.
    /// </summary>
    public void Init()
    {
        // The order matters. Init sets IsEnabled on several controls, such as the second-axis
        // controls and nupdSecondYAxisScalingFactor, and GrayOptionsOut must run afterwards so
        // that its disabling is not overwritten.
        Init(parentViewControl);
        // This only disables controls and never enables them, so it can run only after Init has
        // set the baseline state.
        GrayOptionsOut();
        Localize();
    }

    /// <summary>
    /// For a Bar chart the axes are swapped on screen, so the X offset boxes get the Y captions and
    /// the Y offset boxes get the X captions. For example, with Bar, tbXAxisPlotOffsetStart shows
    /// the localized "YAxisPlotOffsetStart".
    /// </summary>
    private void Localize()
    {
        tbXAxisPlotOffsetStart.Text = rtGraphDef.ChartType == EChartType.Bar ? "YAxisPlotOffsetStart".GetLocalized() : "XAxisPlotOffsetStart".GetLocalized();
        tbXAxisPlotOffsetEnd.Text = rtGraphDef.ChartType == EChartType.Bar ? "YAxisPlotOffsetEnd".GetLocalized() : "XAxisPlotOffsetEnd".GetLocalized();
        tbYAxisPlotOffsetStart.Text = rtGraphDef.ChartType == EChartType.Bar ? "XAxisPlotOffsetStart".GetLocalized() : "YAxisPlotOffsetStart".GetLocalized();
        tbYAxisPlotOffsetEnd.Text = rtGraphDef.ChartType == EChartType.Bar ? "XAxisPlotOffsetEnd".GetLocalized() : "YAxisPlotOffsetEnd".GetLocalized();
    }

    public void UpdateGraphDef()
    {
        // A checkbox whose IsChecked is null, the indeterminate state, leaves the stored flag as
        // it was.
        if (cbXAxisShow.IsChecked != null)
        {
            GraphDef.ShowXAxis = cbXAxisShow.IsChecked.Value;
        }

        if (cbXAxisShowGridLines.IsChecked != null)
        {
            GraphDef.ShowXGrid = cbXAxisShowGridLines.IsChecked.Value;
        }

        if (cbYAxisActivate.IsChecked != null)
        {
            // One checkbox drives both ShowYAxis and ShowYScale. Init shows it checked only when
            // both are true, so a saved mix of true and false becomes equal on the next save.
            GraphDef.ShowYAxis = GraphDef.ShowYScale = cbYAxisActivate.IsChecked.Value;
        }

        if (cbYAxisShowGridLines.IsChecked != null)
        {
            GraphDef.ShowYGrid = cbYAxisShowGridLines.IsChecked.Value;
        }

        GraphDef.XAxisAppearance.FontData = ctlFontDataXAxisHeading.GetFontData();
        // The cast relies on Foreground being a SolidColorBrush, which both Init and
        // ColorButton_Click assign through GetSolidColorBrushFromArgbColor.
        GraphDef.XAxisAppearance.ForeColor = ((SolidColorBrush)btnXAxisColor.Foreground).GetArgbColorFromBrush();
        GraphDef.YAxisAppearance.FontData = ctlFontDataYAxis.GetFontData();
        GraphDef.YAxisAppearance.ForeColor = ((SolidColorBrush)btnYAxisColor.Foreground).GetArgbColorFromBrush();

        // The up-down values are converted straight into the definition's double and int fields,
        // with no range check in this method.
        GraphDef.MinYScale = Convert.ToDouble(nupdYAxisFixedMinimum.Value);
        GraphDef.XAxisPlotOffset = Convert.ToInt32(nupdXAxisPlotOffset.Value);
        GraphDef.XAxisPlotOffsetEnd = Convert.ToInt32(nupdXAxisPlotOffsetEnd.Value);
        GraphDef.YAxisPlotOffsetStart = Convert.ToInt32(nupdYAxisPlotOffsetStart.Value);
        GraphDef.YAxisPlotOffsetEnd = Convert.ToInt32(nupdYAxisPlotOffsetEnd.Value);
        if (cbYAxisUsedFixedValues != null)
        {
            // A non-null control does not guarantee a non-null IsChecked. Here .Value is read
            // directly, unlike the null checks used for the earlier checkboxes.
            GraphDef.YAxisFixedScale = cbYAxisUsedFixedValues.IsChecked.Value;
        }

        if (cbYAxisUseDynamicStartValue != null)
        {
            GraphDef.SuppressZeroLine = cbYAxisUseDynamicStartValue.IsChecked.Value;
        }

        GraphDef.MinZeroLinePercent = Convert.ToDouble(nupdYAxisMinZeroLinePercent.Value);
        GraphDef.MaxYScale = Convert.ToDouble(nupdYAxisFixedMaximum.Value);
        GraphDef.YAxisScaleFactor = Convert.ToInt32(nupdYAxisScalingFactor.Value);
        GraphDef.YAxisFormat = tbxYAxisSpecialFormat.Text;
        // The index is cast to the enum. This relies on Init filling the combo in Enum.GetValues
        // order, so that position i holds the enum value i.
        GraphDef.AxisLabelsIntersectAction = (AxisLabelsIntersectAction)cmbLabelIntersectAction.SelectedIndex;
        GraphDef.XAxisLableAngle = Convert.ToInt32(nupdXAxisLabelAngle.Value);
        GraphDef.XAxisInterval = Convert.ToInt32(nupdXAxisInterval.Value);

        // This reverses FillDecimalPlacesLocalized. Index 0, "Automatic", stores -1, and index 3,
        // which shows 2, stores 2.
        GraphDef.NrAxisDecimals = cmbYAxisDecimalPlaces.SelectedIndex - 1;
        GraphDef.YAxisAppearance.FontData = ctlFontDataYAxis.GetFontData();
        // This is fire-and-forget; a failure is logged. Everything but the second-axis row is
        // written before the first await, so UpdateData's callback gets it. Only a row whose
        // element must first be loaded may be set after the callback has read rtGraphDef.
        _ = UpdateSecondYAxisAsync();
    }

    /// <summary>
    /// Copies every axis setting from the definition into its control and sets the enabled state of
    /// the Y-axis and second-axis controls. It requires rtGraphDef to be set, through SetData or
    /// GraphDef.
    /// </summary>
    public void Init(GraphicViewControl pmParentViewControl)
    {
        rtParentViewControl = pmParentViewControl;

        cbXAxisShow.IsChecked = rtGraphDef.ShowXAxis;
        btnXAxisColor.Foreground = GraphDef.XAxisAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
        btnXAxisColor.ToolTip = $"{"Color".GetLocalized()}: {GraphDef.XAxisAppearance.ForeColor.GetSolidColorBrushFromArgbColor()}";
        ctlFontDataXAxisHeading.Init(GraphDef.XAxisAppearance.FontData);

        btnYAxisColor.Foreground = GraphDef.YAxisAppearance.ForeColor.GetSolidColorBrushFromArgbColor();
        btnYAxisColor.ToolTip = $"{"Color".GetLocalized()}: {GraphDef.YAxisAppearance.ForeColor.GetSolidColorBrushFromArgbColor()}";
        ctlFontDataYAxis.Init(GraphDef.YAxisAppearance.FontData);

        nupdXAxisPlotOffset.Value = GraphDef.XAxisPlotOffset;
        nupdXAxisPlotOffsetEnd.Value = GraphDef.XAxisPlotOffsetEnd;

        // A single YAxisPlotOffset other than -1 is moved into the start/end pair and then reset
        // to -1, so this branch runs only once per definition. For example, a value of 25 becomes
        // start 10 and end 25.
        if (GraphDef.YAxisPlotOffset != -1)
        {
            nupdYAxisPlotOffsetStart.Value = 10;
            nupdYAxisPlotOffsetEnd.Value = GraphDef.YAxisPlotOffset;
            GraphDef.YAxisPlotOffset = -1;
        }
        else
        {
            nupdYAxisPlotOffsetStart.Value = GraphDef.YAxisPlotOffsetStart;
            nupdYAxisPlotOffsetEnd.Value = GraphDef.YAxisPlotOffsetEnd;
        }

        // Cleared before filling, so calling Init again does not duplicate the entries.
        cmbLabelIntersectAction.Items.Clear();

        var intersectActionIndex = 0;
        var intersectHelperIndex = 0;
        // The position of the stored value is tracked as the list is built. If the stored value is
        // the third in GetValues order, the index is 2. If nothing matches, the first entry is
        // selected.
        foreach (AxisLabelsIntersectAction intersectAction in Enum.GetValues(typeof(AxisLabelsIntersectAction)))
        {
            if (intersectAction == rtGraphDef.AxisLabelsIntersectAction)
            {
                intersectActionIndex = intersectHelperIndex;
            }

            cmbLabelIntersectAction.AddOneElement<AxisLabelsIntersectAction>(intersectAction, "LabelIntersectAction");
            intersectHelperIndex += 1;
        }

        cmbLabelIntersectAction.SelectedIndex = intersectActionIndex;
        nupdXAxisLabelAngle.Value = GraphDef.XAxisLableAngle;
        nupdXAxisLabelAngle.ToolTip = "XAxisLabelAngle".GetLocalized();
        nupdXAxisInterval.Value = GraphDef.XAxisInterval;
        nupdXAxisInterval.ToolTip = "XAxisLabelInterval".GetLocalized();

        // One-time setup of the fixed-scale checkbox. If neither flag is set but a minimum or
        // maximum is non-zero, the checkbox is turned on and YAxisFixedScaleInitialized is set so
        // this does not repeat. For example, Min 0 and Max 100 give a checked box. YAxisFixedScale
        // itself is written later by UpdateGraphDef from the checkbox.
        if (!GraphDef.YAxisFixedScaleInitialized && !GraphDef.YAxisFixedScale)
        {
            if (GraphDef.MinYScale != 0 || GraphDef.MaxYScale != 0)
            {
                cbYAxisUsedFixedValues.IsChecked = true;
                GraphDef.YAxisFixedScaleInitialized = true;
            }
            else
            {
                cbYAxisUsedFixedValues.IsChecked = GraphDef.YAxisFixedScale;
            }
        }
        else
        {
            cbYAxisUsedFixedValues.IsChecked = GraphDef.YAxisFixedScale;
        }

        nupdYAxisFixedMinimum.Value = GraphDef.MinYScale;
        nupdYAxisFixedMaximum.Value = GraphDef.MaxYScale;
        // The dynamic start value and the zero-line percent are available only for line-type
        // charts without a fixed Y scale, the same rule the checkbox handlers below apply.
        cbYAxisUseDynamicStartValue.IsEnabled = nupdYAxisMinZeroLinePercent.IsEnabled = IsLineType(GraphDef.ChartType) && !GraphDef.YAxisFixedScale;
        cbYAxisUseDynamicStartValue.IsChecked = GraphDef.SuppressZeroLine && !GraphDef.YAxisFixedScale;
        // Stored percentages below 10 are shown as 80. For example, 5 shows 80, and 50 shows 50.
        nupdYAxisMinZeroLinePercent.Value = GraphDef.MinZeroLinePercent < 10 ? 80 : GraphDef.MinZeroLinePercent;
        nupdYAxisScalingFactor.Value = GraphDef.YAxisScaleFactor;
        FillDecimalPlacesLocalized();
        tbxYAxisSpecialFormat.Text = GraphDef.YAxisFormat;
        // Shown checked only when both flags are true. UpdateGraphDef writes this one value back
        // to both.
        cbYAxisActivate.IsChecked = GraphDef.ShowYAxis && GraphDef.ShowYScale;
        cbXAxisShowGridLines.IsChecked = GraphDef.ShowXGrid;
        cbYAxisShowGridLines.IsChecked = GraphDef.ShowYGrid;

        // A second Y axis is offered for every chart type except pie, radar, Histogram,
        // TExtendedHist, Scatter, Bar and Bubble.
        var lcSecondAxisPossibleChart = rtParentViewControl.IsPieType(rtGraphDef.ChartType) == false
                                        && rtParentViewControl.IsRadarType(rtGraphDef.ChartType) == false
                                        && rtGraphDef.ChartType != EChartType.Histogram
                                        && rtGraphDef.ChartType != EChartType.TExtendedHist
                                        && rtGraphDef.ChartType != EChartType.Scatter
                                        && rtGraphDef.ChartType != EChartType.Bar
                                        && !(rtGraphDef.ChartType == EChartType.Bubble);

        cbSecondYAxisActivate.IsEnabled = lcSecondAxisPossibleChart;
        // The stored flag is shown even when the checkbox is disabled, so saving does not change
        // the value for charts that cannot use the axis.
        cbSecondYAxisActivate.IsChecked = rtGraphDef.SecondaryYaxis;

        nupdSecondYAxisScalingFactor.Value = GraphDef.SecondYAxisScaleFactor;

        nupdSecondYAxisMinimumValue.IsEnabled = lcSecondAxisPossibleChart;
        nupdSecondYAxisMinimumValue.Value = rtGraphDef.SecondYAxisMin;
        nupdSecondYAxisMaximumValue.IsEnabled = lcSecondAxisPossibleChart;
        nupdSecondYAxisMaximumValue.Value = rtGraphDef.SecondYAxisMax;

        cmbSecondYAxisDecimalPlaces.IsEnabled = lcSecondAxisPossibleChart;

        // This is async void and not awaited, so Init goes on while caption lookups may still be
        // pending. The combo's selection can be set after Init has returned.
        FillSecondAxisLineItems();

        cbSecondYAxisUsedFixedValues.IsEnabled = lcSecondAxisPossibleChart;
        cbSecondYAxisUsedFixedValues.IsChecked = rtGraphDef.SecondYAxisFixedScale;
        btnSecondYAxisFontColor.IsEnabled = lcSecondAxisPossibleChart;
        cmbSecondYAxisJoinLine.IsEnabled = lcSecondAxisPossibleChart;
        btnSecondYAxisFontColor.Foreground = GraphDef.SecondYAxisColor.GetSolidColorBrushFromArgbColor();
        btnSecondYAxisFontColor.ToolTip = $"{"Color".GetLocalized()}: {GraphDef.SecondYAxisColor.GetSolidColorBrushFromArgbColor()}";
        ctlFontDataSecondYAxis.Init(GraphDef.SecondYAxisAppearance.FontData);

        // This mirrors cbSecondYAxisUsedFixedValues_CheckedChanged: with a fixed scale, the
        // scaling factor is not editable.
        nupdSecondYAxisScalingFactor.IsEnabled = !rtGraphDef.SecondYAxisFixedScale;

        SecondAxisFillDecimalPlacesLocalized();
    }

    /// <summary>
    /// Item 0 is "Automatic" and items 1 to 15 are the integers 0 to 14, so an item's index is its
    /// decimal count plus one. A stored value of -1 selects "Automatic".
    /// </summary>
    private void FillDecimalPlacesLocalized()
    {
        if (cmbYAxisDecimalPlaces.Items != null)
        {
            cmbYAxisDecimalPlaces.Items.Clear();
            cmbYAxisDecimalPlaces.Items.Add("Automatic".GetLocalized());
            for (var i = 0; i <= 14; i++)
            {
                cmbYAxisDecimalPlaces.Items.Add(Convert.ToInt32(i));
            }

            cmbYAxisDecimalPlaces.SelectedIndex = GraphDef.NrAxisDecimals + 1;
        }
    }

    /// <summary>
    /// Same layout as FillDecimalPlacesLocalized, applied to the second axis and
    /// SecondYAxisNrDecimals.
    /// </summary>
    private void SecondAxisFillDecimalPlacesLocalized()
    {
        if (cmbSecondYAxisDecimalPlaces.Items != null)
        {
            cmbSecondYAxisDecimalPlaces.Items.Clear();
            cmbSecondYAxisDecimalPlaces.Items.Add("Automatic".GetLocalized());
            for (var i = 0; i <= 14; i++)
            {
                cmbSecondYAxisDecimalPlaces.Items.Add(Convert.ToInt32(i));
            }

            cmbSecondYAxisDecimalPlaces.SelectedIndex = GraphDef.SecondYAxisNrDecimals + 1;
        }
    }


    /// <summary>
    /// Shared click handler for the three color buttons. The button's Name picks whose current
    /// color seeds the picker. If the name matches no case, the picker is initialized with null.
    /// </summary>
    private void ColorButton_Click(object pmSender, RoutedEventArgs e)
    {
        ArgbColor lcArgbColor = null;
        if (pmSender is Button lcButton)
        {
            switch (lcButton.Name)
            {
                case "btnXAxisColor":
                    lcArgbColor = ((SolidColorBrush)btnXAxisColor.Foreground).GetArgbColorFromBrush();
                    break;
                case "btnYAxisColor":
                    lcArgbColor = ((SolidColorBrush)btnYAxisColor.Foreground).GetArgbColorFromBrush();
                    break;
                case "btnSecondYAxisFontColor":
                    lcArgbColor = ((SolidColorBrush)btnSecondYAxisFontColor.Foreground).GetArgbColorFromBrush();
                    break;
            }

            var lcColorPicker = new ColorPickerDialog();
            lcColorPicker.Init(lcArgbColor);
            // GetResult holds this handler until the dialog returns a result. The dialog has a
            // fixed size of 680 by 540 and cannot be resized or maximized.
            DialogResult lcDialogResult = _dialogService
                .ShowDialogWithResultAsync(new DialogPar { DialogType = DialogType.Custom, Content = lcColorPicker, Width = 680, Height = 540, CanResize = false, CanMaximize = false }).ConfigureAwait(true).GetAwaiter().GetResult();
            // Any result other than Ok leaves the button's color unchanged. The button's
            // Foreground is the only place the chosen color is kept until UpdateGraphDef reads it.
            if (lcDialogResult == DialogResult.Ok)
            {
                var lcSolidColorBrush = lcColorPicker.GetData().GetSolidColorBrushFromArgbColor();
                switch (lcButton.Name)
                {
                    case "btnXAxisColor":
                        btnXAxisColor.Foreground = lcSolidColorBrush;
                        btnXAxisColor.ToolTip = btnXAxisColor.ToolTip = $"{"Color".GetLocalized()}: {lcSolidColorBrush}";
                        break;
                    case "btnYAxisColor":
                        btnYAxisColor.Foreground = lcSolidColorBrush;
                        btnYAxisColor.ToolTip = btnYAxisColor.ToolTip = $"{"Color".GetLocalized()}: {lcSolidColorBrush}";
                        break;
                    case "btnSecondYAxisFontColor":
                        btnSecondYAxisFontColor.Foreground = lcSolidColorBrush;
                        btnSecondYAxisFontColor.ToolTip = btnSecondYAxisFontColor.ToolTip = $"{"Color".GetLocalized()}: {lcSolidColorBrush}";
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Lists one caption per dataset row and selects the row stored as the second-axis row. A row
    /// matches when its ID, found by one of three routes, equals SecondaryYaxisRowID and its
    /// HintMemId equals SecondarYAxisRowHintID. If several rows match, the last one wins. If none
    /// match, index 0 is selected.
    /// </summary>
    private async void FillSecondAxisLineItems()
    {
        var lcJoinLines = new List<string>();
        if (rtAllPowerResult?.StarDataset?.Rows != null)
        {
            var index = 0;

            foreach (ColRowDefinition lcColRow in rtAllPowerResult.StarDataset.Rows)
            {
                lcJoinLines.Add(lcColRow.Caption);

                if (lcColRow.ElementID != null)
                {
                    // The first route: a row with an ElementID is compared by that ID alone,
                    // without loading any element.
                    if (rtGraphDef.SecondaryYaxisRowID == lcColRow.ElementID && lcColRow.HintMemId == GraphDef.SecondarYAxisRowHintID)
                    {
                        index = lcJoinLines.Count - 1;
                    }
                }
                else if ((lcColRow.Element != null) && (string.Equals(lcColRow.Caption, lcColRow.Element.Caption) == false))
                {
                    // The row's caption differs from its element's caption, so the element is
                    // looked up again by caption within that element's dimension. Each such row is
                    // awaited in turn.
                    StarElement lcCaptionElement = await rtStarHelper.GetElementFromCaption(lcColRow.Element.Dim, lcColRow.Caption);

                    if (lcCaptionElement != null)
                    {
                        if (rtGraphDef.SecondaryYaxisRowID == lcCaptionElement.ID && lcColRow.HintMemId == GraphDef.SecondarYAxisRowHintID)
                        {
                            index = lcJoinLines.Count - 1;
                        }
                    }
                }
                else
                {
                    // The caption equals the element's caption, or there is no element at all. If
                    // the element has an ID, that ID is compared.
                    if (!string.IsNullOrEmpty(lcColRow.Element?.ID))
                    {
                        if (rtGraphDef.SecondaryYaxisRowID == lcColRow.Element.ID && lcColRow.HintMemId == GraphDef.SecondarYAxisRowHintID)
                        {
                            index = lcJoinLines.Count - 1;
                        }
                    }
                    else if (!string.IsNullOrEmpty(GraphDef.SecondaryYaxisRowID))
                    {
                        // A stored ID of the form "prefix.number" is matched by its numeric part
                        // against ElementNumID. A part that is not a number matches no row.
                        string[] lcRowIds = GraphDef.SecondaryYaxisRowID.Split('.');
                        // For example, a stored "R.7" splits into two parts, and the row whose
                        // ElementNumID is 7 and whose hint matches is selected. An ID with three
                        // parts, such as "A.B.7", matches no row.
                        if (lcRowIds.Length == 2 && int.TryParse(lcRowIds[1], out int lcRowNumId) && lcRowNumId == lcColRow.ElementNumID && lcColRow.HintMemId == GraphDef.SecondarYAxisRowHintID)
                        {
                            index = lcJoinLines.Count - 1;
                        }
                    }
                }
            }

            // ItemsSource is assigned before SelectedIndex, so the selection is applied to the
            // new list.
            cmbSecondYAxisJoinLine.ItemsSource = lcJoinLines;
            cmbSecondYAxisJoinLine.SelectedIndex = index;
        }
        else
        {
            // With no rows, the combo gets an empty list and SelectedIndex is not set.
            cmbSecondYAxisJoinLine.ItemsSource = lcJoinLines;
        }
    }

    /// <summary>
    /// Returns the first row whose Caption equals the given text, or null if none does. Rows with
    /// duplicate captions always resolve to the first. This requires rtAllPowerResult and its rows
    /// to be non-null.
    /// </summary>
    private ColRowDefinition GetColRowFromString(string colRowCaption)
    {
        foreach (ColRowDefinition lcColRow in rtAllPowerResult.StarDataset.Rows)
        {
            if (lcColRow.Caption.Equals(colRowCaption))
            {
                return lcColRow;
            }
        }

        return null;
    }

    /// <summary>
    /// SecondaryYaxis is always taken from its checkbox. The remaining second-axis fields are
    /// written only when the axis is on and the chart is not a Bubble chart, so otherwise the
    /// stored values are kept.
    /// </summary>
    public async Task GetGraphOptionsSecondYAxisAsync()
    {
        if (cbSecondYAxisActivate.IsChecked != null)
        {
            GraphDef.SecondaryYaxis = cbSecondYAxisActivate.IsChecked.Value;
        }

        if (GraphDef.SecondaryYaxis && !GraphDef.ChartType.IsAnyOf(EChartType.Bubble))
        {
            GraphDef.SecondYAxisNrDecimals = cmbSecondYAxisDecimalPlaces.SelectedIndex - 1;
            GraphDef.SecondYAxisAppearance.FontData = ctlFontDataSecondYAxis.GetFontData();
            GraphDef.SecondYAxisColor = ((SolidColorBrush)btnSecondYAxisFontColor.Foreground).GetArgbColorFromBrush();
            GraphDef.SecondYAxisScaleFactor = Convert.ToInt32(nupdSecondYAxisScalingFactor.Value);
            if (cbSecondYAxisUsedFixedValues.IsChecked != null)
            {
                GraphDef.SecondYAxisFixedScale = cbSecondYAxisUsedFixedValues.IsChecked.Value;
            }

            GraphDef.SecondYAxisMin = Convert.ToDouble(nupdSecondYAxisMinimumValue.Value);
            GraphDef.SecondYAxisMax = Convert.ToDouble(nupdSecondYAxisMaximumValue.Value);

            // Turns the chosen caption back into a row ID. ElementID is used directly. Otherwise
            // the element is loaded if needed, and its ID, the first MemIdTupel entry, or a
            // renumbered stored ID is used, in that order.
            if (cmbSecondYAxisJoinLine.SelectedItem is string lcSelectedJoinLine)
            {
                ColRowDefinition lcColRow = GetColRowFromString(lcSelectedJoinLine);

                if (lcColRow != null)
                {
                    if (lcColRow.ElementID == null)
                    {
                        if (lcColRow.Element == null)
                        {
                            // With no element on the row, the element is sought in the first row
                            // dimension. This requires RowDimIDs to contain at least one entry.
                            DimId lcDimId = rtAllPowerResult.StarDataset.RowDimIDs[0];
                            StarDim lcStarDim = rtStarHelper.GetDimFromDimId(lcDimId, true);

                            if (lcStarDim != null)
                            {
                                // The found element is stored on the dataset row itself, so later
                                // lookups against the same rows see it.
                                lcColRow.Element = await rtStarHelper.GetElementFromCaption(lcStarDim, lcColRow.Caption);
                            }
                        }

                        if (lcColRow.Element != null)
                        {
                            if (string.Equals(lcColRow.Caption, lcColRow.Element.Caption))
                            {
                                if (!string.IsNullOrEmpty(lcColRow.Element?.ID))
                                {
                                    GraphDef.SecondaryYaxisRowID = lcColRow.Element.ID;
                                }
                                else if (lcColRow.MemIdTupel != null && lcColRow.MemIdTupel.Count > 0 && !string.IsNullOrEmpty(lcColRow.MemIdTupel[0]))
                                {
                                    GraphDef.SecondaryYaxisRowID = lcColRow.MemIdTupel[0];
                                }
                                else
                                {
                                    // Keeps the prefix and replaces the number. For example, a
                                    // stored "R.3" with a selected row whose ElementNumID is 9
                                    // becomes "R.9". A stored ID without exactly two parts stays
                                    // unchanged.
                                    string[] lcRowIds = rtGraphDef.SecondaryYaxisRowID.Split('.');
                                    if (lcRowIds.Length == 2)
                                    {
                                        GraphDef.SecondaryYaxisRowID = $"{lcRowIds[0]}.{lcColRow.ElementNumID}";
                                    }
                                }
                            }
                            else
                            {
                                if (lcColRow.Element != null)
                                {
                                    // The caption differs from the element's caption, so the
                                    // element named by the caption is looked up in the same
                                    // dimension. If nothing is found, the stored ID stays.
                                    StarElement lcElement = await rtStarHelper.GetElementFromCaption(lcColRow.Element.Dim, lcColRow.Caption);
                                    if (lcElement != null)
                                    {
                                        GraphDef.SecondaryYaxisRowID = lcElement.ID;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The stored row ID stays unchanged, but the hint ID below is still
                            // taken from the chosen row.
                            Logger.LogError("GetGraphOptionsSecondYAxisAsync Element of 2nd y axis not found");
                        }
                    }
                    else
                    {
                        GraphDef.SecondaryYaxisRowID = lcColRow.ElementID;
                    }

                    // Set for every found row, including one whose ID could not be resolved above.
                    GraphDef.SecondarYAxisRowHintID = lcColRow.HintMemId;
                }
            }
        }
    }

    /// <summary>
    /// Disables the controls that the chart type cannot use and never enables any. Bubble,
    /// Sunburst, TreeMap, Funnel and Waterfall lose nearly all axis controls. Bar, the radar types,
    /// SPCOption and BoundedBull lose label intersection and the second axis. Histogram and
    /// TExtendedHist lose only the second axis. All other types keep the state Init set.
    /// </summary>
    private void GrayOptionsOut()
    {
        switch (GraphDef.ChartType)
        {
            case EChartType.Bar:
                cmbLabelIntersectAction.IsEnabled = false;
                DisableSecondYAxis();
                break;
            case EChartType.Sunburst:
            case EChartType.TreeMap:
            case EChartType.Funnel:
            case EChartType.Waterfall:
            case EChartType.Bubble:
                cbXAxisShow.IsEnabled = false;
                ctlFontDataXAxisHeading.IsEnabled = false;
                btnXAxisColor.IsEnabled = false;
                cmbLabelIntersectAction.IsEnabled = false;
                nupdXAxisLabelAngle.IsEnabled = false;
                nupdXAxisPlotOffset.IsEnabled = false;
                nupdXAxisPlotOffsetEnd.IsEnabled = false;
                nupdYAxisPlotOffsetStart.IsEnabled = false;
                nupdYAxisPlotOffsetEnd.IsEnabled = false;
                cbXAxisShowGridLines.IsEnabled = false;
                cbYAxisActivate.IsEnabled = false;
                ctlFontDataYAxis.IsEnabled = false;
                btnYAxisColor.IsEnabled = false;
                cbYAxisShowGridLines.IsEnabled = false;
                cbYAxisUsedFixedValues.IsEnabled = false;
                nupdYAxisFixedMinimum.IsEnabled = false;
                nupdYAxisFixedMaximum.IsEnabled = false;
                nupdYAxisScalingFactor.IsEnabled = false;
                cmbYAxisDecimalPlaces.IsEnabled = false;
                tbxYAxisSpecialFormat.IsEnabled = false;
                nupdXAxisInterval.IsEnabled = false;
                nupdSecondYAxisScalingFactor.IsEnabled = false;
                DisableSecondYAxis();
                break;
            case EChartType.Radar:
            case EChartType.RadarFill:
            case EChartType.SPCOption:
            case EChartType.BoundedBull:
                cmbLabelIntersectAction.IsEnabled = false;
                DisableSecondYAxis();
                break;
            case EChartType.Histogram:
            case EChartType.TExtendedHist:
                DisableSecondYAxis();
                break;
            case EChartType.Pie:
            case EChartType.Doughnut:
            case EChartType.Area:
            case EChartType.BarLine:
            case EChartType.Line:
            case EChartType.BarCylinder:
            case EChartType.BarCone:
            case EChartType.BarPyramid:
            case EChartType.Column:
            case EChartType.Gaphic:
            case EChartType.BoxAndWhisker:
            case EChartType.KagiChart:
            case EChartType.SteplineBox:
            case EChartType.CircularGauge:
            case EChartType.Scatter:
            case EChartType.PyramidColumn:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does not touch nupdSecondYAxisScalingFactor. Only the Bubble-type branch of GrayOptionsOut
    /// disables that control separately.
    /// </summary>
    private void DisableSecondYAxis()
    {
        cbSecondYAxisActivate.IsEnabled = false;
        cmbSecondYAxisJoinLine.IsEnabled = false;
        btnSecondYAxisFontColor.IsEnabled = false;
        cbSecondYAxisUsedFixedValues.IsEnabled = false;
        nupdSecondYAxisMinimumValue.IsEnabled = false;
        nupdSecondYAxisMaximumValue.IsEnabled = false;
        ctlFontDataSecondYAxis.IsEnabled = false;
        btnSecondYAxisFontColor.IsEnabled = false;
        cmbSecondYAxisDecimalPlaces.IsEnabled = false;
    }

    public bool CheckUpdateData()
    {
        // Always true, so this view never blocks an update.
        return true;
    }

    public void Dispose()
    {
        Dispose(true);
        // No finalizer is declared here. This call keeps any base-class finalizer from running
        // after an explicit Dispose.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only Dispose() calls this, passing true. The disposing branch releases the owned handle and
    /// the three second-axis controls. The flag makes later calls do nothing.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if (!rtDisposed)
        {
            if (pmDisposing)
            {
                rtHandle.Dispose();
                nupdSecondYAxisMinimumValue?.Dispose();
                nupdSecondYAxisMaximumValue?.Dispose();
                ctlFontDataSecondYAxis?.Dispose();
            }

            rtDisposed = true;
        }
    }

    /// <summary>
    /// Only Area, Line, BarLine and StepLine count as line types. This decides whether the dynamic
    /// start value and the zero-line percent can be edited.
    /// </summary>
    public bool IsLineType(EChartType pmChartType)
    {
        try
        {
            return pmChartType == EChartType.Area || pmChartType == EChartType.Line || pmChartType == EChartType.BarLine || pmChartType == EChartType.StepLine;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return false;
        }
    }

    /// <summary>
    /// checkbox check event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cbYAxisUsedFixedValues_CheckedChanged(object sender, RoutedEventArgs e)
    {
        // A fixed scale makes the scaling factor read-only. For non-line charts the dynamic start
        // value is also unchecked. For example, on a Line chart, checking fixed values disables
        // both the dynamic start checkbox and the percent box.
        nupdYAxisScalingFactor.IsEnabled = !cbYAxisUsedFixedValues.IsChecked.Value;
        if (!IsLineType(GraphDef.ChartType))
        {
            if (cbYAxisUseDynamicStartValue.IsChecked.Value)
            {
                cbYAxisUseDynamicStartValue.IsChecked = false;
            }
        }

        cbYAxisUseDynamicStartValue.IsEnabled = !cbYAxisUsedFixedValues.IsChecked.Value && IsLineType(GraphDef.ChartType);
        nupdYAxisMinZeroLinePercent.IsEnabled = !cbYAxisUsedFixedValues.IsChecked.Value && IsLineType(GraphDef.ChartType);
    }

    /// <summary>
    /// checkbox check event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cbSecondYAxisUsedFixedValues_CheckedChanged(object sender, RoutedEventArgs e)
    {
        // The second-axis scaling factor can be edited only while its fixed-scale box is
        // unchecked.
        nupdSecondYAxisScalingFactor.IsEnabled = !cbSecondYAxisUsedFixedValues.IsChecked.Value;
    }

    /// <summary>
    /// checkbox check event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cbYAxisDynamicStartValue_CheckedChanged(object sender, RoutedEventArgs e)
    {
        // On a line chart, the dynamic start value and a fixed scale exclude each other. Checking
        // dynamic start disables the fixed checkbox and its minimum and maximum, and enables the
        // zero-line percent only while dynamic start is checked. On other chart types the fixed
        // controls stay enabled.
        cbYAxisUsedFixedValues.IsEnabled = !cbYAxisUseDynamicStartValue.IsChecked.Value || !IsLineType(GraphDef.ChartType);
        nupdYAxisFixedMaximum.IsEnabled = !cbYAxisUseDynamicStartValue.IsChecked.Value || !IsLineType(GraphDef.ChartType);
        nupdYAxisFixedMinimum.IsEnabled = !cbYAxisUseDynamicStartValue.IsChecked.Value || !IsLineType(GraphDef.ChartType);
        nupdYAxisMinZeroLinePercent.IsEnabled = cbYAxisUseDynamicStartValue.IsChecked.Value && IsLineType(GraphDef.ChartType);
        nupdSecondYAxisScalingFactor.IsEnabled = true;
    }
}
