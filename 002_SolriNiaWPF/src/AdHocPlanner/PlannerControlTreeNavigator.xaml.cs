/*
 * Edits a list of planner definitions for one cube. The control keeps cloned copies of the
 * incoming definitions and result, lists the definitions in a combo box, and for the selected one
 * fills the header controls (type, source, neighbour offsets, delete flags) and a tree navigator
 * whose entries depend on the definition type. Picking a navigator entry shows one of eight
 * sub-views, and every sub-view is handed the selected definition through SetData and Init. Before
 * another definition is loaded, UpdateOptions copies header values and each listed sub-view's
 * GetData result back into rtSelectedPlannerDef. The Add, Rename and Delete buttons change
 * rtPlannerDefs through modal dialogs from the resolved IDialogService.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Unity;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.ViewModels;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Planner;
using static CalvoVia.Planner.ECopySplashType;
using static CalvoVia.Planner.ECopySplashSource;
using Action = System.Action;
using Syncfusion.Windows.Controls.Navigation;
using CalvoVia.MetaInfos;
using BelveRio.Models;



namespace SolriNia.WPF.AdHocPlanner;

/// <summary>
/// Interaction logic for PlannerControlTreeNavigator.xaml
/// </summary>
public partial class PlannerControlTreeNavigator : UserControl {
    #region Öffentliche Eigenschaften

    /// <summary>
    /// Taken from StaticInstances.Container in the constructor and used to resolve the view model
    /// and the dialog service.
    /// </summary>
    private readonly IUnityContainer _container;
    /// <summary>
    /// Holds the clone stored by the AllPowerResult setter; this instance, not the caller's, is
    /// passed to every sub-view.
    /// </summary>
    private AllPowerResult rtAllPowerResult;

    /// <summary>
    /// Cloned working list; Add and Delete change it in place, and the PlannerDefs getter returns
    /// it, so edits are read back through that property.
    /// </summary>
    private StarPlannerDefs rtPlannerDefs;
    /// <summary>
    /// The definition shown in the header; it starts as the DataContext of the selected combo item,
    /// but UpdateSettingsFromTheContent replaces it with each sub-view's PlannerDef in turn.
    /// </summary>
    private StarPlannerDef rtSelectedPlannerDef;
    /// <summary>
    /// Set only when a result was passed; stays null otherwise, which is why FillHeader and
    /// BtnAdd_Click read it with null checks.
    /// </summary>
    private StarCube rtActCube;

    /// <summary>
    /// Passed unchanged to the sub-views; the constructor also uses it once to obtain rtActCube.
    /// </summary>
    private VelnoNia.IStarHelper rtStarHelper;
    private readonly IDialogService _dialogService;
    public Func<bool> CanExecuteOkFunc { get; set; }
    /// <summary>
    /// The setter stores a fresh list of cloned elements, so edits made in the control do not reach
    /// the caller's list until read back; assigning null yields an empty list, never null.
    /// </summary>
    public CalvoVia.Planner.StarPlannerDefs PlannerDefs {
        get => rtPlannerDefs;
        set => rtPlannerDefs = CloneStarPlannerDefs(value);
    }

    /// <summary>
    /// The setter stores the result of ProtobufHelper.Clone, not the passed instance.
    /// </summary>
    public CalvoVia.AllPower.AllPowerResult AllPowerResult {
        get => rtAllPowerResult;
        set => rtAllPowerResult = PrinoVia.Helpers.ProtobufHelper.Clone(value);
    }

    /// <summary>
    /// The order matters: both clones are stored before InitializeComponent, named controls exist
    /// only after it, and ViewModel, isCol and _dialogService must be set before
    /// InitHeaderAndTreeNavigator, which localizes by isCol and can open a warning dialog.
    /// </summary>
    public PlannerControlTreeNavigator(VelnoNia.IStarHelper pmStarHelper, CalvoVia.AllPower.AllPowerResult pmAllPowerResult, CalvoVia.Planner.StarPlannerDefs pmStarPlannerDefs, bool pmIsCol = true) {
        Logger.LogDebug("START PlannerControlTreeNavigator Constructor");
        rtStarHelper = pmStarHelper;
        AllPowerResult = pmAllPowerResult;
        // Checks the stored clone, but GetCube receives the original parameter.
        if (rtAllPowerResult != null) {
            rtActCube = pmStarHelper.GetCube(pmAllPowerResult);
        }
        // Must come before InitHeaderAndTreeNavigator, which fills the definition combo from
        // rtPlannerDefs.
        PlannerDefs = pmStarPlannerDefs;
        _container = StaticInstances.Container;
        InitializeComponent();
        ViewModel = _container.Resolve<PlannerDefinitionTreeNavigatorViewModel>();
        isCol = pmIsCol;
        _dialogService = _container.Resolve<IDialogService>();
        // FillcmbListOfPlannerLists sets SelectedIndex to 0, which with the handler attached would
        // run UpdateOptions and a second InitAllPlannerViewsAsync; the handler is detached so only
        // the explicit call below does the view setup.
        cmbListOfAllPlannerDefs.SelectionChanged -= cmbListOfAllPlannerDefs_SelectionChanged;
        InitHeaderAndTreeNavigator();
        
        // Initializes all sub-views with the definition chosen in InitHeaderAndTreeNavigator, or
        // with null when the list is empty.
        InitAllPlannerViewsAsync();
        
        // Reattached so that later user selections and the Add and Delete buttons go through the
        // full save-and-load handler.
        cmbListOfAllPlannerDefs.SelectionChanged += cmbListOfAllPlannerDefs_SelectionChanged;
        Logger.LogDebug("END PlannerControlTreeNavigator Constructor");
    }
    #endregion // Constructors
    /// <summary>
    /// Builds a new list holding ProtobufHelper.Clone of each element; null or empty input returns
    /// an empty list. Two incoming definitions give two new objects with the same content, so
    /// changing one in the control leaves the source untouched.
    /// </summary>
    private CalvoVia.Planner.StarPlannerDefs CloneStarPlannerDefs(CalvoVia.Planner.StarPlannerDefs allStarPlannerDefsIn) {
        var lcStarPlannerDefsClone = new CalvoVia.Planner.StarPlannerDefs();
        if (allStarPlannerDefsIn != null && allStarPlannerDefsIn.Count > 0) {
            foreach (var starPlannerDef in allStarPlannerDefsIn) {
                lcStarPlannerDefsClone.Add(PrinoVia.Helpers.ProtobufHelper.Clone(starPlannerDef));
            }
        }
        return lcStarPlannerDefsClone;
    }
    //#######################################################################
    #region Members

    private readonly string TreeItemCopyName = "TreeItemCopy";
    /// <summary>
    /// These names, with TreeItemCopyName above, are the keys stored in NavigatorItemModel.Name;
    /// VisibilityPlannerView and ViewModel.ExistModel compare against them, while the visible texts
    /// come from the header fields below.
    /// </summary>
    private readonly string TreeItemSpreadName = "TreeItemSpread";
    private readonly string TreeItemFillName = "TreeItemFill";
    private readonly string TreeItemPeriodsName = "TreeItemPeriods";
    private readonly string TreeItemDiffSourceName = "TreeItemDiffSource";
    private readonly string TreeItemDiffDestName = "TreeItemDiffDest";
    private readonly string TreeItemOptionsName = "TreeItemOptions";
    private readonly string TreeItemPerformanceName = "TreeItemPerformance";
    /// <summary>
    /// Its Models and SelectedItem are bound to the tree navigator in SetVisibilityTreeItems, and
    /// UpdateSettingsFromTheContent asks it which entries exist.
    /// </summary>
    public PlannerDefinitionTreeNavigatorViewModel ViewModel { get; set; }
    /// <summary>
    /// Filled only by Localize and read by SetVisibilityTreeItems, so Localize must run before the
    /// tree entries are built or the entries get null headers.
    /// </summary>
    private string TreeItemCopyHeader;
    private string TreeItemSpreadHeader;
    private string TreeItemFillHeader;
    private string TreeItemPeriodsHeader;
    private string TreeItemDiffSourceHeader;
    private string TreeItemDiffDestHeader;
    private string TreeItemOptionsHeader;
    private string TreeItemPerformanceHeader;
    /// <summary>
    /// Set by Localize and used by FillHeader to prefix the cube text.
    /// </summary>
    private string CubeLabel;
    /// <summary>
    /// Chooses column or row wording in Localize and the default name and dialog title in
    /// BtnAdd_Click.
    /// </summary>
    private bool isCol;
    /// <summary>
    /// Makes repeated Dispose calls return without doing anything.
    /// </summary>
    private bool rtDisposed;
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    #endregion // Members

    #region Methoden HändlingHeaderTreeNavigator

    /// <summary>
    /// Sets all static texts and the tree header strings. The two difference headers carry the
    /// current definition's element count, for example three OtherSourceElements ids give the
    /// localized text followed by " (3)", so Localize must run again after each definition change.
    /// Any exception is logged and not rethrown.
    /// </summary>
    public void Localize(bool pmIsCol) {
        try {
            if (pmIsCol) {
                tblSettingsHeader.Text = "PlanningDefinitionsForColumns".GetLocalized();
            } else {
                tblSettingsHeader.Text = "PlanningDefinitionsForRows".GetLocalized();
            }
            PlanningDefHeader.Text = "PlanningDefHeader".GetLocalized();
            PlanningDefType.Text = "PlanningDefType".GetLocalized();
            PlanningDefSource.Text = "PlanningDefSource".GetLocalized();
            PlanningDefDataHandling.Text = "PlanningDefDataHandling".GetLocalized();

            TreeItemCopyHeader = "TreeItemCopy".GetLocalized();
            TreeItemSpreadHeader = "TreeItemSpread".GetLocalized();
            TreeItemFillHeader = "TreeItemFill".GetLocalized();
            TreeItemPeriodsHeader = "TreeItemPeriods".GetLocalized();
            TreeItemDiffSourceHeader = "TreeItemDiffSource".GetLocalized();
            // With no definition selected or no ids, the plain localized header is kept.
            if (rtSelectedPlannerDef?.OtherSourceElements?.ElementIds?.Count > 0) {
                TreeItemDiffSourceHeader += $" ({rtSelectedPlannerDef.OtherSourceElements?.ElementIds?.Count})";
            }
            TreeItemDiffDestHeader = "TreeItemDiffDest".GetLocalized();
            if (rtSelectedPlannerDef?.OtherDestElements?.ElementIds?.Count > 0) {
                TreeItemDiffDestHeader += $" ({rtSelectedPlannerDef.OtherDestElements?.ElementIds?.Count})";
            }
            TreeItemOptionsHeader = "TreeItemOptions".GetLocalized();
            TreeItemPerformanceHeader = "TreeItemPerformance".GetLocalized();


            btnDelete.ToolTip = "Delete".GetLocalized();
            btnRename.ToolTip = "Rename".GetLocalized();
            btnAdd.ToolTip = "Add".GetLocalized();
            CubeLabel = "Cube".GetLocalized();
            cbDeleteDestDataBefore.Content = "DeleteTargetDataFirst".GetLocalized(); ;
            cbDeleteDestDataAfter.Content = "DeleteDataAfterCopying".GetLocalized();
            LabelIndentHierachies.Text = "OffsetColumns".GetLocalized();
            LabelIndentHierachies3.Text = "OffsetRows".GetLocalized();

        } catch (Exception ex) {
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// Runs UpdateSettingsFromTheContent synchronously through Dispatcher.Invoke, so it can be
    /// called from a non-UI thread; the definition selection handler calls it before switching so
    /// the edits of the definition being left are kept. Errors are logged only.
    /// </summary>
    public void UpdateOptions() {
        try {
            Dispatcher.Invoke(() => {
                UpdateSettingsFromTheContent();
            });
        } catch (Exception ex) {
            Logger.Log(ex);
        }
    }
    #endregion // Methoden

    #region Methoden HändlingHeaderTreeNavigator
    /// <summary>
    /// Prüft die Header & TreeNavigator im XAML auf vorhandene methoden und handelt auchdie Homonymen im XAML.cs
    /// </summary>
    private void InitHeaderAndTreeNavigator() {
        if (rtPlannerDefs != null) {
            FillcmbListOfPlannerLists();
        }
        FillcbPlannerCopySplashType();
        FillcbPlannerCopySplashSource();

        // FillcmbListOfPlannerLists selected index 0, so with at least one definition the first
        // ComboBoxItem is selected here; with none the else branch runs.
        if (cmbListOfAllPlannerDefs.SelectedItem is ComboBoxItem) {
            var item = cmbListOfAllPlannerDefs.SelectedItem as ComboBoxItem;
            if (item.DataContext is StarPlannerDef) {
                rtSelectedPlannerDef = item.DataContext as StarPlannerDef;
                if (rtSelectedPlannerDef != null) {
                    // Localize goes first because FillHeader uses CubeLabel and the tree entries
                    // built from the selected type read the header strings.
                    Localize(isCol);
                    FillHeader(rtSelectedPlannerDef);

                }
            }
        } else { // Falls der Dialog sil leer ist, dann disable Controlls und Localize Labels
            // With no definitions, only the labels are set and the header is disabled; btnAdd is
            // not touched, so a first definition can still be added.
            Localize(isCol);
            EnableHeaderControls(false);
        }
    }
    /// <summary>
    /// Set Enable Control elements
    /// </summary>
    /// <param name="pmIsEnabled"></param>
    private void EnableHeaderControls(bool pmIsEnabled) {
        btnRename.IsEnabled = pmIsEnabled;
        btnDelete.IsEnabled = pmIsEnabled;
        cmbListOfAllPlannerDefs.IsEnabled = pmIsEnabled;
        cmbPlannerType.IsEnabled = pmIsEnabled;
        cmbPlannerSource.IsEnabled = pmIsEnabled;
        nbOffsetSpalte.IsEnabled = pmIsEnabled;
        nbOffsetZeile.IsEnabled = pmIsEnabled;
        cbDeleteDestDataBefore.IsEnabled = pmIsEnabled;
        cbDeleteDestDataAfter.IsEnabled = pmIsEnabled;
    }
    /// <summary>
    /// Click Event Navigator-Bar die Listbox mit den vorhandenen StarPlannerDef nach auswahl abarbeiten
    /// </summary>
    private void FillcmbListOfPlannerLists() {
        // Clears first so refilling after a delete does not duplicate entries, then selects the
        // first entry; callers that must not trigger the load handler detach it beforehand, as the
        // constructor and BtnDelete_Click do.
        cmbListOfAllPlannerDefs.Items.Clear();
        if (rtPlannerDefs != null) {
            foreach (var starPlannerDef in rtPlannerDefs) {
                _ = AddComboBoxItemPlannerList(cmbListOfAllPlannerDefs, starPlannerDef);
            }
            cmbListOfAllPlannerDefs.SelectedIndex = 0;
        }
    }
    /// <summary>
    /// Füllt die Controls in der Navigator-Bar abhängig von der geladenen StarPlannerDef
    /// </summary>
    /// <param name="pmPlannerDef"></param>
    private void FillHeader(StarPlannerDef pmPlannerDef) {
        // Enables the header before selecting values, so any disabling done by the type selection
        // afterwards wins.
        EnableHeaderControls(true);
        SelectActItemInComboBox(cmbPlannerType, pmPlannerDef.Type);
        // Shows the cube caption only when the definition's CubeId equals the current cube's ID;
        // for example CubeId "A" against a cube whose ID is "B" falls back to showing the raw id
        // "A" inside the angle brackets.
        var cubeName = (pmPlannerDef.CubeId != null && rtActCube != null && rtActCube.CubeId != null && !String.IsNullOrEmpty(rtActCube.CubeId.ID) && rtActCube.CubeId.ID.Equals(pmPlannerDef.CubeId)) ? rtActCube.Caption : pmPlannerDef.CubeId;
        tbWuerfelInfo.Text = $"{CubeLabel} <{cubeName}>";
        tbWuerfelInfo.ToolTip = rtActCube?.CubeId?.DatabaseCaption;

        SelectActItemInComboBox(cmbPlannerSource, pmPlannerDef.CopySplashSource);
        //Set IsEnabled nbOffsetSpalte and nbOffsetZeile
        nbOffsetSpalte.IsEnabled = nbOffsetZeile.IsEnabled = pmPlannerDef.CopySplashSource == ECopySplashSource.None ? false : true;
        nbOffsetSpalte.Value = pmPlannerDef.NeighbourCellColOffset;
        nbOffsetZeile.Value = pmPlannerDef.NeighbourCellRowOffset;
        //Delete before/after
        cbDeleteDestDataBefore.IsChecked = pmPlannerDef.DeleteBefore;
        cbDeleteDestDataAfter.IsChecked = pmPlannerDef.DeleteAfter;
    }
    /// <summary>
    /// Rebuilds the source combo from a fresh PlannerCopySplashSources, each item carrying the enum
    /// value in its DataContext.
    /// </summary>
    private void FillcbPlannerCopySplashSource() {
        cmbPlannerSource.Items.Clear();
        foreach (var copySplashSource in new PlannerCopySplashSources()) {
            AddComboBoxItemPlannerCopySplashSources(cmbPlannerSource, copySplashSource);
        }
    }
    /// <summary>
    /// Rebuilds the type combo the same way; SelectActItemInComboBox later matches against these
    /// DataContext values.
    /// </summary>
    private void FillcbPlannerCopySplashType() {
        cmbPlannerType.Items.Clear();
        foreach (var plannerCopySplashTypeIn in new PlannerCopySplashTypes()) {
            AddComboBoxItemPlannerCopySplashTypes(cmbPlannerType, plannerCopySplashTypeIn);
        }
    }

    #region Fill Combobox Methods

    /// <summary>
    /// Fügt im NavigatorBar im Control "cmbListOfAllPlannerDefs" eine Combobox hinzu
    /// </summary>
    /// <param name="comboBoxIn"></param>
    /// <param name="starPlannerDefIn"></param>
    /// <returns></returns>
    private ComboBoxItem AddComboBoxItemPlannerList(ComboBox comboBoxIn, StarPlannerDef starPlannerDefIn) {
        // The definition object itself is stored as DataContext; the selection and rename handlers
        // read it back from there.
        var item = new ComboBoxItem() { Content = starPlannerDefIn.Name, DataContext = starPlannerDefIn };
        comboBoxIn.Items.Add(item);
        return item;
    }
    private static void AddComboBoxItemPlannerCopySplashSources(ComboBox comboBoxIn, PlannerCopySplashSource plannerCopySplashSourceIn) {
        var item = new ComboBoxItem() { Content = plannerCopySplashSourceIn.CopySplashSourceName, DataContext = plannerCopySplashSourceIn.CopySplashSource };
        comboBoxIn.Items.Add(item);
    }
    /// <summary>
    /// The index counts every item, including ones that are not ComboBoxItem, so it matches the
    /// combo's own positions. When no item matches, the selection stays as it was and nothing is
    /// reported. The unboxing cast requires every DataContext in the combo to be an
    /// ECopySplashSource.
    /// </summary>
    private void SelectActItemInComboBox(ComboBox comboBoxIn, ECopySplashSource copySplashSourceIn) {
        int lcItemIRL = 0;
        foreach (var item in comboBoxIn.Items) {
            if (item is ComboBoxItem) {
                var cbItem = item as ComboBoxItem;
                if (cbItem.DataContext != null) {
                    var cbItemDataContext = (ECopySplashSource)cbItem.DataContext;
                    if (cbItemDataContext == copySplashSourceIn) {
                        comboBoxIn.SelectedValue = cbItemDataContext;
                        // SelectedIndex is set after SelectedValue and decides the final
                        // selection.
                        comboBoxIn.SelectedIndex = lcItemIRL;
                        return;
                    }
                }
            }
            lcItemIRL++;
        }
    }

    /// <summary>
    /// Geladenes PlannerDef sucht und wählt die entsprechende TypeCopySplash aus... Dadurch dann die Visiblity der entsprechenden Controlls eingestellt wird 
    /// </summary>
    /// <param name="comboBoxIn"></param>
    /// <param name="copySplashTypeIn"></param>
    private void SelectActItemInComboBox(ComboBox comboBoxIn, ECopySplashType copySplashTypeIn) {
        int lcItemIRL = 0;
        bool isActPlannerTypeExist = false;
        foreach (var item in comboBoxIn.Items) {
            if (item is ComboBoxItem) {
                var cbItem = item as ComboBoxItem;
                if (cbItem.DataContext != null) {
                    var cbItemDataContext = (ECopySplashType)cbItem.DataContext;
                    if (cbItemDataContext == copySplashTypeIn) {
                        comboBoxIn.SelectedValue = cbItemDataContext;
                        comboBoxIn.SelectedIndex = lcItemIRL;
                        isActPlannerTypeExist = true;
                        break;
                    }
                }
            }
            lcItemIRL++;
        }
        // Wenn der akt. PlannerType nicht existiert, dann soll eine entspr. Info angezeigt werden.
        if (!isActPlannerTypeExist) {
            // The warning names the type via EnumUtils.FirstName; the task is discarded, so
            // FillHeader continues without waiting and the type combo keeps its previous
            // selection.
            _ = _dialogService.ShowDialogWithResultAsync(
                new DialogPar {
                    Content =
                        string.Format("WrongPlannerType".GetLocalized(), CalvoVia.Functions.EnumUtils.FirstName(copySplashTypeIn)),
                    DialogType = DialogType.Warning,
                    DialogIcon = DialogIcon.ExclamationMark,
                    Height = 250,
                    Width = 450
                }
            ).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Stores the enum value as DataContext so cmbPlannerType_SelectionChanged can read it back
    /// through GetSelectedDataContext.
    /// </summary>
    private static void AddComboBoxItemPlannerCopySplashTypes(ComboBox comboBoxIn, PlannerCopySplashType plannerCopySplashTypeIn) {
        var item = new ComboBoxItem() { Content = plannerCopySplashTypeIn.CopySplashTypeName, DataContext = plannerCopySplashTypeIn.CopySplashType };
        comboBoxIn.Items.Add(item);
    }
    #endregion // Fill Combobox Methods

    #region ComboBox Events
    /// <summary>
    /// Writes the chosen type into the selected definition, then rebuilds the navigator entries and
    /// the header enabling for that type. A selection without an ECopySplashType DataContext, such
    /// as a cleared combo, changes nothing.
    /// </summary>
    private void cmbPlannerType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        ECopySplashType selectedPlannerType = ECopySplashType.None;
        object selectedPlannerTypeDC = GetSelectedDataContext(cmbPlannerType);
        if (selectedPlannerTypeDC is ECopySplashType) {
            selectedPlannerType = (ECopySplashType)selectedPlannerTypeDC;
            rtSelectedPlannerDef.Type = selectedPlannerType;
            SetVisibilityTreeItems(selectedPlannerType);
            SetVisibilityHeaderControls(selectedPlannerType);
        }
    }


    /// <summary>
    /// Saves, then loads: UpdateOptions runs while rtSelectedPlannerDef still refers to the
    /// definition being left, so its edits are written back before the new one replaces it. Then
    /// Localize refreshes the count headers, FillHeader sets the controls and all sub-views are set
    /// up again.
    /// </summary>
    private void cmbListOfAllPlannerDefs_SelectionChanged(object sender, SelectionChangedEventArgs e) {

        Logger.LogDebug("START cmbListOfAllPlannerDefs_SelectionChanged");
        var item = (sender as ComboBox).SelectedItem as ComboBoxItem;
        // A null DataContext occurs when SelectedIndex is set to -1, as BtnDelete_Click does, and
        // returns before any saving.
        if (item?.DataContext == null)
            return;
        Mouse.OverrideCursor = Cursors.Wait;
        Logger.LogDebug("cmbListOfAllPlannerDefs_SelectionChanged -> UpdateOptions");
        UpdateOptions();
        Logger.LogDebug("cmbListOfAllPlannerDefs_SelectionChanged <- UpdateOptions");
        if (item.DataContext is StarPlannerDef) {
            rtSelectedPlannerDef = item.DataContext as StarPlannerDef;
            if (rtSelectedPlannerDef != null) {
                Localize(isCol);
                FillHeader(rtSelectedPlannerDef);
                
                Logger.LogDebug("cmbListOfAllPlannerDefs_SelectionChanged -> InitAllPlannerViewsAsync");
                InitAllPlannerViewsAsync();
                Logger.LogDebug("cmbListOfAllPlannerDefs_SelectionChanged <- InitAllPlannerViewsAsync");
            }
        }
        Mouse.OverrideCursor = null;
        Logger.LogDebug("END cmbListOfAllPlannerDefs_SelectionChanged");
    }

    /// <summary>
    /// Only Neighbour is kept as a source; any other selected value is stored as
    /// ECopySplashSource.None, and the offset boxes are enabled only for Neighbour.
    /// </summary>
    private void cmbPlannerSource_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        var item = (sender as ComboBox).SelectedItem as ComboBoxItem;
        if (item?.DataContext == null)
            return;
        bool isChecked;
        if ((ECopySplashSource)item.DataContext == (ECopySplashSource.Neighbour)) {
            isChecked = true;
            rtSelectedPlannerDef.CopySplashSource = (Neighbour);
        } else {
            isChecked = false;
            rtSelectedPlannerDef.CopySplashSource = (ECopySplashSource.None);
        }
        nbOffsetSpalte.IsEnabled = nbOffsetZeile.IsEnabled = isChecked;
    }

    /// <summary>
    /// Clears the models and rebinds the navigator's ItemsSource and SelectedItem to the view model
    /// on every call, then adds entries by type: Copy and CopyAfterCheck give copy, difference
    /// source, difference destination, options and performance; Spread and SpreadAfterCheck the
    /// same with spread first; MPResult options and performance; Fill and Period their own view
    /// plus options and performance; DiffCluster the two difference entries plus options and
    /// performance. Any other type adds nothing.
    /// </summary>
    private void SetVisibilityTreeItems(ECopySplashType pmCopySplashType) {
        ViewModel.Models.Clear();
        var navigatorItemModelContollBinding = new Binding() {
            Source = ViewModel,
            Path = new PropertyPath(nameof(ViewModel.Models)),
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };
        _ = BindingOperations.SetBinding(CtlOptionsControlTreeNavigator, ItemsControl.ItemsSourceProperty, navigatorItemModelContollBinding);

        var navigatorItemSelectedItembind = new Binding() {
            Source = ViewModel,
            Path = new PropertyPath(nameof(ViewModel.SelectedItem)),
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };
        _ = BindingOperations.SetBinding(CtlOptionsControlTreeNavigator, SfTreeNavigator.SelectedItemProperty, navigatorItemSelectedItembind);

        switch (pmCopySplashType) {
            case Copy:
            case CopyAfterCheck:
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemCopyName, TreeItemCopyHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemDiffSourceName, TreeItemDiffSourceHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemDiffDestName, TreeItemDiffDestHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemOptionsName, TreeItemOptionsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemPerformanceName, TreeItemPerformanceHeader));
                break;
            case Spread:
            case SpreadAfterCheck:
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemSpreadName, TreeItemSpreadHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemDiffSourceName, TreeItemDiffSourceHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemDiffDestName, TreeItemDiffDestHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemOptionsName, TreeItemOptionsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemPerformanceName, TreeItemPerformanceHeader));
                break;
            // These cases also set some views visible directly, besides adding the entries.
            case MPResult:
                OptionsView.Visibility = Visibility.Visible;
                PerformanceView.Visibility = Visibility.Visible;

                ViewModel.Models.Add(new NavigatorItemModel(TreeItemOptionsName, TreeItemOptionsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemPerformanceName, TreeItemPerformanceHeader));                
                break;
            case Fill:
                FillView.Visibility = Visibility.Visible;
                OptionsView.Visibility = Visibility.Visible;
                PerformanceView.Visibility = Visibility.Visible;

                ViewModel.Models.Add(new NavigatorItemModel(TreeItemFillName, TreeItemFillHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemOptionsName, TreeItemOptionsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemPerformanceName, TreeItemPerformanceHeader));                
                break;
            case Period:
                PeriodsView.Visibility = Visibility.Visible;
                OptionsView.Visibility = Visibility.Visible;
                PerformanceView.Visibility = Visibility.Visible;
                
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemPeriodsName, TreeItemPeriodsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemOptionsName, TreeItemOptionsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemPerformanceName, TreeItemPerformanceHeader));                
                break;
            case DiffCluster:
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemDiffSourceName, TreeItemDiffSourceHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemDiffDestName, TreeItemDiffDestHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemOptionsName, TreeItemOptionsHeader));
                ViewModel.Models.Add(new NavigatorItemModel(TreeItemPerformanceName, TreeItemPerformanceHeader));
                break;
        }

        // Preselects the first entry when there is at least one definition and one entry; an empty
        // definition list or a type with no entries disables the navigator and header through
        // SetIfPlannerAvailable.
        if (rtPlannerDefs.Count > 0 && ViewModel.Models.Count > 0) {
            ViewModel.SelectedItem = ViewModel.Models[0];
        } else {
            SetIfPlannerAvailable(false);
        }
    }
    /// <summary>
    /// Starts with the source combo and both delete boxes enabled, then narrows by type: Spread,
    /// CopyAfterCheck, MPResult, Fill and Period disable the source combo, reset it to its first
    /// item and disable the delete-after box; SpreadAfterCheck and DiffCluster only disable the
    /// delete-after box. Copy and types not listed keep all three enabled.
    /// </summary>
    private void SetVisibilityHeaderControls(ECopySplashType pmCopySplashType) {
        cmbPlannerSource.IsEnabled = true;
        cbDeleteDestDataBefore.IsEnabled = true;
        cbDeleteDestDataAfter.IsEnabled = true;

        switch (pmCopySplashType) {
            case Spread:
            case CopyAfterCheck:
            case MPResult:
            case Fill:
            case Period:
                cmbPlannerSource.IsEnabled = false;
                cmbPlannerSource.SelectedIndex = 0;
                cbDeleteDestDataAfter.IsEnabled = false;
                break;
            case SpreadAfterCheck:
            case DiffCluster:
                cbDeleteDestDataAfter.IsEnabled = false;
                break;
        }
    }
    #endregion // ComboBox Events
    #endregion // Methoden

    /// <summary>
    /// InitAllPlannerViewsAsync
    /// </summary>
    private async Task InitAllPlannerViewsAsync() {
        CopyView.SetData(rtStarHelper, rtAllPowerResult, rtSelectedPlannerDef, _dialogService);
        CopyView.Init();
        SpreadView.SetData(rtStarHelper, rtAllPowerResult, rtSelectedPlannerDef);
        Logger.LogDebug("InitAllPlannerViewsAsync -> await SpreadView.InitAsync()");
        await SpreadView.InitAsync();
        Logger.LogDebug("InitAllPlannerViewsAsync <- await SpreadView.InitAsync()");
        FillView.SetData(rtStarHelper, rtAllPowerResult, rtSelectedPlannerDef, _dialogService);
        FillView.Init();
        PeriodsView.SetData(rtStarHelper, rtAllPowerResult, rtSelectedPlannerDef);
        PeriodsView.Init();
        DiffSourceView.SetData(rtStarHelper, rtAllPowerResult, rtSelectedPlannerDef);
        Logger.LogDebug("InitAllPlannerViewsAsync -> await DiffSourceView.InitAsync()");
        await DiffSourceView.InitAsync();
        Logger.LogDebug("InitAllPlannerViewsAsync <- await DiffSourceView.InitAsync()");
        DiffDestView.SetData(rtStarHelper, rtAllPowerResult, rtSelectedPlannerDef);
        Logger.LogDebug("InitAllPlannerViewsAsync -> await DiffDestView.InitAsync()");
        await DiffDestView.InitAsync();
        Logger.LogDebug("InitAllPlannerViewsAsync <- await DiffDestView.InitAsync()");
        OptionsView.SetData(rtStarHelper, rtAllPowerResult, rtSelectedPlannerDef);
        OptionsView.Init();
        PerformanceView.SetData(rtSelectedPlannerDef);
        PerformanceView.Init();
    }
    /// <summary>
    /// Setzt die Visibility der TreeNavigatorView fest und je nach dem
    /// wird intern dann Date  die Basis-Werte aus der gesetzt
    /// </summary>
    /// <param name="lcControlName"></param>
    private void VisibilityPlannerView(string lcControlName) {
        CopyView.Visibility = (lcControlName.Equals(TreeItemCopyName)) ? Visibility.Visible : Visibility.Collapsed;
        SpreadView.Visibility = (lcControlName.Equals(TreeItemSpreadName)) ? Visibility.Visible : Visibility.Collapsed;
        FillView.Visibility = (lcControlName.Equals(TreeItemFillName)) ? Visibility.Visible : Visibility.Collapsed;
        PeriodsView.Visibility = (lcControlName.Equals(TreeItemPeriodsName)) ? Visibility.Visible : Visibility.Collapsed;
        DiffSourceView.Visibility = (lcControlName.Equals(TreeItemDiffSourceName)) ? Visibility.Visible : Visibility.Collapsed;
        DiffDestView.Visibility = (lcControlName.Equals(TreeItemDiffDestName)) ? Visibility.Visible : Visibility.Collapsed;
        OptionsView.Visibility = (lcControlName.Equals(TreeItemOptionsName)) ? Visibility.Visible : Visibility.Collapsed;
        PerformanceView.Visibility = (lcControlName.Equals(TreeItemPerformanceName)) ? Visibility.Visible : Visibility.Collapsed;
    }
    /// <summary>
    /// Reacts only when exactly one item was added and it is a NavigatorItemModel; errors are
    /// logged and not rethrown.
    /// </summary>
    private void CtlOptionsControlTreeNavigator_SelectionChanged(object sender, SelectionChangedEventArgs pmE) {
        try {
            if (pmE.AddedItems.Count == 1) {
                if (pmE.AddedItems[0] is NavigatorItemModel navigatorItemModel) {
                    VisibilityPlannerView(navigatorItemModel.Name);
                }
            }
        } catch (Exception ex) {
            Logger.Log(ex);
        }
    }
    /// <summary>
    /// Übernimmt die Änderung in den Controls im Tree-Navigator in die akt. StarPlannerDef
    /// </summary>
    private void UpdateSettingsFromTheContent() {
        if (rtSelectedPlannerDef == null) {
            return;
        }

        rtSelectedPlannerDef.NeighbourCellColOffset = (int)(nbOffsetSpalte?.Value);
        rtSelectedPlannerDef.NeighbourCellRowOffset = (int)(nbOffsetZeile?.Value);
        rtSelectedPlannerDef.DeleteBefore = cbDeleteDestDataBefore.IsChecked.Value;
        rtSelectedPlannerDef.DeleteAfter = cbDeleteDestDataAfter.IsChecked.Value;

        // ExistModel decides by the entries SetVisibilityTreeItems added for the current type.
        if (ViewModel.ExistModel(TreeItemCopyName)) {
            CopyView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = CopyView.PlannerDef;
        }
        if (ViewModel.ExistModel(TreeItemSpreadName)) {
            SpreadView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = SpreadView.PlannerDef;
        }
        if (ViewModel.ExistModel(TreeItemFillName)) {
            FillView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = FillView.PlannerDef;
        }
        if (ViewModel.ExistModel(TreeItemPeriodsName)) {
            PeriodsView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = PeriodsView.PlannerDef;
        }
        if (ViewModel.ExistModel(TreeItemDiffSourceName)) {
            DiffSourceView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = DiffSourceView.PlannerDef;
        }
        if (ViewModel.ExistModel(TreeItemDiffDestName)) {
            DiffDestView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = DiffDestView.PlannerDef;
        }
        if (ViewModel.ExistModel(TreeItemOptionsName)) {
            OptionsView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = OptionsView.PlannerDef;
        }
        if (ViewModel.ExistModel(TreeItemPerformanceName)) {
            PerformanceView.GetData(rtSelectedPlannerDef);
            rtSelectedPlannerDef = PerformanceView.PlannerDef;
        }
    }
    /// <summary>
    /// Returns the DataContext of the selected ComboBoxItem, or null when nothing is selected, the
    /// item is not a ComboBoxItem or it has no DataContext.
    /// </summary>
    internal static object GetSelectedDataContext(ComboBox comboBoxIn) {
        object DataContext = null;
        object cbPlannerCopySplashTypeSelectedItem = comboBoxIn.SelectedItem;
        if (cbPlannerCopySplashTypeSelectedItem is ComboBoxItem) {
            var item = cbPlannerCopySplashTypeSelectedItem as ComboBoxItem;
            if (item.DataContext != null) {
                DataContext = item.DataContext;
            }
        }
        return DataContext;
    }

    /// <summary>
    /// The checkbox handlers write the flag straight into the selected definition;
    /// UpdateSettingsFromTheContent writes the same flags again from IsChecked.
    /// </summary>
    private void cbDeleteDestDataBefore_Checked(object sender, RoutedEventArgs e) {
        rtSelectedPlannerDef.DeleteBefore = true;
    }

    private void cbDeleteDestDataBefore_Unchecked(object sender, RoutedEventArgs e) {
        rtSelectedPlannerDef.DeleteBefore = false;
    }

    private void cbDeleteDestDataAfter_Checked(object sender, RoutedEventArgs e) {
        rtSelectedPlannerDef.DeleteAfter = true;
    }

    private void cbDeleteDestDataAfter_Unchecked(object sender, RoutedEventArgs e) {
        rtSelectedPlannerDef.DeleteAfter = false;
    }
    /// <summary>
    /// Offers a new or cloned definition. The default name uses the count plus one, so three
    /// existing column definitions suggest "PlannerDefCol4". The dialog is shown modally and
    /// GetResult blocks until it closes.
    /// </summary>
    private void BtnAdd_Click(object sender, RoutedEventArgs e) {
        #region Add Planner und Clone Planner popup
        string lcAddHeader;
        if (isCol) {
            lcAddHeader = "AddPlannerDefinitionColumns";
        } else {
            lcAddHeader = "AddPlannerDefinitionRows";
        }
        var lcSimpleDialog = new SimpleAddOrRename(lcAddHeader);
        var allExistentPlannerDefsName = new List<string>();
        foreach (var starPlannerDef in rtPlannerDefs) {
            allExistentPlannerDefsName.Add(starPlannerDef.Name);
        }
        var defaultName = string.Empty;
        if (isCol) {
            defaultName = $"PlannerDefCol{allExistentPlannerDefsName.Count + 1}";
        } else {
            defaultName = $"PlannerDefRow{allExistentPlannerDefsName.Count + 1}";
        }
        // The dialog receives the existing names and the current index.
        lcSimpleDialog.Init(defaultName, true, "CreateClonePlanner");
        int selectedIndex = cmbListOfAllPlannerDefs.SelectedIndex;
        lcSimpleDialog.SetData(allExistentPlannerDefsName, selectedIndex);
        var lcAddDialogWorkflowTask = _dialogService.ShowDialogWithResultAsync(new DialogPar {
            Content = lcSimpleDialog,
            Width = 530,
            Height = 250,
            DialogType = DialogType.OkCancelAdd,
            CanExecuteOkFunc = lcSimpleDialog.CanExecuteOkFunc
        }).ConfigureAwait(true);
        var dialogResult = lcAddDialogWorkflowTask.GetAwaiter().GetResult();
        if (dialogResult == DialogResult.Ok) {
            var newName = lcSimpleDialog.GetData();
            StarPlannerDef newPlannerDef = null;
            // A clone is taken from the first definition whose Name equals the chosen clone name
            // and is then given the new name.
            if (lcSimpleDialog.DoClonePlanner && !String.IsNullOrEmpty(lcSimpleDialog.CloneName)) {
                foreach (var spd in rtPlannerDefs) {
                    if (spd.Name.Equals(lcSimpleDialog.CloneName)) {
                        newPlannerDef = PrinoVia.Helpers.ProtobufHelper.Clone(spd);
                        break;
                    }
                }
                if (newPlannerDef != null) {
                    newPlannerDef.Name = newName;
                }
            } else {
                // A new definition starts as type Copy and takes the current cube's ID and
                // database caption, which are null when no cube is known.
                newPlannerDef = new StarPlannerDef {
                    Name = newName,
                    Type = Copy,
                    CubeId = rtActCube?.CubeId?.ID,
                    CubeDb = rtActCube?.CubeId?.DatabaseCaption
                };
            }
            // Selecting the new item raises the definition handler, which saves the previous
            // definition and loads the new one.
            rtPlannerDefs.Add(newPlannerDef);
            var lbiNewItem = AddComboBoxItemPlannerList(cmbListOfAllPlannerDefs, newPlannerDef);
            lbiNewItem.IsSelected = true;
            cmbListOfAllPlannerDefs.SelectedItem = lbiNewItem;
            // A count of one means the list was empty before, so the controls disabled by
            // SetIfPlannerAvailable(false) are enabled again and the copy view is shown.
            if (cmbListOfAllPlannerDefs.Items.Count == 1) {
                SetIfPlannerAvailable(true);
                VisibilityPlannerView(TreeItemCopyName);
            }
        }
        #endregion         
    }

    /// <summary>
    /// Asks for confirmation and blocks until the dialog closes. The last block runs whether or not
    /// the user confirmed, so a cancel also moves the selection to the first definition.
    /// </summary>
    private void BtnDelete_Click(object sender, RoutedEventArgs e) {
        var lcDeleteString = string.Format("DeletePlanner".GetLocalized(), rtSelectedPlannerDef.Name);
        var result = _dialogService.ShowDialogWithResultAsync(new DialogPar {
            Content = lcDeleteString,
            Width = 500,
            DialogType = DialogType.OkCancel
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        if (result == DialogResult.Ok) {
            // Deselecting first makes the handler see a null item and return, so UpdateOptions is
            // not run for the definition being removed.
            cmbListOfAllPlannerDefs.SelectedIndex = -1;
            for (int i = 0; i < rtPlannerDefs.Count; i++) {
                // Matching is by Name, and only the first definition with that name is removed.
                if (rtPlannerDefs[i].Name.Equals(rtSelectedPlannerDef.Name)) {
                    rtPlannerDefs.RemoveAt(i);
                    // The handler is detached while the combo is refilled so that refilling loads
                    // nothing; the index is then reset to -1 until the final block chooses.
                    cmbListOfAllPlannerDefs.SelectionChanged -= cmbListOfAllPlannerDefs_SelectionChanged;
                    FillcmbListOfPlannerLists();
                    cmbListOfAllPlannerDefs.SelectedIndex = -1;
                    cmbListOfAllPlannerDefs.SelectionChanged += cmbListOfAllPlannerDefs_SelectionChanged;
                    break;
                }
            }
        }
        // With definitions left, selecting index 0 runs the attached handler and loads the first
        // one; otherwise the header is disabled and all eight views are collapsed.
        if (cmbListOfAllPlannerDefs.Items.Count > 0) {
            cmbListOfAllPlannerDefs.SelectedIndex = 0;
        } else {
            SetIfPlannerAvailable(false);
            VisibilityPlannerView("none");
        }
    }

    /// <summary>
    /// Renames the selected definition in place and updates the text of the selected combo item;
    /// the list of existing names passed to the dialog includes the current name.
    /// </summary>
    private void BtnRename_Click(object sender, RoutedEventArgs e) {
        var lcSimpleDialog = new SimpleAddOrRename("RenamePlannerDefinition");
        lcSimpleDialog.Init(rtSelectedPlannerDef.Name, false, null);
        var allExistentPlannerDefsName = new List<string>();
        foreach (var starPlannerDef in rtPlannerDefs) {
            allExistentPlannerDefsName.Add(starPlannerDef.Name);
        }
        lcSimpleDialog.SetData(allExistentPlannerDefsName, 0);
        var lcRenameDialogWorkflowTask = _dialogService.ShowDialogWithResultAsync(new DialogPar {
            Content = lcSimpleDialog,
            Width = 500,
            IsLocalized = false,
            DialogType = DialogType.OkCancelRename,
            CanExecuteOkFunc=lcSimpleDialog.CanExecuteOkFunc
        }).ConfigureAwait(true);
        var dialogResult = lcRenameDialogWorkflowTask.GetAwaiter().GetResult();
        if (dialogResult == DialogResult.Ok) {
            string newName = lcSimpleDialog.GetData();
            rtSelectedPlannerDef.Name = newName;
            var lcSelectedCbItem = cmbListOfAllPlannerDefs.SelectedItem as ComboBoxItem;
            lcSelectedCbItem.Content = newName;
        }
    }

    /// <summary>
    /// Unlike EnableHeaderControls this includes the tree navigator and leaves the definition
    /// combo, offset boxes and delete checkboxes alone.
    /// </summary>
    private void SetIfPlannerAvailable(bool value) {
        btnDelete.IsEnabled = value;
        btnRename.IsEnabled = value;
        CtlOptionsControlTreeNavigator.IsEnabled = value;
        cmbPlannerType.IsEnabled = value;
        cmbPlannerSource.IsEnabled = value;
    }
    /// <summary>
    /// Runs the managed cleanup once and suppresses finalization for this instance.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Releases the handle, the tree navigator and the view model only when pmDisposing is true;
    /// the disposed flag is set in both cases.
    /// </summary>
    private void Dispose(bool pmDisposing) {
        if (rtDisposed) {
            return;
        }

        if (pmDisposing) {
            rtHandle.Dispose();
            // Free any other managed objects here.
            CtlOptionsControlTreeNavigator.Dispose();
            ViewModel.Dispose();   
        }
        rtDisposed = true;
    }
}
