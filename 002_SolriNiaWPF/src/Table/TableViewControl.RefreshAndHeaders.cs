using SolriNia.WPF.Document;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.Helpers;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using Syncfusion.UI.Xaml.TreeNavigator;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Grid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CalvoVia.Appearance;
using Syncfusion.Windows.Controls.Cells.CellRenderers;
using System.Windows.Controls.Primitives;
using Syncfusion.Windows.Controls.ComponentModel;
using Syncfusion.Windows.Controls.Grid.ConditionalCells;
using Syncfusion.Windows.Controls.ScrollAxis;
using static System.Net.Mime.MediaTypeNames;
using CalvoVia;
using System.Runtime;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Table;
using Image = System.Windows.Controls.Image;
using Color = System.Windows.Media.Color;
using Path = System.IO.Path;
using System.Windows.Media.Animation;
using Syncfusion.Linq;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;

namespace SolriNia.WPF.Table
{
    /// <summary> 
    /// A view control which performs as a table with simple terms and headers in columns. 
    /// This control is used when the selected visualisation 
    /// type is a table.
    /// </summary>

    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
    {
        // second copy of TableViewControl.LayoutAllocation: the copy in TableViewControl.EnumsAndWriteDouble.cs is kept
#if SECOND_COPY
        public enum LayoutAllocation
        {
            Undefined,
            AtTheBeginning,
            AtTheEnd,
            IntheMiddle
        }
#endif

        /// <summary>
        /// Reinitializes the view control and forces the generation of the GridControl.
        /// </summary>
        public string Refresh(bool pmReloadFromAllPower = true)
        {
            // Scroll position and selection are captured before the Init call rebuilds the grid,
            // and are put back afterwards.
            double currentScrollPositionGrid = 0;
            if (CellGrid.VScrollBar != null)
            {
                currentScrollPositionGrid = CellGrid.VScrollBar.Value;
            }
            int temCurrentRow = 0;

            int temRowcount = CellGrid.Model.RowCount;

            int currLeft = 0;
            int currTop = 0;
            int currRight = 0;
            int currBottom = 0;
            bool selectedCells = false;
            bool selectedRows = false;
            bool selColumns = false;
            GridRangeInfoList rangeList = new GridRangeInfoList();
            if (CellGrid.Model.Selections.Count > 0)
            {
                foreach (var gr in CellGrid.Model.Selections.Ranges)
                {
                    rangeList.Add(gr);
                }
                // Only the first range decides the selection kind. For cell selections only that
                // first rectangle is restored.
                if (rangeList[0].RangeType == GridRangeInfoType.Cells)
                {
                    selectedCells = true;
                    currLeft = rangeList[0].Left;
                    currTop = rangeList[0].Top;
                    currRight = rangeList[0].Right;
                    currBottom = rangeList[0].Bottom;
                }
                else if (rangeList[0].RangeType == GridRangeInfoType.Row)
                {
                    selectedRows = true;
                    // Row selections are restored from rangeList as a whole, so the local left is
                    // not used.
                    int left = rangeList[0].Left;
                }
                else if (rangeList[0].RangeType == GridRangeInfoType.Col)
                {
                    selColumns = true;
                    temCurrentRow = rangeList[0].Bottom;
                }
                else
                {
                    temCurrentRow = rangeList[0].Bottom;
                }
            }
            Logger.LogDebug("START Refresh Reload:" + pmReloadFromAllPower.ToString());
            string temRetVal = "Invalid AllPowerResult";
            // Without a dataset the grid is left untouched, and "Invalid AllPowerResult" is
            // returned as the error text.
            if (rtAllPowerResult?.StarDataset != null)
            {
                // With column sorting switched off, the sort is reset to column 0 descending, so a
                // sort kept from an earlier result does not apply.
                if (rtAllPowerResult.TableDef.ColumnSorting == false)
                {
                    rtSortRowsStarDatasetColNumber = 0;
                    rtSortRowsAscending = false;
                }
                if (rtAllPowerResult.StarDataset.IsRelational)
                {
                    temRetVal = InitRelational();

                }
                else
                {
                    temRetVal = InitOlap(pmReloadFromAllPower);
                }
                UpdateSidebarControls(rtAllPowerResult);
                    Localize();
                if (rtAllPowerResult.TableDef?.CellWordWrap ?? false)
                {
                    // A row height of 0 together with word wrap means auto height. The header rows
                    // are left out of the fitting.
                    if (rtAllPowerResult.TableDef?.RowHeight == 0)
                    {
                        CellGrid.Model.ResizeRowsToFit(GridRangeInfo.Rows(HeaderRowsCount, CellGrid.Model.RowCount-1));
                    }
                }
                if (rtAllPowerResult.TableDef?.ShowColHeaders ?? false)
                {

                    if (rtAllPowerResult.TableDef?.ShowTableAsDataField == false &&
                        rtAllPowerResult.TableDef?.ColHeaderHeight == -1)
                    {
                        // Only the first row after the layout headers, the column header row, is
                        // fitted, and only when ColHeaderHeight is -1.
                        CellGrid.Model.ResizeRowsToFit(GridRangeInfo.Rows(rtLayoutHeadersRowsCount, rtLayoutHeadersRowsCount));
                    }
                }
            }

            // An empty return value means success. Any other text is the error message passed on
            // to the caller.
            if (string.IsNullOrEmpty(temRetVal))
            {
                Logger.LogDebug("END Refresh");
            }
            else
            {
                Logger.LogDebug("END Refresh Error:'" + temRetVal + "'");
            }
            try
            {
                // A scroll value of 0 is not restored, since after a rebuild the grid is already
                // at the top.
                if (CellGrid.VScrollBar != null &&
                    currentScrollPositionGrid !=0)
                    {
                        CellGrid.VScrollBar.Value = currentScrollPositionGrid;
                    }
                // Cell and column selections are restored only when the row count did not change,
                // because their indices would otherwise point at other rows.
                if ((selectedCells || selColumns) &&
                    CellGrid.Model.RowCount == temRowcount)
                {
                    if (selectedCells)
                    {
                        CellGrid.Model.Selections.Add(GridRangeInfo.Cells(currTop, currLeft, currBottom, currRight));
                    }
                    else if (selColumns)
                    {
                        if (rangeList.Count > 0)
                        {
                            foreach (var col in rangeList)
                            {
                                CellGrid.Model.Selections.Add(col);
                            }
                        }
                        else
                        {
                            CellGrid.Model.Selections.Add(GridRangeInfo.Row(temCurrentRow));
                        }
                    }
                }
                else if (selectedRows)
                {
                    foreach (var gr in rangeList)
                    {
                        CellGrid.Model.Selections.Add(gr);
                    }
                }
            }
            catch (Exception)
            {
            }
            return temRetVal;
        }

        public string ResourceId { get; set; }

        /// <summary>
        /// Each read returns the current counter and then increments it, so two reads give
        /// different numbers. The increment is not atomic.
        /// </summary>
        public static ulong InstanceNumber
        {
            get
            {
                ulong currInstanceNumber = instances;
                instances += 1;
                return currInstanceNumber;
            }
        }

        public string InstanceID { get; }

        public void InitLevelButtons()
        {
            StpLevelButtons.Children.Clear();
            // One button is created for each level from ShownTopLevel to ShownMaxLevel inclusive.
            // When top is greater than max, no buttons are created.
            for (int i = ShownTopLevel; i <= ShownMaxLevel; i++)
            {
                CreateLevelButton(i);
            }
            // -1 means no level is selected, so no button is highlighted.
            if(SelectedLevel!=-1)
            FocusLevelButton(SelectedLevel);
        }

        public void CreateLevelButton(int pmLevel)
        {
            TextBlock currTextBlock = new TextBlock();
            currTextBlock.Text = pmLevel.ToString();
            currTextBlock.Foreground = new SolidColorBrush(Colors.Black);
            Button newButton = new Button() { Width = 24, Height = 24, Content = currTextBlock, Margin = new Thickness(2, 0, 0, 0), VerticalContentAlignment = VerticalAlignment.Center, HorizontalContentAlignment = HorizontalAlignment.Center, Background = new SolidColorBrush(Colors.Transparent), BorderThickness = new Thickness(2), BorderBrush = new SolidColorBrush(Colors.LightGray) };

            newButton.Click += LevelButton_Click;
            StpLevelButtons.Children.Add(newButton);
        }

        private void FocusLevelButton(int highlightIndex)
        {
            for (int i = 0; i < StpLevelButtons.Children.Count; i++)
            {
                TextBlock currTextBlock = (StpLevelButtons.Children[i] as Button).Content as TextBlock;
                // The level is read back from the button text, which relies on CreateLevelButton
                // writing the plain integer.
                int j = int.Parse(currTextBlock.Text);
                if (j == highlightIndex)
                {
                    (StpLevelButtons.Children[i] as Button).BorderBrush = new SolidColorBrush(Color.FromArgb(255, 96, 96, 96));
                    currTextBlock.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    (StpLevelButtons.Children[i] as Button).BorderBrush = new SolidColorBrush(Colors.LightGray);
                    currTextBlock.Foreground = new SolidColorBrush(Colors.Black);
                }
                currTextBlock.Text = j.ToString();
                (StpLevelButtons.Children[i] as Button).Content = currTextBlock;
            }
        }

        private void LevelButton_Click(object sender, RoutedEventArgs e)
        {
            Button currButton = sender as Button;
            if (currButton != null)
            {
                TextBlock currTextBlock = currButton.Content as TextBlock;
                SelectedLevel = int.Parse(currTextBlock.Text);
                FocusLevelButton(SelectedLevel);

                // The top level collapses everything and the max level expands everything. Only
                // levels in between set ExpandLevel, which is otherwise -1.
                ExpandLevel = -1;
                if (SelectedLevel == ShownTopLevel)
                {
                    ExpandAllRows = false;
                    CollapseAllRows = true;
                }
                else if (SelectedLevel == ShownMaxLevel)
                {
                    ExpandAllRows = true;
                    CollapseAllRows = false;
                }
                else
                {
                    ExpandLevel = SelectedLevel;
                }
                // The expansion state counts as an unsaved change only when the table definition
                // restores expanded state.
                if(rtDocumentViewControl != null && ActualAllPowerResult.TableDef.RestoreExpanded)
                {
                    rtDocumentViewControl.UnsavedChanges = true;
                    rtDocumentViewControl.UnsavedChangesTableDef = true;
                }
                // The grid is rebuilt from the current result without reloading, and then the
                // element column width is fitted to the new rows.
                Refresh(false);
                GridAutoFitElementColumn();
            }
        }



        /// <summary>
        /// Gets the current header rows count of the grid.
        /// Note: The property rowdef.HeaderRowsCount has still the previous value
        /// when the HeaderRowsCount shall be executed.
        /// </summary>
        public int HeaderRowsCount
        {
            get
            {
                return rtHeaderRowsCount;
            }
        }

        /// <summary>
        /// Gets the current header cols count of the grid.
        /// </summary>
        public int HeaderColsCount
        {
            get
            {
                return rtHeaderColsCount;
            }
        }

        /// <summary>
        /// Initializes the col header.
        /// </summary>
        private void InitHeaderColsCount(bool pmRelational)
        {
            // There are two fixed cols. one frozen hidden col,
            // above the row items
            rtAdditionalElementColCount = 0;
            // Relational data has no row-item column. OLAP gets one, and both get one more for the
            // hidden selector column, so the totals are 1 or 2.
            if (pmRelational)
            {
                rtHeaderColsCount = 0;
            }
            else
            {
                rtHeaderColsCount = 1;
            }
            rtHeaderColsCount++;
            if (rtAllPowerResult.TempDataSource?.UseUltimateCols ?? false)
            {
                // Only the first two dataset columns are checked for additional heading elements,
                // so this count is at most 2.
                if (rtAllPowerResult.StarDataset.Cols.Length > 0 &&
                    rtAllPowerResult.StarDataset.Cols[0].ColRowType == ColRowDefinition.EColRowType.AdditionalHeadingElement)
                {
                    rtAdditionalElementColCount += 1;
                }

                if (rtAllPowerResult.StarDataset.Cols.Length > 1 &&
    rtAllPowerResult.StarDataset.Cols[1].ColRowType == ColRowDefinition.EColRowType.AdditionalHeadingElement)
                {
                    rtAdditionalElementColCount += 1;
                }
            }
        }

        /// <summary>
        /// Initializes the headerrows.
        /// </summary>
        private void InitHeaderRowsCount()
        {
            // Only one additional row above the col items
            rtHeaderRowsCount = 1;
            // The header row count is 1 plus the lowest extent (StartY + SpanY) of the visible
            // layout columns. Example: a visible layout column at StartY 1 with SpanY 2 gives 1 +
            // 3 = 4.
            if (rtAllPowerResult.StarDataset.LayoutCols != null)
            {
                int maxLayoutheadersSpanY = 0;
                foreach (ColRowDefinition layoutcol in rtAllPowerResult.StarDataset.LayoutCols)
                {
                    if (layoutcol.Hidden == false)
                    {
                        // Spans of 0 are raised to 1 here and changed on the definition itself, so
                        // later passes see the adjusted spans.
                        AdjustSpans(layoutcol);
                        maxLayoutheadersSpanY = Math.Max(layoutcol.StartY + layoutcol.SpanY, maxLayoutheadersSpanY);
                    }
                }
                rtHeaderRowsCount += maxLayoutheadersSpanY;
            }
        }

        /// <summary>
        /// Init Layout with layout headers and adjust spans if necessary.
        /// </summary>
        private void InitStackedHeaders()
        {
            if (rtAllPowerResult.StarDataset.LayoutCols != null && rtAllPowerResult.StarDataset.LayoutCols.Count > 0)
            {
                // Get the relative positions of the layout headers
                List<int> relativePositions = new List<int>();
                int currentRelativePosition = 0;
                foreach (StarUltimateColRow ultcol in rtAllPowerResult.TempDataSource.UltimateCols.Items)
                {
                    if (ultcol.ColRowType == ColRowDefinition.EColRowType.Element)
                    {
                        relativePositions.Add( currentRelativePosition);
                    }
                    currentRelativePosition++;
                }
                LayoutAllocation layoutAllocation = LayoutAllocation.Undefined;
                int countofNonLayoutHeaders = relativePositions.Count;
                int overallUltimateColsCount = rtAllPowerResult.TempDataSource.UltimateCols.Items.Count;
                int dynamicCounterForSimpleCase = 0; 
                // relativePositions[0] is written as count minus count; it is the first entry.
                // This throws if no ultimate column is of type Element, since the list is then
                // empty, and the exception is not caught here.
                if (relativePositions[countofNonLayoutHeaders - countofNonLayoutHeaders] == 1 &&
                    relativePositions[countofNonLayoutHeaders - 1] == relativePositions.Count)
                {
                    layoutAllocation = LayoutAllocation.AtTheBeginning;
                    dynamicCounterForSimpleCase = countofNonLayoutHeaders + 1;
                }
                else if (relativePositions[countofNonLayoutHeaders - countofNonLayoutHeaders] == overallUltimateColsCount - countofNonLayoutHeaders &&
                    relativePositions[countofNonLayoutHeaders - 1] == overallUltimateColsCount -1)
                {
                    layoutAllocation = LayoutAllocation.AtTheEnd;
                    dynamicCounterForSimpleCase = 1;
                }
                else
                {
                    layoutAllocation = LayoutAllocation.IntheMiddle;
                    dynamicCounterForSimpleCase = 0;

                }


                foreach (ColRowDefinition layoutcol in rtAllPowerResult.StarDataset.LayoutCols)
                {
                    // In the middle case there is no fixed offset, so the index is advanced once
                    // per layout column, whether that column is hidden or not.
                    if (layoutAllocation == LayoutAllocation.IntheMiddle)
                    {
                        dynamicCounterForSimpleCase++;
                    }
                    // The bounds check and the Hidden test on the matching ultimate column keep a
                    // layout header off columns the user has hidden or that do not exist.
                    if (layoutcol.Hidden == false &&
                        layoutcol.StartX + dynamicCounterForSimpleCase < rtAllPowerResult.TempDataSource.UltimateCols.Items.Count &&
                        rtAllPowerResult.TempDataSource.UltimateCols.Items[layoutcol.StartX + dynamicCounterForSimpleCase].Hidden == false)
                    {
                        try
                        {
#pragma warning restore CA1031 // Do not catch general exception types
                            AdjustSpans(layoutcol);
                            int top = layoutcol.StartY;
                            int left = layoutcol.StartX + rtHeaderColsCount;
                            if(layoutcol.Height == 0)
                            {
                                if (rtAllPowerResult?.TableDef?.ColHeaderHeight > 0)
                                {
                                    for (int highestIndex = top; highestIndex < top + layoutcol.SpanY; highestIndex++)
                                    {
                                        double content_h = Math.Max(CellGrid.RowHeights[highestIndex], rtAllPowerResult.TableDef.ColHeaderHeight);
                                        CellGrid.SetRowHeight(highestIndex, content_h);
                                        // As in the explicit-height branch, the count is raised to
                                        // index+1.
                                        // SetHeaderRowHeight reads rtLayoutHeadersRowsCount as the
                                        // first row that is not a layout row.
                                        rtLayoutHeadersRowsCount = Math.Max(rtLayoutHeadersRowsCount, highestIndex + 1);
                                        Logger.LogDebug($"InitStackedHeaders SetRowHeight rowIndex = {highestIndex} to {content_h}");
                                    }
                                    // Layoutheaders are always within the col header part of the grid!
                                }
                            }
                            else
                            {
                                for (int highestIndex = top; highestIndex < top + layoutcol.SpanY; highestIndex++)
                                {
                                    double content_h = Math.Max(CellGrid.RowHeights[highestIndex], layoutcol.Height);
                                    CellGrid.SetRowHeight(highestIndex, content_h);
                                    // Only rows with an explicit layout height are recorded, so
                                    // SetChangedRowHeights will not later overwrite them with
                                    // saved user heights.
                                    if (listOfLayoutHeights.Contains(highestIndex) == false)
                                    {
                                        listOfLayoutHeights.Add(highestIndex);
                                    }
                                    rtLayoutHeadersRowsCount = Math.Max(rtLayoutHeadersRowsCount, highestIndex+1);
                                    Logger.LogDebug($"InitStackedHeaders SetRowHeight rowIndex = {highestIndex} to {content_h}");
                                }
                                // Layoutheaders are always within the col header part of the grid!
                            }
                            int orgStartColIndex = layoutcol.StartX + rtHeaderColsCount;
                            int right = orgStartColIndex + layoutcol.SpanX;
                            // Right is exclusive here. Clamping it to ColumnCount keeps the
                            // covered range (right - 1) inside the grid.
                            if (right >= CellGrid.Model.ColumnCount)
                            {
                                // detect whether span is allowed here is too expensive. Even if the CellGrid 
                                // will contain columns for UltimateCols inserted from the header (removeable column thumbnails)
                                // the CellGrid.ColumnCount  will report only those columns contained in the AllPower/Table/Row/UltimateCol
                                // collection.
                                right = CellGrid.Model.ColumnCount;
                            }
                            // Set a  covered cell for all selected cells
                            CellGrid.CoveredCells.Add(new CoveredCellInfo(top, left,
                                top + layoutcol.SpanY - 1, right - 1));

                            if (layoutcol.Appearance != null)
                            {
                                // Assign custom appearance to a GridCell
                                CellGrid.Model[top, left].CellValue = layoutcol.Text;
                                CellGrid.Model[top, left].HorizontalAlignment = StyleHelper.GetHorizontalAlignmentFromHAlign(layoutcol.Appearance.TextHAlign);
                                CellGrid.Model[top, left].VerticalAlignment = StyleHelper.GetVertialAlignmentFromVAlign(layoutcol.Appearance.TextVAlign);
                                if (layoutcol.Appearance?.BackColor?.isEmpty == false)
                                {
                                    CellGrid.Model[top, left].Background = StyleHelper.GetSolidColorBrushFromArgbColor(layoutcol.Appearance.BackColor);
                                }
                                else if (rtAllPowerResult.TableDef.HeaderAppearance.BackColor?.isEmpty == false)
                                {
                                    CellGrid.Model[top, left].Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.HeaderAppearance.BackColor);
                                }
                                if (layoutcol.Appearance?.ForeColor?.isEmpty == false)
                                {
                                    CellGrid.Model[top, left].Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(layoutcol.Appearance.ForeColor);
                                }
                                CellGrid.Model[top, left].Font.FontWeight = FontWeights.Normal;
                                if (layoutcol.Appearance?.FontData != null)
                                {
                                    if (layoutcol.Appearance.FontData.Bold)
                                    {
                                        CellGrid.Model[top, left].Font.FontWeight = FontWeights.Bold;
                                    }
                                    CellGrid.Model[top, left].Font.FontStyle = layoutcol.Appearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
                                    if (layoutcol.Appearance.FontData.SizeInPoints > 0)
                                    {
                                        CellGrid.Model[top, left].Font.FontSize = layoutcol.Appearance.FontData.SizeInPoints;
                                    }
                                }
                            }
                        }
#pragma warning disable CA1031 // Do not catch general exception types
                        catch (Exception e)
                        {
                            Logger.Log(e.Message);
                        }
#pragma warning restore CA1031 // Do not catch general exception types
                    }
                }
                // Cells covered by layout headers are not empty, even if the layout headers span to that last elements.
                // Thus the last colheader elements move outside of the table.
                try
                {
                    // The rows touched by covered cells are collected first, so the lookup array
                    // is sized to the highest covered row index + 1.
                    if (CellGrid.CoveredCells.Count > 0)
                    {
                        List<int> allRowsAffected = new List<int>();
                        int maxRowIndex = -1;
                        foreach (CoveredCellInfo c in CellGrid.CoveredCells)
                        {
                            for (int CoveredCellCounter = c.Top; CoveredCellCounter <= c.Bottom; CoveredCellCounter++)
                            {
                                if (allRowsAffected.Contains(CoveredCellCounter) == false)
                                {
                                    allRowsAffected.Add(CoveredCellCounter);
                                    maxRowIndex = Math.Max(maxRowIndex, CoveredCellCounter);
                                }
                            }
                        }

                        List<int>[] colIndicesContainedInCoveredCells = new List<int>[maxRowIndex + 1];    // Only use as much indices, as there are covered rows.
                        for(int j = 0; j <= maxRowIndex; j++)
                        {
                            colIndicesContainedInCoveredCells[j] = new List<int>();
                        }
                        foreach (CoveredCellInfo c in CellGrid.CoveredCells)
                        {
                            for (int k = c.Top; k <= c.Bottom; k++)
                            {
                                for (int l = c.Left; l <= c.Right; l++)
                                {
                                    if (colIndicesContainedInCoveredCells[k].Contains(l) == false)
                                    {
                                        colIndicesContainedInCoveredCells[k].Add(l);
                                    }
                                }
                            }
                        }
                        // Every cell in those rows that no layout header covers gets a transparent
                        // background. The column loop is bounded by the ultimate column count, not
                        // the grid column count.
                        for (int i = 0; i <= maxRowIndex; i++)
                        {
                            for (int j = 0; j < rtAllPowerResult.TempDataSource.UltimateCols.Items.Count; j++)
                            {
                                if (colIndicesContainedInCoveredCells[i].Contains(j) == false)
                                {
                                    CellGrid.Model[i, j].Background = new SolidColorBrush(Colors.Transparent);
                                }
                            }
                        }


                    }
                }
                catch (Exception)
                {
                    Logger.LogError("ERROR in InitStackedHeaders (create layout cols)");
                }
            }
        }

        private static void AdjustSpans(ColRowDefinition pmLayoutcol)
        {
            // A span of 0 would make an empty covered range. The minimum is one cell.
            if (pmLayoutcol.SpanX == 0)
            {
                pmLayoutcol.SpanX = 1;
            }
            if (pmLayoutcol.SpanY == 0)
            {
                pmLayoutcol.SpanY = 1;
            }
        }
        /// <summary>
        /// Colwidths including the hidden first col for selbox
        /// </summary>
        private void SetColumnsWidth()
        {
            Logger.LogDebug(string.Format(""
                + "START SetColumnsWidth"
                + " CellGrid.Model.ColumnCount={0} rtHeaderColsCount={1}"
                , CellGrid.Model.ColumnCount
                , rtHeaderColsCount));

            // An empty changedColWidths marks the first load. Only then are the computed widths
            // recorded, so later loads keep the recorded list unchanged.
            bool isFirstLoad = changedColWidths.Count == 0;

            if (!isFirstLoad)
            {
                string curColWith = string.Empty;
                foreach (var col in changedColWidths)
                {
                    curColWith += $"{col} ";
                }

                Logger.LogDebug("START SetColumnsWidth"
                    + $" saveColdWidth ='{curColWith}'");
            }

            int i = 0;
            // Column 0 is the selector column. It is as wide as the row height when row selectors
            // show outside data-field mode, and 0 in every other case. When row selectors are off,
            // the second test is always true.
            if (rtAllPowerResult.TableDef?.ShowRowSelectors ?? false)
            {
                if (rtAllPowerResult.TableDef?.ShowTableAsDataField == false)
                {
                    CellGrid.SetColumnWidth(i++, rtCurrentTableRowHeight);
                }
                else
                {
                    CellGrid.SetColumnWidth(i++, 0);
                }
            }
            else
            if (rtAllPowerResult.TableDef?.ShowRowSelectors == false || 
                rtAllPowerResult.TableDef?.ShowTableAsDataField == true || 
                rtAllPowerResult.StarDataset.IsRelational)
            {
                CellGrid.SetColumnWidth(i++, 0);
            }

            if (rtAllPowerResult.TableDef != null)
            {
                if (rtAllPowerResult.StarDataset.IsRelational)
                {
                    for (int index = rtHeaderColsCount; index < CellGrid.Model.ColumnCount; index++)
                    {
                        int currentWidth = defaultUltimateColWidth;
                        // For relational data the fixed widths rank first, then last, then other
                        // columns, and ColWidthList comes last. ColWidthList is read at index - 1,
                        // which lines up with the selector column before it.
                        if (index == rtHeaderColsCount &&
                            rtAllPowerResult.TableDef.HasFixedWithFirstCol)
                        {
                            currentWidth = rtAllPowerResult.TableDef.FixedWithFirstCol;
                        }
                        else if (index == CellGrid.Model.ColumnCount - 1 &&
                            rtAllPowerResult.TableDef.HasFixedWidthLastCol)
                        {
                            currentWidth = rtAllPowerResult.TableDef.FixedWidthLastCol;
                        }
                        else if (rtAllPowerResult.TableDef.HasFixedWithOtherCol)
                        {
                            currentWidth = rtAllPowerResult.TableDef.FixedWithOtherCol;
                        }
                        else if (index > 0 &&
                            rtAllPowerResult.TableDef.ColWidthList != null &&
                            rtAllPowerResult.TableDef.ColWidthList.Count > index)
                        {
                            currentWidth = rtAllPowerResult.TableDef.ColWidthList[index - 1];
                        }

                        CellGrid.SetColumnWidth(i++, currentWidth);

                        if (isFirstLoad)
                        {
                            changedColWidths.Add(currentWidth);
                        }
                    }
                }
                else
                {
                    string currentColWidths = string.Empty;
                    if (rtAllPowerResult.StarDataset.RowItemsFormat != null)
                    {
                        // A row-item width of 0 is replaced by a default. The default depends on
                        // whether a hierarchy is set, and it is stored back into the format.
                        if (rtAllPowerResult.StarDataset.RowItemsFormat?.Width == 0)
                        {
                            rtAllPowerResult.StarDataset.RowItemsFormat.Width = rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.None ? defaultFirstColWidthHierarchy : defaultFirstColWidth;
                        }
                        int firstweitth = rtAllPowerResult.StarDataset.RowItemsFormat.Width;
                        CellGrid.SetColumnWidth(rtHeaderColsCount - 1, firstweitth);

                        if (isFirstLoad)
                        {
                            changedColWidths.Add(firstweitth);
                            currentColWidths += $"first={firstweitth} ";
                        }
                    }

                    for (int index = rtHeaderColsCount; index < CellGrid.Model.ColumnCount; index++)
                    {
                        // Grid column indices are mapped to dataset column indices, because header
                        // and hidden columns shift the grid.
                        int defBetweenOffsetGridCols = GetStarDatasetColIndex(index);
                        int currentWidth = rtAllPowerResult.StarDataset.Cols[defBetweenOffsetGridCols].Width == 0 ? defaultUltimateColWidth : rtAllPowerResult.StarDataset.Cols[defBetweenOffsetGridCols].Width;
                        CellGrid.SetColumnWidth(index, currentWidth);

                        if (isFirstLoad)
                        {
                            changedColWidths.Add(currentWidth);
                            currentColWidths += $"{index}={currentWidth} ";
                        }
                    }

                    if (isFirstLoad)
                    {
                        Logger.LogDebug(string.Format(""
                            + "SetColumnsWidth"
                            + " init colcount = {0} colwidths = '{1}'"
                            ,changedColWidths.Count
                            ,currentColWidths));
                    }
                }
            }

            Logger.LogDebug("END SetColumnsWidth");
        }

        private void SetChangedRowHeights()
        {
            // The resize handler is detached so that setting heights from code is not taken as a
            // user resize. The handler is attached again after the catch.
            CellGrid.ResizingRows -= CellGrid_ResizingRows;

            try
            {
                for (int index = 0; index < CellGrid.Model.RowCount; index++)
                {
                    // -1 marks a row with no saved height. The loop assumes changedRowHeights has
                    // at least RowCount entries; if it has fewer, the exception is logged and the
                    // remaining rows are skipped.
                    if (changedRowHeights[index] != -1 &&
                        listOfLayoutHeights != null && 
                        listOfLayoutHeights.Contains(index) == false)
                    {
                        CellGrid.SetRowHeight(index, changedRowHeights[index]);
                        Logger.LogDebug($"SetChangedRowHeights SetRowHeight rowIndex = {index} to {changedRowHeights[index]}");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("SetChangedRowHeights exception: " + e.Message);
            }

            CellGrid.ResizingRows += CellGrid_ResizingRows;
        }

        private void SetChangedColWidths()
        {
            try
            {
                if (hasChangedColWidths)
                {
                    CellGrid.ResizingColumns -= CellGrid_ResizingColumns;

                    int index = 0;
                    if (rtAllPowerResult.TableDef?.ShowRowSelectors ?? false)
                    {
                        if (rtAllPowerResult.TableDef?.ShowTableAsDataField == false)
                        {
                            CellGrid.SetColumnWidth(index, rtCurrentTableRowHeight);
                        }
                        else
                        {
                            CellGrid.SetColumnWidth(index, 0);
                        }
                    }
                    else
                    {
                        CellGrid.SetColumnWidth(index, 0);
                    }

                    // Saved widths start at grid column 1, after the selector column.
                    index = 1;
                    for (int i = 0; i < changedColWidths.Count; i++)
                    {
                        CellGrid.SetColumnWidth(i + index, changedColWidths[i]);
                    }
                    CellGrid.ResizingColumns += CellGrid_ResizingColumns;
                }
            }
            catch (Exception e)
            {
                Logger.Log("SetChangedColWidths exception: " + e.Message);
            }
        }

        /// <summary>
        /// Adjustes the header heights to the col header height or, if not present, to the TableRowHeight.
        /// </summary>
        private void SetHeaderRowHeight()
        {
            try
            {
                // Header rows below the layout-header rows get a common height. If layout rows
                // fill the whole header, nothing changes.
                if (rtHeaderRowsCount - rtLayoutHeadersRowsCount > 0)
                {
                    // Add one row and save it in changedRowHeights for future row height alignment
                    // first row is the column header itself.
                    int currtemp = DefaultTableRowHeight;
                    if (rtAllPowerResult.TableDef?.ShowColHeaders ?? false)
                    {
                        if (rtAllPowerResult.TableDef?.ShowTableAsDataField == false)
                        {
                            if (rtAllPowerResult.TableDef.ColHeaderHeight > 0)
                            {
                                currtemp = rtAllPowerResult.TableDef.ColHeaderHeight;
                            }
                        }
                        else
                        {
                            // In data-field mode, or with column headers hidden, the header rows
                            // get height 0.
                            currtemp = 0;
                        }
                    }
                    else
                    {
                        currtemp = 0;
                    }
                    changedRowHeights[0] = currtemp;

                    for (int ii = rtLayoutHeadersRowsCount; ii < rtHeaderRowsCount; ii++)
                    {
                        CellGrid.SetRowHeight(ii, currtemp);
                        Logger.LogDebug($"SetHeaderRowHeight SetRowHeight rowIndex = {ii} to {currtemp}");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("SetHeaderRowHeight exception: " + e.Message);
            }
        }
    }
}
