/*
 * Builds the row-header model of a hierarchical table row: a caption, two visibility strings
 * ("Visible" or "Collapsed") for the expand and collapse buttons, and an indentation width. The
 * header constructor only stores the values it is given. The filling constructor reads one row
 * from the table control's result dataset and checks the next row and the subset or ultimate-row
 * definitions to decide whether the row can expand. It then derives the indentation from the row's
 * level. Along the way it writes shared state: the top levels when the row's Index is 0,
 * TableHasExpander, and the Handled flag of subset elements, so results depend on which rows were
 * built before.
 */
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using PrinoVia.Helpers;
using System;
using System.Linq;

namespace SolriNia.WPF.Table
{
    public class HierarchyExpanderModel
    {
        #region backing fields
        private string elementCaption;
        private string visibilityExpand;
        private string visibilityCollapse;
        /// <summary>
        /// Indentation in the same units as identationWidth. It stays 0 for the header and for rows
        /// without members.
        /// </summary>
        private int widthLevelPlaceholder;
        /// <summary>
        /// Width of one hierarchy level step. It is 15 for data rows and left at 0 by the header
        /// constructor.
        /// </summary>
        private int identationWidth;
        private ColRowDefinition colRowDefinition;
        /// <summary>
        /// Set only by the filling constructor; GetNextShownColRowDef reads from it.
        /// </summary>
        private TableViewControl rtTableViewControl;
        #endregion

        #region property get/set
        public string ElementCaption { get { return this.elementCaption; } }
        public string VisibilityExpand { get { return this.visibilityExpand; } }
        public string VisibilityCollapse { get { return this.visibilityCollapse; } }
        public int WidthLevelPlaceholder { get { return this.widthLevelPlaceholder; } }
        public int IdentationWidth { get { return this.identationWidth; } }
        public ColRowDefinition ColRowDefinition { get { return this.colRowDefinition; } }
        #endregion

        #region constructors
        /// <summary>
        /// Header constructor: no row definition, table control or indentation step is set, so
        /// ColRowDefinition stays null and both widths are 0.
        /// </summary>
        public HierarchyExpanderModel(string caption, string _visibilityExpand, string _visibilityCollapse)
        {
            // constructor for header
            this.elementCaption = caption;
            this.visibilityExpand = _visibilityExpand;
            this.visibilityCollapse = _visibilityCollapse;
            this.widthLevelPlaceholder = 0;
        }

        #region GetNextShownColRowDef
        /// <summary>
        /// Finds rowIndex in the table's ShownDatasetRowIndexes and returns the dataset row of the
        /// entry after it. For example, indexes [0, 3, 7] and rowIndex 3 give Rows[7]. It returns
        /// null when rowIndex is not shown or is the last shown entry.
        /// </summary>
        private ColRowDefinition GetNextShownColRowDef(int rowIndex)
        {
            for (int i = 0; i < this.rtTableViewControl.ShownDatasetRowIndexes.Length; i++)
            {
                if (this.rtTableViewControl.ShownDatasetRowIndexes[i] == rowIndex)
                {
                    if (i >= this.rtTableViewControl.ShownDatasetRowIndexes.Length - 1)
                    {
                        break;
                    }
                    else
                    {
                        int lastIndex = this.rtTableViewControl.ShownDatasetRowIndexes[i + 1];
                        return this.rtTableViewControl.ActualAllPowerResult.StarDataset.Rows[lastIndex];
                    }
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// The row is taken from Rows by pmOlapArrayRowIndex. RowsExpanded and the top-level check
        /// use the row's own Index property instead.
        /// </summary>
        public HierarchyExpanderModel(TableViewControl pmTableViewControl, int pmOlapArrayRowIndex, PresTableDef pmTableDef)
        {
            // constructor for filling up

            this.identationWidth = 15;

            this.rtTableViewControl = pmTableViewControl;

            this.colRowDefinition = this.rtTableViewControl.ActualAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex];
            bool lcHardStop = false;
            ColRowDefinition lcNextColRowDefinition = null;
            
            // The following row is needed to test whether this row's children really follow it.
            // For example, with 5 rows, index 4 has no next row, so it is a hard stop and gets no
            // buttons.
            if (rtTableViewControl.ActualAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex + 1)
            {
                lcNextColRowDefinition = this.rtTableViewControl.ActualAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex + 1];
            }
            else
            {
                // harter stop
                lcHardStop = true;
            }

            // Only the row whose Index is 0 sets the top levels. Rows built before it measure
            // their indentation against whatever ShownTopLevel held.
            if (this.colRowDefinition.Index == 0)
            {
                // set top level
                this.rtTableViewControl.ShownTopLevel = this.colRowDefinition.Level;
                this.rtTableViewControl.ShownActualTopLevel = this.colRowDefinition.Level;
            }

            // lcHasIncorrectNode hides both buttons; lcIgnoredBySort stops the level from driving
            // the standard indentation.
            bool lcHasIncorrectNode = false;            
            bool lcIgnoredBySort = false;            
            bool lcIgnorableUltimate_V2_CALTADOR = false;
            int lcIdentationAdditionalWidth = 0;
            // With an empty MemIdTupel this whole block is skipped: the caption and visibility
            // strings stay null and the indentation stays 0.
            if (this.colRowDefinition.MemIdTupel.Count > 0)
            {
                string lcElementId = this.colRowDefinition.MemIdTupel[0];

                // With ultimate rows, only the first entry whose ElementId equals the row's first
                // member id is considered. An Ultimate entry blocks expanding, and below level 0
                // it also drops the level-based indentation.
                if (this.rtTableViewControl.ActualAllPowerResult.TempDataSource.UseUltimateRows)
                {
                    foreach (StarUltimateColRow lcUltimateColRow in this.rtTableViewControl.ActualAllPowerResult.TempDataSource.UltimateRows.Items)
                    {
                        if (String.Equals(lcUltimateColRow.ElementId, lcElementId))
                        {
                            if (lcUltimateColRow.StarSubsetType == EStarSubsetElementSpec.Ultimate)
                            {
                                lcHasIncorrectNode = true;
                                if (this.colRowDefinition.Level > 0)
                                {
                                    // we have to force blocked collapse/expand
                                    lcIgnoredBySort = true;
                                }
                            }
                            else
                            {
                                // assumptions are bad
                                lcIgnorableUltimate_V2_CALTADOR = false;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // collaps/expand without st-tree-control
                    if (this.colRowDefinition.HasChildren)
                    {
                        // check if rowset-subset refers only to one member
                        if (this.rtTableViewControl.ActualAllPowerResult.TempDataSource.RowSubsets.Subsets.Count == 1)
                        {
                            // Under exactly one row subset, a matching Ultimate subset element not
                            // yet Handled blocks expanding. It is marked Handled, so a later row
                            // with the same element id is not blocked by it again.
                            bool lcXHasIncorrectNode = false;
                            for (int i = 0; i < this.rtTableViewControl.ActualAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements.Count; i++)
                            {
                                StarSubsetElement lcSSE = this.rtTableViewControl.ActualAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements[i];
                                if (lcElementId.Equals(lcSSE.ElementId))
                                {
                                    if (lcSSE.SubsetElementSpec == EStarSubsetElementSpec.Ultimate && !lcSSE.Handled)
                                    {
                                        lcHasIncorrectNode = true;
                                        lcIgnoredBySort = true;

                                        lcSSE.Handled = true;
                                        lcXHasIncorrectNode = true;
                                        break;
                                    }
                                }
                            }

                            // Otherwise the row may expand only if the next dataset row is a
                            // direct child: one level deeper, with an element whose ParentID in
                            // the subset's dimension equals this element id. For example, a level
                            // 2 row followed by another level 2 row gets no buttons. A missing
                            // next row hides the buttons but keeps the level-based indentation.
                            if (!lcXHasIncorrectNode)
                            {
                                // Any exception from the dimension lookup is logged at debug level
                                // and leaves the flags as set so far, so the row keeps its
                                // buttons.
                                try
                                {
                                    if (lcNextColRowDefinition == null)
                                    {
                                       lcHasIncorrectNode = true;
                                    }
                                    else if (lcNextColRowDefinition.Level != this.colRowDefinition.Level + 1)
                                    {
                                        lcHasIncorrectNode = true;
                                        lcIgnoredBySort = true;
                                    }
                                    else if (!string.Equals(this.rtTableViewControl.StarHelper.GetDimFromDimId(this.rtTableViewControl.ActualAllPowerResult.TempDataSource.RowSubsets.Subsets[0].DimId, true)
                                        .GetElementById(lcNextColRowDefinition.MemIdTupel[0]).ParentID, lcElementId))
                                    {
                                        lcHasIncorrectNode = true;
                                        lcIgnoredBySort = true;
                                    }
                                }
                                catch (Exception) { Logger.LogDebug("!!! HierarchyExpanderModel exception !!!"); }
                            }
                        }
                    }
                    else
                    {
                        // For a row without children under a single row subset, the level is
                        // ignored when every subset element is Ultimate. This also holds for an
                        // empty element list.
                        if (this.rtTableViewControl.ActualAllPowerResult.TempDataSource.RowSubsets.Subsets.Count == 1)
                        {
                            bool lcRelevant = true;
                            for (int i = 0; i < this.rtTableViewControl.ActualAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements.Count; i++)
                            {
                                StarSubsetElement lcSSE = this.rtTableViewControl.ActualAllPowerResult.TempDataSource.RowSubsets.Subsets[0].SubsetElements[i];
                                if (lcSSE.SubsetElementSpec != EStarSubsetElementSpec.Ultimate)
                                {
                                    lcRelevant = false;
                                    break;
                                }
                            }
                            if (lcRelevant)
                            {
                                lcIgnoredBySort = true;
                            }
                        }
                    }
                }

                #region widthTranslation
                // The row's own Index, used to read its expanded state.
                int lcIndex = this.colRowDefinition.Index;
                if (lcHardStop || lcHasIncorrectNode)
                {
                    this.visibilityExpand = this.visibilityCollapse = "Collapsed";
                }
                else
                {
                    // When RowsExpanded is null, an expandable row still shows no buttons.
                    // Otherwise exactly one button is visible: RowsExpanded[lcIndex] true makes
                    // collapse "Visible" and expand "Collapsed".
                    if (this.colRowDefinition.HasChildren && this.rtTableViewControl.ActualAllPowerResult.TableDef.RowsExpanded != null)
                    {
                        // not ultimate => consider children
                        this.visibilityExpand = this.rtTableViewControl.ActualAllPowerResult.TableDef.RowsExpanded[lcIndex] ? "Collapsed" : "Visible";
                        this.visibilityCollapse = this.rtTableViewControl.ActualAllPowerResult.TableDef.RowsExpanded[lcIndex] ? "Visible" : "Collapsed";
                    }
                    else
                    {
                        // has no children at all
                        this.visibilityCollapse = this.visibilityExpand = "Collapsed";
                    }
                }

                // TableHasExpander is only ever set to true here and never reset, so it reflects
                // every row built so far.
                bool lcHasExpander = false;
                if (this.visibilityExpand == "Visible" || this.visibilityCollapse == "Visible")
                {
                    // if this table has at least one expandable row, all other rows need a little bit width (identation)
                    this.rtTableViewControl.TableHasExpander = true;
                    lcHasExpander = true;
                }

                // Tags starting with "ParentLvl" indent relative to a given or top level, and
                // bypass the ignore-level rules below.
                if (this.colRowDefinition?.Tag != null && (this.colRowDefinition?.Tag as string).StartsWith("ParentLvl"))
                {
                    // always use relative level!!
                    // e.g. result row
                    if (this.rtTableViewControl.UseActualTopLevel)
                    {
                        // The tag must split on spaces into exactly two parts, the second an
                        // integer level. For example, "ParentLvl 2" on a level 3 row gives (3 - 2)
                        // * 15 = 15. Any other part count leaves the width at 0, and a non-numeric
                        // second part makes Convert.ToInt32 throw out of the constructor.
                        string[] lcCaptionWeights = (this.colRowDefinition.Tag as string).Split(' ');
                        if (lcCaptionWeights.Length == 2)
                        {
                            lcIdentationAdditionalWidth = (this.colRowDefinition.Level - Convert.ToInt32(lcCaptionWeights[1])) * this.identationWidth;
                        }
                    }
                    else
                    {
                        // For example, level 4 with ShownTopLevel 1 gives (4 - 1) * 15 = 45.
                        lcIdentationAdditionalWidth = (this.colRowDefinition.Level - this.rtTableViewControl.ShownTopLevel) * this.identationWidth;
                    }
                    // A row without its own button gets one extra step when
                    // HierarchyIdentChildNodes is set, so the 15 from "ParentLvl 2" becomes 30.
                    if (!lcHasExpander && this.rtTableViewControl.ActualAllPowerResult.TableDef.HierarchyIdentChildNodes)
                    {
                        lcIdentationAdditionalWidth += this.identationWidth;
                    }
                    // A row above its reference level would otherwise get a negative width.
                    if (lcIdentationAdditionalWidth < 0)
                    {
                        lcIdentationAdditionalWidth = 0;
                    }
                }
                else 
                {
                    // standard caption
                    bool lcIgnoreLevel = this.colRowDefinition?.Tag != null && (this.colRowDefinition?.Tag as string).Contains("IgnoreLevel");
                    // For example, level 3 with ShownTopLevel 1 gives (3 - 1) * 15 = 30; a row
                    // above the top level is clamped to 0.
                    if (!lcIgnoredBySort && !lcIgnoreLevel)
                    {
                        lcIdentationAdditionalWidth = (this.colRowDefinition.Level - this.rtTableViewControl.ShownTopLevel) * this.identationWidth;
                        if (lcIdentationAdditionalWidth < 0)
                        {
                            lcIdentationAdditionalWidth = 0;
                        }
                    }
                    else
                    {
                        // ignore the level completely
                        if (this.rtTableViewControl.V2_CALTADOR)
                        {
                            // lcIgnorableUltimate_V2_CALTADOR is never true here, so under
                            // V2_CALTADOR this check always passes.
                            if (this.rtTableViewControl.TableHasExpander || !lcIgnorableUltimate_V2_CALTADOR)
                            {
                                // Under V2_CALTADOR, a row whose level is ignored gets exactly one
                                // step only when it has no button and its tag contains
                                // "IgnoreLevelIdentation"; every other such row keeps width 0.
                                // Such a tag also contains "IgnoreLevel", so outside the ParentLvl
                                // case it always leads into this else branch.
                                if (!lcHasExpander)
                                {
                                    if (this.colRowDefinition?.Tag != null)
                                    {
                                        if ((this.colRowDefinition?.Tag as string).Contains("IgnoreLevelIdentation"))
                                        {
                                            lcIdentationAdditionalWidth = this.identationWidth;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                // The caption text comes from the table control and the table definition, after
                // all width decisions are made.
                string lcCaption = this.rtTableViewControl.GetCaption(this.colRowDefinition, pmTableDef);



                // initialize properties
                this.elementCaption = lcCaption;
                this.widthLevelPlaceholder = lcIdentationAdditionalWidth;
            }
        }
        #endregion
        #region ToString
        /// <summary>
        /// Controls that show the model as plain text display its caption, which is null when the
        /// row had no members.
        /// </summary>
        public override string ToString()
        {
            return this.ElementCaption;
        }
        #endregion

    }
}
