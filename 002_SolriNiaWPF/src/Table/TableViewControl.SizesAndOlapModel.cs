using GalmeVo.WPF.CommonControls;
using SolriNia.WPF.Document;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using Syncfusion;
using Syncfusion.Data;
using Syncfusion.Data.Extensions;
using Syncfusion.Data.Models;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Input;
using Syncfusion.Windows.Controls.Scroll;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl
    {
        ///<summary>
        ///Falls für die Summenzeilen eine Höhe definiert ist, wird diese hier gesetzt
        ///</summary>
        private void SetSummaryRowsRowHeight()
        {
            try
            {
                // Rows after the dataset rows (the header offset counts as one) are treated as
                // summary rows and always get a height of 20.
                if (rtAdditionalInfosRowsCount > 0)
                {
                    int row = rtAllPowerResult.StarDataset.Rows.Count() + 1;
                    for (int i = row; i < CellGrid.Model.RowCount; i++)
                    {
                        CellGrid.SetRowHeight(i, 20);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("SetSummaryRowsRowHeight exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Applies the table definition's row height, column widths, hidden columns and recorded
        /// user resizes to the grid. The saved user sizes are applied after the defaults, so they
        /// win over them, and summary rows are set last so they keep their fixed height.
        /// </summary>
        private void SetTableStyle()
        {
            Logger.LogDebug("START SetTableStyle");

            rtCurrentTableRowHeight = DefaultTableRowHeight;

            CellGrid.Model.TableStyle.CellValue = "CellGrid";
            CellGrid.Model.TableStyle.Font.FontFamily = new FontFamily("Segoe UI");

            // One entry per grid row, where -1 means the user has not resized that row. The list
            // is rebuilt whenever the row count no longer matches, so indexing by grid row stays
            // in range. A rebuild drops every recorded row height.
            if (changedRowHeights.Count == 0 || changedRowHeights.Count != CellGrid.Model.RowCount)
            {
                changedRowHeights = new List<int>(CellGrid.Model.RowCount);
                for (int i = 0; i < CellGrid.Model.RowCount; i++)
                {
                    changedRowHeights.Add(-1);
                }
            }

            PresTableDef pmTableDef = rtAllPowerResult.TableDef;
            if (pmTableDef != null)
            {
                // A RowHeight of -2 means the height is measured from the table font. If no font
                // size is set, the row keeps DefaultTableRowHeight.
                if (pmTableDef.RowHeight == -2)
                {
                    if (rtAllPowerResult.TableDef?.Appearance?.FontData?.SizeInPoints > 0)
                    {
                        System.Drawing.Font tempFont = new System.Drawing.Font(rtAllPowerResult.TableDef.Appearance.FontData.Name, rtAllPowerResult.TableDef.Appearance.FontData.SizeInPoints);
                        // The height comes from a Windows Forms text measurement of a short
                        // numeric sample in the configured font and size. Only the Height of the
                        // result is used.
                        var size = System.Windows.Forms.TextRenderer.MeasureText("123.0", tempFont);
                        rtCurrentTableRowHeight = size.Height;
                    }
                }
                else if (pmTableDef.RowHeight > 0)
                {
                    rtCurrentTableRowHeight = pmTableDef.RowHeight;
                }

                // The default line size is set before SetConditionRowHeight so that the per-row
                // heights set there override it and are not overwritten.
                CellGrid.RowHeights.DefaultLineSize = rtCurrentTableRowHeight;
                SetConditionRowHeight();
            }
            Logger.LogDebug("-> SetColumnsWidth");
            SetColumnsWidth();
            Logger.LogDebug("<- SetColumnsWidth");

            Logger.LogDebug("-> SetHiddenColumnsAndRows");
            SetHiddenColumnsAndRows();
            Logger.LogDebug("<- SetHiddenColumnsAndRows");

            SetHeaderRowHeight();
            SetChangedRowHeights();

            SetChangedColWidths();

            SetSummaryRowsRowHeight();
            Logger.LogDebug("END SetTableStyle");
        }

        /// <summary>
        /// Only ad hoc documents write the recorded widths back into the table definition. For any
        /// other document this returns false and changes nothing.
        /// </summary>
        private bool CheckColWidthChanged()
        {
            if (rtDocumentViewControl?.IsAdhoc == true)
            {
                bool hasChanged = false;

                // The unsaved-table-definition flag is set only if the widths differ. The list is
                // then assigned by reference, so later edits to changedColWidths also show up in
                // the table definition.
                if (!rtAllPowerResult.TableDef.ColWidthList.SequenceEqual(changedColWidths))
                {
                    rtDocumentViewControl.UnsavedChangesTableDef = true;
                    hasChanged = true;
                }
                rtAllPowerResult.TableDef.ColWidthList = changedColWidths;

                // The first recorded width is copied to the row item format's width.
                if (changedColWidths.Count > 0 && changedColWidths.Count >= rtHeaderColsCount && rtAllPowerResult.StarDataset.RowItemsFormat != null)
                {

                    hasChanged |= rtAllPowerResult.StarDataset.RowItemsFormat.Width != changedColWidths[0];
                    rtAllPowerResult.StarDataset.RowItemsFormat.Width = changedColWidths[0];
                }

                // Widths are copied to the ultimate columns only when the counts match one to one.
                // A column with a width of 0 is skipped and keeps 0.
                if (rtAllPowerResult.TempDataSource?.UltimateCols?.Items != null && rtAllPowerResult.TempDataSource.UltimateCols.Items.Count == changedColWidths.Count)
                {
                    for (int i = 0; i < rtAllPowerResult.TempDataSource.UltimateCols.Items.Count; i++)
                    {
                        if (rtAllPowerResult.TempDataSource.UltimateCols.Items[i].Width != 0)
                        {
                            hasChanged |= rtAllPowerResult.TempDataSource.UltimateCols.Items[i].Width != changedColWidths[i];
                            rtAllPowerResult.TempDataSource.UltimateCols.Items[i].Width = changedColWidths[i];
                        }
                    }
                }
                else
                {
                    if (rtAllPowerResult.TempDataSource == null)
                    {
                        Logger.LogWarning("CheckColWidthChanged TempDataSource == null");
                    }
                }
                return hasChanged;
            }

            return false;
        }

        /// <summary>
        /// Returns true when both lists are present and either differ at some index or have
        /// different counts (an empty old list counts as changed). If either list is null, it
        /// returns false.
        /// </summary>
        private bool HasChangedColumnWidths(List<int> oldColWidthList, List<int> newColWidthList)
        {
            bool hasChangedColumnWidth = false;
            if (oldColWidthList != null && newColWidthList != null)
            {
                if (oldColWidthList.Count > 0 && oldColWidthList.Count == newColWidthList.Count)
                {
                    for (int i = 0; i < oldColWidthList.Count; i++)
                    {
                        if (oldColWidthList[i] != newColWidthList[i])
                        {
                            hasChangedColumnWidth = true;
                            break;
                        }

                    }
                }
                else
                {
                    hasChangedColumnWidth = true;
                }

            }
            return hasChangedColumnWidth;
        }

        /// <summary>
        /// Returns false when a width changed. With checkFirst set, only the first column is
        /// compared, including when the counts differ. If either list is null, it returns true.
        /// </summary>
        private bool CheckHasFixedWidth(List<int> oldColWidthList, List<int> newColWidthList, bool checkFirst)
        {
            bool result = true;

            if (oldColWidthList != null && newColWidthList != null)
            {
                if (oldColWidthList.Count > 0 && oldColWidthList.Count == newColWidthList.Count)
                {
                    for (int i = 0; i < oldColWidthList.Count; i++)
                    {
                        if (oldColWidthList[i] != newColWidthList[i])
                        {
                            if (checkFirst)
                            {
                                if (i == 0)
                                {
                                    result = false;
                                    break;
                                }
                            }
                            else
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
                else if (checkFirst)
                {
                    if (oldColWidthList.Count > 0 && newColWidthList.Count > 0)
                    {
                        if (oldColWidthList[0] != newColWidthList[0])
                        {
                            result = false;
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// A double click auto-fits the column without its header and records the fitted width at
        /// once. A drag only records the width as it goes. Provider-driven resizes are ignored so
        /// that layout code does not count as a user change.
        /// </summary>
        private void CellGrid_ResizingColumns(object sender, Syncfusion.Windows.Controls.Grid.GridResizingColumnsEventArgs args)
        {
            if (args.Reason == Syncfusion.Windows.Controls.Grid.GridResizeCellsReason.DoubleClick)
            {

                CellGrid_ResizingColumnsActive = true;
                GridRangeInfo gridRangeInfo = args.Columns;
                int colNr = gridRangeInfo.Left;
                // Grid column numbers are one higher than changedColWidths indexes. For example,
                // grid column 3 is stored at index 2. Column 0 and out-of-range columns are not
                // recorded.
                int changedColIndex = colNr - 1;
                if (changedColWidths.Count > changedColIndex && changedColIndex >= 0)
                {
                    CellGrid.Model.ResizeColumnsToFit(GridRangeInfo.Col(colNr), GridResizeToFitOptions.ExcludeHeader);
                    changedColWidths[changedColIndex] = (int)CellGrid.Model.ColumnWidths[colNr];
                }
                CellGrid_ResizingColumnsActive = false;
                CheckColWidthChanged();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.UnsavedChanges = true;
                }
            }
            else if (args.Reason != GridResizeCellsReason.Provider)
            {
                hasChangedColWidths = true;

                CellGrid_ResizingColumnsActive = true;
                GridRangeInfo gridRangeInfo = args.Columns;
                int colNr = gridRangeInfo.Left;
                int changedColIndex = colNr - 1;
                if (changedColWidths.Count > changedColIndex && changedColIndex >= 0)
                {
                    changedColWidths[changedColIndex] = Convert.ToInt32(args.Width);
                }
            }
        }

        /// <summary>
        /// Row heights are stored by grid row index, the same index used when SetTableStyle builds
        /// the list. Only the top row of the range is recorded.
        /// </summary>
        private void CellGrid_ResizingRows(object sender, Syncfusion.Windows.Controls.Grid.GridResizingRowsEventArgs args)
        {
            if (args.Reason != Syncfusion.Windows.Controls.Grid.GridResizeCellsReason.Provider)
            {
                CellGrid_ResizingRowsActive = true;
                GridRangeInfo gridRangeInfo = args.Rows;
                if (changedRowHeights.Count > gridRangeInfo.Top)
                {
                    changedRowHeights[gridRangeInfo.Top] = Convert.ToInt32(args.Height);
                }
            }
        }

        // second copy of TableViewControl.CellGrid_MouseLeftButtonUpAsync: the copy in TableViewControl.DisposeAndInit.cs is kept
#if SECOND_COPY
        /// <summary>
        /// A mouse release can end a row resize, so the summary rows are set back to their fixed
        /// height here.
        /// </summary>
        private void CellGrid_MouseLeftButtonUpAsync(object sender, MouseButtonEventArgs e)
        {
            SetSummaryRowsRowHeight();
        }
#endif

        /// <summary>
        /// Rows whose caption matches BoldRowSubstring under the filter condition get SpaceRows as
        /// their height. The dataset row is the grid row minus the header rows. Rows after the
        /// dataset rows, such as summary rows, are skipped.
        /// </summary>
        private void SetConditionRowHeight()
        {
            PresTableDef pmTableDef = rtAllPowerResult.TableDef;
            if (pmTableDef != null && !string.IsNullOrEmpty(pmTableDef.BoldRowSubstring))
            {
                if (pmTableDef.SpaceRows > 0)
                {
                    for (int i = rtHeaderRowsCount; i < CellGrid.Model.RowCount && i - rtHeaderRowsCount < rtAllPowerResult.StarDataset.Rows.Count(); i++)
                    {
                        int starLightRowNr = i - rtHeaderRowsCount;
                        if (ConditionMet(rtAllPowerResult.StarDataset.Rows[starLightRowNr].Caption, pmTableDef.BoldRowSubstring, pmTableDef.BoldRowFilterCondition))
                        {
                            CellGrid.SetRowHeight(i, pmTableDef.SpaceRows);
                            Logger.LogDebug($"SetConditionRowHeight SetRowHeight rowIndex = {i} to {pmTableDef.SpaceRows}");
                        }
                    }
                }
            }
        }

        private void SetHiddenColumnsAndRows()
        {
            Logger.LogDebug("START SetHiddenColumnsAndRows");

            if (rtHeaderColsCount > 0)
            {
                int toSet = 0;
                if (rtAllPowerResult.TableDef != null)
                {
                    // Hiding the first column and showing the table as a data field both hide
                    // exactly one column. Otherwise every column is shown again.
                    if (rtAllPowerResult.TableDef.HideCol1 || rtAllPowerResult.TableDef.ShowTableAsDataField)
                    {
                        toSet = 1;
                    }
                }

                if (toSet > 0)
                {
                    // For a relational dataset with row selectors, the hidden column is the one
                    // after the header columns. Otherwise it is the last header column.
                    if (rtAllPowerResult.StarDataset.IsRelational && rtAllPowerResult.TableDef.ShowRowSelectors)
                    {
                        CellGrid.ColumnWidths.SetHidden(rtHeaderColsCount, rtHeaderColsCount + (toSet - 1), true);
                    }
                    else
                    {
                        CellGrid.ColumnWidths.SetHidden(rtHeaderColsCount - 1, rtHeaderColsCount - 1 + (toSet - 1), true);
                    }
                }
                else
                {
                    CellGrid.ColumnWidths.SetHidden(0, CellGrid.Model.ColumnCount - 1, false);
                }
            }

            if (rtAllPowerResult.TempDataSource?.UseUltimateCols == true && rtAllPowerResult.TempDataSource.UltimateCols != null)
            {
                // A dataset column at index i sits in grid column rtHeaderColsCount + i. Failures
                // for single columns are swallowed so that one bad index does not stop the others.
                for (int i = 0; i < rtAllPowerResult.StarDataset.Cols.Length; i++)
                {
                    try
                    {
                        if (rtAllPowerResult.StarDataset.Cols[i].Hidden)
                        {
                            Logger.LogDebug($"SetHiddenColumnsAndRows CellGrid.ColumnWidths.SetHidden ultimatecol={i}/'{rtAllPowerResult.TempDataSource.UltimateCols.Items[i].Caption}' columnCount={CellGrid.Model.ColumnCount} access to index={rtHeaderColsCount + i - 1}");

                            CellGrid.ColumnWidths.SetHidden(rtHeaderColsCount + i, rtHeaderColsCount + i, true);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            Logger.LogDebug("END SetHiddenColumnsAndRows");
        }

        private int GetStarDatasetComparisonIndex2(int pmDataGridIndex)
        {
            // Both comparison index methods give the position inside a group of rtComparisonCount
            // adjacent grid columns. For example, with 2 header columns and 3 comparisons, grid
            // column 7 gives (7-2)%3 = 2. A zero rtComparisonCount throws here.
            return pmDataGridIndex % rtComparisonCount;
        }

        private int GetStarDatasetComparisonIndex(int pmCellGridIndex)
        {
            return (pmCellGridIndex - rtHeaderColsCount) % rtComparisonCount;
        }

        /// <summary>
        /// Maps a grid column to its dataset column. Each dataset column spans rtComparisonCount
        /// grid columns, so with 2 header columns and 3 comparisons, grid column 7 gives 5/3 = 1.
        /// Header columns give negative values.
        /// </summary>
        private int GetStarDatasetColIndex(int pmCellGridIndex)
        {
            int cellGridHeaderOffset = pmCellGridIndex - rtHeaderColsCount;
            if (rtComparisonCount != 0)
            {
                cellGridHeaderOffset = cellGridHeaderOffset / rtComparisonCount;
            }
            return cellGridHeaderOffset;
        }

        /// <summary>
        /// A column can move left unless it is in the first dataset column group. The exception is
        /// a comparison column after the first one within that group, which can move left.
        /// </summary>
        private bool AllowMoveLeft(int pmCellGridIndex)
        {
            int cellGridHeaderOffset = pmCellGridIndex - rtHeaderColsCount;
            if (rtComparisonCount != 0)
            {
                if (cellGridHeaderOffset > 0 && cellGridHeaderOffset < rtComparisonCount)
                {
                    return true;
                }

                cellGridHeaderOffset = cellGridHeaderOffset / rtComparisonCount;
                return cellGridHeaderOffset > 0;
            }
            else
            {
                return true;
            }
        }


        private int GetStarDatasetColIndexNoComparison(int pmCellGridIndex)
        {
            return pmCellGridIndex - rtHeaderColsCount;
        }

        /// <summary>
        /// Returns -1 for header rows or when no row mapping exists. Rows past the shown dataset
        /// rows, such as summary rows, all map to rtShownDatasetRowIndexes.Length.
        /// </summary>
        private int GetStarDatasetRowIndex(int pmCellGridIndex)
        {
            int cellGridHeaderOffset = pmCellGridIndex - rtHeaderRowsCount;
            if (cellGridHeaderOffset < 0 || rtShownDatasetRowIndexes == null)
            {
                return -1;
            }

            if (cellGridHeaderOffset >= rtShownDatasetRowIndexes.Length)
            {
                //zb wenn es summenzeilen etc gibt
                return rtShownDatasetRowIndexes.Length;
            }

            return rtShownDatasetRowIndexes[cellGridHeaderOffset];
        }

        private void CreateOlapCellGridModel()
        {
            Logger.Log("START TVC CreateOlapCellGridModel");

            try
            {
                CellGrid.InvalidateCells();
                CellGrid.CoveredCells.Clear();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            if (rtAllPowerResult.TableDef != null)
            {
                if (!rtAllPowerResult.TableDef.ShowGrid || rtAllPowerResult.TableDef.ShowTableAsDataField)
                {
                    var converter = new System.Windows.Media.BrushConverter();
                    var transparent = (Brush)converter.ConvertFromString("Transparent");

                    CellGrid.Model.TableStyle.Borders.All = new Pen(transparent, 0);
                }
                else
                {
                    var converter = new System.Windows.Media.BrushConverter();
                    var gridLineColor = (Brush)converter.ConvertFromString("#FFC4C4C4");
                    CellGrid.Model.TableStyle.Borders.All = new Pen(gridLineColor, defaultBorderThickness);
                }
            }

            InitHeaderColsCount(false);
            InitHeaderRowsCount();
            CellGrid.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.DblClickOnCell;
            CellGrid.Model.Options.CopyPasteOption = Syncfusion.Windows.Controls.Grid.CopyPaste.None;
            CellGrid.Model.Options.CopyPasteOption |= Syncfusion.Windows.Controls.Grid.CopyPaste.Copy;
            CellGrid.Model.Options.CopyPasteOption |= Syncfusion.Windows.Controls.Grid.CopyPaste.Paste;
            CellGrid.Model.Options.CopyPasteOption |= Syncfusion.Windows.Controls.Grid.CopyPaste.Cut;

            // Rows start at the header count and columns at the header column count. Data columns
            // are added below.
            CellGrid.Model.RowCount = rtHeaderRowsCount;
            rtAdditionalInfosRowsCount = GetAdditionalInfosRowCount();

            CellGrid.Model.ColumnCount = rtHeaderColsCount;

            // As a data field, the table gets at most one data column. Otherwise there are dataset
            // columns × comparisons, with the comparison count taken from the third array
            // dimension. For example, 4 columns × 2 comparisons gives 8 data columns.
            if (rtAllPowerResult.TableDef?.ShowTableAsDataField == true)
            {
                if (rtDoubleArray != null)
                {
                    if (rtDoubleArray.GetLength(0) > 0)
                    {
                        CellGrid.Model.ColumnCount += 1;
                    }

                    rtComparisonCount = rtDoubleArray.GetLength(2);
                }
                else if (rtStringArray != null)
                {
                    if (rtStringArray.GetLength(0) > 0)
                    {
                        CellGrid.Model.ColumnCount += 1;
                    }

                    rtComparisonCount = rtStringArray.GetLength(2);
                }
            }
            else
            {
                if (rtDoubleArray != null)
                {
                    rtComparisonCount = rtDoubleArray.GetLength(2);
                    CellGrid.Model.ColumnCount += (rtDoubleArray.GetLength(0) * rtComparisonCount);
                }
                else if (rtStringArray != null)
                {
                    rtComparisonCount = rtStringArray.GetLength(2);
                    CellGrid.Model.ColumnCount += (rtStringArray.GetLength(0) * rtComparisonCount);
                }
            }

            // NrFixedColumns is a count, so one is subtracted before adding it to the header
            // columns. When it is unset (negative), the frozen columns are one fewer than the
            // header columns.
            int nrFixedCols = -1;
            int nrFixedRows = 0;
            if (rtAllPowerResult?.TableDef != null)
            {
                if (rtAllPowerResult.TableDef.NrFixedColumns >= 0)
                {
                    nrFixedCols = rtAllPowerResult.TableDef.NrFixedColumns - 1;
                }
                if (rtAllPowerResult.TableDef.NrFixedRows > 0)
                {
                    nrFixedRows = rtAllPowerResult.TableDef.NrFixedRows;
                }
            }

            int hlpFrozenColumns = rtHeaderColsCount + nrFixedCols;
            // The frozen rows and columns are assigned only when they differ, so the grid is not
            // changed without need.
            if (CellGrid.FrozenColumns != hlpFrozenColumns)
            {
                CellGrid.FrozenColumns = rtHeaderColsCount + nrFixedCols;
            }
            int hlpFrozenRows = rtHeaderRowsCount + nrFixedRows;
            if (CellGrid.FrozenRows != hlpFrozenRows)
            {
                CellGrid.FrozenRows = rtHeaderRowsCount + nrFixedRows;
            }

            Logger.LogDebug($"CreateOlapCellGridModel rtHeaderRowsCount={rtHeaderRowsCount} rtHeaderColsCount={rtHeaderColsCount} ColumnCount={CellGrid.Model.ColumnCount}");
            Logger.LogDebug($"CreateOlapCellGridModel (2) FrozenColumns={CellGrid.FrozenColumns} FrozenRows={CellGrid.FrozenRows}");

            int nrSingleStarDataCells = 0;
            if (rtAllPowerResult?.TableDef?.StarDataCells?.Count > 0)
            {
                nrSingleStarDataCells = rtAllPowerResult.TableDef?.StarDataCells?.Count ?? 0;
            }

            Logger.LogDebug($"CreateOlapCellGridModel AllowSingleFields = {rtAllPowerResult?.TableDef?.AllowSingleFields} nrSingleStarDataCells = {nrSingleStarDataCells}");

            // Every column is first reset to a static, vertically centered, transparent cell, then
            // specialised by column type. Header columns and the columns before them are handled
            // first, so starDatasetColIndex is used only for data columns.
            for (int i = 0; i < CellGrid.Model.ColumnCount; i++)
            {
                int starDatasetColIndex = GetStarDatasetColIndex(i);

                CellGrid.Model.ColStyles[i].CellType = "Static";
                CellGrid.Model.ColStyles[i].VerticalAlignment = VerticalAlignment.Center;
                CellGrid.Model.ColStyles[i].CellValue = null;
                CellGrid.Model.ColStyles[i].Background = System.Windows.Media.Brushes.Transparent;

                if (i < rtHeaderColsCount - 1)
                {
                    CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Center;
                }
                else if (i == rtHeaderColsCount - 1)
                {
                    if (rtAllPowerResult?.TableDef != null && (rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.MultiRow || rtAllPowerResult.TableDef.HierarchyEx))
                    {
                        // In a hierarchical layout where the only header column is column 0, the
                        // expander cell type goes on the header style instead of the column style.
                        if (i == 0)
                        {
                            CellGrid.Model.HeaderStyle.CellType = HierarchyExpanderCellTypeName; // modified header style to show expander cell
                        }
                        else
                        {
                            CellGrid.Model.ColStyles[i].CellType = "Static";
                        }
                    }
                    else
                    {
                        CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Left;
                    }
                }
                else if (rtAllPowerResult.StarDataset.Cols[starDatasetColIndex].StarLightColType == EStarLightColType.SparkData)
                {
                    CellGrid.Model.ColStyles[i].CellType = "DataTemplate";
                    if (rtAllPowerResult.StarDataset.Cols[starDatasetColIndex].SparkLineType == ESparkLineType.Area)
                    {
                        CellGrid.Model.ColStyles[i].CellItemTemplateKey = "AreaSparklineTemplate";
                    }
                    else if (rtAllPowerResult.StarDataset.Cols[starDatasetColIndex].SparkLineType == ESparkLineType.Column)
                    {
                        // Column sparklines switch to a win/loss template when negative numbers
                        // are shown in red.
                        if (rtAllPowerResult.TableDef?.ShowNegativeNumbersRed == true)
                        {
                            CellGrid.Model.ColStyles[i].CellItemTemplateKey = "WinLossSparklineTemplate";
                        }
                        else
                        {
                            CellGrid.Model.ColStyles[i].CellItemTemplateKey = "ColumnSparklineTemplate";
                        }
                    }
                    else
                    {
                        CellGrid.Model.ColStyles[i].CellItemTemplateKey = "SparkLineTemplate";
                    }
                    CellGrid.Model.ColStyles[i].VerticalAlignment = VerticalAlignment.Stretch;
                    CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Stretch;
                }
                else if (rtAllPowerResult?.StarDataset?.Cols[starDatasetColIndex].UseTrafficLightDefs == true && rtAllPowerResult?.StarDataset?.Cols[starDatasetColIndex].TrafficLightDefs != null)
                {
                    if (rtAllPowerResult?.StarDataset?.Cols[starDatasetColIndex].TrafficLightDefs.UseDataBars == true)
                    {
                        CellGrid.Model.ColStyles[i].CellType = DataBarCellTypeName;
                        CellGrid.Model.ColStyles[i].VerticalAlignment = VerticalAlignment.Stretch;
                        CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Stretch;
                    }
                    else if (rtAllPowerResult?.StarDataset?.Cols[starDatasetColIndex].TrafficLightDefs.UseSymbols == true)
                    {
                        if (rtAllPowerResult?.StarDataset?.Cols[starDatasetColIndex].TrafficLightDefs.SymbolsOnLeft == true)
                        {
                            CellGrid.Model.ColStyles[i].CellType = "DataTemplate";
                            CellGrid.Model.ColStyles[i].CellItemTemplateKey = "TrafficLightSymbolsOnLeftTemplate";
                            CellGrid.Model.ColStyles[i].VerticalAlignment = VerticalAlignment.Center;
                            CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Left;
                        }
                        else
                        {
                            CellGrid.Model.ColStyles[i].CellType = "DataTemplate";
                            CellGrid.Model.ColStyles[i].CellItemTemplateKey = "TrafficLightSymbolsOnCenterTemplate";
                        }
                    }
                    else
                    {
                        if (rtDoubleArray != null)
                        {
                            CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Right;
                        }
                        else if (rtStringArray != null)
                        {
                            CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Left;
                        }
                    }
                }
                else if (rtAllPowerResult.StarDataset.Cols[starDatasetColIndex].StarLightColType == EStarLightColType.ProgressBar)
                {
                    CellGrid.Model.ColStyles[i].CellType = DataBarCellTypeName;
                    CellGrid.Model.ColStyles[i].VerticalAlignment = VerticalAlignment.Stretch;
                    CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Stretch;
                }
                else if (rtDoubleArray != null)
                {
                    CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Right;
                }
                else if (rtStringArray != null)
                {
                    CellGrid.Model.ColStyles[i].HorizontalAlignment = HorizontalAlignment.Left;
                }
            }
            Logger.Log("END CreateOlapCellGridModel");
        }

        /// <summary>
        /// Picks a traffic-light image for a value from nine definitions. Slots 8 down to 5 are
        /// upper bands, and the first one whose value is at or above val wins. If none match, slots
        /// 4 down to 1 are checked for a value at or below val. Slot 0 is the fallback. The
        /// definition list needs at least nine entries.
        /// </summary>
        private BitmapImage GetAmpelImage(ColRowDefinition format, double val)
        {
            BitmapImage image = null;

            if (format.TrafficLightDefs == null)
            {
                return null;
            }

            byte[] bytes = format.TrafficLightDefs.TrafficLightDefs[0].Image;

            bool found = false;
            //Ampel liegt oberhalb von tldef4
            for (int i = 8; i > 4; i--)
            {
                if (val <= format.TrafficLightDefs.TrafficLightDefs[i].Value)
                {
                    found = true;
                    bytes = format.TrafficLightDefs.TrafficLightDefs[i].Image;
                    break;
                }
            }

            //ansonsten Ampel von unten hochzählen
            if (!found)
            {
                for (int i = 4; i > 0; i--)
                {
                    if (val >= format.TrafficLightDefs.TrafficLightDefs[i].Value)
                    {
                        bytes = format.TrafficLightDefs.TrafficLightDefs[i].Image;
                        break;
                    }
                }
            }

            // A definition without image bytes gives a null image, the same as having no
            // traffic-light definitions.
            if (bytes != null)
            {
                image = ObjectStyles.GetImage(bytes);
            }

            return image;
        }
    }
}
