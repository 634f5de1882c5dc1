/*
 * Builds and sizes the Syncfusion cell grid model for the table view: border pen, one header row
 * and one header column, column count, frozen rows and columns, and then the list of dataset rows
 * the grid shows. The central result is rtShownDatasetRowIndexes, where each grid data position
 * holds a dataset row index. For native tree tables, InitShownDatasetRowIndexesArray walks the
 * rows in dataset order with a stack of ancestor rows and shows a row only when every ancestor on
 * that stack is flagged in TableDef.RowsExpanded. The list may then be sorted by one column's
 * values, and managed hierarchies get extra summary rows appended. The Init methods add to
 * CellGrid.Model.RowCount rather than set it, so the row count must already hold the header rows
 * when they run.
 */
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using Syncfusion.Windows.Controls.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.Localization;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
    {
        #region Create/AdjustCellGridModel

        /// <summary>
        /// Resets the grid for the relational layout. The column count is one header column plus
        /// the first dimension of rtStringArray. Without a horizontal scrollbar the data columns
        /// are capped at 60, so 75 data columns give ColumnCount 1 + 60 = 61. RowCount holds only
        /// the header row here; the relational row builder adds the data rows later.
        /// </summary>
        private void CreateRelationalCellGridModel()
        {

            Logger.LogDebug("START CreateRelationalCellGridModel");

            CellGrid.InvalidateCells();
            // Merged ranges from an earlier model are dropped so they cannot span cells of the new
            // layout.
            CellGrid.CoveredCells.Clear();

            if (!rtAllPowerResult.TableDef.ShowGrid)
            {
                // A zero-width transparent pen hides the grid lines while the border style itself
                // stays set.
                CellGrid.Model.TableStyle.Borders.All = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Transparent, 0.0);
            }
            else
            {
                // Visible grid lines use a light gray pen (RGB 196,196,196) of
                // defaultBorderThickness.
                CellGrid.Model.TableStyle.Borders.All = new System.Windows.Media.Pen(new SolidColorBrush(Color.FromArgb(255, 196, 196, 196)), defaultBorderThickness);
            }
     
            rtHeaderRowsCount = 1;

            // Only header rows so far; the shown-row builders add the data rows to this value with
            // +=.
            CellGrid.Model.RowCount = rtHeaderRowsCount;

            rtHeaderColsCount = 1;

            if (rtAllPowerResult.TableDef.ShowHorizontalScrollbar)
            {
                // One grid column for each entry in the first dimension of rtStringArray, after
                // the header column.
                CellGrid.Model.ColumnCount = rtHeaderColsCount + rtStringArray.GetLength(0);
            }
            else
            {
                if (rtStringArray.GetLength(0) < 60)
                {
                    CellGrid.Model.ColumnCount = rtHeaderColsCount + rtStringArray.GetLength(0);
                }
                else
                {
                    CellGrid.Model.ColumnCount = rtHeaderColsCount + 60;
                }
            }

            rtComparisonCount = 1;

            int lmTableColumsCount = 0;
            int lmTableRowsCount = 0;
            // Fixed counts of zero or less leave both local counts at 0, and so does a null
            // TableDef.
            var lmTableDef = rtAllPowerResult?.TableDef;
            if (lmTableDef != null)
            {
                if (lmTableDef.NrFixedColumns > 0)
                {
                    lmTableColumsCount = lmTableDef.NrFixedColumns;
                }

                if (lmTableDef.NrFixedRows > 0)
                {
                    lmTableRowsCount = lmTableDef.NrFixedRows;
                }

            }

            if (lmTableColumsCount > 0)
            {
                // Frozen columns include the header column only when fixed columns exist. For
                // example, NrFixedColumns 2 freezes 3 columns, and 0 freezes none, so the header
                // column then scrolls too.
                CellGrid.FrozenColumns = rtHeaderColsCount + lmTableColumsCount;
            }
            else
            {
                CellGrid.FrozenColumns = 0;
            }

            // Unlike columns, the header row is always frozen. NrFixedRows 0 freezes 1 row, and 2
            // freezes 3.
            CellGrid.FrozenRows = rtHeaderRowsCount + lmTableRowsCount;
            Logger.LogDebug("END CreateRelationalCellGridModel");
        }



        /// <summary>
        /// Prepares the grid for a non-relational result. It sets up stacked column headers only
        /// when column headers are shown, the table is not shown as a data field, and layout
        /// columns exist. Next it hides the dataset columns flagged Hidden and runs CalcMinMax for
        /// each column drawn with data bars or as a percent bar. Last, it builds the shown row list
        /// with the Ex or the standard variant, depending on HierarchyEx.
        /// </summary>
        private void AdjustCellGridModel()
        {
            Logger.LogDebug("START AdjustCellGridModel");


            rtLayoutHeadersRowsCount = 0;
            // Reset on every pass, so a table without stacked headers keeps no layout rows or
            // heights from an earlier build.
            listOfLayoutHeights = new List<int>();
            if (rtAllPowerResult.TableDef?.ShowColHeaders ?? false)
            {
                if ((rtAllPowerResult.TableDef?.ShowTableAsDataField ?? false) == false)
                {
                    if (rtAllPowerResult.StarDataset.LayoutCols is not null)
                    {
                        InitStackedHeaders();
                    }
                }
            }

            List<int> lmCellWidthColIndexes = new List<int>();
            if (rtAllPowerResult.StarDataset.Cols != null)
            {
                for (int i = 0; i < rtAllPowerResult.StarDataset.Cols.Length; i++)
                {
                    if (rtAllPowerResult.StarDataset.Cols[i].FormatStarUltimateColRow != null)
                    {
                        if (rtAllPowerResult.StarDataset.Cols[i].FormatStarUltimateColRow.Hidden == true)
                        {
                            // Grid columns are offset by the header column, so dataset column 0 is
                            // grid column 1. The from and to indexes are equal, so each call hides
                            // exactly one column.
                            CellGrid.ColumnWidths.SetHidden(i + rtHeaderColsCount, i + rtHeaderColsCount, true);
                        }
                    }

                    if (rtAllPowerResult.StarDataset.Cols[i].TrafficLightDefs != null && rtAllPowerResult.StarDataset.Cols[i].TrafficLightDefs.UseDataBars)
                    {
                        // Data-bar and percent-bar columns are only collected during this loop;
                        // CalcMinMax runs for them after the hide pass.
                        lmCellWidthColIndexes.Add(i);
                    }
                    else if (rtAllPowerResult.StarDataset.Cols[i].StarLightColType == CalvoVia.AllPower.EStarLightColType.PercentBar)
                    {
                        lmCellWidthColIndexes.Add(i);
                    }
                }
            }

            if (lmCellWidthColIndexes.Count > 0)
            {
                foreach (int i in lmCellWidthColIndexes)
                {
                    CalcMinMax(i);
                }
            }

            // A null TableDef, or HierarchyEx false, selects the standard builder.
            if (rtAllPowerResult.TableDef?.HierarchyEx ?? false)
            {
                InitShownDatasetRowIndexesArrayEx();
            }
            else
            {
                InitShownDatasetRowIndexesArray();
            }

            Logger.LogDebug("END AdjustCellGridModel");

        }

        /// <summary>
        /// The relational layout only needs the shown row list; it has no hierarchy, hiding or bar
        /// columns.
        /// </summary>
        private void AdjustRelationalCellGridModel()
        {
            InitShownRelationalDatasetRowIndexesArray();
        }

        #endregion

#nullable enable
        /// <summary>
        /// The smallest Level among rows placed at the root of the visible tree. It is reset to
        /// Int32.MaxValue at the start of each build so Math.Min takes the first root's level, and
        /// it stays Int32.MaxValue when no row becomes a root.
        /// </summary>
        public int ShownTopLevel { get; set; }


        /// <summary>
        /// Looks the member id up in the dimension of the first row dimension and returns the
        /// element's ParentID, or an empty string when no element matches. The dimension is fetched
        /// through WcfConnector on every call.
        /// </summary>
        private string GetParentElementId(string pmElementIdTupel)
        {
            CalvoVia.MetaInfos.StarDim? lmStarDimWithElements = this.WcfConnector.GetDimFromDimId(this.rtAllPowerResult.StarDataset.RowDimIDs[0], true);
            CalvoVia.MetaInfos.StarElement? lmStarElement = lmStarDimWithElements.GetElementById(pmElementIdTupel);
            if (lmStarElement != null)
            {
                return lmStarElement.ParentID;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetParentElementId, but returns the element's Caption, or an empty string
        /// when the id is not found.
        /// </summary>
        private string GetElementCaption(string pmElementIdTupel)
        {
            CalvoVia.MetaInfos.StarDim? lmStarDimWithElements = this.WcfConnector.GetDimFromDimId(this.rtAllPowerResult.StarDataset.RowDimIDs[0], true);
            CalvoVia.MetaInfos.StarElement? lmStarElement = lmStarDimWithElements.GetElementById(pmElementIdTupel);
            if (lmStarElement != null)
            {
                return lmStarElement.Caption;
            }
            return string.Empty;
        }


        /// <summary>
        /// Writes the native-tree row list to the debug log, with parent ids for visible rows and a
        /// marker for hidden or filtered ones. It also resets Index and Tag on every row.
        /// Exceptions are logged and swallowed, so logging never aborts the caller.
        /// </summary>
        private void ProtocolizeShownDatasetRowIndexesArray()
        {
            Logger.LogDebug(string.Empty);
            Logger.LogDebug("START ProtocolizeShownDatasetRowIndexesArray DocumentName:'" + this.rtAllPowerResult.StarDataset.DocumentName + "'");


            try
            {
                if (this.rtAllPowerResult.TableDef?.Hierarchie == PresTableDef.EHierarchie.TreeNative)
                {
                    for (int i = 0; i < this.rtAllPowerResult.StarDataset.Rows.Length; i++)
                    {
                        ColRowDefinition lmColRowDefinition = this.rtAllPowerResult.StarDataset.Rows[i];
                        lmColRowDefinition.Index = i;
                        lmColRowDefinition.Tag = string.Empty;

                        if (!lmColRowDefinition.Hidden && !lmColRowDefinition.Filtered)
                        {
                            string lmParentElementId = this.GetParentElementId(lmColRowDefinition.MemIdTupel[0]);
                            Logger.LogDebugExtended("rowIndex=" + i + " caption=" + lmColRowDefinition.Caption + " Id=" + lmColRowDefinition.MemIdTupel[0] + " parendId=" + lmParentElementId);
                        }
                        else
                        {
                            Logger.LogDebugExtended("rowIndex=" + i + " caption=" + lmColRowDefinition.Caption + " hidden/filtered");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(exception);
            }
            Logger.LogDebug("END ProtocolizeShownDatasetRowIndexesArray DataSeRows");
            Logger.LogDebug(string.Empty);

        }

        /// <summary>
        /// Builds rtShownDatasetRowIndexes and adds the shown row count to the grid. For native
        /// trees, lmParentRowIndexes is a stack of ancestor rows, and each visible row is compared
        /// with its top entry. Rows that no longer descend from that entry pop it, and a row is
        /// shown only while every stacked ancestor is expanded. Rows that have children are pushed
        /// afterwards. Expand and collapse commands are applied to RowsExpanded first, and they
        /// take effect only once. Exceptions are logged and swallowed.
        /// </summary>
        private void InitShownDatasetRowIndexesArray()
        {
            Logger.DoLogDebugExtended = false;

          
            Logger.LogDebug("START InitShownDatasetRowIndexesArrayAsync DocumentName:'" + this.rtAllPowerResult.StarDataset.DocumentName + "'");

            try
            {
                // ShownTopLevel, ShownMaxLevel and MaxRowHierarchyLevel are reset so the Min and
                // Max calls below accumulate over this pass only. The empty array is what remains
                // if an exception occurs before the final assignment.
                ShownTopLevel = Int32.MaxValue;
                ShownMaxLevel = 0;
                MaxRowHierarchyLevel = 0;
                rtShownDatasetRowIndexes = Array.Empty<int>();

                // lmParentRowIndexes and lmParentRowMemberIdTupelsFirst are parallel stacks that
                // are always pushed and popped together, so the same position refers to the same
                // ancestor. lmChildRowMemberIdTupelsFirst collects the member ids already seen
                // among the children of the current parent run.
                List<int> lmParentRowIndexes = new List<int>();
                List<string> lmParentRowMemberIdTupelsFirst = new List<string>();
                List<int> lmShownRowIndexes = new List<int>();
                List<string> lmChildRowMemberIdTupelsFirst = new List<string>();

                if (this.rtAllPowerResult.StarDataset.Rows != null)
                {
                    bool lmExistsBlockedFathers = false;
                    bool lmBlockFathers = false;
                    if (this.rtAllPowerResult.TableDef?.Hierarchie == PresTableDef.EHierarchie.TreeNative)
                    {
                        // Flat mode stays on unless there is exactly one row subset and at least
                        // one of its elements has a non-Standard spec. With two or more subsets,
                        // or none, every visible row is shown without using the tree.
                        lmBlockFathers = true;
                        if (rtAllPowerResult.TempDataSource.RowSubsets.Subsets.Count == 1)
                        {
                            foreach (CalvoVia.MetaInfos.StarSubsetElement lmSubsetElement in rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
                            {
                                if (lmSubsetElement.SubsetElementSpec != CalvoVia.MetaInfos.EStarSubsetElementSpec.Standard)
                                {
                                    lmBlockFathers = false;
                                    break;
                                }
                            }
                            // blockedFathers is built once per control, guarded by
                            // rtInitBlockedFathers. As a result, lmExistsBlockedFathers and the
                            // message reset below happen only on that first pass.
                            if (!rtInitBlockedFathers)
                            {
                                blockedFathers = new List<string>();
                                foreach (CalvoVia.MetaInfos.StarSubsetElement lmSubsetElement in rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
                                {
                                    if (lmSubsetElement.Exclusions != null)
                                    {
                                        foreach (CalvoVia.MetaInfos.StarSubsetElementExclusion lmSubsetElementExclusion in lmSubsetElement.Exclusions)
                                        {
                                            if (lmSubsetElementExclusion.Element == null)
                                            {
                                                // An exclusion without a resolved Element is
                                                // resolved through rtStarHelper, and the result is
                                                // stored on the exclusion, so later passes reuse it.
                                                CalvoVia.MetaInfos.StarDim? lmStarDimWithElements = this.rtStarHelper.GetDimFromDimId(lmSubsetElementExclusion.DimId, true);
                                                lmSubsetElementExclusion.Element = lmStarDimWithElements.GetElementById(lmSubsetElementExclusion.ElementId);
                                            }
                                            // An excluded element that has children and a Standard
                                            // spec counts as a blocked father, and its id is
                                            // recorded.
                                            if (lmSubsetElementExclusion.Element.NrChilds > 0 && lmSubsetElementExclusion.SubsetElementSpec == CalvoVia.MetaInfos.EStarSubsetElementSpec.Standard)
                                            {
                                                lmExistsBlockedFathers = true;
                                                blockedFathers.Add(lmSubsetElementExclusion.ElementId);
                                            }
                                        }
                                    }
                                }
                                rtInitBlockedFathers = true;
                            }
                            if (lmExistsBlockedFathers)
                            {
                                // Resets the warning header, the counter and the detail text. The
                                // row walk then counts rows whose parent is blocked.
                                rtBlockedFathersMsg = "BlockedFathersViaExclusions".GetLocalized();
                                rtBlockedFathersElementsCount = 0;
                                rtBlockedFathersElementsMsg = string.Empty;
                            }
                        }
                    }
                    if (rtAllPowerResult.TableDef != null)
                    {
                        // RowsExpanded is created with one false flag per dataset row, or grown to
                        // match. For example, 3 existing flags and 5 rows give [f0, f1, f2, false,
                        // false]. A longer array is kept as it is.
                        if (rtAllPowerResult.TableDef.RowsExpanded == null)
                        {
                            rtAllPowerResult.TableDef.RowsExpanded = new bool[rtAllPowerResult.StarDataset.Rows.Length];
                        }
                        else if (rtAllPowerResult.TableDef.RowsExpanded.Length < rtAllPowerResult.StarDataset.Rows.Length)
                        {
                            var lmRowsExpanded = new bool[rtAllPowerResult.StarDataset.Rows.Length];
                            for (int i = 0; i < rtAllPowerResult.TableDef.RowsExpanded.Length; i++)
                            {
                                lmRowsExpanded[i] = rtAllPowerResult.TableDef.RowsExpanded[i];
                            }

                            rtAllPowerResult.TableDef.RowsExpanded = lmRowsExpanded;
                        }
                    }

                    // Only one command applies per call, in this order: ExpandLevel -2,
                    // ExpandLevel >= 0, ExpandAllRows, CollapseAllRows. Each command is cleared
                    // after use, so later rebuilds keep the user's own toggles. With -2, only
                    // dataset row 0 is expanded.
                    if (ExpandLevel == -2) //expand 1st level
                    {
                        for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                        {
                            if (i == 0)
                            {
                                rtAllPowerResult.TableDef.RowsExpanded[i] = true;
                            }
                            else
                            {
                                rtAllPowerResult.TableDef.RowsExpanded[i] = false;
                            }
                        }
                        ExpandLevel = -1;
                    }
                    else if (ExpandLevel >= 0)
                    {
                        // With ExpandLevel n, rows of Level below n are expanded. With n = 2, rows
                        // of levels 0 and 1 are expanded, so rows down to level 2 become visible.
                        for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                        {
                            if (rtAllPowerResult.StarDataset.Rows[i].Level < ExpandLevel)
                            {
                                rtAllPowerResult.TableDef.RowsExpanded[i] = true;
                            }
                            else
                            {
                                rtAllPowerResult.TableDef.RowsExpanded[i] = false;
                            }
                        }
                        ExpandLevel = -1;
                    }
                    else if (ExpandAllRows)
                    {
                        for (int i = 0; i < rtAllPowerResult.TableDef.RowsExpanded.Length; i++)
                        {
                            rtAllPowerResult.TableDef.RowsExpanded[i] = true;
                        }
                        ExpandAllRows = false;
                    }
                    else if (CollapseAllRows)
                    {
                        for (int i = 0; i < rtAllPowerResult.TableDef.RowsExpanded.Length; i++)
                        {
                            rtAllPowerResult.TableDef.RowsExpanded[i] = false;
                        }
                        CollapseAllRows = false;
                    }

                    // GetSpecialHiddenRows gives one flag per dataset row. A row that is flagged,
                    // Hidden or Filtered is skipped entirely and never touches the parent stack,
                    // so its children are judged against the last visible ancestor.
                    bool[] lmSpecialHiddenRows = GetSpecialHiddenRows();

                    for (int i = 0; i < this.rtAllPowerResult.StarDataset.Rows.Length; i++)
                    {
                        ColRowDefinition lmColRowDefinition = this.rtAllPowerResult.StarDataset.Rows[i];

                        lmColRowDefinition.Index = i;
                        // Tag is cleared so that only this pass decides which rows carry the
                        // "IgnoreLevel" marker.
                        lmColRowDefinition.Tag = string.Empty;

                        Logger.LogDebugExtended("rowIndex=" + i + " caption=" + lmColRowDefinition.Caption);

                        if (lmSpecialHiddenRows[i] == false && lmColRowDefinition.Hidden == false && lmColRowDefinition.Filtered == false)
                        {
                            if (rtAllPowerResult.TableDef?.Hierarchie == PresTableDef.EHierarchie.TreeNative)
                            {
                                string lmParentElementId = this.GetParentElementId(lmColRowDefinition.MemIdTupel[0]);
                                Logger.LogDebugExtended("rowIndex=" + i + " caption=" + lmColRowDefinition.Caption + " Id=" + lmColRowDefinition.MemIdTupel[0] + " parendId=" + lmParentElementId);

                                // Rows whose parent is a blocked father are counted, skipping
                                // dataset row 0. Only the first three add a
                                // "ParentCaption/RowCaption" line, but the counter keeps running
                                // to give the total.
                                if (i > 0 && blockedFathers != null && blockedFathers.Contains(lmParentElementId))
                                {
                                    if (rtBlockedFathersElementsCount < 3)
                                    {
                                        rtBlockedFathersElementsMsg += $"{System.Environment.NewLine}{GetElementCaption(lmParentElementId)}/{lmColRowDefinition.Caption} ";
                                    }
                                    rtBlockedFathersElementsCount++;
                                }

                                // ShownMaxLevel counts every visible row, including rows that stay
                                // hidden under a collapsed parent.
                                ShownMaxLevel = Math.Max(ShownMaxLevel, rtAllPowerResult.StarDataset.Rows[i].Level);

                                // In flat mode every visible row is shown and tagged
                                // "IgnoreLevel", whatever its expansion, and the parent stack is
                                // never used.
                                if (lmBlockFathers)
                                {
                                    lmShownRowIndexes.Add(i);
                                    MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[i].Level);

                                    lmColRowDefinition.Tag = "IgnoreLevel";
                                }
                                else if (lmParentRowIndexes.Count == 0)
                                {
                                    lmColRowDefinition.Tag = "IgnoreLevel";
                                    lmParentRowIndexes.Add(i);
                                    lmParentRowMemberIdTupelsFirst.Add(lmColRowDefinition.MemIdTupel[0]);

                                    lmShownRowIndexes.Add(i);

                                    ShownTopLevel = Math.Min(ShownTopLevel, this.rtAllPowerResult.StarDataset.Rows[i].Level);
                                    MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[i].Level);
                                    Logger.LogDebugExtended("Add to parentIndex&ShownRowIndex Ignore Level TopLevel=" + ShownTopLevel);
                                }
                                else
                                {
                                    bool lmExpanded = false;
                                    // The row is not a direct child of the stack top when its
                                    // level is not deeper than the top's level, or when its parent
                                    // id differs from the top's member id.
                                    if (rtAllPowerResult.StarDataset.Rows[i].Level <= this.rtAllPowerResult.StarDataset.Rows[lmParentRowIndexes[lmParentRowIndexes.Count - 1]].Level || lmParentElementId.Equals(lmParentRowMemberIdTupelsFirst[lmParentRowMemberIdTupelsFirst.Count - 1]) == false)
                                    {
                                        Logger.LogDebugExtended("No descendant from last parent");

                                        int lmCurrentLevel = this.rtAllPowerResult.StarDataset.Rows[i].Level;
                                        int lmLastParentDatasetLevel = this.rtAllPowerResult.StarDataset.Rows[lmParentRowIndexes[lmParentRowIndexes.Count - 1]].Level;

                                        // Pops ancestors whose level is greater than or equal to
                                        // the current level, and uses -1 for an empty stack. For
                                        // example, with stack levels [0,1,2] and a current level
                                        // of 1, the levels 2 and 1 are popped and the loop stops
                                        // at 0. If only the parent id differed and the row is
                                        // deeper, nothing is popped.
                                        do
                                        {
                                            if (lmLastParentDatasetLevel >= lmCurrentLevel)
                                            {
                                                int lmRemoveIndex = lmParentRowIndexes.Count - 1;
                                                lmParentRowIndexes.RemoveAt(lmRemoveIndex);
                                                lmParentRowMemberIdTupelsFirst.RemoveAt(lmRemoveIndex);
                                                Logger.LogDebugExtended("Remove from parentIndex CurrentLevel=" + lmCurrentLevel);
                                            }

                                            if (lmParentRowIndexes.Count > 0)
                                            {
                                                lmLastParentDatasetLevel = this.rtAllPowerResult.StarDataset.Rows[lmParentRowIndexes[lmParentRowIndexes.Count - 1]].Level;
                                            }
                                            else
                                            {
                                                lmLastParentDatasetLevel = -1;
                                            }
                                        }
                                        while (lmLastParentDatasetLevel >= lmCurrentLevel);

                                        // After the whole stack is popped, the row starts a new
                                        // top-level branch and counts toward ShownTopLevel. The
                                        // child id list is cleared whenever the walk leaves the
                                        // previous parent.
                                        if (lmLastParentDatasetLevel == -1)
                                        {
                                            lmColRowDefinition.Tag = "IgnoreLevel";
                                            ShownTopLevel = Math.Min(ShownTopLevel, this.rtAllPowerResult.StarDataset.Rows[i].Level);
                                        }
                                        lmChildRowMemberIdTupelsFirst.Clear();
                                        Logger.LogDebugExtended("ChildRows Clear()");
                                    }

                                    if (lmParentRowMemberIdTupelsFirst.Count > 0)
                                    {
                                        // The row is a direct child of the stack top, since its
                                        // parent id equals the top's member id.
                                        if (lmParentElementId.Equals(lmParentRowMemberIdTupelsFirst[lmParentRowMemberIdTupelsFirst.Count - 1]))
                                        {

                                            // Under a collapsed ancestor, the first child with a
                                            // given member id is only recorded and stays hidden. A
                                            // later sibling with the same member id is shown and
                                            // tagged. For example, a collapsed parent with
                                            // children A, B, A shows only the second A.
                                            if (AllAncestorsExpanded(lmParentRowIndexes) == false)
                                            {
                                                if (lmChildRowMemberIdTupelsFirst.Contains(lmColRowDefinition.MemIdTupel[0]))
                                                {
                                                    lmShownRowIndexes.Add(i);
                                                    MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[i].Level);

                                                    lmColRowDefinition.Tag = "IgnoreLevel";

                                                    Logger.LogDebugExtended("Add to ShownRowIndex IgnoreLevel TopLevel=" + ShownTopLevel);
                                                }
                                                else
                                                {
                                                    lmChildRowMemberIdTupelsFirst.Add(lmColRowDefinition.MemIdTupel[0]);
                                                    Logger.LogDebugExtended("Add to ChildIds (1) Id=" + lmColRowDefinition.MemIdTupel[0]);

                                                    lmExpanded = true;
                                                }
                                            }
                                            else
                                            {
                                                // With all ancestors expanded, a repeated member id
                                                // is only tagged "IgnoreLevel"; the check that
                                                // follows still shows the row.
                                                if (lmChildRowMemberIdTupelsFirst.Contains(lmColRowDefinition.MemIdTupel[0]))
                                                {
                                                    lmColRowDefinition.Tag = "IgnoreLevel";
                                                }
                                                else
                                                {
                                                    lmChildRowMemberIdTupelsFirst.Add(lmColRowDefinition.MemIdTupel[0]);
                                                    Logger.LogDebugExtended("Add to ChildIds (2) Id=" + lmColRowDefinition.MemIdTupel[0]);
                                                }
                                            }
                                        }
                                    }

                                    // The check covers the whole stack, so one collapsed
                                    // grandparent hides all descendants below it even when their
                                    // own parent is expanded. An empty stack counts as expanded.
                                    if (AllAncestorsExpanded(lmParentRowIndexes) && lmExpanded == false)
                                    {
                                        lmShownRowIndexes.Add(i);
                                        MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[i].Level);
                                        Logger.LogDebugExtended("Add to ShownRowIndex Expanded TopLevel=" + ShownTopLevel);
                                    }

                                    // A row is pushed only after its own visibility is settled, so
                                    // it is judged against its ancestors and not against itself.
                                    if (rtAllPowerResult.StarDataset.Rows[i].HasChildren)
                                    {
                                        lmParentRowIndexes.Add(i);
                                        lmParentRowMemberIdTupelsFirst.Add(lmColRowDefinition.MemIdTupel[0]);
                                        Logger.LogDebugExtended("Add to parentIndex HasChildren TopLevel=" + ShownTopLevel);
                                    }
                                }
                            }
                            else
                            {
                                Logger.LogDebugExtended("rowIndex=" + i + " caption=" + lmColRowDefinition.Caption + " Added");
                                lmShownRowIndexes.Add(i);
                                MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[i].Level);
                            }
                        }
                        else
                        {
                            Logger.LogDebugExtended("rowIndex=" + i + " caption=" + lmColRowDefinition.Caption + " SKIPPED Hidden=" + lmColRowDefinition.Hidden + " Filtered=" + lmColRowDefinition.Filtered);
                        }

                    }
                }

                // The warning appears at most once per control, through rtBlockedFatherMessage.
                // With more than three rows, "..." marks the cut list: a count of 5 gives three
                // lines, "...", then "Total: 5". The dialog task is not awaited, so the method
                // continues without waiting for the user.
                if (rtBlockedFathersElementsCount > 0 && !rtBlockedFatherMessage)
                {
                    if (rtBlockedFathersElementsCount > 3)
                    {
                        rtBlockedFathersElementsMsg += $"{System.Environment.NewLine}...{System.Environment.NewLine}{"Total".GetLocalized()}: {rtBlockedFathersElementsCount}";
                    }
                    else
                    {
                        rtBlockedFathersElementsMsg += $"{System.Environment.NewLine}{"Total".GetLocalized()}: {rtBlockedFathersElementsCount}";
                    }
                    string lmMessage = $"{rtBlockedFathersMsg}{System.Environment.NewLine}{"BlockedFatherElement".GetLocalized()}: {rtBlockedFathersElementsMsg}";
                    Logger.Log(lmMessage);
                    _dialogService.ShowContentDialogWithResultAsync(lmMessage, "Warning".GetLocalized(), "OK".GetLocalized(), string.Empty, 600, 250, localize: false);
                    rtBlockedFatherMessage = true;

                    Logger.LogWarning(lmMessage);
                }

                if (rtAllPowerResult.TableDef?.Hierarchie == PresTableDef.EHierarchie.TreeNative)
                {
                    // Native trees always drop the row sort, so sorting never reorders rows away
                    // from their parents.
                    rtSortRowsStarDatasetColNumber = 0;
                }

                // rtSortRowsStarDatasetColNumber is a one-based column number, and 0 means no
                // sort.
                if (rtSortRowsStarDatasetColNumber > 0)
                {


                    Logger.LogDebug("InitShownDatasetRowIndexesArrayAsync -> SortedDatasetIndexList rtSortRowsStarDatasetColNumber:" + rtSortRowsStarDatasetColNumber);

                    lmShownRowIndexes = SortedDatasetIndexList(lmShownRowIndexes);

                    Logger.LogDebug("InitShownDatasetRowIndexesArrayAsync <- SortedDatasetIndexList");
                }

                // Managed hierarchies append virtual row indexes starting at Rows.Length, with
                // captions in the same order. The summary row is always added, and each enabled
                // Special flag adds one more. With 100 rows and ShowSpecialSummary plus
                // ShowSpecialAverage, the added indexes are 100, 101 and 102. Code that reads rows
                // must treat indexes of Rows.Length or higher as these rows.
                if (this.rtAllPowerResult.TableDef?.Hierarchie == PresTableDef.EHierarchie.Managed && rtAdditionalInfosRowsCount > 0)
                {
                    int lmRowIndex = this.rtAllPowerResult.StarDataset.Rows.Length;
                    int lmTempIndex = 0;
                    rtAdditionalInfosRowsRowCaptions = new string[rtAdditionalInfosRowsCount + 1];
                    lmShownRowIndexes.Add(lmRowIndex++);
                    rtAdditionalInfosRowsRowCaptions[lmTempIndex++] = "SpecialSummaryRow".GetLocalized();

                    if (rtAllPowerResult.TableDef.ShowSpecialSummary)
                    {
                        lmShownRowIndexes.Add(lmRowIndex++);
                        rtAdditionalInfosRowsRowCaptions[lmTempIndex++] = "SpecialSummary".GetLocalized();
                    }
                    if (rtAllPowerResult.TableDef.ShowSpecialAverage)
                    {
                        lmShownRowIndexes.Add(lmRowIndex++);
                        rtAdditionalInfosRowsRowCaptions[lmTempIndex++] = "SpecialAverage".GetLocalized();
                    }
                    if (rtAllPowerResult.TableDef.ShowSpecialMin)
                    {
                        lmShownRowIndexes.Add(lmRowIndex++);
                        rtAdditionalInfosRowsRowCaptions[lmTempIndex++] = "SpecialMin".GetLocalized();
                    }
                    if (rtAllPowerResult.TableDef.ShowSpecialMax)
                    {
                        lmShownRowIndexes.Add(lmRowIndex++);
                        rtAdditionalInfosRowsRowCaptions[lmTempIndex++] = "SpecialMax".GetLocalized();
                    }
                    if (rtAllPowerResult.TableDef.ShowSpecialCount)
                    {
                        lmShownRowIndexes.Add(lmRowIndex++);
                        rtAdditionalInfosRowsRowCaptions[lmTempIndex++] = "SpecialCount".GetLocalized();
                    }
                }

                rtShownDatasetRowIndexes = lmShownRowIndexes.ToArray();

                // A table shown as a data field adds exactly one grid row, whatever the shown
                // count. Otherwise PagerRows caps the added rows: 250 shown rows with PagerRows 50
                // add 50.
                if (rtAllPowerResult.TableDef.ShowTableAsDataField)
                {
                    CellGrid.Model.RowCount += 1;
                }
                else
                {
                    if (rtAllPowerResult.TableDef.PagerRows > 0)
                    {
                        if (rtShownDatasetRowIndexes.Length > rtAllPowerResult.TableDef.PagerRows)
                        {
                            CellGrid.Model.RowCount += rtAllPowerResult.TableDef.PagerRows;
                        }
                        else
                        {
                            CellGrid.Model.RowCount += rtShownDatasetRowIndexes.Length;
                        }
                    }
                    else
                    {
                        CellGrid.Model.RowCount += rtShownDatasetRowIndexes.Length;
                    }
                }


                // Every element of the first row subset has Handled cleared at the end of each
                // rebuild.
                if (rtAllPowerResult.TempDataSource?.RowSubsets?.Subsets[0].SubsetElements != null)
                {
                    foreach (CalvoVia.MetaInfos.StarSubsetElement lmSubsetElement in rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
                    {
                        lmSubsetElement.Handled = false;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure is only logged. Grid rows added before the failure stay in RowCount.
                Logger.Log(exception);
            }


            Logger.LogDebug("END InitShownDatasetRowIndexesArrayAsync DataSeRows=" + rtShownDatasetRowIndexes.Length + " total RowCount=" + CellGrid.Model.RowCount);
        }
        /// <summary>
        /// Shows every non-filtered row in dataset order; Hidden flags and the hierarchy are not
        /// checked. PagerRows caps the added grid rows. Without a pager and without a vertical
        /// scrollbar, the cap is 50: 120 shown rows add 50 grid rows, while the array still holds
        /// all 120 indexes.
        /// </summary>
        private void InitShownRelationalDatasetRowIndexesArray()
        {


            List<int> lmShownRowIndexes = new List<int>();
            if (this.rtAllPowerResult.StarDataset.Rows != null)
            {
                for (int lmIndex = 0; lmIndex < this.rtAllPowerResult.StarDataset.Rows.Length; lmIndex++)
                {
                    if (this.rtAllPowerResult.StarDataset.Rows[lmIndex].Filtered == false)
                    {
                        lmShownRowIndexes.Add(lmIndex);
                    }
                }
            }

            rtShownDatasetRowIndexes = lmShownRowIndexes.ToArray();

            var lmRowCount = rtShownDatasetRowIndexes.Length;
            if (rtAllPowerResult.TableDef.PagerRows > 0)
            {
                if (rtShownDatasetRowIndexes.Length > rtAllPowerResult.TableDef.PagerRows)
                {
                    lmRowCount = rtAllPowerResult.TableDef.PagerRows;
                }
            }
            else
            {
                if (rtAllPowerResult.TableDef.ShowVerticalScrollbar == false)
                {
                    if (rtShownDatasetRowIndexes.Length >= 50)
                    {
                        lmRowCount = 50;
                    }
                }
            }

            CellGrid.Model.RowCount += lmRowCount;

        }

        /// <summary>
        /// Sorts shown row indexes by the value in the sort column for the chosen comparison. The
        /// double array is used when present, otherwise the string array, both indexed [column
        /// number - 1, dataset row, comparison]. A negative comparison index or an out-of-range
        /// column returns the input unchanged. When both arrays are null, the result is an empty
        /// list.
        /// </summary>
        private List<int> SortedDatasetIndexList(List<int> pmDatasetIndexList)
        {
            int lmComparisonIndex = GetStarDatasetComparisonIndex(rtSortRowsStarDatasetColNumber - 1);
            List<int> lmSortedDatasetIndexList = new List<int>();
            if (lmComparisonIndex < 0) { return pmDatasetIndexList; }

            if (rtDoubleArray != null)
            {
                if (rtSortRowsStarDatasetColNumber - 1 >= rtDoubleArray.GetLength(0)) { return pmDatasetIndexList; }

                var lmDatasetIndexValueList = new List<Tuple<int, double>>();

                for (int i = 0; i < pmDatasetIndexList.Count; i++)
                {
                    int lmDatasetIndex = pmDatasetIndexList[i];
                    var lmValue = rtDoubleArray[rtSortRowsStarDatasetColNumber - 1, lmDatasetIndex, lmComparisonIndex];
                    // Each value is paired with its position in the input list, not with the
                    // dataset index, so the sorted pairs map back through pmDatasetIndexList.
                    lmDatasetIndexValueList.Add(new Tuple<int, double>(i, lmValue));
                }
                // OrderBy is a stable ascending sort. The descending order is made by reading it
                // backwards, so equal values come out in reverse input order. For example, indexes
                // [4,7,9] with values [3,1,2] give [7,9,4] ascending and [4,9,7] descending.
                var lmSortedTupels = lmDatasetIndexValueList.OrderBy(pmX => pmX.Item2).ToList();
                if (rtSortRowsAscending)
                {
                    for (int i = 0; i < lmSortedTupels.Count; i++)
                    {
                        lmSortedDatasetIndexList.Add(pmDatasetIndexList[lmSortedTupels[i].Item1]);
                    }
                }
                else
                {
                    for (int i = lmSortedTupels.Count - 1; i > -1; i--)
                    {
                        lmSortedDatasetIndexList.Add(pmDatasetIndexList[lmSortedTupels[i].Item1]);
                    }
                }
            }
            else if (rtStringArray != null)
            {
                if (rtSortRowsStarDatasetColNumber - 1 >= rtStringArray.GetLength(0)) { return pmDatasetIndexList; }

                var lmDatasetIndexValueList = new List<Tuple<int, string>>();

                for (int i = 0; i < pmDatasetIndexList.Count; i++)
                {
                    int lmDatasetIndex = pmDatasetIndexList[i];
                    var lmValue = rtStringArray[rtSortRowsStarDatasetColNumber - 1, lmDatasetIndex, lmComparisonIndex];
                    lmDatasetIndexValueList.Add(new Tuple<int, string>(i, lmValue));
                }
                // Strings are ordered by the default comparer, so null values sort first.
                var lmSortedTupels = lmDatasetIndexValueList.OrderBy(pmX => pmX.Item2).ToList();
                if (rtSortRowsAscending)
                {
                    for (int i = 0; i < lmSortedTupels.Count; i++)
                    {
                        lmSortedDatasetIndexList.Add(pmDatasetIndexList[lmSortedTupels[i].Item1]);
                    }
                }
                else
                {
                    for (int i = lmSortedTupels.Count - 1; i > -1; i--)
                    {
                        lmSortedDatasetIndexList.Add(pmDatasetIndexList[lmSortedTupels[i].Item1]);
                    }
                }
            }
            return lmSortedDatasetIndexList;
        }

        /// <summary>
        /// Linear search from a dataset row index to its grid data position. It returns -1 when the
        /// row is not shown or the array is null or empty.
        /// </summary>
        private int ShownDatasetRowIndex(int pmDatasetRowIndex)
        {
            if (rtShownDatasetRowIndexes != null && rtShownDatasetRowIndexes.Length > 0)
            {
                for (int lmRowIndex = 0; lmRowIndex < rtShownDatasetRowIndexes.Length; lmRowIndex++)
                {
                    if (rtShownDatasetRowIndexes[lmRowIndex] == pmDatasetRowIndex)
                    {
                        return lmRowIndex;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds the dataset row at the end of the shown list if it is missing, without re-sorting
        /// and without changing CellGrid.Model.RowCount. A null array becomes a one-element array.
        /// </summary>
        public void SetShownDatasetRowIndex(int pmDatasetRowIndex)
        {
            if (ShownDatasetRowIndex(pmDatasetRowIndex) < 0)
            {
                if (rtShownDatasetRowIndexes == null)
                {
                    rtShownDatasetRowIndexes = new int[] { pmDatasetRowIndex };
                }
                else
                {
                    List<int> lmDatasetRowIndexStringList = new List<int>(rtShownDatasetRowIndexes);
                    lmDatasetRowIndexStringList.Add(pmDatasetRowIndex);
                    rtShownDatasetRowIndexes = lmDatasetRowIndexStringList.ToArray();
                }
            }
        }

        /// <summary>
        /// True only when RowsExpanded is set for every index on the ancestor stack, and true for
        /// an empty stack. The check runs from the innermost ancestor outwards and stops at the
        /// first collapsed one.
        /// </summary>
        private bool AllAncestorsExpanded(List<int> pmParentRowIndexes)
        {
            for (int i = pmParentRowIndexes.Count - 1; i >= 0; i--)
            {
                if (rtAllPowerResult.TableDef.RowsExpanded[pmParentRowIndexes[i]] == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
#nullable disable
