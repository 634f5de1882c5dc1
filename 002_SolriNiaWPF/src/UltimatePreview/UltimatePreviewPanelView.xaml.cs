/*
 * Hosts a preview panel that loads a server-computed result set (an AllPowerResult) and shows it
 * in a ResultViewControl placed inside CtlResult. The public InitAsync stores the collaborators,
 * builds the document view control and query helper, and then runs the private InitAsync through
 * StartSelectedTask, which gives the run a fresh cancellation source and a watcher task. The
 * private InitAsync calls InitDocAsync, which either uses the result it is given or fetches one
 * from the WCF connector, and then hands it to the three-argument InitAsync to fill the view.
 * Recalc later applies toolbar changes: GetColsAndRows updates the stored result,
 * UpdatePreviewFromToolbar sends a recalc action to the server, and the returned result is pushed
 * back into the view. The busy indicator, the shared _cts and rtAllPowerResult are the state these
 * methods share.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Unity;
using Xceed.Wpf.Toolkit;

namespace SolriNia.WPF.UltimatePreview
{
    /// <summary>
    /// Interaction logic for UltimatePreviewPanelView.xaml
    /// Implements the <see cref="System.Windows.Controls.UserControl" />
    /// </summary>
    public partial class UltimatePreviewPanelView
    {


        /// <summary>
        /// Set by the public InitAsync and used to run UI work; the IsBusy setter dereferences it,
        /// so nothing may set IsBusy before InitAsync has run.
        /// </summary>
        private IDispatcherHelper _dispatcher;
        /// <summary>
        /// A new builder is created on every call of the private InitAsync.
        /// </summary>
        private AdhocObjectsBuilder _objBuilder;

        /// <summary>
        /// The item passed to the public InitAsync; DocumentName reads its Caption.
        /// </summary>
        private LanravanThemeItem rtLanravanThemeItem;
        private System.Windows.Controls.Grid rtGridMultiView;

        /// <summary>
        /// The result currently backing the view; GetColsAndRows falls back to it when Recalc is
        /// given no result.
        /// </summary>
        private CalvoVia.AllPower.AllPowerResult rtAllPowerResult;

        /// <summary>
        /// Set only on the multi-sheet path of InitDocAsync, to the first result the server
        /// returned.
        /// </summary>
        public CalvoVia.AllPower.AllPowerResult MasterAllPowerResult { get; set; }

        /// <summary>
        /// Built in the public InitAsync from the connector and the document view control, then
        /// handed to the result view's Init.
        /// </summary>
        public QueryHelper rtQueryHelper;
        /// <summary>
        /// Created anew on each public InitAsync call and later cast back to
        /// Document.DocumentViewControl when the result view is initialised.
        /// </summary>
        public IDocumentViewControl rtDocumentViewControl;
        /// <summary>
        /// Stored by the private InitAsync from the object passed to the public InitAsync.
        /// </summary>
        private IStarObj rtStarObj;
        public BelveRio.Infrastructure.IDialogService DialogService { get; set; }

        /// <summary>
        /// Gets or sets the rt wcf connector.
        /// </summary>
        /// <value>The rt wcf connector.</value>
        public IWcfConnector WcfConnector;
        /// <summary>
        /// Gets the result view control.
        /// </summary>
        /// <value>The get result view.</value>
        public ResultViewControl GetResultView => CtlResult.Content as ResultViewControl;

        /// <summary>
        /// InitializeComponent loads the XAML that defines CtlResult, CtlToolBox,
        /// DocumentBusyIndicator and DataFetchProgressRing, all of which the methods below use.
        /// </summary>
        public UltimatePreviewPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize as an asynchronous operation.
        /// </summary>
        /// <param name="allPowerResultIn">The pm all power result.</param>
        /// <param name="pmLanravanThemeItem">The pm lanravan theme item.</param>
        /// <param name="pmWcfConnector">The pm WCF connector.</param>
        /// <param name="dispatcherHelper">The dispatcher helper.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="starObjIn">The star object in.</param>
        /// <returns>Task&lt;string&gt;.</returns>
        public async Task<string> InitAsync(AllPowerResult allPowerResultIn, LanravanThemeItem pmLanravanThemeItem,
            WcfConnector pmWcfConnector, IDispatcherHelper dispatcherHelper, BelveRio.Infrastructure.IDialogService dialogService, IStarObj starObjIn)
        {
            // The dispatcher and theme item must be stored before anything else, because IsBusy
            // and DocumentName read these fields during the load.
            _dispatcher = dispatcherHelper;
            rtLanravanThemeItem = pmLanravanThemeItem;
            // A theme item whose UserRights equal EStarUserRights.None is treated as read-only.
            var pmReadOnly = (pmLanravanThemeItem.UserRights == EStarUserRights.None);




            WcfConnector = pmWcfConnector;
            DialogService = dialogService;


            // The new document view control receives the same theme item and star object so the
            // result view can work with this document.
            rtDocumentViewControl = new Document.DocumentViewControl
                {rtLanravanThemeItem = pmLanravanThemeItem, _currentStarObj = starObjIn};
            // The field is typed as the interface, so it is cast back to the concrete connector;
            // here it was just assigned from a WcfConnector argument.
            rtQueryHelper = new QueryHelper(WcfConnector as WcfConnector, rtDocumentViewControl);

            // The lambda writes the inner result into this captured variable because
            // StartSelectedTask discards the value returned by the delegate.
            var lcResult = string.Empty;
            // Token is read inside the lambda, which runs after StartSelectedTask has created its
            // new source, so the load observes the run's own token rather than the one replaced
            // before it.
            await StartSelectedTask(async () => { lcResult = await InitAsync(pmLanravanThemeItem, pmReadOnly, allPowerResultIn, starObjIn, Token); return lcResult; });


            // Returns the error text from the inner load, or an empty string on success.
            return lcResult ?? string.Empty;
        }

        /// <summary>
        /// Initializes the asynchronous.
        /// </summary>
        /// <param name="pmLanravanThemeItem">The pm lanravan theme item.</param>
        /// <param name="pmReadOnly">if set to <c>true</c> [pm read only].</param>
        /// <param name="allPowerResultIn">The pm all power result.</param>
        /// <param name="starObjIn">The star object in.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;string&gt;.</returns>
        private async Task<string> InitAsync(LanravanThemeItem pmLanravanThemeItem, bool pmReadOnly,
            AllPowerResult allPowerResultIn, IStarObj starObjIn,
            CancellationToken token = default(CancellationToken))
        {
            // The star object is kept on the instance before the load starts, whether or not the
            // load succeeds.
            rtStarObj = starObjIn;

            _objBuilder = new AdhocObjectsBuilder();

            try
            {
                // Checking first means a token canceled before the run starts returns the cancel
                // message without touching the busy indicator or the server.
                token.ThrowIfCancellationRequested();

                // The busy flag is set here and cleared in finally, so the indicator stays up for
                // the whole document load, including the server fetch.
                _dispatcher.Run(() => { IsBusy = true; });
                return await InitDocAsync(pmLanravanThemeItem, allPowerResultIn, starObjIn, null, token);
               
            }
            catch (OperationCanceledException d)
            {
                // After a cancellation the shared source is replaced so later runs and Recalc get
                // a token that is not already canceled.
                _cts = new CancellationTokenSource();

                return "Operation cancelled";
            }
            catch (Exception e)
            {
                // Any other failure is reported by its message text instead of being thrown, so
                // the public InitAsync always completes with a string.
                return e.Message;
            }
            finally
            {
                // StartSelectedTask also clears the flag in its own finally, so the indicator is
                // reset even if this path is skipped.
                _dispatcher.Run(() => { IsBusy = false; });
            }
        }

        /// <summary>
        /// Gets the name of the document.
        /// </summary>
        /// <value>The name of the document.</value>
        public string DocumentName
        {
            // Reads the caption of the item stored by the public InitAsync; InitDocAsync compares
            // it with the caption of the item it was given.
            get { return rtLanravanThemeItem.Caption; }
        }

        /// <summary>
        /// Initializes the document asynchronous.
        /// </summary>
        /// <param name="pmLanravanThemeItem">The pm lanravan theme item.</param>
        /// <param name="allPowerResultIn">The pm all power result.</param>
        /// <param name="starObjIn">The star object in.</param>
        /// <param name="pmMultiDocDefChanged">The pm multi document definition changed.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;string&gt;.</returns>
        private async Task<string> InitDocAsync(LanravanThemeItem pmLanravanThemeItem, AllPowerResult allPowerResultIn,
            IStarObj starObjIn, CalvoVia.Controls.MultiDoc.PresMultiDocDef pmMultiDocDefChanged = null, CancellationToken token = default(CancellationToken))
        {
            // An empty string means success; every failure path below replaces it with a message.
            var lcError = "";

            try
            {
                token.ThrowIfCancellationRequested();

              


                //in case of single doc, we need to perform GetAllPower
                if (allPowerResultIn == null)
                {
                    // No result was supplied, so the results are fetched from the server; this
                    // helper returns null on cancellation or on any error, which sends control to
                    // the GetLastError branch below.
                    var lcAllPowerResults = await GetAllPowerMultiDocAsync(pmLanravanThemeItem, token);
                    if (lcAllPowerResults != null)
                    {
                        // More than one result marks a multi-sheet document; only the first result
                        // is stored, and on this path the view is not initialised and the error
                        // stays empty.
                        if (lcAllPowerResults.Count > 1)
                        {
                            //multi sheet site
                            if (DocumentName.Equals(pmLanravanThemeItem.Caption))
                            {
                                // A changed multi-document definition, when given, replaces the
                                // definition on the first result before it is stored.
                                if (pmMultiDocDefChanged != null && lcAllPowerResults.Count > 0)
                                    lcAllPowerResults[0].MultiDocDef = pmMultiDocDefChanged;
                                // Both the master result and the current result point to the same
                                // first entry.
                                MasterAllPowerResult = lcAllPowerResults[0];
                                rtAllPowerResult = lcAllPowerResults[0];

                            }

                     
                        }
                        else
                        {
                            // A list with one entry is loaded into the view; an empty list is
                            // treated as a failed call.
                            if (lcAllPowerResults.Count > 0)
                            {
                                var lcAllPowerResult = lcAllPowerResults[0];
                                // The result is only used while the caption of the stored item
                                // still matches the item being loaded.
                                if (lcAllPowerResult != null && DocumentName.Equals(pmLanravanThemeItem.Caption))
                                {
                                    // A Success result is loaded fully; a Partial result is also
                                    // accepted, but only for items of type Document.
                                    if (lcAllPowerResult.ServerResult == EServerResult.Success)
                                    {
                                        lcError = await InitAsync(lcAllPowerResult, pmLanravanThemeItem.Type);
                                        rtAllPowerResult = lcAllPowerResult;
                                    }
                                    else if (lcAllPowerResult.ServerResult == EServerResult.Partial && pmLanravanThemeItem.Type == ELanravanThemeItemType.Document)
                                    {
                                        //we accept cancelled data parts....

                                        lcError = await InitAsync(lcAllPowerResult, pmLanravanThemeItem.Type);
                                        rtAllPowerResult = lcAllPowerResult;
                                    }
                                    else
                                    {
                                        // Any other server status becomes an error text built from
                                        // the status enum's name, and the view is left unchanged.
                                        lcError = $"Server Error : {CalvoVia.Functions.EnumUtils.FirstName(lcAllPowerResult.ServerResult)}";
                                    }


                                }
                            }
                            else
                            {
                                // An empty list carries no status of its own, so the connector's
                                // last error text is reported instead.
                                lcError = WcfConnector.GetLastError();
                            }




                        }
                    }
                    else
                    {
                        // A null list means the fetch failed or was canceled, and the connector's
                        // last error is the only description available.
                        lcError = WcfConnector.GetLastError();
                        // The error text is checked against the localized connection-failure
                        // messages for all three languages, so a connection failure is recognised
                        // whichever language the server answered in.
                        if (lcError.Contains(ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerDE")) ||
                            lcError.Contains(ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerEN")) ||
                            lcError.Contains(ResourceExtensions.GetLocalized("ConnectionFailureMsgFromServerFR")))
                        {
                           

                            // Connection failures are shown to the user in a 500 by 200 info
                            // dialog; all other errors are only logged.
                            var lcMsg = ResourceExtensions.GetLocalized("DocumentNotOpened") + " (" +
                                        lcError + ")";
                            await DialogService.ShowInfoDialogAsync(lcMsg, ResourceExtensions.GetLocalized("OK"),
                                "LANRAVAN.starlight+", 500, 200, false);

                        }
                        else
                        {
                            //problem with wcf....log only 

                            Logger.LogError(lcError);
                        }
                    }
                }
                else
                {
                    // A result given by the caller is stored and loaded directly, without any
                    // server call.
                    rtAllPowerResult = allPowerResultIn;
                    lcError = await InitAsync(allPowerResultIn, pmLanravanThemeItem.Type);
                }


            }
            catch (OperationCanceledException)
            {
                // A cancellation thrown in this method is returned as a message rather than
                // rethrown.
                return "operation cancelled";
            }
            catch (Exception e)
            {
                // Unexpected errors are logged and their message becomes the return value.
                Logger.Log(e);
                lcError = e.Message;
            }

            return lcError;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UltimatePreviewPanelView"/> is adhoc.
        /// </summary>
        /// <value><c>true</c> if this instance is adhoc; otherwise, <c>false</c>.</value>
        public bool IsAdhoc { get; set; }

        /// <summary>
        /// Initializes the asynchronous.
        /// </summary>
        /// <param name="pmAllPowerResult">The pm all power result.</param>
        /// <param name="pmType">Type of the pm.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;string&gt;.</returns>
        public async Task<string
        > InitAsync(AllPowerResult pmAllPowerResult, ELanravanThemeItemType pmType,
            CancellationToken token = default(CancellationToken))
        {
            // Loads a result into the ResultViewControl inside CtlResult and returns an empty
            // string on success or an error message.
            Logger.LogDebug("START DocumentViewControl InitAsync (3)");

            var lcError = "";

            // The panel is flagged as adhoc as soon as a result is loaded through this method.
            IsAdhoc = true;
            try
            {
                token.ThrowIfCancellationRequested();

        

                // All control access runs on the UI thread through the dispatcher, because
                // CtlResult and the toolbox are WPF elements.
                await _dispatcher.RunAsync(async () =>
                {
         
               

                    // The result view is resolved from the Unity container only on first use;
                    // later loads reuse the control already in CtlResult.
                    if (CtlResult.Content == null)
                    {
                        Logger.LogDebug("DocumentViewControl set CtlResult.Content = lcResultViewControl");
                        // The container registration for IResultViewControl must produce a
                        // ResultViewControl, or this cast throws.
                        var lcResultViewControl = (ResultViewControl) StaticInstances.Container
                            .Resolve<IResultViewControl>();
                        CtlResult.Content = lcResultViewControl;

                    }

                    // The pattern match keeps the step from failing if CtlResult holds content of
                    // another type; in that case nothing is loaded and the method still returns an
                    // empty string.
                    var lcResultView = CtlResult.Content as ResultViewControl;
                    if (lcResultView != null)
                    {

                        // The current pixel size of CtlResult is passed as a System.Drawing.Size,
                        // with each dimension truncated to an int, so a width of 812.6 becomes
                        // 812.
                        await lcResultView.Init(pmAllPowerResult, pmType, DocumentName, WcfConnector.StarHelper,
                            rtQueryHelper, null,
                            new System.Drawing.Size((int) CtlResult.ActualWidth,
                                (int) CtlResult.ActualHeight), CtlToolBox, (Document.DocumentViewControl) rtDocumentViewControl);
                    }


                });
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is reported as text, the same message the private InitAsync
                // returns.
                return "Operation cancelled";
            }
            catch (Exception e)
            {
                Logger.Log(e);
                lcError = e.Message;
            }

            Logger.LogDebug("END DocumentViewControl InitAsync (3)");
            return lcError;
        }

        /// <summary>
        /// Written by StartSelectedTask's finally and read by the watcher thread in
        /// WatchCancellation; volatile makes the watcher see the change without locking.
        /// </summary>
        private volatile bool _stopLoop;

        /// <summary>
        /// The shared source whose token Token exposes; StartSelectedTask, WatchCancellation, the
        /// private InitAsync and Recalc all replace it.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// Gets the token.
        /// </summary>
        /// <value>The token.</value>
        public CancellationToken Token => _cts.Token;

        /// <summary>
        /// Starts the selected task.
        /// </summary>
        /// <param name="doFunc">The do method.</param>
        /// <returns>Task.</returns>
        private async Task StartSelectedTask(Func<Task<object>> doFunc)
        {
            // Any earlier run is canceled before a new one starts; once Cancel returns,
            // IsCancellationRequested is true, so the wait loop ends on its first check.
            if (_cts != null)
            {
                _cts.Cancel();
                while (!_cts.IsCancellationRequested)
                {
                    Thread.Sleep(200);
                }
            }

            // The stop flag is reset before the watcher starts, or the watcher would exit after
            // its first sleep.
            _stopLoop = false;
            _cts = new CancellationTokenSource();
            // The watcher is started and not awaited; it takes whichever source is current when it
            // begins, normally the one created just above.
            Task.Factory.StartNew(WatchCancellation);
            try
            {
                // The delegate's return value is not used; results must come back through captured
                // variables, as the public InitAsync does.
                await doFunc();
            }
            catch (OperationCanceledException ex)
            {
                Console.WriteLine("\nOperationCanceledException thrown\n");
            }
            finally
            {
                // Setting the stop flag ends the watcher loop within about 100 ms; the source is
                // then disposed and replaced so the next caller gets a fresh token.
                _stopLoop = true;
                IsBusy = false;
                _cts.Dispose();
                _cts = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Returns the value for the busy indicator
        /// </summary>
        /// <value>The is busy.</value>
        public bool IsBusy
        {
            // The getter reads the indicator directly and is not marshalled, so it has to be read
            // on the UI thread.
            get { return DocumentBusyIndicator.IsBusy; }
            set
            {
                // The setter marshals through the dispatcher, so background code can set it as
                // well.
                _dispatcher.Run(() =>
                {
                    DocumentBusyIndicator.IsBusy = value;
                });
            }
        }




        /// <summary>
        /// Gets all power multi document asynchronous.
        /// </summary>
        /// <param name="pmLanravanThemeItem">The pm lanravan theme item.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;List&lt;AllPowerResult&gt;&gt;.</returns>
        private async Task<List<AllPowerResult>> GetAllPowerMultiDocAsync(LanravanThemeItem pmLanravanThemeItem, CancellationToken token = default(CancellationToken))
        {
            try
            {
                token.ThrowIfCancellationRequested();

                // The progress ring is shown for the duration of the fetch and collapsed again in
                // finally, whether the fetch succeeds, fails or is canceled.
                _dispatcher.Run(() => { DataFetchProgressRing.Visibility = Visibility.Visible; });

                List<AllPowerResult> lcReturnList=null;

                    // A null item skips the call and returns null; the fetch runs on the thread
                    // pool with the same token passed to both Task.Run and the connector.
                    if (pmLanravanThemeItem != null)
                        lcReturnList = await Task.Run(async () => { return await WcfConnector.GetAllPowerMultiDocAsync(pmLanravanThemeItem, token); }, token);
                



                return lcReturnList;
            }
            catch (OperationCanceledException)
            {
                // Cancellation and errors both return null, so callers cannot tell them apart and
                // fall back to the connector's last error.
                return null;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
            finally
            {
                _dispatcher.Run(() => { DataFetchProgressRing.Visibility = Visibility.Collapsed; });
            }
        }



        /// <summary>
        /// Recalcs the specified pm all power result.
        /// </summary>
        /// <param name="pmAllPowerResult">The pm all power result.</param>
        /// <param name="starColsIn">The ultimate columns in.</param>
        /// <param name="starRowsIn">The ultimate rows in.</param>
        /// <param name="tableDefIn">The table definition in.</param>
        /// <param name="graphDefIn">The graph definition in.</param>
        /// <param name="mapDefIn">The map definition in.</param>
        /// <param name="updateControlIn">if set to <c>true</c> [update control in].</param>
        /// <returns>Task&lt;AllPowerResult&gt;.</returns>
        public async Task<AllPowerResult> Recalc(AllPowerResult pmAllPowerResult, StarUltimateColRows starColsIn,
            StarUltimateColRows starRowsIn, PresTableDef tableDefIn, PresGraphDef graphDefIn,PresMapDef mapDefIn,IStarObj starObjIn, bool updateControlIn)
        {
            try
            {
                // Recalc can be called before InitAsync, so the dispatcher is checked for null
                // here and in finally.
                _dispatcher?.Run(() =>
                {
                    IsBusy = true;
                });
                // The toolbar changes are applied to the stored result and a recalc is requested
                // from the server; null comes back if there was no result to work from.
                var lcAllPowerResult =
                    await UpdatePreviewFromToolbar(pmAllPowerResult, starColsIn, starRowsIn, tableDefIn, graphDefIn, mapDefIn,starObjIn);

                if (lcAllPowerResult != null)
                {
                    if (lcAllPowerResult.ServerResult == EServerResult.Success)
                    {

                        // A successful result that lacks its temp data source or the dataset's
                        // columns or rows is treated as a failure, and Recalc returns null.
                        if (lcAllPowerResult.TempDataSource == null ||
                            lcAllPowerResult.StarDataset?.Cols == null ||
                            lcAllPowerResult.StarDataset?.Rows == null)
                        {
                            return null;
                        }

                        // The view is refreshed only when the caller asks for it and a dispatcher
                        // exists; otherwise the new result is just returned.
                        if ((updateControlIn) &&
                            (_dispatcher != null))
                        {
                            try
                            {
                                // Recalc does not go through StartSelectedTask, so this checks
                                // whichever shared source is current at the moment.
                                Token.ThrowIfCancellationRequested();



                                // Control access is marshalled to the UI thread, lazily creating
                                // the result view exactly as the three-argument InitAsync does.
                                await _dispatcher.RunAsync(async () =>
                                {
                                    if (CtlResult.Content == null)
                                    {
                                        Logger.LogDebug(
                                            "UltimatePreviewPanelView set CtlResult.Content = lcResultViewControl");
                                        var lcResultViewControl = (ResultViewControl)StaticInstances.Container
                                            .Resolve<IResultViewControl>();
                                        CtlResult.Content = lcResultViewControl;

                                    }

                                    var lcResultView = CtlResult.Content as ResultViewControl;
                                    if (lcResultView != null)
                                    {
                                        // The definition passed in is copied onto the server's new
                                        // result so the view shows it; only the first non-null one
                                        // of table, graph and map is applied.
                                        if (tableDefIn != null)
                                        {
                                            lcAllPowerResult.TableDef = tableDefIn;
                                        }
                                        else if (graphDefIn != null)
                                        {
                                            lcAllPowerResult.GraphDef = graphDefIn;
                                        }
                                        else if (mapDefIn != null)
                                        {
                                            lcAllPowerResult.MapDef = mapDefIn;
                                        }

                                        // The existing view is updated with the new result and the
                                        // toolbox instead of being initialised again.
                                        await lcResultView.UpdateContentControlAsync(lcAllPowerResult, CtlToolBox, false);
                                    }
                                });
                            }
                            catch (OperationCanceledException e)
                            {
                                return null;
                            }
                            catch (Exception e)
                            {
                                Logger.Log(e);
                                return null;
                            }
                        }
                    }
                }
                // On a non-Success status the result is still returned, but the view is left
                // unchanged.
                return lcAllPowerResult;
            }
            catch (OperationCanceledException e)
            {
                // A canceled recalc replaces the shared source so the next operation starts with a
                // token that is not canceled.
                _cts = new CancellationTokenSource();
                Logger.Log(e);
                return null;
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
            finally
            {
                // The busy indicator is cleared on every exit path, including the early null
                // returns.
                _dispatcher?.Run(() => { IsBusy = false; });
            }
        }

        /// <summary>
        /// Updates the preview from toolbar.
        /// </summary>
        /// <param name="pmAllPowerResult">The pm all power result.</param>
        /// <param name="starColsIn">The ultimate columns in.</param>
        /// <param name="starRowsIn">The ultimate rows in.</param>
        /// <param name="tableDefIn">The table definition in.</param>
        /// <param name="graphDefIn">The graph definition in.</param>
        /// <param name="mapDefIn">The map definition in.</param>
        /// <returns>Task&lt;AllPowerResult&gt;.</returns>
        public async Task<AllPowerResult> UpdatePreviewFromToolbar(AllPowerResult pmAllPowerResult, StarUltimateColRows starColsIn,
            StarUltimateColRows starRowsIn, PresTableDef tableDefIn, PresGraphDef graphDefIn, PresMapDef mapDefIn,IStarObj starObjIn)
        {
            // The stored result is updated in place and the recalc type is chosen from the columns
            // and rows passed in.
            var lcAllPowerResult = GetColsAndRows(pmAllPowerResult, starColsIn, starRowsIn, tableDefIn, graphDefIn, mapDefIn, starObjIn, out var recalcType);

            if (lcAllPowerResult != null)
            {
             
                ServerAction lcServerAction=null;
                // The server action is built from the first non-null definition, in the order
                // table, graph, map; when all three are null the variable stays null and is sent
                // as it is.
                if (tableDefIn != null)
                {
                    lcServerAction = ServerActionHelper.CreateRecalcServerAction(lcAllPowerResult, recalcType,tableDefIn);
                }
                else if (graphDefIn != null)
                {
                    lcServerAction = ServerActionHelper.CreateRecalcServerAction(lcAllPowerResult, recalcType,graphDefIn);
                }
                else if (mapDefIn != null)
                {
                    lcServerAction = ServerActionHelper.CreateRecalcServerAction(lcAllPowerResult, recalcType,mapDefIn);
                }
                
                // ConfigureAwait(true) resumes on the calling context, so Recalc's later UI work
                // continues on the thread that called it.
                return await WcfConnector.GetAllPowerResultByServerActionAsync(lcServerAction)
                    .ConfigureAwait(true);
            }

            // Null here means neither a result argument nor a stored result was available.
            return null;
        }

        /// <summary>
        /// Gets the cols and rows.
        /// </summary>
        /// <param name="pmAllPowerResult">The pm all power result.</param>
        /// <param name="starColsIn">The ultimate columns in.</param>
        /// <param name="starRowsIn">The ultimate rows in.</param>
        /// <param name="tableDefIn">The table definition in.</param>
        /// <param name="graphDefIn">The graph definition in.</param>
        /// <param name="mapDefIn">The map definition in.</param>
        /// <param name="recalcType">Type of the recalc.</param>
        /// <returns>AllPowerResult.</returns>
        public AllPowerResult GetColsAndRows(AllPowerResult pmAllPowerResult, StarUltimateColRows starColsIn,
            StarUltimateColRows starRowsIn, PresTableDef tableDefIn, PresGraphDef graphDefIn, PresMapDef mapDefIn, IStarObj starObjIn, out CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower recalcType)
        {
            // BrandNew is the default and stays when no non-empty columns or rows are given.
            recalcType = RecalcStarAllPower.ERecalcStarAllPower.BrandNew;
            AllPowerResult lcAllPowerResult;

            // The caller's result takes precedence; otherwise the result stored by InitDocAsync is
            // used and changed in place.
            if (pmAllPowerResult != null)
            {
                lcAllPowerResult = pmAllPowerResult;
            }
            else
            {


                lcAllPowerResult = rtAllPowerResult;
            }

            // When the star object carries a data source, its row and column subsets are copied
            // onto the result's temp data source before any other change.
            if (starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.DataSource!=null)
            {
                lcAllPowerResult.TempDataSource.RowSubsets =  starObjIn.LanravanObj.DataSource.RowSubsets;
                lcAllPowerResult.TempDataSource.ColSubsets = starObjIn.LanravanObj.DataSource.ColSubsets;
            }

            // The definitions below are only applied when columns or rows are given; for example,
            // with both null and a table definition, the result's TableDef is not set here,
            // although UpdatePreviewFromToolbar still builds its action from that definition.
            if (starColsIn != null || starRowsIn != null)
            {
               

                // Columns count only when their item list is non-empty; for example, three items
                // set UltimateCols, turn on UseUltimateCols and switch the type to
                // UseExistingUltimateCols.
                if (starColsIn != null && starColsIn.Items!=null && starColsIn.Items.Count>0)
                {
                        lcAllPowerResult.TempDataSource.UltimateCols = starColsIn;

              

                    lcAllPowerResult.TempDataSource.UseUltimateCols = true;
                    recalcType = RecalcStarAllPower.ERecalcStarAllPower.UseExistingUltimateCols;
                }

                // Non-empty rows are stored and flagged in the same way as columns.
                if (starRowsIn != null && starRowsIn.Items != null && starRowsIn.Items.Count > 0)
                {
                        lcAllPowerResult.TempDataSource.UltimateRows = starRowsIn;



                   



                    lcAllPowerResult.TempDataSource.UseUltimateRows = true;
                    // Rows set the same recalc type value as columns, so giving columns, rows or
                    // both all produce UseExistingUltimateCols.
                    recalcType = RecalcStarAllPower.ERecalcStarAllPower.UseExistingUltimateCols;
                }

                // As in Recalc, only the first non-null definition is assigned, in the order
                // table, graph, map.
                if (tableDefIn != null)
                {
                    lcAllPowerResult.TableDef = tableDefIn;
                }
                else if (graphDefIn != null)
                {
                    lcAllPowerResult.GraphDef = graphDefIn;
                }
                else if (mapDefIn != null)
                {
                    lcAllPowerResult.MapDef = mapDefIn;
                }



            }

            // The same object that was passed in or stored is returned, now carrying the changes.
            return lcAllPowerResult;
        }

        /// <summary>
        /// Watches the cancellation token until the loop is stopped.
        /// </summary>
        /// <returns>Always <c>false</c>.</returns>
        bool WatchCancellation()
        {
            // The source is captured once, so the checks below and the comparison in finally refer
            // to the source this watcher started with, even if another method replaces _cts.
            var lcCts = _cts;
            try
            {
                // The registration calls Abort on the watcher's own thread if the token is
                // canceled, and disposing it at the end of the using block removes that callback.
                using (var reg =
                    lcCts.Token.Register(Thread.CurrentThread.Abort))
                {
                    // Polls every 100 ms until StartSelectedTask sets the stop flag.
                    do
                    {
                        Thread.Sleep(100);

                        // A token from a CancellationTokenSource can always be canceled, so a
                        // requested cancellation reaches the throw, which is caught below.
                        if (lcCts.Token.IsCancellationRequested)
                        {
                            if (lcCts.Token.CanBeCanceled)
                            {

                                // The throw leaves the loop and lands in the
                                // OperationCanceledException handler, so the return after it is
                                // not reached.
                                lcCts.Token.ThrowIfCancellationRequested();
                                return false;
                            }
                        }
                    } while (!_stopLoop);
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation only leaves a traffic log entry; the watcher itself does not report
                // it to the caller.
                Logger.LogTraffic("Task canceled");
                return false;
            }
            catch (ThreadAbortException exception)
            {
                // An abort started by the registered callback also ends here with a log entry.
                Logger.LogTraffic("Task aborted");
                return false;
            }
            finally
            {


                // The watcher's finally block also clears busy and swaps in a new source, the same
                // as StartSelectedTask does, but only while the shared source is the one it watched.
                IsBusy = false;

                // The source is disposed only if it is still the one this watcher captured, so a
                // source already installed by another method is left alone.
                if (ReferenceEquals(_cts, lcCts))
                {
                    _cts.Dispose();
                    _cts = new CancellationTokenSource();
                }
            }

            return false;
        }

       
    }
}
