/*
 * Hosts a tab strip of toolbars for a designer grid and a navigation control that switches between
 * column and row context, and keeps those tabs in step with the designer's selection and object
 * type. Initialize must run first: it stores the designer and info grid, resolves the connector
 * from the static Unity container, wires the navigation control's Switched event and calls
 * FillAdHocToolBar. FillAdHocToolBar pushes the designer and the selected column or row into each
 * toolbar and subscribes to CellSelectionChanged. From then on, cell selection changes refresh the
 * toolbars and rerun SetVisibilities. Navigation switches update the view model's
 * IsColumnsSelected and the tab header, and raise ColRowContextSwitchedInfoForMain.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Models.UltimateToolbar;
using GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;
using GalmeVo.WPF.Localization;
using BelveRio;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.ColRowDefinition;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Shared;
using Unity;
using Xceed.Wpf.Toolkit;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    /// <summary>
    /// Interaction logic for UltimateDesignerTabMenu
    /// </summary>
    public partial class UltimateDesignerTabMenu : UserControl
    {
        /// <summary>
        /// Gets the navigation ultimate.
        /// </summary>
        /// <value>The lanravan navigation designer.</value>
        public LanravanNavigationUltimate NavigationUltimate => LanravanNavigationUltimateControl;

        #region Private fields

        /// <summary>
        /// Designer whose data source, object type and selection drive every toolbar and tab
        /// visibility; set by Initialize and again by FillAdHocToolBar, where a null value closes
        /// and clears the navigation control's view.
        /// </summary>
        private IUltimateDesignerView _ultimateDesigner;
        /// <summary>
        /// Info grid asked for the current selection; FillAdHocToolBar and SetVisibilities
        /// dereference it, so Initialize must have set it before either runs.
        /// </summary>
        private UltimateInfoGrid _ultimateInfoGrid;
        /// <summary>
        /// Resolved in Initialize; its StarHelper is kept in _starHelper, which
        /// SetHeaderWithUsedDim uses to turn a DimId into a StarDim.
        /// </summary>
        private IWcfConnector _wcfConnector;
        private IStarHelper _starHelper;

        #endregion Private fields

        /// <summary>
        /// Initializes a new instance of the <see cref="UltimateDesignerTabMenu"/> class.
        /// </summary>
        public UltimateDesignerTabMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Occurs when [col row context switched information for main].
        /// </summary>
        public event EventHandler ColRowContextSwitchedInfoForMain;

        /// <summary>
        /// Gets the col row definition toolbar ultimate.
        /// </summary>
        /// <value>The col row definition toolbar ultimate.</value>
        public ColRowDefToolbarUltimate ColRowDefToolbarUltimate => colRowDefToolbar;

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public UltimateDesignerTabMenuViewModel ViewModel => DataContext as UltimateDesignerTabMenuViewModel;

        /// <summary>
        /// Fills the data set show col or row.
        /// </summary>
        /// <param name="showColsIn">if set to <c>true</c> [Columns be shown].</param>
        public void FillDataSetShowColOrRow(bool showColsIn)
        {
            colRowDefToolbar.FillDataSetShowColOrRow(showColsIn);
        }

        /// <summary>
        /// Initializes the specified ultimate designer view.
        /// </summary>
        /// <param name="ultimateDesignerView">The ultimate designer view.</param>
        /// <param name="myUltimateInfoGrid">My ultimate information grid.</param>
        public void Initialize(IUltimateDesignerView ultimateDesignerView, UltimateInfoGrid myUltimateInfoGrid)
        {
            _ultimateDesigner = ultimateDesignerView;
            _ultimateInfoGrid = myUltimateInfoGrid;
            myUltimateInfoGrid.SetNavigationUltimate(NavigationUltimate);
            // Resolved from the static container on each Initialize call, before FillAdHocToolBar
            // below, so the header code can reach _starHelper.
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
            _starHelper = _wcfConnector.StarHelper;

            // Removing before adding keeps exactly one handler attached when Initialize is called
            // repeatedly, so one switch is not handled twice.
            LanravanNavigationUltimateControl.Switched -= LanravanNavigationUltimate_OnSwitch;
            LanravanNavigationUltimateControl.Switched += LanravanNavigationUltimate_OnSwitch;
            FillAdHocToolBar(_ultimateDesigner);
        }

        /// <summary>
        /// Sets the visibility formula options.
        /// </summary>
        public void SetVisibilityFormulaOptionsAndFurtherSubsets()
        {
            // Two separate toolbar updates; the method only forwards both calls to the settings
            // toolbar.
            settingsToolbar.SetVisibilityFormulaOptinons();
            settingsToolbar.SetVisibilityFurtherSubsets();
        }

        /// <summary>
        /// Fills the ad hoc tool bar.
        /// </summary>
        /// <param name="ultimateDesignerIn">The ultimate designer in.</param>
        internal void FillAdHocToolBar(IUltimateDesignerView ultimateDesignerIn)
        {
            // Overwrites the field even when called directly, so passing null here clears the
            // designer set by Initialize.
            _ultimateDesigner = ultimateDesignerIn;
            // Gives the navigation control a back-reference to this tab menu.
            LanravanNavigationUltimateControl.UltimateTabMenu = this;

            if (_ultimateDesigner != null)
            {
                // The header depends on this control's ViewModel.IsColumnsSelected and the first
                // column or row subset of the designer's data source.
                SetHeaderWithUsedDim();
                // Null when nothing is selected or the item is not a StarUltimateColRow; every
                // toolbar below receives it as is.
                var ultimateSelection = _ultimateInfoGrid.GetSelectedItemAsStarUltimateColRow() as StarUltimateColRow;
                LanravanNavigationUltimateControl.UltimateDesignerView = _ultimateDesigner;
                LanravanNavigationUltimateControl.FillGeneral(ultimateDesignerIn.DataSource);
                // Both appearance toolbars get the same selection; the header toolbar gets true
                // and the body toolbar false in the third argument.
                appearanceToolbarColRowHeader.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, true, ultimateSelection);
                appearanceToolbarColRow.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, false, ultimateSelection);
                // The column/row definition toolbar is filled with the designer first, and then
                // given the current selection on the next line.
                colRowDefToolbar.FillColRowDefToolbar(_ultimateDesigner, ViewModel.IsColumnsSelected, this);
                colRowDefToolbar.SetInfos(ultimateSelection, ViewModel.IsColumnsSelected);
                varyingElementsToolbarCols.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, this);
                settingsToolbar.SetInfos(_ultimateDesigner, this);
                sparkLineToolbar.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, this);
                formateToolbarColRow.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, this);
                validationToolbarColRow.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected);

                // Runs after all toolbars have their infos, so the tab visibility reflects the
                // same selection.
                SetVisibilities();
                // Same remove-then-add pattern as the Switched event, so refilling the toolbars
                // never stacks selection handlers.
                _ultimateDesigner.CellSelectionChanged -= UltimateDesignerCellSelectionChanged;
                _ultimateDesigner.CellSelectionChanged += UltimateDesignerCellSelectionChanged;
            }
            else
            {
                // With no designer, any view the navigation control still holds is closed before
                // the reference is dropped.
                if (LanravanNavigationUltimateControl.UltimateDesignerView != null)
                {
                    LanravanNavigationUltimateControl.UltimateDesignerView.Close();
                }

                LanravanNavigationUltimateControl.UltimateDesignerView = null;
            }
        }

        /// <summary>
        /// Sets the header with used dim.
        /// </summary>
        public void SetHeaderWithUsedDim()
        {
            // This branch follows this control's view model, not the designer's own column or row
            // flag used in SetVisibilities.
            if (ViewModel.IsColumnsSelected)
            {
                // The ?. chain guards against a missing data source, subset list or first subset;
                // an empty Subsets list falls back to the fixed header.
                if (_ultimateDesigner.DataSource?.ColSubsets?.Subsets?.FirstOrDefault()?.DimId != null)
                {
                    // Subsets[0] is the same item the FirstOrDefault check above found non-null.
                    StarDim selectedStarDim = _starHelper.GetDimFromDimId(_ultimateDesigner.DataSource.ColSubsets.Subsets[0].DimId, true);
                    // Captions longer than 30 characters are cut to 27 plus "...", so a
                    // 40-character caption becomes 30 characters; a caption of exactly 30 stays
                    // whole.
                    string headerText = selectedStarDim.Caption.Length > 30 ? $"{selectedStarDim.Caption[..(27)]}..." : selectedStarDim.Caption;
                    LanravanTab.Header = headerText ?? "";
                    // The tooltip always carries the full caption behind a localized prefix, so
                    // truncation in the header loses nothing.
                    LanravanTab.ToolTip = $"{"SelectedColumnDim".GetLocalized()}: {selectedStarDim.Caption}";
                }
                else
                {
                    // Fixed fallback header when no column subset with a DimId exists; the tooltip
                    // is left as it was.
                    LanravanTab.Header = "LANRAVAN";
                }
            }
            else
            {
                // Row counterpart of the column branch, reading RowSubsets and using the row
                // tooltip prefix.
                if (_ultimateDesigner.DataSource?.RowSubsets?.Subsets?.FirstOrDefault()?.DimId != null)
                {
                    StarDim selectedStarDim = _starHelper.GetDimFromDimId(_ultimateDesigner.DataSource.RowSubsets.Subsets[0].DimId, true);
                    string headerText = selectedStarDim.Caption.Length > 30 ? $"{selectedStarDim.Caption[..(27)]}..." : selectedStarDim.Caption;
                    LanravanTab.Header = headerText ?? "";
                    LanravanTab.ToolTip = $"{"SelectedRowDim".GetLocalized()}: {selectedStarDim.Caption}";
                }
                else
                {
                    LanravanTab.Header = "LANRAVAN";
                }
            }
        }

        /// <summary>
        /// Handles the designer's CellSelectionChanged; only UltimateEventArgs refresh the
        /// toolbars, but visibilities are recomputed for any arguments.
        /// </summary>
        private void UltimateDesignerCellSelectionChanged(object sourceIn, EventArgs eIn)
        {
            if (eIn is UltimateEventArgs e)
            {
                // The appearance toolbars take the selection from the event, while the definition
                // toolbar below reads it from the info grid.
                var ultimateSelection = e.SelectedGridItem as StarUltimateColRow;
                appearanceToolbarColRowHeader.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, true, ultimateSelection);
                appearanceToolbarColRow.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, false, ultimateSelection);
                colRowDefToolbar.SetInfos(_ultimateInfoGrid.GetSelectedItemAsStarUltimateColRow() as StarUltimateColRow, ViewModel.IsColumnsSelected);
                settingsToolbar.SetInfos(_ultimateDesigner, this);
                sparkLineToolbar.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, this);
                formateToolbarColRow.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected, this);
                validationToolbarColRow.SetInfos(_ultimateDesigner, ViewModel.IsColumnsSelected);
            }

            // Outside the type check, so even an unrecognised event still updates tab visibility.
            SetVisibilities();
        }

        /// <summary>
        /// Wraps the flag in SwitchEventArgs for listeners of ColRowContextSwitchedInfoForMain;
        /// LanravanNavigationUltimate_OnSwitch calls it after the view model is updated.
        /// </summary>
        internal void OnColRowContextSwitchedInfoForMain(bool isColumns)
        {
            ColRowContextSwitchedInfoForMain?.Invoke(this, new SwitchEventArgs(isColumns));
        }

        /// <summary>
        /// Sets the visibilities.
        /// </summary>
        internal void SetVisibilities()
        {
            // Captured before any visibility changes, so the same tab can be reselected later if
            // it is still visible.
            var selectedTab = TabControl.SelectedItem as TabItem;

            if (_ultimateDesigner != null)
            {
                // Stays false unless the column or row branch ran with a selection; the fallback
                // near the end then collapses the format-related tabs.
                bool isVisibilitySet = false;
                var ultimateSelection = _ultimateInfoGrid.GetSelectedItemAsStarUltimateColRow() as StarUltimateColRow;
                // Without a selection, the varying-elements tab and the further-subsets controls
                // are hidden; the later branches all require a selection.
                if (ultimateSelection == null)
                {
                    tiDifferentElements.Visibility = Visibility.Collapsed;
                    settingsToolbar.lbMoreFurtherSubsets.Visibility = settingsToolbar.tgMoreFurtherSubsets.Visibility = Visibility.Collapsed;
                }

                // Uses the designer's ViewModel.IsColumnSelected, which may differ from this
                // control's ViewModel.IsColumnsSelected.
                if (_ultimateDesigner.ViewModel.IsColumnSelected)
                {
                    if (_ultimateDesigner.ViewModel.IsColumnSelected && ultimateSelection != null)
                    {
                        tiDifferentElements.Visibility = Visibility.Visible;
                        varyingElementsToolbarCols.Visibility = Visibility.Visible;

                        // Validation starts hidden and is shown again only for eFix, eVar or
                        // eText, and even then later object-type checks can hide it.
                        tiValidationCol.Visibility = Visibility.Collapsed;

                        if (_ultimateDesigner.ObjType != EObjectType.eSelAssDesig)
                        {
                            ColRowHeaderFormatsTab.Visibility = Visibility.Visible;
                            ColRowFormatsTab.Visibility = Visibility.Visible;
                        }

                        // Example: an eVar column in a StarTable with a text cube gets validation
                        // shown here, then hidden again by the text-cube check below.
                        if (ultimateSelection.ColRowType == EColRowType.eFix
                            || ultimateSelection.ColRowType == EColRowType.eVar
                            || ultimateSelection.ColRowType == EColRowType.eText)
                        {
                            tiFormateCol.Visibility = Visibility.Visible;
                            tiValidationCol.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            tiFormateCol.Visibility = Visibility.Collapsed;
                        }

                        // These object-type checks run after the column-type check and override
                        // it, so their result wins.
                        if (_ultimateDesigner.ObjType.IsAnyOf(EObjectType.StarTable, EObjectType.eFilter))
                        {
                            if (_ultimateDesigner.TableHasTextCube)
                            {
                                tiSparkLines.Visibility = Visibility.Collapsed;
                                tiValidationCol.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                tiSparkLines.Visibility = Visibility.Visible;
                            }
                        }
                        else if (_ultimateDesigner.ObjType == EObjectType.eSelAssDesig)
                        {
                            // eSelAssDesig hides every format and validation tab, undoing the
                            // format tabs set visible above for other types.
                            ColRowHeaderFormatsTab.Visibility = Visibility.Collapsed;
                            ColRowFormatsTab.Visibility = Visibility.Collapsed;
                            tiFormateCol.Visibility = Visibility.Collapsed;
                            tiValidationCol.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            tiValidationCol.Visibility = Visibility.Collapsed;
                            tiSparkLines.Visibility = Visibility.Collapsed;
                            tiFormateCol.Visibility = Visibility.Collapsed;
                        }

                        // Uses the designer's SelectedStarCol type rather than
                        // ultimateSelection's, and may collapse tabs set visible above.
                        SetVisisbilityColRowType(_ultimateDesigner.SelectedStarCol.ColRowType);

                        // Keeps the user's tab if it survived the visibility changes; otherwise
                        // falls back to the column/row definition tab.
                        if (selectedTab != null && selectedTab.Visibility == Visibility.Visible)
                        {
                            selectedTab.IsSelected = true;
                        }
                        else
                        {
                            ColRowDefTab.IsSelected = true;
                        }
                        isVisibilitySet = true;
                    }
                }
                else
                {
                    if (!_ultimateDesigner.ViewModel.IsColumnSelected && ultimateSelection != null)
                    {
                        tiDifferentElements.Visibility = Visibility.Visible;
                        varyingElementsToolbarCols.Visibility = Visibility.Visible;

                        // For rows, validation and sparklines start hidden; sparklines are never
                        // shown in this row branch itself.
                        tiValidationCol.Visibility = Visibility.Collapsed;
                        tiSparkLines.Visibility = Visibility.Collapsed;

                        if (_ultimateDesigner.ObjType == EObjectType.eSelAssDesig)
                        {
                            ColRowHeaderFormatsTab.Visibility = Visibility.Collapsed;
                            ColRowFormatsTab.Visibility = Visibility.Collapsed;
                            tiFormateCol.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            tiFormateCol.Visibility = Visibility.Visible;
                            ColRowHeaderFormatsTab.Visibility = Visibility.Visible;
                            ColRowFormatsTab.Visibility = Visibility.Visible;
                        }

                        if (_ultimateDesigner.ObjType.IsAnyOf(EObjectType.StarTable, EObjectType.eFilter))
                        {
                            // Row validation is shown only for StarTable or eFilter designers
                            // without a text cube.
                            tiValidationCol.Visibility = _ultimateDesigner.TableHasTextCube ? Visibility.Collapsed : Visibility.Visible;
                        }
                        else
                        {
                            tiValidationCol.Visibility = Visibility.Collapsed;
                        }

                        // eColRowDefDesig overrides the object-type result above and hides
                        // validation and sparklines.
                        if (_ultimateDesigner.ObjType == EObjectType.eColRowDefDesig)
                        {
                            tiValidationCol.Visibility = Visibility.Collapsed;
                            tiSparkLines.Visibility = Visibility.Collapsed;
                        }

                        // Row counterpart of the column-type adjustment, using SelectedStarRow's
                        // type.
                        SetVisisbilityColRowType(_ultimateDesigner.SelectedStarRow.ColRowType);

                        if (selectedTab != null && selectedTab.Visibility == Visibility.Visible)
                        {
                            selectedTab.IsSelected = true;
                        }
                        else
                        {
                            ColRowDefTab.IsSelected = true;
                        }

                        isVisibilitySet = true;
                    }
                }

                // Reached when there is no selection: the definition tab is selected and every
                // format, validation and sparkline tab is hidden.
                if (!isVisibilitySet)
                {
                    ColRowDefTab.IsSelected = true;
                    tiValidationCol.Visibility = Visibility.Collapsed;
                    ColRowFormatsTab.Visibility = Visibility.Collapsed;
                    tiSparkLines.Visibility = Visibility.Collapsed;
                    tiFormateCol.Visibility = Visibility.Collapsed;
                    ColRowHeaderFormatsTab.Visibility = Visibility.Collapsed;
                }

                // Runs last, so eSelAssDesig always ends with its format tabs hidden, whatever the
                // branches above set.
                SetVisibilitiesForObjectType(_ultimateDesigner.ObjType);
                settingsToolbar.ShowFurtherSubsets();
            }
        }

        /// <summary>
        /// Adjusts tabs for the selected column or row type after the object-type rules in
        /// SetVisibilities.
        /// </summary>
        private void SetVisisbilityColRowType(EColRowType colRowTypeIn)
        {
            switch (colRowTypeIn)
            {
                case EColRowType.eHierFix:
                case EColRowType.eHierSum:
                case EColRowType.eHierVar:
                case EColRowType.eHie_Sel_Hi:
                case EColRowType.eHie_Any_Hi:
                case EColRowType.eStaticVal:
                    tiDifferentElements.Visibility = Visibility.Collapsed;
                    tiSparkLines.Visibility = Visibility.Collapsed;

                    // If index 1 is selected when these tabs are collapsed, selection moves to
                    // index 0.
                    if (TabControl.SelectedIndex == 1)
                    {
                        TabControl.SelectedIndex = 0;
                    }

                    break;

                // eVar keeps sparklines as the caller set them but hides the varying-elements tab,
                // with the same index 1 to 0 move.
                case EColRowType.eVar:
                    if (TabControl.SelectedIndex == 1)
                    {
                        TabControl.SelectedIndex = 0;
                    }

                    tiDifferentElements.Visibility = Visibility.Collapsed;
                    break;
                // Other types change sparklines only for StarTable, where the text cube decides;
                // for other object types the caller's setting stands.
                default:
                    if (_ultimateDesigner.ObjType == EObjectType.StarTable)
                    {
                        tiSparkLines.Visibility = _ultimateDesigner.TableHasTextCube ? Visibility.Collapsed : Visibility.Visible;
                    }

                    break;
            }

            // The further-subsets label and toggle are shown only for StarTable, overriding the
            // collapse done in SetVisibilities when there is no selection.
            settingsToolbar.lbMoreFurtherSubsets.Visibility = settingsToolbar.tgMoreFurtherSubsets.Visibility =
                 _ultimateDesigner.ObjType == EObjectType.StarTable ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Only eSelAssDesig changes anything here; any other object type leaves visibility as it
        /// is.
        /// </summary>
        internal void SetVisibilitiesForObjectType(EObjectType objectTypeIn)
        {
            switch (objectTypeIn)
            {
                case EObjectType.eSelAssDesig:
                    ColRowHeaderFormatsTab.Visibility = Visibility.Collapsed;
                    ColRowFormatsTab.Visibility = Visibility.Collapsed;
                    tiFormateCol.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Switched events without SwitchEventArgs are ignored, so the view model and header stay
        /// as they are.
        /// </summary>
        private void LanravanNavigationUltimate_OnSwitch(object sender, EventArgs e)
        {
            if (e is not SwitchEventArgs switchEArgs)
            {
                return;
            }

            if (switchEArgs.IsColumn)
            {
                ViewModel.IsColumnsSelected = true;
            }
            else
            {
                ViewModel.IsColumnsSelected = false;
            }

            // Order matters: the header reads the flag just set, listeners get the new context,
            // and the view model then updates its own tab items.
            SetHeaderWithUsedDim();
            OnColRowContextSwitchedInfoForMain(ViewModel.IsColumnsSelected);
            ViewModel.SetVisibilityOfTabMenuItems();
        }

        private void UltimateDesignerTabMenu_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sets the col row switch selection.
        /// </summary>
        /// <param name="isColumn">if set to <c>true</c> [is column].</param>
        public void SetColRowSwitchSelection(bool isColumn)
        {
            // Delegates to the navigation control's OnSwitch; this control's view model is updated
            // only if that control raises Switched, which runs
            // LanravanNavigationUltimate_OnSwitch.
            LanravanNavigationUltimateControl.OnSwitch(isColumn);
        }

        private void LanravanNavigationUltimateControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
