/*
 * Handles slicer changes for a WPF document view and runs its server calls. ChangeSlicerAsync
 * picks one of two paths. When the target view has a multi-document definition and the slicer
 * applies, it recalculates every matching graphic view in the container grid and then restores the
 * selection. Otherwise it recalculates only the one resolved view. Each recalculation is a server
 * action passed to UpdateAsync. The fetch and export methods set the busy flag and start the
 * progress ring through _dispatcher, and they clear both in finally. When the caller gives no
 * token, they replace _cts first. Failures and cancellations are logged rather than thrown, so
 * callers receive null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Map;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;

namespace SolriNia.WPF.Document
{
    public partial class DocumentViewControl
    {
        /// <summary>
        /// Sets the same busy state as the server-call methods, but touches the progress ring
        /// directly instead of through _dispatcher, so WPF requires it to run on the UI thread.
        /// </summary>
        private void IsLoading()
        {
            IsBusy = true;
            DataFetchProgressRing.IsIndeterminate = true;
        }

        private void IsBusyFalse()
        {
            IsBusy = false;
            DataFetchProgressRing.IsIndeterminate = false;
        }

        /// <summary>
        /// Has the same effect as IsLoading.
        /// </summary>
        private void IsLoading2()
        {
            IsBusy = true;
            DataFetchProgressRing.IsIndeterminate = true;
        }

        /// <summary>
        /// Has the same effect as IsBusyFalse.
        /// </summary>
        private void IsBusyFalse2()
        {
            IsBusy = false;
            DataFetchProgressRing.IsIndeterminate = false;
        }

        /// <summary>
        /// Explicit interface members forward to the control's own WPF ActualHeight and Content
        /// properties.
        /// </summary>
        double IDocumentViewControl.ActualHeight => ActualHeight;

        object IDocumentViewControl.Content
        {
            get => Content;
            set => Content = value;
        }

        #region Methods

        /// <summary>
        /// Does nothing when pmStarElement is null. Otherwise it marks unsaved changes and
        /// recalculates either every affected graphic view or just the one resolved view.
        /// </summary>
        public async Task ChangeSlicerAsync(StarElement pmStarElement, bool changeOnlySyncSlicerIn, string actualAllPowerId = "", IResultViewControl resultViewControlIn = null, bool indicateChange = true)
        {
            if (pmStarElement != null)
            {
                Logger.LogDebug("START ChangeSlicerAsync Element=" + pmStarElement.Caption);
                // The unsaved flag is only set here, so a caller passing false leaves an earlier
                // true in place. Later server calls read this flag to decide whether a session
                // timeout is shown to the user.
                if (indicateChange)
                {
                    UnsavedChanges = true;
                }

                // A view passed in by the caller takes precedence. Otherwise the view is looked up
                // by actualAllPowerId, which defaults to the empty string.
                var resultViewControl = resultViewControlIn ?? GetResultView(actualAllPowerId);
                //Dirty hack - for local link switch
                if (resultViewControl.ActualAllPowerResult?.MultiDocDef != null)
                {
                    // For a multi-document view, the selection is first switched to the requested
                    // id when it differs from the selected result's ActiveAllPowerControlID.
                    if (!SelectedResultViewControl.ActualAllPowerResult.ActiveAllPowerControlID.Equals(actualAllPowerId))
                    {
                        SetResultViewControl(actualAllPowerId);
                    }

                    // When both views show graphics with different InstanceIDs, the currently
                    // selected view replaces the resolved one as the target.
                    var selected = SelectedResultViewControl?.ContentViewControl as IGraphicViewControl;
                    if (selected != null)
                    {
                        var graphicViewControl = resultViewControl.ContentViewControl as IGraphicViewControl;
                        if (graphicViewControl != null && !selected.InstanceID.Equals(graphicViewControl.InstanceID))
                        {
                            resultViewControl = SelectedResultViewControl;
                        }
                    }
                }

                // The grid-wide path runs when a multi-document definition exists and either the
                // element's dimension MasterId is in SyncDimIds or changeOnlySyncSlicerIn is
                // false. For example, changeOnlySyncSlicerIn true with a dimension not in
                // SyncDimIds takes the single-view else branch.
                if ((resultViewControl.ActualAllPowerResult?.MultiDocDef != null &&
                     resultViewControl.ActualAllPowerResult?.MultiDocDef?.SyncDimIds?.Contains(
                         pmStarElement.Dim.DimId.MasterId) == true) ||
                    (resultViewControl.ActualAllPowerResult?.MultiDocDef != null && !changeOnlySyncSlicerIn))
                {
                    // The selection is captured here so it can be put back after the loop,
                    // whatever state the per-view updates leave behind.
                    var localSelectedResultViewControl = SelectedResultViewControl;
                    var localSelectedAllPowerResult = SelectedAllPowerResult;
                    var localActualInstanceId = ActualInstanceId;

                    var containerGrid = (this as IDocumentViewControl).ResultContentControl as Grid;
                    // Only a grid with at least one child is walked. With no child in
                    // this path, nothing is recalculated and the selection is not restored.
                    if (containerGrid != null && containerGrid.Children.Count > 0)
                    {
                        foreach (var item in containerGrid.Children)
                        {
                            var resultView = item as IResultViewControl;
                            if (resultView == null)
                            {
                                continue;
                            }

                            var itemGraphicViewControl = resultView.ContentViewControl as IGraphicViewControl;
                            // Only children that are result views, show a graphic, and pass
                            // CheckChangeSlicer get a recalculation. Each update is awaited before
                            // the next child is visited, so the views update one at a time in
                            // child order.
                            if (itemGraphicViewControl != null && BelveRio.Helpers.ServerActionHelper.CheckChangeSlicer(pmStarElement, resultView.ActualAllPowerResult))
                            {
                                Logger.LogDebug($"ChangeSlicerAsync -> UpdateAsync change element={pmStarElement.Caption} for Id={resultView.ActualAllPowerResult.ActiveAllPowerControlID} InstanceID={itemGraphicViewControl.InstanceID}");
                                // Each view gets its own recalc action, built from that view's
                                // result rather than the one the slicer change came from.
                                var serverAction = Helpers.ServerActionHelper.CreateChangeSlicerRecalcServerAction(pmStarElement, resultView.ActualAllPowerResult);
                                var id = itemGraphicViewControl.InstanceID;
                                await UpdateAsync(serverAction, id);
                                Logger.LogDebug("ChangeSlicerAsync <- UpdateAsync");
                            }
                        }

                        //Restore state $$
                        SelectedResultViewControl = localSelectedResultViewControl;
                        // The selected result is restored together with its saved instance id, so
                        // the id matches the restored view.
                        SetSelectedAllPowerResult(localSelectedAllPowerResult, localActualInstanceId);
                        var graphicCtrl = SelectedResultViewControl.ContentViewControl as IGraphicViewControl;
                        // The graph toolbox accordion is re-initialised for the restored view, and
                        // only when that view holds a graphic.
                        graphicCtrl?.GraphToolBoxInitAccordion();
                    }

                }
                else
                {
                    // On the single-view path, a view without a result is skipped, and no server
                    // call is made.
                    if (resultViewControl.ActualAllPowerResult != null)
                    {
                        Logger.LogDebug("ChangeSlicerAsync -> CreateChangeSlicerRecalcServerAction");
                        var serverAction =
                    Helpers.ServerActionHelper.CreateChangeSlicerRecalcServerAction(pmStarElement, resultViewControl.ActualAllPowerResult);
                        Logger.LogDebug("ChangeSlicerAsync <- CreateChangeSlicerRecalcServerAction");
                        // Non-graphic content is updated with an empty instance id.
                        var instanceId = "";
                        if (resultViewControl.ContentViewControl is IGraphicViewControl graph)
                        {
                            instanceId = graph.InstanceID;
                        }
                        await UpdateAsync(serverAction, instanceId);
                    }
                }

                Logger.LogDebug("END ChangeSlicerAsync");
            }
        }

        /// <summary>
        /// Executes the server action and returns its result
        /// </summary>
        public async Task<AllPowerResult> GetAllPowerResultByServeractionAsync(ServerAction pmServeraction, CancellationToken token = new CancellationToken(), string pmAllPowerResultInstanceId = "")
        {
            // Stays null when the action is null, the call is cancelled, or any exception occurs.
            AllPowerResult ret = null;

            // The busy flag and ring are switched on through _dispatcher and off in finally, so
            // the ring stops even when the call throws.
            _dispatcher.Run(() =>
            {
                IsBusy = true;
                DataFetchProgressRing.IsIndeterminate = true;
            });
            try
            {
                if (pmServeraction != null)
                {
                    // When the caller supplies no token, _cts is replaced first and the call uses
                    // the new Token, so cancelling the current source reaches this request.
                    if (token == default(CancellationToken))
                    {
                        _cts = new CancellationTokenSource();
                        token = Token;
                    }

                    // The instance id is passed through unchanged. Its empty default reaches the
                    // connector as is.
                    ret = await WcfConnector.GetAllPowerResultByServerActionAsync(pmServeraction, token, pmAllPowerResultInstanceId);

                    // A session timeout shows a dialog only when there are unsaved changes.
                    // Otherwise the timeout result is returned quietly, and the caller must check
                    // ServerResult.
                    if (UnsavedChanges && ret?.ServerResult == EServerResult.SESSION_TIMEOUT)
                    {
                        await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("SessionTimeoutAdHocMsg"), ResourceExtensions.GetLocalized("OK"), ResourceExtensions.GetLocalized("SessionTimeout"), height: 300);
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is only logged, and the caller receives null just as for any other
                // error.
                Logger.Log(e);
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            finally
            {
                _dispatcher.Run(() =>
                {
                    IsBusy = false;
                    DataFetchProgressRing.IsIndeterminate = false;
                });
            }
            return ret;
        }

        /// <summary>
        /// Executes the server action and returns its list of results
        /// </summary>
        public async Task<List<AllPowerResult>> GetAllPowerResultByServeractionListAsync(ServerAction pmServeraction, CancellationToken token = new CancellationToken())
        {
            // Stays null when the action is null or the call fails or is cancelled.
            List<AllPowerResult> ret = null;

            _dispatcher.Run(() =>
            {
                IsBusy = true;
                DataFetchProgressRing.IsIndeterminate = true;
            });
            try
            {
                if (pmServeraction != null)
                {
                    if (token == default(CancellationToken))
                    {
                        _cts = new CancellationTokenSource();
                        token = Token;
                    }

                    ret = await WcfConnector.GetAllPowerResultByServerActionListAsync(pmServeraction, token);

                    // However many results report a timeout, the break limits the dialog to one
                    // showing per call.
                    if (UnsavedChanges)
                    {
                        foreach (var item in ret)
                        {
                            if (item?.ServerResult == EServerResult.SESSION_TIMEOUT)
                            {
                                await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("SessionTimeoutAdHocMsg"),
                                    ResourceExtensions.GetLocalized("OK"), ResourceExtensions.GetLocalized("SessionTimeout"), height: 300);
                                break;
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                Logger.Log(e);

            }
            catch (Exception e)
            {
                Logger.Log(e);

            }
            finally
            {
                _dispatcher.Run(() =>
                {
                    IsBusy = false;
                    DataFetchProgressRing.IsIndeterminate = false;
                });
            }
            return ret;
        }

        /// <summary>
        /// Unlike the fetch methods, it sets no busy state and uses no cancellation token. It shows
        /// the timeout dialog whether or not there are unsaved changes.
        /// </summary>
        public async Task<ServerData> CallExecuteServerActionAsync(ServerAction pmServeraction)
        {
            ServerData ret = null;
            try
            {
                if (pmServeraction != null)
                {
                    ret = await WcfConnector.CallExecuteServerActionAsync(pmServeraction);
                    if (ret?.ServerResult == EServerResult.SESSION_TIMEOUT)
                    {
                        await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("SessionTimeoutAdHocMsg"),
                            ResourceExtensions.GetLocalized("OK"), ResourceExtensions.GetLocalized("SessionTimeout"), height: 300);
                    }
                }
            }
            catch (OperationCanceledException e)
            {
                Logger.Log(e);

            }
            catch (Exception e)
            {
                Logger.Log(e);

            }
            // Null when the action is null or the call throws.
            return ret;
        }

        /// <summary>
        /// Sends the results to the connector for a dashboard export rendered with the given theme
        /// item type, which defaults to HighContrast.
        /// </summary>
        public async Task<string> GetDashboardExportByAllPowerResultList(List<AllPowerResult> pmAllPowerResultList, CancellationToken token = new CancellationToken(), ELanravanThemeItemType pmType = ELanravanThemeItemType.HighContrast)
        {
            // Returned as the empty string when the list is null or the export fails or is
            // cancelled.
            string ret = "";
            _dispatcher.Run(() =>
            {
                IsBusy = true;
                DataFetchProgressRing.IsIndeterminate = true;
            });
            try
            {
                if (pmAllPowerResultList != null)
                {
                    // As in the fetch methods, a missing token makes _cts get replaced, so
                    // cancelling the current source also stops this export.
                    if (token == default(CancellationToken))
                    {
                        _cts = new CancellationTokenSource();
                        token = Token;
                    }

                    // No session-timeout check is made for exports.
                    ret = await WcfConnector.GetDashboardExportByAllPowerResultList(pmAllPowerResultList, token, pmType);
                }
            }
            catch (OperationCanceledException e)
            {
                Logger.Log(e);

            }
            catch (Exception e)
            {
                Logger.Log(e);

            }
            finally
            {
                _dispatcher.Run(() =>
                {
                    IsBusy = false;
                    DataFetchProgressRing.IsIndeterminate = false;
                });
            }
            return ret;
        }

        #endregion Methods
    }
}
