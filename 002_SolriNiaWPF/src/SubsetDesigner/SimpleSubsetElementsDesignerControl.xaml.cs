/*
 * Lets a user edit the ordered list of subset elements for one dimension in a grid, and optionally
 * pick a year and year offset for each element. Init stores the cube and dimension, builds the
 * columns, then copies the incoming elements into a private observable collection that the grid
 * shows. The up, down and delete buttons and Append change that collection, and the selection
 * handler switches the buttons on and off. ResolvedStarDimSubset writes each row's chosen year
 * back into the row's first extension and returns a new subset built from copies. The year
 * dimension found while the columns are built is later read by row setup, by the year-caption
 * lookup and by the resolved subset.
 */
namespace SolriNia.WPF.SubsetDesigner;

using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Unity;

using Helpers = GalmeVo.WPF.CommonControls.Helpers.CommonControlsStaticInstances;

#pragma warning disable UF_IF_WITH_ONLY_ONE_RETURN // Use '??' expression
/// <summary>
/// Interaction logic for SimpleSubsetElementsDesignerControl.xaml
/// </summary>
public sealed partial class SimpleSubsetElementsDesignerControl : UserControl, IDisposable
{
    /// <summary>
    /// Both services come from the shared container in the constructor. The dispatcher fills the
    /// combo box lists, and the dialog service shows the offset notice.
    /// </summary>
    private readonly IDispatcherHelper _dispatcher;
    private readonly IDialogService _dialogService;

    /// <summary>
    /// Gets or sets the YearOffset collection.
    /// </summary>
    public ObservableCollection<string> YearOffsetCollection { get; set; } = [];

    /// <summary>
    /// Gets or sets the Year collection.
    /// </summary>
    public ObservableCollection<string> YearCollection { get; set; } = [];

    /// <summary>
    /// Working state set by Init. rtStarSubsetElements is the collection bound to the grid and the
    /// only list the buttons, Append and ResolvedStarDimSubset change. rtStarDimYear is set only
    /// when the year columns are built and a fitting dimension exists; otherwise it stays null.
    /// </summary>
    private StarCube? rtStarCube;
    private StarDim? rtStarDim;
    private StarDim? rtStarDimYear;
    private ObservableCollection<StarSubsetElement>? rtStarSubsetElements;
    private bool rtDisposed;
    private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);


    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleSubsetElementsDesignerControl"/> class.
    /// </summary>
    public SimpleSubsetElementsDesignerControl()
    {
        // The services are resolved before InitializeComponent, and the handler is attached right
        // after it, so the grid and buttons exist when they are used.
        _dispatcher = Helpers.Container.Resolve<IDispatcherHelper>();
        _dialogService = Helpers.Container.Resolve<IDialogService>();
        InitializeComponent();
        CtlDataGrid.SelectionChanged += new EventHandler<GridSelectionChangedEventArgs>(CtlDataGridSelectionChanged);
        // With no selection at first, the move and delete buttons start disabled.
        // CtlDataGridSelectionChanged enables them later.
        BtnDelete.IsEnabled = false;
        BtnDown.IsEnabled = false;
        BtnUp.IsEnabled = false;
    }

    /// <summary>
    /// Initializes the control with the specified subset elements.
    /// </summary>
    /// <param name="pmStarCube">The star cube.</param>
    /// <param name="pmStarDim">The star dimension.</param>
    /// <param name="pmStarSubsetElements">The subset elements.</param>
    /// <param name="pmComparisonType">Comparison Type.</param>
    public void Init(StarCube pmStarCube, StarDim pmStarDim, List<StarSubsetElement>? pmStarSubsetElements, EStarComparison pmComparisonType)
    {
        Logger.LogDebug("SimpleSubsetElementsDesignerControl Init");
        rtStarCube = pmStarCube;
        rtStarDim = pmStarDim;
        // The year and offset columns are added only for the year forward/backward comparison.
        // Columns are built before rows because InitRows may read rtStarDimYear, which InitColumns
        // sets.
        InitColumns(pmComparisonType == EStarComparison.EStarComparison_YearForwardBackward);
        InitRows(pmStarDim, pmStarSubsetElements);
    }

    /// <summary>
    /// Initializes the columns.
    /// </summary>
    /// <param name="pmAdditionalColumns">if set to <c>true</c> [pm additional columns].</param>
    private void InitColumns(bool pmAdditionalColumns)
    {
        CtlDataGrid.AllowEditing = true;
        CtlDataGrid.EditTrigger = EditTrigger.OnTap;

        // Column 0 shows the element caption and is read-only. With the extra columns, Year
        // becomes column 1 and OffsetYear column 2, which the drop-down handler relies on.
        CtlDataGrid.Columns.Add(new GridTextColumn()
        {
            HeaderText = "ViewNode".GetLocalized(),
            MappingName = "Element.Caption",
            AllowEditing = false
        });

        if (pmAdditionalColumns)
        {
            // The year Selection change events are handled, hence no initial overwrite of values necessary.
            CtlDataGrid.CurrentCellDropDownSelectionChanged += new EventHandler<CurrentCellDropDownSelectionChangedEventArgs>(CtlDataGrid_CurrentCellDropDownSelectionChanged);

            // Add Year column.
            _dispatcher.Run(() =>
            {
                YearCollection.Clear();
                YearCollection.Add("Default".GetLocalized());
                YearCollection.Add("Predecessor".GetLocalized());
                YearCollection.Add("Successor".GetLocalized());
                // The first dimension of measure type that has a non-null element list is used as
                // the year dimension, and its captions follow the three fixed entries. If no
                // dimension fits, only Default, Predecessor and Successor are offered.
                foreach (var dim in rtStarCube!.Dims)
                {
                    if ((dim.Type == EStarDimType.EStarDimType_Measure) && (dim.Elements != null))
                    {
                        rtStarDimYear = dim;
                        foreach (var el in dim.Elements)
                        {
                            YearCollection.Add(el.Caption);
                        }
                        break;
                    }
                }
            });
            CtlDataGrid.Columns.Add(new GridComboBoxColumn
            {
                HeaderText = "Year".GetLocalized(),
                MappingName = "ResolvedDisplayedYear",
                Width = 150,
                ColumnMemberType = typeof(string),
                AllowEditing = true,
                ItemsSource = YearCollection,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Left
            });

            // Add YearOffset column.
            _dispatcher.Run(() =>
            {
                YearOffsetCollection.Clear();
                // The loop bound is inclusive, so the offset list holds the thirteen strings "0"
                // through "12".
                for (int i = 0; i <= 12; i++)
                {
                    YearOffsetCollection.Add(i.ToString());
                }
            });
            CtlDataGrid.Columns.Add(new GridComboBoxColumn
            {
                HeaderText = "OffsetYear".GetLocalized(),
                MappingName = "ResolvedDisplayedYearOffset",
                Width = 100,
                ColumnMemberType = typeof(string),
                AllowEditing = true,
                ItemsSource = YearOffsetCollection,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Right
            });
        }
    }

    /// <summary>
    /// Handles the CurrentCellDropDownSelectionChanged event of the CtlDataGrid control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="CurrentCellDropDownSelectionChangedEventArgs"/> instance containing the event data.</param>
    private void CtlDataGrid_CurrentCellDropDownSelectionChanged(object? sender, CurrentCellDropDownSelectionChangedEventArgs e)
    {
        // OffsetYear?
        if (e.RowColumnIndex.ColumnIndex == 2)
        {
            // Grid row 0 is the header, so grid row 3 maps to list index 2. The notice appears
            // when the row's year is neither Predecessor nor Successor, because only those two
            // choices carry the offset into the extension.
            var obsCollSubsetElements = (sender as SfDataGrid)!.ItemsSource as ObservableCollection<StarSubsetElement>;
            // Is it ignored?
            if (obsCollSubsetElements![e.RowColumnIndex.RowIndex - 1].ResolvedDisplayedYear?.Equals("Predecessor".GetLocalized()) != true)
            {
                if (obsCollSubsetElements![e.RowColumnIndex.RowIndex - 1].ResolvedDisplayedYear?.Equals("Successor".GetLocalized()) != true)
                {
                    // The dialog task is not awaited, so the handler returns while the notice is
                    // still open.
                    _ = _dialogService.ShowDialogWithResultAsync(new()
                    {
                        Content = "YearOffsetIgnored",
                        IsLocalized = false,
                        Width = 600,
                        Height = 200,
                        DialogType = DialogType.Information,
                        CanResize = false
                    }).ConfigureAwait(true);
                }
            }
        }
    }

    /// <summary>
    /// Initializes the rows.
    /// </summary>
    /// <param name="pmStarDim">dimension specification.</param>
    /// <param name="pmStarSubsetElements">Subset elements.</param>
    private void InitRows(StarDim pmStarDim, List<StarSubsetElement>? pmStarSubsetElements)
    {
        // The caller must pass a list, because the loop dereferences it without a null check. Only
        // elements whose Element is still null are resolved. Elements that already have an Element
        // keep their displayed year and offset.
        rtStarSubsetElements = [];
        foreach (var subsetElement in pmStarSubsetElements!)
        {
            if (subsetElement.Element == null)
            {
                // resolving?
                subsetElement.Element = pmStarDim.GetElementById(subsetElement.ElementId);
                subsetElement.ResolvedDisplayedYearOffset = 0;
                subsetElement.ResolvedDisplayedYear = "Default".GetLocalized();
                // Only the first extension is read. Predecessor and Successor take their label and
                // their iteration count as the offset. Default looks up the caption of the year
                // element whose ID matches. If no ID matches, the label stays "Default".
                if ((subsetElement.Extensions != null) && (subsetElement.Extensions.Count > 0))
                {
                    if (subsetElement.Extensions[0].TreeSpec == EStarTreeSpec.EStarTreeSpec_Predecessor)
                    {
                        subsetElement.ResolvedDisplayedYear = "Predecessor".GetLocalized();
                        subsetElement.ResolvedDisplayedYearOffset = subsetElement.Extensions[0].TreeSpecIterations;
                    }
                    else if (subsetElement.Extensions[0].TreeSpec == EStarTreeSpec.EStarTreeSpec_Successor)
                    {
                        subsetElement.ResolvedDisplayedYear = "Successor".GetLocalized();
                        subsetElement.ResolvedDisplayedYearOffset = subsetElement.Extensions[0].TreeSpecIterations;
                    }
                    else if (subsetElement.Extensions[0].TreeSpec == EStarTreeSpec.EStarTreeSpec_Default)
                    {
                        var year = subsetElement.Extensions[0].ElementId;
                        // This branch needs rtStarDimYear to be set, which happens only when the
                        // year columns were built.
                        foreach (var element in rtStarDimYear!.Elements)
                        {
                            if (element.ID.Equals(year)) subsetElement.ResolvedDisplayedYear = element.Caption;
                        }
                    }
                }
            }

            // The grid gets a copy, so reordering or deleting rows leaves the caller's list
            // unchanged. The resolution above, however, has already written into the caller's
            // element objects.
            rtStarSubsetElements.Add(Clone(pmStarDim, subsetElement));
        }

        CtlDataGrid.ItemsSource = rtStarSubsetElements;
    }

    /// <summary>
    /// Builds a new element but copies reference-type members such as Extensions, Exclusions and
    /// StarAttributes as references. The copy therefore shares its extension list with the source.
    /// DimId is taken from the passed dimension, not from the source element.
    /// </summary>
    private StarSubsetElement Clone(StarDim pmStarDim, StarSubsetElement pmStarSubsetElement)
    {
        var result = new StarSubsetElement()
        {
            DimId = pmStarDim.DimId,
            Element = pmStarSubsetElement.Element,
            ElementId = pmStarSubsetElement.ElementId,
            Exclusions = pmStarSubsetElement.Exclusions,
            Extensions = pmStarSubsetElement.Extensions,
            Key = pmStarSubsetElement.Key,
            Nummer = pmStarSubsetElement.Nummer,
            ResolvedDisplayedYear = pmStarSubsetElement.ResolvedDisplayedYear,
            ResolvedDisplayedYearOffset = pmStarSubsetElement.ResolvedDisplayedYearOffset,
            StarAttributes = pmStarSubsetElement.StarAttributes,
            SubsetElementRestriction = pmStarSubsetElement.SubsetElementRestriction,
            SubsetElementSpec = pmStarSubsetElement.SubsetElementSpec
        };

        return result;
    }

    /// <summary>
    /// Handles the Click event of the BtnUp control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnUpClick(object sender, RoutedEventArgs e)
    {
        // Moving works only with exactly one row selected and not the first. For example, index 3
        // moves to 2 and the selection follows to 2. The grid is unbound during Move and bound
        // again afterwards.
        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            var idx = CtlDataGrid.SelectedIndex;
            if (idx > 0)
            {
                CtlDataGrid.ItemsSource = null;
                rtStarSubsetElements!.Move(idx, idx - 1);
                CtlDataGrid.ItemsSource = rtStarSubsetElements;
                CtlDataGrid.SelectedIndex = idx - 1;
                ScrollSelectedRowIntoView();
            }
        }
    }

    /// <summary>
    /// Handles the Click event of the BtnDown control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnDownClick(object sender, RoutedEventArgs e)
    {
        // This mirrors BtnUpClick. The last row cannot move down, so idx must be below Count - 1.
        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            var idx = CtlDataGrid.SelectedIndex;
            if (idx < rtStarSubsetElements!.Count - 1)
            {
                CtlDataGrid.ItemsSource = null;
                rtStarSubsetElements!.Move(idx, idx + 1);
                CtlDataGrid.ItemsSource = rtStarSubsetElements;
                CtlDataGrid.SelectedIndex = idx + 1;
                ScrollSelectedRowIntoView();
            }
        }
    }

    /// <summary>
    /// Handles the Click event of the BtnDelete control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void BtnDeleteClick(object sender, RoutedEventArgs e)
    {
        if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
        {
            // Get a list of indices, descending
            var idxs = new List<int>();
            // Each grid row index is reduced by 1 to skip the header row.
            foreach (GridRowInfo? ri in CtlDataGrid.SelectionController.SelectedRows)
            {
                idxs.Add(ri!.RowIndex - 1);
            }

            // Rows are removed from the highest index down so earlier removals do not shift later
            // targets. For example, with indices 1 and 3 selected, 3 goes first and then 1. In
            // ascending order, removing 1 would shift the old row 3 to index 2.
            idxs.Sort(new SolriNia.WPF.Helpers.DescendingIntComparer());

            CtlDataGrid.ItemsSource = null;
            foreach (var idx in idxs)
            {
                // The bounds check skips a header row, which maps to -1, and any index outside the
                // collection.
                if ((idx > -1) && (idx < rtStarSubsetElements!.Count))
                {
                    rtStarSubsetElements!.RemoveAt(idx);
                }
            }
            CtlDataGrid.ItemsSource = rtStarSubsetElements;
        }

        // This runs even when nothing was selected. Afterwards the last remaining row is selected,
        // or the selection is cleared when the list is empty.
        BtnDelete.IsEnabled = rtStarSubsetElements!.Count > 0;
        SelectLastRow();
    }

    /// <summary>
    /// Handles the SelectionChanged event of the CtlDataGrid control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="GridSelectionChangedEventArgs"/> instance containing the event data.</param>
    private void CtlDataGridSelectionChanged(object? sender, GridSelectionChangedEventArgs e)
    {
        // Delete works for any selection. Up and Down need exactly one selected row, and each is
        // enabled only when that row has a neighbour in its direction.
        BtnDelete.IsEnabled = CtlDataGrid.SelectedItems.Count > 0;
        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            BtnDown.IsEnabled = (CtlDataGrid.SelectedIndex >= 0) && (CtlDataGrid.SelectedIndex < rtStarSubsetElements!.Count - 1);
            BtnUp.IsEnabled = CtlDataGrid.SelectedIndex > 0;
        }
        else
        {
            BtnDown.IsEnabled = BtnUp.IsEnabled = false;
        }
    }

    /// <summary>
    /// Scrolls the selected row into view.
    /// </summary>
    private void ScrollSelectedRowIntoView()
    {
        // The grid's row 0 is the header, so list index i is scrolled to grid row i + 1 in column
        // 0.
        if (CtlDataGrid.SelectedIndex > -1)
        {
            // RecordIndex == 0 is the fixed title row
            CtlDataGrid.ScrollInView(new(CtlDataGrid.SelectedIndex + 1, 0));
        }
    }

    /// <summary>
    /// Selects the last row.
    /// </summary>
    private void SelectLastRow()
    {
        // With no records, idx becomes -1. That clears the selection, and
        // ScrollSelectedRowIntoView then does nothing.
        if (CtlDataGrid.View?.Records != null)
        {
            var idx = CtlDataGrid.View.Records.Count - 1;
            CtlDataGrid.SelectedIndex = idx;
            ScrollSelectedRowIntoView();
        }
    }

    /// <summary>
    /// Returns id of year dim element from name of that element.
    /// </summary>
    /// <param name="pmYear">Year dimension name of dim element.</param>
    /// <returns>ID.</returns>
    private string GetIdFromResolvedDisplayedYear(string pmYear)
    {
        // Returns the ID of the first year element whose caption equals the text exactly. It
        // returns an empty string when there is no year dimension or no caption matches.
        if (rtStarDimYear != null)
        {
            foreach (var el in rtStarDimYear.Elements)
            {
                if (el.Caption.Equals(pmYear)) return el.ID;
            }
        }
        return "";
    }

    /// <summary>
    /// Returns resolved star dim subset.
    /// </summary>
    /// <returns>StarDimSubset.</returns>
    public StarDimSubset ResolvedStarDimSubset
    {
        // Each read changes the working elements before copying them. Default empties the
        // extension list. Every other choice makes sure a first extension exists and overwrites
        // its tree spec, iterations, dimension and element ID. A null year label leaves the
        // element as it is. Because Clone shares extension lists, these changes also reach the
        // objects the caller passed to Init.
        get 
        {
            var result = new StarDimSubset()
            {
                Dim = rtStarDim,
                DimId = rtStarDim!.DimId,
                SubsetElements = [],
            };

            foreach (var subsetEl in rtStarSubsetElements!)
            {
                if (subsetEl.ResolvedDisplayedYear != null)
                {
                    if (subsetEl.ResolvedDisplayedYear.Equals("Default".GetLocalized()))
                    {
                        // The Extensions! dereferences expect each element's Extensions to be
                        // non-null, and rtStarDimYear is needed whenever an extension has to be
                        // created.
                        subsetEl.Extensions!.Clear();
                    }
                    else if (subsetEl.ResolvedDisplayedYear.Equals("Predecessor".GetLocalized()))
                    {
                        if (subsetEl.Extensions!.Count == 0)
                        {
                            subsetEl.Extensions!.
                                Add(new()
                                {
                                    DimId = rtStarDimYear!.DimId.Clone()
                                });
                        }
                        subsetEl.Extensions![0].TreeSpec = EStarTreeSpec.EStarTreeSpec_Predecessor;
                        // For Predecessor and Successor, the chosen offset becomes the iteration
                        // count. For example, Predecessor with offset 2 gives TreeSpec Predecessor
                        // with 2 iterations.
                        subsetEl.Extensions![0].TreeSpecIterations = subsetEl.ResolvedDisplayedYearOffset;
                        subsetEl.Extensions![0].Dim = rtStarDimYear;
                        subsetEl.Extensions![0].ElementId = GetIdFromResolvedDisplayedYear(subsetEl.ResolvedDisplayedYear);
                    }
                    else if (subsetEl.ResolvedDisplayedYear.Equals("Successor".GetLocalized()))
                    {
                        if (subsetEl.Extensions!.Count == 0)
                        {
                            subsetEl.Extensions!.
                                Add(new()
                                {
                                    DimId = rtStarDimYear!.DimId.Clone()
                                });
                        }
                        subsetEl.Extensions![0].TreeSpec = EStarTreeSpec.EStarTreeSpec_Successor;
                        subsetEl.Extensions![0].TreeSpecIterations = subsetEl.ResolvedDisplayedYearOffset;
                        subsetEl.Extensions![0].Dim = rtStarDimYear;
                        subsetEl.Extensions![0].ElementId = GetIdFromResolvedDisplayedYear(subsetEl.ResolvedDisplayedYear);
                    }
                    else
                    {
                        // Any other value is treated as a year caption picked from the year
                        // column. TreeSpec is set to Default with no iterations, so a previous
                        // Predecessor or Successor setting on the extension does not carry over.
                        if (subsetEl.Extensions!.Count == 0)
                        {
                            subsetEl.Extensions!.
                                Add(new()
                                {
                                    DimId = rtStarDimYear!.DimId.Clone()
                                });
                        }
                        subsetEl.Extensions![0].TreeSpec = EStarTreeSpec.EStarTreeSpec_Default;
                        subsetEl.Extensions![0].TreeSpecIterations = 0;
                        subsetEl.Extensions![0].Dim = rtStarDimYear;
                        subsetEl.Extensions![0].ElementId = GetIdFromResolvedDisplayedYear(subsetEl.ResolvedDisplayedYear);
                    }
                }

                // The result holds fresh copies of the working elements, so later edits in the
                // grid do not reorder or remove entries in a subset already returned.
                result.SubsetElements.Add(Clone(rtStarDim, subsetEl));
            }

            return result;
        }
    }

    /// <summary>
    /// Appends the specified pm star element.
    /// </summary>
    /// <param name="pmStarElement">The pm star element.</param>
    public void Append(StarElement pmStarElement)
    {
        // The new element has no displayed year, so ResolvedStarDimSubset passes it through
        // unchanged until a year is chosen. Init must have run first, because rtStarDim and the
        // collection are dereferenced.
        CtlDataGrid.ItemsSource = null;
        var subSetEl = new StarSubsetElement()
        {
            DimId = rtStarDim!.DimId,
            Element = pmStarElement,
            ElementId = pmStarElement.ID,
            SubsetElementSpec = EStarSubsetElementSpec.EStarSubsetElementSpec_Default
        };

        rtStarSubsetElements!.Add(subSetEl);
        CtlDataGrid.ItemsSource = rtStarSubsetElements;
        SelectLastRowAndScroll();
    }

    /// <summary>
    /// Selects the last row and scrolls to the bottom.
    /// </summary>
    private void SelectLastRowAndScroll()
    {
        // Unlike SelectLastRow, this has no null check on View. It is reached after the collection
        // has been bound again in Append.
        var idx = CtlDataGrid.View.Records.Count - 1;
        CtlDataGrid.SelectedIndex = idx;
        ScrollSelectedRowIntoView();
    }

    /// <summary>
    /// Perform cleanup
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Perform cleanup
    /// </summary>
    /// <param name="pmDisposing">If true, dispose of managed resources.</param>
    private void Dispose(bool pmDisposing)
    {
        // The rtDisposed flag makes repeated Dispose calls do nothing. The handle and the grid are
        // released only on the explicit Dispose path, where pmDisposing is true.
        if (!rtDisposed)
        {
            if (pmDisposing)
            {
                this.rtHandle.Dispose();
                CtlDataGrid?.Dispose();
            }

            this.rtDisposed = true;
        }
    }
}
