/*
 * Lets a user build an ordered list of subset elements for one dimension in a grid, then edit each
 * row's exclusions and extensions in modal dialogs. Init stores the cube, helper, dimension,
 * slicers and axis, fills the combo-box value lists and copies the incoming elements into
 * rtStarSubsetElements, the collection bound to CtlDataGrid. Most edits follow one pattern: detach
 * ItemsSource, change the collection through the dispatcher helper, then reattach it. Callers read
 * results through GetData, ResolvedStarDimSubset, GetStarAttributes and GetStarQuerys, which build
 * new containers. Attribute and query state sits in backing fields whose setters refresh the
 * button captions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Controls.ExclusionDesigner;
using GalmeVo.WPF.CommonControls.Controls.ExtensionsDesigner;
using GalmeVo.WPF.CommonControls.Controls.Subset.Queries;
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Helpers;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using Syncfusion.UI.Xaml.ScrollAxis;
using Unity;
using Xceed.Wpf.Toolkit;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    ///     Interaktionslogik für SubsetElementsDesignerControl.xaml
    /// </summary>
    public partial class SubsetElementsDesignerControl : IDisposable
    {
        /// <summary>
        /// Resolved from the static container in the constructor and used for every modal dialog
        /// this control opens.
        /// </summary>
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Most changes to rtStarSubsetElements and to button content go through Run on this
        /// helper.
        /// </summary>
        private readonly IDispatcherHelper _dispatcher;
        /// <summary>
        /// Backing field read directly by CountAttributes. Assignments that should update the
        /// caption go through the _attributes property instead.
        /// </summary>
        private List<StarAttribute> __attributes;
        private bool _isCol;
        /// <summary>
        /// Compared with ESubsetPanelType.Comparison in ShowExtensionsDesigner to decide whether
        /// existing extensions are resolved and checked for Glyph dimensions.
        /// </summary>
        private ESubsetPanelType panelType;
        private StarCube rtStarCube;
        private StarDim rtStarDim;
        private IStarHelper rtStarHelper;
        /// <summary>
        /// Collection index of the last tapped row. It is the grid row index minus one, the same
        /// offset used wherever grid rows are mapped to rtStarSubsetElements.
        /// </summary>
        private int rtSubsetIndex;
        /// <summary>
        /// Its element tree is driven by BtnSync_Click and CtlDataGrid_CellDoubleTapped, so it must
        /// be assigned before either handler runs.
        /// </summary>
        public SubsetElementSelectorControl subsetElementSelectorControl;
        /// <summary>
        /// Set while a designer dialog is awaited so that further cell taps are ignored instead of
        /// opening a second dialog.
        /// </summary>
        private bool dialogOpen;
        /// <summary>
        /// Makes Dispose idempotent: once set, later calls return at once.
        /// </summary>
        private bool rtDisposed;
        /// <summary>
        /// When non-null, GetData writes the gathered subset elements into its SubsetElements.
        /// </summary>
        private StarDimSubset selectedStarDimSubset;
        /// <summary>
        /// Stays null until GetData runs. After that it holds the list exposed by
        /// SeletedSubsetElements.
        /// </summary>
        private List<StarSubsetElement> seletedSubsetElements;
        /// <summary>
        /// Slicer elements from Init, passed on to the extensions designer.
        /// </summary>
        private StarElement[] slicersForExtensions;
        /// <summary>
        /// Resolved inside GetElementsForExclusions. ShowExclusionDialog reads its server functions
        /// when the document has no object.
        /// </summary>
        private IStarMainPage starMainPage;
        private List<StarSubsetElementToShow> subsetElementsToShow;
        /// <summary>
        /// When true, Init hides the Extensions column and the attribute and query buttons.
        /// </summary>
        private bool showForMultipleSlicers;

        /// <summary>
        /// Wraps IntPtr.Zero with ownsHandle true and is released in Dispose(bool).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Holds the strings "0" to "30", filled by InitColumns from DimLevelsCount.
        /// </summary>
        public ObservableCollection<string> LevelsCollection { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// InitColumns creates one level entry per index from 0 up to but not including this value,
        /// which gives 31 entries.
        /// </summary>
        public const int DimLevelsCount = 31;
        public Func<bool> CanExecuteOkFunc { get; set; }

        /// <summary>
        /// When set to AxisType.Multi, the attribute and query buttons are collapsed.
        /// </summary>
        private AxisType rtAxisType { get; set; }

        /// <summary>
        /// Read by ShowExclusionsDesigner. Its LanravanObj supplies the session uid for the
        /// exclusion server request.
        /// </summary>
        public IStarObj DocumentStarObj { get; set; }
        /// <summary>
        /// Handed unchanged to QueryDialog.Init when the queries button is clicked.
        /// </summary>
        public AllPowerResult DocumentAllPowerResult { get; set; }

        /// <summary>
        /// Values for the restriction combo box. InitColumns clears and refills this same instance
        /// rather than replacing it.
        /// </summary>
        private ObservableCollection<EStarSubsetElementRestriction> _elementRestrictionCollection =
            new ObservableCollection<EStarSubsetElementRestriction>();

        public ObservableCollection<EStarSubsetElementRestriction> ElementRestrictionCollection
        {
            get { return _elementRestrictionCollection; }
            // Replacing the whole collection raises PropertyChanged so bindings pick up the new
            // instance. Filling the existing instance relies on its own collection notifications.
            set
            {
                _elementRestrictionCollection = value;
                OnPropertyChanged(nameof(ElementRestrictionCollection));
            }
        }

        /// <summary>
        /// Starts empty. InitColumns fills it with the distinct EStarSubsetElementSpec values.
        /// </summary>
        private ObservableCollection<EStarSubsetElementSpec> _elementSpecCollection = new ObservableCollection<EStarSubsetElementSpec>
        (
                new List<EStarSubsetElementSpec>()
        );

        public ObservableCollection<EStarSubsetElementSpec> ElementSpecCollection
        {
            get { return _elementSpecCollection; }
            set
            {
                _elementSpecCollection = value;
                OnPropertyChanged(nameof(ElementSpecCollection));
            }
        }

        /// <summary>
        /// Services are resolved before InitializeComponent, and DataContext is set to the control
        /// itself so XAML bindings reach the collections. The combo-box renderer is swapped for one
        /// that calls ComboDropDownClosed.
        /// </summary>
        public SubsetElementsDesignerControl()
        {
            _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
            _dialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();

            InitializeComponent();

            DataContext = this;

            // Removing the existing "ComboBox" renderer first frees that key for the replacement
            // added on the next line.
            CtlDataGrid.CellRenderers.Remove("ComboBox");
            CtlDataGrid.CellRenderers.Add("ComboBox", new OneClickDropDownComboBoxRenderer(ComboDropDownClosed));
            CtlDataGrid.CurrentCellDropDownSelectionChanged += CtlDataGridOnCurrentCellDropDownSelectionChanged;
        }

        /// <summary>
        /// Builds a new subset for rtStarDim, so Init must have run first. For each row it fills a
        /// missing extension Dim from the helper. For TreeSpec All only, it also fills a missing
        /// Element from that Dim. Example: an extension with Dim null, TreeSpec All and Element
        /// null gets both set. These fills change the extension objects shared with the grid rows.
        /// Each row is then added as a shallow Clone.
        /// </summary>
        public StarDimSubset ResolvedStarDimSubset
        {
            get
            {
                var lcReturn = new StarDimSubset
                {
                    Dim = rtStarDim,
                    DimId = rtStarDim.DimId,
                    SubsetElements = new List<StarSubsetElement>()
                };
                foreach (var lcSubsetElement in rtStarSubsetElements)
                {
                    // Null and empty extension lists are skipped, and the row is cloned as it is.
                    if (lcSubsetElement.Extensions != null)
                    {
                        if (lcSubsetElement.Extensions.Count > 0)
                        {
                            foreach (var lcStarSubsetElementExtension in lcSubsetElement.Extensions)
                            {
                                if (lcStarSubsetElementExtension.Dim == null)
                                {
                                    lcStarSubsetElementExtension.Dim = rtStarHelper.GetDimFromDimId(lcStarSubsetElementExtension.DimId, true);
                                }

                                // Only TreeSpec All resolves the element. Extensions with any
                                // other spec keep a null Element.
                                if (lcStarSubsetElementExtension.TreeSpec == EStarTreeSpec.All && lcStarSubsetElementExtension.Element == null)
                                {
                                    lcStarSubsetElementExtension.Element = lcStarSubsetElementExtension.Dim.GetElementById(lcStarSubsetElementExtension.ElementId);
                                }
                            }
                        }
                    }

                    // Clone takes DimId from rtStarDim, so every returned element carries the
                    // control's dimension id.
                    lcReturn.SubsetElements.Add(Clone(rtStarDim, lcSubsetElement));
                }

                return lcReturn;
            }
        }

        /// <summary>
        /// Null until GetData has run at least once.
        /// </summary>
        public List<StarSubsetElement> SeletedSubsetElements
        {
            get { return seletedSubsetElements; }
        }

        private ObservableCollection<StarSubsetElement> rtStarSubsetElements = new ObservableCollection<StarSubsetElement>();

        public ObservableCollection<StarSubsetElement> StarSubsetElements
        {
            get { return rtStarSubsetElements; }
        }

        /// <summary>
        /// Each assignment, including the one in Init and the one after the attribute dialog,
        /// recomputes the attribute button caption.
        /// </summary>
        private List<StarAttribute> _attributes
        {
            get { return __attributes; }
            set
            {
                __attributes = value;
                SetInfosAttributeButton();
            }
        }

        private StarQuerys __queries;

        /// <summary>
        /// Each assignment recomputes the query button caption from the new value.
        /// </summary>
        private StarQuerys _queries
        {
            get { return __queries; }
            set
            {
                __queries = value;
                SetInfosQueryButton();
            }
        }

        /// <summary>
        /// Raised with the current BtnDelete.IsEnabled value whenever the button states are
        /// recomputed, sometimes twice in one selection change.
        /// </summary>
        public event EventHandler<bool> ButtonDeleteEnabledChanged = null;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Adds the element as an OrdinaryElement row with Nummer 0 and the control's DimId, then
        /// selects and scrolls to the new last row. Duplicates are not checked here;
        /// ContainsStarElement can be used beforehand.
        /// </summary>
        public void Append(StarElement pmStarElement)
        {
            CtlDataGrid.ItemsSource = null;

            var lcStarSubsetElement = new StarSubsetElement
            {
                DimId = rtStarDim.DimId,
                Element = pmStarElement,
                ElementId = pmStarElement.ID,
                SubsetElementSpec = EStarSubsetElementSpec.OrdinaryElement,
                Nummer = 0
            };

            // The level column is editable only for Multiple rows, and the new row is an
            // OrdinaryElement.
            LevelColumn.AllowEditing = false;
            _dispatcher.Run(() =>
            {
                rtStarSubsetElements.Add(lcStarSubsetElement);
            });
            CtlDataGrid.ItemsSource = rtStarSubsetElements;

            SelectLastRowAndScroll();
            CheckSubsets();
        }

        /// <summary>
        /// Empties the list while the grid is detached, then rebinds it to the now-empty
        /// collection.
        /// </summary>
        public void Clear()
        {
            CtlDataGrid.ItemsSource = null;

            _dispatcher.Run(() =>
            {
                rtStarSubsetElements.Clear();
            });

            CtlDataGrid.ItemsSource = rtStarSubsetElements;
            CheckSubsets();
        }

        /// <summary>
        /// A null argument returns false. The comparison calls Equals on the argument, so a row
        /// whose Element is null is passed as the argument and is never dereferenced.
        /// </summary>
        public bool ContainsStarElement(StarElement pmStarElement)
        {
            if (pmStarElement == null)
            {
                return false;
            }

            return rtStarSubsetElements.Any(x => pmStarElement.Equals(x.Element));
        }

        /// <summary>
        /// Returns false only when CtlDataGrid is null. Otherwise it takes every row, not just the
        /// rows selected in the grid, through ResolvedStarDimSubset, and stores the list in
        /// seletedSubsetElements and in selectedStarDimSubset if one is set.
        /// </summary>
        public bool GetData()
        {
            var lcReturn = false;
            if (CtlDataGrid != null)
            {
                seletedSubsetElements = GetSelectedElements();

                if (selectedStarDimSubset != null)
                {
                    selectedStarDimSubset.SubsetElements = seletedSubsetElements;
                }

                lcReturn = true;
            }

            return lcReturn;
        }

        /// <summary>
        /// Copies the attribute references into a new StarAttributes. _attributes must be non-null,
        /// because the loop iterates it directly.
        /// </summary>
        public StarAttributes GetStarAttributes()
        {
            var lcReturn = new StarAttributes();
            foreach (var lcAttribut in _attributes)
            {
                lcReturn.Add(lcAttribut);
            }

            return lcReturn;
        }

        /// <summary>
        /// Returns null when no queries are set. Otherwise it returns a new container with a
        /// presized list holding the same StarQuery instances and copies of the four settings.
        /// Queries must be non-null here, unlike in CountQueries.
        /// </summary>
        public StarQuerys GetStarQuerys()
        {
            StarQuerys lcReturn = null;

            if (_queries != null)
            {
                lcReturn = new StarQuerys();

                lcReturn.Queries = new List<StarQuery>(_queries.Queries.Count);

                foreach (var lcQuerie in _queries.Queries)
                {
                    lcReturn.Queries.Add(lcQuerie);
                }

                lcReturn.Activate = _queries.Activate;
                lcReturn.Ascending = _queries.Ascending;
                lcReturn.DoSort = _queries.DoSort;
                lcReturn.MaxNumberResults = _queries.MaxNumberResults;
            }

            return lcReturn;
        }

        /// <summary>
        /// Order matters here. Fields are stored first, then InitColumns fills the value lists,
        /// then rows are loaded. Assigning attributes and queries next refreshes the captions.
        /// Buttons start disabled and the selection handler is attached. With isFromRuntime, rows
        /// come from starSubsetExtension in edit mode; otherwise the grid starts empty.
        /// </summary>
        public void Init(
            StarCube pmStarCube,
            IStarHelper pmStarHelper,
            StarDim pmStarDim,
            List<StarSubsetElement> pmStarSubsetElements,
            StarAttributes starAttributes,
            StarQuerys starQuerys,
            bool showForMultipleSlicersIn,
            StarElement[] slicers,
            AxisType axisType,
            bool isFromRuntime = false,
            bool isEditMode = false,
            StarSubsetExtension starSubsetExtension = null)
        {
            rtStarCube = pmStarCube;
            rtStarHelper = pmStarHelper;
            rtStarDim = pmStarDim;
            slicersForExtensions = slicers;
            showForMultipleSlicers = showForMultipleSlicersIn;

            // _isCol is passed to the exclusion, attribute and query dialogs.
            _isCol = axisType == AxisType.Col;
            rtAxisType = axisType;

            InitColumns();

            if (isFromRuntime)
            {
                InitRows(pmStarDim, isEditMode ? starSubsetExtension?.SubsetElements : new List<StarSubsetElement>());
            }
            else
            {
                InitRows(pmStarDim, pmStarSubsetElements);
                // Whether the level column is editable is decided from the first row only, and
                // only when at least one row exists.
                if (pmStarSubsetElements.Count > 0)
                {
                    LevelColumn.AllowEditing = pmStarSubsetElements[0].SubsetElementSpec == EStarSubsetElementSpec.Multiple;
                }
            }

            _attributes = starAttributes;
            _queries = starQuerys;

            // Nothing is selected after loading, so all four buttons start disabled and listeners
            // are told the delete state.
            BtnUp.IsEnabled = BtnDown.IsEnabled = BtnDelete.IsEnabled = BtnSync.IsEnabled = false;
            ButtonDeleteEnabledChanged?.Invoke(this, BtnDelete.IsEnabled);

            // Removing before adding keeps a single subscription when Init is called more than
            // once.
            CtlDataGrid.SelectionChanged -= CtlDataGridSelectionChanged;
            CtlDataGrid.SelectionChanged += CtlDataGridSelectionChanged;

            // Multi-slicer mode hides the Extensions column and both buttons whatever the axis is.
            if (showForMultipleSlicers)
            {
                CtlDataGrid.Columns["Extensions"].IsHidden = true;
                BtnAttribs.Visibility = Visibility.Collapsed;
                BtnQueries.Visibility = Visibility.Collapsed;
            }
            else
            {
                BtnAttribs.Visibility = rtAxisType == AxisType.Multi ? Visibility.Collapsed : Visibility.Visible;
                BtnQueries.Visibility = rtAxisType == AxisType.Multi ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// The only localized text it sets is the button tooltips.
        /// </summary>
        public void Localize()
        {
            SetToolTips();
        }

        /// <summary>
        /// Sends one GetExclusionElements action carrying the session uid of the document's object,
        /// or an empty uid when there is none. The main page is resolved on the dispatcher and the
        /// server call is made on it. ShowExclusionDialog then reads the element list from the
        /// object, or from WcfServerFunctions when there is no object. The dialog is shown on the
        /// dispatcher.
        /// </summary>
        internal void GetElementsForExclusions(IStarObj starObjIn, List<StarSubsetElement> subsetElementsForExclusionInfoIn,
            int index)
        {
            var lcStarLanravanObjSessionObjectUid = "";
            IStarLightLanravanObj lcStarLanravanObj = null;

            if (starObjIn != null && starObjIn.LanravanObj != null)
            {
                lcStarLanravanObj = starObjIn.LanravanObj;
                lcStarLanravanObjSessionObjectUid = lcStarLanravanObj.SessionObjectUid;
            }

            var lcServerAction = new ServerAction
            {
                ActionType = EActionType.GetExclusionElements,
                ObjectUid = lcStarLanravanObjSessionObjectUid,
                SubsetElements = subsetElementsForExclusionInfoIn
            };

            var lcServerActionList = new List<ServerAction>();
            lcServerActionList.Add(lcServerAction);

            _dispatcher.Run(() =>
            {
                starMainPage = CommonControlsStaticInstances.Container.Resolve<IStarMainPage>();
            });

            starMainPage.WcfServerFunctions.CallExecuteSeverAction("", lcServerAction, null, lcStarLanravanObj, lcServerActionList, true);

            _dispatcher.Run(() =>
            {
                ShowExclusionDialog(subsetElementsForExclusionInfoIn, index, lcStarLanravanObj);
            });
        }
        /// <summary>
        /// Works on the first element of the list only and edits row index of the grid. Exclusion
        /// elements lacking a Dim, a DimId or a MasterId take the subset element's Dim. On Ok, when
        /// GetData succeeds, the new exclusions replace the row's exclusions and the grid is
        /// rebound. The last Init flag is true when the row's restriction is All.
        /// </summary>
        internal void ShowExclusionDialog(List<StarSubsetElement> subsetElementsForExclusionInfoIn, int index, IStarLightLanravanObj lcStarLanravanObj)
        {
            StarSubsetElementExclusions lcStarSubsetElementExclusions;

            var lcStarSubsetElementExclusionsOld = subsetElementsForExclusionInfoIn[0].Exclusions;
            var exclusionElementList = new List<StarElement>();
            if (lcStarLanravanObj != null)
            {
                exclusionElementList = lcStarLanravanObj.ExclusionElements;
            }
            else
            {
                exclusionElementList = starMainPage.WcfServerFunctions.ExclusionElementListByTreeSpec;
            }

            foreach (var lcExcl in exclusionElementList)
            {
                // Example: an element with a Dim whose DimId.MasterId is empty is also reassigned,
                // not only one with a null Dim.
                if (lcExcl.Dim == null || lcExcl.Dim.DimId == null || string.IsNullOrEmpty(lcExcl.Dim.DimId.MasterId))
                {
                    lcExcl.Dim = subsetElementsForExclusionInfoIn[0].Element.Dim;
                }
            }

            var lcExclusionControl = new ExclusionControl(_isCol);
            lcExclusionControl.Init(subsetElementsForExclusionInfoIn[0]?.Element?.Dim,
                exclusionElementList, lcStarSubsetElementExclusionsOld, _isCol, subsetElementsForExclusionInfoIn[0].SubsetElementRestriction == EStarSubsetElementRestriction.All);

            var dialogPar = new DialogPar
            {
                Content = lcExclusionControl,
                DialogType = DialogType.OkCancel,
                Width = 800,
                Height = 600,
                CanDownSize = false,
                CanMaximize = false
            };

            // GetAwaiter().GetResult() below waits synchronously until the dialog closes.
            var lcDialogResult = _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true);

            if (lcDialogResult.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                if (lcExclusionControl.GetData())
                {
                    lcStarSubsetElementExclusions = lcExclusionControl.GetExclusions();

                    _dispatcher.Run(() =>
                    {
                        rtStarSubsetElements[index].Exclusions = lcStarSubsetElementExclusions;
                        CtlDataGrid.ItemsSource = null;
                        CtlDataGrid.ItemsSource = rtStarSubsetElements;
                    });
                }
            }

            // Runs for both Ok and Cancel, so focus returns to the control either way.
            ClearBusyIndicator();

            _dispatcher.Run(SetFocusUpdateLayout);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The dialog edits a new container holding the same attribute instances. On Cancel,
        /// _attributes is left unchanged. On Ok, the property setter stores the result and
        /// refreshes the caption. _attributes must be non-null.
        /// </summary>
        private async void BtnAttribs_OnClick(object sender, RoutedEventArgs e)
        {
            var lcAttributeControl = new AttributeControl();

            var lcStarAttributes = new StarAttributes();

            foreach (var lcAttribut in _attributes)
            {
                lcStarAttributes.Add(lcAttribut);
            }

            await lcAttributeControl.Init(rtStarHelper, lcStarAttributes, _isCol);

            var dialogPar = new DialogPar
            {
                Content = lcAttributeControl,
                DialogType = DialogType.OkCancel,
                Width = 800,
                Height = 600,
                CanDownSize = false,
                CanMaximize = false
            };

            var lcDialogResult = _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true);

            if (lcDialogResult.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                _attributes = lcAttributeControl.GetAttributes();
            }
        }

        /// <summary>
        /// Reads __queries directly, so it must be non-null. The dialog gets a copy of the settings
        /// and query list plus a snapshot of the current rows. Its Ok button is enabled by
        /// queriesDialog.CanExecute.
        /// </summary>
        private async void BtnQueries_OnClick(object sender, RoutedEventArgs e)
        {
            var lcStarQuerys = new StarQuerys
            {
                Activate = __queries.Activate,
                Ascending = __queries.Ascending,
                DoSort = __queries.DoSort,
                MaxNumberResults = __queries.MaxNumberResults,
                Queries = new List<StarQuery>(__queries.Queries)
            };

            var queriesDialog = new QueryDialog();
            await queriesDialog.Init(rtStarHelper, DocumentAllPowerResult, lcStarQuerys, rtStarDim,
                rtStarSubsetElements.ToList(), rtStarCube, _isCol);

            var dialogPar = new DialogPar
            {
                Content = queriesDialog,
                DialogType = DialogType.OkCancel,
                Width = 800,
                Height = 600,
                CanDownSize = false,
                CanMaximize = false,
                CanExecuteOkFunc = queriesDialog.CanExecute
            };

            var lcDialogResult = _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true);

            if (lcDialogResult.GetAwaiter().GetResult() == DialogResult.Ok)
            {
                _queries = queriesDialog.SeletedStarQuerys;

                SetInfosQueryButton();
            }
        }

        /// <summary>
        /// Delete works on every selected row, whereas up and down work only with a single
        /// selection.
        /// </summary>
        private void BtnDeleteClick(object pmSender, RoutedEventArgs pmE)
        {
            DeleteSelectedRows();
        }

        /// <summary>
        /// Acts only with exactly one row selected that is not the last. Example with 3 rows: index
        /// 1 moves to 2 and stays selected. Down is then disabled, because 2 equals Count - 1.
        /// </summary>
        private void BtnDownClick(object pmSender, RoutedEventArgs pmE)
        {
            int lcSelectedindex;
            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                lcSelectedindex = CtlDataGrid.SelectedIndex;


                if (lcSelectedindex < rtStarSubsetElements.Count - 1)
                {
                    CtlDataGrid.ItemsSource = null;
                    _dispatcher.Run(() =>
                    {
                        rtStarSubsetElements.Move(lcSelectedindex, lcSelectedindex + 1);
                    });
                    CtlDataGrid.ItemsSource = rtStarSubsetElements;

                    CtlDataGrid.SelectedIndex = lcSelectedindex + 1;
                    ScrollSelectedRowIntoView();

                    SetButtonsUpDownEnabled();
                }
            }

            CheckSubsets();
        }

        /// <summary>
        /// Mirror of BtnDownClick. Index 0 cannot move up, so a click there only reaches
        /// CheckSubsets.
        /// </summary>
        private void BtnUpClick(object pmSender, RoutedEventArgs pmE)
        {
            int lcSelectedindex;
            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                lcSelectedindex = CtlDataGrid.SelectedIndex;

                if (lcSelectedindex > 0)
                {
                    CtlDataGrid.ItemsSource = null;
                    _dispatcher.Run(() =>
                    {
                        rtStarSubsetElements.Move(lcSelectedindex, lcSelectedindex - 1);
                    });

                    CtlDataGrid.ItemsSource = rtStarSubsetElements;

                    CtlDataGrid.SelectedIndex = lcSelectedindex - 1;
                    ScrollSelectedRowIntoView();

                    SetButtonsUpDownEnabled();
                }
            }

            CheckSubsets();
        }

        /// <summary>
        /// Selects the selected row's element in the selector's element tree. It does nothing when
        /// no row is selected.
        /// </summary>
        private void BtnSync_Click(object sender, RoutedEventArgs e)
        {
            if (CtlDataGrid.SelectedItem != null)
                subsetElementSelectorControl.CtlElementTree.SetSelectedItem(((StarSubsetElement)CtlDataGrid.SelectedItem)
                    .Element);
        }

        private void CheckSubsets()
        {
        }

        private void ClearBusyIndicator()
        {
        }

        /// <summary>
        /// Shallow copy: Exclusions, Extensions and StarAttributes stay shared with the source.
        /// DimId comes from the dimension argument, not from the source element.
        /// </summary>
        private StarSubsetElement Clone(StarDim pmStarDim, StarSubsetElement pmStarSubsetElement)
        {
            return new StarSubsetElement
            {
                DimId = pmStarDim.DimId,
                Element = pmStarSubsetElement.Element,
                ElementId = pmStarSubsetElement.ElementId,
                Exclusions = pmStarSubsetElement.Exclusions,
                Extensions = pmStarSubsetElement.Extensions,
                Key = pmStarSubsetElement.Key,
                Nummer = pmStarSubsetElement.Nummer,
                StarAttributes = pmStarSubsetElement.StarAttributes,
                SubsetElementRestriction = pmStarSubsetElement.SubsetElementRestriction,
                SubsetElementSpec = pmStarSubsetElement.SubsetElementSpec
            };
        }

        /// <summary>
        /// Called by the replacement combo-box renderer when its drop-down closes; it clears the
        /// grid selection.
        /// </summary>
        private void ComboDropDownClosed()
        {
            CtlDataGrid.ClearSelections(false);
        }

        /// <summary>
        /// ElementId falls back to Element.ID only when the given id is null and an element exists.
        /// DimId is set only when Element, its Dim and its DimId are all non-null. StarAttributes
        /// are not copied.
        /// </summary>
        private StarSubsetElement ConvertFromToShow(StarSubsetElementToShow starSubsetElementIn)
        {
            var lcReturn = new StarSubsetElement();
            lcReturn.Element = starSubsetElementIn.Element;
            if (starSubsetElementIn.ElementId == null && starSubsetElementIn.Element != null)
            {
                lcReturn.ElementId = starSubsetElementIn.Element.ID;
            }

            else
            {
                lcReturn.ElementId = starSubsetElementIn.ElementId;
            }

            lcReturn.Exclusions = starSubsetElementIn.Exclusions;

            lcReturn.Extensions = starSubsetElementIn.Extensions;
            lcReturn.Key = starSubsetElementIn.Key;
            lcReturn.Nummer = starSubsetElementIn.Nummer;
            lcReturn.SubsetElementRestriction = starSubsetElementIn.SubsetElementRestriction;
            lcReturn.SubsetElementSpec = starSubsetElementIn.SubsetElementSpec;

            if (starSubsetElementIn.Element != null && starSubsetElementIn.Element.Dim != null &&
                starSubsetElementIn.Element.Dim.DimId != null)
            {
                lcReturn.DimId = starSubsetElementIn.Element.Dim.DimId;
            }

            return lcReturn;
        }

        /// <summary>
        /// A null list counts as 0, so the caption shows zero instead of throwing.
        /// </summary>
        private int CountAttributes()
        {
            if (__attributes == null)
            {
                return 0;
            }

            return __attributes.Count;
        }

        /// <summary>
        /// A null container or a null Queries list both count as 0.
        /// </summary>
        private int CountQueries()
        {
            if (__queries == null || __queries.Queries == null)
            {
                return 0;
            }

            return __queries.Queries.Count;
        }

        /// <summary>
        /// Double-clicking a data row selects its element in the selector tree. Taps on anything
        /// other than a StarSubsetElement record are ignored.
        /// </summary>
        private void CtlDataGrid_CellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            if (e.Record is StarSubsetElement lcStarSubsetElement)
            {
                subsetElementSelectorControl.CtlElementTree.SetSelectedItem(lcStarSubsetElement.Element);
            }
        }

        /// <summary>
        /// The flag blocks re-entry while an awaited designer is open, and finally clears it even
        /// if resolving the row or the dialog throws. Only the Extensions and Exclusions columns
        /// open a designer; taps on other columns do nothing further.
        /// </summary>
        private async void CtlDataGrid_OnCellTapped(object sender, GridCellTappedEventArgs e)
        {
            if (dialogOpen)
            {
                return;
            }

            try
            {
                dialogOpen = true;

                //Index of the currently interacting column
                int columnInd = GridIndexResolver.ResolveToGridVisibleColumnIndex(CtlDataGrid, e.RowColumnIndex.ColumnIndex);
                //Name of the mapped column
                string name = CtlDataGrid.Columns[columnInd].MappingName;
                //Determines the current interacting item index
                rtSubsetIndex = e.RowColumnIndex.RowIndex - 1;
                StarSubsetElement element = rtStarSubsetElements[rtSubsetIndex];

                if (name.Equals("Extensions"))
                {
                    await ShowExtensionsDesigner(rtSubsetIndex);
                }
                else if (name.Equals("Exclusions"))
                {
                    await ShowExclusionsDesigner(rtSubsetIndex);
                }
            }
            finally
            {
                dialogOpen = false;
            }
        }

        /// <summary>
        /// The grid is detached while the row changes. Any non-Multiple spec chosen resets that
        /// row's Nummer to 0. Example: switching row 2 from Multiple to OrdinaryElement sets
        /// rtStarSubsetElements[1].Nummer to 0. When the change is in column index 1, it also
        /// disables the level column. Column widths are then recalculated for the new content.
        /// </summary>
        private void CtlDataGridOnCurrentCellDropDownSelectionChanged(object pmSender,
            CurrentCellDropDownSelectionChangedEventArgs pmE)
        {
            CtlDataGrid.ClearSelections(false);
            CtlDataGrid.ItemsSource = null;

            if (pmE.SelectedItem is EStarSubsetElementSpec lcEStarSubsetElementSpec)
                if (lcEStarSubsetElementSpec != EStarSubsetElementSpec.Multiple)
                {
                    _dispatcher.Run(() =>
                    {
                        rtStarSubsetElements[pmE.RowColumnIndex.RowIndex - 1].Nummer = 0;
                    });
                }

            if (pmE.RowColumnIndex.ColumnIndex == 1)
            {
                LevelColumn.AllowEditing = pmE.SelectedItem is EStarSubsetElementSpec lcEStarSubsetElementSpecSelected &&
                                              lcEStarSubsetElementSpecSelected == EStarSubsetElementSpec.Multiple;
            }

            CtlDataGrid.ItemsSource = rtStarSubsetElements;

            foreach (GridColumn lcGridColumn in CtlDataGrid.Columns)
            {
                CtlDataGrid.GridColumnSizer.ResetAutoCalculation(lcGridColumn);
            }

            CtlDataGrid.GridColumnSizer.Refresh();
        }

        /// <summary>
        /// All buttons reset to disabled first. With one row selected, Delete and Sync are enabled,
        /// Up is enabled unless it is the first row and Down unless it is the last, and level
        /// editing follows that row's spec. Example: with a single row, Up and Down both stay
        /// disabled. With several rows selected, only Delete is enabled.
        /// </summary>
        private void CtlDataGridSelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE)
        {
            BtnUp.IsEnabled = BtnDown.IsEnabled = BtnDelete.IsEnabled = BtnSync.IsEnabled = false;
            ButtonDeleteEnabledChanged?.Invoke(this, BtnDelete.IsEnabled);

            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                BtnDelete.IsEnabled = true;
                ButtonDeleteEnabledChanged?.Invoke(this, BtnDelete.IsEnabled);

                if (CtlDataGrid.SelectedIndex > 0)
                {
                    BtnUp.IsEnabled = true;
                }

                if (CtlDataGrid.SelectedIndex < rtStarSubsetElements.Count - 1)
                {
                    BtnDown.IsEnabled = true;
                }

                LevelColumn.AllowEditing =
                    rtStarSubsetElements[CtlDataGrid.SelectedIndex].SubsetElementSpec ==
                    EStarSubsetElementSpec.Multiple;

                BtnSync.IsEnabled = true;
            }
            else if (CtlDataGrid.SelectedItems.Count > 1)
            {
                BtnDelete.IsEnabled = true;
                ButtonDeleteEnabledChanged?.Invoke(this, BtnDelete.IsEnabled);
            }
        }

        /// <summary>
        /// Grid row indices are turned into collection indices, then sorted descending so each
        /// removal leaves the lower indices valid. Selection returns to the first selected row's
        /// position if it still exists, otherwise to the last row. Example: with 5 rows, deleting
        /// indices 3 and 4 leaves 3, so index 2 is selected.
        /// </summary>
        private void DeleteSelectedRows()
        {
            if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
            {
                var lcSelectedIndices = new List<int>();
                var lcFirstRowIndex = CtlDataGrid.SelectionController.SelectedRows[0].RowIndex;
                foreach (GridRowInfo lcRowInfo in CtlDataGrid.SelectionController.SelectedRows)
                {
                    lcSelectedIndices.Add(lcRowInfo.RowIndex - 1);
                }

                lcSelectedIndices.Sort(new DescendingIntComparer());
                CtlDataGrid.ItemsSource = null;
                foreach (var lcSelectedindex in lcSelectedIndices)
                {
                    if (lcSelectedindex > -1 && lcSelectedindex < rtStarSubsetElements.Count)
                    {
                        _dispatcher.Run(() =>
                        {
                            rtStarSubsetElements.RemoveAt(lcSelectedindex);
                        });
                    }
                }
                CtlDataGrid.ItemsSource = rtStarSubsetElements;

                if (lcFirstRowIndex - 1 < rtStarSubsetElements.Count)
                {
                    CtlDataGrid.SelectedIndex = lcFirstRowIndex - 1;
                }
                else if (rtStarSubsetElements.Count > 0)
                {
                    CtlDataGrid.SelectedIndex = rtStarSubsetElements.Count - 1;
                }
            }

            CheckSubsets();
        }

        /// <summary>
        /// Returns every row in resolved and cloned form, not only the rows highlighted in the
        /// grid.
        /// </summary>
        private List<StarSubsetElement> GetSelectedElements()
        {
            var lcSubsetElements = new List<StarSubsetElement>();

            if (rtStarSubsetElements != null)
            {
                foreach (var lcStarSubsetElement in ResolvedStarDimSubset.SubsetElements)
                {
                    lcSubsetElements.Add(lcStarSubsetElement);
                }
            }

            return lcSubsetElements;
        }

        /// <summary>
        /// Enum.GetValues returns one entry per named constant, so aliased names repeat a value.
        /// Distinct drops those repeats before the lists are filled.
        /// </summary>
        private void InitColumns()
        {
            var lcElementSpecs = Enum.GetValues<EStarSubsetElementSpec>().Distinct().ToArray();
            var lcElementRestrictions = Enum.GetValues<EStarSubsetElementRestriction>().Distinct().ToArray();

            _dispatcher.Run(() =>
            {
                ElementSpecCollection.Clear();
                foreach (var lcElementSpec in lcElementSpecs)
                {
                    ElementSpecCollection.Add(lcElementSpec);
                }

                LevelsCollection.Clear();
                for (var lcIndex = 0; lcIndex < DimLevelsCount; lcIndex++)
                {
                    LevelsCollection.Add(lcIndex.ToString());
                }


                ElementRestrictionCollection.Clear();
                foreach (var lcElementRestriction in lcElementRestrictions)
                {
                    ElementRestrictionCollection.Add(lcElementRestriction);
                }
            });
        }

        /// <summary>
        /// A null dimension returns early and leaves the current rows untouched. Missing elements
        /// are looked up by id on the caller's objects, which are changed in place. Clones are
        /// added to the grid, so later edits don't reach the caller's list.
        /// </summary>
        private void InitRows(StarDim pmStarDim, List<StarSubsetElement> pmStarSubsetElements)
        {
            if (pmStarDim == null)
            {
                return;
            }

            rtStarSubsetElements.Clear();
            foreach (var lcStarSubsetElement in pmStarSubsetElements)
            {
                if (lcStarSubsetElement.Element == null)
                {
                    lcStarSubsetElement.Element = pmStarDim.GetElementById(lcStarSubsetElement.ElementId);
                }
                _dispatcher.Run(() =>
                {
                    rtStarSubsetElements.Add(Clone(pmStarDim, lcStarSubsetElement));
                });
            }

            CtlDataGrid.ItemsSource = rtStarSubsetElements;
            CheckSubsets();
        }

        /// <summary>
        /// A SelectedIndex of -1 means nothing is selected. Otherwise, adding one converts the
        /// collection index to the grid row index, the reverse of the minus-one offset used
        /// elsewhere.
        /// </summary>
        private void ScrollSelectedRowIntoView()
        {
            if (CtlDataGrid.SelectedIndex > -1)
            {
                CtlDataGrid.ScrollInView(new RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
            }
        }

        /// <summary>
        /// On an empty view the index becomes -1, which clears the selection and skips scrolling.
        /// </summary>
        private void SelectLastRow()
        {
            var lcRowCount = CtlDataGrid.View.Records.Count - 1;

            CtlDataGrid.SelectedIndex = lcRowCount;
            ScrollSelectedRowIntoView();
        }

        /// <summary>
        /// The null-conditional chain compares null with 0 as false, so a missing view or an empty
        /// view leaves the selection unchanged.
        /// </summary>
        private void SelectLastRowAndScroll()
        {
            if (CtlDataGrid?.View?.Records?.Count > 0)
            {
                var lcRowCount = CtlDataGrid.View.Records.Count - 1;

                CtlDataGrid.SelectedIndex = lcRowCount;
            }

            ScrollSelectedRowIntoView();
        }

        /// <summary>
        /// A null indicator is ignored. A null or empty message is shown as an empty string.
        /// </summary>
        private void SetBusyIndicator(BusyIndicator busyIndicatorIn, string messageIn)
        {
            if (busyIndicatorIn != null)
            {
                busyIndicatorIn.IsBusy = true;
                busyIndicatorIn.Visibility = Visibility.Visible;

                if (!string.IsNullOrEmpty(messageIn))
                {
                    busyIndicatorIn.BusyContent = messageIn;
                }
                else
                {
                    busyIndicatorIn.BusyContent = "";
                }
            }
        }

        /// <summary>
        /// Recomputes Up and Down from the current index without touching Delete. The event still
        /// reports Delete's unchanged state so listeners stay in sync.
        /// </summary>
        private void SetButtonsUpDownEnabled()
        {
            if (CtlDataGrid.SelectedIndex > 0)
            {
                BtnUp.IsEnabled = true;
            }
            else
            {
                BtnUp.IsEnabled = false;
            }

            if (CtlDataGrid.SelectedIndex < (rtStarSubsetElements.Count - 1))
            {
                BtnDown.IsEnabled = true;
            }
            else
            {
                BtnDown.IsEnabled = false;
            }

            ButtonDeleteEnabledChanged?.Invoke(this, BtnDelete.IsEnabled);
        }

        /// <summary>
        /// Called after the exclusion dialog closes so the control regains focus and its layout
        /// reflects the rebound grid.
        /// </summary>
        private void SetFocusUpdateLayout()
        {
            Focus();
            UpdateLayout();
        }

        /// <summary>
        /// The count is taken before dispatching. Exactly 1 uses the singular text; 0 and larger
        /// counts use the plural. Example: 3 attributes gives "3 " followed by the localized
        /// plural.
        /// </summary>
        private void SetInfosAttributeButton()
        {
            var lcAnzahl = CountAttributes();

            _dispatcher.Run(() =>
            {
                if (lcAnzahl == 0)
                {
                    BtnAttribs.Content = lcAnzahl + " " + "Attributes".GetLocalized();
                }
                else if (lcAnzahl == 1)
                {
                    BtnAttribs.Content = lcAnzahl + " " + "Attribute".GetLocalized();
                }
                else if (lcAnzahl > 1)
                {
                    BtnAttribs.Content = lcAnzahl + " " + "Attributes".GetLocalized();
                }
            });
        }

        /// <summary>
        /// Same rule as the attribute caption: the singular text only for exactly one query, the
        /// plural for 0 or more than one.
        /// </summary>
        private void SetInfosQueryButton()
        {
            var lcAnzahl = CountQueries();

            _dispatcher.Run(() =>
            {
                if (lcAnzahl == 0)
                {
                    BtnQueries.Content = lcAnzahl + " " + "Queries".GetLocalized();
                }
                else if (lcAnzahl == 1)
                {
                    BtnQueries.Content = lcAnzahl + " " + "Query".GetLocalized();
                }
                else if (lcAnzahl > 1)
                {
                    BtnQueries.Content = lcAnzahl + " " + "Queries".GetLocalized();
                }
            });
        }

        /// <summary>
        /// Only Delete, Down and Up get tooltips.
        /// </summary>
        private void SetToolTips()
        {
            _dispatcher.Run(() =>
            {
                ToolTipService.SetToolTip(BtnDelete, "RemoveAllEntriesFromTheSubset".GetLocalized());
                ToolTipService.SetToolTip(BtnDown, "MoveSelectedSubsetEntryDown".GetLocalized());
                ToolTipService.SetToolTip(BtnUp, "MoveSelectedSubsetEntryUp".GetLocalized());
            });
        }

        /// <summary>
        /// Copies the row's identity, spec, restriction and exclusions into a one-element list. A
        /// null Exclusions becomes an empty one, so the dialog always receives existing exclusions.
        /// The method contains no await, so it runs the server request and the dialog synchronously
        /// before returning.
        /// </summary>
        private async Task ShowExclusionsDesigner(int index)
        {
            var lcSearchingServer = "Elemente für Exklusionen vom Server holen ...".GetLocalized();
            var lcSubsetElementsForExclusionInfo = new List<StarSubsetElement>();
            var lcSubsetElemtnToAdd = new StarSubsetElement
            {
                DimId = rtStarSubsetElements[index].DimId,
                ElementId = rtStarSubsetElements[index].ElementId,
                Exclusions = rtStarSubsetElements[index].Exclusions ?? new StarSubsetElementExclusions(),
                Element = rtStarSubsetElements[index].Element,
                SubsetElementSpec = rtStarSubsetElements[index].SubsetElementSpec,
                SubsetElementRestriction = rtStarSubsetElements[index].SubsetElementRestriction
            };
            lcSubsetElementsForExclusionInfo.Add(lcSubsetElemtnToAdd);

            GetElementsForExclusions(DocumentStarObj, lcSubsetElementsForExclusionInfo, index);
        }

        /// <summary>
        /// A missing extension list becomes an empty one. Only in the Comparison panel are missing
        /// Dims and Elements resolved, and those changes remain on the row's objects even if the
        /// dialog is cancelled. If any extension uses a Glyph dimension, the view model is
        /// initialised with the slicers; otherwise the control is. On Ok, a non-null result
        /// replaces the row's extensions.
        /// </summary>
        private async Task ShowExtensionsDesigner(int index)
        {
            dialogOpen = true;
            var parent = new ExtensionsDesignerControlNew();
            var lcExtensionsDesignerViewModel = new ExtensionsDesignerViewModel();
            var lcStarSubsetElementExtensions =
                rtStarSubsetElements[index].Extensions ?? new StarSubsetElementExtensions();
            var isSlicerElementOrEmtpy = false;
            var lcStarElements = new List<StarElement>();
            if (panelType == ESubsetPanelType.Comparison)
                foreach (var lcStarSubsetElementExtension in lcStarSubsetElementExtensions)
                {
                    if (lcStarSubsetElementExtension.Dim == null)
                    {
                        lcStarSubsetElementExtension.Dim = rtStarHelper.GetDimFromDimId(lcStarSubsetElementExtension.DimId, true);
                    }

                    if (lcStarSubsetElementExtension.Element == null)
                    {
                        lcStarSubsetElementExtension.Element =
                            lcStarSubsetElementExtension.Dim.GetElementById(lcStarSubsetElementExtension.ElementId);
                    }

                    if (lcStarSubsetElementExtension.Dim.Type == EStarDimType.Glyph)
                    {
                        lcStarElements.Add(lcStarSubsetElementExtension.Element);
                        isSlicerElementOrEmtpy = true;
                    }
                }

            if (isSlicerElementOrEmtpy)
            {
                lcExtensionsDesignerViewModel.Init(
                    slicersForExtensions,
                    lcStarSubsetElementExtensions,
                    panelType,
                    null,
                    new ElementTreeControl());
            }
            else
            {
                parent.Init(lcStarSubsetElementExtensions, rtStarCube, rtStarDim, rtStarHelper, slicersForExtensions);
            }

            var lcOK = "AcceptChanges".GetLocalized();
            var lcCancel = "cancel".GetLocalized();

            parent.DataContext = lcExtensionsDesignerViewModel;

            var dialogPar = new DialogPar
            {
                Content = parent,
                IsLocalized = false,
                DialogType = DialogType.OkCancel,
                CanMaximize = true,
                CanResize = true,
                Height = 600,
                Width = 500
            };

            // Unlike the other dialogs in this control, this one is awaited instead of waited on
            // synchronously.
            if (await _dialogService.ShowDialogWithResultAsync(dialogPar) == DialogResult.Ok)
            {
                await Task.Run(() =>
                {
                    // GetData runs on a thread-pool thread, and the grid update is marshalled back
                    // through the dispatcher.
                    var lcSelectedStarSubsetElementExtension = parent.GetData();

                    if (lcSelectedStarSubsetElementExtension != null)
                    {
                        _dispatcher.Run(() =>
                        {
                            rtStarSubsetElements[index].Extensions = lcSelectedStarSubsetElementExtension;

                            CtlDataGrid.ItemsSource = null;
                            CtlDataGrid.ItemsSource = rtStarSubsetElements;
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Releases managed resources through Dispose(true). SuppressFinalize tells the runtime no
        /// finalizer pass is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handle and the grid are released only when called from Dispose(). The flag is set on
        /// every path, so a second call does nothing.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle?.Dispose();
                CtlDataGrid?.Dispose();
            }

            rtDisposed = true;
        }
    }
}
