/*
 * Drives a WPF dialog in which the user defines a subset on up to three levels, each level being a
 * SubsetLevelControl hosted in one tab of tabControl1. One of the Init methods fills the shared
 * state first: cube, helpers, _allStarDims, SlicerDimsToBeShown, RowDims or ColDims and
 * seletedStarDimSubsets. The internal Init does this by building a synthetic AllPowerResult and
 * handing it to InitForRuntimeSubset. Each init then sets up the level panels and shows a tab for
 * every extra subset. The add and delete buttons and tab drag-and-drop change which levels are
 * visible and in what order, and RefreshDims then rebuilds the axis dims and the still-selectable
 * dims. GetStarDimSubsets writes the panels' data back into seletedStarDimSubsets, which the save
 * and load buttons exchange with named subsets stored on the server.
 */
using GalmeVo.WPF.CommonControls.Controls.BaseControls.Delegates;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    /// Interaction logic for SubsetDialog.xaml
    /// </summary>
    public partial class SubsetDialog : ISubsetDialog
    {
        #region Private Fields

        /// <summary>
        /// Dims of the column axis. InitializeColDims fills it during init, and RefreshDims
        /// rebuilds it from the visible panels when IsCol is true.
        /// </summary>
        internal StarDims _ColDims;
        /// <summary>
        /// Dimension of the first subset level. Both Init paths set it, and loading a named subset
        /// overwrites it with the dim of the level that was loaded.
        /// </summary>
        internal StarDim InitDim;
        internal StarDims _RowDims;
        private readonly IDialogService _dialogHelper;
        private readonly IDispatcherHelper _dispatcher;
        private readonly IResourcesService _resourcesService;
        private string _activeAllPowerControlID;
        private AllPowerResult _allPowerResult;
        /// <summary>
        /// Dims the level panels may offer. Each init rebuilds it from the slicer dims plus every
        /// axis dim together with its views, skipping duplicates through Contains. RefreshDims
        /// filters SlicerDimsToBeShown out of it.
        /// </summary>
        private StarDims _allStarDims;
        /// <summary>
        /// True only while TabItem_Drop removes and reinserts a tab, so Selector_OnSelectionChanged
        /// ignores the selection changes that the move itself raises.
        /// </summary>
        private bool inDrop;
        private IQueryHelper _queryHelper;
        private StarCube _starCube;
        private IStarHelper _starHelper;
        /// <summary>
        /// Replaced by a new source each time IsBusy is set to true.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Subsets of the edited axis, index 0 for level one, 1 for level two and 2 for level
        /// three. On the column and row axes this is the same list object as the AllPowerResult's
        /// TempDataSource subsets, so writes here change that result as well.
        /// </summary>
        private StarDimSubsets seletedStarDimSubsets;
        /// <summary>
        /// Taken from allPowerResult.StarDataset.Slicers; when it is null, FillDialogControls falls
        /// back to the generic dialog title.
        /// </summary>
        private StarElement[] slicers;
        private bool showOnlyEnglish = true;
        private IStarMainPage _starMainPage;
        private ESubsetPanelType _panelType;
        /// <summary>
        /// Set by SaveSubsetButton_Click right before SaveSubsetToServer, which copies it into the
        /// subset that is sent.
        /// </summary>
        private List<StarSubsetElement> seletedSubsetElements;
        private readonly string FirstFillSubsetElementsTranslation = "Bitte erst die Subset-Elemente für diese Ebene einstellen.";
        private IWcfConnector _wcfConnector;
        #endregion
        /// <summary>
        /// When true, IsDataOk accepts an empty first level and the add-level button stays hidden.
        /// </summary>
        private bool showForMultipleSlicers;

        public StarDims ColDims
        {
            get => _ColDims;
            internal set => _ColDims = value;
        }

        public StarDims RowDims
        {
            get => _RowDims;
            internal set => _RowDims = value;
        }

        #region Public Constructors

        /// <summary>
        /// Services and the view model come from the shared container before InitializeComponent.
        /// ViewModel must exist before DataContext is bound and before Localize writes
        /// ViewModel.Title. Localize must run after InitializeComponent because it reaches the tabs
        /// of tabControl1.
        /// </summary>
        public SubsetDialog()
        {
            _wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
            _dialogHelper = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
            _resourcesService = CommonControlsStaticInstances.Container.Resolve<IResourcesService>();
            ViewModel = CommonControlsStaticInstances.Container.Resolve<SubsetDialogViewModel>();
            InitializeComponent();
            DataContext = ViewModel;
            Localize();
        }

        #endregion

        #region Implementation of IWindow

        /// <summary>
        /// Writes the title and the three tab headers through the dispatcher. The headers go to the
        /// tabs by position, first, second and third, not to a particular panel.
        /// </summary>
        public void Localize()
        {
            _dispatcher.Run(() =>
            {
                ViewModel.Title = _resourcesService.GetLocalized("Subset-Definition");
                tiSubset1.Header = _resourcesService.GetLocalized("FirstLevel");
                tiSubset2.Header = _resourcesService.GetLocalized("SecondLevel");
                tiSubset3.Header = _resourcesService.GetLocalized("ThirdLevel");
            });
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The getter reads the busy indicator directly, while the setter marshals the change
        /// through the dispatcher.
        /// </summary>
        public bool IsBusy
        {
            get => DocumentBusyIndicator.IsBusy;
            set
            {
                _dispatcher.Run(() =>
                {
                    DocumentBusyIndicator.IsBusy = value;
                }
                );
                // Turning busy on starts with a fresh cancellation source; turning it off keeps
                // the current one.
                if (value)
                {
                    _cts = new CancellationTokenSource();
                }
            }
        }

        #endregion

        /// <summary>
        /// Header is an alias for the view model's Title. The setter does nothing while ViewModel
        /// is null.
        /// </summary>
        public string Header
        {
            get => ViewModel.Title;
            set
            {
                if (ViewModel != null)
                {
                    ViewModel.Title = value;
                }
            }
        }

        /// <summary>
        /// Returns the panel hosted by the tab at position levelIn. It returns null when the index
        /// is out of range, the item is not a TabItem or its content is not a SubsetLevelControl.
        /// The lookup runs inside _dispatcher.Run and is read after Run returns. Because the index
        /// is a position, dragging tabs changes which panel a given level number refers to.
        /// </summary>
        private SubsetLevelControl subsetPanel(int levelIn)
        {
            SubsetLevelControl returnControl = null;
            if (levelIn >= 0 && levelIn < tabControl1.Items.Count)
            {
                _dispatcher.Run(() =>
                {
                    returnControl = (tabControl1.Items[levelIn] as TabItem)?.Content as SubsetLevelControl;
                }
              );
            }
            return returnControl;
        }

        /// <summary>
        /// Level accessors by tab position: subsetPanel1, 2 and 3 are positions 0, 1 and 2, not
        /// fixed panel instances.
        /// </summary>
        private SubsetLevelControl subsetPanel1
        {
            get
            {
                return subsetPanel(0);
            }
        }

        private SubsetLevelControl subsetPanel2
        {
            get
            {
                return subsetPanel(1);
            }
        }

        private SubsetLevelControl subsetPanel3
        {
            get
            {
                return subsetPanel(2);
            }
        }

        /// <summary>
        /// Same positional lookup as subsetPanel, returning the TabItem itself or null.
        /// </summary>
        private TabItem tabSubset(int levelIn)
        {
            TabItem returnTabItem = null;
            if (levelIn >= 0 && levelIn < tabControl1.Items.Count)
            {
                _dispatcher.Run(() =>
                {
                    returnTabItem = tabControl1.Items[levelIn] as TabItem;
                }
              );
            }
            return returnTabItem;
        }

        /// <summary>
        /// The Visibility of tiSubset2 and tiSubset3 is the dialog's record of which extra levels
        /// are active. The code tests these tabs against Visible and Hidden.
        /// </summary>
        private TabItem tiSubset1
        {
            get
            {
                return tabSubset(0);
            }
        }

        private TabItem tiSubset2
        {
            get
            {
                return tabSubset(1);
            }
        }

        private TabItem tiSubset3
        {
            get
            {
                return tabSubset(2);
            }
        }

        /// <summary>
        /// Alle (Slicer-)Dimensionen, welche für alle Subsets der Achse angezeigt und ausgewählt werden können.
        /// </summary>
        public StarDims SlicerDimsToBeShown { get; set; }

        /// <summary>
        /// Bound as DataContext. Its Title is the dialog header, and ShowLevelButtons controls the
        /// level buttons.
        /// </summary>
        public SubsetDialogViewModel ViewModel { get; set; }

        /// <summary>
        /// Exposes the same list instance that GetStarDimSubsets updates, not a copy.
        /// </summary>
        internal StarDimSubsets SeletedStarDimSubsets => seletedStarDimSubsets;

        /// <summary>
        /// Prepares a single-level dialog for lanravanDimIn. It builds an AllPowerResult whose row
        /// and column subset lists each hold one subset of that dim with subsetElementsIn, attaches
        /// slicersIn, then delegates to InitForRuntimeSubset, which does the real setup.
        /// lanravanDimIn must be non-null because its DimId is read, and starMainPageDocPanelIn
        /// must have a WcfConnector.
        /// </summary>
        internal async Task Init(IStarMainPage starMainPageDocPanelIn, StarCube cube, IQueryHelper queryHelper,
            bool showForMultipleSlicersIn, StarDim lanravanDimIn, List<StarSubsetElement> subsetElementsIn,
            StarElement[] slicersIn, bool isColIn, ESubsetPanelType panelTypeIn,
            IStarObj starObjIn, OpenSubsetButtonDelegate openSubsetButtonDelegateIn,
            bool showOnlyEnglishIn = true, bool showExclusionsButtonIn = true, bool isEditMode = false,
            StarSubsetExtension starSubsetExtension = null, bool initForRuntimeIn = true)
        {
            _starCube = cube;
            _starMainPage = starMainPageDocPanelIn;
            this.showForMultipleSlicers = showForMultipleSlicersIn;
            IsCol = isColIn;
            InitDim = lanravanDimIn;
            // Panel one needs a subset object before its element list can be reset to empty below.
            if (subsetPanel1.SelectedStarDimSubset == null)
            {
                subsetPanel1.SetSelectedStarDimSubset(new StarDimSubset());
            }

            subsetPanel1.SelectedStarDimSubset.SubsetElements = new List<StarSubsetElement>();

            slicers = slicersIn;
            _panelType = panelTypeIn;
            showOnlyEnglish = showOnlyEnglishIn;
            _queryHelper = queryHelper;
            _starHelper = _starMainPage.WcfConnector.StarHelper;
            _allStarDims = cube.Dims;

            // Build AllPowerResult fake
            AllPowerResult allPowerResult = new AllPowerResult();
            allPowerResult.TempDataSource = new StarDataSource();
            allPowerResult.TempDataSource.RowSubsets = new StarDimSubsets();
            allPowerResult.TempDataSource.RowSubsets.Subsets = new List<StarDimSubset>();
            allPowerResult.TempDataSource.ColSubsets = new StarDimSubsets();
            allPowerResult.TempDataSource.ColSubsets.Subsets = new List<StarDimSubset>();

            // Both axes get a subset of the same dim sharing the same element list, so
            // InitForRuntimeSubset finds it whichever axis isColIn selects.
            allPowerResult.TempDataSource.RowSubsets.Subsets.Add(new StarDimSubset() { SubsetElements = subsetElementsIn, Dim = lanravanDimIn, DimId = lanravanDimIn.DimId });
            allPowerResult.TempDataSource.ColSubsets.Subsets.Add(new StarDimSubset() { SubsetElements = subsetElementsIn, Dim = lanravanDimIn, DimId = lanravanDimIn.DimId });
            if (allPowerResult.StarDataset == null)
            {
                allPowerResult.StarDataset = new StarDataset();
            }

            allPowerResult.StarDataset.Slicers = slicersIn;
            // The synthetic result carries only subsets and slicers, so the
            // ActiveAllPowerControlID read downstream is whatever a new AllPowerResult holds.
            await InitForRuntimeSubset(cube, queryHelper, _starMainPage.WcfConnector.StarHelper,
                showForMultipleSlicersIn, cube.Dims, allPowerResult, isColIn, initForRuntimeIn, true, isEditMode, starSubsetExtension);
        }

        #region Private Properties

        private bool IsCol { get; set; }

        private AxisType rtAxisType { get; set; }

        #endregion

        /// <summary>
        /// Copies each panel's current data into seletedStarDimSubsets and returns that same
        /// instance. Slot 0 always comes from panel one. Levels two and three are written to slots
        /// 1 and 2, or appended, when their tab is visible, and removed from the list when hidden.
        /// Exceptions are logged and the partly updated list is returned. Before any Init the field
        /// is null, so the exception is logged and null is returned.
        /// </summary>
        public async Task<StarDimSubsets> GetStarDimSubsets()
        {
            if (subsetPanel1 != null)
            {
                subsetPanel1.GetData();
                try
                {
                    // On the column and row axes this assignment also changes the AllPowerResult's
                    // TempDataSource list, because both are the same object.
                    seletedStarDimSubsets.Subsets[0] = subsetPanel1.SelectedStarDimSubset;

                    if (tiSubset2.Visibility == Visibility.Visible)
                    {
                        subsetPanel2.GetData();

                        // A visible level with no chosen elements gets one UseThisElement entry
                        // for the first element of its dim. For example, a dim with elements [A,
                        // B] yields [A]. If the dim or its elements are not loaded, the subset
                        // stays empty.
                        if (subsetPanel2.SelectedStarDimSubset.SubsetElements.Count == 0)
                        {
                            StarSubsetElement subsetELement = new StarSubsetElement();
                            if (subsetPanel2.SelectedStarDimSubset.Dim != null && subsetPanel2.SelectedStarDimSubset.Dim.Elements != null && subsetPanel2.SelectedStarDimSubset.Dim.Elements.Count > 0)
                            {
                                subsetELement.Element = subsetPanel2.SelectedStarDimSubset.Dim.Elements[0];
                                subsetELement.SubsetElementSpec = EStarSubsetElementSpec.UseThisElement;
                                subsetPanel2.SelectedStarDimSubset.SubsetElements.Add(subsetELement);
                            }
                        }

                        // Replaces slot 1 when it exists. Otherwise the list holds only slot 0, so
                        // Add places level two at index 1.
                        if (seletedStarDimSubsets.Subsets.Count > 1)
                        {
                            seletedStarDimSubsets.Subsets[1] = subsetPanel2.SelectedStarDimSubset;
                        }
                        else
                        {
                            seletedStarDimSubsets.Subsets.Add(subsetPanel2.SelectedStarDimSubset);
                        }
                    }
                    else
                    {
                        // SubsetElement is not used, so remove it if it exists in the list
                        if (seletedStarDimSubsets.Subsets.Count > 1)
                        {
                            try
                            {
                                // Removal is by reference: only the subset object the panel
                                // currently holds is taken out.
                                if (seletedStarDimSubsets.Subsets.Contains(subsetPanel2.SelectedStarDimSubset))
                                {
                                    seletedStarDimSubsets.Subsets.Remove(subsetPanel2.SelectedStarDimSubset);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Log(ex);
                                string message = ResourceExtensions.GetTs("Fehler beim Auslesen der Subsets - 2");
                                _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.OK, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
                            }
                        }
                    }

                    if (tiSubset3.Visibility == Visibility.Visible)
                    {
                        subsetPanel3.GetData();

                        if (subsetPanel3.SelectedStarDimSubset.SubsetElements.Count == 0)
                        {
                            StarSubsetElement subsetELement = new StarSubsetElement();
                            if (subsetPanel3.SelectedStarDimSubset.Dim != null && subsetPanel3.SelectedStarDimSubset.Dim.Elements != null && subsetPanel3.SelectedStarDimSubset.Dim.Elements.Count > 0)
                            {
                                subsetELement.Element = subsetPanel3.SelectedStarDimSubset.Dim.Elements[0];
                                subsetELement.SubsetElementSpec = EStarSubsetElementSpec.UseThisElement;
                                subsetPanel3.SelectedStarDimSubset.SubsetElements.Add(subsetELement);
                            }
                        }

                        // Replaces slot 2 when it exists; otherwise Add appends at the current end
                        // of the list.
                        if (seletedStarDimSubsets.Subsets.Count > 2)
                        {
                            seletedStarDimSubsets.Subsets[2] = subsetPanel3.SelectedStarDimSubset;
                        }
                        else
                        {
                            seletedStarDimSubsets.Subsets.Add(subsetPanel3.SelectedStarDimSubset);
                        }
                    }
                    else
                    {
                        // SubsetElement is not used, so remove it if it exists in the list
                        if (seletedStarDimSubsets.Subsets.Count > 2)
                        {
                            try
                            {
                                // As for level two, only the panel's current subset object is
                                // removed.
                                if (seletedStarDimSubsets.Subsets.Contains(subsetPanel3.SelectedStarDimSubset))
                                {
                                    seletedStarDimSubsets.Subsets.Remove(subsetPanel3.SelectedStarDimSubset);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Log(ex);
                                string message = _resourcesService.GetLocalized("Fehler beim Auslesen der Subsets - 3");
                                _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.OK, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only the message is logged, and the method continues to return the field.
                    Logger.Log(e.Message);
                }
            }
            return seletedStarDimSubsets;
        }

        #region starlight+ Subset

        /// <summary>
        /// Sets up the dialog for a column, row or slicer axis from an AllPowerResult. It collects
        /// the selectable dims, builds or picks the subset list, initializes panel one and one
        /// extra panel per further subset, shows their tabs, then sets the header. Any exception is
        /// logged and swallowed, so a caller awaiting this sees a completed task even when setup
        /// stopped halfway.
        /// </summary>
        public async Task Init(StarCube starCube, IQueryHelper queryHelper, bool showForMultipleSlicersIn, IStarHelper starHelper, StarDims allStarDims, AllPowerResult allPowerResult, AxisType pmAxisType, bool showOnlyEnglishIn = true, bool addNewSubset = true, StarDimSubset pmStarDimSubset = null)
        {
            try
            {
                Logger.LogDebug("START SubsetDialog Init");

                _starCube = starCube;
                _queryHelper = queryHelper;
                _starHelper = starHelper;
                _allStarDims = allStarDims;
                _allPowerResult = allPowerResult;
                _activeAllPowerControlID = allPowerResult.ActiveAllPowerControlID;
                // IsCol is true only for Columns. Rows and Slicer both leave it false, so
                // RefreshDims writes RowDims in slicer mode.
                IsCol = pmAxisType == AxisType.Columns;
                rtAxisType = pmAxisType;
                showForMultipleSlicers = showForMultipleSlicersIn;
                showOnlyEnglish = showOnlyEnglishIn;
                slicers = allPowerResult.StarDataset.Slicers;
                // _allStarDims is rebuilt from scratch. The allStarDims parameter is only read in
                // slicer mode, as the source of the default dim.
                _allStarDims = new StarDims();
                SlicerDimsToBeShown = new StarDims();

                SubsetHelper subsetHelper = new SubsetHelper(_starHelper, allPowerResult);
                // SlicerDimsToBeShown and _allStarDims start from the same slicer dims, each
                // deduplicated through Contains.
                foreach (StarDim starDimLC in await subsetHelper.InitializeSlicerDimsToBeShown(slicers))
                {
                    if (!SlicerDimsToBeShown.Contains(starDimLC))
                    {
                        SlicerDimsToBeShown.Add(starDimLC);
                    }
                    if (!_allStarDims.Contains(starDimLC))
                    {
                        _allStarDims.Add(starDimLC);
                    }
                }

                StarDimSubset starDimSubsetTemp = new StarDimSubset();
                // On the column and row axes both lists are loaded from the TempDataSource. This
                // also adds every axis dim and its views to _allStarDims.
                if (rtAxisType != AxisType.Slicer)
                {
                    RowDims = new StarDims();
                    await InitializeRowDims(allPowerResult);
                    ColDims = new StarDims();
                    await InitializeColDims(allPowerResult);
                }
                else
                {
                    // RefreshDims clears and reads both lists, so they exist in slicer mode too.
                    RowDims = new StarDims();
                    ColDims = new StarDims();
                    // A new slicer subset uses the first dim of allStarDims, so that list must not
                    // be empty. Its metadata is fetched when its Elements are not loaded yet.
                    // Without addNewSubset, the caller's pmStarDimSubset is used as is.
                    if (addNewSubset)
                    {
                        starDimSubsetTemp.Dim = allStarDims[0];

                        if (starDimSubsetTemp.Dim.Elements == null)
                        {
                            starDimSubsetTemp.Dim = await _starHelper.AssureMetaData(starDimSubsetTemp.Dim);
                        }

                        starDimSubsetTemp.DimId = allStarDims[0].DimId;
                        starDimSubsetTemp.SubsetElements = new List<StarSubsetElement>();
                    }
                    else
                    {
                        starDimSubsetTemp = pmStarDimSubset;
                    }
                }

                // In slicer mode this produces a new list whose only entry is starDimSubsetTemp.
                // On the other axes it is the TempDataSource list itself.
                InitializeSelectedStarDimSubsets(allPowerResult, pmAxisType, starDimSubsetTemp);

                // Slot 0 must exist and be non-null. An empty TempDataSource list makes this
                // throw, which the catch below logs.
                StarDimSubset starDimSubset1 = seletedStarDimSubsets.Subsets[0];
                InitDim = starDimSubset1.Dim;

                subsetPanel1.Init(this, _starCube, _queryHelper, showForMultipleSlicers, _starHelper, _allStarDims, starDimSubset1, _allPowerResult, SlicerDimsToBeShown, pmAxisType);

                // Runs before the extra tabs are shown. SetButtonsVisibility depends only on the
                // subset count, so the order does not change its result.
                _dispatcher.Run(SetButtonsVisibility);

                // Each subset after the first gets its panel initialized and its tab made visible.
                // Subsets beyond the third are not shown.
                if (seletedStarDimSubsets.Subsets.Count > 1)
                {
                    StarDimSubset starDimSubset2 = seletedStarDimSubsets.Subsets[1];
                    subsetPanel2.Init(this, _starCube, _queryHelper, showForMultipleSlicersIn, _starHelper, _allStarDims, starDimSubset2, _allPowerResult, SlicerDimsToBeShown, pmAxisType);

                    _dispatcher.Run(() =>
                    {
                        tiSubset2.Visibility = Visibility.Visible;
                    }
                    );
                }
                if (seletedStarDimSubsets.Subsets.Count > 2)
                {
                    StarDimSubset starDimSubset3 = seletedStarDimSubsets.Subsets[2];
                    subsetPanel3.Init(this, _starCube, _queryHelper, showForMultipleSlicersIn, _starHelper, _allStarDims, starDimSubset3, _allPowerResult, SlicerDimsToBeShown, pmAxisType);

                    _dispatcher.Run(() =>
                    {
                        tiSubset3.Visibility = Visibility.Visible;
                    }
                   );
                }

                // Runs after the panels are initialized so the header can include each panel's
                // selected dim caption.
                FillDialogControls();
                Logger.LogDebug("END SubsetDialog Init");
            }
            catch (Exception exc)
            {
                string errorText = "SubsetDialog Init exception=" + exc.Message;
                Logger.LogError(errorText);
            }
        }

        #endregion starlight+ Subset

        /// <summary>
        /// Runtime variant of Init for the column or row axis only; there is no slicer branch and
        /// no try/catch, so exceptions reach the caller. The initForRuntimeIn, isEditMode and
        /// starSubsetExtension arguments are passed to panel one only.
        /// </summary>
        public async Task InitForRuntimeSubset(StarCube starCube, IQueryHelper queryHelper, IStarHelper starHelper,
            bool showForMultipleSlicersIn, StarDims allStarDims, AllPowerResult allPowerResult, bool isColIn,
            bool initForRuntimeIn, bool showOnlyEnglishIn = true,
            bool isEditMode = false, StarSubsetExtension starSubsetExtension = null)
        {
            _starCube = starCube;
            _queryHelper = queryHelper;
            _starHelper = starHelper;
            _allStarDims = allStarDims;
            _allPowerResult = allPowerResult;
            _activeAllPowerControlID = allPowerResult.ActiveAllPowerControlID;
            IsCol = isColIn;
            showOnlyEnglish = showOnlyEnglishIn;
            slicers = allPowerResult.StarDataset.Slicers;
            // Whatever allStarDims was passed in, _allStarDims ends up holding the slicer dims
            // plus the axis dims and their views collected below.
            _allStarDims = new StarDims();
            SlicerDimsToBeShown = new StarDims();

            SubsetHelper subsetHelper = new SubsetHelper(_starHelper, allPowerResult);
            foreach (StarDim starDimLC in await subsetHelper.InitializeSlicerDimsToBeShown(slicers))
            {
                if (!SlicerDimsToBeShown.Contains(starDimLC))
                {
                    SlicerDimsToBeShown.Add(starDimLC);
                }
                if (!_allStarDims.Contains(starDimLC))
                {
                    _allStarDims.Add(starDimLC);
                }
            }

            RowDims = new StarDims();
            await InitializeRowDims(allPowerResult);
            ColDims = new StarDims();
            await InitializeColDims(allPowerResult);

            // The axis here is always Columns or Rows, never Slicer.
            var pmAxisTypeLC = isColIn ? AxisType.Columns : AxisType.Rows;
            rtAxisType = pmAxisTypeLC;
            // No explicit subset is passed, so seletedStarDimSubsets becomes the TempDataSource
            // list of the chosen axis.
            InitializeSelectedStarDimSubsets(allPowerResult, pmAxisTypeLC);

            var starDimSubsetLC = seletedStarDimSubsets.Subsets[0];

            InitDim = starDimSubsetLC.Dim;
            subsetPanel1.Init(this, _starCube, _queryHelper, showForMultipleSlicersIn, _starHelper, _allStarDims,
                starDimSubsetLC, _allPowerResult, SlicerDimsToBeShown, pmAxisTypeLC, initForRuntimeIn, isEditMode, starSubsetExtension);

            _dispatcher.Run(SetButtonsVisibility);

            if (seletedStarDimSubsets.Subsets.Count > 1)
            {
                var starDimSubset2 = seletedStarDimSubsets.Subsets[1];
                subsetPanel2.Init(this, _starCube, _queryHelper, showForMultipleSlicersIn, _starHelper, _allStarDims,
                    starDimSubset2, _allPowerResult, SlicerDimsToBeShown, pmAxisTypeLC);
                _dispatcher.Run(() =>
                {
                    tiSubset2.Visibility = Visibility.Visible;
                }
            );
            }

            if (seletedStarDimSubsets.Subsets.Count > 2)
            {
                var starDimSubset3 = seletedStarDimSubsets.Subsets[2];
                subsetPanel3.Init(this, _starCube, _queryHelper, showForMultipleSlicersIn, _starHelper, _allStarDims,
                    starDimSubset3, _allPowerResult, SlicerDimsToBeShown, pmAxisTypeLC);
                _dispatcher.Run(() =>
                {
                    tiSubset3.Visibility = Visibility.Visible;
                }
            );
            }

            FillDialogControls();
        }


        #region Starlight Subset

        /// <summary>
        /// Refreshes panel one through GetData and rejects an empty first level with an error
        /// dialog, unless showForMultipleSlicers is set. Levels two and three are not checked.
        /// </summary>
        public async Task<bool> IsDataOk()
        {
            subsetPanel1.GetData();
            if (subsetPanel1.SeletedSubsetElements.Count <= 0 && !showForMultipleSlicers)
            {
                _dispatcher.Run(() =>
                {
                    _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("DefineSubsetWarning"), DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns panel one's element list directly; this method does not call GetData itself.
        /// </summary>
        public async Task<List<StarSubsetElement>> GetSelectedSubsetElements()
        {
            return subsetPanel1.SeletedSubsetElements;
        }

        #endregion Starlight Subset

        #region Public Methods

        /// <summary>
        /// Rebuilds the edited axis's dim list (ColDims when IsCol, else RowDims) in tab order from
        /// panel one and the visible panels two and three, skipping null dims. It then refreshes
        /// the header and recomputes SlicerDimsToBeShown. The other axis's list is left as it is.
        /// </summary>
        public void RefreshDims()
        {
            if (IsCol)
            {
                ColDims.Clear();

                StarDim dim1 = subsetPanel1.GetActualDim();
                if (dim1 != null)
                {
                    ColDims.Add(dim1);
                }

                if (tiSubset2.Visibility == Visibility.Visible)
                {
                    StarDim dim2 = subsetPanel2.GetActualDim();
                    if (dim2 != null)
                    {
                        ColDims.Add(dim2);
                    }
                }

                if (tiSubset3.Visibility == Visibility.Visible)
                {
                    StarDim dim3 = subsetPanel3.GetActualDim();
                    if (dim3 != null)
                    {
                        ColDims.Add(dim3);
                    }
                }
            }
            else
            {
                RowDims.Clear();

                StarDim dim1 = subsetPanel1.GetActualDim();
                if (dim1 != null)
                {
                    RowDims.Add(dim1);
                }

                if (tiSubset2.Visibility == Visibility.Visible)
                {
                    StarDim dim2 = subsetPanel2.GetActualDim();
                    if (dim2 != null)
                    {
                        RowDims.Add(dim2);
                    }
                }

                if (tiSubset3.Visibility == Visibility.Visible)
                {
                    StarDim dim3 = subsetPanel3.GetActualDim();
                    if (dim3 != null)
                    {
                        RowDims.Add(dim3);
                    }
                }
            }

            FillDialogControls();

            // SlicerDimsToBeShown becomes every dim of _allStarDims whose DimId matches no dim on
            // either axis under EqualsWoView. For example, with _allStarDims {A, B, C}, ColDims
            // {A} and RowDims {B}, the result is {C}.
            SlicerDimsToBeShown.Clear();
            foreach (StarDim dim in _allStarDims)
            {
                bool addIt = true;

                foreach (StarDim vergLC in ColDims)
                {
                    if (dim.DimId.EqualsWoView(vergLC.DimId))
                    {
                        addIt = false;
                        break;
                    }
                }

                foreach (StarDim vergLC in RowDims)
                {
                    if (dim.DimId.EqualsWoView(vergLC.DimId))
                    {
                        addIt = false;
                        break;
                    }
                }

                if (addIt)
                {
                    SlicerDimsToBeShown.Add(dim);
                }
            }
        }

        /// <summary>
        /// Same tab removal as bDelete_Click but without asking for confirmation. The first level
        /// is refused with a message, and RefreshDims runs in every case.
        /// </summary>
        public async void ResetWhenDimselectFailure()
        {
            if (tabControl1.SelectedItem is TabItem)
            {
                int active = tabControl1.SelectedIndex;
                switch (active)
                {
                    case 0:
                        string message = ResourceExtensions.GetTs("Erste Ebene darf nicht gelöscht werden.");
                        _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                        break;

                    case 1:
                        // Levels are hidden, not collapsed, because bAdd_Click checks for
                        // Visibility.Hidden to find a free level. The selection then moves to the
                        // previous tab.
                        tiSubset2.Visibility = Visibility.Hidden;
                        tiSubset1.IsSelected = true;
                        break;

                    case 2:
                        tiSubset3.Visibility = Visibility.Hidden;
                        tiSubset2.IsSelected = true;
                        break;
                }
            }

            RefreshDims();
        }

        /// <summary>
        /// Header text supplied from outside. FillDialogControls uses it as the whole header in
        /// slicer mode.
        /// </summary>
        private string rtHeaderFromExtern;

        public void SetTitleFromExtern(string pmTitle)
        {
            // Stores the text in the field and writes it to Header, which sets the view model's
            // Title.
            this.Header = this.rtHeaderFromExtern = ResourceExtensions.GetLocalized("SubsetDefinition") + " - " + pmTitle;
        }

        public void HideLevelButtons()
        {
            _dispatcher.Run(() =>
            {
                ViewModel.ShowLevelButtons = false;
            });
        }

        public void HideTopButtons()
        {
            _dispatcher.Run(() =>
            {
                SaveSubsetButton.Visibility = Visibility.Hidden;
                LoadSubsetButton.Visibility = Visibility.Hidden;
            });
        }

        #endregion

        #region ISubsetDialog

        public Func<bool> CanExecuteOkFunc { get; set; }

        /// <summary>
        /// Property Data der Runtime
        /// </summary>
        public IStarObj DocumentStarObj { get; set; }

        /// <summary>
        /// Separate from the _allPowerResult field that the Init methods fill.
        /// </summary>
        public AllPowerResult AllPowerResult { get; set; }

        #endregion

        #region Control Events

        /// <summary>
        /// Adds the next level. From tab 0: if level two is hidden, it needs panel one to return
        /// true from GetData and have resolved elements, and it needs at least one dim left in
        /// SlicerDimsToBeShown. It then shows level two with a new empty subset and opens dim
        /// selection. If level two is already visible, level three is opened when dims remain,
        /// without checking levels one and two. From tab 1 the same check applies to panel two
        /// before level three opens. Tab 2 does nothing.
        /// </summary>
        private void bAdd_Click(object sender, RoutedEventArgs pmE)
        {
            if (tabControl1.SelectedItem is TabItem)
            {
                int active = tabControl1.SelectedIndex;
                switch (active)
                {
                    case 0:
                        if (tiSubset2.Visibility == Visibility.Hidden)
                        {
                            bool show = false;
                            if (subsetPanel1.GetData()
                                && subsetPanel1.ResolvedStarDimSubset.SubsetElements != null
                                && subsetPanel1.ResolvedStarDimSubset.SubsetElements.Count > 0)
                            {
                                // No dim left to choose for a new level.
                                if (SlicerDimsToBeShown.Count == 0)
                                {
                                    _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("NoAvailableViews"), DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                                }
                                else
                                {
                                    show = true;
                                }
                            }
                            if (show)
                            {
                                tiSubset2.Visibility = Visibility.Visible;
                                tiSubset2.IsSelected = true;
                                // The tab is made visible and selected before its panel is
                                // initialized. The empty subset has no dim yet, which SelectDim
                                // then lets the user choose.
                                subsetPanel2.Init(this, _starCube, _queryHelper, showForMultipleSlicers,
                                                  _starHelper, _allStarDims, new StarDimSubset(),
                                                  _allPowerResult, SlicerDimsToBeShown, rtAxisType);
                                subsetPanel2.SelectDim();
                            }
                            else if (SlicerDimsToBeShown.Count > 0)
                            {
                                _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("FirstFillSubsetElements"), DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                            }
                        }
                        else if (tiSubset3.Visibility == Visibility.Hidden)
                        {
                            if (SlicerDimsToBeShown.Count == 0)
                            {
                                _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("NoAvailableViews"), DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                            }
                            else
                            {
                                tiSubset3.Visibility = Visibility.Visible;
                                tiSubset3.IsSelected = true;
                                // Level three is initialized with a null subset rather than an
                                // empty one.
                                subsetPanel3.Init(this, _starCube, _queryHelper, showForMultipleSlicers,
                                                  _starHelper, _allStarDims, null,
                                                  _allPowerResult, SlicerDimsToBeShown, rtAxisType);
                                subsetPanel3.SelectDim();
                            }
                        }
                        break;

                    case 1:
                        bool show1 = false;
                        // Same gate as for level two, applied to panel two's data.
                        if (subsetPanel2.GetData()
                            && subsetPanel2.ResolvedStarDimSubset.SubsetElements != null
                            && subsetPanel2.ResolvedStarDimSubset.SubsetElements.Count > 0)
                        {
                            if (SlicerDimsToBeShown.Count == 0)
                            {
                                _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("NoAvailableViews"), DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                            }
                            else
                            {
                                show1 = true;
                            }
                        }
                        if (show1)
                        {
                            tiSubset3.Visibility = Visibility.Visible;
                            tiSubset3.IsSelected = true;
                            subsetPanel3.Init(this, _starCube, _queryHelper, showForMultipleSlicers,
                                              _starHelper, _allStarDims, null,
                                              _allPowerResult, SlicerDimsToBeShown, rtAxisType);
                            subsetPanel3.SelectDim();
                        }
                        else if (SlicerDimsToBeShown.Count > 0)
                        {
                            _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("FirstFillSubsetElements"), DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then hides the selected level's tab and selects the previous one;
        /// the first level cannot be removed. The hidden panel keeps its content, and
        /// GetStarDimSubsets later drops its subset from the list. RefreshDims runs after every
        /// confirmed attempt.
        /// </summary>
        private void bDelete_Click(object pmSender, RoutedEventArgs pmE)
        {
            string title = ResourceExtensions.GetTs("Möchten Sie die aktuelle Subset-Ebene entfernen?");
            // GetAwaiter().GetResult() blocks the calling thread until the user answers the yes/no
            // dialog.
            var dialogLc = _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = title, DialogType = DialogType.Yes_No, DialogIcon = DialogIcon.Question, CanMaximize = false, CanResize = false }).ConfigureAwait(true).GetAwaiter().GetResult();

            if (dialogLc != DialogResult.Yes)
            {
                return;
            }

            if (tabControl1.SelectedItem is TabItem)
            {
                int active = tabControl1.SelectedIndex;
                switch (active)
                {
                    case 0:
                        string message = ResourceExtensions.GetTs("Erste Ebene darf nicht gelöscht werden.");
                        _dialogHelper.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.OK, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false });
                        break;

                    case 1:
                        tiSubset2.Visibility = Visibility.Hidden;
                        tiSubset1.IsSelected = true;
                        break;

                    case 2:
                        tiSubset3.Visibility = Visibility.Hidden;
                        tiSubset2.IsSelected = true;
                        break;
                }
            }

            RefreshDims();
        }

        #endregion

        /// <summary>
        /// Rebuilds the header from scratch on each call, so repeated calls do not keep appending.
        /// The base text depends on the axis, and a null slicers array overrides it with the
        /// generic title. Outside slicer mode, the quoted captions of every tab's selected dim are
        /// appended in tab order, visible or not. In slicer mode the header is only the external
        /// text.
        /// </summary>
        private void FillDialogControls()
        {
            bool isSlicerMode = rtAxisType == AxisType.Slicer;

            if (rtAxisType == AxisType.Columns)
            {
                this.Header = ResourceExtensions.GetLocalized("SubsetDefinitionForColumns");
            }
            else if (rtAxisType == AxisType.Rows)
            {
                this.Header = ResourceExtensions.GetLocalized("SubsetDefinitionForRows");
            }

            if (slicers == null)
            {
                this.Header = ResourceExtensions.GetLocalized("SubsetDefinition");
            }

            if (!isSlicerMode)
            {
                bool nix = true;
                if (tabControl1.Items.Count > 0)
                {
                    for (int i = 0; i < tabControl1.Items.Count; i++)
                    {
                        SubsetLevelControl panelLC = subsetPanel(i);
                        if (panelLC?.SelectedDim != null)
                        {
                            nix = false;
                            // The first index is preceded by a space and later ones by a comma.
                            // For example, dims Year and Region on tabs 0 and 1 give "<base>
                            // 'Year', 'Region'".
                            this.Header += (i > 0 ? ", " : " ") + "'" + panelLC.SelectedDim.Caption + "'";
                        }
                    }
                }

                // nix stays true only when no panel has a selected dim. The header then falls back
                // to the axis dim list, and after that to the first subset's dim caption, which is
                // appended without quotes.
                if (nix)
                {
                    // Any axis other than Columns reads RowDims here.
                    StarDims actDims = rtAxisType == AxisType.Columns ? ColDims : RowDims;
                    if (actDims?.Count > 0)
                    {
                        for (int i = 0; i < actDims.Count; i++)
                        {
                            StarDim dim = actDims[i];
                            if (dim != null)
                            {
                                this.Header += (i > 0 ? ", " : " ") + "'" + dim.Caption + "'";
                            }
                        }
                    }
                    else if (seletedStarDimSubsets?.Subsets[0]?.Dim?.Caption != null)
                    {
                        this.Header += " " + seletedStarDimSubsets.Subsets[0].Dim?.Caption;
                        return;
                    }
                }
            }
            else
            {
                // This is null if SetTitleFromExtern was never called.
                this.Header = rtHeaderFromExtern;
            }
        }

        /// <summary>
        /// Loads metadata for each dim and copies the loaded Elements back onto the original dim
        /// object, so callers' references see them. A null or empty list does nothing.
        /// </summary>
        private async Task GetAllElementsAllDims(StarDims pmDimsIn)
        {
            if (pmDimsIn != null && pmDimsIn.Count > 0)
            {
                foreach (StarDim lcIStarDim in pmDimsIn)
                {
                    var dimTemp = await _starHelper.AssureMetaData(lcIStarDim);
                    lcIStarDim.Elements = dimTemp.Elements;
                }
            }
        }

        /// <summary>
        /// For each column subset the dim is resolved in this order: the subset's Dim, then a
        /// lookup by its DimId, then the DimId of its first element. The last case stores the
        /// resolved id and dim on the subset itself. A dim found this way is completed through
        /// AssureMetaData before it is added to ColDims.
        /// </summary>
        private async Task InitializeColDims(AllPowerResult allPowerResult)
        {
            foreach (StarDimSubset starDimSubset in allPowerResult.TempDataSource.ColSubsets.Subsets)
            {
                StarDim starDim = starDimSubset.Dim;
                if (starDim == null)
                {
                    if (starDimSubset.DimId != null)
                    {
                        starDim = _starHelper.GetDimFromDimId(starDimSubset.DimId);
                    }
                    else if (starDimSubset.SubsetElements?.FirstOrDefault()?.DimId != null)
                    {
                        var elem = starDimSubset.SubsetElements?.FirstOrDefault();
                        DimId dimId = elem?.DimId;
                        if (dimId != null)
                        {
                            starDimSubset.DimId = dimId;
                            starDimSubset.Dim = _starHelper.GetDimFromDimId(dimId);
                        }
                    }
                }

                if (starDim != null)
                {
                    // The object returned by AssureMetaData, not the subset's own dim, is what
                    // enters ColDims.
                    var dim = await _starHelper.AssureMetaData(starDim);
                    this.ColDims.Add(dim);

                    // The dim and all its views from the container's connector metadata join
                    // _allStarDims, skipping entries it already contains.
                    foreach (StarDim vorhDimLC in Unity.UnityContainerExtensions.Resolve<IWcfConnector>(CommonControlsStaticInstances.Container).ExtendedUserInfos.MetaData.Dims.GetDimAndViews(dim))
                    {
                        if (!_allStarDims.Contains(vorhDimLC))
                        {
                            _allStarDims.Add(vorhDimLC);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row-axis counterpart of InitializeColDims with the same resolution order, filling
        /// RowDims.
        /// </summary>
        private async Task InitializeRowDims(AllPowerResult allPowerResult)
        {
            foreach (StarDimSubset starDimSubset in allPowerResult.TempDataSource.RowSubsets.Subsets)
            {
                StarDim starDim = starDimSubset.Dim;
                if (starDim == null)
                {
                    if (starDimSubset.DimId != null)
                    {
                        starDim = _starHelper.GetDimFromDimId(starDimSubset.DimId);
                    }
                    else if (starDimSubset.SubsetElements?.FirstOrDefault()?.DimId != null)
                    {
                        DimId dimId = starDimSubset.SubsetElements?.FirstOrDefault()?.DimId;
                        if (dimId != null)
                        {
                            starDimSubset.DimId = dimId;
                            starDimSubset.Dim = _starHelper.GetDimFromDimId(dimId);
                        }
                    }
                }

                if (starDim != null)
                {
                    // As on the column axis, the metadata-completed object returned here is what
                    // enters RowDims.
                    var dim = await _starHelper.AssureMetaData(starDim);
                    this.RowDims.Add(dim);

                    foreach (StarDim vorhDimLC in Unity.UnityContainerExtensions.Resolve<IWcfConnector>(CommonControlsStaticInstances.Container).ExtendedUserInfos.MetaData.Dims.GetDimAndViews(dim))
                    {
                        if (!_allStarDims.Contains(vorhDimLC))
                        {
                            _allStarDims.Add(vorhDimLC);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets seletedStarDimSubsets to the axis's TempDataSource list by reference, not as a
        /// copy. For Slicer, or any other axis value, it uses a new list holding only pmStarSubset.
        /// </summary>
        private void InitializeSelectedStarDimSubsets(AllPowerResult allPowerResult, AxisType pmAxisType, StarDimSubset pmStarSubset = null)
        {
            StarDimSubsets result;
            if (pmAxisType == AxisType.Columns)
            {
                result = allPowerResult.TempDataSource.ColSubsets;
            }
            else if (pmAxisType == AxisType.Rows)
            {
                result = allPowerResult.TempDataSource.RowSubsets;
            }
            else
            {
                // Wir sind in der Slicer Mode
                result = new StarDimSubsets();
                result.Subsets.Add(pmStarSubset);
            }
            seletedStarDimSubsets = result;
        }

        /// <summary>
        /// Sets the add and delete buttons for the selected tab. Tab 0 never allows delete and
        /// allows add while level three is hidden. Tab 1 allows both only while level three is
        /// hidden, so level two cannot be removed while level three exists. Tab 2 allows only
        /// delete. With showForMultipleSlicers, add is always hidden. Moves made by drag-and-drop
        /// are ignored while inDrop is true.
        /// </summary>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs pmE)
        {
            if (!(sender is TabControl control) || inDrop)
            {
                return; // Sender or e is not about TabControl, just return
            }

            if (!(control.SelectedItem is TabItem))
            {
                return; // current selection is not about TabItem, just return
            }

            // The index is read from tabControl1, the dialog's only tab control, rather than from
            // the sender.
            int selectedIndex = tabControl1.SelectedIndex;
            switch (selectedIndex)
            {
                case 0:
                    DeleteLevelBtn.Visibility = Visibility.Hidden;
                    if (tiSubset3.Visibility == Visibility.Hidden)
                    {
                        AddLevelBtn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AddLevelBtn.Visibility = Visibility.Hidden;
                    }
                    break;

                case 1:
                    if (tiSubset3.Visibility == Visibility.Hidden)
                    {
                        DeleteLevelBtn.Visibility = Visibility.Visible;
                        AddLevelBtn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        DeleteLevelBtn.Visibility = Visibility.Hidden;
                        AddLevelBtn.Visibility = Visibility.Hidden;
                    }
                    break;

                case 2:
                    DeleteLevelBtn.Visibility = Visibility.Visible;
                    AddLevelBtn.Visibility = Visibility.Hidden;
                    break;

                default:
                    break;
            }

            if (showForMultipleSlicers)
            {
                AddLevelBtn.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Initial button state, matching the first tab being selected: delete is hidden, and add
        /// is hidden once there are three or more subsets. For example, two subsets leave add
        /// visible. With showForMultipleSlicers the add button is left as it was.
        /// </summary>
        private void SetButtonsVisibility()
        {
            DeleteLevelBtn.Visibility = Visibility.Hidden;

            if (!showForMultipleSlicers)
            {
                if (seletedStarDimSubsets.Subsets.Count > 2)
                {
                    AddLevelBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    AddLevelBtn.Visibility = Visibility.Visible;
                }
            }
        }

        #region Save&Load Subsets

        /// <summary>
        /// Opens the named-subset picker in an 800 by 600 dialog and blocks until it closes. On OK,
        /// the chosen subset's elements replace those of the highest visible level, and that
        /// level's panel is re-initialized.
        /// </summary>
        private async void LoadSubsetButton_Click(object sender, RoutedEventArgs e)
        {
            StarDimSubset starSubset = subsetPanel1.SelectedStarDimSubset;
            // Level three is checked before level two, since level two is always visible when
            // level three is, so with both visible the third level is the target.
            if (tiSubset3.Visibility == Visibility.Visible)
            {
                starSubset = subsetPanel3.SelectedStarDimSubset;
            }
            else if (tiSubset2.Visibility == Visibility.Visible)
            {
                starSubset = subsetPanel2.SelectedStarDimSubset;
            }

            var loadSubset = new SelectNamedSubsetControl();
            loadSubset.Init(starSubset);
            string acceptLC = ResourceExtensions.GetLocalized("AcceptChanges");
            string cancelLC = ResourceExtensions.GetLocalized("cancel");
            var dialogLC = _dialogHelper.ShowDialogWithResultAsync(loadSubset,
                acceptLC, cancelLC,
                800, 600, loadSubset.CanExecute).ConfigureAwait(true).GetAwaiter().GetResult();

            if (dialogLC == DialogResult.OK)
            {
                StarSubset selectedSubset = loadSubset.SelectedSubset;
                if (selectedSubset != null)
                {
                    // The list is cleared and refilled in place, so the same list object, which
                    // seletedStarDimSubsets may also hold, gets the loaded elements. It must not
                    // be null.
                    starSubset.SubsetElements.Clear();
                    if (selectedSubset.SubsetElements?.Count > 0)
                    {
                        foreach (StarSubsetElement subsetElement in selectedSubset.SubsetElements)
                        {
                            starSubset.SubsetElements.Add(subsetElement);
                        }
                    }

                    // InitDim takes the target level's dim even when that level is two or three.
                    InitDim = starSubset.Dim;

                    // The panel re-initialized is the one the subset was taken from above: the
                    // first level only when neither level two nor level three is visible.
                    if (tiSubset2.Visibility != Visibility.Visible && tiSubset3.Visibility != Visibility.Visible)
                    {
                        subsetPanel1.Init(this, _starCube, _queryHelper, showForMultipleSlicers,
                                          _starHelper, _allStarDims, starSubset, _allPowerResult,
                                          SlicerDimsToBeShown, rtAxisType);
                        _dispatcher.Run(SetButtonsVisibility);
                    }
                    else if (tiSubset3.Visibility == Visibility.Visible)
                    {
                        subsetPanel3.Init(this, _starCube, _queryHelper, showForMultipleSlicers,
                                          _starHelper, _allStarDims, starSubset, _allPowerResult,
                                          SlicerDimsToBeShown, rtAxisType);
                        _dispatcher.Run(SetButtonsVisibility);
                    }
                    else if (tiSubset2.Visibility == Visibility.Visible)
                    {
                        subsetPanel2.Init(this, _starCube, _queryHelper, showForMultipleSlicers,
                                          _starHelper, _allStarDims, starSubset, _allPowerResult,
                                          SlicerDimsToBeShown, rtAxisType);
                        _dispatcher.Run(SetButtonsVisibility);
                    }
                }
            }
        }

        /// <summary>
        /// Pulls the panels' data through GetStarDimSubsets first, then takes the subset of the
        /// highest visible level by its list index, 2 or 1. The save dialog supplies name, group
        /// and an optional subset to overwrite. An overwrite needs a yes answer before the subset
        /// is sent to the server.
        /// </summary>
        private async void SaveSubsetButton_Click(object sender, RoutedEventArgs e)
        {
            StarDimSubsets starSubsets = await GetStarDimSubsets();
            StarDimSubset starSubset = starSubsets.Subsets[0];

            if (tiSubset3.Visibility == Visibility.Visible)
            {
                starSubset = starSubsets.Subsets[2];
            }
            else if (tiSubset2.Visibility == Visibility.Visible)
            {
                starSubset = starSubsets.Subsets[1];
            }

            var saveSubset = new SaveNamedSubsetControl();
            saveSubset.Init(starSubset);

            var dialogLC = _dialogHelper.ShowDialogWithResultAsync(new DialogPar
            {
                Content = saveSubset,
                Width = 800,
                Height = 600,
                PrimaryButtonText = ResourceExtensions.GetLocalized("Save"),
                CancelButtonText = ResourceExtensions.GetLocalized("cancel"),
                CanResize = false,
                CanMaximize = false,
                CanExecuteOkFunc = saveSubset.CanExecute
            }).ConfigureAwait(true);

            // Blocks until the save dialog is closed.
            if (dialogLC.GetAwaiter().GetResult() == DialogResult.OK)
            {
                bool save = true;

                var nameToSaveForMsgLC = saveSubset.SubsetNameToSaveForMsg;

                var groupIdLC = saveSubset.UserGroupIdToSave;
                var groupToSaveLC = saveSubset.UserGroupCaptionToSave;
                var subsetToOverrideLC = saveSubset.SubsetToOverride;

                // Frage, ob Subset mit Gleichem Namen schon existiert und überschrieben werden soll
                if (saveSubset.DoOverrideSubset)
                {
                    // The localized question is formatted with the subset name as the first
                    // argument and the group caption as the second.
                    string overrideQuestionLC = string.Format(ResourceExtensions.GetLocalized("OverrideExistingSubsetForGroup"),
                    nameToSaveForMsgLC, groupToSaveLC);

                    var resultLC = _dialogHelper.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            DialogType = DialogType.Yes_No,
                            Content = overrideQuestionLC,
                            Width = 500, Height = 250,
                            CanResize = false, CanMaximize = false
                        }).ConfigureAwait(true).GetAwaiter().GetResult();

                    if (resultLC != DialogResult.Yes)
                    {
                        save = false;
                    }
                }

                if (save)
                {
                    // SaveSubsetToServer reads the elements from this field, not from its subset
                    // argument.
                    seletedSubsetElements = starSubset.SubsetElements;
                    StarAttributes lcAttributes = starSubset.SyreVoAttributes;
                    // Speichern der Subsets auf Server
                    SaveSubsetToServer(subsetToOverrideLC, groupIdLC, nameToSaveForMsgLC, lcAttributes, starSubset);
                }
            }
        }

        #region Subset Service Handling

        /// <summary>
        /// Shows the busy indicator for the call. It builds either a new subset named nameToSaveIn
        /// (NewSubset) or updates the one being overwritten (SaveSubset). It copies the dim id,
        /// allowed views, elements, attributes and group into it, wraps it as the only entry of a
        /// SaveStarLight list and sends the binary-serialized list through CallSaveStarLight. The
        /// result is reported in an info dialog.
        /// </summary>
        private async Task SaveSubsetToServer(StarSubset subsetToOverrideIn, string groupIdIn, string nameToSaveIn, StarAttributes attributesIn, StarDimSubset actualSelectedStarDimSubset)
        {
            IsBusy = true;

            var saveLightLC = new SaveStarLight();
            var subsetLC = subsetToOverrideIn;
            if (subsetLC == null)
            {
                subsetLC = new CalvoVia.MetaInfos.StarSubset();
                subsetLC.Caption = nameToSaveIn;
                subsetLC.SubsetCaption = nameToSaveIn;
                saveLightLC.SaveType = SaveStarLight.ESaveType.NewSubset;
            }
            else
            {
                saveLightLC.SaveType = SaveStarLight.ESaveType.SaveSubset;
            }

            // DimId is taken from the selected level's subset, and the allowed views from its Dim,
            // which must therefore be loaded.
            subsetLC.DimId = actualSelectedStarDimSubset.DimId;
            subsetLC.DimId.ViewId = actualSelectedStarDimSubset.DimId.ViewId;
            subsetLC.AllAllowedViews = actualSelectedStarDimSubset.Dim.AllAllowedViews;
            subsetLC.SubsetElements = seletedSubsetElements;
            subsetLC.SyreVoAttributes = attributesIn;
            subsetLC.GroupID = groupIdIn;

            var saveCheckLC = new List<SaveStarLight>();

            saveLightLC.Subset = subsetLC;
            saveLightLC.Name = nameToSaveIn;
            saveCheckLC.Add(saveLightLC);

            byte[] checkSaveBufferLC = CompressAndSerializer.Serialize(saveCheckLC, CompressAndSerializer.ESerializerType.Binary);

            ServerData resultLC = await _wcfConnector.CallSaveStarLight(checkSaveBufferLC);

            // These flags are set after the call, whatever the result, so they only affect the
            // local object.
            subsetLC.IsNewSubset = true;
            subsetLC.NewSubsetName = nameToSaveIn;

            // A non-Ok result is shown together with the name of the server result value.
            if (resultLC.ServerResult != EServerResult.Ok)
            {
                string errorMsgLC = string.Format("{0} (ServerResult: {1})", ResourceExtensions.GetLocalized("SubsetNoSaved"), CalvoVia.Functions.EnumUtils.FirstName(resultLC.ServerResult));
                _dialogHelper.ShowInfoDialogAsync(errorMsgLC, "OK", "LANRAVAN.starlight+", 500, 300, false);
            }
            else
            {
                if (!string.IsNullOrEmpty(resultLC.StringResult))
                {
                    // The returned string, with every "!" removed, becomes the SubsetID. If
                    // nothing remains, for example when the string was "!!", the save is reported
                    // as failed.
                    subsetLC.SubsetID = resultLC.StringResult.Replace("!", "");
                    if (!string.IsNullOrEmpty(subsetLC.SubsetID))
                    {
                        _dialogHelper.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("SubsetSaved"), "OK", "LANRAVAN.starlight+", 500, 200, false);

                        // Only a newly created subset is added to the local metadata list. An
                        // overwritten one is the existing object, which was modified above.
                        if (subsetToOverrideIn == null) // Subset neu anlegen
                        {
                            _wcfConnector.ExtendedUserInfos.MetaData.Subsets.Add(subsetLC);
                        }
                    }
                    else
                    {
                        _dialogHelper.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("SubsetNoSaved"), "OK", "LANRAVAN.starlight+", 500, 300, false);
                    }
                }
                else
                {
                    // This branch is reached with an empty StringResult, so the message shows
                    // nothing after the colon.
                    string errorMsgLC = string.Format("{0} (ServerStringResult: {1})", ResourceExtensions.GetLocalized("SubsetNoSaved"), resultLC.StringResult);
                    _dialogHelper.ShowInfoDialogAsync(errorMsgLC, "OK", "LANRAVAN.starlight+", 500, 300, false);
                }
            }
            IsBusy = false;
        }

        #endregion

        #endregion

        #region drag and drop tab item

        /// <summary>
        /// Starts a drag when the mouse moves over a tab with the left button pressed, using the
        /// tab itself as the drag data.
        /// </summary>
        private void TabItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            TabItem tabItemLC = e.Source as TabItem;
            if (tabItemLC == null)
            {
                return;
            }

            if (Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
            {
                DragDrop.DoDragDrop(tabItemLC, tabItemLC, DragDropEffects.All);
            }
        }

        /// <summary>
        /// Moves the dragged tab to the position of the tab it is dropped on. Level accessors are
        /// positional, so level numbers follow the new order. For example, dropping level three's
        /// tab on level one's turns [1, 2, 3] into [3, 1, 2], and tiSubset1 is then the former
        /// third tab.
        /// </summary>
        private void TabItem_Drop(object sender, DragEventArgs e)
        {
            TabItem tabItemLCCurrent = e.Source as TabItem;

            if (tabItemLCCurrent != null)
            {
                if (!(e.Data.GetData(typeof(TabItem)) is TabItem sourceTabItemLC))
                {
                    return;
                }

                if (tabItemLCCurrent.Equals(sourceTabItemLC))
                {
                    return;
                }

                if (!(tabItemLCCurrent.Parent is TabControl tabControlLC))
                {
                    return;
                }

                // The index is taken before removal. When the source sits before the target, the
                // removal shifts the target down by one, so the source lands after it. For
                // example, source at 0 and target at 2 gives [t1, t2, source].
                int currentIndexLC = tabControlLC.Items.IndexOf(tabItemLCCurrent);
                // The removal and insertion change the selection; inDrop makes
                // Selector_OnSelectionChanged skip those intermediate changes.
                inDrop = true;
                tabControlLC.Items.Remove(sourceTabItemLC);
                tabControlLC.Items.Insert(currentIndexLC, sourceTabItemLC);
                inDrop = false;

                FillDialogControls();
                // Selecting after inDrop is cleared lets Selector_OnSelectionChanged update the
                // buttons for the moved tab's new position.
                sourceTabItemLC.IsSelected = true;
            }
        }

        #endregion drag and drop tab item
    }
}
