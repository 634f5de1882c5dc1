/*
 * Handles cell interaction and cell data for the table view. Clicks on header cells run preview
 * callbacks, configured header actions or the separate-billing input. Clicks on data cells record
 * the active cell and open the in-place editor. Named action lists are run from buttons, and
 * values are written into the grid and either sent to the server at once or queued for a batch
 * write. The methods share the active-cell indexes (grid and dataset), the edit-cell indexes and
 * rtCellValue. A data click must set the active indexes before StartColumnInput or
 * PerformTableActionFromButton use them. The getRowIndex and getColIndex helpers map value indexes
 * to grid coordinates for all cell reads and writes.
 */
using CalvoVia.Controls.Table;
using static CalvoVia.AllPower.ColRowDefinition;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Document;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.StarAnalysisOptions;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using CalvoVia.Server;
using Syncfusion.Windows.Controls.Grid;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

#pragma warning disable CA1416

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Interaction logic for TableViewControl.xaml
    /// </summary>
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl
    {
        #region public properties
        /// <summary>
        /// The table object drives IsEnabled through a two-way binding, so disabling the control
        /// also writes false back to the object's Enabled property.
        /// </summary>
        public ITableObj TableObj
        {
            get { return _tableObj; }
            set
            {
                // The old binding is cleared first so a replaced table object no longer controls
                // IsEnabled. When the new value is null, IsEnabled falls back to its default or
                // inherited value.
                BindingOperations.ClearBinding(this, UserControl.IsEnabledProperty);
                _tableObj = value;
                if (_tableObj != null)
                {
                    var binding = new Binding("Enabled")
                    {
                        Source = _tableObj,
                        Mode = BindingMode.TwoWay
                    };
                    SetBinding(UserControl.IsEnabledProperty, binding);                   
                }
            }
        }

        #endregion public properties
        #region UI handler
        /// <summary>
        /// Finds the hierarchy row behind the clicked expander button and toggles it. A source that
        /// is not a Button, or a button whose DataContext is not a HierarchyExpanderModel, is
        /// ignored.
        /// </summary>
        private void AllHierarchyButtonsToggleRowExpander(RoutedEventArgs pmE, bool pmRefresh)
        {
            Button myButton = pmE.Source as Button;
            if (myButton != null)
            {
                var rowdef = myButton.DataContext as HierarchyExpanderModel;
                if (rowdef != null)
                {
                    // The definition's Index is used as the row index for ToggleRowExpander.
                    int index = rowdef.ColRowDefinition.Index;

                    ToggleRowExpander(index, pmRefresh);
                }
            }
        }
        private void BtnCollapse_Click(object sender, RoutedEventArgs pmE)
        {
            // The vertical scroll position is saved and restored around the toggle so that the
            // refresh does not make the view jump.
            double d = CellGrid.VScrollBar.Value;
            AllHierarchyButtonsToggleRowExpander(pmE, true);
            CellGrid.VScrollBar.Value = d;
        }
        private void BtnExpand_Click(object sender, RoutedEventArgs pmE)
        {
            double d = CellGrid.VScrollBar.Value;
            AllHierarchyButtonsToggleRowExpander(pmE, true);
            CellGrid.VScrollBar.Value = d;
        }

        /// <summary>
        /// Raises CallPreview for clicks on header rows only, and reports a double-click as true.
        /// Layout header rows get the column shifted past the row-header columns and a true flag.
        /// Other header rows get the raw grid column and false. Example with 2 layout header rows,
        /// 3 header rows and 1 header column: row 1, column 4 gives (1, 3, true), and row 2, column
        /// 4 gives (2, 4, false).
        /// </summary>
        private void CellGrid4Preview(object pmSender, GridCellClickEventArgs pmE)
        {
            if (pmE.RowIndex <= rtHeaderRowsCount - 1)
            {
                if (rtLayoutHeadersRowsCount > 0 && pmE.RowIndex < rtLayoutHeadersRowsCount)
                {
                    CallPreview?.Invoke(pmE.ClickCount == 2,
                        pmE.RowIndex,
                        pmE.ColumnIndex - rtHeaderColsCount,
                        true);
                }
                else
                {
                    CallPreview?.Invoke(pmE.ClickCount == 2,
                        pmE.RowIndex,
                        pmE.ColumnIndex,
                        false);
                }
            }
        }
        /// <summary>
        /// Dispatches a grid click. Header rows first raise the preview callback. Header cells then
        /// run header actions or the separate-billing input, and data cells go to
        /// TableViewControl_DataCell_Click. Because the handler is async void, every exception is
        /// caught and logged here instead of reaching the dispatcher.
        /// </summary>
        private async void CellGridCellClick(object pmSender, GridCellClickEventArgs pmE)
        {
            try
            {
                if (TableObj.StarObj is IReport)
                {
                    // The report's dataview is marked as being in a click, with IgnoreLine reset,
                    // before any action or editor is started.
                    IReport rep = TableObj.StarObj as IReport;
                    if (rep.ReportDataview != null)
                    {
                        rep.ReportDataview.DuringClick = true;
                        rep.ReportDataview.IgnoreLine = false;
                    }
                }
                // Set once any header action runs. It suppresses the separate-billing input that
                // would otherwise follow for the same click.
                bool actionfound = false;
                // test if row-, colheading or data cell with Splashing and IsEnabled
                if (pmE.RowIndex <= rtHeaderRowsCount - 1)
                {
                    // This guard tests rtHeaderRowsCount, whereas CellGrid4Preview tests
                    // rtLayoutHeadersRowsCount. Only rows below rtLayoutHeadersRowsCount take the
                    // shifted-column form.
                    if (rtHeaderRowsCount > 0 && pmE.RowIndex < rtLayoutHeadersRowsCount)
                    {
                        CallPreview?.Invoke(pmE.ClickCount == 2,
                            pmE.RowIndex,
                            pmE.ColumnIndex - rtHeaderColsCount,
                            true);
                    }
                    else
                    {
                        CallPreview?.Invoke(pmE.ClickCount == 2,
                            pmE.RowIndex,
                            pmE.ColumnIndex,
                            false);
                    }

                }
                // for row- or colheading there is only a preview
                if (pmE.RowIndex < rtHeaderRowsCount || pmE.ColumnIndex < rtHeaderColsCount)
                {
                    #region PreviewSplashing
                    // Actions apply only to column-header cells: a header row combined with a data
                    // column. Clicks on row-header cells fall through and do nothing further.
                    if (pmE.RowIndex < rtHeaderRowsCount && pmE.ColumnIndex >= rtHeaderColsCount)
                    {
                        UltimateInitActionsList atl = rtAllPowerResult.TableDef.ActionsList;
                        if (atl != null)
                        {
                            foreach (var act in atl.Items)
                            {
                                switch (act.Auslöser)
                                {
                                    case EActionTrigger.DoubleClickColName:
                                        // A double-click on a column header runs each action item
                                        // that names a copy-splash definition. It first opens the preview
                                        // dialog, which supplies the positional definitions that
                                        // HandleAction needs.
                                        if (pmE.ClickCount == 2)
                                        {
                                            // The clicked column becomes the active dataset
                                            // column, while the active dataset row is kept from
                                            // the last data-cell click.
                                            rtActStarCellColIndex = pmE.ColumnIndex - rtHeaderColsCount;
                                            foreach (var ua in act.Items)
                                            {
                                                if (ua.CopySplashDefName != null)
                                                {
                                                    this.rtDocumentViewControl.CallPreviewDialog(
                                                        ua,
                                                        pmE.RowIndex,
                                                        pmE.ColumnIndex - rtHeaderColsCount,
                                                        rtActStarCellRowIndex,
                                                        rtActStarCellColIndex,
                                                        out ColRowDefinition atposcoldef,
                                                        out ColRowDefinition atposrowdef);

                                                    // The action row position is given relative to the
                                                    // first row after the layout headers, and the row
                                                    // span is the parent Grid's row count minus the
                                                    // layout header rows. Parent must be a Grid,
                                                    // otherwise the cast throws and the outer catch logs
                                                    // it.
                                                    rtDocumentViewControl.HandleAction(
                                                        rtActCellColIndex,
                                                        rtActCellRowIndex,
                                                        pmE.ColumnIndex - rtHeaderColsCount,
                                                        rtActStarCellRowIndex,
                                                        atposcoldef,
                                                        atposrowdef,
                                                        pmE.RowIndex - rtLayoutHeadersRowsCount,
                                                        ((global::System.Windows.Controls.Grid)Parent).RowDefinitions.Count - rtLayoutHeadersRowsCount,
                                                        rtTableToolBox.InPerformActionState,
                                                        ua,
                                                        act.Name,
                                                        "");
                                                    actionfound = true;

                                                    // When the last cut marked the active dataset row
                                                    // and this clicked dataset column, the row is
                                                    // refilled from the clipboard after the action.
                                                    if (CMisc.datCut && (CMisc.datRowIndex == rtActStarCellRowIndex) && (CMisc.datColIndex == (pmE.ColumnIndex - rtHeaderColsCount)))
                                                    {
                                                        //Fill in the line with this field
                                                        FillGridWithClipBoard(rtActStarCellRowIndex, pmE.ColumnIndex - rtHeaderColsCount);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case EActionTrigger.ControlKeyPressed:
                                        // Fires only for a double-click made while Ctrl is held.
                                        // Unlike the double-click case, it runs every item,
                                        // including items without a copy-splash definition. It
                                        // passes the clicked grid row and the parent Grid's column
                                        // count minus the header columns.
                                        if (pmE.ClickCount == 2 &&
                                            (Keyboard.Modifiers & ModifierKeys.Control) != 0)
                                        {
                                            rtActStarCellColIndex = pmE.ColumnIndex - rtHeaderColsCount;
                                            foreach (var ua in act.Items)
                                            {
                                                this.rtDocumentViewControl.CallPreviewDialog(
                                                    ua,
                                                    pmE.RowIndex,
                                                    pmE.ColumnIndex - rtHeaderColsCount,
                                                    rtActStarCellRowIndex,
                                                    rtActStarCellColIndex,
                                                    out ColRowDefinition atposcoldef,
                                                    out ColRowDefinition atposrowdef);

                                                rtDocumentViewControl.HandleAction
                                                    (
                                                    rtActCellColIndex,
                                                    rtActCellRowIndex,
                                                    pmE.ColumnIndex - rtHeaderColsCount,
                                                    pmE.RowIndex,
                                                    atposcoldef,
                                                    atposrowdef,
                                                    rtActStarCellColIndex - rtHeaderColsCount,
                                                    ((global::System.Windows.Controls.Grid)Parent).ColumnDefinitions.Count - rtHeaderColsCount,
                                                    rtTableToolBox.InPerformActionState,
                                                    ua,
                                                    act.Name,
                                                    "");
                                                actionfound = true;
                                            }
                                        }
                                        break;
                                }
                            }

                            // if columndef is enabled for separate billing
                            if (!actionfound)
                            {
                                // Opens the input dialog for a column whose dataset settings mark
                                // it for separate billing. The argument is a grid column index,
                                // checked against the dataset's column count. Any missing result,
                                // dataset or out-of-range column leaves retval false, so nothing
                                // opens.
                                Action<int> startSeparateBillingInput = delegate (int pmc)
                                {
                                    bool retval = false;
                                    if (rtAllPowerResult != null)
                                    {
                                        if (rtAllPowerResult.StarDataset != null)
                                        {
                                            if (rtAllPowerResult.StarDataset.Cols.Length > pmc)
                                            {
                                                // The settings value of the column at row 0 must be
                                                // greater than the SeparateBilling flag multiplied
                                                // by 0x80.
                                                if (rtAllPowerResult.StarDataset.GetRowColSettings(pmc, 0) > (0x80 * (int)EStarDatasetRowColSetting.SeparateBilling))
                                                {
                                                    retval = true;
                                                }
                                            }
                                        }
                                    }
                                    if (retval)
                                    {
                                        // The dialog receives the dataset column: with 2 header
                                        // columns, a click on grid column 5 opens input for column
                                        // 3.
                                        rtDocumentViewControl.StartInputDialog(null, pmc - rtHeaderColsCount, EColRowType.NotSet, this);
                                    }
                                };
                                startSeparateBillingInput(pmE.ColumnIndex);
                            }
                        }
                    }
                    #endregion PreviewSplashing
                }
                else
                {
                    // Any cell outside the header rows and header columns is a data cell.
                    TableViewControl_DataCell_Click(this, pmE, false);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
            return;
        }
        /// <summary>
        /// A click on a data cell makes it the active cell (grid and dataset indexes) and, unless
        /// pmOnlySelect is set, opens the in-place editor on it when the cell allows input.
        /// </summary>
        private void TableViewControl_DataCell_Click(object pmSender, GridCellClickEventArgs pmE, bool pmOnlySelect)
        {
            // Grid and dataset indexes are both kept, because later calls mix them. For example,
            // StartColumnInput uses the grid row, and PerformTableActionFromButton uses the
            // dataset row and column.
            rtActCellColIndex = pmE.ColumnIndex;
            rtActCellRowIndex = pmE.RowIndex;
            rtActStarCellColIndex = GetStarDatasetColIndex(pmE.ColumnIndex);
            rtActStarCellRowIndex = GetStarDatasetRowIndex(pmE.RowIndex);
            if (!pmOnlySelect)
            {
                StartCellInput(pmE.ColumnIndex, pmE.RowIndex);
            }
        }

        /// <summary>
        /// Opens the in-place editor on a grid cell when the cell allows input and is not already
        /// being edited.
        /// </summary>
        private void StartCellInput(int pmColumnIndex, int pmRowIndex)
        {
            // No editor opens while a write to the data store is in progress or when CellAllowEdit
            // rejects the cell.
            if (rtOlapWriting || !CellAllowEdit(pmColumnIndex, pmRowIndex))
            {
                return;
            }
            // A repeated call for the cell already being edited does nothing, so an open editor is
            // not rebuilt and its text is kept.
            if (rtEditCellColumnIndex != pmColumnIndex || rtEditCellRowIndex != pmRowIndex)
            {
                rtEditCellColumnIndex = pmColumnIndex;
                rtEditCellRowIndex = pmRowIndex;
                // This flag is set before Refresh so that the refresh keeps the edit mode it is
                // about to show.
                dontResetEditMode = true;
                Refresh(false);
            }
        }

        /// <summary>
        /// Opens the input of dataset column pmStarColIndex on the active row. A row type other
        /// than Unspecified limits it to rows of that type.
        /// </summary>
        internal void StartColumnInput(int pmStarColIndex, EColRowType pmRowType)
        {
            // Nothing happens while the active cell lies in the header rows.
            if (rtActCellRowIndex < rtHeaderRowsCount)
            {
                return;
            }
            if (pmRowType != EColRowType.Unspecified)
            {
                ColRowDefinition[] rows = rtAllPowerResult?.StarDataset?.Rows;
                // With a row-type filter, the active dataset row must exist and have exactly that
                // type. A missing dataset or an out-of-range row stops the input silently.
                if (rows == null || rtActStarCellRowIndex < 0 || rtActStarCellRowIndex >= rows.Length ||
                    rows[rtActStarCellRowIndex].ColRowType != pmRowType)
                {
                    return;
                }
            }
            // Converts the dataset column to a grid column: with 1 header column, dataset column 4
            // becomes grid column 5.
            StartCellInput(pmStarColIndex + rtHeaderColsCount, rtActCellRowIndex);
        }

        /// <summary>
        /// Fills the row of the cut cell from the clipboard: the whole data part of the grid row
        /// is selected, so the paste repeats the cut value over it. The cut mark is cleared.
        /// </summary>
        private async void FillGridWithClipBoard(int pmStarRowIndex, int pmStarColIndex)
        {
            try
            {
                // Maps the dataset row to its displayed position. With shown rows [7, 9, 12],
                // dataset row 9 is at position 1. A row that is not shown, or a missing index
                // list, ends the call without pasting.
                int gridRow = Array.IndexOf(rtShownDatasetRowIndexes ?? new int[0], pmStarRowIndex);
                if (gridRow < 0)
                {
                    return;
                }
                // With 2 header rows, position 1 becomes grid row 3.
                gridRow += rtHeaderRowsCount;
                CellGrid.Model.Selections.Clear();
                // The selection spans from the first data column to the last grid column of that
                // row, so the paste covers the row's whole data part.
                CellGrid.Model.Selections.Add(GridRangeInfo.Cells(gridRow, rtHeaderColsCount, gridRow, CellGrid.Model.ColumnCount - 1));
                await PasteTableGridDataAsync();
                // The cut mark is cleared only after the paste completes without an exception, so
                // a failed paste leaves the mark in place for another try.
                CMisc.datCut = false;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }
        #endregion UI handler
        /// <summary>
        /// Decides whether a named action list may be run on request. The first list whose name
        /// matches case-insensitively decides the result: false if any of its items is one of the
        /// eight listed actions, true otherwise. There is no table definition or no matching list
        /// gives false.
        /// </summary>
        private bool AskToExecuteAction(string actionaNameIn)
        {
            PresTableDef td = (rtAllPowerResult == null) ? null : rtAllPowerResult.TableDef;
            if (td == null)
            {
                return false;
            }
            foreach (var al in td.ActionsList.Items)
            {
                if (al.Name?.Equals(actionaNameIn, StringComparison.OrdinalIgnoreCase) ?? false)
                {
                    foreach (var ka in al.Items)
                    {
                        if (ka.TableAction == EUltimateInitAction.SetzeZelleWennKlickAufText ||
                           ka.TableAction == EUltimateInitAction.HideExcel ||
                           ka.TableAction == EUltimateInitAction.ÖffneKarte ||
                           ka.TableAction == EUltimateInitAction.OpenModalForm ||
                           ka.TableAction == EUltimateInitAction.Zieltabelle ||
                           ka.TableAction == EUltimateInitAction.ZuletztOffeneDokumente ||
                           ka.TableAction == EUltimateInitAction.OpenTable ||
                           ka.TableAction == EUltimateInitAction.ExchangePanels)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Prepares the in-place editor TextBox once it is loaded. It records the TextBox, sizes it
        /// to the edit row, loads its text and Tag from the DataContext, focuses and selects it,
        /// and parses the start value. Senders that are not a TextBox are ignored. Errors are
        /// logged and not rethrown.
        /// </summary>
        private void FrameworkElementOnLoaded(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                TextBox tb = pmSender as TextBox;
                if (tb != null)
                {
                    Logger.LogDebug($"FrameworkElementOnLoaded {rtEditCellColumnIndex}/{rtEditCellRowIndex}");
                    rtEditCellTextBox = tb;
                    // The height is taken from the grid's height for the edit row. When no edit
                    // row is set (index below 0), the default height is kept.
                    if (rtEditCellRowIndex >= 0)
                        rtEditCellTextBox.Height = this.CellGrid.Model.RowHeights[rtEditCellRowIndex];
                    if (tb.DataContext != null)
                    {
                        rtEditCellTextBox.Text = tb.DataContext.ToString();
                        // Tag keeps the original text so later code can compare it with what the
                        // user typed.
                        rtEditCellTextBox.Tag = tb.DataContext.ToString();
                    }
                    rtEditCellTextBox.Focus();
                    rtEditCellTextBox.SelectAll();
                    try
                    {
                        // The start value is parsed with LanguageHelper's number format. When the
                        // text is not a number, the exception is swallowed and rtCellValue keeps
                        // its previous value.
                        rtCellValue = Convert.ToDouble(rtEditCellTextBox.Tag, LanguageHelper.NumberFormatInfo);
                    }
                    catch
                    {
                    }
                    if (rtEditCellTextBox.ContextMenu == null)
                    {
                        rtEditCellTextBox.ContextMenu = new ContextMenu();
                    }
                    rtEditCellTextBox.ContextMenu.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                    rtEditCellTextBox.ContextMenu.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    // Single-field editing is offered only for cubes that are not of the
                    // OSSubscriptionData type. The cube is found by matching the result's cube ID.
                    if (rtStarHelper.AllStarCubes.Find(c => c.CubeId.ID == rtAllPowerResult.CubeID).Type != EStarCubeType.OSSubscriptionData)
                    {
                        double dbl;
                        // The second parse uses the current culture. The double-click handler is
                        // attached only when the table definition allows single fields and the
                        // original text parses as a number.
                        if ((rtAllPowerResult?.TableDef?.AllowSingleFields ?? false) && rtEditCellTextBox.Tag != null && double.TryParse(rtEditCellTextBox.Tag.ToString(), out dbl))
                        {
                            rtEditCellTextBox.MouseDoubleClick += OpenSinglaDataFiledForEditCellInput;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        private async void OpenSinglaDataFiledForEditCellInput(object sender, RoutedEventArgs e)
        {
            await ShowSingleDataField();
        }
        /// <summary>
        /// Reports whether a dataset cell is a basis cell. The dataset must be slicer-based, and
        /// neither the column nor the row may have children. Any exception, for example an index
        /// out of range, is logged and the method returns true.
        /// </summary>
        public bool IsBasis(int pmOlapArrayColIndex, int pmOlapArrayRowIndex)
        {
            try
            {
                if (!rtAllPowerResult.StarDataset.isSlicersBasis)
                {
                    return false;
                }
                if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].HasChildren ||
                    rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].HasChildren)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            return true;
        }

        /// <summary>
        /// Checks a basis cell through another table object's dataset. Both definitions must be of
        /// Normal type and have no children. When a definition is null, a message is shown and the
        /// dataset's basis flag is returned unchanged, which is true at that point.
        /// </summary>
        public bool IsBasis(ITableObj mikobj, ColRowDefinition coldef, ColRowDefinition rowdef)
        {
            bool retval = mikobj.TableView.ActualAllPowerResult.StarDataset.isSlicersBasis;

            if (retval)
            {
                if (coldef != null && rowdef != null)
                {
                    if ((coldef.ColRowType == ColRowDefinition.EColRowType.Normal) &&
                        (rowdef.ColRowType == ColRowDefinition.EColRowType.Normal))
                    {
                        retval = (!coldef.HasChildren) && (!rowdef.HasChildren);
                    }
                    else
                    {
                        retval = false;
                    }
                }
                else
                {
                    string s = "Falsche Zeile oder Spalte.";
                    mikobj.StarObj.ShowMessage(s);
                }
            }
            return retval;
        }
        /// <summary>
        /// Works like the overload above, using this control's result. A null definition gives
        /// false without a message.
        /// </summary>
        public bool IsBasis(ColRowDefinition coldef, ColRowDefinition rowdef)
        {
            bool retval = this.ActualAllPowerResult.StarDataset.isSlicersBasis;

            if (retval)
            {
                if (coldef != null && rowdef != null)
                {
                    if ((coldef.ColRowType == ColRowDefinition.EColRowType.Normal) &&
                        (rowdef.ColRowType == ColRowDefinition.EColRowType.Normal))
                    {
                        retval = (!coldef.HasChildren) && (!rowdef.HasChildren);
                    }
                    else
                    {
                        retval = false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return retval;
        }

        /// <summary>
        /// conditions for a basis allowing input.
        /// </summary>
        private bool IsBasisAndInputAllowed(int pmOlapArrayColIndex, int pmOlapArrayRowIndex)
        {
            // Adds input rules to the basis test: the row must not be read-only, and it must not
            // have a type that only calculates and displays data or shows text. An exception is
            // logged, and the method then returns true.
            try
            {
                if (!rtAllPowerResult.StarDataset.isSlicersBasis)
                {
                    return false;
                }
                if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].HasChildren ||
                    rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex].HasChildren)
                {
                    return false;
                }
                ColRowDefinition rowdef = null;
                if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
                {
                    rowdef = rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex];
                    if (rowdef.ReadOnly ||
                        rowdef.ColRowType == ColRowDefinition.EColRowType.CalcAndDisplayData ||
                        rowdef.ColRowType == ColRowDefinition.EColRowType.DisplayTextInCells)
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            return true;
        }

        /// <summary>
        /// Walks the dataset rows and converts the value for each row whose caption equals the key.
        /// The decimal character chooses the format: '.' or ',' sets the currency decimal
        /// separator. Any other character, including the default 'x', uses the current UI culture,
        /// which StarSettings.CultureForNumberDateFormat replaces when it is not empty.
        /// </summary>
        public bool SetInputData(int band, int row, int col, string key, string wert, char decimalchar = 'x')
        {
            int index = 0;
            foreach (var rov in this.ActualAllPowerResult.StarDataset.Rows)
            {
                if (rov.Caption == key)
                {
                    NumberFormatInfo nfi = new NumberFormatInfo();

                    if (decimalchar == '.')
                    {
                        nfi.CurrencyDecimalSeparator = ".";
                    }
                    else if (decimalchar == ',')
                    {
                        nfi.CurrencyDecimalSeparator = ",";
                    }
                    else
                    {
                        nfi = global::System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat;
                        if (!string.IsNullOrEmpty(StarSettings.CultureForNumberDateFormat))
                        {
                            nfi = new CultureInfo(StarSettings.CultureForNumberDateFormat).NumberFormat;
                        }
                    }
                    Convert.ToDouble(wert, nfi);
                }
                index++;
            }
            return false;
        }
        /// <summary>
        /// Multiplies the value by the factor of the dataset's result scale: Thousand with 2.5
        /// gives 2500. Any other scale type keeps the factor at 1.0.
        /// </summary>
        private double UseScaleWithValue(int colindexStarColsIn, int rowindexStarRowsIn, double oldvalueIn)
        {
            double oldval = 1.0;
            switch (ActualAllPowerResult.StarDataset.ResultScaleType)
            {
                case EScaleType.Thousand:
                    oldval = 1000.0;
                    break;
                case EScaleType.Million:
                    oldval = 1000000.0;
                    break;
                case EScaleType.Billion:
                    oldval = 1000000000.0;
                    break;

            }
            ColRowDefinition rowDef = null;
            ColRowDefinition colDef = null;
            if (colDef != null)
            {
                switch (colDef.ScaleType)
                {
                    case EScaleType.Singular:
                        oldval = 1.0;
                        break;
                    case EScaleType.Thousand:
                        oldval = 1000.0;
                        break;
                    case EScaleType.Million:
                        oldval = 1000000.0;
                        break;
                    case EScaleType.Billion:
                        oldval = 1000000000.0;
                        break;
                }
            }
            if (rowDef != null)
            {
                switch (rowDef.ScaleType)
                {
                    case EScaleType.Singular:
                        oldval = 1.0;
                        break;
                    case EScaleType.Thousand:
                        oldval = 1000.0;
                        break;
                    case EScaleType.Million:
                        oldval = 1000000.0;
                        break;
                    case EScaleType.Billion:
                        oldval = 1000000000.0;
                        break;
                }
            }

            return oldvalueIn * oldval;
        }
        public void UpdateSidebarControls(AllPowerResult allPowerResult)
        {
            rtTableToolBox?.UpdateControls(allPowerResult);
        }

        public void Localize()
        {
            rtTableToolBox?.Localize();
        }

        /// <summary>
        /// Errors from SetColumnHeader are caught there, so this call does not throw for a bad
        /// index.
        /// </summary>
        public void SetColCaption(int index, string caption)
        {
            try
            {
                SetColumnHeader(index, caption);
            }
            catch (Exception e)
            {
                BelveRio.Helpers.GeneralControlsHelper.WriteToDebugWithoutThrow(e, 2010, "SetColCaption");
            }
        }

        /// <summary>
        /// Reads through the table object, using the active dataset row and the active grid column.
        /// </summary>
        public string GettCurrentCellText()
        {
            return this.TableObj.GetCellText(rtActStarCellRowIndex, rtActCellColIndex);
        }

        public string GetCurrentColCaption()
        {
            // Grid row 0 holds the column captions.
            return CellGrid.Model[0, rtActCellColIndex].Text;
        }

        public void SetColumnHeader(int index, string caption)
        {
            try
            {
                // A bad column index is caught and logged instead of thrown.
                this.CellGrid.Model[0, index].Text = caption;
            }
            catch (Exception e)
            {
                BelveRio.Helpers.GeneralControlsHelper.WriteToDebugWithoutThrow(e, 2032, "SetColumnHeader");
            }
        }
        /// <summary>
        /// Maps a value row index to a grid row. A row of 0 or more moves down by one: 0 becomes 1.
        /// A negative index addresses the header rows: -1 becomes 0 and -2 becomes 1. A result at
        /// or past the grid's header column count falls back to 0.
        /// </summary>
        private int getRowIndex(int rowindex)
        {
            if (rowindex >= 0)
            {
                return rowindex + 1;
            }
            else
            {
                int rr = (-rowindex) - 1;
                if (rr >= CellGrid.Model.HeaderColumns)
                {
                    return 0;
                }
                return rr;
            }
        }
        /// <summary>
        /// Data column 0 or higher moves right by one, so column 0 becomes grid column 1. Any
        /// negative index maps to grid column 0.
        /// </summary>
        private int getColIndex(int colindex)
        {
            if (colindex >= 0)
            {
                return colindex + 1;
            }
            return 0;
        }
        /// <summary>
        /// Writes text into a cell and sends it on. Without BatchWrite, a WriteOlapData server
        /// action goes out at once. With BatchWrite, the change is queued in SendValues together
        /// with the previous text and value. Returns true only if no exception occurred.
        /// </summary>
        public bool SetCellText(int rowindex, int colindex, string s)
        {
            bool retval = false;
            int colgridind = getColIndex(colindex);
            int rowgridind = getRowIndex(rowindex);
            try
            {
                Logger.LogDebug($"TableViewControl SetCellText after modification col/row={colindex}/{rowindex} value='{s}'");
                Logger.LogDebug($"TableViewControl SetCellText Model colcount/rowcount={CellGrid.Model.ColumnCount}/{CellGrid.Model.RowCount}");
                // The old text and value are read before the grid cell is overwritten, because the
                // batch entry needs them as OldText and OldVal.
                string text = this.GetCellText(rowindex, colindex);
                double value = this.GetCellValue(rowindex, colindex);
                CellGrid.Model[rowgridind, colgridind].CellValue = s;
                if (!this.TableObj.TableDef.BatchWrite)
                {
                    ServerAction sa = new ServerAction();
                    sa.LanguageGui = StarSettings.Culture;
                    sa.CultureNumberFormat = StarSettings.CultureForNumberDateFormat;
                    sa.ActionType = EActionType.WriteOlapData;
                    sa.TargetName = TableObj.Name;
                    sa.ObjectUid = this.TableObj.SessionObjectUid;
                    sa.StringParam1 = s;
                    // The server column is one lower than the given index, while the grid column
                    // is one higher: index 3 writes grid column 4 and sends server column 2.
                    sa.ColIndex = colindex - 1;
                    sa.RowIndex = rowindex;
                    Logger.LogDebug("TableViewControl SetCellText -> TableObj.StarObj.CallServerAction (WriteOlapData)");
                    this.TableObj.StarObj.CallServerAction(true, "WriteOlapData", sa, this.TableObj.StarObj);
                    Logger.LogDebug("TableViewControl SetCellText <- TableObj.StarObj.CallServerAction (WriteOlapData)");
                }
                else
                {
                    Logger.LogDebug("TableViewControl SetCellText -> BatchWrite (SendValues.Add)");
                    SendValue sv = new SendValue()
                    {
                        Col = colindex - 1,
                        Row = rowindex,
                        Val = 0.0,
                        OldVal = value,
                        Text = s,
                        OldText = text,
                    };
                    SendValues.Values.Add(sv);
                }
                retval = true;
            }
            catch (Exception e)
            {
                Logger.Log(e.Message);
            }
            return retval;
        }
        /// <summary>
        /// Puts the saved text back if the edit cell currently holds a string, or the saved number
        /// if it holds anything else.
        /// </summary>
        public void SetOldValueInDataGridCell()
        {
            try
            {
                if (CellGrid.Model[rtEditCellRowIndex, rtEditCellColumnIndex].CellValue is string)
                {
                    CellGrid.Model[rtEditCellRowIndex, rtEditCellColumnIndex].CellValue = oldtext;
                }
                else
                {
                    CellGrid.Model[rtEditCellRowIndex, rtEditCellColumnIndex].CellValue = oldValue;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }
        /// <summary>
        /// Returns a cell's number, or NaN when the grid model or value array is missing, or when
        /// the column lies past the grid. Columns above 0 are read from the value array at [column
        /// - 1, row, comparison index]. Column 0 is read from the grid cell.
        /// </summary>
        public double GetCellValue(int rowindex, int colindex)
        {
            double s = double.NaN;
            try
            {
                int colgridind = getColIndex(colindex);
                if (CellGrid.Model != null && CellGrid.Model.ColumnCount > colgridind && rtDoubleArray != null)
                {
                    try
                    {
                        int rowgridind = getRowIndex(rowindex);
                        int cgi = GetStarDatasetComparisonIndex(colindex);
                        if (colindex > 0)
                        {
                            s = rtDoubleArray[colindex - 1, rowindex, cgi];
                        }
                        else
                        {
                            var cv = CellGrid.Model[rowgridind, colgridind].CellValue;
                            if (cv is double)
                            {
                                s = (double)cv;
                            }
                            else if (cv is string cvs)
                            {
                                // When the string does not parse, double.TryParse sets the value
                                // to 0, so such a cell gives 0 rather than NaN.
                                _ = double.TryParse(cvs, out s);
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(e);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            return s;
        }
        /// <summary>
        /// Returns a cell's text, or "" when the grid has no such column. The string array entry
        /// only decides the branch: when it is null and a value array exists, the number is
        /// formatted. In every other case, including a non-null string entry, the grid cell's Text
        /// is returned.
        /// </summary>
        public string GetCellText(int rowindex, int colindex)
        {
            string s = "";
            try
            {
                int rowgridind = getRowIndex(rowindex);
                int colgridind = getColIndex(colindex);
                int cgi = GetStarDatasetComparisonIndex(colindex);
                if (CellGrid.Model != null && CellGrid.Model.ColumnCount > colgridind)
                {
                    if (colindex > 0 && rtStringArray != null)
                    {
                        s = rtStringArray[colindex - 1, rowindex, cgi];
                    }
                    if (s == null && colindex > 0 && rtDoubleArray != null)
                    {
                        s = rtDoubleArray[colindex - 1, rowindex, cgi].ToString();
                    }
                    else
                    {
                        s = CellGrid.Model[rowgridind, colgridind].Text;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            return s;
        }
        /// <summary>
        /// Changes only the displayed grid cell. Nothing is sent to the server or queued.
        /// </summary>
        public void SetGridCellText(int rowindex, int colindex, string textIn)
        {
            try
            {
                int rowgridind = getRowIndex(rowindex);
                int colgridind = getColIndex(colindex);
                int cgi = GetStarDatasetComparisonIndex(colindex);
                if (CellGrid.Model != null && CellGrid.Model.ColumnCount > colgridind)
                {
                    CellGrid.Model[rowgridind, colgridind].CellValue = textIn;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// The numeric twin of SetCellText, using the same index mapping and the same immediate or
        /// batch choice. It sends DoubleParam to the server, or queues the number as Val with empty
        /// Text.
        /// </summary>
        public void SetCellValue(int rowindex, int colindex, double rr)
        {
            int colgridind = getColIndex(colindex);
            int rowgridind = getRowIndex(rowindex);
            try
            {
                Logger.LogDebug($"TableViewControl SetCellValue after modification col/row={colindex}/{rowindex} value='{rr}'");
                Logger.LogDebug($"TableViewControl SetCellValue Model colcount/rowcount={CellGrid.Model.ColumnCount}/{CellGrid.Model.RowCount}");
                string text = this.GetCellText(rowindex, colindex);
                double value = this.GetCellValue(rowindex, colindex);
                CellGrid.Model[rowgridind, colgridind].CellValue = rr;
                if (!this.TableObj.TableDef.BatchWrite)
                {
                    ServerAction sa = new ServerAction();
                    sa.LanguageGui = StarSettings.Culture;
                    sa.CultureNumberFormat = StarSettings.CultureForNumberDateFormat;
                    sa.ActionType = EActionType.WriteOlapData;
                    sa.TargetName = TableObj.Name;
                    sa.ObjectUid = this.TableObj.SessionObjectUid;
                    sa.DoubleParam = rr;
                    sa.ColIndex = colindex - 1;
                    sa.RowIndex = rowindex;
                    Logger.LogDebug("TableViewControl SetCellValue -> TableObj.StarObj.CallServerAction (WriteOlapData)");
                    this.TableObj.StarObj.CallServerAction(true, "WriteOlapData", sa, this.TableObj.StarObj);
                    Logger.LogDebug("TableViewControl SetCellValue <- TableObj.StarObj.CallServerAction (WriteOlapData)");
                }
                else
                {
                    Logger.LogDebug("TableViewControl SetCellValue -> BatchWrite (SendValues.Add)");
                    SendValue sv = new SendValue()
                    {
                        Col = colindex - 1,
                        Row = rowindex,
                        Val = rr,
                        OldVal = value,
                        Text = "",
                        OldText = text,
                    };
                    SendValues.Values.Add(sv);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.Message);
            }
        }
        /// <summary>
        /// Runs a named action list from a button. When the list's first planner definition in the
        /// columns is of Direct type, an info dialog is shown instead. Another planner definition
        /// works on the active cell: it asks for the splash when the cell allows it, or otherwise
        /// asks the user to select a data cell. A list without a planner definition is run
        /// directly. A missing list, or an empty name, is reported in a dialog.
        /// </summary>
        public async Task PerformTableActionFromButton(string actionListNameIn)
        {
            UltimateInitActionList foundActionList = FindActionListWithName(actionListNameIn);
            if (foundActionList != null)
            {
                bool neg;
                StarPlannerDef spdef = GetFirstPlannerDefInCols(foundActionList, out neg);
                if (spdef != null && spdef.Type == ECopySplashType.Direct)
                {
                    string direkt = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("FktBeiDirekt");
                    _dialogService.ShowInfoDialogAsync(direkt, "OK", "LANRAVAN.starlight+", 500, 300, false);
                }
                else if (spdef != null)
                {
                    double oldval = 0.0;
                    try
                    {
                        // The comparison index is stored in rtStarDatasetCompIndex and used to
                        // read the active dataset cell. Only a double result is used as the old
                        // value, otherwise it stays 0.0. A failed read is logged.
                        int compindex = rtStarDatasetCompIndex = GetStarDatasetComparisonIndex2(rtActStarCellColIndex);
                        EScaleType est;
                        rtCellValue = GetCellValue(rtActStarCellColIndex, rtActStarCellRowIndex, compindex, out est);
                        if (rtCellValue != null && rtCellValue.GetType() == typeof(double))
                        {
                            oldval = (double)rtCellValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.Message);
                    }
                    GetCellInfos(rtActStarCellRowIndex, rtActStarCellColIndex, out ColRowDefinition coldef, out ColRowDefinition rowdef, false);
                    // Asking needs both definitions. It is skipped when either the column or the
                    // row has one of the seven listed display or control types.
                    bool asknecessary = true;
                    if (coldef != null && rowdef != null)
                    {
                        if (coldef.ColRowType == ColRowDefinition.EColRowType.CalcAndDisplayData ||
                            coldef.ColRowType == ColRowDefinition.EColRowType.DisplayTextInCells ||
                            coldef.ColRowType == ColRowDefinition.EColRowType.Picture ||
                            coldef.ColRowType == ColRowDefinition.EColRowType.TextField ||
                            coldef.ColRowType == ColRowDefinition.EColRowType.PreFinalResult ||
                            coldef.ColRowType == ColRowDefinition.EColRowType.Slicer ||
                            coldef.ColRowType == ColRowDefinition.EColRowType.Slider)
                        {
                            asknecessary = false;
                        }
                        else if (rowdef.ColRowType == ColRowDefinition.EColRowType.CalcAndDisplayData ||
                            rowdef.ColRowType == ColRowDefinition.EColRowType.DisplayTextInCells ||
                            rowdef.ColRowType == ColRowDefinition.EColRowType.Picture ||
                            rowdef.ColRowType == ColRowDefinition.EColRowType.TextField ||
                            rowdef.ColRowType == ColRowDefinition.EColRowType.PreFinalResult ||
                            rowdef.ColRowType == ColRowDefinition.EColRowType.Slicer ||
                            rowdef.ColRowType == ColRowDefinition.EColRowType.Slider)
                        {
                            asknecessary = false;
                        }
                    }
                    else
                    {
                        asknecessary = false;
                    }
                    if (asknecessary)
                    {
                        // The same old value is passed twice, as the old value and as the starting
                        // new value.
                        await AskSplashAsync(
                            rtActCellColIndex,
                            rtActCellRowIndex,
                            rtActStarCellColIndex,
                            rtActStarCellRowIndex,
                            coldef,
                            rowdef,
                            oldval,
                            oldval,
                            "",
                            false,
                            spdef,
                            actionListNameIn,
                            true);
                    }
                    else if (!spdef.CellSelectionNotNeeded2)
                    {
                        string strOnlyCellsWithSplash = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("PleaseSelectDataCell");
                        _dialogService.ShowInfoDialogAsync(strOnlyCellsWithSplash, "OK", "LANRAVAN.starlight+", 500, 200, false);
                    }
                }
                else
                {
                    await PerformActionList(foundActionList);
                }
            }
            else
            {
                string message = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ActionListMissing") + ": " + actionListNameIn;
                // An empty or null name switches the message to the text for a missing name.
                if (string.IsNullOrEmpty(actionListNameIn))
                {
                    message = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ActionListNotProvided") + ": " + actionListNameIn;
                }
                await _dialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+", 500, 300, false).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Runs a non-empty action list. The toolbox's InPerformActionState is true for the whole
        /// run and is reset in finally, even when the run throws. When no table object is set, the
        /// document's star object provides one, together with the document and its current result
        /// view.
        /// </summary>
        private async Task PerformActionList(UltimateInitActionList foundActionList)
        {
            if (foundActionList.Items != null && foundActionList.Items.Count > 0)
            {
                if (rtTableToolBox != null)
                {
                    rtTableToolBox.InPerformActionState = true;
                }
                try
                {
                if (this.TableObj != null)
                {
                    await this.TableObj.PerformActionList(foundActionList, null, null);
                }
                else
                {
                    IStarObj so = this.rtDocumentViewControl.GetStarObjectForDocument();
                    if (so != null)
                    {
                        ITableObj to = so.LanravanObj as ITableObj;
                        if (to != null)
                        {
                            await to.PerformActionList(foundActionList, rtDocumentViewControl, rtDocumentViewControl.ResultView.ContentViewControl as ITableViewControl);
                        }
                    }
                }
                }
                finally
                {
                    if (rtTableToolBox != null)
                    {
                        rtTableToolBox.InPerformActionState = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The table cell marked by the last cut: its dataset row and column. A double-click on that
    /// column's header fills the row from the clipboard.
    /// </summary>
    internal static class CMisc
    {
        /// <summary>
        /// Cleared once a row has been filled from the clipboard.
        /// </summary>
        public static bool datCut;
        /// <summary>
        /// The row and column start at -1 until a cell is recorded. The header double-click
        /// compares them with the active dataset row and the clicked dataset column.
        /// </summary>
        public static int datRowIndex = -1;
        public static int datColIndex = -1;
    }
}
