/*
 * Tears down and sets up the table control's grid wiring, and handles mouse-up on the cell grid.
 * Init stores the result and helpers and, when a grid exists, rewires its clipboard and
 * current-cell handlers. It then takes a TableToolBox from the container, keeps the one it already
 * holds, or creates one, and runs InitLocally, a second time when filters are defined.
 * Dispose(bool) undoes that wiring, detaches and disposes the grid, and drops the helper
 * references, with rtDisposed stopping repeat runs. The mouse-up handler normalises multi-cell
 * selections, finishes row or column resizing, and starts row or column drill-down on
 * non-relational datasets, marking the document unsaved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using SolriNia.WPF.Table;
using SolriNia.WPF.UltimatePreview;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Grid;
using Unity;

namespace SolriNia.WPF.Table;

public partial class TableViewControl : ITableViewControl, ITreeNavigator, IDisposable
{
    private static ulong instances = 1;
    public static int DefaultTableRowHeight = 20;

    /// <summary>
    /// Explicit interface member that forwards to the WPF IsHitTestVisible property, so callers
    /// holding only an ITableViewControl can switch mouse hit testing on or off.
    /// </summary>
    bool ITableViewControl.IsHitTestVisible
    {
        get => IsHitTestVisible;
        set => IsHitTestVisible = value;
    }

    /// <summary>
    /// Standard dispose pattern. With pmDisposing false, nothing is released and only the disposed
    /// flag is set. A second call returns at once because rtDisposed is already true.
    /// </summary>
    private void Dispose(bool pmDisposing)
    {
        if(rtDisposed)
        {
            return;
        }
        if(pmDisposing)
        {
            rtHandle.Dispose();
            // The grid-related teardown is skipped entirely when no grid exists.
            if(CellGrid != null)
            {
                MouseDown -= OnMouseDown;
                CellGrid.PreviewMouseRightButtonDown -= CellGridOnPreviewMouseRightButtonDown;
                CellGrid.KeyUp -= CellGridKeyUp;
                CellGrid.PreviewKeyDown -= CellGrid_PreviewKeyDownAsync;
                CellGrid.CurrentCellPreviewKeyDown -= CellGrid_CurrentCellPreviewKeyDown;
                CellGrid.CurrentCellMoved -= CellGrid_CurrentCellMoved;
                CellGrid.KeyDown -= CellGrid_KeyDown;
                CellGrid.CellClick -= CellGridCellClick;
                CellGrid.MouseMove -= CellGridOnMouseMove;
                CellGrid.QueryCellInfo -= QueryCellInfo;
                CellGrid.ResizingRows -= CellGrid_ResizingRows;
                CellGrid.ResizingColumns -= CellGrid_ResizingColumns;
                CellGrid.PreviewMouseDown -= dataGrid_MouseDown;
                CellGrid.MouseLeftButtonUp -= CellGrid_MouseLeftButtonUpAsync;

                _disabledOpacityManager?.Dispose(); 
                // After the explicit removals above, the listed events are cleared by name. The
                // names are plain strings, so they must match the grid's event names exactly.
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "KeyUp");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "PreviewKeyDown");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "KeyDown");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "CellClick");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "QueryCellInfo");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "ResizingRows");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "ResizingColumns");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "PreviewMouseDown");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "ContextMenuOpening");
                StaticEventHandlerCleaner.ClearEventInvocations(CellGrid, "MouseLeftButtonUp");

                if(CellGrid.Model != null)
                {
                    CellGrid.Model.QueryCellInfo -= QueryCellInfo;
                    CellGrid.Model.QueryCellInfo -= QueryCellInfo;
                    CellGrid.Model.ClipboardCopy -= Model_ClipboardCopy;
                    StaticEventHandlerCleaner.ClearEventInvocations(CellGrid.Model, "QueryCellInfo");
                    // Selections are cleared before the model is set to null, so the grid no
                    // longer refers to the model.
                    if(CellGrid.Model.Selections != null)
                    {
                        CellGrid.Model.Selections.Clear();
                    }
                    CellGrid.Model = null;
                }
                // The names are unregistered before the grid leaves the tree, so the same names
                // can be registered again for a new grid.
                UnregisterName("CellGrid");
                UnregisterName("CtlScrollViewer");
                TableViewGrid.Children.Remove(CellGrid);
                CellGrid.Dispose();
                CellGrid = null;
            }
            // The buffer is reset to an empty string rather than null.
            rtTextDataExchangeBuffer = "";
            if(rtEditCellTextBox != null)
            {
                // Only the double-click handler is removed; the text box itself is kept.
                rtEditCellTextBox.MouseDoubleClick -= OpenSinglaDataFiledForEditCellInput;
            }
            if(rtTableToolBox != null)
            {
                // The toolbox is disposed and dropped. A later Init takes one from the container
                // or builds a new one.
                rtTableToolBox.Dispose();
                rtTableToolBox = null;
            }
            rtAllPowerResult = null;
            rtStarHelper = null;
            rtQueryHelper = null;
            CtlSlicerButtons?.Dispose();
            CtlSlicerButtons = null;

        }
        // Set whether or not managed resources were released, so the finalizer path also counts as
        // disposed.
        rtDisposed = true;
    }

    /// <summary>
    /// Returns the string produced by InitLocally. A null pmDocumentViewControl disables dropping
    /// onto the grid. A null pmToolBoxContainer with no toolbox already held leaves the control
    /// without a toolbox.
    /// </summary>
    public async Task<string> Init(DocumentViewControl pmDocumentViewControl, ResultViewControl pmResultViewControl, AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, QueryHelper pmQueryHelper, ContentControl pmToolBoxContainer)
    {
        // The theme item is filled from UltimatePreviewHelper only when the document view has
        // none, so an existing theme is kept.
        if(pmDocumentViewControl != null && pmDocumentViewControl.rtLanravanThemeItem == null)
        {
            pmDocumentViewControl.rtLanravanThemeItem = UltimatePreviewHelper.LanravanThemeItem;
        }

        Logger.LogDebug("START TableViewControl Init");
        // PatchTableDef receives the result directly, before it is stored in rtAllPowerResult.
        PatchTableDef(pmAllPowerResult);
        rtAllPowerResult = pmAllPowerResult;
        rtStarHelper = pmStarHelper;
        rtQueryHelper = pmQueryHelper;
        // The as cast yields null when the resolved IWcfConnector is not a WcfConnector.
        rtWcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
        if(CellGrid != null)
        {
            // Drag and drop is allowed only when the table sits in a document view.
            CellGrid.AllowDrop = pmDocumentViewControl != null;
            // Removing before adding keeps exactly one subscription when Init runs again on
            // the same grid.
            CellGrid.Model.ClipboardCopy -= Model_ClipboardCopy;
            CellGrid.Model.ClipboardCopy += Model_ClipboardCopy;
            CellGrid.CurrentCellMoved -= CellGrid_CurrentCellMoved;
            CellGrid.CurrentCellMoved += CellGrid_CurrentCellMoved;
        }
        rtDocumentViewControl = pmDocumentViewControl;
        rtResultViewControl = pmResultViewControl;
        TableHasExpander = false;

        // A toolbox found in the container replaces any held one. Otherwise the one from an
        // earlier Init is kept. For example, the first Init with an empty container builds a new
        // toolbox, and a later Init finds it in the container and only calls InitAccordion.
        var tmpToolBox = pmToolBoxContainer?.Content as TableToolBox;
        if(tmpToolBox != null)
        {
            rtTableToolBox = tmpToolBox;
        }
        if(rtTableToolBox != null)
        {
            Logger.LogDebug("TableViewControl.Init.Init -> InitAccordion");
            rtTableToolBox.InitAccordion(pmResultViewControl, pmAllPowerResult, this, true);
            rtTableToolBox.CtlQueryToolBar.UpdateIconForeground();
            Logger.LogDebug("TableViewControl.Init.Init <- InitAccordion");
        }
        else if(pmToolBoxContainer != null)
        {
            Logger.LogDebug("TableViewControl.Init.Init new TableToolBox");
            rtTableToolBox = new TableToolBox(pmDocumentViewControl, pmResultViewControl, pmAllPowerResult, QueryHelper, this);
            pmToolBoxContainer.Content = rtTableToolBox;
        }
        // This handler is added on every Init call without being removed first, so repeated
        // calls stack subscriptions.
        SizeChanged += TableViewControl_SizeChanged;

        // When filter definitions exist and the call does not come from SetFilter, every row's
        // Filtered flag is cleared and the filtered rows are recalculated. InitLocally then runs
        // again, and only the second result is returned.
        var tmpResult = await InitLocally();
        if(!IsCalledFromSetFilter && rtFilterDefs.Count > 0)
        {
            for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
            {
                rtAllPowerResult.StarDataset.Rows[i].Filtered = false;
            }
            CalculateFilteredRows();
            tmpResult = await InitLocally();
        }
        Logger.LogDebug("END TableViewControl Init <- InitLocally result='" + tmpResult + "'");

        return tmpResult;
    }

    #region Search & Replace and Go To

    /// <summary>
    /// Plain settable options for one search; the class has no behaviour of its own.
    /// </summary>
    public class SearchPar
    {
        public bool FromStart { get; set; }
        public bool Forward { get; set; }
        public bool AtEndToStart { get; set; }
        public bool CaseSensitive { get; set; }
        public string SearchedText { get; set; }
        public string SearchCondition { get; set; }
    }

    #endregion

    #region Get Data and Condition From Filter

    /// <summary>
    /// Each of these three predicates is true when the filter definition targets the column held in
    /// rtStarDatasetColIndex, so each fits as a lambda for searching a filter list.
    /// </summary>
    private bool IsFilter1ColIndex(TableFilterDefinition def) => def.FilterColIndex == rtStarDatasetColIndex;
    private bool IsFilter2ColIndex(TableFilterDefinition def) => def.FilterColIndex == rtStarDatasetColIndex;
    private bool IsPostAggrColIndex(TableFilterDefinition def) => def.FilterColIndex == rtStarDatasetColIndex;
    /// <summary>
    /// Matches a cube by its ID against the current result's CubeID; it needs rtAllPowerResult to
    /// be set.
    /// </summary>
    private bool IsCubeIdSame(StarCube c) => c.CubeId.ID == rtAllPowerResult.CubeID;
    #endregion

    #region EventHandlers

    /// <summary>
    /// Async void event handler, so exceptions from the awaited drill calls are not returned to a
    /// caller.
    /// </summary>
    private async void CellGrid_MouseLeftButtonUpAsync(object sender, MouseButtonEventArgs e)
    {
        if(CellGrid.Model.SelectedCells.Height > 1 || CellGrid.Model.SelectedCells.Width > 1)
        {
            GridRangeInfoType tmpRangeInfoType = CellGrid.Model.SelectedCells.RangeType;
            int tmpLeft = CellGrid.Model.SelectedCells.Left;
            int tmpTop = CellGrid.Model.SelectedCells.Top;
            int tmpHeight = CellGrid.Model.SelectedCells.Height;
            int tmpWidth = CellGrid.Model.SelectedCells.Width;

            // Only plain cell ranges are rebuilt, after edit mode ends. For example, Top 3, Left
            // 2, Height 2 and Width 4 become Cells(3, 2, 4, 5). Row, column and table selections
            // stay as they are.
            if(tmpRangeInfoType == GridRangeInfoType.Cells)
            {
                EndEditMode();
                CellGrid.Model.SelectedCells = GridRangeInfo.Cells(tmpTop, tmpLeft, tmpTop + tmpHeight - 1, tmpLeft + tmpWidth - 1);
            }
        }
        // Resize and drill handling below all need a result, so nothing more happens without one.
        if(rtAllPowerResult == null)
        {
            return;
        }

        // The flag, set while columns are being resized, is cleared on release. The document is
        // marked unsaved only if CheckColWidthChanged reports a real width change.
        if(CellGrid_ResizingColumnsActive)
        {
            CellGrid_ResizingColumnsActive = false;
            var tmpChanged = CheckColWidthChanged();

            if(rtDocumentViewControl != null && tmpChanged)
            {
                rtDocumentViewControl.UnsavedChanges = true;
            }
            e.Handled = true;
        }
        // A finished row resize always reapplies the summary row height and marks the document
        // unsaved.
        if(CellGrid_ResizingRowsActive)
        {
            CellGrid_ResizingRowsActive = false;
            SetSummaryRowsRowHeight();
            if(rtDocumentViewControl != null)
            {
                rtDocumentViewControl.UnsavedChanges = true;
            }
            e.Handled = true;
        }
        // Drill-down runs only for non-relational datasets and when AllowDrillDown is true.
        if(!rtAllPowerResult.StarDataset.IsRelational && AllowDrillDown)
        {
            var tmpGrid = sender as GridControl;
            // Column 1 is the row header column, where a click drills a row.
            int tmpHeaderColIndex = 1;
            // Rows of type Filter or Total are not drilled.
            if(tmpGrid != null && tmpGrid.CurrentCell.ColumnIndex == tmpHeaderColIndex
                && tmpGrid.CurrentCell.RowIndex >= 0
                && rtActStarCellRowIndex >= 0
                && rtAllPowerResult.StarDataset.Rows[rtActStarCellRowIndex].ColRowType != ColRowDefinition.EColRowType.Filter
                && rtAllPowerResult.StarDataset.Rows[rtActStarCellRowIndex].ColRowType != ColRowDefinition.EColRowType.Total)
            {
                // Unsaved table definition changes are saved before the drill recalculates the
                // result.
                if(rtDocumentViewControl?.UnsavedChangesTableDef ?? false)
                {
                    await rtDocumentViewControl.SaveDocAsync();
                }
                // With DrillDownWithFather the drill uses ProcRowDrill's default mode; otherwise
                // it passes DrillDown explicitly.
                if(rtAllPowerResult.TableDef?.DrillDownWithFather ?? false)
                {
                    await ProcRowDrill(rtActStarCellRowIndex);
                }
                else
                {
                    await ProcRowDrill(rtActStarCellRowIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillDown);
                }
                if(rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.UnsavedChanges = true;
                }
            }
            // Column drill is checked separately from the row drill above, through the header-cell
            // test in rtColDrillDownState.
            if(rtColDrillDownState)
            {
                await ProcColumnDrill(rtActStarCellColIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillDownForColumns);
                PrinoVia.Helpers.Logger.LogDebug("CellGrid_MouseLeftButtonUpAsync <- ProcColumnDrill");
                if(rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.UnsavedChanges = true;
                }
            }
        }
    }

    /// <summary>
    /// true when the current cell is a column header cell above the data of a dataset column, so
    /// that a click there drills into that column.
    /// </summary>
    private bool rtColDrillDownState =>
        CellGrid.CurrentCell.RowIndex >= 0 && CellGrid.CurrentCell.RowIndex < rtHeaderRowsCount
        && CellGrid.CurrentCell.ColumnIndex >= rtHeaderColsCount
        && rtActStarCellColIndex >= 0 && rtActStarCellColIndex < rtAllPowerResult.StarDataset.Cols.Length;

    #endregion EventHandlers
}
