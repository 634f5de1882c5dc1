/*
 * Lets the user build an ordered list of subset element rows from an element tree and turns that
 * list into StarSubsetElementExclusions. Init resolves the incoming exclusions against a
 * dimension's elements, copies them into rtStarSubsetElements, fills the enum choice collections
 * and wires the tree's double-click. After that, elements are added from the tree by button or
 * double-click, moved up or down, or deleted. GetData copies every row, in grid order, into
 * seletedSubsetElements and into a new exclusions container that GetExclusions returns. Each row
 * edit detaches the grid's ItemsSource, changes rtStarSubsetElements through the dispatcher, then
 * rebinds the grid and restores the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Microsoft.Win32.SafeHandles;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Controls.Input;
using Unity;
using SolriNia.WPF.Helpers;


namespace GalmeVo.WPF.CommonControls.Controls.ExclusionDesigner;

/// <summary>
///     Interaction logic for ExclusionControl.xaml
/// </summary>
public partial class ExclusionControl : IDisposable
{
    #region Private fields

    /// <summary>
    /// Init refills this with every distinct EStarSubsetElementRestriction value. The property
    /// setter raises PropertyChanged when the whole collection is replaced.
    /// </summary>
    private ObservableCollection<EStarSubsetElementRestriction> _elementRestrictionCollection =
        new ObservableCollection<EStarSubsetElementRestriction>();

    /// <summary>
    /// Init refills this with every distinct EStarSubsetElementSpec value, in the same way as the
    /// restriction collection.
    /// </summary>
    private ObservableCollection<EStarSubsetElementSpec> _elementSpecCollection = new ObservableCollection<EStarSubsetElementSpec>();
    private IDispatcherHelper _dispatcher;
    private StarDimSubset? selectedStarDimSubset;
    /// <summary>
    /// Holds the rows copied by GetDataSelectedElement, or the rows built by Init. It is a separate
    /// list from rtStarSubsetElements, but the row objects in both are the same instances.
    /// </summary>
    private List<StarSubsetElement>? seletedSubsetElements;
    /// <summary>
    /// GetData replaces this with a new container on each call, as long as seletedSubsetElements is
    /// not null.
    /// </summary>
    private StarSubsetElementExclusions? subsetElementExclusions;
    /// <summary>
    /// Lets Dispose run its cleanup once; any later call returns immediately.
    /// </summary>
    private bool rtDisposed = false;
    /// <summary>
    /// The grid's only row source. Add, move, delete and InitRows all change this collection, and
    /// GetSelectedElements reads it in order.
    /// </summary>
    private ObservableCollection<StarSubsetElement> rtStarSubsetElements = new();
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    #endregion

    #region Constructors

    public ExclusionControl()
    {
        InitializeComponent();
        // The handler is attached before any ItemsSource is set, so it sees every column the grid
        // generates automatically.
        CtlDataGrid.AutoGeneratingColumn += GeneralHelper.ShowEnumsByFirstName;
    }

    public ExclusionControl(bool isCol)
    {
        InitializeComponent();
        CtlDataGrid.AutoGeneratingColumn += GeneralHelper.ShowEnumsByFirstName;
    }

    #endregion

    #region Public and  private properties, indexers

    public ObservableCollection<EStarSubsetElementRestriction> ElementRestrictionCollection
    {
        get => _elementRestrictionCollection;
        set
        {
            _elementRestrictionCollection = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<EStarSubsetElementSpec> ElementSpecCollection
    {
        get => _elementSpecCollection;
        set
        {
            _elementSpecCollection = value;
            OnPropertyChanged();
        }
    }

    public StarDimSubset? SelectedStarDimSubset => selectedStarDimSubset;

    public List<StarSubsetElement>? SeletedSubsetElements => seletedSubsetElements;

    internal bool IsCol { get; set; }

    internal StarSubsetElementExclusions? SubsetElementExclusions => subsetElementExclusions;

    /// <summary>
    /// Resolves the helper from the container on first read and caches it in _dispatcher. Append,
    /// the move buttons, row deletion and InitRows call _dispatcher directly, so they depend on
    /// Init having filled it through this property first.
    /// </summary>
    private IDispatcherHelper _Dispatcher => _dispatcher ??=
        GalmeVo.WPF.CommonControls.Helpers.CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();


    #endregion

    #region Public Events

    public event PropertyChangedEventHandler? PropertyChanged;

    #endregion

    #region Public and private methods

    /// <summary>
    /// Each element becomes a new row at the end, with SubsetElementSpec RemoveElements and Nummer
    /// 0. The new last row is then selected and scrolled into view.
    /// </summary>
    public void Append(StarElement pmStarElement)
    {
        // The grid is detached while the collection changes and rebound afterwards; rebinding
        // rebuilds the view.
        CtlDataGrid.ItemsSource = null;
        StarSubsetElement lcStarSubsetElement = new StarSubsetElement
        {
            DimId = pmStarElement.Dim.DimId,
            Element = pmStarElement,
            ElementId = pmStarElement.ID,
            SubsetElementSpec = EStarSubsetElementSpec.RemoveElements,
            Nummer = 0
        };
        _dispatcher.Run(() =>
        {
            rtStarSubsetElements.Add(lcStarSubsetElement);
        });
        CtlDataGrid.ItemsSource = rtStarSubsetElements;
        SelectLastRowAndScroll();
    }

    /// <summary>
    /// Returns what GetDataSelectedElement returns, which is true only when CtlDataGrid exists. The
    /// exclusions container is rebuilt from the copied rows, so GetExclusions shows the grid's
    /// state as of the last GetData call.
    /// </summary>
    public bool GetData()
    {
        var lcDataRetrived = false;

        lcDataRetrived = GetDataSelectedElement();


        seletedSubsetElements = SeletedSubsetElements;

        if (seletedSubsetElements != null)
        {
            subsetElementExclusions = new StarSubsetElementExclusions();
            // Takes the DimId of the first row only; every exclusion built in this loop gets that
            // same DimId.
            DimId lcDimId = null;

            foreach (StarSubsetElement subsetElement in seletedSubsetElements)
            {
                if (lcDimId == null) lcDimId = subsetElement.DimId;
                // Falls back to the element's own ID when the row has no ElementId.
                var lcElementId = subsetElement.ElementId ?? subsetElement.Element.ID;
                StarSubsetElementExclusion subsetElementExclusion = new StarSubsetElementExclusion
                {
                    DimId = lcDimId,
                    Element = subsetElement.Element,
                    ElementId = lcElementId,
                    Key = subsetElement.Key,
                    Nummer = subsetElement.Nummer,
                    SubsetElementRestriction = subsetElement.SubsetElementRestriction,
                    SubsetElementSpec = subsetElement.SubsetElementSpec
                };
                subsetElementExclusions.Add(subsetElementExclusion);
            }
        }

        return lcDataRetrived;
    }

    /// <summary>
    /// Copies all rows, not just the highlighted ones, into seletedSubsetElements. If a subset is
    /// set, its SubsetElements is pointed at that same list.
    /// </summary>
    public bool GetDataSelectedElement()
    {
        var lcDataRetrived = false;

        if (CtlDataGrid != null)
        {
            seletedSubsetElements = GetSelectedElements();

            if (selectedStarDimSubset != null)
            {
                selectedStarDimSubset.SubsetElements = seletedSubsetElements;
            }

            lcDataRetrived = true;
        }

        return lcDataRetrived;
    }

    public StarSubsetElementExclusions? GetExclusions()
    {
        return subsetElementExclusions;
    }

    /// <summary>
    /// The exclusions passed in are resolved against mikdimIn's elements first and then copied into
    /// grid rows. When subsetElementExclusionsIn is null, seletedSubsetElements keeps its previous
    /// value, and a null value leaves the grid empty.
    /// </summary>
    public void Init(StarDim? mikdimIn, List<StarElement>? exclusionElementsInTreeIn,
        StarSubsetElementExclusions? subsetElementExclusionsIn, bool isCol, bool ignoreHierarchieIn)
    {
        // FillExclusionsElements runs before the rows are copied, because it swaps each
        // exclusion's Element for the dimension's instance; the copied rows then carry the
        // resolved elements.
        IsCol = isCol;

        if (subsetElementExclusionsIn != null)
        {
            seletedSubsetElements = new List<StarSubsetElement>();

            FillExclusionsElements(subsetElementExclusionsIn, mikdimIn);

            foreach (StarSubsetElementExclusion subsetElementExclusion in subsetElementExclusionsIn)
            {
                StarSubsetElement subsetElement = new StarSubsetElement
                {
                    DimId = subsetElementExclusion.DimId,
                    Element = subsetElementExclusion.Element,
                    ElementId = subsetElementExclusion.ElementId,
                    Exclusions = null,
                    Extensions = null,
                    Key = subsetElementExclusion.Key,
                    Nummer = subsetElementExclusion.Nummer,
                    StarAttributes = null,
                    SubsetElementRestriction = subsetElementExclusion.SubsetElementRestriction,
                    SubsetElementSpec = subsetElementExclusion.SubsetElementSpec
                };
                seletedSubsetElements.Add(subsetElement);
            }
        }

        // Tree setup, the choice lists, the rows and the button states all change UI objects, so
        // they run together through the dispatcher.
        _Dispatcher.Run(() =>
        {
            CtlSubsetElementSelector.ElementTreeControl.Init(exclusionElementsInTreeIn, ignoreHierarchieIn, false,
                false, 0);

            // Enum.GetValues returns one entry per enum name, so an alias with the same value
            // shows up twice; Distinct leaves one choice per value.
            EStarSubsetElementSpec[] lcSubsetElementSpec =
                Enum.GetValues<EStarSubsetElementSpec>().Distinct().ToArray();
            EStarSubsetElementRestriction[] lcSubsetElementRestriction =
                Enum.GetValues<EStarSubsetElementRestriction>().Distinct().ToArray();

            ElementSpecCollection.Clear();
            lcSubsetElementSpec.ForEach(x => ElementSpecCollection.Add(x));

            ElementRestrictionCollection.Clear();
            lcSubsetElementRestriction.ForEach(x => ElementRestrictionCollection.Add(x));

            InitRows(seletedSubsetElements);

            // Nothing is selected after the rows are rebuilt, so the move and delete buttons start
            // disabled.
            BtnUp.IsEnabled = false;
            BtnDown.IsEnabled = false;
            BtnDelete.IsEnabled = false;

            // Removing the handler before adding it keeps a repeated Init from attaching it twice,
            // which would run the handler twice per event. The double-click subscription below
            // follows the same rule.
            CtlDataGrid.SelectionChanged -= CtlDataGrid_OnSelectionChanged;
            CtlDataGrid.SelectionChanged += CtlDataGrid_OnSelectionChanged;
        });

        CtlSubsetElementSelector.ElementTreeControl.OnSelectedElementDoubleClicked -=
            ElementTreeControlOnOnSelectedElementDoubleClicked;
        CtlSubsetElementSelector.ElementTreeControl.OnSelectedElementDoubleClicked +=
            ElementTreeControlOnOnSelectedElementDoubleClicked;
    }

    /// <summary>
    /// Looks up each exclusion's element in dimIn.Elements and stops at the first match. It
    /// compares ElementId when that is set, and Element.ID otherwise. Dimension elements with a
    /// null ID are skipped. If there is no match, or dimIn or its Elements is null, the exclusion's
    /// Element stays as it was. The exclusions are changed in place.
    /// </summary>
    internal static void FillExclusionsElements(List<StarSubsetElementExclusion>? exclusionIn, StarDim? dimIn)
    {
        if (exclusionIn != null)
        {
            foreach (StarSubsetElementExclusion starSubsetElementExclusion in exclusionIn)
            {
                if (dimIn != null && dimIn.Elements != null)
                {
                    foreach (var lcStarElement in dimIn.Elements)
                    {
                        var lcElementId = lcStarElement.ID;
                        if (lcElementId != null)
                        {
                            if (starSubsetElementExclusion.ElementId != null)
                            {
                                if (starSubsetElementExclusion.ElementId.Equals(lcStarElement.ID))
                                {
                                    starSubsetElementExclusion.Element = lcStarElement;
                                    break;
                                }
                            }
                            else
                            {
                                if (starSubsetElementExclusion.Element != null  && starSubsetElementExclusion.Element.ID.Equals(lcStarElement.ID))
                                {
                                    starSubsetElementExclusion.Element = lcStarElement;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void AddStarElementBtnClick(object pmSender, RoutedEventArgs pmE)
    {
        // If nothing is selected in the tree, the method returns without touching the tree's
        // selection.
        if (CtlSubsetElementSelector.ElementTreeControl.TreeGrid.SelectedItems.Count == 0) return;
        // Elements are added in the order the tree reports them as selected, and each Append
        // selects the new last row.
        foreach (ElementTreeGridRow row in CtlSubsetElementSelector.ElementTreeControl.TreeGrid.SelectedItems)
        {
            Append(row.StarElement);
        }

        CtlSubsetElementSelector.ElementTreeControl.ClearSelection();
    }

    private void BtnDeleteClick(object sender, RoutedEventArgs e)
    {
        DeleteSelectedRows();
    }

    private void BtnDownClick(object sender, RoutedEventArgs e)
    {
        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            int lcSelectedindex = CtlDataGrid.SelectedIndex;

            // Example: with 5 rows and index 2 selected, Move(2, 3) runs and index 3 is selected.
            // The last row, index 4, cannot move down.
            if (lcSelectedindex < rtStarSubsetElements.Count - 1)
            {
                CtlDataGrid.ItemsSource = null;
                _dispatcher.Run(() =>
                {
                    rtStarSubsetElements.Move(lcSelectedindex,
                        lcSelectedindex + 1);
                });
                CtlDataGrid.ItemsSource = rtStarSubsetElements;
                // Rebinding drops the selection, so the moved row is selected again at its new
                // index before the button states are recomputed.
                CtlDataGrid.SelectedIndex = lcSelectedindex + 1;
                ScrollSelectedRowIntoView();
                SetButtonsUpDownEnabled();
            }
        }
    }

    private void BtnUpClick(object sender, RoutedEventArgs e)
    {
        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            int lcSelectedindex = CtlDataGrid.SelectedIndex;

            // Index 0 cannot move up; for any other index, Move(i, i - 1) runs and i - 1 is
            // selected.
            if (lcSelectedindex > 0)
            {
                CtlDataGrid.ItemsSource = null;
                _dispatcher.Run(() =>
                {
                    rtStarSubsetElements.Move(lcSelectedindex,
                        lcSelectedindex - 1);
                });
                CtlDataGrid.ItemsSource = rtStarSubsetElements;
                CtlDataGrid.SelectedIndex = lcSelectedindex - 1;
                ScrollSelectedRowIntoView();

                SetButtonsUpDownEnabled();
            }
        }
    }

    /// <summary>
    /// All four buttons are disabled first, then enabled again from the selection count. One
    /// selected row enables delete, plus up and down depending on its position; several rows enable
    /// only delete.
    /// </summary>
    private void CtlDataGrid_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
    {
        BtnUp.IsEnabled = false;
        BtnDown.IsEnabled = false;
        BtnDelete.IsEnabled = false;
        DeleteStarElementBtn.IsEnabled = false;

        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            DeleteStarElementBtn.IsEnabled = true;
            BtnDelete.IsEnabled = true;

            if (CtlDataGrid.SelectedIndex > 0)
            {
                BtnUp.IsEnabled = true;
            }

            if (CtlDataGrid.SelectedIndex < (rtStarSubsetElements.Count - 1))
            {
                BtnDown.IsEnabled = true;
            }
        }
        else if (CtlDataGrid.SelectedItems.Count > 1)
        {
            DeleteStarElementBtn.IsEnabled = true;
            BtnDelete.IsEnabled = true;
        }
    }

    private void DeleteSelectedRows()
    {
        if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
        {
            List<int> lcIndizes = new List<int>();
            foreach (GridRowInfo rowInfo in CtlDataGrid.SelectionController.SelectedRows)
            {
                // The grid's row indices run one higher than the record indices, which matches the
                // +1 in ScrollSelectedRowIntoView. For example, row 3 becomes record 2.
                lcIndizes.Add(rowInfo.RowIndex - 1);
            }

            // RemoveAt shifts only the items after the removed one. Removing the highest index
            // first, for example 4 and then 1, keeps the lower indices pointing at the rows they
            // were taken from.
            lcIndizes.Sort(new DescendingIntComparer());
            CtlDataGrid.ItemsSource = null;
            foreach (int lcSelectedindex in lcIndizes)
            {
                // Skips any index outside the collection, such as -1 when grid row 0 is in the
                // selection.
                if (lcSelectedindex > -1 && lcSelectedindex < rtStarSubsetElements.Count)
                {
                    _dispatcher.Run(() =>
                    {
                        rtStarSubsetElements.RemoveAt(lcSelectedindex);
                    });
                }
            }

            CtlDataGrid.ItemsSource = rtStarSubsetElements;
        }

        // Runs even when nothing was removed, so the selection always ends on the last row; with
        // no rows, the index becomes -1.
        SelectLastRow();
    }

    private void DeleteStarElementBtnClick(object sender, RoutedEventArgs e)
    {
        DeleteSelectedRows();
    }

    private void ElementTreeControlOnOnSelectedElementDoubleClicked(object sender,
        SelectedStarElementDoubleClickedEventArgs e)
    {
        if (e?.SelectedStarElement != null)
        {
            StarElement lcStarElement = e.SelectedStarElement;
            if (lcStarElement != null)
            {
                Append(lcStarElement);
                CtlSubsetElementSelector.ElementTreeControl.ClearSelection();
            }
        }
    }

    /// <summary>
    /// Returns a new list that holds every row in grid order, or an empty list, and never null.
    /// Adding rows to or removing rows from rtStarSubsetElements later does not change this list.
    /// </summary>
    private List<StarSubsetElement>? GetSelectedElements()
    {
        List<StarSubsetElement> lcSeletedSubsetElements = new List<StarSubsetElement>();

        if (rtStarSubsetElements != null)
        {
            foreach (StarSubsetElement lcStarSubsetElement in rtStarSubsetElements)
            {
                lcSeletedSubsetElements.Add(lcStarSubsetElement);
            }
        }

        return lcSeletedSubsetElements;
    }

    /// <summary>
    ///     Create Rows
    /// </summary>
    /// <param name="subsetElementExclusionsIn"></param>
    private void InitRows(List<StarSubsetElement>? subsetElementExclusionsIn)
    {
        // Existing rows are removed first, so a repeated Init replaces the rows instead of adding
        // to them.
        rtStarSubsetElements.Clear();

        // A null list is treated as empty, so no rows are added.
        foreach (StarSubsetElement lcStarSubsetElement in subsetElementExclusionsIn ?? Enumerable.Empty<StarSubsetElement>())
        {
            _dispatcher.Run(() =>
            {
                rtStarSubsetElements.Add(lcStarSubsetElement);
            });
        }

        // Binding happens after all the adds, so the grid is given the complete collection.
        CtlDataGrid.ItemsSource = rtStarSubsetElements;
    }

    /// <summary>
    ///     ScrollSelectedRowIntoView
    /// </summary>
    private void ScrollSelectedRowIntoView()
    {
        // Grid row 0 is the header, so record index i is scrolled to as row i + 1. An index of -1,
        // meaning no selection, is skipped.
        if (CtlDataGrid.SelectedIndex > -1)
            CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
    }

    private void SelectLastRow()
    {
        // With 3 records, index 2 is selected. With none, the index is -1 and nothing is scrolled.
        CtlDataGrid.SelectedIndex = CtlDataGrid.View.Records.Count - 1;
        ScrollSelectedRowIntoView();
    }

    /// <summary>
    ///     SelectLastRowAndScroll
    /// </summary>
    private void SelectLastRowAndScroll()
    {
        // Unlike SelectLastRow, this leaves the selection alone when the grid, its view or its
        // records are missing or empty.
        if (CtlDataGrid?.View?.Records?.Count > 0)
            CtlDataGrid.SelectedIndex = CtlDataGrid.View.Records.Count - 1;
        ScrollSelectedRowIntoView();
    }

    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    private void SetAddElementBynEnabled(StarElement value)
    {
        _Dispatcher.Run(() =>
        {
            // The button is enabled only for a non-null element, and the change runs through the
            // dispatcher.
            AddStarElementBtn.IsEnabled = value != null;
        });
    }

    /// <summary>
    /// Uses the same position checks as the single-selection case in
    /// CtlDataGrid_OnSelectionChanged. Up needs an index above 0, and down needs an index below
    /// Count - 1.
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
    }

    #region BaseCode Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed) return;
            // Event handlers are detached before their controls are disposed. The collections are
            // cleared so that nothing keeps their rows after disposal.
            if (pmDisposing)
            {
                rtHandle.Dispose();
                _elementRestrictionCollection.Clear();
                _elementSpecCollection.Clear();
                rtStarSubsetElements.Clear();
                subsetElementExclusions?.Clear();
                seletedSubsetElements?.Clear();
                CtlDataGrid.SelectionChanged -= CtlDataGrid_OnSelectionChanged;
                CtlDataGrid.Dispose();
                CtlSubsetElementSelector.ElementTreeControl.OnSelectedElementDoubleClicked -=
                    ElementTreeControlOnOnSelectedElementDoubleClicked;
                CtlSubsetElementSelector.Dispose();
            }

            rtDisposed = true;
        }

        #endregion BaseCode Dispose


    #endregion
}
