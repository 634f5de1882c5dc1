/*
 * Hosts an element selector and a subset designer, both declared in XAML, and coordinates them so
 * a user can pick a dimension and assemble a subset of its elements. Init stores the cube, helpers
 * and an optional existing subset, then initializes both children through the dispatcher, either
 * empty or preloaded from the subset's first element and its dimension. A change of dimension
 * comes from the selection dialog in SelectDim or from the selector's event, and goes through
 * ChangeDimension and ChangeDim. Those fetch missing elements off the UI thread, and
 * ChangeViewAfterGetElements then rebuilds the designer and the parent dialog's slicer dimensions.
 * GetData copies the designer's elements, attributes and queries into the selected subset.
 * Services are resolved lazily from a shared container, and Dispose detaches the double-click
 * handler and disposes both children.
 */
#region using

using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Syncfusion.UI.Xaml.Grid;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Syncfusion.UI.Xaml.TreeGrid;
using Unity;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

#endregion

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    ///     Interaction logic for SubsetLevelControl.xaml
    /// </summary>
    public partial class SubsetLevelControl : UserControl, IDisposable, ISubsetLevelControl
    {
        #region Fields

        /// <summary>
        /// Wraps IntPtr.Zero with ownsHandle set to true; within this class it is only disposed, in
        /// Dispose(bool).
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Attached string property with default "0". GetSubsetLevel reads it on the dispatcher and
        /// SelectDim parses it as an integer, so a non-numeric value gives level 0 there.
        /// </summary>
        [NonSerialized]
        public static readonly DependencyProperty SubsetLevelProperty = DependencyProperty.RegisterAttached(
            "SubsetLevel", typeof(string), typeof(SubsetLevelControl), new PropertyMetadata("0"));

        /// <summary>
        /// Backing fields for the lazily resolved services; each stays null until its property is
        /// first read.
        /// </summary>
        private IDialogService _dialogService;
        /// <summary>
        /// GetSubsetLevel, GetShowOpenSelectViewButton and the worker callback in ChangeDim read
        /// this field directly rather than the property, so it must already have been filled by a
        /// read of _DispatcherHelper. Init reads the property before its own calls into them.
        /// </summary>
        private IDispatcherHelper _dispatcherHelper;

        /// <summary>
        /// Set by Init; supplies the document objects, the slicer dimensions to show and the reset
        /// callback used after a failed dimension selection.
        /// </summary>
        private ISubsetDialog _parentDialog;
        private IStarNavigationUtilitiesWrapper _starNavigationUtilitiesWrapper;
        private IWcfConnector _wcfConnector;

        private StarDims rtAllStarDims;
        private IQueryHelper rtQueryHelper;
        private StarCube rtStarCube;
        private IStarHelper rtStarHelper;
        /// <summary>
        /// The subset being edited. Init takes the caller's instance, ChangeViewAfterGetElements
        /// replaces it with one built from the new dimension, and GetData writes the designer's
        /// results into it.
        /// </summary>
        private StarDimSubset selectedStarDimSubset;
        /// <summary>
        /// Filled only by GetData from the designer.
        /// </summary>
        private List<StarSubsetElement> seletedSubsetElements;

        /// <summary>
        /// Init stores it, and SelectDim and ChangeViewAfterGetElements read its StarDataset, so
        /// Init needs a non-null result.
        /// </summary>
        private AllPowerResult _allPowerResult;
        private AxisType _axisType;
        private IWcfServerFunctions _wcfServerFunctions;
        /// <summary>
        /// Set once Dispose(bool) has run, so later Dispose calls return at once.
        /// </summary>
        private bool rtDisposed;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SubsetLevelControl" /> class.
        /// </summary>
        public SubsetLevelControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     The dispatcher helper.
        /// </summary>
        public IDispatcherHelper _DispatcherHelper
        {
            get
            {
                // Resolved from the shared container on first read and cached for later reads; the
                // dialog service and the other service properties below work the same way.
                if (this._dispatcherHelper == null)
                {
                    this._dispatcherHelper = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
                }

                return this._dispatcherHelper;
            }
        }

        private IDialogService _DialogService
        {
            get
            {
                if (this._dialogService == null)
                {
                    this._dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
                }

                return this._dialogService;
            }
        }

        /// <summary>
        ///     The star navigation utilities wrapper.
        /// </summary>
        public IStarNavigationUtilitiesWrapper _StarNavigationUtilitiesWrapper
        {
            get
            {
                if (this._starNavigationUtilitiesWrapper == null)
                {
                    this._starNavigationUtilitiesWrapper = CommonControlsStaticInstances.Container.Resolve<IStarNavigationUtilitiesWrapper>();
                }

                return this._starNavigationUtilitiesWrapper;
            }
        }

        /// <summary>
        ///     The wcf service.
        /// </summary>
        public IWcfConnector _WcfConnector
        {
            get
            {
                if (this._wcfConnector == null)
                {
                    this._wcfConnector = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>();
                }

                return this._wcfConnector;
            }
        }

        /// <summary>
        ///     The wcf service.
        /// </summary>
        public IWcfServerFunctions _WcfServerFunctions
        {
            get
            {
                if (this._wcfServerFunctions == null)
                {
                    this._wcfServerFunctions = CommonControlsStaticInstances.Container.Resolve<IWcfServerFunctions>();
                }

                return this._wcfServerFunctions;
            }
        }

        /// <summary>
        ///     der Subsets anhand der Bis-Attribute
        /// </summary>
        public StarDimSubset ResolvedStarDimSubset => this.CtlSubsetElementsDesigner.ResolvedStarDimSubset;

        /// <summary>
        ///     Der aktuell aktive Star Dimension
        /// </summary>
        public StarDim SelectedDim { get; set; }

        /// <summary>
        ///     gibt den aktuell selektierten StarDimSubset zurück
        /// </summary>
        public StarDimSubset SelectedStarDimSubset => this.selectedStarDimSubset;

        /// <summary>
        ///     Information über den aktuell selektierten StarDimSubset
        /// </summary>
        public List<StarSubsetElement> SeletedSubsetElements => this.seletedSubsetElements;

        /// <summary>
        ///     The subset elements.
        /// </summary>
        public List<StarSubsetElement> subsetElements { get; set; }

        /// <summary>
        ///     The subset level.
        /// </summary>
        public string SubsetLevel
        {
            get
            {
                // Dependency property access belongs to the control's own thread, so code that may
                // run elsewhere goes through GetSubsetLevel instead.
                return (string)this.GetValue(SubsetLevelProperty);
            }

            set
            {
                this.SetValue(SubsetLevelProperty, value);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Function for getting the information from the specific control.
        /// </summary>
        /// <returns>True if all data is correct and without conflicts.</returns>
        public bool GetData()
        {
            // The designer's own check decides the return value; the copying below happens whether
            // or not it reported success.
            var result = this.CtlSubsetElementsDesigner.GetData();
            this.seletedSubsetElements = this.CtlSubsetElementsDesigner.SeletedSubsetElements;

            // With no subset from Init or SetSelectedStarDimSubset a fresh one is created, so from
            // here on the subset is not null; a subset created here gets no dimension from this
            // method.
            if (this.selectedStarDimSubset == null)
                this.selectedStarDimSubset = new StarDimSubset();
            
            if (this.selectedStarDimSubset != null)
            {
                this.selectedStarDimSubset.SubsetElements = this.seletedSubsetElements;

                // Attributes and queries are likewise taken from the designer, overwriting
                // whatever the subset held before.
                this.selectedStarDimSubset.SyreVoAttributes = this.CtlSubsetElementsDesigner.GetStarAttributes();

                StarQuerys starQuerys = null;

                starQuerys = this.CtlSubsetElementsDesigner.GetStarQuerys();

                this.selectedStarDimSubset.Queries = starQuerys;
            }

            return result;
        }

        /// <summary>
        ///     Initialized the settings for the element and subset selection.
        /// </summary>
        /// <param name="parentDialog">
        ///     The parent Dialog.
        /// </param>
        /// <param name="pmStarCube">
        ///     The given StarCube.
        /// </param>
        /// <param name="pmQueryHelper">
        ///     The query helper.
        /// </param>
        /// <param name="showForMultipleSlicersIn">
        ///     The show For MultipleSlicers In.
        /// </param>
        /// <param name="pmStarHelper">
        ///     The star helper.
        /// </param>
        /// <param name="pmAllStarDims">
        ///     All available StarDims of cube. For Dialog they are used as Tab color
        /// </param>
        /// <param name="pmStarDimSubset">
        ///     Optional; An existing StarDimSubset.
        /// </param>
        /// <param name="allPowerResult">
        ///     The current AllPowerResult for the params in the grid. Only needed if AxisType=Filter.
        /// </param>
        /// <param name="slicerDimsToBeShown">
        ///     DimSelect-Dropdown
        /// </param>
        /// <param name="axisType">
        ///     hide buttons for the Filter axis
        /// </param>
        /// <param name="isFromRuntime">
        ///     hide buttons for the Filter runtime
        /// </param>
        /// <param name="isEditMode">
        ///     Edit Mode
        /// </param>
        /// <param name="starSubsetExtension">
        ///     Subsetextension
        /// </param>
        public void Init(
            ISubsetDialog parentDialog,
            StarCube pmStarCube,
            IQueryHelper pmQueryHelper,
            bool showForMultipleSlicersIn,
            IStarHelper pmStarHelper,
            StarDims pmAllStarDims,
            StarDimSubset pmStarDimSubset,
            AllPowerResult allPowerResult,
            StarDims slicerDimsToBeShown,
            AxisType axisType,
            bool isFromRuntime = false,
            bool isEditMode = false,
            object starSubsetExtension = null)
        {
            try
            {
                // All arguments are stored before any child initialization, because the dispatcher
                // callbacks and later methods read these fields.
                this._parentDialog = parentDialog;

                this.rtStarCube = pmStarCube;
                this.rtQueryHelper = pmQueryHelper;
                this.rtStarHelper = pmStarHelper;
                this.rtAllStarDims = pmAllStarDims;
                this._allPowerResult = allPowerResult;
                this.selectedStarDimSubset = pmStarDimSubset;
                this._axisType = axisType;

                // A null subset, or one with a null or empty element list, takes the new-subset
                // path; only a subset with at least one element reaches the edit branch.
                if (pmStarDimSubset?.SubsetElements == null || pmStarDimSubset?.SubsetElements.Count == 0)
                {
                    //Init
                    // ReSharper disable once LocalizableElement
                    this._DispatcherHelper.Run(()
                        => this.CtlSubsetElementSelector.Init(
                            this.rtStarCube,
                            pmStarDimSubset?.Dim,
                            slicerDimsToBeShown,
                            this.GetSubsetLevel(),
                            this.GetShowOpenSelectViewButton()));
                    // The element tree gets the subset's dimension, which is null when no subset
                    // was passed.
                    this._DispatcherHelper.Run(()
                        => this.CtlSubsetElementSelector.ElementTreeControl.Init(
                            this.rtStarCube,
                            pmStarDimSubset?.Dim,
                            this.rtStarHelper));
                    // The designer starts with empty elements, attributes and queries. The slicers
                    // come from the allPowerResult argument, so a null result throws here and is
                    // logged by the catch below.
                    this._DispatcherHelper.Run(()
                        => this.CtlSubsetElementsDesigner.Init(
                            this.rtStarCube,
                            this.rtStarHelper,
                            pmStarDimSubset?.Dim,
                            new List<StarSubsetElement>(),
                            new StarAttributes(),
                            new StarQuerys(),
                            showForMultipleSlicersIn,
                            allPowerResult.StarDataset.Slicers,
                            this._axisType,
                            isFromRuntime
                            )
                        
                        );
                    // Links the designer to the parent's document objects and to the selector once
                    // the selector has been initialized.
                    this._DispatcherHelper.Run(() =>
                        {
                            this.CtlSubsetElementsDesigner.DocumentStarObj = this._parentDialog.DocumentStarObj;
                            this.CtlSubsetElementsDesigner.DocumentAllPowerResult = this._parentDialog.AllPowerResult;
                            this.CtlSubsetElementsDesigner.subsetElementSelectorControl =
                                this.CtlSubsetElementSelector;
                        });
                }
                else
                {
                    //edit mode
                    {
                        // Repairs the first element when only its id was stored. The dimension is
                        // resolved from DimId if it is missing, then the element is looked up by
                        // ElementId in that dimension.
                        if (pmStarDimSubset.SubsetElements.Count > 0
                            && pmStarDimSubset.SubsetElements[0].Element == null)
                        {
                            if (pmStarDimSubset.Dim == null)
                            {
                                pmStarDimSubset.Dim = this.rtStarHelper.GetDimFromDimId(pmStarDimSubset.DimId, true);
                            }

                            pmStarDimSubset.SubsetElements[0].Element =
                                pmStarDimSubset.Dim.GetElementById(pmStarDimSubset.SubsetElements[0].ElementId);
                        }

                        // If the lookup found nothing, an empty StarElement takes its place so the
                        // dimension assignment below has an object to work on.
                        if (pmStarDimSubset.SubsetElements[0].Element == null)
                        {
                            pmStarDimSubset.SubsetElements[0].Element = new StarElement();
                        }

                        // The element's dimension falls back first to the subset's dimension and
                        // then to a lookup by the element's own DimId.
                        if (pmStarDimSubset.SubsetElements[0].Element.Dim == null)
                        {
                            if (pmStarDimSubset.Dim != null)
                            {
                                pmStarDimSubset.SubsetElements[0].Element.Dim = pmStarDimSubset.Dim;
                            }
                            else
                            {
                                pmStarDimSubset.SubsetElements[0].Element.Dim = this.rtStarHelper.GetDimFromDimId(pmStarDimSubset.SubsetElements[0].DimId, true);
                            }
                        }

                        // In this branch the tree is initialized with the first element rather
                        // than with a dimension.
                        this._DispatcherHelper.Run(()
                            => this.CtlSubsetElementSelector.ElementTreeControl.Init(
                                this.rtStarCube,
                                pmStarDimSubset.SubsetElements[0].Element,
                                this.rtStarHelper));

                        // The first element's dimension decides SelectedDim and the dimension
                        // given to both children.
                        StarDim dim = pmStarDimSubset.SubsetElements[0].Element.Dim;
                        this.SelectedDim = dim;

                        // ReSharper disable once LocalizableElement
                        this._DispatcherHelper.Run(() => this.CtlSubsetElementSelector.Init(this.rtStarCube, dim, slicerDimsToBeShown, this.GetSubsetLevel(), this.GetShowOpenSelectViewButton()));
                        // Unlike the new-subset path, the designer receives the stored elements,
                        // attributes and queries plus the edit flag and the extension. The
                        // extension is cast to StarSubsetExtension, so a non-null object of
                        // another type throws and is logged.
                        this._DispatcherHelper.Run(()
                            => this.CtlSubsetElementsDesigner.Init(
                                this.rtStarCube,
                                this.rtStarHelper,
                                dim,
                                pmStarDimSubset.SubsetElements,
                                pmStarDimSubset.SyreVoAttributes,
                                pmStarDimSubset.Queries,
                                showForMultipleSlicersIn,
                                allPowerResult.StarDataset.Slicers,
                                this._axisType,
                                isFromRuntime,
                                isEditMode,
                                (StarSubsetExtension) starSubsetExtension));
                        this._DispatcherHelper.Run(() =>
                            {
                                this.CtlSubsetElementsDesigner.DocumentStarObj = this._parentDialog.DocumentStarObj;
                                this.CtlSubsetElementsDesigner.DocumentAllPowerResult = this._parentDialog.AllPowerResult;
                                this.CtlSubsetElementsDesigner.subsetElementSelectorControl =
                                    this.CtlSubsetElementSelector;
                                // Outside runtime, an empty designer is seeded with the
                                // dimension's first non-abstract element. If StarSubsetElements is
                                // null, the null-conditional Count does not equal 0 and nothing is
                                // appended.
                                if (!isFromRuntime)
                                {
                                    var firstElement = dim.FirstNonAbstractElement;
                                    if (firstElement != null && !this.CtlSubsetElementsDesigner.ContainsStarElement(firstElement))
                                    {
                                        if (this.CtlSubsetElementsDesigner.StarSubsetElements?.Count == 0)
                                        {
                                            this.CtlSubsetElementsDesigner.Append(firstElement);
                                        }
                                    }
                                }
                            });
                    }
                }
                // Removing the handler before adding it keeps a single subscription from this
                // control when Init runs more than once.
                this.CtlSubsetElementSelector.ElementTreeControl.OnSelectedElementDoubleClicked -= this.ElementTreeControlOnOnSelectedElementDoubleClicked;
                this.CtlSubsetElementSelector.ElementTreeControl.OnSelectedElementDoubleClicked += this.ElementTreeControlOnOnSelectedElementDoubleClicked;
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and the control stays as far as it got before the
                // exception.
                Logger.LogError("SubsetLevelControl Init exception=" + ex.Message);
            }
        }

        /// <summary>
        /// dimension selection from cubedimensions only
        /// </summary>
        public async void SelectDim()
        {
            // Does nothing until Init has set the parent dialog.
            if (this._parentDialog != null)
            {
                //Localizing
                string okButton = "Select".GetLocalized();
                string cancelButton = "cancel".GetLocalized();
                // The cube for the dialog is derived from the stored result's dataset and the
                // user's metadata, not from the cube passed to Init.
                var extUserInfo = CommonControlsStaticInstances.Container.Resolve<IWcfConnector>()
                    .ExtendedUserInfos;
                var docstarcube =
                    this._StarNavigationUtilitiesWrapper.GetActStarCube(this._allPowerResult.StarDataset,
                        extUserInfo.MetaData);
                // A failed parse leaves the level at 0.
                int.TryParse(this.GetSubsetLevel(), out var iWerkerstufe);
                // The first slicer dimension to show is passed as the preselected one, or null if
                // the list is empty.
                var dimSelectDialog = new DimSelectDialogView(
                    docstarcube,
                    this._parentDialog.SlicerDimsToBeShown,
                    this._parentDialog.SlicerDimsToBeShown.FirstOrDefault(),
                    iWerkerstufe);
                // The dialog is shown with an empty title, 400 and 500 as its size arguments, and
                // CanExecuteOkFunc governing the OK button.
                if (await this._DialogService.ShowDialogWithResultAsync(dimSelectDialog, "", okButton, cancelButton, 400, 500,
                        dimSelectDialog.CanExecuteOkFunc) == DialogResult.OK)
                {
                    // Only confirmed data switches the dimension; a failed GetData and a cancel
                    // both ask the parent dialog to reset.
                    if (dimSelectDialog.GetData())
                    {
                        // The full caption is shown here; ChangeViewAfterGetElements may shorten a
                        // long caption once the new view is built.
                        this.CtlSubsetElementSelector.ViewModel.CurrentViewSelectionText =
                            dimSelectDialog.SelectedDim.Caption;
                        this.CtlSubsetElementSelector.ViewModel.CurrentViewSelectionTextToolTip =
                            dimSelectDialog.SelectedDim.Caption;
                        this.ChangeDimension(dimSelectDialog.SelectedDim);
                    }
                    else
                    {
                        this._parentDialog.ResetWhenDimselectFailure();
                    }
                }
                else
                {
                    // Abbruch der Dimensionsänderung
                    this._parentDialog.ResetWhenDimselectFailure();
                }
            }
        }

        internal StarDim GetActualDim()
        {
            // Reads the dimension of the selected subset, or returns null when no subset is set;
            // SelectedDim is not consulted.
            StarDim returnValue = null;

            if (this.selectedStarDimSubset != null)
            {
                returnValue = this.selectedStarDimSubset.Dim;
            }

            return returnValue;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     handles the click on the add element button
        /// </summary>
        /// <param name="pmSender">
        ///     The pm sender.
        /// </param>
        /// <param name="pmE">
        ///     The pm e.
        /// </param>
        private void AddStarElementBtnClick(object pmSender, RoutedEventArgs pmE)
        {
            // An empty selection returns before touching the designer.
            if (this.CtlSubsetElementSelector.ElementTreeControl.TreeGrid.SelectedItems.Count == 0)
            {
                return;
            }

            // Each selected row's element is passed to Append, then the tree selection is cleared.
            foreach (ElementTreeGridRow treeNode in this.CtlSubsetElementSelector.ElementTreeControl.TreeGrid.SelectedItems)
            {
                this.CtlSubsetElementsDesigner.Append(treeNode.StarElement);
            }

            this.CtlSubsetElementSelector.ElementTreeControl.ClearSelection();
        }

        private void ChangeDim(StarDim dimIn)
        {
            var resultdim = dimIn;
            // A null dimension leaves everything unchanged.
            if (dimIn != null)
            {
                // A dimension without loaded elements is filled on a thread-pool thread so the UI
                // does not wait for the server call; the result is handed back through the
                // dispatcher.
                if (dimIn.Elements == null)
                {
                    ThreadPool.QueueUserWorkItem(delegate
                    {
                        var sliceValue = new PresItemInfos
                                             {
                                                 DimId = dimIn.DimId.Clone(),
                                                 ItemSource = PresItemInfos.EItemSource.ProjectDimensionViews
                                             };
                        // The request uses SelectedDim, which ChangeDimension set to dimIn just
                        // before, together with a clone of dimIn's id and the project dimension
                        // views source.
                        resultdim = this._WcfServerFunctions.CallGetElements(this.SelectedDim, sliceValue);
                        this._dispatcherHelper.Run(() => { this.ChangeViewAfterGetElements(resultdim); });
                    });
                }
                else
                {
                    this.ChangeViewAfterGetElements(dimIn);
                }
            }
        }

        private void ChangeDimension(StarDim dim)
        {
            // SelectedDim is set first because ChangeDim's background request reads it.
            this.SelectedDim = dim;
            this.ChangeDim(this.SelectedDim);
            this._DispatcherHelper.Run(() =>
            {
                // On the UI thread the designer is cleared, the selector is reinitialized for the
                // new dimension, and the first non-abstract element is appended if there is one.
                this.ElementTreeControlSelectedViewChanged();
                this.CtlSubsetElementSelector.Init(this.rtStarCube, dim, this.rtStarHelper);
                if (dim?.FirstNonAbstractElement != null)
                {
                    this.CtlSubsetElementsDesigner.Append(dim.FirstNonAbstractElement);
                }
            });
        }

        private void ChangeViewAfterGetElements(StarDim dimIn)
        {
            if (dimIn != null)
            {
                // The new subset is built from the dimension's view and replaces the selected one;
                // the parent dialog then refreshes its dimensions.
                var subset = StaticSubsetHelper.CreateDimSubsetFromView(dimIn);

                this.selectedStarDimSubset = subset;

                this.SelectedDim = dimIn;

                this._parentDialog.RefreshDims();



                // Sized to one slot per shown slicer dimension; each dimension fills at most one
                // slot, so indexslicers never exceeds the length. A dimension that has no matching
                // old slicer and no elements leaves its slot unfilled, so slot i always belongs to
                // dimension i.
                var newslicers = new StarElement[this._parentDialog.SlicerDimsToBeShown.Count];
                var indexslicers = 0;
                // cube bleibt wie es ist und slicer wird jetzt aber wie im Datenblatt bestimmt
                var oldslicers = this._allPowerResult.StarDataset.Slicers;
                // For each shown dimension the old slicers are scanned. The first slicer whose
                // dimension id equals the shown one, ignoring the view, fills the slot and ends
                // the scan.
                foreach (var dim in this._parentDialog.SlicerDimsToBeShown)
                {
                    var isIncluded = false;
                    foreach (var elementStar in oldslicers)
                    {
                        if (elementStar.Dim.DimId.EqualsWoView(dim.DimId))
                        {
                            isIncluded = true;
                        }

                        if (isIncluded)
                        {
                            newslicers[indexslicers] = elementStar;
                            indexslicers++;
                            break;
                        }
                    }

                    // Without a matching slicer the dimension's first element is used; with no
                    // elements the slot stays null but the index still advances. Example: shown
                    // dimensions A, B and C, where the old slicers hold an element of B under
                    // another view, A has elements and C has none, give slots A's first element,
                    // the old B slicer and null.
                    if (!isIncluded && dim.Elements != null && dim.Elements.Count > 0)
                    {
                        newslicers[indexslicers] = dim.Elements[0];
                        indexslicers++;
                    }
                    else if (!isIncluded)
                    {
                        indexslicers++;
                    }
                }

                // Null slots are skipped, so a dimension with neither a match nor elements keeps
                // its entry in SlicerDimsToBeShown. Filled slots overwrite by position, which
                // matches the source dimension.
                for (int i = 0; i < newslicers.Length; i++)
                {
                    if (newslicers[i] != null)
                    {
                        // In that example entry 1 becomes the old slicer's dimension, which may
                        // carry another view than the B shown before. Entry 0 becomes the Dim of
                        // A's first element, and entry 2 is left as it was.
                        this._parentDialog.SlicerDimsToBeShown[i] = newslicers[i].Dim;
                    }
                }

                // The designer restarts empty for the new dimension, with the rebuilt slot array,
                // null slots included, as its slicers.
                this.CtlSubsetElementsDesigner.Init(
                    this.rtStarCube,
                    this.rtStarHelper,
                    subset.Dim,
                    new List<StarSubsetElement>(),
                    new StarAttributes(),
                    new StarQuerys(),
                    false,
                    newslicers,
                    this._axisType);
                this.CtlSubsetElementsDesigner.DocumentStarObj = this._parentDialog.DocumentStarObj;
                this.CtlSubsetElementsDesigner.DocumentAllPowerResult = this._parentDialog.AllPowerResult;
                this.CtlSubsetElementsDesigner.subsetElementSelectorControl = this.CtlSubsetElementSelector;
                // The tooltip always keeps the full caption.
                this.CtlSubsetElementSelector.ViewModel.CurrentViewSelectionText = this.SelectedDim.Caption;
                this.CtlSubsetElementSelector.ViewModel.CurrentViewSelectionTextToolTip = this.SelectedDim.Caption;
                // Name in die Visuelle myView schreiben
                if (this.SelectedDim.Caption.Length >= 35)
                {
                    // Captions of 35 characters or more are cut to 32 plus "...", 35 in total. A
                    // 40-character caption shows its first 32 characters and the ellipsis, while a
                    // 34-character caption is shown whole.
                    var names = this.SelectedDim.Caption.Substring(0, 32);
                    this.CtlSubsetElementSelector.ViewModel.CurrentViewSelectionText = names + "...";
                }
            }
            else
            {
                // A null dimension blanks the selector's text and tooltip.
                this.CtlSubsetElementSelector.ViewModel.CurrentViewSelectionText = "";
                this.CtlSubsetElementSelector.ViewModel.CurrentViewSelectionTextToolTip = "";
            }
        }

        public void HideElementsForUltimateDesigner()
        {
        }

        private void CheckDim(StarDim stardim)
        {
            // When the dimension has no master id, one is taken from the first element's id up to
            // the first dot. For example "M.E1" gives "M", while an id without a dot leaves the
            // master id empty.
            if (stardim != null && stardim.Elements != null
                && string.IsNullOrEmpty(stardim.DimId.MasterId) && stardim.Elements.Count > 0)
            {
                string[] split = stardim.Elements[0].ID.Split('.');
                if (split.Length > 1)
                {
                    stardim.DimId.MasterId = split[0];
                }
            }

            // Consecutive elements that share a parent id reuse the parent found for the previous
            // one, so the lookup in the metadata dimensions runs only when the parent id changes.
            StarElement prevElement = null;
            var prevId = "";
            var tempIndex = 0;
            if (stardim.Elements != null)
            {
                var stardims = this._WcfConnector.ExtendedUserInfos.MetaData.Dims;
                foreach (var element in stardim.Elements)
                {
                    // Each element gets its position in the list as a temporary index and a back
                    // reference to this dimension.
                    element.ElementTempIndex = tempIndex;
                    element.Dim = stardim;
                    if (element.ParentID != null)
                    {
                        if (element.ParentID == prevId)
                        {
                            element.Parent = prevElement;
                        }
                        else
                        {


                            element.Parent = stardims.GetElementByID(stardim, element.ParentID);
                            prevElement = element.Parent;
                            prevId = element.ParentID;
                        }
                    }

                    {
                        // Captions are replaced only for a language index above 0, and
                        // GetMenCaption then picks the localized caption when one exists.
                        if (ProjectGloableSettings.LanguageIndex > 0)
                        {
                            element.Caption = this.GetMenCaption(element);
                        }
                    }

                    tempIndex++;
                }
            }
        }

        private void CtlSubsetElementsDesigner_OnButtonDeleteEnabledChanged(object pmSender, bool pmE)
        {
        }

        private void CtlSubsetElementSelector_OnDimensionsChanged(object sender, SelectedStarDimEventArgs e)
        {
            this.ChangeDimension(e.SelectedStarDim);
        }

        /// <summary>
        ///     handles the deletion of star elelemnts
        /// </summary>
        /// <param name="pmSender">
        ///     The pm sender.
        /// </param>
        /// <param name="pmE">
        ///     The pm e.
        /// </param>
        private void DeleteStarElementBtnClick(object pmSender, RoutedEventArgs pmE)
        {
            // The designer's delete button is triggered through its UI automation invoke pattern,
            // so the button's own click handling runs. Nothing happens if the pattern is
            // unavailable or the button is disabled.
            var peer = new System.Windows.Automation.Peers.ButtonAutomationPeer(this.CtlSubsetElementsDesigner.BtnDelete);
            var invokeProv =
                peer.GetPattern(
                    System.Windows.Automation.Peers.PatternInterface.Invoke)
                as System.Windows.Automation.Provider.IInvokeProvider;

            if (invokeProv == null)
            {
                return;
            }

            if (this.CtlSubsetElementsDesigner.BtnDelete.IsEnabled)
            {
                invokeProv.Invoke();
            }
        }

        /// <summary>
        /// add element with doubleclick from elementtree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ElementTreeControlOnOnSelectedElementDoubleClicked(object sender, SelectedStarElementDoubleClickedEventArgs e)
        {
            // Runs on the dispatcher; as with the add button, the double-clicked element is
            // appended and the tree selection is cleared.
            this._DispatcherHelper.Run(() =>
            {
                this.CtlSubsetElementsDesigner.Append(e
                    .SelectedStarElement);
                this.CtlSubsetElementSelector.ElementTreeControl.ClearSelection();
            });
        }

        private void ElementTreeControlSelectedViewChanged()
        {
            // Called by ChangeDimension so that the elements of the previous dimension are dropped
            // from the designer.
            this.CtlSubsetElementsDesigner.Clear();
        }

        private string GetMenCaption(StarElement elemnt)
        {
            // Starts from the default caption and uses the entry at the language index only if the
            // index is above 0, inside the list and the entry is non-empty. Index 2 with three
            // captions and a non-empty third entry returns that entry; with two captions the
            // default is kept.
            var showcaption = elemnt.Caption;
            if (ProjectGloableSettings.LanguageIndex > 0 && elemnt.Captions != null
                && ProjectGloableSettings.LanguageIndex < elemnt.Captions.Count)
            {
                var captionToConvert = elemnt.Captions[ProjectGloableSettings.LanguageIndex];
                if (!string.IsNullOrEmpty(captionToConvert))
                {
                    showcaption = captionToConvert;
                }
            }

            return showcaption;
        }

        private string GetSubsetLevel()
        {
            // Dependency properties may only be read on the control's thread, so the read runs
            // through the dispatcher. "0" is returned if the callback has not assigned a value by
            // the time Run returns.
            var result = "0";
            this._dispatcherHelper.Run(() => { result = this.SubsetLevel; });
            return result;
        }

        private bool GetShowOpenSelectViewButton()
        {
            var result = true;
            // The open-view button is hidden only for the Pov axis.
            this._dispatcherHelper.Run(() => { result = this._axisType != AxisType.Pov; });
            return result;
        }
        
        public void SetSelectedStarDimSubset(StarDimSubset starDimSubset)
        {
            // Replaces the subset that GetData fills; passing null makes GetData create a new one.
            this.selectedStarDimSubset = starDimSubset;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Disposes the managed parts and tells the GC that no finalization is needed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Repeated calls return here once the flag is set.
            if (this.rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
                // The double-click handler is removed only when the tree's SelectionChanged member
                // is non-null.
                if (this.CtlSubsetElementSelector?.ElementTreeControl?.SelectionChanged != null)
                {
                    this.CtlSubsetElementSelector.ElementTreeControl.OnSelectedElementDoubleClicked -=
                        this.ElementTreeControlOnOnSelectedElementDoubleClicked;
                }

                // The null-conditional calls let disposal go on when a child is null.
                this.CtlSubsetElementSelector?.Dispose();

                this.CtlSubsetElementsDesigner?.Dispose();
            }

            this.rtDisposed = true;
        }

        #endregion
    }
}
