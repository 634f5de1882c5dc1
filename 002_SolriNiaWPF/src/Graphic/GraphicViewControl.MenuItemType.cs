using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.ScrollAxis;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;

namespace SolriNia.WPF.Graphic
{
    /// <summary>
    /// Interaktionslogik für GraphicView.xaml
    /// </summary>
    public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl, IViewControl, VelnoNia.CtrlInterfaces.ITreeNavigator
    {
        private enum EMenuItemType
        {
            DrillUpRow,
            DrillUpCol,
            DrillDownRow,
            DrillDownCol,
            Recalculate,
            Options,
            RowSubset,
            ColSubset,
            HideShowDataLabelForRow,
            HideShowAllDataLabels,
            CallAdhoc,
            DeviantChartTypeForSingleRow,
            Comment,
            ResetZooming,
            HideShowDataForRow,
            SavedRowSubset,
            SavedColSubset,
            ShowTablePopup,
        }

        // second copy of GraphicViewControl.ProcRowDrill: the copy in GraphicViewControl.Drill.cs is kept
#if SECOND_COPY
        /// <summary>
        /// Narrows the row dimension to the member on the clicked row and recalculates this chart,
        /// then any linked charts in a multi-chart document, then records history. Any exception is
        /// logged and swallowed, and IsBusy is set back to false.
        /// </summary>
        private async Task ProcRowDrill(RowColumnIndex pmRowColumnIndex, CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower pmDrillType)
        {
            try
            {
                // Behaviours such as zooming are removed before the drill, so they have to be
                // added again elsewhere if the chart should keep them.
                this.rtChart.Behaviors.Clear();
                // Nothing happens when drilling is off or when the temp data source uses ultimate
                // rows.
                if (this.AllowDrillDown && this.rtAllPowerResult?.TempDataSource?.UseUltimateRows != true)
                {
                    Logger.LogDebug("START GraphicViewControl ProcRowDrill guid = " + Guid);
                    var lcRow = pmRowColumnIndex.RowIndex;
                    if (rtAllPowerResult.StarDataset?.Rows == null)
                    {
                        Logger.LogDebug("!!! GraphicViewControl ProcRowDrill StarDataset.Rows = null");
                    }
                    else if (rtAllPowerResult.StarDataset.Rows.Length == 1 && !rtAllPowerResult.StarDataset.Rows[0].HasChildren
                        && pmDrillType == CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower.DrillDownRow1)
                    {
                        return;
                    }
                    else
                    {
                        // A caption starting with "***" turns the request into a row subset drill,
                        // whatever drill type was passed in.
                        if (lcRow < rtAllPowerResult.StarDataset.Rows.Length && rtAllPowerResult.StarDataset.Rows[lcRow].Caption.StartsWith("***"))
                        {
                            pmDrillType = CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower.DrillRowSubset;
                        }

                        // The row index must fall inside the dataset, because it is used to index
                        // Rows below.
                        if (lcRow > -1 && lcRow < rtAllPowerResult.StarDataset.Rows.Length)
                        {
                            rtDocumentViewControl.IsBusy = true;

                            StarDataSource lcStarDataSource = rtAllPowerResult.TempDataSource;
                            // Only the first row dimension is drilled, so the slice is also taken
                            // from the first entry of the member tuple.
                            var lcRealRowDimId = rtAllPowerResult.StarDataset.RowDimIDs[0];
                            var lcRealRowDim = rtStarHelper.GetDimFromDimId(lcRealRowDimId, true);
                            lcRealRowDim = (CalvoVia.MetaInfos.StarDim)await this.rtStarHelper.AssureMetaData(lcRealRowDim);

                            var lcSlice = this.rtAllPowerResult.StarDataset.Rows[lcRow].MemIdTupel?[0];

                            // The reset further down is skipped by this return, so IsBusy is
                            // reset here.
                            if (lcSlice == null)
                            {
                                rtDocumentViewControl.IsBusy = false;
                                return;
                            }

                            var lcStarElement = lcRealRowDim.GetElementById(lcSlice);
                            var lcStarSubsetElement = new CalvoVia.MetaInfos.StarSubsetElement
                            {
                                DimId = lcStarElement.Dim.DimId,
                                Element = lcStarElement,
                                ElementId = lcStarElement.ID,
                                SubsetElementSpec = CalvoVia.MetaInfos.EStarSubsetElementSpec.Sel
                            };

                            // Kept in a field so the same subset object can be reused for the
                            // linked charts below.
                            this.rtStarDimSubsetForDrillDownRow = new CalvoVia.MetaInfos.StarDimSubset {
                                Dim = lcRealRowDim, 
                                DimId = lcRealRowDimId 
                            };
                            
                            this.rtStarDimSubsetForDrillDownRow.SubsetElements.Add(lcStarSubsetElement);

                            // Create new temp datasource because it must not interfer with setting in configuration dialog
                            lcStarDataSource.RowSubsets = new CalvoVia.MetaInfos.StarDimSubsets();
                            // The row subsets on the temp data source are replaced entirely, so
                            // only the drilled member remains.
                            lcStarDataSource.RowSubsets.Subsets.Add(this.rtStarDimSubsetForDrillDownRow);

                            // The per-row visibility used for sums is cleared, because the rows
                            // change after the recalc.
                            this.RowsVisibilityListForSum = null;

                            await this.rtQueryHelper.StartRecalc(this, this.rtAllPowerResult, pmDrillType, this.rtAllPowerResult.TempDataSource, false, this._isRuntimeModeOn);

                            // Update graphic result controls too.
                            if (this.rtResultViewControl.ActualAllPowerResult?.MultiDocDef != null)
                            {
                                // The selected control, a cloned result and the instance id are
                                // captured first, because recalculating sibling charts can change
                                // the document's selection.
                                var lcPreviousSelectedResultViewControl = this.rtDocumentViewControl.SelectedResultViewControl;
                                var lcPreviousSelectedAllPowerCopy = ProtobufHelper.Clone(this.rtDocumentViewControl.SelectedAllPowerResult);
                                var lcPreviousSelectedInstanceID = this.rtDocumentViewControl.ActualInstanceId;

                                if (this.rtDocumentViewControl.CtlResult.Content is Grid lcGrid && lcGrid.Children.Count > 1)
                                {
                                    foreach (var lcResultObj in lcGrid.Children)
                                    {
                                        if (!(lcResultObj is IResultViewControl lcResultViewControl))
                                        {
                                            continue;
                                        }

                                        if (!(lcResultViewControl.ContentViewControl is GraphicViewControl lcGraphicViewControl))
                                        {
                                            continue;
                                        }

                                        // The chart that started the drill has already been
                                        // recalculated above.
                                        if (string.Equals(lcGraphicViewControl.InstanceID, lcPreviousSelectedInstanceID))
                                        {
                                            continue;
                                        }

                                        // Siblings are synced only when they allow drill-down and
                                        // have sync enabled.
                                        if (!lcGraphicViewControl.ActualAllPowerResult.GraphDef.AllowDrillDown ||
                                            !lcGraphicViewControl.ActualAllPowerResult.GraphDef.SyncDrillDown)
                                        {
                                            continue;
                                        }

                                        if (lcGraphicViewControl.ActualAllPowerResult?.TempDataSource?.UseUltimateRows == true)
                                        {
                                            continue;
                                        }

                                        CalvoVia.AllPower.StarDataSource lcTempDataSource =
                                            lcGraphicViewControl.ActualAllPowerResult.TempDataSource;

                                        string lcDrillRowMember = null;
                                        // A sibling is drilled only if one of its own rows carries
                                        // the same first member id, so charts without that member
                                        // keep their data.
                                        foreach (var lcColRowDefinition in lcGraphicViewControl.ActualAllPowerResult.StarDataset.Rows)
                                        {
                                            if (lcColRowDefinition.MemIdTupel[0].Equals(lcSlice))
                                            {
                                                lcDrillRowMember = lcSlice;
                                                break;
                                            }
                                        }

                                        if (lcDrillRowMember == null)
                                        {
                                            continue;
                                        }

                                        lcTempDataSource.RowSubsets = new CalvoVia.MetaInfos.StarDimSubsets();

                                        // The subset object is shared with this chart, not copied,
                                        // so later changes to it affect every chart that received
                                        // it.
                                        lcTempDataSource.RowSubsets.Subsets.Add(this.rtStarDimSubsetForDrillDownRow);

                                        await this.rtQueryHelper.StartRecalc(lcGraphicViewControl, 
                                            lcGraphicViewControl.ActualAllPowerResult, 
                                            pmDrillType, 
                                            lcGraphicViewControl.ActualAllPowerResult.TempDataSource, 
                                            false, this._isRuntimeModeOn);
                                    }

                                    // Restores the earlier selection with the clone, so the
                                    // siblings' recalculation does not leave a different result
                                    // selected.
                                    this.rtDocumentViewControl.SelectedResultViewControl = lcPreviousSelectedResultViewControl;
                                    this.rtDocumentViewControl.SetSelectedAllPowerResult(
                                        lcPreviousSelectedAllPowerCopy, lcPreviousSelectedInstanceID);

                                    var lcGraphToolboxContainerObject = this.rtDocumentViewControl.SelectedResultViewControl.ContentViewControl 
                                        as VelnoNia.CtrlInterfaces.IGraphicViewControl;

                                    lcGraphToolboxContainerObject?.GraphToolBoxInitAccordion();
                                }
                            }

                            // A drill is counted as an unsaved document change.
                            this.rtDocumentViewControl.UnsavedChanges = true;

                            VelnoNia.PresInterfaces.IStarObj lcStarObject = rtDocumentViewControl.GetStarObjectForDocument();
                            if (lcStarObject != null)
                            {
                                // Because in for multidoc multiple instances share AllPowerResult object, it has already been updated above
                                if (this.rtResultViewControl.ActualAllPowerResult?.MultiDocDef == null)
                                {
                                    // A clone keeps the stored document independent of later
                                    // changes to the temp data source.
                                    lcStarObject.LanravanObj.DataSource = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);
                                }

                                // History is only added when the document has a star object.
                                GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(lcStarObject, pmDrillType);
                                this.rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                            }

                            rtDocumentViewControl.IsBusy = false;
                        }
                    }

                    Logger.LogDebug("END GraphicViewControl ProcRowDrill");
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                }
            }
        }
#endif
    }
}
