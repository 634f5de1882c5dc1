/*
 * Edits a single subset element extension for the dimension of a slicer element, and drives the
 * panel's radio buttons, tree-spec combo box, iteration spinner and element tree. Init stores the
 * slicer and the extension list, then calls FillData. FillData picks the extension that matches
 * the slicer's dimension, syncs the combo box through InitComboBox and fills the tree with the
 * element to show. Radio clicks go through RadioButtonClickCommand, which may create an extension
 * and sets its TreeSpec; GetData later writes the combo index, iteration count and tree selection
 * back into that extension. AktStarSubsetElementExtension and lanravanDim are shared by all of
 * these, and only FillData sets lanravanDim, so Init must run before new extensions can get a
 * dimension.
 */
using Unity;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Models;
using BelveRio.Commanding;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalmeVo.WPF.CommonControls.Controls.ExtensionsDesigner
{
    public class ExtensionPanelViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs the combo-index, spinner-visibility, iteration and tree-population updates queued
        /// below.
        /// </summary>
        private readonly IDispatcherHelper _dispatcher;

        private readonly IResourcesService _resourceService;

        /// <summary>
        /// The extension being edited; null stands for "no element", and GetData sets it to null
        /// when the no-element radio button is checked.
        /// </summary>
        private StarSubsetElementExtension _aktStarSubsetElementExtension;

        private double? _cnbTreeSpecIteration;

        private Boolean _isCnbTreeSpecIterationVisible;

        private bool? _rbExtensionTypeNoElement;

        private bool? _rbExtensionTypePredesessor;

        private bool? _rbExtensionTypePredesessorSameLevel;

        private bool? _rbExtensionTypeSelectedElementBool;

        private bool? _rbExtensionTypeSuccessor;

        private bool? _rbExtensionTypeSuccessorSameLevel;

        private int _cbTreeSpecIndex;

        private StarHierDataTreeViewModel _starHierDataTreeViewModel;

        /// <summary>
        /// Backing field for AAGuid; it stays null until the first read.
        /// </summary>
        private String guid;

        /// <summary>
        /// Extensions passed to Init; FillData searches them for the one whose dimension matches
        /// lanravanDim.
        /// </summary>
        private StarSubsetElementExtensions listOfExtensions;

        /// <summary>
        /// Dimension of the slicer, set by FillData. It is used to match extensions and resolve
        /// ElementId, and it supplies the dimension and fallback element for newly created
        /// extensions.
        /// </summary>
        private StarDim lanravanDim;

        /// <summary>
        /// Element passed to Init. FillData does nothing while it is null, and the tree shows it
        /// when no extension names an element.
        /// </summary>
        private StarElement slicer;

        private ObservableCollection <EStarTreeSpec> _elementTreeSpecCollection;

        /// <summary>
        /// Services come from the shared static container, so the container must be set up before
        /// this view model is built; the tree view model and the command already exist before Init
        /// runs.
        /// </summary>
        public ExtensionPanelViewModel()
        {
            this._dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
            this._resourceService = CommonControlsStaticInstances.Container.Resolve<IResourcesService>();

            this.StarHierDataTreeViewModel = new StarHierDataTreeViewModel();
            this.RadioButtonClickCommand = new RelayCommand<Object>(this.RadioButtonClickCommandExecute);
        }

        /// <summary>
        /// Creates a GUID string on the first read and returns that same string on every later read
        /// of this instance.
        /// </summary>
        public string AAGuid
        {
            get
            {
                if (this.guid == null)
                {
                    this.guid = Guid.NewGuid()
                                    .ToString();
                }

                return this.guid;
            }
        }

        public StarSubsetElementExtension AktStarSubsetElementExtension
        {
            get => this._aktStarSubsetElementExtension;

            set => this.Set(ref this._aktStarSubsetElementExtension, value);
        }

        public double? CnbTreeSpecIteration
        {
            get => this._cnbTreeSpecIteration;

            set => this.Set(ref this._cnbTreeSpecIteration, value);
        }

        public bool IsCnbTreeSpecIterationVisible
        {
            get => this._isCnbTreeSpecIterationVisible;

            set => this.Set(ref this._isCnbTreeSpecIterationVisible, value);
        }

        /// <summary>
        /// Takes the clicked radio button's name as a string command parameter.
        /// </summary>
        public ICommand RadioButtonClickCommand { get; private set; }

        public bool? RbExtensionTypeNoElement
        {
            get => this._rbExtensionTypeNoElement;

            set => this.Set(ref this._rbExtensionTypeNoElement, value);
        }

        public bool? RbExtensionTypePredesessor
        {
            get => this._rbExtensionTypePredesessor;

            set => this.Set(ref this._rbExtensionTypePredesessor, value);
        }

        public bool? RbExtensionTypePredesessorSameLevel
        {
            get => this._rbExtensionTypePredesessorSameLevel;

            set => this.Set(ref this._rbExtensionTypePredesessorSameLevel, value);
        }

        public bool? RbExtensionTypeSelectedElementBool
        {
            get => this._rbExtensionTypeSelectedElementBool;

            set => this.Set(ref this._rbExtensionTypeSelectedElementBool, value);
        }

        public bool? RbExtensionTypeSuccessor
        {
            get => this._rbExtensionTypeSuccessor;

            set => this.Set(ref this._rbExtensionTypeSuccessor, value);
        }

        public bool? RbExtensionTypeSuccessorSameLevel
        {
            get => this._rbExtensionTypeSuccessorSameLevel;

            set => this.Set(ref this._rbExtensionTypeSuccessorSameLevel, value);
        }

        public StarHierDataTreeViewModel StarHierDataTreeViewModel
        {
            get => this._starHierDataTreeViewModel;

            set => this.Set(ref this._starHierDataTreeViewModel, value);
        }

        /// <summary>
        /// Combo position from 0 to 5, in the order of ElementTreeSpecList;
        /// convertIndexToElementTreeSpec turns it into a TreeSpec.
        /// </summary>
        public int CbTreeSpecIndex
        {
            get => this._cbTreeSpecIndex;

            set => this.Set(ref this._cbTreeSpecIndex, value);
        }

        /// <summary>
        /// Builds a new collection with new items on every read. Positions 0 and 1 both carry NONE,
        /// so the tree spec alone cannot tell them apart. This order must stay in step with
        /// getElementTreeSpecSelectedIndex, convertIndexToElementTreeSpec and InitComboBox.
        /// </summary>
        public ObservableCollection <ComboBoxItem> ElementTreeSpecList
        {
            get
            {
                ObservableCollection <ComboBoxItem> _collection = new ObservableCollection<ComboBoxItem>
                { 
                    new ComboBoxItem { DataContext = EStarTreeSpec.NONE, Content = this._resourceService.GetLocalized("KeinViewknoten") },
                    new ComboBoxItem { DataContext = EStarTreeSpec.NONE, Content = this._resourceService.GetLocalized("AusgewaehlterViewknoten") },
                    new ComboBoxItem { DataContext = EStarTreeSpec.PREDECESSORS, Content = this._resourceService.GetLocalized("Predecessor") },
                    new ComboBoxItem { DataContext = EStarTreeSpec.SUCCESSORS, Content = this._resourceService.GetLocalized("Successor") },
                    new ComboBoxItem { DataContext = EStarTreeSpec.PREDECESSORSIBLING, Content = this._resourceService.GetLocalized("PredecessorSibling") },
                    new ComboBoxItem { DataContext = EStarTreeSpec.SUCCESSORSIBLING, Content = this._resourceService.GetLocalized("SuccessorSibling") }
                };

                return _collection;
            }
        }

        /// <summary>
        /// Maps the extension's TreeSpec to a combo position: NONE gives 1, PREDECESSORS 2,
        /// SUCCESSORS 3, PREDECESSORSIBLING 4 and SUCCESSORSIBLING 5. A null extension or any other
        /// value gives 0.
        /// </summary>
        private int getElementTreeSpecSelectedIndex()
        {
            if (this.AktStarSubsetElementExtension != null)
            {
                switch (this.AktStarSubsetElementExtension.TreeSpec)
                {
                    case EStarTreeSpec.NONE:
                        return 1;
                    case EStarTreeSpec.PREDECESSORS:
                        return 2;
                    case EStarTreeSpec.SUCCESSORS:
                        return 3;
                    case EStarTreeSpec.PREDECESSORSIBLING:
                        return 4;
                    case EStarTreeSpec.SUCCESSORSIBLING:
                        return 5;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reverses the combo order for positions 2 to 5, so index 4 gives PREDECESSORSIBLING;
        /// indexes 0 and 1, and any index below 0 or above 5, give NONE.
        /// </summary>
        private EStarTreeSpec convertIndexToElementTreeSpec(int indexIn)
        {
            if (indexIn == 2)
            {
                return EStarTreeSpec.PREDECESSORS;
            }
            else if (indexIn == 3)
            {
                return EStarTreeSpec.SUCCESSORS;
            }
            else if (indexIn == 4)
            {
                return EStarTreeSpec.PREDECESSORSIBLING;
            }
            else if (indexIn == 5)
            {
                return EStarTreeSpec.SUCCESSORSIBLING;
            }
            return EStarTreeSpec.NONE;
        }

        public void UpdateData(ElementTreeControl elementTreeIn)
        {
        }

        public void FillData(ElementTreeControl elementTreeIn)
        {
            // Without a slicer nothing is loaded: the combo box keeps its state and the tree is
            // not filled.
            if (this.slicer != null)
            {
                this.lanravanDim = this.slicer.Dim;

                // Takes the first extension for the slicer's dimension, testing whichever of
                // DimId, Dim.DimId or Element.Dim.DimId is set first on each item. An item that
                // names another dimension is skipped; if no item matches, the extension chosen
                // earlier stays in place.
                if (this.listOfExtensions != null && this.lanravanDim != null)
                {
                    foreach (StarSubsetElementExtension item in this.listOfExtensions)
                    {
                        if (item.DimId != null)
                        {
                            if (!item.DimId.Equals(this.lanravanDim.DimId))
                            {
                                continue;
                            }

                            this.AktStarSubsetElementExtension = item;
                            break;
                        }
                        else if (item.Dim != null)
                        {
                            if (!item.Dim.DimId.Equals(this.lanravanDim.DimId))
                            {
                                continue;
                            }

                            this.AktStarSubsetElementExtension = item;
                            break;
                        }
                        else if (item.Element != null)
                        {
                            if (item.Element.Dim == null || !item.Element.Dim.DimId.Equals(this.lanravanDim.DimId))
                            {
                                continue;
                            }

                            this.AktStarSubsetElementExtension = item;
                            break;
                        }

                        // Reached only by an item that has no DimId, Dim or Element; the item is
                        // logged and the search goes on.
                        Logger.Log(this._resourceService.GetLocalized("FehlerDimensionnichtgefunden"));
                    }
                }

                // Runs after the search, so the combo index and spinner reflect the extension just
                // chosen.
                this.InitComboBox();

                // The tree shows the slicer by default. The extension's Element replaces it;
                // failing that, the element found by ElementId in the slicer's dimension does.
                StarElement selectedElement = this.slicer;

                if (this.AktStarSubsetElementExtension != null)
                {
                    if (this.AktStarSubsetElementExtension.Element != null)
                    {
                        selectedElement = this.AktStarSubsetElementExtension.Element;
                    }
                    else if (!string.IsNullOrEmpty(this.AktStarSubsetElementExtension.ElementId) && this.lanravanDim != null)
                    {
                        selectedElement = this.lanravanDim.GetElementById(this.AktStarSubsetElementExtension.ElementId);
                    }
                }

                // Tree population is queued through the dispatcher helper, and the lambda captures
                // selectedElement as resolved above.
                this._dispatcher.Run(
                                     () =>
                                         {
                                             this.StarHierDataTreeViewModel.PopulateStarTree(
                                                                                             selectedElement.Dim,
                                                                                             selectedElement,
                                                                                             false);
                                         });
            }
        }

        /// <summary>
        /// Writes the panel state back and reports whether anything was applied. If the no-element
        /// radio button is checked, the extension is dropped and true is returned. Otherwise an
        /// existing extension gets the combo's TreeSpec, the iteration count and the tree
        /// selection, and true is returned. False comes only when that radio button is unchecked
        /// and there is no extension.
        /// </summary>
        public bool GetData()
        {
            var treeSpecChanged = false;

            if (ConvertToBool(this.RbExtensionTypeNoElement))
            {
                this.AktStarSubsetElementExtension = null;
                treeSpecChanged = true;
            }
            else if(this.AktStarSubsetElementExtension != null)
            {
                this.AktStarSubsetElementExtension.TreeSpec = this.convertIndexToElementTreeSpec(this.CbTreeSpecIndex);

                // A null spinner value leaves TreeSpecIterations unchanged; a value such as 2.5 is
                // stored as 2 by ConvertDoubleToInt.
                if (this.CnbTreeSpecIteration.HasValue)
                    this.AktStarSubsetElementExtension.TreeSpecIterations = ConvertDoubleToInt(this.CnbTreeSpecIteration.Value);

                // Element follows the tree selection even when the selection is null, while
                // ElementId and Dim below change only for a non-null selection.
                this.AktStarSubsetElementExtension.Element = this.StarHierDataTreeViewModel?.SelectedStarElement;

                if(this.StarHierDataTreeViewModel?.SelectedStarElement != null)
                {
                    this.AktStarSubsetElementExtension.ElementId = this.StarHierDataTreeViewModel?.SelectedStarElement.ID;
                    this.AktStarSubsetElementExtension.Dim = this.StarHierDataTreeViewModel?.SelectedStarElement.Dim;
                }

                // DimId is refreshed from Dim, which comes either from the selection above or from
                // the extension's earlier state.
                if(this.AktStarSubsetElementExtension.Dim != null)
                {
                    this.AktStarSubsetElementExtension.DimId = this.AktStarSubsetElementExtension.Dim.DimId;
                }

                treeSpecChanged = true;
            }

            return treeSpecChanged;
        }

        public void Init(StarElement pmSlicer, StarSubsetElementExtensions pmStarSubsetElementExtensions)
        {
            // Both fields must be set before FillData runs, because FillData reads them.
            this.listOfExtensions = pmStarSubsetElementExtensions;
            this.slicer = pmSlicer;

            this.FillData(null);
        }

        /// <summary>
        /// Sets the combo index, spinner visibility and iteration value from the current extension,
        /// each through the dispatcher helper. For example, a SUCCESSORS extension with 3
        /// iterations gives index 3, a visible spinner and the value 3. With no extension the index
        /// becomes 0, the spinner is hidden and the iteration value is left as it was.
        /// </summary>
        public void InitComboBox()
        {
            // The queued lambdas read this local, so they apply the extension present at call time
            // even if the property changes before they run.
            var tmpStarSubsetElementExtension = this.AktStarSubsetElementExtension;

            if (tmpStarSubsetElementExtension != null)
            {
                switch (tmpStarSubsetElementExtension.TreeSpec)
                {
                    case EStarTreeSpec.NONE:
                        this._dispatcher.Run(() => this.CbTreeSpecIndex = 1);
                        break;
                    case EStarTreeSpec.PREDECESSORS:
                        this._dispatcher.Run(() => this.CbTreeSpecIndex = 2);
                        break;
                    case EStarTreeSpec.SUCCESSORS:
                        this._dispatcher.Run(() => this.CbTreeSpecIndex = 3);
                        break;
                    case EStarTreeSpec.PREDECESSORSIBLING:
                        this._dispatcher.Run(() => this.CbTreeSpecIndex = 4);
                        break;
                    case EStarTreeSpec.SUCCESSORSIBLING:
                        this._dispatcher.Run(() => this.CbTreeSpecIndex = 5);
                        break;
                }
                // The spinner is shown only for PREDECESSORS and SUCCESSORS, the same rule
                // updatePanel and the radio command use.
                if (tmpStarSubsetElementExtension.TreeSpec == EStarTreeSpec.PREDECESSORS ||
                    tmpStarSubsetElementExtension.TreeSpec == EStarTreeSpec.SUCCESSORS)
                {
                    this._dispatcher.Run(() => this.IsCnbTreeSpecIterationVisible = true);
                }
                else
                {
                    this._dispatcher.Run(() => this.IsCnbTreeSpecIterationVisible = false);
                }

                // The iteration count is copied for every tree spec, even when the spinner is
                // hidden.
                this._dispatcher.Run(
                                     () => this.CnbTreeSpecIteration =
                                               tmpStarSubsetElementExtension.TreeSpecIterations);
            }
            else
            {
                this._dispatcher.Run(() => this.CbTreeSpecIndex = 0);
                this._dispatcher.Run(() => this.IsCnbTreeSpecIterationVisible = false);
            }
        }

        /// <summary>
        /// Applies the combo index to the extension and sets spinner visibility. For example, index
        /// 3 with no extension and nothing selected in the tree builds an extension from
        /// lanravanDim and its first element, sets its TreeSpec to SUCCESSORS and shows the
        /// spinner.
        /// </summary>
        private void updatePanel()
        {
            var tmpStarTreeSpec = EStarTreeSpec.NONE;

            tmpStarTreeSpec = this.convertIndexToElementTreeSpec(this.CbTreeSpecIndex);

            // if nothing is selected, setting from combobox is failing, because AktStarSubsetElementExtension is null
            // so we need to add a new AktStarSubsetElementExtension
            if (this.CbTreeSpecIndex > 0 && this.AktStarSubsetElementExtension == null)
            {
                // The tree selection is used first, then the dimension's first element; the result
                // is null when the dimension is missing or empty.
                var tmpElement = this.StarHierDataTreeViewModel?.SelectedStarElement;

                if (tmpElement == null && this.lanravanDim != null && this.lanravanDim.Elements != null)
                    if (this.lanravanDim.Elements.Count > 0)
                        tmpElement = this.lanravanDim.Elements[0];

                this.AktStarSubsetElementExtension =
                    new StarSubsetElementExtension(this.lanravanDim, tmpElement);
            }

            // Index 0 or 1 sets an existing extension to NONE; index 0 never creates an extension.
            if(this.AktStarSubsetElementExtension != null)
            {
                this.AktStarSubsetElementExtension.TreeSpec = tmpStarTreeSpec;
            }

            if (this.AktStarSubsetElementExtension != null &&
                (this.AktStarSubsetElementExtension.TreeSpec == EStarTreeSpec.PREDECESSORS ||
                this.AktStarSubsetElementExtension.TreeSpec == EStarTreeSpec.SUCCESSORS))
            {
                this._dispatcher.Run(() => this.IsCnbTreeSpecIterationVisible = true);
            }
            else
            {
                this._dispatcher.Run(() => this.IsCnbTreeSpecIterationVisible = false);
            }
        }

        /// <summary>
        /// Clamps to the int range: values at or above int.MaxValue give int.MaxValue, and values
        /// at or below int.MinValue give int.MinValue. In range, Convert.ToInt32 rounds to the
        /// nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4. NaN fails every
        /// comparison and gives 0; a caught exception is logged and also gives 0.
        /// </summary>
        private static int ConvertDoubleToInt(double doubleValueIn)
        {
            int intValueOut = 0;
            try
            {
                if (int.MaxValue > doubleValueIn && int.MinValue < doubleValueIn)
                {
                    intValueOut = Convert.ToInt32(doubleValueIn);
                }
                else if (int.MaxValue <= doubleValueIn)
                {
                    intValueOut = Int32.MaxValue;
                }
                else if (int.MinValue >= doubleValueIn)
                {
                    intValueOut = Int32.MinValue;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }

            return intValueOut;
        }

        /// <summary>
        /// A null radio-button state counts as unchecked.
        /// </summary>
        private static bool ConvertToBool(bool? pmNullableBoolValue)
        {
            return pmNullableBoolValue ?? false;
        }

        /// <summary>
        /// Maps the clicked radio button's name to a TreeSpec. Every name except
        /// rbExtensionTypeNoElement creates an extension when none exists, built from the tree
        /// selection or the dimension's first element. rbExtensionTypeNoElement only sets an
        /// existing extension to NONE; GetData is what removes it. An unknown name behaves like the
        /// selected-element button.
        /// </summary>
        private void RadioButtonClickCommandExecute(object sender)
        {
            // A parameter that is not a string makes this cast throw, while null passes the cast
            // and skips the block.
            string tmpCommandParameter = (string)sender;

            if (tmpCommandParameter != null && !string.IsNullOrEmpty(tmpCommandParameter))
            {
                EStarTreeSpec tmpStarTreeSpec = EStarTreeSpec.NONE;
                bool tmpDefaultStarElementCreation = true;

                switch (tmpCommandParameter)
                {
                    case "rbExtensionTypeNoElement":
                        tmpStarTreeSpec = EStarTreeSpec.NONE;
                        tmpDefaultStarElementCreation = false;
                        break;

                    case "rbExtensionTypeSelectedElement":
                        tmpStarTreeSpec = EStarTreeSpec.NONE;
                        break;

                    case "rbExtensionTypePredesessor":
                        tmpStarTreeSpec = EStarTreeSpec.PREDECESSORS;
                        break;

                    case "rbExtensionTypeSuccessor":
                        tmpStarTreeSpec = EStarTreeSpec.SUCCESSORS;
                        break;

                    case "rbExtensionTypePredesessorSameLevel":
                        tmpStarTreeSpec = EStarTreeSpec.PREDECESSORSIBLING;
                        break;

                    case "rbExtensionTypeSuccessorSameLevel":
                        tmpStarTreeSpec = EStarTreeSpec.SUCCESSORSIBLING;
                        break;
                }

                if(tmpDefaultStarElementCreation && this.AktStarSubsetElementExtension == null)
                {
                    var tmpElement = this.StarHierDataTreeViewModel?.SelectedStarElement;

                    if (tmpElement == null && this.lanravanDim != null && this.lanravanDim.Elements != null)
                        if (this.lanravanDim.Elements.Count > 0)
                            tmpElement = this.lanravanDim.Elements[0];

                    this.AktStarSubsetElementExtension =
                        new StarSubsetElementExtension(this.lanravanDim, tmpElement);
                }

                if(this.AktStarSubsetElementExtension != null)
                {
                    // strange assignment due to the problem that if TreeSpec isn't changed it isn't update in the view
                    this.AktStarSubsetElementExtension.TreeSpec = tmpStarTreeSpec;
                }
            }

            // Spinner visibility is updated even for a null or empty parameter, based on whatever
            // extension is current.
            if (this.AktStarSubsetElementExtension != null && (this.AktStarSubsetElementExtension.TreeSpec == EStarTreeSpec.PREDECESSORS ||
                                                               this.AktStarSubsetElementExtension.TreeSpec == EStarTreeSpec.SUCCESSORS))
            {
                this._dispatcher.Run(() => this.IsCnbTreeSpecIterationVisible = true);
            }
            else
            {
                this._dispatcher.Run(() => this.IsCnbTreeSpecIterationVisible = false);
            }
        }
    }
}
