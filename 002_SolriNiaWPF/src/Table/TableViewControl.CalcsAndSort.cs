    /*
     * Computes per-column minimum and maximum values, decides which dataset rows the table grid
     * shows and in what order, and handles header-click sorting and sparkline value labels.
     * InitShownDatasetRowIndexesArrayEx walks rtAllPowerResult.StarDataset.Rows once. It first
     * applies one-shot expand and collapse requests to TableDef.RowsExpanded and drops the rows
     * that GetSpecialHiddenRows marks. Under HierarchyEx it keeps a stack of open parent rows to
     * decide each row's visibility and Tag. The resulting index list is optionally sorted, stored
     * in rtShownDatasetRowIndexes and added to CellGrid.Model.RowCount. The sort handlers only set
     * rtSortRowsStarDatasetColNumber and rtSortRowsAscending, which the sort step here reads, and
     * then call Refresh(true). The sparkline handler keeps one ContentPresenter on the panel under
     * the mouse to show the hovered value.
     */
    using BelveRio;
    using VelnoNia;
    using VelnoNia.CtrlInterfaces;
    using PrinoVia.Helpers;
    using CalvoVia.Controls.Table;
    using Syncfusion.Windows.Controls.Grid;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CalvoVia.AllPower;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Media;
    using CalvoVia.MetaInfos;
    using BelveRio.Infrastructure;
    using Syncfusion.Windows.Controls.Cells;
    using GalmeVo.WPF.Localization;

    namespace SolriNia.WPF.Table
    {
        public partial class TableViewControl : UserControl, ITableViewControl
        {
            #region Calcs
            /// <summary>
            /// Scans every row of column pmColIndex in rtDoubleArray at third index 0 and writes
            /// the extremes into that dataset column's MaxVal and MinVal. With zero rows the
            /// starting values survive, so MinVal becomes double.MaxValue and MaxVal becomes
            /// double.MinValue. Math.Min and Math.Max return NaN when either argument is NaN, so a
            /// single NaN cell makes both results NaN. Example: values 3, -1, 7 give MinVal -1 and
            /// MaxVal 7.
            /// </summary>
            private void CalcMinMax(int pmColIndex)
            {
                double vrCheckMin = double.MaxValue;
                double vrCheckMax = double.MinValue;
                for (int rowIndex = 0; rowIndex < rtDoubleArray.GetLength(1); rowIndex++)
                {
                    double vrZeil = rtDoubleArray[pmColIndex, rowIndex, 0];
                    vrCheckMin = Math.Min(vrCheckMin, vrZeil);
                    vrCheckMax = Math.Max(vrCheckMax, vrZeil);
                }
                rtAllPowerResult.StarDataset.Cols[pmColIndex].MaxVal = vrCheckMax;
                rtAllPowerResult.StarDataset.Cols[pmColIndex].MinVal = vrCheckMin;
            }

            /// <summary>
            /// Returns one flag per dataset row, true for rows to drop because they lie under a
            /// hidden ultimate row. All flags stay false unless there is exactly one row subset and
            /// UseUltimateRows is set. Subset element k is paired with UltimateRows.Items[k] purely
            /// by position, and only elements with the four listed specs are considered. For a
            /// hidden item, the first dataset row whose element's ParentID equals the item's
            /// ElementId starts the hidden run.
            /// </summary>
            private bool[] GetSpecialHiddenRows()
            {
                bool[] vrHidden = new bool[rtAllPowerResult.StarDataset.Rows.Length];

                if (rtAllPowerResult.TempDataSource.RowSubsets.Subsets.Count == 1)
                {
                    if (rtAllPowerResult.TempDataSource.UseUltimateRows)
                    {
                        for (int lrElemNr = 0; lrElemNr < rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements.Count; lrElemNr++)
                        {
                            var lrSE = rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements[lrElemNr];
                            if (lrSE.SubsetElementSpec == EStarSubsetElementSpec.Element_to_chart || lrSE.SubsetElementSpec == EStarSubsetElementSpec.Element_to_table || lrSE.SubsetElementSpec == EStarSubsetElementSpec.Exclude_Element || lrSE.SubsetElementSpec == EStarSubsetElementSpec.Include_Element)
                            {
                                if (rtAllPowerResult.TempDataSource.UltimateRows.Items[lrElemNr].Hidden)// vrElemID is ultimate
                                {
                                    var vrElemID = rtAllPowerResult.TempDataSource.UltimateRows.Items[lrElemNr];

                                    // When this is not the last ultimate item, rows are hidden
                                    // from the first child row up to, but not including, the row
                                    // whose first member is the next item's ElementId. Example:
                                    // items A (hidden) and B over rows A, a1, a2, B mark rows 1
                                    // and 2.
                                    if (lrElemNr + 1 < rtAllPowerResult.TempDataSource.UltimateRows.Items.Count) //element ist kein UltimateChild
                                    {
                                        var vrElemIDNext = rtAllPowerResult.TempDataSource.UltimateRows.Items[lrElemNr + 1];

                                        for (int rowIndex = 0; rowIndex < rtAllPowerResult.StarDataset.Rows.Length; rowIndex++) //get actual element in dataset                                            
                                        {
                                            // The row dimension is looked up again for every row.
                                            // A null element, or an element without ParentID, just
                                            // moves the scan on to the next row.
                                            var rrDim = rtAllPowerResult.StarDataset.RowDimIDs[0];
                                            StarDim vrDimFather = rtStarHelper.GetDimFromDimId(rrDim, true);
                                            var vrElemID2 = rtAllPowerResult.StarDataset.Rows[rowIndex].MemIdTupel[0];
                                            StarElement vrSelected = vrDimFather.GetElementById(vrElemID2);
                                            if (vrSelected != null)
                                            {
                                                if (vrSelected.ParentID != null)
                                                {
                                                    if (vrSelected.ParentID.Equals(vrElemID.ElementId))
                                                    {
                                                        for (int rowIt = rowIndex; rowIt < rtAllPowerResult.StarDataset.Rows.Length; rowIt++)
                                                        {
                                                            if (rtAllPowerResult.StarDataset.Rows[rowIt].MemIdTupel[0].Equals(vrElemIDNext.ElementId))
                                                            {
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                vrHidden[rowIt] = true;
                                                            }
                                                        }
                                                        // Leaving the row scan here gives one hidden run per
                                                        // hidden item, starting at its first child row.
                                                        break; //found, hidden is over
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // For the last ultimate item there is no next item to stop
                                        // at. Every row whose element is a child of the hidden
                                        // item therefore marks itself and all rows after it, up to
                                        // the end of the dataset.
                                        for (int rowIndex = 0; rowIndex < rtAllPowerResult.StarDataset.Rows.Length; rowIndex++)//get actual element in dataset                                            
                                        {
                                            var rrDim = rtAllPowerResult.StarDataset.RowDimIDs[0];
                                            StarDim vrDimFather = rtStarHelper.GetDimFromDimId(rrDim, true);
                                            var vrElemID2 = rtAllPowerResult.StarDataset.Rows[rowIndex].MemIdTupel[0];
                                            StarElement vrSelected = vrDimFather.GetElementById(vrElemID2);
                                            if (vrSelected != null)
                                            {
                                                if (vrSelected.ParentID != null)
                                                {
                                                    if (vrSelected.ParentID.Equals(vrElemID.ElementId))
                                                    {
                                                        for (int rowIt = rowIndex; rowIt < rtAllPowerResult.StarDataset.Rows.Length; rowIt++)
                                                        {
                                                            vrHidden[rowIt] = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                return vrHidden;
            }
            /// <summary>
            /// Builds the list of dataset row indexes the grid displays, in display order. It also
            /// sets each visible row's Tag to IgnoreLevel, IgnoreLevelIdentation or "ParentLvl n".
            /// Without HierarchyEx, every row that is not hidden, filtered or marked by
            /// GetSpecialHiddenRows is shown. With HierarchyEx, a row's visibility depends on its
            /// place in a stack of open parent rows and on AllAncestorsExpanded. Any exception is
            /// logged and swallowed; if it happens before the assignment near the end,
            /// rtShownDatasetRowIndexes keeps its previous value.
            /// </summary>
            private void InitShownDatasetRowIndexesArrayEx()
            {
                // Tag markers stored on rows. A row at the same level as the row before it may
                // copy that row's Tag, so these strings can carry down a run of siblings.
                const string IGNORE_LEVEL = "IgnoreLevel";
                const string IGNORE_LEVEL_IDENTATION = "IgnoreLevelIdentation";

                Logger.DoLogDebugExtended = true;

                ProtocolizeShownDatasetRowIndexesArray();

                Logger.LogDebug("START InitShownDatasetRowIndexesArrayAsync DocumentName:'" + rtAllPowerResult.StarDataset.DocumentName + "'");
                try
                {
                    // Both maxima are recomputed from zero on each call. MaxRowHierarchyLevel
                    // counts only rows that get shown. ShownMaxLevel counts every visible row
                    // under HierarchyEx, before the show decision is made.
                    ShownMaxLevel = 0;
                    MaxRowHierarchyLevel = 0;

                    // vrParentIndex and vrParentIds together form one stack of open parent rows,
                    // holding the dataset index and the first member id of each. Every push and
                    // pop touches both lists so that their positions stay aligned.
                    List<int> vrParentIndex = new List<int>();
                    List<string> vrParentIds = new List<string>();

                    // Indexes of the rows to display, in dataset order until the optional sort
                    // further down.
                    List<int> vrShownRowIndexTmp = new List<int>();

                    // Holds ids already seen as children in the current branch. A repeat of one of
                    // these ids pops a parent, and the list is emptied whenever a row leaves the
                    // branch on top of the stack.
                    List<string> vrChildIds = new List<string>(); // ChildIds speichert IDs aller Elemente, die in der Historie akktuell im Spiel sind und neue childs kriegen sollen

                    if (rtAllPowerResult.StarDataset.Rows != null)
                    {
                        bool blockedFather = false;

                        var ignoreAllHierarchy = false;

                        // ignoreAllHierarchy starts true under HierarchyEx. It turns false only
                        // when there is exactly one row subset and one of its elements has a spec
                        // other than Element; only then does hierarchy tracking apply. With no row
                        // subsets, or with several, it stays true and every visible row is shown
                        // flat.
                        if (rtAllPowerResult.TableDef?.HierarchyEx ?? false)
                        {
                            ignoreAllHierarchy = true;

                            if (rtAllPowerResult.TempDataSource.RowSubsets.Subsets.Count == 1)
                            {
                                foreach (var aRowSubsetElement in rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
                                {
                                    if (aRowSubsetElement.SubsetElementSpec != EStarSubsetElementSpec.Element) // all tree elements null, then false
                                    {
                                        ignoreAllHierarchy = false;
                                        break;
                                    }
                                }

                                // The blocked-fathers list is built once per control, guarded by
                                // rtInitBlockedFathers. It collects the ElementId of every
                                // exclusion whose element has children and whose spec is Element.
                                // An exclusion's Element is resolved from its dimension on first
                                // use and stored back into the exclusion.
                                if (!rtInitBlockedFathers)
                                {
                                    blockedFathers = new List<string>();

                                    foreach (var aRowSubsetElement in rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
                                    {
                                        if (aRowSubsetElement.Exclusions != null)
                                        {
                                            foreach (StarSubsetElementExclusion exclusion in aRowSubsetElement.Exclusions)
                                            {
                                                if (exclusion.Element == null)
                                                {
                                                    StarDim vrDimFather = rtStarHelper.GetDimFromDimId(exclusion.DimId, true);
                                                    exclusion.Element = vrDimFather.GetElementById(exclusion.ElementId);
                                                }

                                                if (exclusion.Element.NrChilds > 0 && exclusion.SubsetElementSpec == EStarSubsetElementSpec.Element) // blocking aller Rows=nein
                                                {
                                                    blockedFather = true;
                                                    blockedFathers.Add(exclusion.ElementId);
                                                }
                                            }                                                
                                        }
                                    }
                                    rtInitBlockedFathers = true;
                                }                                

                                // blockedFather is set only in the call that builds the list. The
                                // header text and the per-element text and count are therefore
                                // reset only in that call, not on later rebuilds.
                                if (blockedFather)  // MeldungBlockFather
                                {
                                    rtBlockedFathersMsg = "BlockedFathersViaExclusions".GetLocalized();
                                    rtBlockedFathersElementsCount = 0;
                                    rtBlockedFathersElementsMsg = string.Empty;
                                }
                            }
                        }

                        // RowsExpanded is indexed by dataset row below, so it needs at least one
                        // flag per row. A shorter array is replaced by a longer one with the
                        // existing flags copied and the new rows collapsed; a longer array is kept
                        // as it is.
                        if (rtAllPowerResult.TableDef.RowsExpanded == null)
                        {
                            rtAllPowerResult.TableDef.RowsExpanded = new bool[rtAllPowerResult.StarDataset.Rows.Length];
                        }
                        else if (rtAllPowerResult.TableDef.RowsExpanded.Length < rtAllPowerResult.StarDataset.Rows.Length)
                        {
                            var vrSavedExtended = new bool[rtAllPowerResult.StarDataset.Rows.Length];
                            for (int i = 0; i < rtAllPowerResult.TableDef.RowsExpanded.Length; i++)
                            {
                                vrSavedExtended[i] = rtAllPowerResult.TableDef.RowsExpanded[i];
                            }
                            rtAllPowerResult.TableDef.RowsExpanded = vrSavedExtended;
                        }

                        // One-shot expansion requests, checked in this order and reset after use
                        // so later calls leave the flags alone. -2 expands only row 0. A level n
                        // of 0 or more expands rows whose Level is below n; for example, n = 2
                        // opens levels 0 and 1. After these, ExpandAllRows and CollapseAllRows set
                        // every flag.
                        if (ExpandLevel == -2)
                        {
                            for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                            {
                                rtAllPowerResult.TableDef.RowsExpanded[i] = i == 0;
                            }
                            ExpandLevel = -1;
                        }
                        else if (ExpandLevel >= 0)
                        {
                            for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                            {
                                rtAllPowerResult.TableDef.RowsExpanded[i] = rtAllPowerResult.StarDataset.Rows[i].Level < ExpandLevel;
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

                        // Computed once before the loop. A true entry skips the row the same way
                        // Hidden or Filtered does, but empty rows are shown regardless.
                        var vrHiddenRows = GetSpecialHiddenRows();

                        //For each ColRow -> decide if to show or not
                        for (int rowIndex = 0; rowIndex < rtAllPowerResult.StarDataset.Rows.Length; rowIndex++)
                        {                        
                            ColRowDefinition vrRow = rtAllPowerResult.StarDataset.Rows[rowIndex];
                            // Index and Tag are reset on every pass, so a Tag set in an earlier
                            // call never carries over into this one.
                            vrRow.Index = rowIndex;
                            vrRow.Tag = string.Empty;

                            Logger.LogDebugExtended($"rowIndex={rowIndex} caption={vrRow.Caption}");

                            // Empty rows are always shown and end any open hierarchy. Clearing the
                            // parent stack makes the next row start as a top-level row.
                            if (vrRow.ColRowType == ColRowDefinition.EColRowType.EMPTYROW)
                            {
                                vrShownRowIndexTmp.Add(rowIndex);                                
                                MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);
                                if (vrParentIndex.Count > 0)// clean runs only here
                                {
                                    vrParentIndex.Clear();
                                    vrParentIds.Clear();
                                    Logger.LogDebugExtended($"Empty row - clear parent list");
                                }
                                
                            }
                            else if (!vrHiddenRows[rowIndex] && !vrRow.Hidden && !vrRow.Filtered)
                            {
                                if (rtAllPowerResult.TableDef?.HierarchyEx ?? false)
                                {
                                    // GetParentElementId maps the row's first member id to its
                                    // parent's id. The result drives both the blocked-father
                                    // report and the stack comparisons below.
                                    string vrParentElementId = GetParentElementId(vrRow.MemIdTupel[0]);

                                    Logger.LogDebugExtended($"rowIndex={rowIndex} caption={vrRow.Caption} Id={vrRow.MemIdTupel[0]} parendId={vrParentElementId}");

                                    // Rows after the first whose parent is a blocked father are
                                    // all counted. Only the first three add a "parent caption/row
                                    // caption" line to the warning text.
                                    if (rowIndex > 0 && blockedFathers != null && blockedFathers.Contains(vrParentElementId))
                                    {
                                        if (rtBlockedFathersElementsCount < 3)
                                        {
                                            rtBlockedFathersElementsMsg += $"{Environment.NewLine}{GetElementCaption(vrParentElementId)}/{vrRow.Caption} ";
                                        }
                                        rtBlockedFathersElementsCount++;
                                    }

                                    ShownMaxLevel = Math.Max(ShownMaxLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);

                                    if (ignoreAllHierarchy)// there are no hierarchy -> only IndexSortierung, be never collapse
                                    {
                                        vrShownRowIndexTmp.Add(rowIndex);
                                        MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);
                                        vrRow.Tag = IGNORE_LEVEL;
                                    }
                                    else if (vrParentIndex.Count == 0)
                                    {
                                        // With no open parent, the row is treated as a top-level
                                        // entry. Under V2_CALTADOR it is tagged
                                        // IgnoreLevelIdentation and its Level becomes
                                        // ShownActualTopLevel; otherwise it is tagged IgnoreLevel.
                                        if (V2_CALTADOR)
                                        {
                                            vrRow.Tag = IGNORE_LEVEL_IDENTATION;
                                            ShownActualTopLevel = vrRow.Level;
                                        }
                                        else
                                        {
                                            vrRow.Tag = IGNORE_LEVEL; // Das obere Ergebniselement kriegt IndexElementNummer links                                            
                                        }

                                        // prüfen, ob hasChildren ins leere geht
                                        if (vrRow.HasChildren && rowIndex + 1 < rtAllPowerResult.StarDataset.Rows.Length)
                                        {
                                            // A claimed child must actually follow this row. If
                                            // the next row has a parent id and that id is not this
                                            // row's id, HasChildren is cleared, so the row never
                                            // becomes a parent.
                                            string vrParentElementIdNext = GetParentElementId(rtAllPowerResult.StarDataset.Rows[rowIndex + 1].MemIdTupel[0]);
                                            if (!string.IsNullOrEmpty(vrParentElementIdNext) && !vrParentElementIdNext.Equals(vrRow.MemIdTupel[0]))
                                            {
                                                vrRow.HasChildren = false;
                                            }
                                            else
                                            {
                                                // Otherwise this row is looked for among subset
                                                // elements whose id has the two-part form
                                                // "prefix.number", matching the number against
                                                // ElementNumID; for example, "X.42" matches a row
                                                // with ElementNumID 42. The last element is skipped
                                                // because each check also reads element i + 1.
                                                if (rtAllPowerResult.TempDataSource?.RowSubsets?.Subsets[0].SubsetElements != null)
                                                {
                                                    var lrSEL = rtAllPowerResult.TempDataSource?.RowSubsets?.Subsets[0].SubsetElements;

                                                    for (int i = 0; i < lrSEL.Count - 1; i++)
                                                    {
                                                        var vrSE = lrSEL[i];

                                                        string[] vrResultR = vrSE.ElementId.Split('.');

                                                        if (vrResultR.Length == 2)
                                                        {
                                                            // Ids in two-part form are checked until the first one
                                                            // that matches; the loop stops after that one.
                                                            if (Convert.ToInt32(vrResultR[1]) == vrRow.ElementNumID)//ist subsetElement
                                                            {

                                                                // If the matching element has spec Element and the
                                                                // parent of the next subset element carries the same
                                                                // number, that child is listed as its own subset
                                                                // entry. HasChildren is then cleared so this row
                                                                // does not open a branch. Any other spec, or a next
                                                                // element with no id or no parent, ends the scan
                                                                // without changes.
                                                                if (vrSE.SubsetElementSpec == EStarSubsetElementSpec.Element && lrSEL[i + 1].ElementId != null)
                                                                {
                                                                    string vrParentElementIdNext2 = GetParentElementId(lrSEL[i + 1].ElementId);

                                                                    if (string.IsNullOrEmpty(vrParentElementIdNext2))
                                                                    {
                                                                        break;
                                                                    }

                                                                    string[] vrResultR2 = vrParentElementIdNext2.Split('.');

                                                                    if (vrResultR2.Length == 2 && Convert.ToInt32(vrResultR2[1]) == vrRow.ElementNumID)//ist subsetElement
                                                                    {
                                                                        vrRow.HasChildren = false;
                                                                        break;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    break;
                                                                }
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Only rows that still claim children become the first
                                        // entry of the parent stack. A top-level row is always
                                        // shown, whatever its expansion flag.
                                        if (vrRow.HasChildren)
                                        {
                                            vrParentIndex.Add(rowIndex); // save actual position as parent position
                                            vrParentIds.Add(vrRow.MemIdTupel[0]);
                                        }

                                        vrShownRowIndexTmp.Add(rowIndex); // always index show, if dataset level is tief
                                        MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);

                                        Logger.LogDebugExtended($"Add to parentIndex&ShownRowIndex Ignore Level TopLevel={ShownTopLevel}");
                                    }
                                    else
                                    {
                                        // vrAddChildId marks a row that is only recorded as a
                                        // pending child and not shown. vrShownRowsAdded marks a
                                        // row already shown by the no-descendant path. Both keep
                                        // the expanded check below from adding the row a second
                                        // time.
                                        bool vrAddChildId = false;
                                        bool vrNoDescendantFromLastParent = false;
                                        bool vrShownRowsAdded = false;

                                        // The row lies outside the branch on top of the stack when
                                        // its Level is not deeper than that parent's Level, or
                                        // when its parent id differs from that parent's id.
                                        if (rtAllPowerResult.StarDataset.Rows[rowIndex].Level <= rtAllPowerResult.StarDataset.Rows[vrParentIndex[vrParentIndex.Count - 1]].Level || !vrParentElementId.Equals(vrParentIds[vrParentIds.Count - 1]))// die letzte Parent ist nicht mehr geöffnet
                                        {
                                            Logger.LogDebugExtended($"No descendant from last parent");

                                            vrNoDescendantFromLastParent = true;

                                            #region actual level is below upper level and there are no further elements to lower as it 

                                            int vrActualLevel = rtAllPowerResult.StarDataset.Rows[rowIndex].Level;
                                            bool vrIsBeendingAnotherHierarchy = false;
                                            // Compares with the previous dataset row, whether that
                                            // row is shown or not. A different non-empty parent
                                            // means this row starts another branch. The same
                                            // parent at the same level copies the previous row's
                                            // Tag, so siblings keep the tag of the first one.
                                            if (rowIndex > 0)
                                            {
                                                string vrPreviousParentId = GetParentElementId(rtAllPowerResult.StarDataset.Rows[rowIndex - 1].MemIdTupel[0]);
                                                if (!string.IsNullOrEmpty(vrPreviousParentId) && !vrPreviousParentId.Equals(vrParentElementId))
                                                {
                                                    vrIsBeendingAnotherHierarchy = true;
                                                }
                                                else if (rtAllPowerResult.StarDataset.Rows[rowIndex - 1].Level == vrActualLevel)
                                                {
                                                    vrRow.Tag = rtAllPowerResult.StarDataset.Rows[rowIndex - 1].Tag; // IgnoreLevel||IgnoreLevelIndentation
                                                }
                                            }                                        

                                            // Pops parents until the top of the stack is shallower
                                            // than this row. When a new branch starts and
                                            // UseActualTopLevel is set, the first iteration pops
                                            // even if the top is already shallower. Example: with
                                            // stack levels 0, 1, 2 and a row at level 1, two pops
                                            // leave level 0 on top. An emptied stack gives -1.
                                            int vrCompareToLevel = rtAllPowerResult.StarDataset.Rows[vrParentIndex[vrParentIndex.Count - 1]].Level;
                                            do
                                            {
                                                if (vrCompareToLevel >= vrActualLevel || (vrIsBeendingAnotherHierarchy && UseActualTopLevel))// remove all indexes going higher to the actual index - these are only for childHilfe
                                                {
                                                    int vrLast2 = vrParentIndex.Count - 1;
                                                    vrParentIndex.RemoveAt(vrLast2);
                                                    vrParentIds.RemoveAt(vrLast2);
                                                    Logger.LogDebugExtended($"Remove from parentIndex 1 CurrentLevel={vrActualLevel}");
                                                }
                                                if (vrParentIndex.Count > 0)
                                                {
                                                    vrCompareToLevel = rtAllPowerResult.StarDataset.Rows[vrParentIndex[vrParentIndex.Count - 1]].Level;
                                                }
                                                else
                                                {
                                                    vrCompareToLevel = -1;
                                                }

                                            } while (vrCompareToLevel >= vrActualLevel);

                                            // The row is tagged like a top-level row if the stack
                                            // is empty, if the remaining top is not exactly one
                                            // level above the row, or if a new branch starts. In
                                            // the example above, level 0 is one above level 1, so
                                            // the Tag stays. Under V2_CALTADOR with
                                            // UseActualTopLevel, a row that isSubsetEntry
                                            // recognises also clears the stack and becomes the new
                                            // ShownActualTopLevel.
                                            if (vrCompareToLevel == -1 || vrCompareToLevel != vrActualLevel - 1 || vrIsBeendingAnotherHierarchy)
                                            {
                                                if (V2_CALTADOR)
                                                {
                                                    vrRow.Tag = IGNORE_LEVEL_IDENTATION; // Das obere Hierachieelement kriegt Indentierung links
                                                    if (UseActualTopLevel && isSubsetEntry(vrRow))
                                                    {
                                                        vrParentIndex.Clear();
                                                        vrParentIds.Clear();
                                                        ShownActualTopLevel = vrRow.Level;
                                                    }
                                                }
                                                else
                                                {
                                                    vrRow.Tag = IGNORE_LEVEL; // Das obere Hierachieelement kriegt IndexElementNummer links
                                                }
                                            }

                                            #endregion
                                            vrChildIds.Clear(); // an neuer Stelle muss der Baum neu beginnen
                                            Logger.LogDebugExtended($"ChildRows Clear()");
                                        }

                                        if (vrParentIds.Count > 0 && vrParentElementId.Equals(vrParentIds[vrParentIds.Count - 1])) // die parent Id entspricht der letzten ParentId -> nodeschiff fährt weiter
                                        {
                                            // AllAncestorsExpanded receives the whole parent
                                            // stack. When it is true, a first occurrence of this
                                            // id is recorded as a child and tagged "ParentLvl n",
                                            // and the expanded check below then shows the row.
                                            if (AllAncestorsExpanded(vrParentIndex))
                                            {
                                                if (vrChildIds.Contains(vrRow.MemIdTupel[0])) // wenn schon drin dann nur Level ignorieren
                                                {
                                                    vrRow.Tag = IGNORE_LEVEL;
                                                    #region ReduceParents
                                                    // A repeated id pops one parent, so the stack
                                                    // shrinks by one level. The row can still be shown
                                                    // by the expanded check below, which replaces the
                                                    // Tag with "ParentLvl n" if a parent remains.
                                                    int vrLast = vrParentIndex.Count - 1;
                                                    vrParentIndex.RemoveAt(vrLast);
                                                    vrParentIds.RemoveAt(vrLast);
                                                    Logger.LogDebugExtended($"Remove from parentIndex 2");
                                                    #endregion
                                                }
                                                else
                                                {
                                                    vrChildIds.Add(vrRow.MemIdTupel[0]);// all parents are visible, add actual child, the next index are shown, otherwise would be skipped in next iteration
                                                    vrRow.Tag = $"ParentLvl {ShownActualTopLevel}";
                                                    Logger.LogDebugExtended($"Add to ChildIds (2) Id={vrRow.MemIdTupel[0]}");
                                                }
                                            }
                                            else
                                            {
                                                #region Verwochelt mit Hierarchieordner und Element
                                                // When the ancestors are not all expanded, a row
                                                // that directly follows an ultimate item of spec
                                                // Element is still shown. The row's ultimate item is
                                                // found by matching its ElementId to the row's first
                                                // member id, and only the first match counts.
                                                bool prevIsElement = false;
                                                if (rtAllPowerResult.TempDataSource.UseUltimateRows)
                                                {
                                                    StarUltimateColRows vrUCCRs = rtAllPowerResult.TempDataSource.UltimateRows;
                                                    for (int lrElem = 0; lrElem < vrUCCRs.Items.Count; lrElem++)
                                                    {
                                                        if (vrUCCRs.Items[lrElem].ElementId.Equals(vrRow.MemIdTupel[0]))
                                                        {
                                                            if (lrElem > 0 && vrUCCRs.Items[lrElem - 1].StarSubsetType == EStarSubsetElementSpec.Element)
                                                            {
                                                                prevIsElement = true;
                                                            }

                                                            break;
                                                        }
                                                    }
                                                }
                                                #endregion

                                                if (vrChildIds.Contains(vrRow.MemIdTupel[0]) | prevIsElement) // rows completly collapsed, but exatcly as visible
                                                {
                                                    vrShownRowIndexTmp.Add(rowIndex);
                                                    MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);
                                                    if (prevIsElement && V2_CALTADOR)
                                                    {
                                                        vrRow.Tag = IGNORE_LEVEL_IDENTATION;
                                                    }
                                                    else
                                                    {
                                                        vrRow.Tag = IGNORE_LEVEL;
                                                    }                                                    
                                                    Logger.LogDebugExtended($"Add to ShownRowIndex IgnoreLevel");
                                                }
                                                else
                                                {
                                                    vrChildIds.Add(vrRow.MemIdTupel[0]);// all parents are visible, add actual child, the next index are shown, otherwise would be skipped in next iteration
                                                    Logger.LogDebugExtended($"Add to ChildIds (1) Id={vrRow.MemIdTupel[0]}");
                                                    // The row is only remembered as a child; it is
                                                    // neither shown here nor picked up by the expanded
                                                    // check below.
                                                    vrAddChildId = true;
                                                }
                                            }
                                        }
                                        else if (vrNoDescendantFromLastParent) // die letzte Parent ist nicht mehr geöffnet - kind kommt aber aus einer Hierarchie
                                        {
                                            // Reached when the row has left the last branch and
                                            // its parent is not the new top of the stack. Such a
                                            // row is shown whatever the expansion flags say.
                                            vrShownRowIndexTmp.Add(rowIndex);
                                            MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);
                                            vrShownRowsAdded = true;
                                            Logger.LogDebugExtended($"Add to ShownRowIndex NoDescendantFromLastParent");
                                        }


                                        if (AllAncestorsExpanded(vrParentIndex))// sichtbar, wenn alle parents offen sind
                                        {
                                            if (!vrAddChildId && !vrShownRowsAdded)// bereits hinzugefügt?
                                            {
                                                vrShownRowIndexTmp.Add(rowIndex);
                                                MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);
                                                // Rows with an open parent get "ParentLvl n", where
                                                // n is ShownActualTopLevel. With an empty stack, the
                                                // Tag set above stays.
                                                if (vrParentIndex.Count > 0)
                                                {
                                                    vrRow.Tag = $"ParentLvl {ShownActualTopLevel}";
                                                }
                                                Logger.LogDebugExtended($"Add to ShownRowIndex Expanded");
                                            }
                                        }


                                        // A row becomes a parent only if the very next dataset row
                                        // names it as its parent. Otherwise, including for the
                                        // last row, HasChildren is set to false on the dataset row
                                        // itself, and later passes see that change.
                                        if (rtAllPowerResult.StarDataset.Rows[rowIndex].HasChildren)// save actual position as parent position
                                        {
                                            if (rtAllPowerResult.StarDataset.Rows.Length > rowIndex + 1)
                                            {
                                                string vrChildParentElementId = GetParentElementId(rtAllPowerResult.StarDataset.Rows[rowIndex + 1].MemIdTupel[0]);

                                                if (!string.IsNullOrEmpty(vrChildParentElementId) && vrChildParentElementId.Equals(vrRow.MemIdTupel[0]))
                                                {
                                                    vrParentIndex.Add(rowIndex); // save actual position as parent position
                                                    vrParentIds.Add(vrRow.MemIdTupel[0]);
                                                    Logger.LogDebugExtended($"Add to parentIndex HasChildren");
                                                }
                                                else
                                                {
                                                    rtAllPowerResult.StarDataset.Rows[rowIndex].HasChildren = false;
                                                }
                                            }
                                            else
                                            {
                                                rtAllPowerResult.StarDataset.Rows[rowIndex].HasChildren = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without HierarchyEx, every row that passes the hidden and
                                    // filter checks is shown in dataset order.
                                    Logger.LogDebugExtended($"rowIndex={rowIndex} caption={vrRow.Caption} Added");
                                    vrShownRowIndexTmp.Add(rowIndex);
                                    MaxRowHierarchyLevel = Math.Max(MaxRowHierarchyLevel, rtAllPowerResult.StarDataset.Rows[rowIndex].Level);
                                }
                            }
                            else
                            {
                                Logger.LogDebugExtended($"rowIndex={rowIndex} caption={vrRow.Caption} SKIPPED Hidden={vrRow.Hidden} Filtered={vrRow.Filtered}");
                            }                        
                        }
                    }

                    // The blocked-father warning is shown at most once per control, guarded by
                    // rtBlockedFatherMessage. With more than three rows, an ellipsis comes before
                    // the localized total; for example, five rows give three detail lines, "...",
                    // then the total 5. The dialog task is discarded, so the method goes on
                    // without waiting for its result.
                    if (rtBlockedFathersElementsCount > 0 && !rtBlockedFatherMessage )
                    {
                        if (rtBlockedFathersElementsCount > 3)
                        {
                            rtBlockedFathersElementsMsg += $"{Environment.NewLine}...{Environment.NewLine}{"Total".GetLocalized()}: {rtBlockedFathersElementsCount}";
                        }
                        else
                        {
                            rtBlockedFathersElementsMsg += $"{Environment.NewLine}{"Total".GetLocalized()}: {rtBlockedFathersElementsCount}";
                        }                        

                        string msg = $"{rtBlockedFathersMsg}{Environment.NewLine}{"BlockedFatherElement".GetLocalized()}: {rtBlockedFathersElementsMsg}";
                        Logger.Log(msg);
                        _ = _dialogService.ShowContentDialogWithResultAsync(msg, "Warning".GetLocalized(), "OK".GetLocalized(), string.Empty, 600, 250, false);

                        rtBlockedFatherMessage = true;

                        Logger.LogWarning(msg);
                    }

                    // HierarchyEx clears the stored sort column, so hierarchical tables are never
                    // sorted here. The cleared value stays in place after this call.
                    if (rtAllPowerResult.TableDef?.HierarchyEx ?? false)
                    {
                        rtSortRowsStarDatasetColNumber = 0;
                    }
                    // rtSortRowsStarDatasetColNumber is one-based, with 0 meaning unsorted.
                    // SortedDatasetIndexList reorders only the indexes of the shown rows.
                    if (rtSortRowsStarDatasetColNumber > 0)
                    {
                        Logger.LogDebug($"InitShownDatasetRowIndexesArrayAsync -> SortedDatasetIndexList rtSortRowsStarDatasetColNumber:{rtSortRowsStarDatasetColNumber}");
                        vrShownRowIndexTmp = SortedDatasetIndexList(vrShownRowIndexTmp);
                        Logger.LogDebug($"InitShownDatasetRowIndexesArrayAsync <- SortedDatasetIndexList");
                    }
                    // In data-field mode, a non-empty result adds exactly one grid row and leaves
                    // rtShownDatasetRowIndexes unchanged. Otherwise the array is replaced and one
                    // grid row is added per shown index. RowCount is increased rather than
                    // assigned, so any rows already in the model stay in front.
                    if ((rtAllPowerResult.TableDef?.ShowTableAsDataField ?? false) && vrShownRowIndexTmp.Count > 0)
                    {
                        //initArray if one row at least, because data Field will always show
                        CellGrid.Model.RowCount++;
                    }
                    else
                    {
                        rtShownDatasetRowIndexes = vrShownRowIndexTmp.ToArray();
                        CellGrid.Model.RowCount += rtShownDatasetRowIndexes.Length;
                    }
                    // Clears Handled on every element of the first row subset after each build.
                    if (rtAllPowerResult.TempDataSource?.RowSubsets?.Subsets[0].SubsetElements != null)
                    {
                        foreach (var aRowSubsetElement in rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
                        {
                            aRowSubsetElement.Handled = false;
                        }
                    }

                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
                // rtShownDatasetRowIndexes can still be null here if no call has reached the
                // assignment yet, for example in data-field mode or after an early exception.
                if (rtShownDatasetRowIndexes != null)
                {
                    Logger.LogDebug($"END InitShownDatasetRowIndexesArrayAsync DataSetRows={rtShownDatasetRowIndexes.Length} total RowCount={CellGrid.Model.RowCount}");
                }
                else
                {
                    Logger.LogDebug($"!!!! END InitShownDatasetRowIndexesArrayAsync DataSetRows= null total RowCount={CellGrid.Model.RowCount}");
                }
            }

            /// <summary>
            /// Returns true when any element of the first row subset has a two-part id
            /// "prefix.number" whose number equals the row's ElementNumID. This is the same test
            /// the top-level child check uses. Returns false when there is no subset element list.
            /// </summary>
            private bool isSubsetEntry(ColRowDefinition colRowDefinition)
            {
                if (rtAllPowerResult.TempDataSource?.RowSubsets?.Subsets[0].SubsetElements != null)
                {
                    foreach (var vrSE in rtAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements)
                    {
                        string[] vrResultR = vrSE.ElementId.Split('.');

                        if (vrResultR.Length == 2 && Convert.ToInt32(vrResultR[1]) == colRowDefinition.ElementNumID)//ist subsetElement
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            #endregion

            #region Sort - MouseHandler
            /// <summary>
            /// Sorts ascending by the column chosen in dataGrid_MouseDown. The stored column index
            /// is zero-based and the sort number one-based, so index 1 gives number 2.
            /// Refresh(true) is then called to apply the change.
            /// </summary>
            private void SortAscCol(object pmSender, RoutedEventArgs pmE)
            {
                Logger.LogDebug($"START TableViewControl SortAscCol SortCol={rtStarDatasetColIndex + 1}");
                rtSortRowsStarDatasetColNumber = rtStarDatasetColIndex + 1;
                rtSortRowsAscending = true;
                Refresh(true);
                Logger.LogDebug($"END TableViewControl SortAscCol");
            }

            /// <summary>
            /// Works like SortAscCol but with rtSortRowsAscending set to false, which the mouse
            /// handler reads as the descending state.
            /// </summary>
            private void SortDescCol(object pmSender, RoutedEventArgs pmE)
            {
                Logger.LogDebug($"START TableViewControl SortDescCol SortCol={rtStarDatasetColIndex + 1}");
                rtSortRowsStarDatasetColNumber = rtStarDatasetColIndex + 1;
                rtSortRowsAscending = false;
                Refresh(true);
                Logger.LogDebug($"END TableViewControl SortDescCol");
            }

            /// <summary>
            /// Number 0 switches sorting off, and the next header click starts the cycle again with
            /// a descending sort.
            /// </summary>
            private void SortOff(object pmSender, RoutedEventArgs pmE)
            {
                Logger.LogDebug($"START TableViewControl SortOff");
                rtSortRowsStarDatasetColNumber = 0;
                rtSortRowsAscending = false;
                Refresh(true);
                Logger.LogDebug($"END TableViewControl SortOff");
            }
            #endregion

            /// <summary>
            /// Hooks header-click sorting to the grid's PreviewMouseDown event. It also registers a
            /// "SortHeader" cell model drawn by GridCellSortHeaderRenderer, so cells of type
            /// "SortHeader" use that renderer.
            /// </summary>
            public void InitGridControlSortHelper()
            {
                //Sorting by mouseclick
                CellGrid.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(dataGrid_MouseDown);
                CellGrid.Model.CellModels.Add("SortHeader", new GridCellModel<GridCellSortHeaderRenderer>());
            }

            /// <summary>
            /// A left-button press on the last fixed header row, past column 0, cycles sorting for
            /// that column: unsorted to descending, descending to ascending, ascending to off. The
            /// cycle follows the stored state, not the column, so clicking a different column while
            /// one is sorted advances the state for the new column. The click is ignored for the
            /// right button, in preview mode, with no result, when ColumnSorting is off, or under
            /// ehHierarchieEx.
            /// </summary>
            private void dataGrid_MouseDown(object sender, MouseButtonEventArgs e)
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    return;
                }

                if (isPreview)
                {
                    return;
                }
                if (rtAllPowerResult == null)
                {
                    return;
                }
                if (rtAllPowerResult.TableDef?.ColumnSorting ?? false)
                {

                    PresTableDef presTableDef = rtAllPowerResult.TableDef;
                    if (presTableDef == null || presTableDef.Hierarchie != PresTableDef.EHierarchie.ehHierarchieEx)//don't play with sorting by mouse, if hierarchie active
                    {
                        // Maps the mouse position, taken relative to CellGrid, to the row and
                        // column of the cell under it.
                        RowColumnIndex rci = CellGrid.PointToCellRowColumnIndex(e.GetPosition(CellGrid));

                        if (rci.RowIndex == rtHeaderRowsCount - 1 && rci.ColumnIndex > 0) // rtHeaderRowsCount ist die Anzahl FIXED Rows (ohne dynamischen SpalteHeader, dabei sind rtHeaderRowsCount-1 wieder in der letzten freien = )
                        {
                            // Grid column 0 is the row header, which the dataset does not have, so
                            // the dataset index is the grid column minus 2. For example, grid
                            // column 3 becomes index 1 and sort number 2.
                            rtStarDatasetColIndex = rci.ColumnIndex - 1;

                            rtStarDatasetColIndex--; //we doesn't have RowHeader in StarDataset, by row start also with index 0, thats why 1 more

                            switch (rtSortRowsStarDatasetColNumber)
                            {
                                case 0:
                                    SortDescCol(null, null);
                                    break;
                                default:
                                    if (!rtSortRowsAscending)
                                    {
                                        SortAscCol(null, null);
                                    }
                                    else
                                    {
                                        SortOff(null, null);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Shows the hovered sparkline value as text on the sparkline's root panel, using one
            /// ContentPresenter shared by every sparkline in this control.
            /// </summary>
            private void OnSparklineMouseMove(object src, Syncfusion.UI.Xaml.Charts.SparklineMouseMoveEventArgs args)
            {
                Syncfusion.UI.Xaml.Charts.SfLineSparkline objSfSparkline2 = src as Syncfusion.UI.Xaml.Charts.SfLineSparkline;
                if (objSfSparkline2 != null)
                {
                    var vrItemsSource2 = objSfSparkline2.ItemsSource as System.Collections.ObjectModel.ObservableCollection<SparkLineModel>;
                    if (vrItemsSource2 != null)
                    {
                        // Moving to another panel removes every child of the old panel from index
                        // 1 upward, keeping the child at index 0. It also drops the presenter so
                        // that a new one is created on the new panel.
                        if (rtActiveSparklinePanel != null && rtActiveSparklinePanel != args.RootPanel)
                        {
                            //remove all dynamically added Children from ActiveSparklinePanel
                            for (int i = rtActiveSparklinePanel.Children.Count - 1; i > 0; i--)
                            {
                                rtActiveSparklinePanel.Children.RemoveAt(i);
                            }

                            //set new contentPresenter to null, thus it will be genrated when needed
                            rtContentPresenter = null;
                        }

                        rtActiveSparklinePanel = args.RootPanel;

                        // The presenter is created once per panel and added to it. It is styled
                        // black, size 10 and centred through TextBlock attached properties, which
                        // its text inherits.
                        if (rtContentPresenter == null)
                        {
                            //Create the new ContentPresenter
                            rtContentPresenter = new ContentPresenter();
                            rtActiveSparklinePanel.Children.Add(rtContentPresenter);
                            System.Windows.Controls.TextBlock.SetForeground(rtContentPresenter, new SolidColorBrush(System.Windows.Media.Colors.Black));
                            System.Windows.Controls.TextBlock.SetFontSize(rtContentPresenter, 10);
                            System.Windows.Controls.TextBlock.SetTextAlignment(rtContentPresenter, TextAlignment.Center);
                        }

                        // Y is formatted with two decimals using the app's number format. A result
                        // equal to "NaN" clears the text; this matches only when that format's NaN
                        // symbol is "NaN".
                        string txt = args.Value.Y.ToString("N2", LanguageHelper.NumberFormatInfo);

                        if (txt == "NaN")
                        {
                            rtContentPresenter.Content = "";
                        }
                        else
                        {
                            rtContentPresenter.Content = txt;
                        }

                        //Arrange the ContentPresenter to align with position of SfSparkline Point
                        if (args.OriginalSource is System.Windows.Controls.Grid grid)
                        {
                            // Positioning happens only when the event comes from a Grid. The
                            // margin is zeroed, and the presenter is arranged at the point's X and
                            // Y with its current actual size.
                            rtContentPresenter.Margin = new Thickness(0, 0, 0, 0);
                            rtContentPresenter.Arrange(new Rect(args.Value.X, args.Value.Y, rtContentPresenter.ActualWidth, rtContentPresenter.ActualHeight));
                        }
                    }
                }
            }
        }
    }
