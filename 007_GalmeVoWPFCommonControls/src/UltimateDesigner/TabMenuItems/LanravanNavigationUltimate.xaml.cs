using GalmeVo.WPF.CommonControls.Controls.BaseControls.Delegates;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Models.UltimateDesigner;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.MultiDoc;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Unity;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems
{
    /// <summary>
    /// LanravanNavigationUltimate.xaml
    /// </summary>
    public partial class LanravanNavigationUltimate
    {
        /// <summary>
        /// Event which is raised everytime when clicked on col or row button.
        /// </summary>
        public event EventHandler Switched;

        /// <summary>
        /// Set only by BtnSave_OnClick and passed to TakeDesignerChanges. It is reset to false
        /// after that call on the path that does not hand over a table definition, so a later
        /// accept is not also treated as a save.
        /// </summary>
        private bool saveButtonClicked;
        /// <summary>
        /// Passed to TakeDesignerChanges. On accept it is taken from the designer object's
        /// HasChanged, on save it is forced true, and it is reset together with saveButtonClicked.
        /// </summary>
        private bool acceptChanges;
        /// <summary>
        /// True while column mode is active. It starts true in the constructor and is changed by
        /// OnSwitch; FillGeneral and BtnSetSubset_Click choose their col or row branch from it.
        /// </summary>
        private bool isCol;
        /// <summary>
        /// Stored preview state. ShowPreviewCheckbox allows it to be true only while a col or row
        /// ultimate checkbox is checked, and FillGeneral restores the preview checkbox from it.
        /// </summary>
        private bool showPreview;

        /// <summary>
        /// Becomes true once designer changes have been handed to a document and is never reset in
        /// this class. Both accept and discard send it as the second item of the navigate-back
        /// parameter list.
        /// </summary>
        private bool anyChangesSaved;

        /// <summary>
        /// User infos from the resolved connector, read once in the constructor. It is null when
        /// the resolved object is not a WcfConnector; in that case CanSave skips the per-user
        /// access check.
        /// </summary>
        private readonly ExtendedUserInfos rtExtUserInfos;
        

        #region Properties

        /// <summary>
        /// Get or set the <see cref="IUltimateDesignerView"/>.
        /// </summary>
        public IUltimateDesignerView UltimateDesignerView { get; set; }

        /// <summary>
        /// Get or set the <see cref="UltimateDesignerTabMenu"/>.
        /// </summary>
        public UltimateDesignerTabMenu UltimateTabMenu { get; set; }
        
        /// <summary>
        /// Get the view model <see cref="LanravanNavigationUltimateViewModel"/>.
        /// </summary>
        public LanravanNavigationUltimateViewModel ViewModel => DataContext as LanravanNavigationUltimateViewModel;

        /// <summary>
        /// Dependency property for <see cref="IsColumns"/> to determine if active tab is col.
        /// </summary>
        public static readonly DependencyProperty IsColumnsProperty =
            DependencyProperty.Register("IsColumns", typeof(bool), typeof(LanravanNavigationUltimate), new PropertyMetadata(false));

        /// <summary>
        /// Get or set if the tab is col.
        /// </summary>
        public bool IsColumns
        {
            get { return (bool)GetValue(IsColumnsProperty); }
            set { SetValue(IsColumnsProperty, value); }
        }
        #endregion

        /// <summary>
        /// Constructor of the <see cref="LanravanNavigationUltimate"/>.
        /// </summary>
        public LanravanNavigationUltimate()
        {
            InitializeComponent();
            
            // Column mode is the default and preview starts switched off, which matches the
            // initial visibility FillGeneral applies when isCol is true.
            isCol = true;
            showPreview = false;
            // The as cast and null-conditional access let construction finish with null user infos
            // when the registered connector is of a different type.
            WcfConnector wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            rtExtUserInfos = wcfConnector?.ExtendedUserInfos;
        }

        public void SetCheckBox(bool isCol)
        {
        }

        /// <summary>
        /// Fill the data for general tab
        /// </summary>
        public void FillGeneral(StarDataSource starDataSource)
        {
            // Each checkbox mirrors its data source flag, and the matching convert button is
            // enabled only when that flag is set. Both pairs are set whatever the mode; only their
            // visibility depends on isCol below.
            checkboxUltimateCols.IsChecked = BtnConvertSubsetCol.IsEnabled = starDataSource.UseUltimateCols;
            checkboxUltimateRows.IsChecked = BtnConvertSubsetRow.IsEnabled = starDataSource.UseUltimateRows;

            // Only the controls of the active mode are shown. Export depends on whether the
            // designer already has items; import and set-subset follow the ultimate flag. For
            // example, in col mode with 3 col items and UseUltimateCols false, export is enabled
            // while import and set-subset are disabled.
            if (isCol)
            {
                BtnConvertSubsetCol.Visibility = checkboxUltimateCols.Visibility = Visibility.Visible;
                BtnConvertSubsetRow.Visibility = checkboxUltimateRows.Visibility = Visibility.Collapsed;
                this.ViewModel.ActivateCols();
                ViewModel.CanExport = UltimateDesignerView.StarCols.Items.Count > 0;
                // The chained assignment writes one value into CanImport, the view model's
                // UseUltimateCols and the button's IsEnabled. That value is read from the view's
                // DataSource, not from the starDataSource argument.
                BtnSetSubset.IsEnabled = this.ViewModel.UseUltimateCols = ViewModel.CanImport = UltimateDesignerView.DataSource.UseUltimateCols;
                BtnSetSubset.ToolTip = "ChangeCurrentColumnView".GetLocalized();
            }
            else
            {
                BtnConvertSubsetCol.Visibility = checkboxUltimateCols.Visibility = Visibility.Collapsed;
                BtnConvertSubsetRow.Visibility = checkboxUltimateRows.Visibility = Visibility.Visible;
                this.ViewModel.ActivateRows();
                ViewModel.CanExport = UltimateDesignerView.StarRows.Items.Count > 0;
                BtnSetSubset.IsEnabled = this.ViewModel.UseUltimateRows = ViewModel.CanImport = UltimateDesignerView.DataSource.UseUltimateRows;
                BtnSetSubset.ToolTip = "ChangeCurrentRowView".GetLocalized();
            }
            // When neither ultimate cols nor rows are used, preview and refresh are disabled.
            // Otherwise the preview checkbox is restored from the stored showPreview, and refresh
            // is enabled only while preview is on. The checkbox's enabled state is left as it was
            // in that branch.
            if (!starDataSource.UseUltimateCols && !starDataSource.UseUltimateRows)
            {
                this.CheckboxShowPreview.IsEnabled = this.BtnRefreshPreview.IsEnabled = false;
            }
            else
            {
                this.CheckboxShowPreview.IsChecked = showPreview;
                this.BtnRefreshPreview.IsEnabled = showPreview;
            }
            UltimateDesignerView.ObjType.IsAnyOf(EObjectType.ETable, EObjectType.ESlideshow);
            // Info is available as soon as either ultimate flag is set on the view's data source.
            ViewModel.CanInfo = UltimateDesignerView.DataSource.UseUltimateRows
                                || UltimateDesignerView.DataSource.UseUltimateCols;
            // Save enablement follows CanSave, but the button is collapsed here. Accept and save
            // is enabled every time the tab is filled.
            BtnSave.IsEnabled = CanSave;
            BtnSave.Visibility = Visibility.Collapsed;

            BtnAcceptAndSave.IsEnabled = true;
        }

        /// <summary>
        /// Event which is called when user clicks col or row button
        /// </summary>
        /// <param name="isColumn"></param>
        public void OnSwitch(bool isColumn)
        {
            // Subscribers are notified first, with the requested mode in SwitchEventArgs, before
            // isCol or any control is updated.
            Switched?.Invoke(this, new SwitchEventArgs(isColumn));

            isCol = isColumn;

            // Same mode setup as in FillGeneral, but the preview controls and the save buttons are
            // left untouched. The view model's use flag is assigned twice from the same data
            // source flag: once with the set-subset button and once with CanImport.
            if (isCol)
            {
                BtnConvertSubsetCol.Visibility = checkboxUltimateCols.Visibility = Visibility.Visible;
                BtnConvertSubsetRow.Visibility = checkboxUltimateRows.Visibility = Visibility.Collapsed;
                this.ViewModel.ActivateCols();
                BtnSetSubset.IsEnabled = this.ViewModel.UseUltimateCols = UltimateDesignerView.DataSource.UseUltimateCols;
                ViewModel.CanExport = UltimateDesignerView.StarCols.Items.Count > 0;
                this.ViewModel.UseUltimateCols = ViewModel.CanImport = UltimateDesignerView.DataSource.UseUltimateCols;
                BtnSetSubset.ToolTip = "ChangeCurrentColumnView".GetLocalized();
            }
            else
            {
                BtnConvertSubsetCol.Visibility = checkboxUltimateCols.Visibility = Visibility.Collapsed;
                BtnConvertSubsetRow.Visibility = checkboxUltimateRows.Visibility = Visibility.Visible;
                this.ViewModel.ActivateRows();
                BtnSetSubset.IsEnabled = this.ViewModel.UseUltimateRows = UltimateDesignerView.DataSource.UseUltimateRows;
                ViewModel.CanExport = UltimateDesignerView.StarRows.Items.Count > 0;
                this.ViewModel.UseUltimateRows = ViewModel.CanImport = UltimateDesignerView.DataSource.UseUltimateRows;
                BtnSetSubset.ToolTip = "ChangeCurrentRowView".GetLocalized();
            }
        }
        #region Methods

        /// <summary>
        /// Check If ultimateFormat was changed
        /// </summary>
        internal void CheckHasChanged()
        {
            // Marks the current document as changed when the designer's cols or rows differ from
            // those stored on the object's data source, unless the object already reports
            // HasChanged. The lists are compared by count first and then item by item, in order,
            // with CheckEquals, so the same items in a different order count as a change.
            IStarObj designerStarObj = UltimateDesignerView.DesignerStarObj;

            if (!designerStarObj.LanravanObj.HasChanged)
            {
                bool colOrrowChanged = false;

                // Without a stored data source nothing is compared and the document is left as it
                // is.
                if (designerStarObj.LanravanObj.DataSource != null)
                {
                    // For example, 4 designer cols against 3 stored cols is a change at once, with
                    // no item comparison.
                    if (UltimateDesignerView.StarCols.Items.Count ==
                        designerStarObj.LanravanObj.DataSource.UltimateCols.Items.Count)
                    {
                        for (int i = 0; i < UltimateDesignerView.StarCols.Items.Count; i++)
                        {
                            if (!designerStarObj.LanravanObj.DataSource.UltimateCols.Items[i]
                                .CheckEquals(UltimateDesignerView.StarCols.Items[i]))
                            {
                                colOrrowChanged = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        colOrrowChanged = true;
                    }

                    // Rows are compared only when the cols matched. The null-conditional count
                    // makes a missing stored rows list compare unequal to any designer count, so
                    // that case counts as a change.
                    if (!colOrrowChanged)
                    {
                        if (UltimateDesignerView.StarRows.Items.Count ==
                            designerStarObj.LanravanObj.DataSource.UltimateRows?.Items?.Count)
                        {
                            for (int i = 0; i < UltimateDesignerView.StarRows.Items.Count; i++)
                            {
                                if (!designerStarObj.LanravanObj.DataSource.UltimateRows.Items[i]
                                    .CheckEquals(UltimateDesignerView.StarRows.Items[i]))
                                {
                                    colOrrowChanged = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            colOrrowChanged = true;
                        }
                    }
                }

                if (colOrrowChanged)
                {
                    // This only sets the changed state; when nothing differs the document's state
                    // is not cleared.
                    UltimateDesignerView.ViewModel.CurrentDocument.SetChanged();
                }
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Validates cols and rows, records the error state on the document, and asks whether to go
        /// on if there are errors. It then transfers the designer changes and navigates back to the
        /// document.
        /// </summary>
        private void BtnAcceptAndSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (UltimateDesignerView != null)
            {
                // PlausiChecks also fills the tab menu's errors toolbar, and the next branch reads
                // that toolbar's message list.
                bool hasErrors = PlausiChecks(UltimateDesignerView.StarCols, UltimateDesignerView.StarRows, false, false);

                // HasUltimateErrors takes three values: true when there are errors, false when the
                // toolbar holds messages but no errors, and null when it holds none.
                if (hasErrors)
                {
                    UltimateDesignerView.ViewModel.CurrentDocument.HasUltimateErrors = true;
                }
                else if (UltimateTabMenu.errorsToolbar.messageList.Count > 0)
                {
                    UltimateDesignerView.ViewModel.CurrentDocument.HasUltimateErrors = false;
                }
                else
                {
                    UltimateDesignerView.ViewModel.CurrentDocument.HasUltimateErrors = null;
                }
                if (hasErrors)
                {
                    // The async dialog is awaited synchronously on the UI thread. Answering Yes
                    // lets the accept continue despite the errors.
                    if (UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content="SaveDespiteError",
                        IsLocalized = false,
                        DialogType = DialogType.DialogWithTwoButtons,
                        DialogIcon = DialogIcon.Question,
                    }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
                    {
                        hasErrors = false;
                    }
                }
                if (!hasErrors)
                {
                    // CheckHasChanged compares against the stored definition before
                    // ClearUltimateWindow runs. acceptChanges is then taken from the designer
                    // object's HasChanged and is false when there is no designer object.
                    CheckHasChanged();
                    UltimateDesignerView.ClearUltimateWindow();
                    this.acceptChanges = UltimateDesignerView.DesignerStarObj != null
                                         && UltimateDesignerView.DesignerStarObj.LanravanObj.HasChanged;
                    GetDesignerChangesAndShowAdHocStandardModeIfAdvised(true);
                }
                else
                {
                    // When errors remain, the errors tab is shown and selected, and the handler
                    // returns before navigating, so the user stays in the designer.
                    UltimateTabMenu.tiErrors.Visibility = Visibility.Visible;
                    UltimateTabMenu.TabControl.SelectedItem = UltimateTabMenu.tiErrors;
                    return;
                }
            }
            if (UltimateDesignerView.ViewModel.CurrentDocument != null)
            {
                // The navigation parameters are the document, whether any changes were handed over
                // during this session, and a tag naming the designer.
                WcfStaticInstances.Container.Resolve<INavigationService>().NavigateBack(new List<object>
                                                                {
                                                                    UltimateDesignerView.ViewModel.CurrentDocument,
                                                                    anyChangesSaved,
                                                                    "UltimateDesigner"
                                                                });
            }
        }

        /// <summary>
        /// Shared click handler for the two ultimate checkboxes, which are told apart by sender.
        /// Checking a box converts the existing subsets and switches the data source's ultimate
        /// flag on; unchecking switches it off. Afterwards the info grid, formula options, export
        /// and import flags and the preview are refreshed.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            if (object.Equals(sender, this.checkboxUltimateCols))
            {
                if (this.checkboxUltimateCols.IsChecked.ConvertToBool())
                {
                    // When the data source already uses ultimate cols, nothing is converted and
                    // only the refresh steps after this block run.
                    if (!UltimateDesignerView.DataSource.UseUltimateCols)
                    {
                        // More than one col subset level blocks the switch. The checkbox is
                        // unchecked again, a message is shown without waiting for it, and the
                        // handler returns before the preview refresh.
                        if (UltimateDesignerView.DataSource.ColSubsets.Subsets.Count > 1)
                        {
                            this.checkboxUltimateCols.IsChecked = false;
                            UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar()
                            {
                                Content = "SubsetLevelsAreNotCompatibel".GetLocalized(),
                                DialogType = DialogType.MessageBox,
                                Width = 500,
                                CanMaximize = false,
                                CanDownSize = false,
                            }).ConfigureAwait(true);
                            return;
                        }
                        // If ultimate cols already exist, the user is asked about reconverting,
                        // and a Yes calls the conversion with false as the last argument. With no
                        // existing items, the conversion runs directly with true. A No skips the
                        // conversion but the flag is still switched on below.
                        if (UltimateDesignerView.DataSource.UltimateCols.Items.Count > 0)
                        {
                            string message = "ReconvertUltimateStructure".GetLocalized();
                            var result =  UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar()
                            {
                                Content = message,
                                DialogType = DialogType.DialogWithTwoButtons,
                                Width = 500,
                                CanMaximize = false,
                                CanDownSize = false,
                            }).ConfigureAwait(true).GetAwaiter();
                            if (result.GetResult() == DialogResult.Yes)
                            {
                                UltimateDesignerView.ConvertSubsetForColOrRow(UltimateDesignerView.DesignerStarObj, true, true, false);
                            }
                        }
                        else
                        {
                            UltimateDesignerView.ConvertSubsetForColOrRow(UltimateDesignerView.DesignerStarObj, true, true, true);
                        }
                        this.BtnConvertSubsetCol.IsEnabled = true;
                        // The second argument is true in the col branch and false in the row
                        // branch; the third is true when checking and false when unchecking.
                        UltimateDesignerView.SetUseUltimate(false, true, true);
                        ViewModel.CanInfo = this.ViewModel.UseUltimateRows || this.ViewModel.UseUltimateCols;
                    }
                }
                else
                {
                    UltimateDesignerView.SetUseUltimate(false, true, false);
                    BtnConvertSubsetCol.IsEnabled = false;
                }
                // ShowInfoGrid receives true from the col branch and false from the row branch.
                UltimateDesignerView.ShowInfoGrid(true);
                UltimateTabMenu.SetVisibilityFormulaOptionsAndFurtherSubsets();
                ViewModel.CanExport = UltimateDesignerView.StarCols.Items.Count > 0;
                // After the change, import, set-subset and the view model's UseUltimateCols all
                // follow the data source flag. CanInfo is then recomputed from the view model's
                // two flags.
                BtnSetSubset.IsEnabled =this.ViewModel.UseUltimateCols = ViewModel.CanImport = UltimateDesignerView.DataSource.UseUltimateCols;
                this.ViewModel.CanInfo = this.ViewModel.UseUltimateRows || this.ViewModel.UseUltimateCols;
            }
            else if (object.Equals(sender, this.checkboxUltimateRows))
            {
                if (this.checkboxUltimateRows.IsChecked.ConvertToBool())
                {
                    if (!UltimateDesignerView.DataSource.UseUltimateRows)
                    {
                        // The row branch mirrors the col branch. Several row subset levels block
                        // the change, and existing ultimate rows trigger the reconvert prompt.
                        if (UltimateDesignerView.DataSource.RowSubsets.Subsets.Count > 1)
                        {
                            this.checkboxUltimateRows.IsChecked = false;
                            UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar()
                            {
                                Content = "SubsetLevelsAreNotCompatibel".GetLocalized(),
                                DialogType = DialogType.MessageBox,
                                Width = 500,
                                CanMaximize = false,
                                CanDownSize = false,
                            }).ConfigureAwait(true);
                            return;
                        }
                        if (UltimateDesignerView.DataSource.UltimateRows.Items.Count > 0)
                        {
                            string message = "ReconvertUltimateStructure".GetLocalized();
                            var result = UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar()
                            {
                                Content = message,
                                DialogType = DialogType.DialogWithTwoButtons,
                                Width = 500,
                                CanMaximize = false,
                                CanDownSize = false,
                            }).ConfigureAwait(true).GetAwaiter();
                            if (result.GetResult() == DialogResult.Yes)
                            {
                                UltimateDesignerView.ConvertSubsetForColOrRow(UltimateDesignerView.DesignerStarObj, false, true, false);
                            }
                        }
                        else
                        {
                            UltimateDesignerView.ConvertSubsetForColOrRow(UltimateDesignerView.DesignerStarObj, false, true, true);
                        }
                        UltimateDesignerView.SetUseUltimate(false, false, true);
                        BtnConvertSubsetRow.IsEnabled = true;
                        ViewModel.CanInfo = this.ViewModel.UseUltimateRows || this.ViewModel.UseUltimateCols;
                    }
                }
                else
                {
                    UltimateDesignerView.SetUseUltimate(false, false, false);
                    BtnConvertSubsetRow.IsEnabled = false;
                    ViewModel.CanInfo = this.ViewModel.UseUltimateRows || this.ViewModel.UseUltimateCols;
                }
                UltimateDesignerView.ShowInfoGrid(false);
                UltimateTabMenu.SetVisibilityFormulaOptionsAndFurtherSubsets();
                ViewModel.CanExport = UltimateDesignerView.StarRows.Items.Count > 0;
                BtnSetSubset.IsEnabled = this.ViewModel.UseUltimateRows = ViewModel.CanImport = UltimateDesignerView.DataSource.UseUltimateRows;
            }
            // Runs after both branches but not after the early returns. It re-enables the preview
            // checkbox, or turns it off, to match the new checkbox states.
            ShowPreviewCheckbox(this.CheckboxShowPreview.IsChecked.ConvertToBool());
        }

        /// <summary>
        /// Hands the designer's cols and rows to the current document. When the designer reports a
        /// changed table definition and can build one, the overload taking the PresTableDef is
        /// used. Otherwise the overload taking acceptChanges and saveButtonClicked is used, and
        /// both flags are reset afterwards.
        /// </summary>
        private void GetDesignerChangesAndShowAdHocStandardModeIfAdvised(bool calledFromPreviewIn, bool clearChangedIn = false)
        {
            if (UltimateDesignerView.ViewModel.CurrentDocument != null)
            {
                IDocumentViewControl document = UltimateDesignerView.ViewModel.CurrentDocument;
                if (UltimateDesignerView != null)
                {
                    StarUltimateColRows colSubsets = UltimateDesignerView.StarCols;
                    StarUltimateColRows rowSubsets = UltimateDesignerView.StarRows;
                    bool tableDefTransferred = false;
                    // tableDefTransferred keeps the two TakeDesignerChanges calls exclusive; a
                    // null PresTableDef falls through to the other overload.
                    if (UltimateDesignerView.TableDefChanged)
                    {
                        PresTableDef presTableDef = this.UltimateDesignerView.GetPresTableDef();
                        if (presTableDef != null)
                        {
                            tableDefTransferred = true;
                            document.TakeDesignerChanges(colSubsets, rowSubsets, presTableDef, calledFromPreviewIn);
                        }
                    }
                    if (!tableDefTransferred)
                    {
                        document.TakeDesignerChanges(colSubsets, rowSubsets, calledFromPreviewIn, this.acceptChanges, saveButtonClicked);
                        saveButtonClicked = false;
                        this.acceptChanges = false;

                    }
                    // Set on either path whenever a document was present.
                    anyChangesSaved = true;
                }
            }
        }

        private void LanravanNavigationUltimate_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The view model exists only once DataContext is set, so the switch event is hooked
            // here. When the view model is null, no handler is attached.
            if (ViewModel != null)
            {
                ViewModel.ColRowSwitched += OnColRowSwitched;
            }
        }

        /// <summary>
        /// Applies a mode change coming from the view model through OnSwitch, which also raises
        /// Switched, and then sets the checkbox visibility again.
        /// </summary>
        private void OnColRowSwitched(bool _isCol)
        {
            isCol = _isCol;
            OnSwitch(isCol);
            if (isCol)
            {
                checkboxUltimateCols.Visibility = Visibility.Visible;
                checkboxUltimateRows.Visibility = Visibility.Collapsed;
            }
            else
            {
                checkboxUltimateCols.Visibility = Visibility.Collapsed;
                checkboxUltimateRows.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Loads the cols and rows into the errors toolbar and returns its HasErrors. The toolbar
        /// keeps the result for display on the errors tab.
        /// </summary>
        private bool PlausiChecks(StarUltimateColRows colsIn, StarUltimateColRows rowsIn, bool showPreviewIn, bool onlysave)
        {
            UltimateTabMenu.errorsToolbar.SetData(colsIn, rowsIn, this.UltimateDesignerView);
            return UltimateTabMenu.errorsToolbar.HasErrors;
        }

        /// <summary>
        /// Works like accept but stays in the designer. After the optional confirmation it marks
        /// the transfer as a save with acceptChanges forced true. It neither navigates nor sets
        /// HasUltimateErrors.
        /// </summary>
        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            if (UltimateDesignerView != null)
            {
                bool hasErrors = PlausiChecks(UltimateDesignerView.StarCols, UltimateDesignerView.StarRows, false, false);
                if (hasErrors)
                {
                    if (UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content="HasErrors".GetLocalized(),
                        IsLocalized = false,
                        DialogType = DialogType.DialogWithTwoButtons,
                        DialogIcon = DialogIcon.Warning,
                    }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
                    {
                        hasErrors = false;
                    }
                }
                if (!hasErrors)
                {
                    this.saveButtonClicked = true;
                    this.acceptChanges = true;
                    GetDesignerChangesAndShowAdHocStandardModeIfAdvised(true, true);
                }
                else
                {
                    UltimateTabMenu.tiErrors.Visibility = Visibility.Visible;
                    UltimateTabMenu.TabControl.SelectedItem = UltimateTabMenu.tiErrors;
                }
            }
        }

        private void BtnCheck_OnClick(object sender, RoutedEventArgs e)
        {
            // Runs the checks without saving. A toolbar count above zero opens the errors tab;
            // otherwise a message box is shown.
            UltimateTabMenu.errorsToolbar.SetData(UltimateDesignerView.StarCols, UltimateDesignerView.StarRows, UltimateDesignerView);
            if (UltimateTabMenu.errorsToolbar.Count > 0)
            {
                UltimateTabMenu.tiErrors.Visibility = Visibility.Visible;
                UltimateTabMenu.TabControl.SelectedItem = UltimateTabMenu.tiErrors;
            }
            else
            {
                    UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content="NoErrorsOrHints".GetLocalized(),
                        IsLocalized = false,
                        DialogType = DialogType.MessageBox,
                        DialogIcon = DialogIcon.Warning,
                    }).ConfigureAwait(true);
            }
        }

        private void BtnCloseAndDiscard_OnClick(object sender, RoutedEventArgs e)
        {
            // Discards the session. The result in the document's view control is replaced by the
            // original result the view model kept, while the control's current multi doc
            // definition is carried over. Then the object's data source, results and type-specific
            // definition are restored, and the handler navigates back.
            INavigationService ns = WcfStaticInstances.Container.Resolve<INavigationService>();

            // The star object is fetched before the view control's result is replaced.
            IStarObj starObj = UltimateDesignerView.ViewModel.CurrentDocument.GetStarObjectForDocument(true);
            var resultView = UltimateDesignerView.ViewModel.CurrentDocument
                .GetResultView("");
            object ctrl = resultView.ContentViewControl;
            // Only table, graphic and map controls are reset; any other control keeps its current
            // result.
            if (ctrl is ITableViewControl tableViewControl)
            {
                //before overwriting: keep the multi doc definition of the current result
                PresMultiDocDef presMultiDocDef = tableViewControl.ActualAllPowerResult.MultiDocDef;
                //overwrite actual allpowerresult with the untouched one of design
                tableViewControl.ActualAllPowerResult = UltimateDesignerView.ViewModel.OriginalAllPowerResult;
                //restore the kept multi doc definition
                tableViewControl.ActualAllPowerResult.MultiDocDef = presMultiDocDef;
            }
            else if (ctrl is IGraphicViewControl graphicViewControl)
            {
                //before overwriting: keep the multi doc definition of the current result
                PresMultiDocDef presMultiDocDef = graphicViewControl.ActualAllPowerResult.MultiDocDef;
                //overwrite actual allpowerresult with the untouched one of design
                graphicViewControl.ActualAllPowerResult = UltimateDesignerView.ViewModel.OriginalAllPowerResult;
                //restore the kept multi doc definition
                graphicViewControl.ActualAllPowerResult.MultiDocDef = presMultiDocDef;
            }
            else if (ctrl is IMapViewControl mapViewControl)
            {
                //before overwriting: keep the multi doc definition of the current result
                PresMultiDocDef presMultiDocDef = mapViewControl.ActualAllPowerResult.MultiDocDef;
                //overwrite actual allpowerresult with the untouched one of design
                mapViewControl.ActualAllPowerResult = UltimateDesignerView.ViewModel.OriginalAllPowerResult;
                //restore the kept multi doc definition
                mapViewControl.ActualAllPowerResult.MultiDocDef = presMultiDocDef;
            }
            // A failure while restoring is logged, and the navigation back below still happens.
            try
            {
                //set back to original state from starting ultimate (= changes are not saved)
                starObj.LanravanObj.DataSource = UltimateDesignerView.ViewModel.OriginalDataSource;
                starObj.LanravanObj.AllPowerData = UltimateDesignerView.ViewModel.OriginalAllPowerResult;
                starObj.LanravanObj.LastAllPowerResult = UltimateDesignerView.ViewModel.OriginalLastAllPowerResult;
                // Only the definition that matches the object type is restored.
                if (starObj.PresObj.ObjectType == EObjectType.ETable)
                {
                    starObj.LanravanObj.Table.TableDef = UltimateDesignerView.ViewModel.OriginalTableDef;
                }
                else if (starObj.PresObj.ObjectType == EObjectType.EGraph)
                {
                    starObj.LanravanObj.Graph.GraphDef = UltimateDesignerView.ViewModel.OriginalGraphDef;
                }
                else if (starObj.PresObj.ObjectType == EObjectType.EMap)
                {
                    starObj.LanravanObj.Map.MapDef = UltimateDesignerView.ViewModel.OriginalMapDef;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
            // anyChangesSaved still reports true if a save happened earlier in this session, even
            // though this path discards the rest.
            ns.NavigateBack(new List<object> { UltimateDesignerView.ViewModel.CurrentDocument, anyChangesSaved, "UltimateDesigner" });
        }

        /// <summary>
        /// Gets if the current document can be saved.
        /// </summary>
        public bool CanSave
        {
            get
            {
                // Changes are allowed unless the document is viewed from runtime; in that case
                // only an ad hoc launch from the dashboard designer allows them.
                bool canChangeFromReleasedObject =
                    !GeneralControlsHelper.DocumentViewedFromRuntime ||
                    NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner;

                if (canChangeFromReleasedObject)
                {
                    // When changes are allowed so far and both a document and user infos exist,
                    // the per-user access check decides. Without either, the result stays true.
                    IDocumentViewControl doc = UltimateDesignerView.ViewModel.CurrentDocument;
                    if (doc != null && rtExtUserInfos != null)
                    {
                        canChangeFromReleasedObject = UserInfosAcessHelper.AllowChangingDocProps(doc.LanravanTheme, rtExtUserInfos.UserInfos);
                    }
                }
                return canChangeFromReleasedObject;
            }
        }

        private void CheckboxShowPreview_OnClick(object sender, RoutedEventArgs e)
        {
            // ShowPreviewCheckbox recomputes the preview state from the current states of all
            // three checkboxes.
            ShowPreviewCheckbox(this.checkboxUltimateCols.IsChecked.ConvertToBool());
        }

        private void ShowPreviewCheckbox(bool showPreviewIn)
        {
            // Preview needs at least one ultimate checkbox checked. For example, with both
            // unchecked, the preview checkbox is unchecked and disabled and refresh is disabled,
            // even if preview was on before.
            var colOrRowUsed = this.checkboxUltimateCols.IsChecked.ConvertToBool()
                               || this.checkboxUltimateRows.IsChecked.ConvertToBool();
            this.showPreview = colOrRowUsed && this.CheckboxShowPreview.IsChecked.ConvertToBool();
            // The preview checkbox is written back only when its value differs from the computed
            // state, such as when it is checked but no col or row is used.
            if (this.CheckboxShowPreview.IsChecked != this.showPreview)
            {
                this.CheckboxShowPreview.IsChecked = this.showPreview;
            }
            this.BtnRefreshPreview.IsEnabled = this.showPreview;
            this.CheckboxShowPreview.IsEnabled = colOrRowUsed;
            // The wait cursor stays set while ShowPreview runs. DoEvents lets pending UI work
            // finish before the cursor is reset.
            Mouse.OverrideCursor = Cursors.Wait;
            UltimateDesignerView.ShowPreview(this.showPreview);
            GeneralHelper.DoEvents();
            Mouse.OverrideCursor = null;
        }

        private void BtnRefreshPreview_OnClick(object sender, RoutedEventArgs e)
        {
            // Same wait cursor handling as in ShowPreviewCheckbox, around the designer's preview
            // refresh.
            Mouse.OverrideCursor = Cursors.Wait;
            UltimateDesignerView.UpdatePreview();
            GeneralHelper.DoEvents();
            Mouse.OverrideCursor = null;
        }

        private void BtnConvertSubsetCols_Click(object sender, RoutedEventArgs e)
        {
            // The convert buttons pass false as the third argument, while the checkbox handlers
            // pass true.
            UltimateDesignerView.ConvertSubsetForColOrRow(UltimateDesignerView.DesignerStarObj, true, false, true);
        }

        private void BtnConvertSubsetRows_Click(object sender, RoutedEventArgs e)
        {
            UltimateDesignerView.ConvertSubsetForColOrRow(UltimateDesignerView.DesignerStarObj, false, false, true);
        }

        private async void BtnSetSubset_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user replace the dimension on the active col or row side. It offers the
            // slicer dims not used on the other side, builds a single-element subset from the
            // chosen dim, recalculates the result on the server, and updates the view control and
            // the designer.
            WcfConnector wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            IStarHelper starHelper = wcfConnector.StarHelper;
            IQueryHelper queryHelper = WcfStaticInstances.Container.Resolve<IQueryHelper>();

            // Returns without doing anything when the view control is not a table, graphic or map
            // control.
            object ctrl = UltimateDesignerView.ViewModel.CurrentDocument.GetResultView("").ContentViewControl;
            AllPowerResult arIn;
            if (ctrl is ITableViewControl tableViewControl)
            {
                arIn = tableViewControl.ActualAllPowerResult;
            }
            else if (ctrl is IGraphicViewControl graphicViewControl)
            {
                arIn = graphicViewControl.ActualAllPowerResult;
            }
            else if (ctrl is IMapViewControl mapViewControl)
            {
                arIn = mapViewControl.ActualAllPowerResult;
            }
            else
            {
                return;
            }

            StarCube cube = starHelper.GetStarCube(arIn);
            SubsetHelper subsetHelper = new SubsetHelper(starHelper, arIn);
            // ConfigureAwait(true) keeps the rest of the handler on the UI thread, which the
            // dialogs and control updates below need.
            StarDims starDims = await subsetHelper.InitializeSlicerDimsToBeShown(arIn.StarDataset.Slicers)
                .ConfigureAwait(true);
            StarDim lanravanDim;
            StarDim otherLanravanDim;
            // Each side reads only its first subset level. The other side's dim is removed from
            // the choices, so it is not offered for the active side.
            if (isCol)
            {
                lanravanDim = starHelper.GetDimFromDimId(UltimateDesignerView.DataSource.ColSubsets.Subsets[0].DimId, true);
                otherLanravanDim = starHelper.GetDimFromDimId(UltimateDesignerView.DataSource.RowSubsets.Subsets[0].DimId, true);
                starDims.Remove(otherLanravanDim);
            }
            else
            {
                lanravanDim = starHelper.GetDimFromDimId(UltimateDesignerView.DataSource.RowSubsets.Subsets[0].DimId, true);
                otherLanravanDim = starHelper.GetDimFromDimId(UltimateDesignerView.DataSource.ColSubsets.Subsets[0].DimId, true);
                starDims.Remove(otherLanravanDim);
            }
            // When no dim is left to choose, a message is shown and nothing is changed.
            if (starDims.Count == 0)
            {
                UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    DialogType = DialogType.Ok,
                    Content = "NoMoreView".GetLocalized(),
                    CanDownSize = false,
                    CanMaximize = false,
                }).ConfigureAwait(true);
                return;
            }

            // The dialog's own CanExecuteOkFunc decides when OK can be pressed.
            DimSelectDialogView dimSelectHelper = new DimSelectDialogView(cube, starDims, lanravanDim, -1, true);
            var result = UltimateDesignerView.DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType = DialogType.OkCancel,
                Content = dimSelectHelper,
                Width = 400,
                Height = 500,
                CanDownSize = false,
                CanMaximize = false,
                CanExecuteOkFunc = dimSelectHelper.CanExecuteOkFunc,
            }).ConfigureAwait(true);
            // The dialog result is awaited synchronously, and the handler goes on only when the
            // result is Yes.
            if (result.GetAwaiter().GetResult() == DialogResult.Yes)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // When GetData returns false, nothing is changed and only the cursor is reset.
                if (dimSelectHelper.GetData())
                {
                    StarDim _lanravanDim = dimSelectHelper.SelectedDim;
                    List<StarSubsetElement> listNew_sSE = new List<StarSubsetElement>();
                    // The new subset starts with only the first element of the chosen dim. A dim
                    // with a null element list gives an empty subset list.
                    if (_lanravanDim.Elements != null)
                    {
                        listNew_sSE.Add(new StarSubsetElement
                        {
                            DimId = _lanravanDim.Elements[0].Dim.DimId,
                            Element = _lanravanDim.Elements[0],
                            ElementId = _lanravanDim.Elements[0].ID,
                            StarAttributes = _lanravanDim.Elements[0].Attributes
                        });
                    }
                    StarDimSubsets newsubsets = new StarDimSubsets();
                    ServerAction sa;
                    // The active side's subsets on the data source are replaced by a new list
                    // holding this one subset. The same subset object is passed in the col or row
                    // position of the server action.
                    if (isCol)
                    {
                        UltimateDesignerView.DataSource.ColSubsets = new StarDimSubsets
                        {
                            Subsets = new List<StarDimSubset>()
                        };
                        UltimateDesignerView.DataSource.ColSubsets.Subsets.Add(new StarDimSubset
                        {
                            SubsetElements = listNew_sSE,
                            Dim = _lanravanDim,
                            DimId = _lanravanDim.DimId
                        });
                        newsubsets.Subsets.Add(UltimateDesignerView.DataSource.ColSubsets.Subsets[0]);
                        sa = ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, newsubsets, null, arIn);
                    }
                    else
                    {
                        UltimateDesignerView.DataSource.RowSubsets = new StarDimSubsets
                        {
                            Subsets = new List<StarDimSubset>()
                        };
                        UltimateDesignerView.DataSource.RowSubsets.Subsets.Add(new StarDimSubset
                        {
                            SubsetElements = listNew_sSE,
                            Dim = _lanravanDim,
                            DimId = _lanravanDim.DimId
                        });
                        newsubsets.Subsets.Add(UltimateDesignerView.DataSource.RowSubsets.Subsets[0]);
                        sa = ServerActionHelper.CreateChangeSubsetsRecalcServerAction("", "", null, null, newsubsets, arIn);
                    }

                    // If the server returns no result, the view control keeps its current result,
                    // but the designer is still switched to the new dim below. A returned result
                    // is set on the control as a clone.
                    AllPowerResult ar = await queryHelper.GetAllPowerResultByServerActionAsync(sa, true).ConfigureAwait(true);
                    if (ar != null)
                    {
                        if (ctrl is ITableViewControl tcontrol)
                        {
                            tcontrol.ActualAllPowerResult = ar.Clone();
                        }
                        else if (ctrl is IGraphicViewControl gcontrol)
                        {
                            gcontrol.ActualAllPowerResult = ar.Clone();
                        }
                        else if (ctrl is IMapViewControl mcontrol)
                        {
                            mcontrol.ActualAllPowerResult = ar.Clone();
                        }
                    }
                    // After the dim is set, the active side is reconverted with the same arguments
                    // as the reconvert prompt in the checkbox handler, and the tab header is
                    // updated.
                    UltimateDesignerView.SetStarDim(isCol, _lanravanDim);
                    UltimateDesignerView.ConvertSubsetForColOrRow(UltimateDesignerView.DesignerStarObj, isCol, true, false);
                    UltimateTabMenu.SetHeaderWithUsedDim();
                }
                // The cursor is reset here only after a Yes answer; when the dialog is not
                // confirmed, the wait cursor was never set.
                Mouse.OverrideCursor = null;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export and import are delegated entirely to the designer view.
            UltimateDesignerView.ExportDefinition();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            UltimateDesignerView.ImportDefinition();
        }
        #endregion

    }
}
