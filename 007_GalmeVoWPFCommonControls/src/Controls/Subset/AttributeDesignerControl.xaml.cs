/*
 * Shows an editable, ordered list of star attributes in a Syncfusion grid, backed by an
 * ObservableCollection. Init stores the helper, adds the columns and fills the rows, and it must
 * run before Append or ResolvedStarAttributes, because both use the collection and the helper.
 * Append, delete and the up/down moves all detach the grid's ItemsSource, change the collection
 * and then reattach it. Each selection change recomputes the delete, up and down buttons and
 * raises ButtonDeleteEnabledChanged so a hosting control can mirror the delete state.
 * ResolvedStarAttributes copies the rows, in grid order, into a new StarAttributes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers.Extensions;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Unity;
using LogManager = PrinoVia.Helpers.Logger;
using System.Windows;
using BelveRio.Infrastructure;
using VelnoNia;

namespace GalmeVo.WPF.CommonControls.Controls.Subset;

public partial class AttributeDesignerControl : IDisposable
{
    /// <summary>
    /// Raised on each selection change with true when at least one row is selected.
    /// </summary>
    public event EventHandler<bool> ButtonDeleteEnabledChanged;

    /// <summary>
    /// Backing list for the grid; it is created in InitRows and stays null until Init runs.
    /// </summary>
    private ObservableCollection<StarAttribute> rtStarAttributesObservableCollection;

    #region Infrastructure
    private IStarHelper rtStarHelper;
    private readonly IDispatcherHelper _dispatcher;
    public AttributeDesignerControl()
    {
        _dispatcher = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();
        InitializeComponent();
        // Replaces the default combo box renderer with one that calls ComboDropDownClosed when its
        // drop-down closes, which clears the grid selection.
        CtlDataGrid.CellRenderers.Remove("ComboBox");
        CtlDataGrid.CellRenderers.Add("ComboBox",
            new OneClickDropDownComboBoxRenderer(ComboDropDownClosed));
        CtlDataGrid.SelectionChanged += CtlDataGridSelectionChanged;

        // All three buttons start disabled and only become enabled through
        // CtlDataGridSelectionChanged.
        BtnDelete.IsEnabled = false;
        BtnDown.IsEnabled = false;
        BtnUp.IsEnabled = false;
        SetToolTips();
    }
    #endregion

    /// <summary>
    /// Builds a new container on each get. Adding to it leaves the grid unchanged, but the
    /// StarAttribute items are the same objects the grid shows.
    /// </summary>
    public StarAttributes ResolvedStarAttributes
    {
        get
        {
            var rtAttributes = new StarAttributes();
            foreach (StarAttribute starAttribute in rtStarAttributesObservableCollection)
            {
                rtAttributes.Add(starAttribute);
            }

            return rtAttributes;
        }
    }


    /// <summary>
    /// Appends the new row
    /// </summary>
    /// <param name="cubeId">Id of the cube the element belongs to</param>
    /// <param name="pmStarElement">Element to append</param>
    public void Append(string cubeId, StarElement pmStarElement)
    {
        // Root or first-level elements and elements without a dimension are ignored; for example,
        // an element with Lvl 1 returns without adding a row.
        if (pmStarElement.Lvl < 2 || pmStarElement.Dim == null)
        {
            return;
        }

        CtlDataGrid.ItemsSource = null;

        var attribute = new StarAttribute();
        {
            attribute.StarElement = pmStarElement;
            attribute.Operator = EStarAttributeOperator.Equal;
            attribute.DimId = pmStarElement.Dim.DimId;
            // The cube is looked up from the dimension's database id together with the cube id
            // found by the caller, and that id is stored alongside it.
            attribute.StarCube = rtStarHelper.GetStarCube(pmStarElement.Dim.DimId.DatabaseId, cubeId);
            attribute.StarCubeId = cubeId;
        }
        ;
        rtStarAttributesObservableCollection.Add(attribute);

        CtlDataGrid.ItemsSource = rtStarAttributesObservableCollection;
        // The new attribute is always last, so it becomes the selection and is scrolled into view.
        SelectLastRowAndScroll();
    }

    public void DeleteSelectedRow()
    {
        if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
        {
            var deleteIndices = new List<int>();
            foreach (var gridRowInfo in CtlDataGrid.SelectionController.SelectedRows)
            {
                // The grid's RowIndex counts the header row, so 1 is subtracted; the first data
                // row (RowIndex 1) becomes index 0.
                deleteIndices.Add(gridRowInfo.RowIndex - 1);
            }

            // Removing from the highest index first keeps the lower indices valid. Deleting 1 and
            // 3 removes 3 then 1; in ascending order, removing 1 first would shift the old 3 down
            // to 2.
            deleteIndices.Sort(new DescendingIntComparer());

            CtlDataGrid.ItemsSource = null;
            foreach (var rowIndex in deleteIndices)
            {
                // Indices outside the collection, such as -1 from a header row, are skipped.
                if (rowIndex > -1 && rowIndex < rtStarAttributesObservableCollection.Count)
                {
                    rtStarAttributesObservableCollection.RemoveAt(rowIndex);
                }
            }

            CtlDataGrid.ItemsSource = rtStarAttributesObservableCollection;
        }
    }

    public void Init(IStarHelper pmStarHelper, StarAttributes pmAttributes)
    {
        // The helper must be stored before InitRows, which uses it to fill missing dimensions and
        // cubes.
        rtStarHelper = pmStarHelper;
        InitColumns();
        InitRows(pmAttributes);
        SetToolTips();
    }

    private void BtnDeleteClick(object sender, System.Windows.RoutedEventArgs e)
    {
        DeleteSelectedRow();
    }

    private void BtnDownClick(object sender, System.Windows.RoutedEventArgs e)
    {
        // Moves a row down only when exactly one is selected and it is not last. With 3 rows,
        // index 2 stays put; index 0 moves to 1.
        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            var index = CtlDataGrid.SelectedIndex;
            if (index < rtStarAttributesObservableCollection.Count - 1)
            {
                CtlDataGrid.ItemsSource = null;
                rtStarAttributesObservableCollection.Move(index, index + 1);
                CtlDataGrid.ItemsSource = rtStarAttributesObservableCollection;
                // After the source is reattached, the moved item is reselected at its new
                // position.
                CtlDataGrid.SelectedIndex = index + 1;

                ScrollSelectedRowIntoView();
            }
        }
    }

    private void BtnUpClick(object sender, System.Windows.RoutedEventArgs e)
    {
        if (CtlDataGrid.SelectedItems.Count == 1)
        {
            var index = CtlDataGrid.SelectedIndex;
            // Index 0 cannot move up; any other single selection swaps with the row above.
            if (index > 0)
            {
                CtlDataGrid.ItemsSource = null;
                rtStarAttributesObservableCollection.Move(index, index - 1);
                CtlDataGrid.ItemsSource = rtStarAttributesObservableCollection;
                CtlDataGrid.SelectedIndex = index - 1;
                ScrollSelectedRowIntoView();
            }
        }
    }

    private void ComboDropDownClosed()
    {
        CtlDataGrid.ClearSelections(true);
    }

    private void CtlDataGridSelectionChanged(object sender, GridSelectionChangedEventArgs e)
    {
        // Example with 3 rows and index 2 selected: delete is on, Down is off (2 is not less than
        // 2) and Up is on.
        BtnDelete.IsEnabled = CtlDataGrid.SelectedItems.Count > 0;
        ButtonDeleteEnabledChanged?.Invoke(this, BtnDelete.IsEnabled);
        BtnDown.IsEnabled = CtlDataGrid.SelectedIndex < rtStarAttributesObservableCollection.Count - 1 &&
                            rtStarAttributesObservableCollection.Count > 0;
        BtnUp.IsEnabled = CtlDataGrid.SelectedIndex > 0;
    }

    private void InitColumns()
    {
        CtlDataGrid.AllowEditing = true;
        CtlDataGrid.EditTrigger = EditTrigger.OnTap;
        // Only the Operator column can be edited, through a combo box listing every
        // EStarAttributeOperator value. The other columns are read-only and bind to nested
        // property paths.
        CtlDataGrid.Columns.Add(new GridComboBoxColumn
            { HeaderText = "Operator", MappingName = "Operator", ColumnMemberType = typeof(EStarAttributeOperator), ItemsSource = Enum.GetValues(typeof(EStarAttributeOperator)) });
        CtlDataGrid.Columns.Add(new GridTextColumn
            { HeaderText = ResourceExtensions.GetLocalized("Cube"), MappingName = "StarCube.Caption", AllowEditing = false });
        CtlDataGrid.Columns.Add(new GridTextColumn
            { HeaderText = "Dimension", MappingName = "StarElement.Dim.Caption", AllowEditing = false ,MaximumWidth=150});
        CtlDataGrid.Columns.Add(new GridTextColumn
            { HeaderText = ResourceExtensions.GetLocalized("ViewNode"), MappingName = "StarElement.Caption", AllowEditing = false });
    }

    /// <summary>
    /// Attributes without a StarElement are dropped. A missing Dim is resolved from DimId, and a
    /// missing StarCube is resolved from the dimension's database id and StarCubeId. The passed
    /// attributes are changed in place and added by reference.
    /// </summary>
    private void InitRows(StarAttributes pmAttributes)
    {
        rtStarAttributesObservableCollection = new ObservableCollection<StarAttribute>();

        foreach (var pmAttribute in pmAttributes)
        {
            if (pmAttribute.StarElement != null)
            {
                if (pmAttribute.StarElement.Dim == null)
                {
                    pmAttribute.StarElement.Dim = rtStarHelper.GetDimFromDimId(pmAttribute.DimId, true);
                }

                if (pmAttribute.StarCube == null)
                {
                    pmAttribute.StarCube = rtStarHelper.GetStarCube(pmAttribute.StarElement.Dim.DimId.DatabaseId,
                        pmAttribute.StarCubeId);
                }

                rtStarAttributesObservableCollection.Add(pmAttribute);
            }
        }

        CtlDataGrid.ItemsSource = rtStarAttributesObservableCollection;
    }

    private void ScrollSelectedRowIntoView()
    {
        if (CtlDataGrid.SelectedIndex > -1)
        {
            // RowColumnIndex counts the header row, so 1 is added to the data index.
            CtlDataGrid.ScrollInView(new RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
        }
    }

    private void SelectLastRowAndScroll()
    {
        // Uses the view's record count, so with 4 records index 3 is selected.
        var cnt = CtlDataGrid.View.Records.Count;
        CtlDataGrid.SelectedIndex = cnt - 1;
        ScrollSelectedRowIntoView();
    }

    private void SetToolTips()
    {
        _dispatcher.Run(() =>
        {
            ToolTipService.SetToolTip(BtnDelete, ResourceExtensions.GetLocalized("Delete"));
            ToolTipService.SetToolTip(BtnDown, ResourceExtensions.GetLocalized("MoveDown"));
            ToolTipService.SetToolTip(BtnUp, ResourceExtensions.GetLocalized("MoveUp"));
        });
    }

    #region Dispose
    private bool rtDisposed;
    private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    // Public implementation of Dispose pattern callable by consumers.
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // The rtDisposed flag makes repeat calls no-ops; the grid is only disposed when called
        // with pmDisposing true.
        if (rtDisposed) return;

        if (pmDisposing)
        {
            // Free any other disposable objects here.
            rtHandle.Dispose();
            CtlDataGrid?.Dispose();
        }

        rtDisposed = true;
    }
    #endregion Dispose
}
