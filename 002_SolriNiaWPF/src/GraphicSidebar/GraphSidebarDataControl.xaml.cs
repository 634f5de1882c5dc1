/*
 * Drives a WPF sidebar for a graph view: it shows the current cube and lets the user change
 * scaling, decimal places, the zero-row and zero-column switches, the attribute list and the cube
 * itself. Init stores the result, helpers, parent view and accordion, then fills every control
 * while click handling is suppressed. ToolbarControlClicked is the one handler for the option
 * controls. It detaches itself, lets a per-control method edit the analysis options of the
 * result's TempDataSource in place and report whether anything changed, reattaches, and awaits the
 * matching notifications on the parent graph view. The cube button opens a selection dialog and
 * runs a server action that rebuilds the result for the chosen cube. The result and the star
 * helper are static fields, so all instances share the values from the most recent Init.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.GraphicSidebar;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Models;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using CalvoVia.Server;
using CalvoVia.Controls.Graph;
using SolriNia.WPF.Graphic;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Controls.Layout;
using StaticInstances = SolriNia.WPF.Helpers.StaticInstances;

namespace SolriNia.WPF.GraphicSidebar;

/// <summary>
/// Interaction logic for GraphSidebarDataControl.xaml
/// </summary>
public partial class GraphSidebarDataControl : IDisposable
{
    #region Fields

    /// <summary>
    /// Resolved in the constructor and used by both the attribute dialog and the cube selection
    /// dialog.
    /// </summary>
    private IDialogService rtDialogService;

    private readonly IWcfConnector rtWcfConnector;
    private readonly IResourcesService rtResourcesService;
    /// <summary>
    /// Used only by the cube change, which runs the server call and the parent updates through it.
    /// </summary>
    private readonly IDispatcherHelper rtDispatcher;
    private IQueryHelper rtQueryHelper;
    private PresGraphDef rtGraphDef;

    /// <summary>
    /// Set only through the write-only LabelFontSize property and applied in FillGraphOptions, so
    /// it must be set before Init to take effect.
    /// </summary>
    private double rtLabelFontSize;
    /// <summary>
    /// The decimals combo holds "Automatic" followed by the values 0 to 14, which is 16 items; an
    /// item's index is the decimal count plus one.
    /// </summary>
    private const int MaxDecimals = 14;
    /// <summary>
    /// Static, so a second instance's Init replaces the result seen by every instance.
    /// </summary>
    private static AllPowerResult rtAllPowerResult;
    /// <summary>
    /// Checked first in ToolbarControlClicked; while true, every option event is ignored.
    /// </summary>
    private bool rtSuppressSidebarClickEvents;
    /// <summary>
    /// Points at TempDataSource.AnalysisOptions; each ToolClick method refreshes it before editing,
    /// and the same object is passed to the parent. It is null until the first handled click.
    /// </summary>
    private StarAnalysisOptions rtAnalysisOptions;
    private SfAccordion rtCtlAccordion;
    /// <summary>
    /// Static like the result, so it is shared across instances.
    /// </summary>
    private static IStarHelper StarHelper;
    private bool rtDisposed;
    private GraphicViewControl rtParentGraphicViewControl;
    
    /// <summary>
    /// Indicates whether a change of the decimal places is added to the history.
    /// </summary>
    private bool addToHistory = true;

    // Instantiate a SafeHandle instance.
    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Services are resolved before InitializeComponent. Localize must follow it because it writes
    /// to the named XAML controls. At that point the static result may be null or left from another
    /// instance, and the fill methods cover the null case.
    /// </summary>
    public GraphSidebarDataControl()
    {
        rtDialogService = StaticInstances.Container.Resolve<IDialogService>();
        rtWcfConnector = (StaticInstances.Container.Resolve<IWcfConnector>()) as WcfConnector;
        rtResourcesService = StaticInstances.Container.Resolve<IResourcesService>();
        rtDispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();

        InitializeComponent();
        Localize();
    }

    /// <summary>
    ///     Gets or sets PresentationDefinition
    /// </summary>
    public PresGraphDef GraphDef
    {
        get => rtGraphDef;
        set => rtGraphDef = value;
    }

    #endregion Constructors

    #region Properties

    public double LabelFontSize
    {
        set => rtLabelFontSize = value;
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Must run before the user touches any option, because the handlers dereference the result,
    /// helper, parent and accordion stored here.
    /// </summary>
    public void Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, GraphicViewControl pmParentGraphicViewControl, SfAccordion pmAccordion,
        bool pmSuppressEvents = false)
    {
        rtAllPowerResult = pmAllPowerResult;
        StarHelper = pmStarHelper;
        rtQueryHelper = queryHelper;
        rtParentGraphicViewControl = pmParentGraphicViewControl;
        rtCtlAccordion = pmAccordion;
        rtSuppressSidebarClickEvents = pmSuppressEvents;

        // With white foreground enabled, the cube button gets a 1-pixel white border and a white
        // background, and both combos get white backgrounds.
        if (rtWcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor)
        {
            SolidColorBrush whiteBrush = new SolidColorBrush(Colors.White);
            CubeButton.BorderThickness = new Thickness(1);
            CubeButton.BorderBrush = whiteBrush;
            CubeButton.Background = whiteBrush;
            cmbScaling.Background = whiteBrush;
            cmbDecimalPlaces.Background = whiteBrush;
        }

        // Forced on while the controls are filled, so the selection and toggle changes made by
        // FillGraphOptions are ignored. It is then cleared, which replaces the value taken from
        // pmSuppressEvents.
        rtSuppressSidebarClickEvents = true;
        FillGraphOptions();
        rtSuppressSidebarClickEvents = false;
    }

    /// <summary>
    /// Both combos are rebuilt here, and each rebuild reselects its index from the current options,
    /// so localizing again keeps the user's selection.
    /// </summary>
    public void Localize()
    {
        lblCube.Text = ResourceExtensions.GetLocalized("Cube");
        CubeButton.ToolTip = ResourceExtensions.GetLocalized("ChangeCube");

        lblScaling.Text = ResourceExtensions.GetLocalized("Scaling");
        FillScalingLocalized();
        lblDecimalPlaces.Text = ResourceExtensions.GetLocalized("DecimalPlaces");
        FillDecimalPlacesLocalized();

        ctlSwitchZeroRows.Text = ResourceExtensions.GetLocalized("ZeroRows");
        ctlSwitchZeroCols.Text = ResourceExtensions.GetLocalized("ZeroCols");

        lblScaling.Text = ResourceExtensions.GetLocalized("Scaling");
    }

    #endregion Methods

    #region Events

    /// <summary>
    /// Stores new attributes only when the dialog returns Ok; see ShowAttributeDialog.
    /// </summary>
    private async void btnConfigAttributes_Click(object sender, RoutedEventArgs e)
    {
        await ShowAttributeDialog();
    }

    #endregion Events

    /// <summary>
    /// Fill the graph options and adjust the font sizes.
    /// </summary>
    private void FillGraphOptions()
    {
        lblCube.FontSize = rtLabelFontSize;
        // Changing the cube is blocked when the data source uses ultimate columns or ultimate
        // rows.
        CubeButton.IsEnabled = !rtAllPowerResult.TempDataSource.UseUltimateCols && !rtAllPowerResult.TempDataSource.UseUltimateRows;

        #region Cube

        StarCube lcMatch = null;
        // Linear search. A cube matches only when both its ID and its database caption equal the
        // result's cube ID and dataset database name, and the first match wins.
        foreach (StarCube lcCube in StarHelper.AllStarCubes)
        {
            if (lcCube.CubeId.ID == rtAllPowerResult.CubeID && lcCube.CubeId.DatabaseCaption == rtAllPowerResult.StarDataset.DatabaseName)
            {
                lcMatch = lcCube;
                break;
            }
        }
        if (lcMatch != null)
        {
            string lcCubeName = LanguageHelper.GetCubeCaption(lcMatch.Captions, lcMatch.Caption);
            // The null-conditional chain makes the comparison false when any part is missing. The
            // database is appended only when more than one is listed, so "Sales" becomes "Sales
            // (DbCaption)".
            if (rtWcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
            {
                lcCubeName += (" (" + lcMatch.CubeId.DatabaseCaption + ")");
            }
            tbxCube.Text = lcCubeName;
            tbxCube.ToolTip = lcCubeName;
            tbxCube.Tag = lcMatch; // Save match to retrieve during cube change.
        }
        else
        {
            Logger.LogWarning("TableSidebarDataControl FillOptions cube == null ");
            // With no match, Tag is left unchanged, so CubeButton_OnClick uses whatever it already
            // held, or the dataset values.
            tbxCube.Text = "null";
            tbxCube.ToolTip = ResourceExtensions.GetLocalized("CubeNotFound");
        }

        tbxCube.FontSize = rtLabelFontSize;

        #endregion

        lblScaling.FontSize = rtLabelFontSize;
        cmbScaling.FontSize = rtLabelFontSize;
        FillScalingLocalized();

        lblDecimalPlaces.FontSize = rtLabelFontSize;
        cmbDecimalPlaces.FontSize = rtLabelFontSize;
        FillDecimalPlacesLocalized();

        // When TempDataSource is null, the whole expression is null rather than false.
        ctlSwitchZeroRows.IsChecked = rtAllPowerResult.TempDataSource?.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroRows);
        ctlSwitchZeroRows.FontSize = rtLabelFontSize;
        ctlSwitchZeroRows.LabelWidth = 200;
        // Removing the handler before adding it keeps a single subscription when Init, and so
        // FillGraphOptions, runs more than once.
        ctlSwitchZeroRows.Toggled -= ToolbarControlClicked;
        ctlSwitchZeroRows.Toggled += ToolbarControlClicked;

        ctlSwitchZeroCols.IsChecked = rtAllPowerResult.TempDataSource?.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroCols);
        ctlSwitchZeroCols.FontSize = rtLabelFontSize;
        ctlSwitchZeroCols.LabelWidth = 200;
        ctlSwitchZeroCols.Toggled -= ToolbarControlClicked;
        ctlSwitchZeroCols.Toggled += ToolbarControlClicked;
    }

    /// <summary>
    ///     Prepare the analysis scaling combo box.
    /// </summary>
    private void FillScalingLocalized()
    {
        // The handler is detached while items are cleared, added and selected, so these changes do
        // not count as user clicks.
        if (cmbScaling.Items != null)
        {
            cmbScaling.SelectionChanged -= ToolbarControlClicked;
            cmbScaling.Items.Clear();

            // Items are the localized enum names in declaration order. ToolClickScaleType later
            // turns the displayed localized text back into a scale type.
            var lcScaleKeys = Enum.GetNames(typeof(EStarAnalysisScaling));

            foreach (string lcScaleKey in lcScaleKeys)
            {
                cmbScaling.Items.Add(ResourceExtensions.GetLocalized(lcScaleKey));
            }
            if (rtAllPowerResult?.TempDataSource?.AnalysisOptions == null)
            {
                // With no analysis options, the second scaling entry is selected.
                cmbScaling.SelectedIndex = 1;
            }
            else
            {
                cmbScaling.SelectedIndex =
                    GeneralHelper.GetSelectedAnalysisScalingOption(rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType); //Use default output option.
            }

            cmbScaling.SelectionChanged += ToolbarControlClicked;
        }
    }
    /// <summary>
    ///     Handle clicks on the sidebar option controls.
    /// </summary>
    /// <param name="pmSender"></param>
    /// <param name="pmRoutedEventArgs"></param>
    private async void ToolbarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
    {
        // Also blocks events raised by programmatic changes while Init fills the controls.
        if (rtSuppressSidebarClickEvents)
        {
            return;
        }

        // The sender's control name picks the branch; an empty name leaves the event unhandled and
        // the accordion untouched.
        string lcControlName = ToolbarHelper.GetControlNameFromObject(pmSender);
        if (!string.IsNullOrEmpty(lcControlName))
        {
            //Data / Display options changed,disable Events as fillXXX changes selection indexes
            cmbScaling.SelectionChanged -= ToolbarControlClicked;
            cmbDecimalPlaces.SelectionChanged -= ToolbarControlClicked;
            ctlSwitchZeroRows.Toggled -= ToolbarControlClicked;
            ctlSwitchZeroCols.Toggled -= ToolbarControlClicked;

            // Each flag stays false unless its branch reports a change, so a click triggers at
            // most the notifications it affected.
            bool lcDataOptionsChanged = false;
            bool lcScaleOptionsChanged = false;
            bool lcDecimalPlacesChanged = false;
            bool lcAttributesChanged = false;

            switch (lcControlName)
            {
                case "btnResetOptions":
                    ToolClickOptionsOff(lcControlName, out lcDataOptionsChanged, out lcScaleOptionsChanged, out lcDecimalPlacesChanged, out lcAttributesChanged);
                    break;
                case "ctlSwitchZeroRows":
                case "ctlSwitchZeroCols":
                case "ctlSwitchReverve":
                    lcDataOptionsChanged = ToolClickDataOptions(lcControlName);
                    break;
                case "cmbScaling":
                    lcScaleOptionsChanged = ToolClickScaleType();
                    break;
                case "cmbDecimalPlaces":
                    lcDecimalPlacesChanged = ToolClickDecimalPlaces();
                    break;
            }

            // Reattached before the awaits, so the controls react to the user again while the
            // parent is still updating.
            cmbScaling.SelectionChanged += ToolbarControlClicked;
            cmbDecimalPlaces.SelectionChanged += ToolbarControlClicked;
            ctlSwitchZeroRows.Toggled += ToolbarControlClicked;
            ctlSwitchZeroCols.Toggled += ToolbarControlClicked;

            // The flag is read and then set back to true before the parent is notified, so the
            // value from ChangeTheDecimalsDropdown applies to this change only.
            bool lcAddToHistory = addToHistory;
            addToHistory = true;

            // Notifications run in a fixed order: data, scale, decimals, attributes. Each is
            // awaited before the next starts. rtAnalysisOptions is the same object as
            // TempDataSource.AnalysisOptions.
            if (lcDataOptionsChanged)
            {
                await rtParentGraphicViewControl.AnalysisDataOptionsChangedAsync(rtAnalysisOptions, false);
            }

            if (lcScaleOptionsChanged)
            {
                await rtParentGraphicViewControl.AnalysisScaleOptionsChangedAsync(rtAnalysisOptions);
            }

            if (lcDecimalPlacesChanged)
            {
                await rtParentGraphicViewControl.AnalysisDecimalPlacesChanged(rtAnalysisOptions, lcAddToHistory);
            }

            if (lcAttributesChanged)
            {
                // Only the reset path sets this flag; attribute edits made through the dialog do
                // not reach this notification.
                await rtParentGraphicViewControl.DataAttributesChangedAsync(rtAllPowerResult.TempDataSource.StarAttributes);
            }

            // After any handled click, the accordion returns to its first pane.
            rtCtlAccordion.SelectedIndex = 0;
        }
    }

    /// <summary>
    ///     Used at HighContrast because ScaleDecimals.SelectedIndex is not set properly with undo switch off.
    /// </summary>
    /// <param name="starDataSource"></param>
    public void ChangeTheDecimalsDropdown(StarDataSource starDataSource)
    {
        // If the new index differs, SelectionChanged runs ToolbarControlClicked, which takes this
        // false and sets the flag back to true. Otherwise the false waits for the next handled
        // click. Decimals 2 selects index 3, and -1 (automatic) selects index 0.
        addToHistory = false;
        cmbDecimalPlaces.SelectedIndex = starDataSource.AnalysisOptions.Decimals + 1;
    }

    /// <summary>
    ///     ToolClick on the reset button. All options but the view where the special view options are stored. Data and view
    ///     option switches are switched off.
    /// </summary>
    /// <returns></returns>
    private void ToolClickOptionsOff(string pmButtonName, out bool pmDataOptionsChanged, out bool pmScaleOptionsChanged,
        out bool pmDecimalPlacesChanged, out bool pmAttributesChanged)
    {
        // All outputs start false; only the btnResetOptions branch can set them.
        pmDataOptionsChanged = false;
        pmScaleOptionsChanged = false;
        pmDecimalPlacesChanged = false;
        pmAttributesChanged = false;
        // The options object is edited in place, so the data source sees the reset at once.
        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

        // Data Options: Reset All
        if (pmButtonName == "btnResetOptions")
        {
            // A data change is reported only if at least one of the three options was set; the
            // removals themselves run unconditionally.
            if (rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroCols) ||
                rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroRows) ||
                rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseOrder))
            {
                pmDataOptionsChanged = true;
            }

            rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroCols);
            rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroRows);
            rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseOrder);

            //Scale Options: Reset All
            if (rtAnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.PercOfTotal)
            {
                rtAnalysisOptions.ScaleType = StarAnalysisOptions.EScaleType.PercOfTotal;
                pmScaleOptionsChanged = true;
            }

            // -1 is the automatic setting, matching combo index 0.
            if (rtAnalysisOptions.Decimals != -1)
            {
                rtAnalysisOptions.Decimals = -1;
                pmDecimalPlacesChanged = true;
            }

            // The list is cleared in place; a null or empty list reports no change.
            if (rtAllPowerResult.TempDataSource.StarAttributes?.Count > 0)
            {
                rtAllPowerResult.TempDataSource.StarAttributes.Clear();
                pmAttributesChanged = true;
            }

            // The caller has detached the handler, so syncing the switches and combos to the reset
            // state does not re-enter it.
            CheckDataOptions();
            CheckOtherOptions();
        }
    }

    /// <summary>
    ///     Check DisplayOption/DataOptions and State of the DataOption.
    /// </summary>
    private void CheckDataOptions()
    {
        // Each switch is set from whether its option is present in DataOptions; nothing happens
        // before any click has set rtAnalysisOptions.
        if (rtAnalysisOptions != null)
        {
            ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroRows), ctlSwitchZeroRows);
            ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroCols), ctlSwitchZeroCols);
        }
    }

    /// <summary>
    ///     Check and set data other options.
    /// </summary>
    private void CheckOtherOptions()
    {
        // Uses the same scale-to-index mapping as FillScalingLocalized, including index 1 when
        // there are no options.
        if (rtAllPowerResult?.TempDataSource?.AnalysisOptions == null)
        {
            cmbScaling.SelectedIndex = 1;
        }
        else
        {
            cmbScaling.SelectedIndex = GeneralHelper.GetSelectedAnalysisScalingOption(rtAllPowerResult.TempDataSource.AnalysisOptions
                .ScaleType); //Use default output option.
        }

        // With no result or data source, the helper receives null options instead of throwing
        // here.
        if (rtAllPowerResult == null || rtAllPowerResult.TempDataSource == null)
        {
            cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(null, MaxDecimals);
        }
        else
        {
            cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(rtAllPowerResult.TempDataSource.AnalysisOptions, MaxDecimals);
        }
    }

    /// <summary>
    ///     Returns true when DisplayOptions are not reset.
    /// </summary>
    /// <returns></returns>
    private bool CheckStateResetSlider()
    {
        // True when any option differs from the state ToolClickOptionsOff produces: attributes
        // present, a non-PercOfTotal scale, a fixed decimal count, or any of the three data
        // options set.
        return ((rtAllPowerResult.TempDataSource.StarAttributes != null && rtAllPowerResult.TempDataSource.StarAttributes.Count > 0) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.PercOfTotal ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals >= 0 ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroCols) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroRows) ||
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseOrder));
    }

    /// <summary>
    ///     Click on view toggle buttons.
    /// </summary>
    /// <returns></returns>
    private bool ToolClickDataOptions(string pmControlName)
    {
        // Known switch names toggle their option and report a change; any other name reports none.
        bool lcRet = true;
        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

        switch (pmControlName)
        {
            case "ctlSwitchZeroRows":
                AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroRows);
                break;
            case "ctlSwitchZeroCols":
                AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.ReturnZeroCols);
                break;
            case "ctlSwitchReverve":
                AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.ReverseOrder);
                break;
            default:
                lcRet = false;
                break;
        }

        return lcRet;
    }

    /// <summary>
    ///     Add/Remove a view option.
    /// </summary>
    private void AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption pmDataOption)
    {
        // Flips membership, ignoring the switch's own state: if ReturnZeroRows is present it is
        // removed, otherwise it is added.
        if (rtAnalysisOptions.DataOptions.Contains(pmDataOption))
        {
            rtAnalysisOptions.DataOptions.Remove(pmDataOption);
        }
        else
        {
            rtAnalysisOptions.DataOptions.Add(pmDataOption);
        }
    }

    private bool ToolClickScaleType()
    {
        bool lcRet = false;
        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;

        // An index of -1 means no selection and reports no change. Any real selection reports a
        // change, even when the scale type is the same.
        if (cmbScaling.SelectedIndex >= 0)
        {
            // The cast holds because FillScalingLocalized adds only localized strings.
            string lcSelectedScaling = (string)cmbScaling.SelectedItem;
            rtAnalysisOptions.ScaleType = GeneralHelper.GetEScaleTypeFromString(lcSelectedScaling);
            lcRet = true;
        }

        return lcRet;
    }

    private bool ToolClickDecimalPlaces()
    {
        bool lcRet = false;
        rtAnalysisOptions = rtAllPowerResult.TempDataSource.AnalysisOptions;
        // Starts from the current value, so the "no change" case writes the same value back.
        int lcCurrentOption = rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals;

        if (cmbDecimalPlaces.SelectedIndex >= 0)
        {
            // Index 0 is automatic. With Decimals -1, it is no change; with Decimals 4, it becomes
            // -1 and reports a change. Index 3 gives 2 decimals and always reports a change, even
            // when that value is already set.
            if (cmbDecimalPlaces.SelectedIndex == 0 && rtAnalysisOptions.Decimals == -1)
            {
                // No change.
            }
            else
            {
                if (cmbDecimalPlaces.SelectedIndex == 0 && rtAnalysisOptions.Decimals != -1)
                {
                    lcRet = true;
                    lcCurrentOption = -1;
                }
                else
                {
                    lcRet = true;
                    lcCurrentOption = cmbDecimalPlaces.SelectedIndex - 1;
                }
            }

            rtAnalysisOptions.Decimals = lcCurrentOption;
            // The dataset's NumberDecimals is written too, keeping it equal to the analysis
            // options.
            rtAllPowerResult.StarDataset.NumberDecimals = lcCurrentOption;
        }

        return lcRet;
    }

    /// <summary>
    ///     Adding the decimalCount to the decimalsDropDown.
    /// </summary>
    private void FillDecimalPlacesLocalized()
    {
        if (cmbDecimalPlaces.Items != null)
        {
            cmbDecimalPlaces.SelectionChanged -= ToolbarControlClicked;
            cmbDecimalPlaces.Items.Clear();

            // Index 0 is "Automatic", and indices 1 to 15 hold 0 to 14, so index minus one gives
            // the decimals.
            cmbDecimalPlaces.Items.Add(ResourceExtensions.GetLocalized("Automatic")); //-1  -  Automatic
            for (int i = 0; i <= MaxDecimals; i++)
            {
                cmbDecimalPlaces.Items.Add(Convert.ToInt32(i)); //0,1,2,3,...
            }

            // The helper receives null options when there is no result or data source.
            if (rtAllPowerResult == null || rtAllPowerResult.TempDataSource == null)
            {
                cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(null, MaxDecimals);
            }
            else
            {
                cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(rtAllPowerResult.TempDataSource.AnalysisOptions, MaxDecimals);
            }

            cmbDecimalPlaces.SelectionChanged += ToolbarControlClicked;
        }
    }

    private async Task ShowAttributeDialog()
    {
        var lcAttributeControl = new AttributeControl();
        // The dialog starts from the current attribute list of the data source.
        await lcAttributeControl.Init(StarHelper, rtAllPowerResult.TempDataSource.StarAttributes);
        var lcAcceptChangesLabel = ResourceExtensions.GetLocalized("AcceptChanges");
        var lcCancelLabel = ResourceExtensions.GetLocalized("cancel");

        var lcRes = await rtDialogService.ShowDialogWithResultAsync(lcAttributeControl, lcAcceptChangesLabel, lcCancelLabel, 800, 600);
        // The list is replaced only on Ok; cancelling leaves the existing attributes untouched.
        if (lcRes == DialogResult.Ok)
        {
            rtAllPowerResult.TempDataSource.StarAttributes = lcAttributeControl.GetAttributes();
        }
    }

    private async void CubeButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Defaults come from the dataset and are replaced by the cube stored in tbxCube.Tag when
        // one is there.
        var lcCubes = StarHelper.AllStarCubes;
        var lcCubeId = rtAllPowerResult.StarDataset.CubeID;
        var lcDatabase = rtAllPowerResult.StarDataset.DatabaseName;
        var lcCubeName = rtAllPowerResult.StarDataset.CubeName;

        // Use last selection.
        var lcResult = tbxCube.Tag as StarCube;
        // The as cast yields null when Tag holds no StarCube, which keeps the dataset defaults.
        if (lcResult != null)
        {
            lcCubeId = lcResult.CubeId.ID;
            lcDatabase = lcResult.CubeId.DatabaseCaption;
            lcCubeName = lcResult.Caption;
        }

        var lcDialogViewModel = StaticInstances.Container.Resolve<CubeSelectDialogViewModel>();
        lcDialogViewModel.Init(lcCubes, lcCubeId, lcDatabase, lcCubeName);
        var lcRes = await rtDialogService.ShowContentDialogWithResultAsync<ICubeSelectDialog>(
            lcDialogViewModel,
            rtResourcesService.GetLocalized("AcceptChanges"),
            rtResourcesService.GetLocalized("cancel"), 400,
            500,
            null,
            null,
            null,
            lcDialogViewModel.CanExecuteOkFunc);

        // Only Ok continues; the server action is built for the chosen row's database caption and
        // cube ID, together with the current result.
        if (lcRes == DialogResult.Ok)
        {
            // Prepare change of cube on server.
            CubeTreeElementRow lcRow = lcDialogViewModel.GetSelectedCubeTreeElementRow();
            var lcCubeSelectServerAction = BelveRio.Helpers.ServerActionHelper.CreateChangeSubsetsRecalcServerAction(lcRow.StarCube.CubeId.DatabaseCaption, lcRow.StarCube.CubeId.ID, null, null, null, rtAllPowerResult);

            await rtDispatcher.RunAsync(async () =>
            {
                // If the server call returns null, the previous data source is put back, so a
                // failed switch leaves the sidebar's result as it was.
                var lcPreviousTempDataSource = rtAllPowerResult.TempDataSource;
                rtAllPowerResult.TempDataSource = null; // Reset to drop already created atrribute maps.
                AllPowerResult lcAllPowerResult = await ExecuteServerActionAsync(lcCubeSelectServerAction, true);
                if (lcAllPowerResult == null)
                {
                    rtAllPowerResult.TempDataSource = lcPreviousTempDataSource;
                    return;
                }
                // Both helper outputs replace lcAllPowerResult in turn. Subset elements are then
                // assured before the parent is updated, and CubeChanged runs after Update
                // completes.
                lcAllPowerResult = QueryHelper.PreservePresDefs(rtAllPowerResult, lcAllPowerResult);
                lcAllPowerResult = QueryHelper.PreserveTempDatasource(rtAllPowerResult, lcAllPowerResult);
                await StarHelper.AssureSubsetElements(lcAllPowerResult);
                await rtParentGraphicViewControl.Update(lcAllPowerResult);
                rtParentGraphicViewControl.CubeChanged(lcAllPowerResult);
            });
        }
    }

    /// <summary>
    /// Returns null for a null action or when the query throws; the exception is logged and not
    /// rethrown, and callers treat null as failure.
    /// </summary>
    private async Task<AllPowerResult> ExecuteServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange)
    {
        AllPowerResult lcResult = null;

        try
        {
            if (pmServeraction != null)
            {
                lcResult = await rtQueryHelper.GetAllPowerResultByServerActionAsync(pmServeraction, pmIndicateChange, default, "");
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }

        return lcResult;
    }

    /// <summary>
    /// Public entry for disposal; finalization is suppressed once managed cleanup has run.
    /// </summary>
    public void Dispose()
    {
        // Dispose of unmanaged resources.
        Dispose(true);
        // Suppress finalization.
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // A second call returns at once, so disposing twice is harmless.
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            // The handle and both switches are disposed only on the disposing path; the switches
            // are null-checked.
            rtHandle.Dispose();
            ctlSwitchZeroRows?.Dispose();
            ctlSwitchZeroCols?.Dispose();
        }

        rtDisposed = true;
    }
}
