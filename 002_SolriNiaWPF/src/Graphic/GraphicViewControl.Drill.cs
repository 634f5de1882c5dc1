/*
 * Handles drill-down on a chart in three ways: clicking a column, clicking a row, or moving a
 * slicer member onto an axis. Each path rewrites the subsets or slicers of the current result's
 * TempDataSource and passes it to rtQueryHelper.StartRecalc. The column and row drills build a
 * one-element subset for the clicked member and keep it in a field. When the result has a
 * MultiDocDef, they give that same subset to other charts in the document grid that allow synced
 * drill-down and show the same member. They then restore the document's selection and add a
 * history step. Every method logs and swallows its exceptions, so a failure part-way can leave
 * subsets changed without a finished recalculation.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalmeVo.WPF.PresentationBase;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Models;
using BelveRio.Helpers;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;

namespace SolriNia.WPF.Graphic;

/// <summary>
/// Interaction logic for GraphicViewControl.xaml
/// </summary>
public partial class GraphicViewControl : UserControl, IGraphicViewControl
{
    #region ProcColumnDrill
    /// <summary>
    /// provides Column Drill to Element
    /// </summary>
    /// <param name="pmRowColumnIndex">info from Syncfusion</param>
    /// <param name="pmDrillType">which kind of Column Drill</param>
    public async Task ProcColumnDrill(RowColumnIndex pmRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower pmDrillType)
    {
        // Everything below runs inside this try, so an exception at any step ends the drill. Steps
        // already taken, such as replaced subsets or charts already recalculated, are not undone.
        try
        {
            // A null result or data source counts as not using ultimate columns, so it does not
            // return here. A null result then fails at the Cols access below and lands in the
            // catch.
            if (!AllowDrillDown || (rtAllPowerResult?.TempDataSource?.UseUltimateCols ?? false))
            {
                return;
            }

            Logger.LogDebug("START GVC ProcColumnDrill");

            // The column index from the Syncfusion click is used directly as an index into
            // StarDataset.Cols.
            int lvOrigeColNo = pmRowColumnIndex.ColumnIndex;
            if (rtAllPowerResult.StarDataset.Cols != null)
            {
                // Out-of-range clicks are ignored without a log entry. For example, with 4
                // columns, indexes 0 to 3 drill, while -1 or 4 fall through to the END log.
                if (lvOrigeColNo > -1 && lvOrigeColNo < rtAllPowerResult.StarDataset.Cols.Length)
                {
                    // This is the same object as rtAllPowerResult.TempDataSource. The ColSubsets
                    // assignment below therefore changes the data source that StartRecalc
                    // receives.
                    StarDataSource lvStarDataSource = rtAllPowerResult.TempDataSource;

                    // create a cloneable ColSubset
                    DimId lcDimId = rtAllPowerResult.StarDataset.ColDimIDs[0]; // Columns
                    // Only the first column dimension is used. A multi-dimension column tuple
                    // drills on its first member alone.
                    StarDim lcStarDim = rtStarHelper.GetDimFromDimId(lcDimId, true);
                    // The dimension is replaced by what AssureMetaData returns before
                    // GetElementById is called on it.
                    lcStarDim = await rtStarHelper.AssureMetaData(lcStarDim);

                    // A null MemIdTupel yields null here, and the method skips the drill and
                    // history steps.
                    string lcElemMemID = rtAllPowerResult.StarDataset.Cols[lvOrigeColNo].MemIdTupel?[0];
                    if (lcElemMemID != null)
                    {
                        // The element is looked up in the dimension returned by AssureMetaData.
                        // Its Dim.DimId and ID fill the subset element.
                        StarElement lcElement = lcStarDim.GetElementById(lcElemMemID);
                        StarSubsetElement lcStarSubsetElement = new StarSubsetElement()
                        {
                            DimId = lcElement.Dim.DimId,
                            Element = lcElement,
                            ElementId = lcElement.ID,
                            SubsetElementSpec = EStarSubsetElementSpec.Itself
                        };
                        // The subset is stored in a field rather than a local so the sync loop
                        // below can add the very same instance to other charts.
                        rtStarDimSubsetForDrillDownCol = new StarDimSubset() { Dim = lcStarDim, DimId = lcDimId };
                        rtStarDimSubsetForDrillDownCol.SubsetElements.Add(lcStarSubsetElement);
                        // A new collection replaces any earlier column subsets. After this the
                        // data source holds exactly one column subset, the clicked element.
                        lvStarDataSource.ColSubsets = new StarDimSubsets();
                        lvStarDataSource.ColSubsets.Subsets.Add(rtStarDimSubsetForDrillDownCol);
                        // The recalculation is awaited before the document is marked unsaved and
                        // before any synced chart is touched.
                        await rtQueryHelper.StartRecalc(this, rtAllPowerResult, pmDrillType, rtAllPowerResult.TempDataSource, false, _isRuntimeModeOn);

                        // set Changes for Save
                        rtDocumentViewControl.UnsavedChanges = true;

                        // sync drill down?
                        if (rtResultViewControl.ActualAllPowerResult?.MultiDocDef != null)
                        {
                            // The selected view, result and instance ID are read before any other
                            // chart is recalculated and written back after the loop.
                            var lvOrigResultViewControl = rtResultViewControl;
                            var lvOrigActualApr         = rtDocumentViewControl.SelectedAllPowerResult;
                            var lvOrigActualInstanceId  = rtDocumentViewControl.ActualInstanceId;
                            // Document's GRID View anywhere has all other Results
                            if (rtDocumentViewControl.CtlResult.Content is Grid lvRootGrid)
                            {
                                // The sync loop runs only when the root grid has at least two
                                // children.
                                if (lvRootGrid.Children.Count > 1)
                                {
                                    foreach (var lvChild in lvRootGrid.Children)
                                    {
                                        // Children that are not result views, or whose content is
                                        // not a chart, are skipped.
                                        if (!(lvChild is IResultViewControl lvRvc)) continue;
                                        if (!(lvRvc.ContentViewControl is GraphicViewControl lvGraph)) continue;
                                        // The chart matching the captured instance ID is skipped,
                                        // since it was recalculated above.
                                        if (string.Equals(lvGraph.InstanceID, lvOrigActualInstanceId)) continue;
                                        // Target charts must allow drill-down and synced
                                        // drill-down in their own GraphDef. They must also not use
                                        // ultimate columns.
                                        if (!lvGraph.ActualAllPowerResult.GraphDef.AllowDrillDown) continue;
                                        if (!lvGraph.ActualAllPowerResult.GraphDef.SyncDrillDown) continue;
                                        if (lvGraph.ActualAllPowerResult?.TempDataSource?.UseUltimateCols ?? false) continue;

                                        // Sync goes only for same element
                                        StarDataSource lvGraphDataSource = lvGraph.ActualAllPowerResult.TempDataSource;
                                        // lcSameMemID stays null unless a column of the target
                                        // chart has the clicked member ID as the first entry of
                                        // its tuple.
                                        string lcSameMemID = null;
                                        foreach (ColRowDefinition lvCRDef in lvGraph.ActualAllPowerResult.StarDataset.Cols)
                                        {
                                            // The first tuple entry of every column is compared.
                                            // The loop stops at the first match.
                                            if (lvCRDef.MemIdTupel[0].Equals(lcElemMemID))
                                            {
                                                lcSameMemID = lcElemMemID;
                                                break;
                                            }
                                        }

                                        // Charts that do not show the clicked member keep their
                                        // column subsets unchanged.
                                        if (lcSameMemID == null) continue;

                                        // The target's column subsets are replaced by a new
                                        // collection holding the shared subset instance stored
                                        // above.
                                        lvGraphDataSource.ColSubsets = new StarDimSubsets();
                                        lvGraphDataSource.ColSubsets.Subsets.Add(rtStarDimSubsetForDrillDownCol);

                                        // Each synced chart is recalculated with its own result
                                        // and data source. Each call is awaited before the next
                                        // chart is checked.
                                        await rtQueryHelper.StartRecalc(lvGraph, lvGraph.ActualAllPowerResult, pmDrillType, lvGraph.ActualAllPowerResult.TempDataSource, false, _isRuntimeModeOn);
                                    }
                                }
                            }

                            // re-activate View & Selection
                            rtDocumentViewControl.SelectedResultViewControl = lvOrigResultViewControl;
                            // The captured result and instance ID are passed back so the selection
                            // matches the state before the loop.
                            rtDocumentViewControl.SetSelectedAllPowerResult(lvOrigActualApr, lvOrigActualInstanceId);

                            // The accordion is initialised on whatever content the restored
                            // selection holds, when that content is a chart.
                            if (rtDocumentViewControl.SelectedResultViewControl.ContentViewControl is IGraphicViewControl lvVc)
                            {
                                lvVc.GraphToolBoxInitAccordion();
                            }
                        }

                        // AddHistoryForGraphDrillDown
                        IStarObj lvStarObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                        // Without a document object no history entry is added, but the drill and
                        // the unsaved flag stay in effect.
                        if (lvStarObj != null)
                        {
                            // The drilled TempDataSource is set on the object before AddHistory,
                            // so the call receives the object with the new subsets.
                            lvStarObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource;
                            StarNavigationUtilities.AddHistory(lvStarObj, pmDrillType);
                            // The history buttons are refreshed after the entry is added.
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }
                }
            }
            else
            {
                // This is reached only when StarDataset.Cols is null. An out-of-range index does
                // not log here.
                Logger.LogDebug("!!! GraphicViewControl ProcColumnDrill StarDataset.Cols = null");
            }

            Logger.LogDebug("END GVC ProcColumnDrill");
        }
        catch (Exception e)
        {
            // The exception is logged and not rethrown, so the returned Task completes normally
            // and callers cannot tell the drill failed.
            Logger.Log(e);
        }
    }

    #endregion ProcColumnDrill

    #region ProcRowDrill
    /// <summary>
    /// provides Row Drill to Element
    /// </summary>
    /// <param name="pmRowColumnIndex">info from Syncfusion</param>
    /// <param name="pmDrillType">type of Row Drill</param>
    public async Task ProcRowDrill(RowColumnIndex pmRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower pmDrillType)
    {
        // This mirrors ProcColumnDrill, using Rows, RowDimIDs, RowSubsets and UseUltimateRows. A
        // difference is that the chart's behaviours are cleared before the recalculation.
        try
        {
            // A null result or data source does not return here. The Rows access below then throws
            // into the catch.
            if (!AllowDrillDown || (rtAllPowerResult?.TempDataSource?.UseUltimateRows ?? false))
            {
                return;
            }

            Logger.LogDebug("START GVC ProcRowDrill");

            // The row index from the Syncfusion click is used directly as an index into
            // StarDataset.Rows.
            int lvOrigeRowNo = pmRowColumnIndex.RowIndex;
            if (rtAllPowerResult.StarDataset.Rows != null)
            {
                // For example, with 3 rows, indexes 0 to 2 drill, while any other index skips
                // straight to the END log.
                if (lvOrigeRowNo > -1 && lvOrigeRowNo < rtAllPowerResult.StarDataset.Rows.Length)
                {
                    StarDataSource lvStarDataSource = rtAllPowerResult.TempDataSource;
                    // Only the first row dimension is used for the drill subset.
                    DimId          lcDimId          = rtAllPowerResult.StarDataset.RowDimIDs[0]; // Rows
                    StarDim        lcStarDim        = rtStarHelper.GetDimFromDimId(lcDimId, true);
                    lcStarDim = await rtStarHelper.AssureMetaData(lcStarDim);

                    // create a cloneable RowSubset
                    string lcElemMemID = rtAllPowerResult.StarDataset.Rows[lvOrigeRowNo].MemIdTupel?[0];
                    // A null tuple skips the drill, the sync and the history entry.
                    if (lcElemMemID != null)
                    {
                        StarElement lcElement = lcStarDim.GetElementById(lcElemMemID);
                        StarSubsetElement lcStarSubsetElement = new StarSubsetElement()
                        {
                            DimId = lcElement.Dim.DimId,
                            Element = lcElement,
                            ElementId = lcElement.ID,
                            SubsetElementSpec = EStarSubsetElementSpec.Itself
                        };
                        // The field keeps the subset so the sync loop can hand the same instance
                        // to other charts.
                        rtStarDimSubsetForDrillDownRow = new StarDimSubset() { Dim = lcStarDim, DimId = lcDimId };
                        rtStarDimSubsetForDrillDownRow.SubsetElements.Add(lcStarSubsetElement);
                        // The earlier row subsets are discarded. Only the clicked row element
                        // remains.
                        lvStarDataSource.RowSubsets = new StarDimSubsets();
                        lvStarDataSource.RowSubsets.Subsets.Add(rtStarDimSubsetForDrillDownRow);
                        // This subset instance is also handed to every synced chart below, so they
                        // share it. Behaviours such as zooming are removed before the drill.
                        rtChart.Behaviors.Clear();
                        // The recalculation is awaited before the unsaved flag is set and before
                        // other charts are synced.
                        await rtQueryHelper.StartRecalc(this, rtAllPowerResult, pmDrillType, rtAllPowerResult.TempDataSource, false, _isRuntimeModeOn);

                        // set Changes for Save
                        rtDocumentViewControl.UnsavedChanges = true;

                        // sync drill down?
                        if (rtResultViewControl.ActualAllPowerResult?.MultiDocDef != null)
                        {
                            // The selected view, result and instance ID are captured so they can
                            // be restored after other charts are recalculated.
                            var lvOrigResultViewControl = rtResultViewControl;
                            var lvOrigActualApr         = rtDocumentViewControl.SelectedAllPowerResult;
                            var lvOrigActualInstanceId  = rtDocumentViewControl.ActualInstanceId;

                            // Document's GRID View anywhere has all other Results
                            if (rtDocumentViewControl.CtlResult.Content is Grid lvRootGrid)
                            {
                                // With fewer than two grid children nothing is synced.
                                if (lvRootGrid.Children.Count > 1)
                                {
                                    foreach (var lvChild in lvRootGrid.Children)
                                    {
                                        if (!(lvChild is IResultViewControl lvRvc)) continue;
                                        if (!(lvRvc.ContentViewControl is GraphicViewControl lvGraph)) continue;
                                        // The chart matching the captured instance ID is skipped.
                                        if (string.Equals(lvGraph.InstanceID, lvOrigActualInstanceId)) continue;
                                        if (!lvGraph.ActualAllPowerResult.GraphDef.AllowDrillDown) continue;
                                        if (!lvGraph.ActualAllPowerResult.GraphDef.SyncDrillDown) continue;
                                        // Targets using ultimate rows are not synced.
                                        if (lvGraph.ActualAllPowerResult?.TempDataSource?.UseUltimateRows ?? false) continue;

                                        // Sync goes only for same element
                                        StarDataSource lvGraphDataSource = lvGraph.ActualAllPowerResult.TempDataSource;
                                        string lcSameMemID = null;
                                        foreach (ColRowDefinition lvCRDef in lvGraph.ActualAllPowerResult.StarDataset.Rows)
                                        {
                                            // Only the first entry of each target row's tuple is
                                            // compared with the clicked member ID.
                                            if (lvCRDef.MemIdTupel[0].Equals(lcElemMemID))
                                            {
                                                lcSameMemID = lcElemMemID;
                                                break;
                                            }
                                        }

                                        // Charts without a matching row keep their row subsets.
                                        if (lcSameMemID == null) continue;

                                        // The target receives a fresh collection holding the
                                        // shared subset.
                                        lvGraphDataSource.RowSubsets = new StarDimSubsets();
                                        lvGraphDataSource.RowSubsets.Subsets.Add(rtStarDimSubsetForDrillDownRow);

                                        // The synced charts are recalculated one after another in
                                        // grid child order.
                                        await rtQueryHelper.StartRecalc(lvGraph, lvGraph.ActualAllPowerResult, pmDrillType, lvGraph.ActualAllPowerResult.TempDataSource, false, _isRuntimeModeOn);
                                    }
                                }
                            }

                            // re-activate View & Selection
                            rtDocumentViewControl.SelectedResultViewControl = lvOrigResultViewControl;
                            // The captured selection is set back after all synced recalculations.
                            rtDocumentViewControl.SetSelectedAllPowerResult(lvOrigActualApr, lvOrigActualInstanceId);

                            if (rtDocumentViewControl.SelectedResultViewControl.ContentViewControl is IGraphicViewControl lvVc)
                            {
                                lvVc.GraphToolBoxInitAccordion();
                            }
                        }

                        // AddHistoryForGraphDrillDown
                        IStarObj lvStarObj = rtDocumentViewControl.GetStarObjectForDocument(true);
                        // The history entry is added only when a document object is returned.
                        if (lvStarObj != null)
                        {
                            // The data source is set before AddHistory so the call sees the
                            // drilled subsets.
                            lvStarObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource;
                            StarNavigationUtilities.AddHistory(lvStarObj, pmDrillType);
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }
                }
            }
            else
            {
                // This is reached only when StarDataset.Rows is null.
                Logger.LogDebug("!!! GraphicViewControl ProcColumnDrill StarDataset.Cols = null");
            }

            Logger.LogDebug("END GVC ProcRowDrill");
        }
        catch (Exception lvEx)
        {
            // The exception is logged and swallowed, and the Task still completes normally.
            Logger.Log(lvEx);
        }
    }

    #endregion ProcRowDrill

    #region ProcDrillForSlicerMemberToAxis
    /// <summary>
    /// provides Drill for Slicer Tree switching Slicer Element to an Axis
    /// </summary>
    /// <param name="pmDestElement">new Slicer at Axis</param>
    /// <param name="pmSlicerElement">Slicer to switch (recalculate this as Column Subset</param>
    /// <param name="pmIsCol">true if is to put to Columns (false = Rows)</param>
    public async Task ProcDrillForSlicerMemberToAxis(StarElement pmDestElement, StarElement pmSlicerElement, bool pmIsCol)
    {
        // Only pmDestElement is checked for null. A null pmSlicerElement throws at its ID access
        // and is logged by the catch.
        try
        {
            // slicer isn't null
            if (pmDestElement != null)
            {
                //  dependeded DataSource for Query isn't TempDataSource
                string[] lcElementIdParts = pmSlicerElement.ID.Split('.');       
                // When the slicer element has no Dim, a DimId is built from its ViewId and the
                // text before the first '.' of its ID. For example, an ID of "A.B" gives MasterId
                // "A".
                StarSubsetElement lcStarSubsetElement = new StarSubsetElement()
                {
                    Element   = pmSlicerElement,
                    ElementId = pmSlicerElement.ID,
                    DimId     = pmSlicerElement.Dim != null ? pmSlicerElement.Dim.DimId : new DimId()
                                                                                          {
                                                                                              MasterId = lcElementIdParts[0],
                                                                                              ViewId   = pmSlicerElement.ViewId
                                                                                          }
                };

                // Row placement keeps EDrillDownSlicer. Column placement switches to the ultimate
                // variant below.
                RecalcStarAllPower.ERecalcStarAllPower lcDrillType = RecalcStarAllPower.ERecalcStarAllPower.EDrillDownSlicer;
                if (pmIsCol)
                {
                    lcDrillType = RecalcStarAllPower.ERecalcStarAllPower.EDrillDownSlicerUltimate;

                    // The existing collection is emptied in place. This assumes ColSubsets is not
                    // null.
                    rtAllPowerResult.TempDataSource.ColSubsets.Subsets.Clear();

                    // ReRun with pmElement as Cols-AAT
                    StarDimSubset lvColDimSubset = new StarDimSubset();
                    // Without a Dim, this code does not set the subset's DimId. Only the subset
                    // element carries the fallback DimId built above.
                    if (pmSlicerElement.Dim != null)
                    {
                        lvColDimSubset.DimId = pmSlicerElement.Dim.DimId;
                        // The slicer element's ViewId is written onto the subset's DimId after it
                        // is taken from the dimension.
                        lvColDimSubset.DimId.ViewId = pmSlicerElement.ViewId;
                    }
                    lvColDimSubset.SubsetElements.Add(lcStarSubsetElement);
                    // After this the column axis holds exactly one subset, containing the former
                    // slicer element.
                    rtAllPowerResult.TempDataSource.ColSubsets.Subsets.Add(lvColDimSubset);
                }
                else
                {
                    // The existing row subsets are emptied in place before the single new one is
                    // added.
                    rtAllPowerResult.TempDataSource.RowSubsets.Subsets.Clear();

                    StarDimSubset lvRowDimSubset = new StarDimSubset();
                    if (pmSlicerElement.Dim != null)
                    {
                        lvRowDimSubset.DimId = pmSlicerElement.Dim.DimId;
                        // The ViewId comes from the slicer element, as in the column branch.
                        lvRowDimSubset.DimId.ViewId = pmSlicerElement.ViewId;
                    }                    
                    lvRowDimSubset.SubsetElements.Add(lcStarSubsetElement);
                    rtAllPowerResult.TempDataSource.RowSubsets.Subsets.Add(lvRowDimSubset);
                }

                // rebuild Slicers Collection with changed slicer element
                int lvInt = 0;
                // Only the first slicer with the same TempSmallDimID as pmSlicerElement is
                // replaced by pmDestElement. Null entries are skipped. If nothing matches, the
                // slicers stay unchanged. For example, with slicers [X in dim1, Y in dim2] and a
                // dim2 slicer element, index 1 is replaced.
                foreach (StarElement lvElement in rtAllPowerResult.TempDataSource.Slicers)
                {
                    // Can be exchanged members always only from same TempSmallDimID
                    if (lvElement?.TempSmallDimID.Equals(pmSlicerElement.TempSmallDimID) ?? false)
                    {
                        rtAllPowerResult.TempDataSource.Slicers[lvInt] = pmDestElement;
                        break;
                    }

                    lvInt++;
                }

                // Unlike the column and row drills, the last argument is false here rather than
                // _isRuntimeModeOn.
                await rtQueryHelper.StartRecalc(this, rtAllPowerResult, lcDrillType, rtAllPowerResult.TempDataSource, false, false);

                // set Changes for Save
                rtDocumentViewControl.AddHistoryForMoveSlicerMemToAxis(rtResultViewControl.ActualAllPowerResult);
            }
        }
        catch (Exception e)
        {
            // Any failure is logged and swallowed, so subsets cleared above may stay cleared
            // without a recalculation.
            Logger.Log(e);
        }
    }

    #endregion ProcDrillForSlicerMemberToAxis
}
