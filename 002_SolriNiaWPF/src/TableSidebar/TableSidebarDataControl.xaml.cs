/*
 * Shows and edits the analysis options of one table result in a sidebar: the cube caption and cube
 * change, input activation, scaling, decimal places, and switches for hiding empty rows or columns
 * and reversing the sign. The constructor resolves services from the static container and
 * localizes the labels. Init must then supply the star helper, parent view and query helper before
 * FillOptions loads the controls from the result's temporary data source. Every user change goes
 * through ToolbarControlClicked, which puts a protobuf clone of the current analysis options into
 * rtAnalysisOptions, edits the clone and passes it to the parent TableViewControl. Event handlers
 * are detached whenever the code itself sets control values, so those settings are not read back
 * as user input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using SolriNia.WPF.Table;
using CalvoVia.AllPower;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using SolriNia.WPF.Helpers;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using CalvoVia.Server;
using CalvoVia.MetaInfos;
using PrinoVia.Helpers;
using BelveRio.CommonControls;
using PrinoVia;
using GalmeVo.WPF.CommonControls.Models;
using BelveRio.Helpers;
using Microsoft.Win32.SafeHandles;
using Unity;
using ServerActionHelper = BelveRio.Helpers.ServerActionHelper;

namespace SolriNia.WPF.TableSidebar
{
    public partial class TableSidebarDataControl : UserControl, IDisposable, ITableSidebarDataControl
    {
        /// <summary>
        /// Makes Dispose(bool) run its cleanup only once; it is set at the end of that method.
        /// </summary>
        private bool rtDisposed = false;
        /// <summary>
        /// Highest decimal count offered. The decimals combo holds "Automatic" plus the values 0 to
        /// 14, so it has 16 items and index i + 1 means i decimals.
        /// </summary>
        private const int MaxDecimals = 14;
        /// <summary>
        /// Current result. Its TempDataSource.AnalysisOptions is the base that each option change
        /// clones, and its TableDef carries the editing flag that is changed in place.
        /// </summary>
        private CalvoVia.AllPower.AllPowerResult rtAllPowerResult;
        private IStarHelper starHelper;
        /// <summary>
        /// Working copy handed to the parent. It is replaced by a fresh clone on every change or
        /// reset and stays null until the first one, which is why CheckDataOptions and
        /// CheckOtherOptions test it for null.
        /// </summary>
        private StarAnalysisOptions rtAnalysisOptions;
        private Syncfusion.Windows.Controls.Layout.SfAccordion rtCtlAccordion;
        /// <summary>
        /// Read only by FillOptions, so it must be set before Init for the sizes to apply.
        /// </summary>
        private double rtLabelFontSize;
        private TableViewControl rtParentViewControl;
        private readonly BelveRio.Infrastructure.IDialogService _dialogService;
        private readonly VelnoNia.IResourcesService _resourcesService;
        private readonly BelveRio.Infrastructure.IDispatcherHelper _dispatcher;
        /// <summary>
        /// Supplied by Init and used only by ExecuteServerActionAsync when the cube is changed.
        /// </summary>
        private IQueryHelper _queryHelper;
        private readonly VelnoNia.IWcfConnector _wcfConnector;

        /// <summary>
        /// Resolves the dialog, resources, dispatcher and connector services, then localizes.
        /// Localize must follow InitializeComponent because it writes to the named XAML elements.
        /// starHelper, the parent view and the query helper stay null until Init runs.
        /// </summary>
        public TableSidebarDataControl(AllPowerResult allPower)
        {
            rtAllPowerResult = allPower;
            _dialogService = StaticInstances.Container.Resolve<BelveRio.Infrastructure.IDialogService>();
            _resourcesService = StaticInstances.Container.Resolve<VelnoNia.IResourcesService>();
            _dispatcher = StaticInstances.Container.Resolve<BelveRio.Infrastructure.IDispatcherHelper>();
            // The field holds the resolved connector only when it is a PrinoVia.WcfConnector, and
            // null otherwise.
            _wcfConnector = StaticInstances.Container.Resolve<VelnoNia.IWcfConnector>() as PrinoVia.WcfConnector;
            InitializeComponent();
            Localize();
        }

        /// <summary>
        /// Write-only. Replacing the result here does not refresh any control, because only Init,
        /// through FillOptions, reloads them.
        /// </summary>
        public AllPowerResult AllPowerResult
        {
            set { rtAllPowerResult = value; }
        }

        public double LabelFontSize
        {
            set { rtLabelFontSize = value; }
        }

        /// <summary>
        /// Stores the collaborators first, because FillOptions needs starHelper to find the cube
        /// and the result to set the switches.
        /// </summary>
        public void Init(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, TableViewControl pmParentViewControl, Syncfusion.Windows.Controls.Layout.SfAccordion pmAccordion, IQueryHelper queryHelper, bool pmSuppressEvents = false)
        {
            rtAllPowerResult = pmAllPowerResult;
            starHelper = pmStarHelper;
            rtParentViewControl = pmParentViewControl;
            rtCtlAccordion = pmAccordion;
            _queryHelper = queryHelper;

            // With the white-foreground setting on, the cube button gets a white border and
            // background and both combos get a white background.
            if (_wcfConnector.StarGenSettings.AppGuiUseWhiteAsForegroundColor==true)
            {
                SolidColorBrush lcBrush = new SolidColorBrush(Colors.White);
                CubeButton.BorderThickness = new Thickness(1.0);
                CubeButton.BorderBrush = lcBrush;
                CubeButton.Background = lcBrush;

                cmbScaling.Background = lcBrush;
                cmbDecimalPlaces.Background = lcBrush;
            }
            // Runs last, after every collaborator it reads has been stored.
            FillOptions();
        }

        /// <summary>
        /// Besides setting the labels, this rebuilds both combo item lists, because their items are
        /// localized strings. Each rebuild then reselects the entry that matches the current
        /// options.
        /// </summary>
        public void Localize()
        {
            lblCube.Text = "Cube".GetLocalized();
            CubeButton.ToolTip = "ChangeCube".GetLocalized();
            ctlSwitchActivateInput.Text = "ActivateInput".GetLocalized();
            lblScaling.Text = "Scaling".GetLocalized();
            FillScalingLocalized();
            lblDecimalPlaces.Text = "DecimalPlaces".GetLocalized();
            FillDecimalPlacesLocalized();
            ctlSwitchZeroRows.Text = "ZeroRows".GetLocalized();
            ctlSwitchZeroCols.Text = "ZeroCols".GetLocalized();
            ctlSwitchReverve.Text = "ReverseSign".GetLocalized();
        }

        /// <summary>
        /// Toggles one data option in the working copy. For example, if DataOptions holds
        /// HideEmptyLines, it is removed, and otherwise it is added. rtAnalysisOptions must already
        /// hold a clone, which ToolClickDataOptions makes just before calling this.
        /// </summary>
        private void AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption pmDataOption)
        {
            if (rtAnalysisOptions.DataOptions.Contains(pmDataOption))
            {
                rtAnalysisOptions.DataOptions.Remove(pmDataOption);
            }
            else
            {
                rtAnalysisOptions.DataOptions.Add(pmDataOption);
            }
        }

        private async void btnConfigAttributes_Click(object sender, RoutedEventArgs e)
        {
            await ShowAttributeDialog();
        }

        /// <summary>
        /// Sets the three data-option switches from the working copy. Nothing happens when no
        /// working copy exists yet.
        /// </summary>
        private void CheckDataOptions()
        {
            if (rtAnalysisOptions != null)
            {
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HideEmptyLines), ctlSwitchZeroRows);
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HideEmptyColumns), ctlSwitchZeroCols);
                ToolbarHelper.CheckState(rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseSign), ctlSwitchReverve);
            }
        }

        //Wenn vom Toolbar getriggert
        private void CheckOtherOptions()
        {
            // Runs after a reset to sync the combos to the reset options in rtAnalysisOptions.
            if (rtAnalysisOptions == null)
            {
                // With no working copy, index 1 is the fallback selection, the same one
                // FillScalingLocalized uses.
                cmbScaling.SelectedIndex = 1;
            }
            else
            {
                cmbScaling.SelectedIndex = GeneralHelper.GetSelectedAnalysisScalingOption(
                    rtAnalysisOptions.ScaleType);
            }

            if (rtAnalysisOptions == null)
            {
                // Passing null lets GeneralHelper pick the index it uses when no options exist.
                cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(null, MaxDecimals);
            }
            else
            {
                cmbDecimalPlaces.SelectedIndex = GeneralHelper.GetSelectedAnalysisDecimalPlaces(rtAnalysisOptions, MaxDecimals);
            }
        }

        /// <summary>
        /// True when any option differs from its reset state: editing is on, the scale is not
        /// Normal, a fixed decimal count (0 or more) is set, or one of the three data options is
        /// present. For example, editing off, Normal scale, Decimals -1 and no data options gives
        /// false.
        /// </summary>
        private bool CheckStateResetSlider()
        {
            return (rtAllPowerResult.TableDef.AllowEditing || rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.Normal||
                    rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals >= 0 ||
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HideEmptyColumns) ||
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HideEmptyLines)||
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseSign));
        }

        /// <summary>
        /// The handler is detached during the rebuild, so clearing and reselecting do not reach
        /// ToolbarControlClicked. It is reattached only after the selection is set.
        /// </summary>
        private void FillDecimalPlacesLocalized()
        {
            if (cmbDecimalPlaces.Items != null)
            {
                cmbDecimalPlaces.SelectionChanged -= ToolbarControlClicked;
                cmbDecimalPlaces.Items.Clear();
                cmbDecimalPlaces.Items.Add("Automatic".GetLocalized());
                for (int i = 0; i <= MaxDecimals; i++)
                {
                    // Items 1 to 15 are the integers 0 to 14, while item 0 is the localized
                    // "Automatic" string. ToolClickDecimalPlaces reads only the index, never the
                    // item.
                    cmbDecimalPlaces.Items.Add(Convert.ToInt32(i));
                }

                // Before Init, or without a temporary data source, the helper is given null
                // options.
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

        /// <summary>
        /// Applies font size and label width to each control, and sets every switch from the
        /// options with its Toggled handler detached so the programmatic IsChecked is not taken as
        /// a click. The whole body is wrapped in a try block, so an exception is logged and the
        /// remaining steps are skipped.
        /// </summary>
        private void FillOptions()
        {
            try
            {
                const double labelwith = 200.0d;
                lblCube.FontSize = rtLabelFontSize;

                tbxCube.FontSize = rtLabelFontSize;

                ctlSwitchActivateInput.Toggled -= ToolbarControlClicked;
                // TableDef is read without a null check, while TempDataSource is checked. When the
                // data source is null, the three data switches keep their previous state.
                ctlSwitchActivateInput.IsChecked = rtAllPowerResult.TableDef.AllowEditing;
                ctlSwitchActivateInput.FontSize = rtLabelFontSize;
                ctlSwitchActivateInput.LabelWidth = labelwith;
                ctlSwitchActivateInput.Toggled += ToolbarControlClicked;

                lblScaling.FontSize = rtLabelFontSize;
                cmbScaling.FontSize = rtLabelFontSize;
                FillScalingLocalized();

                lblDecimalPlaces.FontSize = rtLabelFontSize;
                cmbDecimalPlaces.FontSize = rtLabelFontSize;
                FillDecimalPlacesLocalized();

                ctlSwitchZeroRows.Toggled -= ToolbarControlClicked;
                if (rtAllPowerResult.TempDataSource != null)
                {
                    ctlSwitchZeroRows.IsChecked =
                        rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions
                            .EPLanravanDataOption.HideEmptyLines);
                }

                ctlSwitchZeroRows.FontSize = rtLabelFontSize;
                ctlSwitchZeroRows.LabelWidth = labelwith;
                ctlSwitchZeroRows.Toggled += ToolbarControlClicked;

                ctlSwitchZeroCols.Toggled -= ToolbarControlClicked;
                if (rtAllPowerResult.TempDataSource != null)
                {
                    ctlSwitchZeroCols.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HideEmptyColumns);
                }
                ctlSwitchZeroCols.FontSize = rtLabelFontSize;
                ctlSwitchZeroCols.LabelWidth = labelwith;
                ctlSwitchZeroCols.Toggled += ToolbarControlClicked;

                ctlSwitchReverve.Toggled -= ToolbarControlClicked;
                if (rtAllPowerResult.TempDataSource != null)
                {
                    ctlSwitchReverve.IsChecked = rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseSign);
                }
                ctlSwitchReverve.LabelWidth = labelwith;
                ctlSwitchReverve.FontSize = rtLabelFontSize;
                ctlSwitchReverve.Toggled += ToolbarControlClicked;

                if (rtAllPowerResult.TempDataSource != null)
                {
                    // The cube cannot be changed while either ultimate-columns or ultimate-rows is
                    // in use. Without a data source the button keeps its current enabled state.
                    CubeButton.IsEnabled = !rtAllPowerResult.TempDataSource.UseUltimateCols && !rtAllPowerResult.TempDataSource.UseUltimateRows;
                }

                CalvoVia.MetaInfos.StarCube lcCube = null;

                // Linear search in which a cube matches only if both its ID and its database
                // caption equal the result's. The first match wins.
                foreach (CalvoVia.MetaInfos.StarCube l_Cube in starHelper.AllStarCubes)
                {
                    if (l_Cube.CubeId.ID == rtAllPowerResult.CubeID && l_Cube.CubeId.DatabaseCaption == rtAllPowerResult.StarDataset.DatabaseName)
                    {
                        lcCube = l_Cube;
                        break;
                    }
                }
                if (lcCube != null)
                {
                    string databaseCaption = GalmeVo.WPF.Localization.LanguageHelper.GetCubeCaption(lcCube.Captions, lcCube.Caption);

                    // The database caption is appended only when the user's metadata lists more
                    // than one database. A null anywhere in the chain makes the comparison false,
                    // so no suffix is added. For example, cube caption "Sales" in database "Main"
                    // shows "Sales (Main)".
                    if (_wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
                    {
                        databaseCaption = $"{databaseCaption} ({lcCube.CubeId.DatabaseCaption})";
                    }

                    tbxCube.Text = databaseCaption;
                    tbxCube.ToolTip = databaseCaption;
                }
                else
                {
                    // When no cube matches, a warning is logged, the literal text "null" is shown
                    // and the tooltip carries the localized not-found message.
                    Logger.LogWarning("TableSidebarDataControl FillOptions cube == null ");
                    tbxCube.Text = "null";
                    tbxCube.ToolTip = "CubeNotFound".GetLocalized();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// The items are the EStarAnalysisScaling names in declaration order, each localized.
        /// ToolClickScaleType later passes the selected localized string to
        /// GeneralHelper.GetEScaleTypeFromString.
        /// </summary>
        private void FillScalingLocalized()
        {
            if (cmbScaling.Items != null)
            {
                cmbScaling.SelectionChanged -= ToolbarControlClicked;
                cmbScaling.Items.Clear();
                string[] lcScalingNames = Enum.GetNames(typeof(EStarAnalysisScaling));
                foreach (string l_Name in lcScalingNames)
                {
                    cmbScaling.Items.Add(l_Name.GetLocalized());
                }

                // Falls back to index 1 when no analysis options can be reached, including before
                // any result is set.
                if (rtAllPowerResult?.TempDataSource?.AnalysisOptions == null)
                {
                    cmbScaling.SelectedIndex = 1;
                }
                else
                {
                    cmbScaling.SelectedIndex = GeneralHelper.GetSelectedAnalysisScalingOption(
                        rtAllPowerResult.TempDataSource.AnalysisOptions.ScaleType);
                }

                cmbScaling.SelectionChanged += ToolbarControlClicked;
            }
        }

        /// <summary>
        /// Opens the attribute editor in an 800 by 600 dialog. The data source's attributes are
        /// replaced only on OK, and no parent method is called here. TempDataSource must be
        /// non-null.
        /// </summary>
        private async Task ShowAttributeDialog()
        {
            AttributeControl lcAttributeControl = new AttributeControl();
            await lcAttributeControl.Init(starHelper, rtAllPowerResult.TempDataSource.StarAttributes);
            string lcAcceptText = "AcceptChanges".GetLocalized();
            string lcCanceltext = "cancel".GetLocalized();
            var lcResult = await _dialogService.ShowDialogWithResultAsync(lcAttributeControl,
                lcAcceptText, lcCanceltext, 800, 600);
            if (lcResult == BelveRio.Infrastructure.DialogResult.OK)
            {
                rtAllPowerResult.TempDataSource.StarAttributes = lcAttributeControl.GetAttributes();
            }
        }

        /// <summary>
        /// The single handler for every switch and combo. A sender without a resolvable name is
        /// ignored. All six handlers are detached while the matching ToolClick method runs, so the
        /// values a reset writes back into the controls do not re-enter here. They are reattached
        /// before any await.
        /// </summary>
        private async void ToolbarControlClicked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            string lcButtonName = ToolbarHelper.GetControlNameFromObject(pmSender);
            if (!string.IsNullOrEmpty(lcButtonName))
            {
                cmbScaling.SelectionChanged -= ToolbarControlClicked;
                ctlSwitchActivateInput.Toggled -= ToolbarControlClicked;
                cmbDecimalPlaces.SelectionChanged -= ToolbarControlClicked;
                ctlSwitchZeroRows.Toggled -= ToolbarControlClicked;
                ctlSwitchZeroCols.Toggled -= ToolbarControlClicked;
                ctlSwitchReverve.Toggled -= ToolbarControlClicked;
                bool lcTableDefChanged = false;
                bool lcDataOptionsChanged = false;
                bool lcScaleOptionsChanged = false;
                bool lcDecimalPlacesChanged = false;

                switch (lcButtonName)
                {
                    case "btnResetOptions":
                        // A reset can raise all four flags. Every other case raises at most one.
                        ToolClickOptionsOff(lcButtonName, out lcDataOptionsChanged, out lcScaleOptionsChanged,
                            out lcDecimalPlacesChanged, out lcTableDefChanged);
                        break;
                    case "ctlSwitchZeroRows":
                    case "ctlSwitchZeroCols":
                    case "ctlSwitchReverve":
                        lcDataOptionsChanged = ToolClickDataOptions(lcButtonName);
                        break;
                    case "cmbScaling":
                        lcScaleOptionsChanged = ToolClickScaleType();
                        break;
                    case "cmbDecimalPlaces":
                        lcDecimalPlacesChanged = ToolClickDecimalPlaces();
                        break;
                    case "ctlSwitchActivateInput":
                        // The editing flag is written straight into the shared TableDef rather
                        // than into a clone.
                        rtAllPowerResult.TableDef.AllowEditing = ctlSwitchActivateInput.IsChecked.Value;
                        lcTableDefChanged = true;
                        break;
                }

                cmbScaling.SelectionChanged += ToolbarControlClicked;
                ctlSwitchActivateInput.Toggled += ToolbarControlClicked;
                cmbDecimalPlaces.SelectionChanged += ToolbarControlClicked;
                ctlSwitchZeroRows.Toggled += ToolbarControlClicked;
                ctlSwitchZeroCols.Toggled += ToolbarControlClicked;
                ctlSwitchReverve.Toggled += ToolbarControlClicked;
                // Captures the history flag and restores it to true before the first await. Only
                // the decimals notification sees a false value set by ChangeTheDecimalsDropdown,
                // because that method's SelectedIndex change runs this handler synchronously up to
                // here.
                bool lcAddToHistory = addToHistory;
                addToHistory = true;

                // The parent is notified in a fixed order: data options, scale, decimals, then the
                // table definition. Each step is awaited before the next.
                if (lcDataOptionsChanged)
                {
                    await rtParentViewControl.AnalysisDataOptionsChanged(rtAnalysisOptions, true);
                }
                if (lcScaleOptionsChanged)
                {
                    await rtParentViewControl.AnalysisScaleOptionsChanged(rtAnalysisOptions);
                }
                if (lcDecimalPlacesChanged)
                {
                    await rtParentViewControl.AnalysisDecimalPlacesChanged(rtAnalysisOptions, lcAddToHistory);
                }
                if (lcTableDefChanged)
                {
                    // Passes the shared TableDef, which the switch or the reset has already
                    // changed.
                    await rtParentViewControl.TableDefChanged(rtAllPowerResult.TableDef, false);
                }
            }
        }

        /// <summary>
        /// Normally true. It is false only during ChangeTheDecimalsDropdown's programmatic
        /// selection.
        /// </summary>
        private bool addToHistory = true;
        /// <summary>
        /// Selects Decimals + 1 in the combo, so Decimals -1 selects "Automatic" at index 0 and
        /// Decimals 2 selects index 3. The selection change reaches ToolbarControlClicked, which
        /// passes the change to the parent with history disabled.
        /// </summary>
        public void ChangeTheDecimalsDropdown(StarDataSource starDataSource)
        {
            addToHistory = false;
            cmbDecimalPlaces.SelectedIndex = starDataSource.AnalysisOptions.Decimals +1;
            addToHistory = true;
        }

        /// <summary>
        /// Clones the data source's options so the original stays untouched until the parent
        /// applies the copy, then toggles the option that belongs to the control. An unknown
        /// control name returns false without toggling anything.
        /// </summary>
        private bool ToolClickDataOptions(string pmControlName)
        {
            bool result = true;
            rtAnalysisOptions = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
            switch (pmControlName)
            {
                case "ctlSwitchZeroRows": AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.HideEmptyLines); break;
                case "ctlSwitchZeroCols": AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.HideEmptyColumns); break;
                case "ctlSwitchReverve": AddRemoveDataOption(StarAnalysisOptions.EPLanravanDataOption.ReverseSign); break;
                default: result = false; break;
            }
            return result;
        }

        /// <summary>
        /// Maps the combo index to a decimal count, with -1 for automatic. Index 0 while Decimals
        /// is already -1 reports no change. Index 0 while Decimals is 3 gives -1 and a change.
        /// Index 4 gives 3 and reports a change even if 3 was already set.
        /// </summary>
        private bool ToolClickDecimalPlaces()
        {
            bool result = false;

            rtAnalysisOptions = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
            int lcNewDecimalPlaces = rtAllPowerResult.TempDataSource.AnalysisOptions.Decimals;
            // SelectedIndex is -1 when nothing is selected, and then nothing is written and false
            // is returned.
            if (cmbDecimalPlaces.SelectedIndex >= 0)
            {
                if (cmbDecimalPlaces.SelectedIndex!=0 || rtAnalysisOptions.Decimals!=-1)//Zero is Automatic now
                {
                    if (cmbDecimalPlaces.SelectedIndex == 0 && rtAnalysisOptions.Decimals != -1)
                    {
                        result = true;
                        lcNewDecimalPlaces = -1;
                    }
                    else
                    {
                        result = true;
                        lcNewDecimalPlaces = cmbDecimalPlaces.SelectedIndex-1;
                    }
                }
                rtAnalysisOptions.Decimals = lcNewDecimalPlaces;
                // Besides the clone, the dataset's NumberDecimals is set directly, even when no
                // change is reported.
                rtAllPowerResult.StarDataset.NumberDecimals = lcNewDecimalPlaces;
            }
            return result;
        }

        /// <summary>
        /// Reset: removes the three data options, sets the scale to Normal and decimals to -1, and
        /// turns editing off. Each out flag is raised only if its value actually differed. The
        /// controls are then synced to the new state, which relies on the caller having detached
        /// their handlers.
        /// </summary>
        private void ToolClickOptionsOff(string pmButtonName, out bool pmDataOptionsChanged, out bool pmScaleOptionsChanged, out bool pmDecimalPlacesChanged, out bool pmTableDefChanged)
        {
            pmDataOptionsChanged = false;
            pmScaleOptionsChanged = false;
            pmDecimalPlacesChanged = false;
            pmTableDefChanged = false;


            // The reset edits a clone, like the other changes, so the parent receives the reset
            // options as rtAnalysisOptions.
            rtAnalysisOptions = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
            if (pmButtonName == "btnResetOptions")
            {
                // Checked before removing, because Remove gives no signal here about whether
                // anything was present.
                if (rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HideEmptyColumns)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.HideEmptyLines)
                    || rtAnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ReverseSign))
                {
                    pmDataOptionsChanged = true;
                }
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HideEmptyColumns);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.HideEmptyLines);
                rtAnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.ReverseSign);

                if (rtAnalysisOptions.ScaleType != StarAnalysisOptions.EScaleType.Normal)
                {
                    rtAnalysisOptions.ScaleType = StarAnalysisOptions.EScaleType.Normal;
                    pmScaleOptionsChanged = true;
                }

                if (rtAnalysisOptions.Decimals != -1)
                {
                    rtAnalysisOptions.Decimals = -1;
                    pmDecimalPlacesChanged = true;
                }
                // Editing is turned off in the shared TableDef itself, not in a copy.
                if (rtAllPowerResult.TableDef.AllowEditing)
                {
                    rtAllPowerResult.TableDef.AllowEditing = false;
                    pmTableDefChanged = true;
                }

                // These lines sync the switches and combos to the reset values. CheckOtherOptions
                // reselects both combos from the working copy.
                ctlSwitchActivateInput.IsChecked = rtAllPowerResult.TableDef.AllowEditing;
                CheckDataOptions();
                CheckOtherOptions();
            }
        }

        private bool ToolClickScaleType()
        {
            bool result = false;
            rtAnalysisOptions = PrinoVia.Helpers.ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
            // Any valid selection counts as a change, even when it maps to the scale type already
            // set.
            if (cmbScaling.SelectedIndex >= 0)
            {
                string selectedname = (string)cmbScaling.SelectedItem;
                rtAnalysisOptions.ScaleType = GeneralHelper.GetEScaleTypeFromString(selectedname);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Lets the user pick another cube in a 400 by 500 dialog whose OK button is governed by
        /// the view model's CanExecuteOkFunc. On OK, a recalculation server action is built for the
        /// selected cube's database and ID with the current result, then run on the dispatcher.
        /// </summary>
        private async void CubeButton_OnClick(object sender, RoutedEventArgs e)
        {
            CalvoVia.MetaInfos.StarCubes lcAllCubes = starHelper.AllStarCubes;
            string lcCurrentCubeId = rtAllPowerResult.StarDataset.CubeID;
            string lcCurrentDatabaseCaption = rtAllPowerResult.StarDataset.DatabaseName;
            string lcCurrentCubeCaption = rtAllPowerResult.StarDataset.CubeName;
            CubeSelectDialogViewModel lcCubesSelectDialogVM = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<CubeSelectDialogViewModel>();
            lcCubesSelectDialogVM.Init(
                lcAllCubes,
                lcCurrentCubeId,
                lcCurrentDatabaseCaption,
                lcCurrentCubeCaption);

            Logger.LogDebug($"CubeButton_OnClick ChangeCube before database='{rtAllPowerResult.StarDataset.DatabaseName}' cube='{rtAllPowerResult.StarDataset.CubeName}'/{rtAllPowerResult.StarDataset.CubeID}");

            var result = await _dialogService.ShowContentDialogWithResultAsync<ICubeSelectDialog>(
                lcCubesSelectDialogVM,
                _resourcesService.GetLocalized("AcceptChanges"),
                _resourcesService.GetLocalized("cancel"),
                400d,
                500d,
                null,
                null,
                null,
                lcCubesSelectDialogVM.CanExecuteOkFunc,
                false);

            if (result == BelveRio.Infrastructure.DialogResult.OK)
            {
                CubeTreeElementRow lcCubeRow = lcCubesSelectDialogVM.GetSelectedCubeTreeElementRow();

                Logger.LogDebug($"CubeButton_OnClick ChangeCube selectedCube: database='{lcCubeRow.StarCube.CubeId.DatabaseCaption}' cube='{lcCubeRow.StarCube.Caption}'");
                Logger.LogDebug($"CubeButton_OnClick -> CreateChangeSubsetsRecalcServerAction");
                // The selected cube's database caption and ID identify the target, and the current
                // result is passed along with them.
                ServerAction l_ServerAction = ServerActionHelper.CreateChangeSubsetsRecalcServerAction(lcCubeRow.StarCube.CubeId.DatabaseCaption, lcCubeRow.StarCube.CubeId.ID, null, null, null, rtAllPowerResult);
                Logger.LogDebug($"CubeButton_OnClick <- CreateChangeSubsetsRecalcServerAction");

                await _dispatcher.RunAsync(async () =>
                   {
                       // The current temporary data source is cleared before the server call and
                       // restored when the call fails.
                       var lcPreviousTempDataSource = rtAllPowerResult.TempDataSource;
                       rtAllPowerResult.TempDataSource = null;
                       var l_NewAllPowerResult = await ExecuteServerActionAsync(l_ServerAction, true);
                       if (l_NewAllPowerResult != null)
                       {
                           Logger.LogDebug($"CubeButton_OnClick ChangeCube after execute (1): database='{l_NewAllPowerResult.StarDataset.DatabaseName}' cube='{l_NewAllPowerResult.StarDataset.CubeName}'/{l_NewAllPowerResult.StarDataset.CubeID}");
                           if (l_NewAllPowerResult?.StarDataset?.Slicers != null)
                           {
                               string lcSlicerInfo = $"CubeButton_OnClick ChangeCube slicers for cube '{l_NewAllPowerResult.StarDataset.CubeName}': ";
                               foreach (StarElement item in l_NewAllPowerResult.StarDataset.Slicers)
                               {
                                   lcSlicerInfo += $"'{item.ID}/{item.Caption}' ";
                               }
                               Logger.LogDebug(lcSlicerInfo);
                           }

                           // At this point rtAllPowerResult.TempDataSource is still null, having
                           // been cleared above. Both preserve calls receive the current result as
                           // their first argument and the new result as their second.
                           l_NewAllPowerResult = QueryHelper.PreservePresDefs(rtAllPowerResult, l_NewAllPowerResult);
                           l_NewAllPowerResult = QueryHelper.PreserveTempDatasource(rtAllPowerResult, l_NewAllPowerResult);

                           // Subset elements are assured before the parent sees the new result.
                           await starHelper.AssureSubsetElements(l_NewAllPowerResult);
                           Logger.LogDebug($"CubeButton_OnClick ChangeCube after execute (2): database='{l_NewAllPowerResult.StarDataset.DatabaseName}' cube='{l_NewAllPowerResult.StarDataset.CubeName}'/{l_NewAllPowerResult.StarDataset.CubeID}");
                           // The parent updates with the new result first and is only then told
                           // the cube changed. On a null result, the data source is restored, an
                           // error is logged and the parent is left untouched.
                           await rtParentViewControl.Update(l_NewAllPowerResult);
                           rtParentViewControl.CubeChanged(l_NewAllPowerResult);
                       }
                       else
                       {
                           rtAllPowerResult.TempDataSource = lcPreviousTempDataSource;
                           Logger.LogError("CubeButton_OnClick ChangeCube AllPowerResult = null");
                       }
                   });
            }
        }

        /// <summary>
        /// A null action yields null without a call. Any exception from the query is logged and
        /// also yields null, which the cube change treats as failure and answers by restoring the
        /// previous data source.
        /// </summary>
        private async Task<AllPowerResult> ExecuteServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange)
        {
            AllPowerResult lcResult = null;

            try
            {
                if (pmServeraction != null)
                {
                    lcResult = await _queryHelper.GetAllPowerResultByServerActionAsync(pmServeraction, pmIndicateChange);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return lcResult;
        }

        /// <summary>
        /// Runs the cleanup and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Detaches the handler from all six controls and disposes the four switches. The two
        /// combos are only detached. rtDisposed is set even when pmDisposing is false.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                // Free any other managed objects here.
                rtHandle.Dispose();

                if (cmbScaling != null)
                {
                    cmbScaling.SelectionChanged -= ToolbarControlClicked;
                }

                if (ctlSwitchActivateInput != null)
                {
                    ctlSwitchActivateInput.Toggled -= ToolbarControlClicked;
                    ctlSwitchActivateInput?.Dispose();
                }

                if (ctlSwitchZeroRows != null)
                {
                    ctlSwitchZeroRows.Toggled -= ToolbarControlClicked;
                    ctlSwitchZeroRows?.Dispose();
                }
                if (ctlSwitchZeroCols != null)
                {
                    ctlSwitchZeroCols.Toggled -= ToolbarControlClicked;
                    ctlSwitchZeroCols?.Dispose();
                }
                if (ctlSwitchReverve != null)
                {
                    ctlSwitchReverve.Toggled -= ToolbarControlClicked;
                    ctlSwitchReverve?.Dispose();
                }
                if (cmbDecimalPlaces != null)
                {
                    cmbDecimalPlaces.SelectionChanged -= ToolbarControlClicked;
                }
            }

            rtDisposed = true;
        }

        // Free the file handle. User managed code should use the dispose pattern. 
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
    }
}
