/*
 * Edits a list of subset element extensions for a cube. Each extension ties one dimension to an
 * element, a tree specification (none, predecessors, successors or their siblings) and an
 * iteration count. Init resolves and prunes the incoming extensions, builds the list of slicer
 * dimensions to offer, and runs the dimension-change handler once with the initialize flag set, so
 * that it only loads state into the embedded selector. After that, each dimension switch first
 * writes the combo box and iteration value back into the extension of the previously selected
 * element, then moves rtSelectedElement to the new dimension and reloads the controls from its
 * extension. GetData does the same write-back for the current selection and then returns the list,
 * which it edits in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.Helpers;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.ExtensionsDesigner
{
    /// <summary>
    /// Interaction logic for ExtensionsDesignerControlNew.xaml
    /// </summary>
    public partial class ExtensionsDesignerControlNew : UserControl
    {
        private readonly IResourcesService _resourceService;

        private IDispatcherHelper _dispatcherHelper;
        private IStarNavigationUtilitiesWrapper _starNavigationUtilities;

        private StarCube rtStarCube;
        private IStarHelper rtStarHelper;
        /// <summary>
        /// Dimension the dialog is opened for; it is shown in the title and is never offered as a
        /// slicer.
        /// </summary>
        private StarDim rtExceptStarDim;
        private StarSubsetElementExtensions rtStarSubsetElementExtensions;
        /// <summary>
        /// Dimensions listed in the selector; AdjustSlicersToBeShown rebuilds this list on every
        /// dimension switch.
        /// </summary>
        private StarDims rtSlicerToBeShown;
        /// <summary>
        /// Element whose extension the combo box and iteration value currently edit; set by tree
        /// selection and by AdjustSlicersToBeShown, and may be null.
        /// </summary>
        private StarElement rtSelectedElement;

        /// <summary>
        /// True only while Init runs; it makes the dimension-change handler skip the write-back and
        /// the tree selection update.
        /// </summary>
        private bool initialize;

        /// <summary>
        /// Slicer elements from the caller; when this is null, isSlicerDim accepts every dimension.
        /// </summary>
        private StarElement[] rtSlicers;

        public ExtensionsDesignerControlNew()
        {
            InitializeComponent();
            _resourceService = CommonControlsStaticInstances.Container.Resolve<IResourcesService>();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Must be called before use, because the handlers and GetData read the cube, helper and
        /// lists stored here. FillDialog fills the combo box before SetExtensionData sets its
        /// index, and AssureSubsetElementExtensions drops unresolved entries before
        /// AdjustSlicersToBeShown reads their Dim and Element.
        /// </summary>
        public void Init(StarSubsetElementExtensions listOfExtensionsIn,
            StarCube pmStarCube, StarDim pmExceptDimIn,
            IStarHelper pmStarHelper, StarElement[] slicersIn)
        {
            initialize = true;

            rtStarCube = pmStarCube;
            rtStarHelper = pmStarHelper;
            rtExceptStarDim = pmExceptDimIn;

            rtStarSubsetElementExtensions = listOfExtensionsIn;
            rtSlicers = slicersIn;
            rtSlicerToBeShown = new StarDims();

            FillDialog();

            CtlSubsetElementSelector.CtlElementTree.TreeGrid.SelectionMode =
                GridSelectionMode.Single;

            AssureSubsetElementExtensions();
            AdjustSlicersToBeShown();
            // Passes the preselected dimension, or null if none could be chosen, so
            // AdjustSlicersToBeShown picks the same element again and the selector and tree get
            // initialized.
            CtlSubsetElementSelector_OnDimensionsChanged(this,
                new SelectedStarDimEventArgs(rtSelectedElement?.Dim));

            initialize = false;
        }

        /// <summary>
        /// Resolved from the shared container on first access and cached afterwards.
        /// </summary>
        public IDispatcherHelper _DispatcherHelper
        {
            get
            {
                if (_dispatcherHelper == null)
                {
                    _dispatcherHelper = CommonControlsStaticInstances.Container
                        .Resolve<IDispatcherHelper>();
                }

                return _dispatcherHelper;
            }
        }

        public IStarNavigationUtilitiesWrapper _StarNavigationUtilities
        {
            get
            {
                if (_starNavigationUtilities == null)
                {
                    _starNavigationUtilities = CommonControlsStaticInstances.Container
                        .Resolve<IStarNavigationUtilitiesWrapper>();
                }

                return _starNavigationUtilities;
            }
        }

        /// <summary>
        /// Both accessors return null when the selector's extra content is not an ExtensionType;
        /// the code that uses them expects that content to be present.
        /// </summary>
        private ComboBox cbExtensionType => (CtlSubsetElementSelector.ExtraContent as ExtensionType)?.cbExtensionType;

        private Common.LanravanUpDown cnbTreeSpecIteration =>
            (CtlSubsetElementSelector.ExtraContent as ExtensionType)?.cnbTreeSpecIteration;

        private void FillDialog()
        {
            DialogTitle.Text = $"{"ExtensionFor".GetLocalized()}: {rtExceptStarDim?.Caption}";

            // Removing before adding keeps this handler attached only once, even if FillDialog
            // runs again.
            cbExtensionType.SelectionChanged -= CbExtensionType_OnSelectionChanged;
            cbExtensionType.SelectionChanged += CbExtensionType_OnSelectionChanged;

            // Item positions are the indexes that the two convert methods translate: 0 and 1 both
            // carry EStarTreeSpec.none, where 0 means no extension for the dimension and 1 means
            // an extension without tree expansion; 2 to 5 map to the four tree specifications.
            var listOfStrings = new ObservableCollection<ComboBoxItem>();
            listOfStrings.Add(new ComboBoxItem
            {
                DataContext = EStarTreeSpec.none,
                Content = _resourceService.GetLocalized("KeinViewknoten")
            });
            listOfStrings.Add(new ComboBoxItem
            {
                DataContext = EStarTreeSpec.none,
                Content = _resourceService.GetLocalized("AusgewaehlterViewknoten")
            });
            listOfStrings.Add(new ComboBoxItem
            {
                DataContext = EStarTreeSpec.predecessors,
                Content = _resourceService.GetLocalized("Predecessor")
            });
            listOfStrings.Add(new ComboBoxItem
            {
                DataContext = EStarTreeSpec.successors,
                Content = _resourceService.GetLocalized("Successor")
            });
            listOfStrings.Add(new ComboBoxItem
            {
                DataContext = EStarTreeSpec.predecessor_siblings,
                Content = _resourceService.GetLocalized("PredecessorSibling")
            });
            listOfStrings.Add(new ComboBoxItem
            {
                DataContext = EStarTreeSpec.successor_siblings,
                Content = _resourceService.GetLocalized("SuccessorSibling")
            });

            cbExtensionType.ItemsSource = listOfStrings;

            CtlSubsetElementSelector.ElementTreeControl.SelectionChanged += SelectionChanged;
        }

        /// <summary>
        /// Tracks the element of the first newly selected tree row, so GetExtensionData writes to
        /// it; rows of any other type leave rtSelectedElement unchanged.
        /// </summary>
        private void SelectionChanged(object sender, SelectedElementTreeRowChangedEventArgs pmE)
        {
            if (pmE.AddedItems.Count > 0)
            {
                if (pmE.AddedItems[0] is Syncfusion.UI.Xaml.TreeGrid.TreeGridRowInfo theRowInfo)
                    if (theRowInfo.RowData is ElementTreeGridRow theElementTreeGridRow)
                        rtSelectedElement = theElementTreeGridRow.StarElement;
            }
        }

        /// <summary>
        /// Fills in a missing Dim and Element on each extension from its ids, then drops entries
        /// that still lack either. When an extension has no element id but a tree specification
        /// other than none, the dimension's first non-abstract element is used and its id is
        /// stored. An extension with neither an element id nor a tree specification is always
        /// removed.
        /// </summary>
        private void AssureSubsetElementExtensions()
        {
            if (rtStarSubsetElementExtensions != null && rtStarSubsetElementExtensions.Count > 0)
            {
                List<int> idxToBeRemoved = new List<int>();

                for (int i = 0; i < rtStarSubsetElementExtensions.Count; i++)
                {
                    StarSubsetElementExtension actSse = rtStarSubsetElementExtensions[i];

                    if (actSse.Dim == null)
                    {
                        actSse.Dim = rtStarHelper.GetDimFromDimId(actSse.DimId, true);
                    }

                    if (actSse.Element == null)
                    {
                        if (!string.IsNullOrEmpty(actSse.ElementId))
                        {
                            actSse.Element = actSse.Dim?.GetElementById(actSse.ElementId);
                        }
                        else if (actSse.TreeSpec != EStarTreeSpec.none)
                        {
                            actSse.Element = actSse.Dim?.FirstNonAbstractElement;
                            actSse.ElementId = actSse.Element?.ID;
                        }
                    }

                    if (actSse.Dim == null || actSse.Element == null)
                    {
                        idxToBeRemoved.Add(i);
                    }
                }

                // Indexes are removed from last to first, so earlier removals don't shift the ones
                // still pending; with [1, 3], index 3 goes before 1.
                for (int i = idxToBeRemoved.Count - 1; i >= 0; i--)
                {
                    rtStarSubsetElementExtensions.RemoveAt(idxToBeRemoved[i]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the selector's dimension list and picks the element to edit. Extension
        /// dimensions come first, then the view dimensions of each cube dimension not already
        /// listed; the except dimension and dimensions rejected by isSlicerDim are skipped. With
        /// pmSelectedDimIn null the first listed dimension wins, otherwise only matching ones
        /// count. An extension supplies its stored element, other dimensions their first
        /// non-abstract element. rtSelectedElement is overwritten even when nothing matches, which
        /// leaves it null.
        /// </summary>
        private void AdjustSlicersToBeShown(StarDim pmSelectedDimIn = null)
        {
            StarElement selectedElement = null;

            if (rtSlicerToBeShown == null)
            {
                rtSlicerToBeShown = new StarDims();
            }
            else
            {
                rtSlicerToBeShown.Clear();
            }

            if (rtStarSubsetElementExtensions != null && rtStarSubsetElementExtensions.Count > 0)
            {
                foreach (var sse in rtStarSubsetElementExtensions)
                {
                    if (rtExceptStarDim?.Equals(sse.Dim) != true && isSlicerDim(sse.Dim))
                    {
                        rtSlicerToBeShown.Add(sse.Dim);
                        if (pmSelectedDimIn == null || pmSelectedDimIn.Equals(sse.Dim))
                        {
                            // The ?? keeps the first match, so a later dimension never replaces an
                            // earlier pick.
                            selectedElement = selectedElement ?? sse.Element;
                        }
                    }
                }
            }

            var listOfAllViewDims = new StarDims();

            // The helper receives and returns the accumulating list, so each call builds on the
            // dimensions gathered so far.
            foreach (var aStarDim in rtStarCube.Dims)
            {
                listOfAllViewDims = _StarNavigationUtilities.BuildAllViewDimsForOneDimInCube
                    (listOfAllViewDims, rtStarCube, aStarDim);
            }

            foreach (var aDim in listOfAllViewDims)
            {
                if (rtExceptStarDim?.Equals(aDim) != true && !rtSlicerToBeShown.Contains(aDim) && isSlicerDim(aDim))
                {
                    rtSlicerToBeShown.Add(aDim);
                    if (pmSelectedDimIn == null || pmSelectedDimIn.Equals(aDim))
                    {
                        selectedElement = selectedElement ?? aDim.FirstNonAbstractElement;
                    }
                }
            }

            rtSelectedElement = selectedElement;
        }

        private bool isSlicerDim(StarDim dimIn)
        {
            if (rtSlicers != null)
            {
                foreach (var aSlicer in rtSlicers)
                {
                    if (aSlicer.Dim.Equals(dimIn))
                    {
                        return true;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the extension for rtSelectedElement's dimension into the combo box and iteration
        /// value; with no extension it resets them to index 0 and value 0. Nothing is set when the
        /// list is null.
        /// </summary>
        private void SetExtensionData()
        {
            _DispatcherHelper.Run(() =>
            {
                if (rtStarSubsetElementExtensions != null)
                {
                    var actExtension = GetExtension();
                    if (actExtension != null)
                    {
                        cbExtensionType.SelectedIndex = convertElementTreeSpecSelectedIndex(actExtension);
                        cnbTreeSpecIteration.Value = actExtension.TreeSpecIterations;
                    }
                    else
                    {
                        cbExtensionType.SelectedIndex = 0;
                        cnbTreeSpecIteration.Value = 0;
                    }
                }
            });
        }

        /// <summary>
        /// Writes the combo box and iteration value back for rtSelectedElement. An existing
        /// extension for that dimension is updated in place whatever index is selected. Otherwise a
        /// new one is appended only for index 1 or higher, so index 0 never creates an entry. A
        /// null list is replaced by a new one, which GetData then returns.
        /// </summary>
        private void GetExtensionData()
        {
            if (rtSelectedElement == null)
            {
                return;
            }

            _DispatcherHelper.Run(() =>
            {
                if (rtStarSubsetElementExtensions == null)
                {
                    rtStarSubsetElementExtensions = new StarSubsetElementExtensions();
                }

                if (rtStarSubsetElementExtensions.Count > 0)
                {
                    foreach (var aSse in rtStarSubsetElementExtensions)
                    {
                        if (aSse.Dim.Equals(rtSelectedElement.Dim))
                        {
                            aSse.Element = rtSelectedElement;
                            aSse.ElementId = rtSelectedElement.ID;
                            aSse.TreeSpec = convertIndexToElementTreeSpec(cbExtensionType.SelectedIndex);
                            aSse.TreeSpecIterations = ConvertDoubleToInt(cnbTreeSpecIteration.Value);
                            // Only the first extension for the dimension is updated, and the
                            // return also skips the append below.
                            return;
                        }
                    }
                }

                if (cbExtensionType.SelectedIndex > 0)
                {
                    var newElementExtension = new StarSubsetElementExtension
                    {
                        Dim = rtSelectedElement?.Dim,
                        DimId = rtSelectedElement?.Dim.DimId,
                        Element = rtSelectedElement,
                        ElementId = rtSelectedElement.ID,
                        TreeSpec = convertIndexToElementTreeSpec(cbExtensionType.SelectedIndex),
                        TreeSpecIterations = ConvertDoubleToInt(cnbTreeSpecIteration.Value)
                    };
                    rtStarSubsetElementExtensions.Add(newElementExtension);
                }
            });
        }

        /// <summary>
        /// Returns the first extension whose dimension equals the selected element's dimension, or
        /// null; callers check the list for null first.
        /// </summary>
        private StarSubsetElementExtension GetExtension()
        {
            foreach (var aSse in rtStarSubsetElementExtensions)
            {
                if (aSse.Dim.Equals(rtSelectedElement?.Dim))
                {
                    return aSse;
                }
            }

            return null;
        }

        /// <summary>
        /// Indexes 0 and 1, and any other value such as -1 when nothing is selected, all yield
        /// none.
        /// </summary>
        private EStarTreeSpec convertIndexToElementTreeSpec(int indexIn)
        {
            switch (indexIn)
            {
                case 2:
                    return EStarTreeSpec.predecessors;
                case 3:
                    return EStarTreeSpec.successors;
                case 4:
                    return EStarTreeSpec.predecessor_siblings;
                case 5:
                    return EStarTreeSpec.successor_siblings;
                default:
                    return EStarTreeSpec.none;
            }
        }

        /// <summary>
        /// Inverse of convertIndexToElementTreeSpec: any extension with a mapped spec gives at
        /// least 1, so index 0 appears only when the dimension has no extension.
        /// </summary>
        private int convertElementTreeSpecSelectedIndex(StarSubsetElementExtension extensionIn)
        {
            if (extensionIn != null)
            {
                switch (extensionIn.TreeSpec)
                {
                    case EStarTreeSpec.none:
                        return 1;
                    case EStarTreeSpec.predecessors:
                        return 2;
                    case EStarTreeSpec.successors:
                        return 3;
                    case EStarTreeSpec.predecessor_siblings:
                        return 4;
                    case EStarTreeSpec.successor_siblings:
                        return 5;
                }
            }

            return 0;
        }

        /// <summary>
        /// Shows the iteration up-down only for predecessors and successors and collapses it for
        /// every other choice. Picking index 0 also deletes the selected dimension's extension
        /// right away; the SelectedIndex check tells it apart from index 1, whose item carries the
        /// same none value.
        /// </summary>
        private void CbExtensionType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is ComboBoxItem theComboBoxItem)
                {
                    var theEStarTreeSpec = (EStarTreeSpec) theComboBoxItem.DataContext;

                    if (theEStarTreeSpec == EStarTreeSpec.predecessors ||
                        theEStarTreeSpec == EStarTreeSpec.successors)
                    {
                        _DispatcherHelper.Run(() =>
                        {
                            cnbTreeSpecIteration.Visibility = Visibility.Visible;
                        });
                        return;
                    }
                    else if (theEStarTreeSpec == EStarTreeSpec.none && cbExtensionType.SelectedIndex == 0)
                    {
                        var sse = rtStarSubsetElementExtensions != null ? GetExtension() : null;
                        if (sse != null)
                        {
                            rtStarSubsetElementExtensions.Remove(sse);
                        }
                    }
                }
            }

            _DispatcherHelper.Run(() =>
            {
                cnbTreeSpecIteration.Visibility = Visibility.Collapsed;
            });
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs when Init calls it, or when the selector reports a dimension other than the current
        /// element's; the initialize test comes first, so the comparison isn't evaluated during
        /// Init. GetExtensionData must run while rtSelectedElement still points at the old element.
        /// Only then may AdjustSlicersToBeShown move it to the new dimension and SetExtensionData
        /// load that dimension's values.
        /// </summary>
        private void CtlSubsetElementSelector_OnDimensionsChanged(object sender, SelectedStarDimEventArgs e)
        {
            if (initialize || !e.SelectedStarDim.Equals(rtSelectedElement?.Dim))
            {
                _DispatcherHelper.Run(() =>
                {
                    if (!initialize)
                    {
                        GetExtensionData();
                    }

                    AdjustSlicersToBeShown(e.SelectedStarDim);

                    // The selector receives the rebuilt dimension list and, through
                    // MarkSlicerDimIds, the ids of the dimensions that already have extensions.
                    CtlSubsetElementSelector.Init(rtStarCube, rtSelectedElement?.Dim,
                        rtSlicerToBeShown, "-1", MarkSlicerDimIds, true, true);

                    CtlSubsetElementSelector.ElementTreeControl.Init
                        (rtStarCube, rtSelectedElement, rtStarHelper, null, true);

                    if (!initialize)
                    {
                        CtlSubsetElementSelector.ElementTreeControl.UpdateSelection();
                    }

                    SetExtensionData();
                });
            }
        }

        /// <summary>
        /// Dimension ids of all extensions in list order, or null when there are none.
        /// </summary>
        private List<DimId> MarkSlicerDimIds
        {
            get
            {
                if (rtStarSubsetElementExtensions != null && rtStarSubsetElementExtensions.Count > 0)
                {
                    var listOfDimIds = new List<DimId>();

                    foreach (var sse in rtStarSubsetElementExtensions)
                    {
                        listOfDimIds.Add(sse.DimId);
                    }

                    return listOfDimIds;
                }

                return null;
            }
        }
        /// <summary>
        /// Commits the pending edit for the selected element first, so the returned list includes
        /// it; the result is null only if no list was passed in and no element is selected.
        /// </summary>
        public StarSubsetElementExtensions GetData()
        {
            GetExtensionData();
            return rtStarSubsetElementExtensions;
        }

        /// <summary>
        /// Clamps to the int range instead of overflowing, and null gives 0. Convert.ToInt32 rounds
        /// to nearest with ties to even, so 2.5 gives 2 and 3.5 gives 4, while 1e10 becomes
        /// int.MaxValue. NaN fails all three comparisons and returns 0.
        /// </summary>
        private static int ConvertDoubleToInt(double? doubleValueIn)
        {
            int intvalue = 0;

            if (doubleValueIn == null)
            {
                return 0;
            }

            try
            {
                if (Int32.MaxValue > doubleValueIn &&
                    Int32.MinValue < doubleValueIn)
                {
                    intvalue = Convert.ToInt32(doubleValueIn);
                }
                else if (Int32.MaxValue <= doubleValueIn)
                {
                    intvalue = int.MaxValue;
                }
                else if (Int32.MinValue >= doubleValueIn)
                {
                    intvalue = int.MinValue;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }

            return intvalue;
        }
    }
}
