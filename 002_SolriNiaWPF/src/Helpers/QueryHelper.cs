/*
 * Builds recalculation requests for the ad hoc table, chart, map and tacho views of one document,
 * sends them through the document view control and pushes the returned results back into the
 * views. Most changes follow the same path. A builder wraps one or more RecalcStarAllPower
 * objects, made from the current AllPowerResult, its data source and the presentation definition
 * of that view kind, into a ServerAction. An execution method then marks the change, sets the busy
 * flag and token, awaits the server, carries the previous presentation definitions onto the new
 * result, and updates either the document or the single control. Many builders edit the given
 * AllPowerResult in place before the request is sent, so those edits remain even if the call
 * fails. Cell and comment writes, dimension lookups and default cube selection go straight to the
 * WCF connector.
 */
using SolriNia.WPF.Document;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using SolriNia.WPF.Table;
using SolriNia.WPF.Tacho;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using GalmeVo.WPF.CommonControls.Controls.Query;
using BelveRio.Helpers;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;

namespace SolriNia.WPF.Helpers
{
    /// <summary>
    /// Holds one WCF connector and one document view control for its lifetime. Every server round
    /// trip made by this class goes through one of the two.
    /// </summary>
    public class QueryHelper : IQueryHelper
    {
        /// <summary>
        /// Used for direct data and comment writes, for dimension and cube lookups, and for the
        /// last result. Its culture setting is the fallback GUI language.
        /// </summary>
        private readonly WcfConnector rtWcfConnector;
        /// <summary>
        /// Executes every ServerAction built here, owns the busy flag and the cancellation token,
        /// receives document updates and records unsaved changes. It is assigned only in the
        /// constructor.
        /// </summary>
        private readonly IDocumentViewControl rtDocumentViewControl;

        /// <summary>
        /// Passes the comment and its cell position straight to the connector. Unlike the
        /// recalculation paths, it does not mark the document as changed.
        /// </summary>
        public async Task<ServerData> WriteCommentAsync(string pmComment, int pmColIndex, int pmRowIndex, string pmObjectUid)
        {
            return await rtWcfConnector.WriteCommentAsync(pmComment, pmColIndex, pmRowIndex, pmObjectUid);
        }

        /// <summary>
        /// Builds one request object for the planner send path. C# prefers the three-parameter
        /// overload below for calls with three arguments, so this overload is reached only when a
        /// SendData argument is given. A COLSHEADERCLICK type is sent as COLAXIS with IsCols set to
        /// true, so a column header click is told apart only by that flag.
        /// </summary>
        private RecalcStarAllPower CreateRecalcStarAllPower(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcStarAllPowerType, StarDataSource pmStarDataSource, SendData pmSendData = null)
        {
            // A null data source falls back to the result's TempDataSource, so the request then
            // shares that object with the result.
            if (pmStarDataSource == null)
            {
                pmStarDataSource = pmAllPowerResult.TempDataSource;
            }
            return new RecalcStarAllPower { Name = "AdHocObject", RecalcType = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK ? RecalcStarAllPower.ERecalcStarAllPower.COLAXIS : pmRecalcStarAllPowerType, DataSource = pmStarDataSource, ObjectUid = pmAllPowerResult.ActiveAllPowerControlID, IsCols = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK, History = null, PlannerSendData = pmSendData, DoSave = false };
        }

        /// <summary>
        /// Builds the request for most recalculations. Planner types first adjust the
        /// INCLUDINGREFERENCES option on the result's TempDataSource. This happens even when a
        /// different data source is passed in, so the edit stays on the result after the call.
        /// </summary>
        private RecalcStarAllPower CreateRecalcStarAllPower(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcStarAllPowerType, StarDataSource pmStarDataSource)
        {
            if (pmStarDataSource == null)
            {
                pmStarDataSource = pmAllPowerResult.TempDataSource;
            }
            // PLANNER_SAVE adds INCLUDINGREFERENCES when any of ONLYSAVES, ONLYFIXVALUES or
            // ONLYMODIFIEDLEAFS is set, and removes it otherwise. For example, options [ONLYSAVES]
            // become [ONLYSAVES, INCLUDINGREFERENCES], while an empty list stays empty.
            if (pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.PLANNER_SAVE)
            {
                if (pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ONLYSAVES) ||
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ONLYFIXVALUES) ||
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ONLYMODIFIEDLEAFS))
                {
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.INCLUDINGREFERENCES);
                }
                else
                {
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.INCLUDINGREFERENCES);
                }
            }
            else if (pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.PLANNER)
            {
                // For PLANNER both branches remove INCLUDINGREFERENCES, so the option ends up
                // cleared whichever filter options are set.
                if (pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ONLYSAVES) ||
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ONLYFIXVALUES) ||
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.ONLYMODIFIEDLEAFS))
                {
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.INCLUDINGREFERENCES);
                }
                else
                {
                    pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.INCLUDINGREFERENCES);
                }
            }
            else if (pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.PLANNER_CLEAR)
            {
                // PLANNER_CLEAR also clears the option; every other recalc type leaves the data
                // options as they are.
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.INCLUDINGREFERENCES);
            }
            // Same field mapping as the SendData overload, except that PlannerSendData is always
            // null here.
            return new RecalcStarAllPower { Name = "AdHocObject", RecalcType = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK ? RecalcStarAllPower.ERecalcStarAllPower.COLAXIS : pmRecalcStarAllPowerType, DataSource = pmStarDataSource, ObjectUid = pmAllPowerResult.ActiveAllPowerControlID, IsCols = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK, History = null, PlannerSendData = null, DoSave = false };
        }

        /// <summary>
        /// Wraps the request list in one ServerAction addressed to the result's database and active
        /// control. drillElementCaption travels in Item; only the drill path passes a non-empty
        /// caption.
        /// </summary>
        private ServerAction CreateServerAction(AllPowerResult pmAllPowerResult, List<RecalcStarAllPower> pmRecalcStarAllPowerList, EActionType pmActionType, ServerAction.ERecalcType pmRecalcType = ServerAction.ERecalcType.ROWS, string drillElementCaption = "")
        {
            string language = rtWcfConnector.StarSettings.Culture;
            // The GUI language defaults to the connector's culture setting. It is replaced by the
            // two-letter code of the process default thread culture whenever one is set, so de-DE
            // gives "de".
            if (System.Globalization.CultureInfo.DefaultThreadCurrentCulture != null)
            {
                language = System.Globalization.CultureInfo.DefaultThreadCurrentCulture.TwoLetterISOLanguageName;
            }
            return new ServerAction { LanguageGui = language, ActionType = pmActionType, SaveList = pmRecalcStarAllPowerList, RecalcType = pmRecalcType, TargetName = pmAllPowerResult.StarDataset.DatabaseName, ObjectUid = pmAllPowerResult.ActiveAllPowerControlID, Item = drillElementCaption };
        }

        /// <summary>
        /// Marks the document as having unsaved changes. The multi-document flag is combined with
        /// OR, so passing false never clears a flag set earlier, and repeated calls have the same
        /// effect as one call.
        /// </summary>
        private void IndicateChange(bool pmChangedMultiDocDef = false)
        {
            if (rtDocumentViewControl != null)
            {
                rtDocumentViewControl.UnsavedChanges = true;
                rtDocumentViewControl.UnsavedChangesMultiDocDef |= pmChangedMultiDocDef;
            }
        }

        /// <summary>
        /// Marks the change first when asked, then runs the action on the document view control.
        /// pmAllPowerResultInstanceId is passed on unchanged; single views use the empty string.
        /// The document view control is used here without a check, so it must be set for any
        /// recalculation to run.
        /// </summary>
        public async Task<AllPowerResult> GetAllPowerResultByServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange, CancellationToken token = default(CancellationToken), string pmAllPowerResultInstanceId = "")
        {
            if (pmIndicateChange)
            {
                IndicateChange();
            }
            return await rtDocumentViewControl.ExecuteServerActionAsync(pmServeraction, token, pmAllPowerResultInstanceId);
        }

        /// <summary>
        /// Same as the single-result version, for actions that return one result per view of a
        /// multi document. The caller pairs the list with the views by position.
        /// </summary>
        public async Task<List<AllPowerResult>> GetAllPowerResultsByServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange, CancellationToken token = default(CancellationToken))
        {
            if (pmIndicateChange)
            {
                IndicateChange();
            }
            return await rtDocumentViewControl.ExecuteServerActionMultiAsync(pmServeraction, token);
        }

        /// <summary>
        /// Synchronous lookup on the connector, keyed by the database caption.
        /// </summary>
        public StarDims GetDimsAndViews(string dabaseCaption)
        {
            return rtWcfConnector.GetAllDimsAndViews(dabaseCaption);
        }

        /// <summary>
        /// Moves a slicer dimension onto the column or row axis, then recalculates the table from
        /// the modified TempDataSource without marking a change. The target axis is emptied and
        /// given a single subset holding the slicer element, and the slicer list is updated. The
        /// result's TempDataSource is edited in place, so these edits remain even if the server
        /// call fails.
        /// </summary>
        public async Task<AllPowerResult> GetMoveSlicerElementToAxisAllPowerResult(AllPowerResult pmAllPowerResult, StarElement pmSlicerElement, StarElement pmAxisElement, bool pmIsColAxis)
        {
            // creation of StarSubsetElement for show a new dimension
            var lcDimId = pmSlicerElement.Dim?.DimId;

            // Without a Dim, the dimension id is built from the element ID. The text before the
            // first dot becomes the master id, so ID "Region.North" gives MasterId "Region"; an ID
            // without a dot is used whole. The view id comes from the element.
            if (lcDimId == null)
            {
                string[] captions = pmSlicerElement.ID.Split('.');
                lcDimId = new DimId { MasterId = captions[0], ViewId = pmSlicerElement.ViewId };
            }
            
            var lcSubSetElement = new StarSubsetElement
                                      {
                                          Element = pmSlicerElement,
                                          ElementId = pmSlicerElement.ID,
                                          DimId = lcDimId
                                      };


            // create a new RecalcServerAction for moving the dim from slicer to column or row axis
            var lcChangeType = RecalcStarAllPower.ERecalcStarAllPower.COLAXIS;
            // The column case uses COLSHEADERCLICK, which CreateRecalcStarAllPower sends as
            // COLAXIS with IsCols true. The row case keeps COLAXIS with IsCols false.
            if (pmIsColAxis)
            {
                lcChangeType = RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK;
                // NOTE: we clear the columns, since OLAP don't like the additional element in the column axis 
                // ORIGINAL comment: set the new dimension as col-axis
                pmAllPowerResult.TempDataSource.ColSubsets.Subsets.Clear();
                var lcDimSubSetCol = new StarDimSubset();
                // The subset gets a DimId only when the element has a Dim. The id built from the
                // element ID above is set on the subset element only.
                if (pmSlicerElement.Dim != null)
                {
                    lcDimSubSetCol.DimId = pmSlicerElement.Dim.DimId;
                    lcDimSubSetCol.DimId.ViewId = pmSlicerElement.ViewId;
                }
                lcDimSubSetCol.SubsetElements.Add(lcSubSetElement);
                pmAllPowerResult.TempDataSource.ColSubsets.Subsets.Add(lcDimSubSetCol);
            }
            else
            {
                // NOTE: we clear the rows, since OLAP don't like the additional element in the row axis 
                pmAllPowerResult.TempDataSource.RowSubsets.Subsets.Clear();
                // ORIGINAL comment: set the new dimension as row-axis
                var lcDimSubSetRow = new StarDimSubset();
                // Mirrors the column branch: the subset is given a DimId only when the element has
                // a Dim.
                if (pmSlicerElement.Dim != null)
                {
                    lcDimSubSetRow.DimId = pmSlicerElement.Dim.DimId;
                    lcDimSubSetRow.DimId.ViewId = pmSlicerElement.ViewId;
                }
                lcDimSubSetRow.SubsetElements.Add(lcSubSetElement);
                pmAllPowerResult.TempDataSource.RowSubsets.Subsets.Add(lcDimSubSetRow);
                
            }
            // A value of -1 means no slicer is to be removed after the loop.
            var removedSlicer = -1;
            
            var lcElementCounter = 0;
            // Only the first slicer with the same TempSmallDimID is handled. Replacing it in place
            // keeps its position, so slicers [A, B, C] with B matching and axis element X give [A,
            // X, C].
            foreach (StarElement element in pmAllPowerResult.TempDataSource.Slicers)
            {
                // replace the selected slicer element with the given axis element or remove it from the slicer list
                if (element.TempSmallDimID.Equals(pmSlicerElement.TempSmallDimID))
                {
                    if (pmAxisElement != null)
                    {
                        pmAllPowerResult.TempDataSource.Slicers[lcElementCounter] = pmAxisElement;
                    }
                    else
                    {
                        // Without an axis element, the index is remembered and the slicer is
                        // removed after the loop, since an array cannot shrink. For example, [A,
                        // B, C] with B matching gives [A, C].
                        removedSlicer = lcElementCounter;
                    }
                    break;
                }
                lcElementCounter++;
            }
            if (removedSlicer >= 0)
            {
                // A list copy allows removing one item; the array on the data source is then
                // replaced as a whole.
                List<StarElement> list = new List<StarElement>(pmAllPowerResult.TempDataSource.Slicers);
                list.RemoveAt(removedSlicer);
                pmAllPowerResult.TempDataSource.Slicers = list.ToArray();
            }

            // Goes through the overload that takes an action type, keeping the default ROWS recalc
            // type and an empty drill caption.
            var lcServerAction = CreateChangeTableDefRecalcServerAction(pmAllPowerResult,
                                                                        lcChangeType,
                                                                        EActionType.RECALC,
                                                                        pmAllPowerResult.TempDataSource
                                                                        );
            // Passing false means the move itself does not mark the document as changed.
            return await GetAllPowerResultByServerActionAsync(lcServerAction, false);
        }

        /// <summary>
        /// Reading the Guid for the log dereferences the document view control, so a null one fails
        /// here.
        /// </summary>
        public QueryHelper(WcfConnector pmWcfConnector, IDocumentViewControl pmDocumentViewControl)
        {
            Logger.LogDebug($"QueryHelper constructor document guid = {pmDocumentViewControl.Guid}");
            rtWcfConnector = pmWcfConnector;
            rtDocumentViewControl = pmDocumentViewControl;
        }
        public IDocumentViewControl GetDocumentView()
        {
            return rtDocumentViewControl;
        }

        /// <summary>
        /// Null when there is no connector; otherwise whatever result the connector last stored.
        /// </summary>
        public AllPowerResult LastAllPowerResult
        {
            get
            {
                return rtWcfConnector?.LastAllPowerResult;
            }
        }

        /// <summary>
        /// Picks a cube and two dimensions for a new query. The cube is the first COST or FINANCE
        /// cube. The column dimension is its first LAYOUT dimension, else its first dimension. The
        /// row dimension is its first STANDARD dimension, else the first dimension other than the
        /// column one. With no STANDARD dimension and a single dimension, the row dimension is
        /// null.
        /// </summary>
        public void GetDefaultOlapParams(out StarCube pmCube, out StarDim pmColDim, out StarDim pmRowDim)
        {
            pmCube = GetDefaultCube();

            pmColDim = DimByType(pmCube, EStarDimType.LAYOUT);
            if (pmColDim == null)
            {
                pmColDim = pmCube.Dims[0];
            }
            pmRowDim = DimByType(pmCube, EStarDimType.STANDARD);
            if (pmRowDim == null)
            {
                pmRowDim = DimExcept(pmCube, new[] { pmColDim });
            }
        }

        /// <summary>
        /// Returns the first cube of type COST or FINANCE in connector order, else the first cube.
        /// An empty cube list makes the index throw.
        /// </summary>
        private StarCube GetDefaultCube()
        {
            foreach (StarCube lcStarCube in rtWcfConnector.AllStarCubes)
            {
                if (lcStarCube.Type == EStarCubeType.COST || lcStarCube.Type == EStarCubeType.FINANCE)
                {
                    return lcStarCube;
                }
            }
            return rtWcfConnector.AllStarCubes[0];
        }

        /// <summary>
        /// Linear search: the first match wins, and null is returned when none matches.
        /// </summary>
        private StarDim DimByType(StarCube pmCube, EStarDimType pmDimType)
        {
            foreach (StarDim lcDim in pmCube.Dims)
            {
                if (lcDim.Type == pmDimType)
                {
                    return lcDim;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first dimension not in pmDims, compared with Enumerable.Contains and default
        /// equality. Returns null when every dimension is excluded.
        /// </summary>
        private StarDim DimExcept(StarCube pmCube, params StarDim[] pmDims)
        {
            foreach (StarDim lcDim in pmCube.Dims)
            {
                if (!pmDims.Contains(lcDim))
                {
                    return lcDim;
                }
            }
            return null;
        }
        #region DATA

        /// <summary>
        /// Writes one cell value through the connector, passing the old value, optional text and
        /// optional element bytes on unchanged. No change is marked and no view is updated here.
        /// </summary>
        public async Task<ServerData> WriteOlapDataAsync(int pmColindex, int pmRowindex, string pmObjectuid, double pmVal, double pmOldval, string pmValtext = "", byte[] pmSerCompElementIn = null)
        {
            return await rtWcfConnector.WriteOlapDataAsync(pmColindex, pmRowindex, pmObjectuid, pmVal, pmOldval, pmValtext, pmSerCompElementIn);
        }

        #endregion
        /// <summary>
        /// Hands the menu object, typed as object, on to the document view control unchanged.
        /// </summary>
        public void SetContextMenuForDocumentViewer(object contextMenu)
        {
            rtDocumentViewControl.SetContextMenu(contextMenu);
        }

        #region AdHoc-GRAPHIC

        /// <summary>
        /// Recalculates a chart. It marks the change up front when asked, builds the request from
        /// the graph definition and data source, and lets the chart round trip update the document,
        /// or the control in run-time mode. Passing the control's InstanceID makes that round trip
        /// use the control's ResourceId as the result instance id whenever InstanceID is not empty.
        /// </summary>
        public async Task<string> StartRecalc(GraphicViewControl pmGraphicViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource, bool pmIndicateChange, bool pmIsRunTimeModeOn = false)
        {
            Logger.LogDebug($"START QueryHelper.Graphics StartRecalc Instance='{pmGraphicViewControl.InstanceID}' RecalcType={pmRecalcType}");
            if (pmIndicateChange)
            {
                IndicateChange();
            }
            // Three arguments select the builder overload that takes a recalc type and an optional
            // data source.
            var lcServerAction = CreateChangeGraphDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            string lcError = await ProcessServerActionAndUpdate(pmGraphicViewControl, lcServerAction, pmGraphicViewControl.InstanceID, null, pmIndicateChange, pmIsRunTimeModeOn, null);
            Logger.LogDebug($"END QueryHelper.Graphics StartRecalc Error='{lcError}'");
            return lcError;
        }

        /// <summary>
        /// Takes the row member out of the row subsets of the data source (the result's own when none is given),
        /// suppresses rows without data when asked, and recalculates the chart.
        /// </summary>
        public async Task<string> RecalcHideShowRow(GraphicViewControl pmGraphicViewControl, AllPowerResult pmAllPowerResult, string pmRowMemberId,
            StarDataSource pmStarDataSource, string pmInstanceIdForMulti, bool pmHideIfNoDataRows)
        {
            // The given source, or the result's own, is edited in place and then sent. Rows are
            // matched by ElementId in every row subset.
            var lcStarDataSource = pmStarDataSource ?? pmAllPowerResult.TempDataSource;
            foreach (var lcSubset in lcStarDataSource.RowSubsets.Subsets)
            {
                lcSubset.SubsetElements.RemoveAll(lcElement => lcElement.ElementId == pmRowMemberId);
            }
            var lcDataOptions = lcStarDataSource.AnalysisOptions.DataOptions;
            // The option is added only once. An existing SuppressZeroRows is left in place when
            // pmHideIfNoDataRows is false.
            if (pmHideIfNoDataRows && !lcDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SuppressZeroRows))
            {
                lcDataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.SuppressZeroRows);
            }
            // Uses the Recalc type with the edited source. The change is marked inside the round
            // trip, because its indicate flag defaults to true.
            var lcServerAction = CreateChangeGraphDefRecalcServerAction(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.Recalc, lcStarDataSource);
            return await ProcessServerActionAndUpdate(pmGraphicViewControl, lcServerAction, pmInstanceIdForMulti);
        }

        /// <summary>
        /// Stores a new graph definition and recalculates. With no multi instance id, the new
        /// definition travels only on the request. With one, it is also cloned onto the returned
        /// result, and the document update is told that the definition changed.
        /// </summary>
        internal async Task<string> SetGraphDefChanged(
            GraphicViewControl pmGraphViewControl, AllPowerResult pmAllPowerResult,
            PresGraphDef pmGraphDef, string pmInstanceIdForMulti = "", bool pmDoIndicateChange = true)
        {
            if (pmDoIndicateChange)
            {
                IndicateChange();
            }
            var lcServerAction = CreateChangeGraphDefRecalcServerAction(pmAllPowerResult, pmGraphDef);
            if (string.IsNullOrEmpty(pmInstanceIdForMulti))
            {
                return await ProcessServerActionAndUpdate(pmGraphViewControl, lcServerAction, pmInstanceIdForMulti, null, pmDoIndicateChange, false, null);
            }
            else
            {
                // In the multi path the change flag is always true, whatever pmDoIndicateChange
                // says.
                return await ProcessServerActionAndUpdate(pmGraphViewControl, lcServerAction, pmInstanceIdForMulti, pmGraphDef, true, false);
            }
        }

        /// <summary>
        /// Common chart round trip. It sets the document busy and takes its token, runs the action,
        /// and carries the view's current presentation definitions over to the new result. It can
        /// then override the data options and graph definition before pushing the result to the
        /// document or the control. Any exception ends the round trip and its message is returned;
        /// an empty string means success. The busy flag is reset in every case.
        /// </summary>
        private async Task<string> ProcessServerActionAndUpdate(GraphicViewControl pmViewControl, ServerAction pmServerAction, string pmInstanceIdForMulti = "",
            PresGraphDef pmGraphDef = null, bool pmIndicateChange = true, bool pmIsRunTimeModeOn = false, List<StarAnalysisOptions.EPLanravanDataOption> pmDataOptions = null)
        {
            string lcError = "";
            Logger.LogDebug($"START QueryHelper.Graphic ProcessServerActionAndUpdate ServerAction={pmServerAction.ActionType}");
            try
            {
                // A default token cannot be cancelled; it is replaced by the document's token when
                // there is a document view control.
                CancellationToken token = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    token = rtDocumentViewControl.Token;
                }
                // A non-empty pmInstanceIdForMulti switches the result instance id to the
                // control's ResourceId, not to the instance id itself. An empty one, a null
                // control or a null ResourceId gives "".
                var lcAllPowerResultInstanceId = string.IsNullOrEmpty(pmInstanceIdForMulti) ? "" : pmViewControl?.ResourceId ?? "";
                var lcAllPowerResult = await GetAllPowerResultByServerActionAsync(pmServerAction, pmIndicateChange, token, lcAllPowerResultInstanceId);
                
                // A null result is only logged here, and processing continues.
                if (lcAllPowerResult == null)
                {
                    Logger.LogDebug($"ERROR QueryHelper.Graphic ProcessServerActionAndUpdate ServerAction={pmServerAction.ActionType} AllPowerResult==null");
                }

                // Calls the common-controls helper of the same name, not the static
                // PreservePresDefs of this class.
                lcAllPowerResult = GalmeVo.WPF.CommonControls.Controls.Query.QueryHelper.PreservePresDefs(pmViewControl.ActualAllPowerResult, lcAllPowerResult);

                // Replaces the returned data options with the caller's list. SetChartType uses
                // this to put back the options it held before the request builder rewrote them.
                if (pmDataOptions != null)
                {
                    lcAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Clear();
                    foreach (StarAnalysisOptions.EPLanravanDataOption eDataOption in pmDataOptions)
                        lcAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(eDataOption);
                }

                // The definition is cloned so the result does not hold the caller's object. A
                // non-null definition also tells UpdateAsync that the definition changed.
                if (pmGraphDef != null)
                {
                    lcAllPowerResult.GraphDef = ProtobufHelper.Clone(pmGraphDef);
                }

                if (rtDocumentViewControl != null)
                {
                    // In run-time mode the control is updated directly and its error text is
                    // returned. Otherwise the document update yields no error text, and only
                    // exceptions produce one.
                    if (pmIsRunTimeModeOn)
                    {
                        lcError = await pmViewControl.Update(lcAllPowerResult);
                    }
                    else
                    {
                        Logger.LogDebug($"QueryHelper.Graphic ProcessServerActionAndUpdate -> rtDocumentViewControl.UpdateAsync rtDocumentViewControl guid = {rtDocumentViewControl.Guid}");
                        await rtDocumentViewControl.UpdateAsync(lcAllPowerResult, pmInstanceIdForMulti, token, pmGraphDef != null, pmIndicateChange);
                        Logger.LogDebug($"QueryHelper.Graphic ProcessServerActionAndUpdate <- rtDocumentViewControl.UpdateAsync");
                    }
                }
                else
                {
                    lcError = await pmViewControl.Update(lcAllPowerResult);
                }
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            finally
            {
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                }
            }

            Logger.LogDebug("END QueryHelper.Graphic ProcessServerActionAndUpdate");
            return lcError;
        }

        /// <summary>
        /// Round trip for a multi document. One action returns a result per view, and each graphic
        /// view found for a result is updated. Results are paired by position with the object uids
        /// stored on the request, so the index advances for null results too.
        /// </summary>
        private async Task<string> ProcessServerActionAndUpdateMulti(GraphicViewControl pmViewControl, ServerAction pmServerAction,
            PresGraphDef pmGraphDef = null, bool pmIndicateChange = true, bool pmIsRunTimeModeOn = false)
        {
            string lcError = "";
            Logger.LogDebug($"START QueryHelper.Graphic ProcessServerActionAndUpdateMulti ServerAction={pmServerAction.ActionType}");
            try
            {
                CancellationToken token = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    token = rtDocumentViewControl.Token;
                }
                var lcAllPowerResultList = await GetAllPowerResultsByServerActionAsync(pmServerAction, pmIndicateChange, token);
                // A null or empty list is only logged. A null list skips every update and returns
                // an empty error.
                if (lcAllPowerResultList == null || lcAllPowerResultList.Count == 0)
                {
                    Logger.LogDebug($"ERROR QueryHelper.Graphic ProcessServerActionAndUpdateMulti ServerAction={pmServerAction.ActionType} AllPowerResult==null");
                }
                if (lcAllPowerResultList != null)
                {
                    var lcActMultiObjIndex = 0;
                    string[] lcObjectUidsForMulti = null;
                    // Takes the uid array from the first request entry that has a MultiObjectUid.
                    // The multi history builder puts both values on the first entry.
                    foreach (RecalcStarAllPower lcRecalcStarObjPower in pmServerAction.SaveList)
                    {
                        if (lcRecalcStarObjPower != null && !string.IsNullOrEmpty(lcRecalcStarObjPower.MultiObjectUid))
                        {
                            lcObjectUidsForMulti = lcRecalcStarObjPower.ObjectUidsForMulti;
                            break;
                        }
                    }

                    foreach (AllPowerResult lcAllPowerResult in lcAllPowerResultList)
                    {
                        if (lcAllPowerResult != null)
                        {
                            var lcObjectUidForAllPaerControl = lcAllPowerResult.ActiveAllPowerControlID;

                            // When the array has an entry for this position, it replaces the
                            // result's active control id. With uids [u1, null], the second result
                            // keeps its own id because of the ?? fallback.
                            if (lcActMultiObjIndex < (lcObjectUidsForMulti?.Length ?? 0))
                            {
                                lcObjectUidForAllPaerControl = lcObjectUidsForMulti[lcActMultiObjIndex] ?? lcAllPowerResult.ActiveAllPowerControlID;
                                if (!string.Equals(lcObjectUidForAllPaerControl, lcAllPowerResult.ActiveAllPowerControlID))
                                {
                                    lcAllPowerResult.ActiveAllPowerControlID = lcObjectUidForAllPaerControl;
                                }
                            }

                           
                            // Views are looked up by that id. A result whose view is missing, or
                            // whose content is not a graphic view, is skipped without an error.
                            if (rtDocumentViewControl?.GetResultView(lcObjectUidForAllPaerControl)?.ContentViewControl is GraphicViewControl lcGraphicViewControl)
                            {                                
                                var lcUsed = GalmeVo.WPF.CommonControls.Controls.Query.QueryHelper.PreservePresDefs(lcGraphicViewControl.ActualAllPowerResult, lcAllPowerResult);


                                if (rtDocumentViewControl != null)
                                {
                                    if (pmIsRunTimeModeOn)
                                    {
                                        // Each update overwrites lcError, so in run-time mode the
                                        // returned text is that of the last view updated.
                                        lcError = await lcGraphicViewControl.Update(lcUsed);
                                    }
                                    else
                                    {
                                        Logger.LogDebug($"QueryHelper.Graphic ProcessServerActionAndUpdateMulti -> rtDocumentViewControl.UpdateAsync rtDocumentViewControl guid = {rtDocumentViewControl.Guid}");
                                        // Each view is updated with its own InstanceID. The
                                        // definition flag is false when no graph definition is
                                        // passed, as in the call from
                                        // StartRecalcWithHistViewControls.
                                        await rtDocumentViewControl.UpdateAsync(lcUsed, lcGraphicViewControl.InstanceID, token, pmGraphDef != null, pmIndicateChange);
                                        Logger.LogDebug($"QueryHelper.Graphic ProcessServerActionAndUpdateMulti <- rtDocumentViewControl.UpdateAsync");
                                    }

                                }
                                else
                                {
                                    lcError = await lcGraphicViewControl.Update(lcUsed);
                                }
                            }
                        }
                        lcActMultiObjIndex++;
                    }
                    
                }
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            finally
            {
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                }
            }

            Logger.LogDebug("END QueryHelper.Graphic ProcessServerActionAndUpdateMulti");
            return lcError;
        }

        /// <summary>
        /// Single-entry chart request built from a recalc type and an optional data source.
        /// </summary>
        private ServerAction CreateChangeGraphDefRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource = null)
        {
            var lcRecalcStarAllPowerList = CreateChangeGraphDefRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// Chart request with history. For a multi document it holds one entry per single-view
        /// history.
        /// </summary>
        private ServerAction CreateChangeGraphDefRecalcServerActionWithHistory(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource,
            StarHistory history, IStarObj starObj, IStarObj multiStarObj, StarHistory multiGraphHistoryIn = null)
        {
            var lcRecalcStarAllPowerList = CreateChangeGraphDefRecalcStarAllPowerListWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj, multiStarObj, multiGraphHistoryIn);

            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// For a multi document, creates one request per view that has a matching single-view
        /// history. The first request is tagged with all view uids, the sync dimensions and the
        /// master uid. For a single document, creates one request from the history, the result's
        /// graph definition and the object's session uid. Exceptions are logged and the entries
        /// built so far are returned.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeGraphDefRecalcStarAllPowerListWithHistory(AllPowerResult pmAllPowerResult,
            RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource, StarHistory history, IStarObj starObj,
            IStarObj starObjMultiIn, StarHistory multiGraphHistoryIn = null)
        {
            List<RecalcStarAllPower> rlcRetList = new List<RecalcStarAllPower>();

            try
            {
                // caused by the introduction of the new dim-structure of the StarDataSource
                RecalcStarAllPower lcRecalcStarAllPower = null;
                if (starObjMultiIn != null && starObjMultiIn.MultiStarDocs != null)
                {
                    // Every view gets a slot in the uid array. A view without an object keeps a
                    // null slot.
                    int lcCountMulti = starObjMultiIn.MultiStarDocs.Count;
                    string[] lcObjectUidsForMulti = new string[lcCountMulti];
                    for (int lcMulti = 0; lcMulti < lcCountMulti; lcMulti++)
                    {
                        IStarLightLanravanObj lcLanravanObjMulti = starObjMultiIn.MultiStarDocs[lcMulti].LanravanObj;
                        if (lcLanravanObjMulti != null)
                        {
                            lcObjectUidsForMulti[lcMulti] = lcLanravanObjMulti.SessionObjectUid;
                            if (multiGraphHistoryIn != null)
                            {
                                // Requests are made only for indices inside the history list.
                                // Three views with two single histories give requests for views 0
                                // and 1, while view 2 only has its uid recorded.
                                if (multiGraphHistoryIn?.SingleHistoryInMulti?.Count > 0
                                    && lcMulti < multiGraphHistoryIn?.SingleHistoryInMulti?.Count)
                                {
                                    var lcSingleGraphHistory = multiGraphHistoryIn.SingleHistoryInMulti[lcMulti];
                                    if (lcSingleGraphHistory != null)
                                    {
                                        lcRecalcStarAllPower = new RecalcStarAllPower
                                        {
                                            ActualObjectUidinMulti = lcSingleGraphHistory.ObjectUid,
                                            Name = "AdHocObject",
                                            RecalcType = pmRecalcType,
                                            DataSource = lcSingleGraphHistory.DataSource,
                                            ObjectUid = lcSingleGraphHistory.ObjectUid,
                                            IsCols = pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK,
                                            History = lcSingleGraphHistory,
                                            PlannerSendData = null,
                                            DoSave = false
                                        };
                                        rlcRetList.Add(lcRecalcStarAllPower);
                                    }
                                }
                            }
                        }
                    }
                    if (rlcRetList.Count > 0)
                    {
                        // Only the first entry carries the uid array, and the multi round trip
                        // looks for it there.
                        rlcRetList[0].ObjectUidsForMulti = lcObjectUidsForMulti;
                        lcRecalcStarAllPower = rlcRetList[0]; 

                        // The sync dimension ids are copied into a new array on the first entry.
                        if (pmAllPowerResult.MultiDocDef != null && pmAllPowerResult.MultiDocDef.SyncDimIds != null)
                        {
                        int lcCountSyncDims = pmAllPowerResult.MultiDocDef.SyncDimIds.Count;
                        string[] lcSyncDims = new string[lcCountSyncDims];
                        for (int lcSync = 0; lcSync < lcCountSyncDims; lcSync++)
                        {
                            lcSyncDims[lcSync] = pmAllPowerResult.MultiDocDef.SyncDimIds[lcSync];
                        }
                        lcRecalcStarAllPower.SyncDims = lcSyncDims;}
                    }
                    // set the unique id of each single graphdef as unique id for multidoc master
                    if (starObjMultiIn.LanravanObj != null && lcRecalcStarAllPower != null)
                    {
                        if (!string.IsNullOrEmpty(starObjMultiIn.LanravanObj.SessionObjectUid))
                        {
                            lcRecalcStarAllPower.MultiObjectUid = starObjMultiIn.LanravanObj.SessionObjectUid;
                        }
                        else
                        {
                            lcRecalcStarAllPower.MultiObjectUid = starObjMultiIn.ResId;
                        }
                    }

                    // Returns from inside the try. The return after the catch is reached only for
                    // a single document or after an exception.
                    return rlcRetList;
                }
                else
                {
                    // Single document: starObj must not be null, because starObj.LanravanObj is
                    // dereferenced below without a null check.
                    lcRecalcStarAllPower = CreateRecalcStarAllPowerWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
                    lcRecalcStarAllPower.GraphDef = pmAllPowerResult.GraphDef;
                    // The session uid wins; the active control id is used only when the session
                    // uid is null.
                    lcRecalcStarAllPower.ActualObjectUidinMulti = starObj.LanravanObj.SessionObjectUid ?? pmAllPowerResult.ActiveAllPowerControlID;
                    rlcRetList.Add(lcRecalcStarAllPower);
                }
            }
            catch (Exception e)
            {
                // A failure is logged, and the list returned may be empty or partial.
                Logger.Log(e);
            }
            return rlcRetList;
        }

        /// <summary>
        /// Builds the request first, then attaches the result's current graph definition.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeGraphDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            var lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            lcRecalcStarAllPower.GraphDef = pmAllPowerResult.GraphDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// GRAPHSAVE request. The new definition is stored on the result, and the request takes the
        /// definition the result holds afterwards.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeGraphDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, PresGraphDef pmGraphDef)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.GRAPHSAVE, null);

            // caused by the introduction of the new dim-structure of the StarDataSource
            try
            {
                pmAllPowerResult.GraphDef = pmGraphDef;
            }
            catch
            {
                // ignored
            }
            lcRecalcStarAllPower.GraphDef = pmAllPowerResult.GraphDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        private ServerAction CreateChangeGraphDefRecalcServerAction(AllPowerResult pmAllPowerResult, PresGraphDef pmGraphDef)
        {
            var lcRecalcStarAllPowerList = CreateChangeGraphDefRecalcStarAllPowerList(pmAllPowerResult, pmGraphDef);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// Default chart definition: stacked bars, data point labels shown, Verdana 8 pt black text
        /// for every labelled part with a bold main title, empty formats and footnote, and
        /// transparent backgrounds. It is static, so it needs no helper instance.
        /// </summary>
        public static PresGraphDef InitPresGraphDef()
        {
            // Font name and size shared by every appearance in the definition.
            const string cDefcontrolfaceName = "Verdana";
            const float cDeffontheight = 8;
            // ChartType is StackedBar while ChartTypeUwp is Bar. The ABCD class percentages of 80,
            // 15, 5 and 0 add up to 100.
            return new PresGraphDef
            {
                ChartType = EChartType.StackedBar,
                ChartTypeUwp = EChartType.Bar,
                ChartTypeDeviant = new List<DeviantChartType>(),
                ShowDataPointLabels = true,
                Title1Appearance = new PresAppearance
                {
                    FontData = new PresAppearance.WinFontData
                    {
                        Name = cDefcontrolfaceName,
                        SizeInPoints = cDeffontheight,
                        Bold = true
                    },
                    ForeColor = new ArgbColor(0, 0, 0)
                },
                TitleAdditionalAppearance = new PresAppearance
                {
                    FontData = new PresAppearance.WinFontData
                    {
                        Name = cDefcontrolfaceName,
                        SizeInPoints = cDeffontheight
                    },
                    ForeColor = new ArgbColor(0, 0, 0)
                },
                DataLabelAppearance = new PresAppearance
                {
                    FontData = new PresAppearance.WinFontData
                    {
                        Name = cDefcontrolfaceName,
                        SizeInPoints = cDeffontheight
                    },
                    ForeColor = new ArgbColor(0, 0, 0)
                },
                DataSumLabelAppearance = new PresAppearance
                {
                    FontData = new PresAppearance.WinFontData
                    {
                        Name = cDefcontrolfaceName,
                        SizeInPoints = cDeffontheight
                    },
                    ForeColor = new ArgbColor(0, 0, 0)
                },
                YAxisAppearance = new PresAppearance
                {
                    FontData = new PresAppearance.WinFontData
                    {
                        Name = cDefcontrolfaceName,
                        SizeInPoints = cDeffontheight
                    },
                    ForeColor = new ArgbColor(0, 0, 0)
                },
                XAxisAppearance = new PresAppearance
                {
                    FontData = new PresAppearance.WinFontData
                    {
                        Name = cDefcontrolfaceName,
                        SizeInPoints = cDeffontheight
                    },
                    ForeColor = new ArgbColor(0, 0, 0)
                },
                YAxisFormat = "",
                SecondYAxisColor = new ArgbColor(0, 0, 0),
                SecondaryYaxisRowID = "",
                FootNote = "",
                AbcdDef = new AbcdDef
                {
                    ClassAColor = new ArgbColor(192, 192, 192),
                    ClassBColor = new ArgbColor(128, 128, 128),
                    ClassCColor = new ArgbColor(0, 0, 0),
                    ClassDColor = new ArgbColor(255, 255, 255),
                    ClassAPercent = 80.0,
                    ClassBPercent = 15.0,
                    ClassCPercent = 5.0,
                    ClassDPercent = 0.0
                },
                BackGroundColor = new ArgbColor(255, 255, 255, 0) { isTransparent = true },
                InsideColor = new ArgbColor(255, 255, 255, 0) { isTransparent = true }
            };
        }

        /// <summary>
        /// GRAPHSAVE request carrying a new stacking type; the result's graph definition is changed
        /// before the request takes it.
        /// </summary>
        private ServerAction CreateChangeGraphDefRecalcServerAction(AllPowerResult pmAllPowerResult, EChartStackedType pmFormatStackingType)
        {
            var lcRecalcStarAllPowerList = CreateChangeGraphDefRecalcStarAllPowerList(pmAllPowerResult, pmFormatStackingType);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }
        /// <summary>
        /// GRAPHSAVE request carrying the thousand separator flag, set on the result's graph
        /// definition first.
        /// </summary>
        private ServerAction CreateChangeGraphDefRecalcServerAction(AllPowerResult pmAllPowerResult, bool pmHideThousandSeparator)
        {
            var lcRecalcStarAllPowerList = CreateChangeGraphDefRecalcStarAllPowerList(pmAllPowerResult, pmHideThousandSeparator);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// Writes the stacking type onto the result's graph definition before it is attached to the
        /// request. A failing conversion falls back to STANDARD.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeGraphDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, EChartStackedType pmFormatStackingType)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.GRAPHSAVE, null);

            // caused by the introduction of the new dim-structure of the StarDataSource
            try
            {
                // Enum.Parse with the value's own name returns that same EChartStackedType value,
                // boxed. It is then cast to PresGraphDef.EStackedChartType; any exception on the
                // way leaves STANDARD.
                pmAllPowerResult.GraphDef.StackedChartType = (PresGraphDef.EStackedChartType)Enum.Parse(typeof(EChartStackedType), pmFormatStackingType.ToString());
            }
            catch
            {
                pmAllPowerResult.GraphDef.StackedChartType = PresGraphDef.EStackedChartType.STANDARD;
            }
            lcRecalcStarAllPower.GraphDef = pmAllPowerResult.GraphDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Sets the flag on the result's graph definition and attaches that definition to a
        /// GRAPHSAVE request.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeGraphDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, bool pmHideThousandSeparator)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.GRAPHSAVE, null);

            // caused by the introduction of the new dim-structure of the StarDataSource
            try
            {
                pmAllPowerResult.GraphDef.HideThousandSeparator = pmHideThousandSeparator;
            }
            catch
            {
                pmAllPowerResult.GraphDef.HideThousandSeparator = false;
            }
            lcRecalcStarAllPower.GraphDef = pmAllPowerResult.GraphDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Changes the stacking type and recalculates. In a multi document, the new setting is also
        /// applied to a clone of the view's current definition, which is passed on and written onto
        /// the returned result. The selected result gets a separate clone of the view's definition
        /// as it is at that point.
        /// </summary>
        public async Task<string> SetFormatStackingType(GraphicViewControl pmGraphicViewControl, AllPowerResult pmAllPowerResult, EChartStackedType pmFormatStackingType)
        {
            IndicateChange();
            var lcServerAction = CreateChangeGraphDefRecalcServerAction(pmAllPowerResult, pmFormatStackingType);
            var lcNewGraphDef = (PresGraphDef)null;
            if (pmGraphicViewControl.ActualAllPowerResult.MultiDocDef != null)
            {
                // GraphDef is a reference type - make a copy
                lcNewGraphDef = ProtobufHelper.Clone(pmGraphicViewControl.ActualAllPowerResult.GraphDef);
                // caused by the introduction of the new dim-structure of the StarDataSource
                try
                {
                    lcNewGraphDef.StackedChartType = (PresGraphDef.EStackedChartType)Enum.Parse(typeof(EChartStackedType), pmFormatStackingType.ToString());
                }
                catch
                {
                    lcNewGraphDef.StackedChartType = PresGraphDef.EStackedChartType.STANDARD;
                }

                // The selected result gets its own clone, so it does not hold the view's
                // definition object.
                rtDocumentViewControl.SelectedAllPowerResult.GraphDef = ProtobufHelper.Clone(pmGraphicViewControl.ActualAllPowerResult.GraphDef);
            }

            return await ProcessServerActionAndUpdate(pmGraphicViewControl, lcServerAction, pmGraphicViewControl.InstanceID, lcNewGraphDef);
        }

        /// <summary>
        /// Same flow as SetFormatStackingType, applied to the thousand separator flag.
        /// </summary>
        public async Task<string> SetHideThousandSeparator(GraphicViewControl pmGraphicViewControl, AllPowerResult pmAllPowerResult, bool pmHideThousandSeparator)
        {
            IndicateChange();
            var lcServerAction = CreateChangeGraphDefRecalcServerAction(pmAllPowerResult, pmHideThousandSeparator);
            var lcNewGraphDef = (PresGraphDef)null;
            if (pmGraphicViewControl.ActualAllPowerResult.MultiDocDef != null)
            {
                // GraphDef is a reference type - make a copy
                lcNewGraphDef = ProtobufHelper.Clone(pmGraphicViewControl.ActualAllPowerResult.GraphDef);

                lcNewGraphDef.HideThousandSeparator = pmHideThousandSeparator;

                rtDocumentViewControl.SelectedAllPowerResult.GraphDef = ProtobufHelper.Clone(pmGraphicViewControl.ActualAllPowerResult.GraphDef);
            }

            return await ProcessServerActionAndUpdate(pmGraphicViewControl, lcServerAction, pmGraphicViewControl.InstanceID, lcNewGraphDef);
        }

        /// <summary>
        /// Applies a new multi-document layout. It marks both change flags, rearranges the views
        /// locally, then sends the modify action built from the master result and the theme. The
        /// new definition is stored on the master only after the server call returns, so a failing
        /// call leaves the master's old definition in place.
        /// </summary>
        public async Task SetMultiDocDefChangedAsync(PresMultiDocDef pmMultiDocDefChanged)
        {
            IndicateChange(true);
            ReArrangeMultiDocument(pmMultiDocDefChanged);

            var lcModiyMultiDocDefServerAction = BelveRio.Helpers.ServerActionHelper.CreateModifyMultiDocDefServerAction(pmMultiDocDefChanged,
                rtDocumentViewControl.MasterAllPowerResult, rtDocumentViewControl.LanravanTheme);
            // Runs without cancellation and with an empty instance id; the returned result is not
            // kept.
            await rtDocumentViewControl.ExecuteServerActionAsync(lcModiyMultiDocDefServerAction, default(CancellationToken), "");

            rtDocumentViewControl.MasterAllPowerResult.MultiDocDef = pmMultiDocDefChanged;
        }

        /// <summary>
        /// Layout errors are logged and swallowed, so the server update still runs.
        /// </summary>
        private void ReArrangeMultiDocument(PresMultiDocDef pmMultiDocDefChanged)
        {
            try
            {
                rtDocumentViewControl?.ReArrangeMultiDocument(pmMultiDocDefChanged);
            }
            catch (Exception e)
            {
                Logger.LogDebug($"!!!! ReArrangeMultiDocument exception = {e.Message}");
            }
            
        }

        /// <summary>
        /// Changes the chart type. For horizontal bar types, the current data options are copied
        /// first, because building the request rewrites them; the copy is later put back on the
        /// returned result. For example, options [SIDEWAY, SHOWDROPLINES] go to the server as
        /// [CUMULATIVE], but the returned result ends up with [SIDEWAY, SHOWDROPLINES].
        /// </summary>
        public async Task<string> SetChartType(GraphicViewControl pmGraphicViewControl, AllPowerResult pmAllPowerResult, EChartType pmChartType, DocumentViewControl documentViewControl)
        {
            IndicateChange();
            List<StarAnalysisOptions.EPLanravanDataOption> lcDataOptions = null;
            if (pmChartType.IsAnyOf(EChartType.HorizontalBar, EChartType.WPFHorizontalBarChart))
            {
                lcDataOptions = new List<StarAnalysisOptions.EPLanravanDataOption>();
                foreach (StarAnalysisOptions.EPLanravanDataOption eDataOption in pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions)
                    lcDataOptions.Add(eDataOption);
            }

            var lcServerAction = CreateChangeGraphDefRecalcServerAction(pmAllPowerResult, pmChartType);
            var lcNewGraphDef = (PresGraphDef)null;
            // For a multi document, a clone of the view's definition with the new type is written
            // onto the returned result.
            if (pmGraphicViewControl.ActualAllPowerResult.MultiDocDef != null)
            {
                // GraphDef is a reference type - make a copy
                lcNewGraphDef = ProtobufHelper.Clone(pmGraphicViewControl.ActualAllPowerResult.GraphDef);
                lcNewGraphDef.ChartType = pmChartType;

                rtDocumentViewControl.SelectedAllPowerResult.GraphDef = ProtobufHelper.Clone(pmGraphicViewControl.ActualAllPowerResult.GraphDef);
            }

            return await ProcessServerActionAndUpdate(pmGraphicViewControl, lcServerAction, pmGraphicViewControl.InstanceID, lcNewGraphDef, true, false, lcDataOptions);
        }

        private ServerAction CreateChangeGraphDefRecalcServerAction(AllPowerResult pmAllPowerResult, EChartType pmChartType)
        {
            var lcRecalcStarAllPowerList = CreateChangeGraphDefRecalcStarAllPowerList(pmAllPowerResult, pmChartType);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// Sets the chart type on the result's definition and derives ChartTypeUwp.
        /// WPFHorizontalBarChart is stored as HorizontalBar with ChartTypeUwp
        /// WPFHorizontalBarChart. HorizontalBar gets ChartTypeUwp Bar, and so does any other type.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeGraphDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, EChartType pmChartType)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.GRAPHSAVE, null);

            pmAllPowerResult.GraphDef.ChartType = pmChartType;
            if (pmChartType == EChartType.WPFHorizontalBarChart)
            {
                pmAllPowerResult.GraphDef.ChartType = EChartType.HorizontalBar;
                pmAllPowerResult.GraphDef.ChartTypeUwp = EChartType.WPFHorizontalBarChart;

                // Horizontal bars drop CUMULATIVE, SIDEWAY, SHOWDROPLINES and PERCENTSTKCHART,
                // then add CUMULATIVE. Removing it first avoids a second entry when it was set
                // once.
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.CUMULATIVE);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SIDEWAY);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SHOWDROPLINES);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.PERCENTSTKCHART);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.CUMULATIVE);
            }
            else if (pmChartType == EChartType.HorizontalBar)
            {
                pmAllPowerResult.GraphDef.ChartTypeUwp = EChartType.Bar;

                // Same option rewrite as the WPF horizontal bar branch.
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.CUMULATIVE);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SIDEWAY);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.SHOWDROPLINES);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption.PERCENTSTKCHART);
                pmAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.CUMULATIVE);
            }
            else
            {
                pmAllPowerResult.GraphDef.ChartTypeUwp = EChartType.Bar;
            }
            lcRecalcStarAllPower.GraphDef = pmAllPowerResult.GraphDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Marks a change even when nothing is created. The new multi document is created only when
        /// the result, the definition and the document view control are all present. Exceptions
        /// come back as their message.
        /// </summary>
        public async Task<string> InitNewMultiDocDefChanged(AllPowerResult pmAllPowerResult, PresMultiDocDef pmMultiDocDefChanged)
        {
            string lcError = "";
            try
            {
                IndicateChange();
                if (pmAllPowerResult != null && pmMultiDocDefChanged != null && rtDocumentViewControl != null)
                {
                    await rtDocumentViewControl.CreateNewMultiDocumentAsync(pmAllPowerResult, pmMultiDocDefChanged);
                }
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            return lcError;
        }
        #endregion
        #region AdHoc-MAP

        /// <summary>
        /// Sends a new map definition and marks the change. No view is updated, and only an
        /// exception message comes back.
        /// </summary>
        internal async Task<string> SetMapDefChangedNoUpdate(IMapViewControl pmMapViewControl, AllPowerResult pmAllPowerResult, PresMapDef pmMapDef)
        {
            IndicateChange();
            var lcServerAction = CreateChangeMapDefRecalcServerAction(pmAllPowerResult, pmMapDef);
            return await ProcessServerActionNoUpdate(lcServerAction, true);
        }

        /// <summary>
        /// Single-entry MAPSAVE request built from the new map definition.
        /// </summary>
        private ServerAction CreateChangeMapDefRecalcServerAction(AllPowerResult pmAllPowerResult, PresMapDef pmMapDef)
        {
            var lcRecalcStarAllPowerList = CreateChangeMapDefRecalcStarAllPowerList(pmAllPowerResult, pmMapDef);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// MAPSAVE request. The definition is stored on the result first, and the request takes it
        /// from there.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeMapDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, PresMapDef pmMapDef)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.MAPSAVE, null);

            // caused by the introduction of the new dim-structure of the StarDataSource
            try
            {
                pmAllPowerResult.MapDef = pmMapDef;
            }
            catch
            {
                // ignored
            }
            lcRecalcStarAllPower.MapDef = pmAllPowerResult.MapDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Runs an action only for its effect on the server and document. The returned result is
        /// dropped, and only an exception message comes back.
        /// </summary>
        private async Task<string> ProcessServerActionNoUpdate(ServerAction pmServerAction, bool pmIndicateChange)
        {
            string lcError = "";
            try
            {
                await GetAllPowerResultByServerActionAsync(pmServerAction, pmIndicateChange);
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            return lcError;
        }

        /// <summary>
        /// Map recalculation. When pmIndicateChange is true, the change is marked here and again
        /// during the server call, which has the same effect as marking it once.
        /// </summary>
        public async Task<string> StartRecalc(IMapViewControl pmMapViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, 
            StarDataSource pmStarDataSource, bool pmIndicateChange = true)
        {
            if (pmIndicateChange)
            {
                IndicateChange();
            }
            var lcServerAction = CreateChangeMapDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return await ProcessServerActionAndUpdate(pmMapViewControl, lcServerAction, pmIndicateChange);
        }

        private ServerAction CreateChangeMapDefRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource = null)
        {
            var lcRecalcStarAllPowerList = CreateChangeMapDefRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        private ServerAction CreateChangeMapDefRecalcServerActionWithHistory(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource,
            StarHistory history, IStarObj starObj)
        {
            var lcRecalcStarAllPowerList = CreateChangeMapDefRecalcStarAllPowerListWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// History request for a map, carrying the result's current map definition.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeMapDefRecalcStarAllPowerListWithHistory(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource, StarHistory history, IStarObj starObj)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPowerWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
            lcRecalcStarAllPower.MapDef = pmAllPowerResult.MapDef;
            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        private List<RecalcStarAllPower> CreateChangeMapDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            lcRecalcStarAllPower.MapDef = pmAllPowerResult.MapDef;
            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Map round trip. It sets the busy flag and takes the document token, makes the server
        /// call, and carries the definitions over with this class's own PreservePresDefs. It then
        /// updates the document with an empty instance id, or the control when there is no document
        /// view control. The document update always receives true as its last argument, whatever
        /// pmIndicateChange is.
        /// </summary>
        private async Task<string> ProcessServerActionAndUpdate(IMapViewControl pmViewControl, ServerAction pmServerAction,  bool pmIndicateChange = true)
        {
            string lcError = "";
            try
            {
                CancellationToken token = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    token = rtDocumentViewControl.Token;
                }
                var lcAllPowerResult = await GetAllPowerResultByServerActionAsync(pmServerAction, pmIndicateChange, token);
                lcAllPowerResult = PreservePresDefs(pmViewControl.ActualAllPowerResult, lcAllPowerResult);
                if (rtDocumentViewControl != null)
                {
                    await rtDocumentViewControl.UpdateAsync(lcAllPowerResult, "", token, false, true);
                }
                else
                {
                    lcError = await pmViewControl.Update(lcAllPowerResult);
                }
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            finally
            {
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                }
            }
            return lcError;
        }

        /// <summary>
        /// pmUpdate chooses between a full round trip that updates the view and a send-only call;
        /// both paths mark the change.
        /// </summary>
        internal async Task<string> SetMapDefChanged(IMapViewControl pmMapViewControl, AllPowerResult pmAllPowerResult, PresMapDef pmMapDef, bool pmUpdate)
        {
            IndicateChange();
            var lcServerAction = CreateChangeMapDefRecalcServerAction(pmAllPowerResult, pmMapDef);
            return pmUpdate 
                ? await ProcessServerActionAndUpdate(pmMapViewControl, lcServerAction, true) 
                : await ProcessServerActionNoUpdate(lcServerAction, pmAllPowerResult, true);
            
         }

        #endregion AdHoc-MAP

        #region AdHoc-TABLE
        /// <summary>
        /// Preserve already defined presentation definitions in a new AllPowerResult.
        /// </summary>
        /// <param name="pmUsedAllPowerResult">presentation definitions to preserve</param>
        /// <param name="pmServerActionAllPowerResult">new result</param>
        /// <returns>new result with preserved presentation definitions</returns>
        public static AllPowerResult PreservePresDefs(AllPowerResult pmUsedAllPowerResult, AllPowerResult pmServerActionAllPowerResult)
        {
            // Nothing is copied if either result is null, and the new result is returned as given.
            // Each definition present on the old result replaces the new one with a clone, while
            // definitions missing on the old result keep the server's value. For example, an old
            // result with only a TableDef changes only the new result's TableDef.
            if (pmServerActionAllPowerResult != null && pmUsedAllPowerResult != null)
            {
                if (pmUsedAllPowerResult.GraphDef != null)
                {
                    pmServerActionAllPowerResult.GraphDef = ProtobufHelper.Clone(pmUsedAllPowerResult.GraphDef);
                    // předpokládám, že GraphDef a MultiDocDef jdou vždy dohromady
                    pmServerActionAllPowerResult.MultiDocDef = ProtobufHelper.Clone(pmUsedAllPowerResult.MultiDocDef);
                }
                if (pmUsedAllPowerResult.TableDef != null)
                {
                    pmServerActionAllPowerResult.TableDef = ProtobufHelper.Clone(pmUsedAllPowerResult.TableDef);
                }
                if (pmUsedAllPowerResult.MapDef != null)
                {
                    pmServerActionAllPowerResult.MapDef = ProtobufHelper.Clone(pmUsedAllPowerResult.MapDef);
                }
                if (pmUsedAllPowerResult.TachoDef != null)
                {
                    pmServerActionAllPowerResult.TachoDef = ProtobufHelper.Clone(pmUsedAllPowerResult.TachoDef);
                }
            }
            return pmServerActionAllPowerResult;
        }

        /// <summary>
        /// Replaces the new result's data source with a clone of the old one when the old result
        /// has a data source. Otherwise the new result is returned unchanged.
        /// </summary>
        public static AllPowerResult PreserveTempDatasource(AllPowerResult pmUsedAllPowerResult, AllPowerResult pmServerActionAllPowerResult)
        {
            if (pmServerActionAllPowerResult != null && pmUsedAllPowerResult != null && pmUsedAllPowerResult.TempDataSource != null)
            {
                pmServerActionAllPowerResult.TempDataSource = ProtobufHelper.Clone(pmUsedAllPowerResult.TempDataSource);
            }
            return pmServerActionAllPowerResult;
        }

        /// <summary>
        /// Public table request builder with an explicit action type, server recalc type and drill
        /// caption. The drill and slicer-move paths use it.
        /// </summary>
        public ServerAction CreateChangeTableDefRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType,
            EActionType pmActionType, StarDataSource pmStarDataSource, ServerAction.ERecalcType pmServerActionRecalcType = ServerAction.ERecalcType.ROWS,
            string pmDrillDownElementCaption = "")
        {
            var lcRecalcStarAllPowerList = CreateChangeTableDefRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, pmActionType, pmServerActionRecalcType, pmDrillDownElementCaption);
        }

        /// <summary>
        /// Same as above, with RECALC, ROWS and an empty caption as fixed values.
        /// </summary>
        public ServerAction CreateChangeTableDefRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            var lcRecalcStarAllPowerList = CreateChangeTableDefRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// Table request built from history, taking the object's own data source and session uid
        /// when present.
        /// </summary>
        public ServerAction CreateChangeTableDefRecalcServerActionWithHistory(AllPowerResult pmAllPowerResult,
            RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource, StarHistory history, IStarObj starObj)
        {
            var lcRecalcStarAllPowerList = CreateChangeTableDefRecalcStarAllPowerListWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// Request for an explicit recalc type. The given table definition replaces the result's
        /// TableDef, even when it is null.
        /// </summary>
        public ServerAction CreateRecalcServerAction(RecalcStarAllPower.ERecalcStarAllPower pmERecalcStarAllPower, AllPowerResult pmAllPowerResult, PresTableDef pmTableDef = null)
        {
            var lcRecalcStarAllPowerList = CreateRecalcStarAllPowerList(pmERecalcStarAllPower, pmAllPowerResult, pmTableDef);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// PLANNERSEND request carrying the send data; the planner option handling of the
        /// three-argument builder does not apply here.
        /// </summary>
        public ServerAction CreateSendDataRecalcServerAction(AllPowerResult pmAllPowerResult, SendData pmSendData)
        {
            var lcRecalcStarAllPowerList = CreateSendDataRecalcStarAllPowerList(pmAllPowerResult, pmSendData);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// Sends planner data. With pmDoUpdate, the table round trip runs without marking a change;
        /// the given token is used only when there is no document view control. Otherwise the
        /// action is only sent. Both inner paths catch exceptions, so the result is always an error
        /// text or empty.
        /// </summary>
        public async Task<string> SendData(TableViewControl pmTableViewControl, AllPowerResult pmAllPowerResult, SendData pmSendData, CancellationToken token = default(CancellationToken), bool pmDoUpdate = true, bool showBusyIndication = false)
        {
            var lcServerAction =CreateSendDataRecalcServerAction(pmAllPowerResult, pmSendData);
            string result;
            // The outer busy flag matters for the send-only path. The update path sets and clears
            // the flag itself, so it is already false when this finally block runs.
            if (showBusyIndication && rtDocumentViewControl != null)
            {
                rtDocumentViewControl.IsBusy = true;
            }
            try
            {
                if (pmDoUpdate)
                {
                    result = await ProcessServerActionAndUpdate(pmTableViewControl, lcServerAction,false, token);
                }
                else
                {
                    result = await ProcessServerActionNoUpdate(lcServerAction, false);
                }
            }
            finally
            {
                if (showBusyIndication && rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                }
            }
            return result; 
        }

        /// <summary>
        /// Table recalculation that updates the control directly instead of the document and does
        /// not set the busy flag. Exceptions from the server call or the update reach the caller.
        /// </summary>
        public async Task<string> StartRecalc(TableViewControl pmTableViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType,
            EActionType pmActionType, StarDataSource pmStarDataSource, bool pmIndicateChange, CancellationToken token = default(CancellationToken))
        {
            Logger.LogDebug($"START QueryHelper.Table StartRecalc Instance='{pmTableViewControl.InstanceID}' RecalcType={pmRecalcType}");

            var lcServerAction = CreateChangeTableDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmActionType, pmStarDataSource);
            Logger.LogDebug($"QueryHelper.Table.StartRecalc -> GetAllPowerResultByServerActionAsync");
            var lcAllPowerResult = await GetAllPowerResultByServerActionAsync(lcServerAction, pmIndicateChange, token);
            Logger.LogDebug($"QueryHelper.Table.StartRecalc -> pmTableViewControl.Update");
            // Carries the control's current presentation definitions onto the new result before
            // the update.
            var lcError = await pmTableViewControl.Update(PreservePresDefs(pmTableViewControl.ActualAllPowerResult, lcAllPowerResult));
            if (string.IsNullOrEmpty(lcError))
            {
                Logger.LogDebug($"END QueryHelper.Table.StartRecalc <- pmTableViewControl.Update");
            }
            else
            {
                Logger.LogDebug($"END QueryHelper.Table.StartRecalc <- pmTableViewControl.Update Error='{lcError}'");
            }
            return lcError;
        }

        /// <summary>
        /// Table recalculation for multi documents. Before the server call, the selected result
        /// gets clones of the view's table definition and data source. The instance-aware round
        /// trip then updates the document or the control.
        /// </summary>
        public async Task<string> StartRecalc2(TableViewControl pmTableViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, 
            StarDataSource pmStarDataSource, bool pmIndicateChange, bool pmIsRunTimeModeOn = false)
        {
            Logger.LogDebug($"START QueryHelper.Graphics StartRecalc Instance='{pmTableViewControl.InstanceID}' RecalcType={pmRecalcType}");
            if (pmIndicateChange)
            {
                IndicateChange();
            }
            var lcServerAction = CreateChangeTableDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            if (pmTableViewControl.ActualAllPowerResult.MultiDocDef != null)
            {
                rtDocumentViewControl.SelectedAllPowerResult.TableDef = ProtobufHelper.Clone(pmTableViewControl.ActualAllPowerResult.TableDef);
                rtDocumentViewControl.SelectedAllPowerResult.TempDataSource = ProtobufHelper.Clone(pmTableViewControl.ActualAllPowerResult.TempDataSource);
            }
            // No table definition is passed, so the document update is told that the definition
            // did not change.
            string lcError = await ProcessServerActionAndUpdate2(pmTableViewControl, lcServerAction, pmTableViewControl.InstanceID, null, pmIndicateChange, pmIsRunTimeModeOn);
            Logger.LogDebug($"END QueryHelper.Graphics StartRecalc Error='{lcError}'");
            return lcError;
        }

        /// <summary>
        /// Table counterpart of the chart round trip with an instance id. It follows the same busy,
        /// token, error and update rules, and clones an optional table definition onto the result.
        /// </summary>
        private async Task<string> ProcessServerActionAndUpdate2(TableViewControl pmViewControl, ServerAction pmServerAction, string pmInstanceIdForMulti = "",
           PresTableDef pmTableDef = null, bool pmIndicateChange = true, bool pmIsRunTimeModeOn = false)
        {
            string lcError = "";
            Logger.LogDebug($"START QueryHelper.Graphic ProcessServerActionAndUpdate ServerAction={pmServerAction.ActionType}");
            try
            {
                CancellationToken token = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    token = rtDocumentViewControl.Token;
                }
                var lcAllPowerResultInstanceId = string.IsNullOrEmpty(pmInstanceIdForMulti) ? "" : pmViewControl?.ResourceId ?? "";
                var lcAllPowerResult = await GetAllPowerResultByServerActionAsync(pmServerAction, pmIndicateChange, token, lcAllPowerResultInstanceId);

                if (lcAllPowerResult == null)
                {
                    Logger.LogDebug($"ERROR QueryHelper.Graphic ProcessServerActionAndUpdate ServerAction={pmServerAction.ActionType} AllPowerResult==null");
                }

                lcAllPowerResult = GalmeVo.WPF.CommonControls.Controls.Query.QueryHelper.PreservePresDefs(pmViewControl.ActualAllPowerResult, lcAllPowerResult);

                if (pmTableDef != null)
                {
                    lcAllPowerResult.TableDef = ProtobufHelper.Clone(pmTableDef);
                }

                if (rtDocumentViewControl != null)
                {
                    if (pmIsRunTimeModeOn)
                    {
                        lcError = await pmViewControl.Update(lcAllPowerResult);
                    }
                    else
                    {
                        Logger.LogDebug($"QueryHelper.Graphic ProcessServerActionAndUpdate -> rtDocumentViewControl.UpdateAsync rtDocumentViewControl guid = {rtDocumentViewControl.Guid}");
                        await rtDocumentViewControl.UpdateAsync(lcAllPowerResult, pmInstanceIdForMulti, token, pmTableDef != null, pmIndicateChange);
                        Logger.LogDebug($"QueryHelper.Graphic ProcessServerActionAndUpdate <- rtDocumentViewControl.UpdateAsync");
                    }
                }
                else
                {
                    lcError = await pmViewControl.Update(lcAllPowerResult);
                }
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            finally
            {
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                }
            }

            Logger.LogDebug("END QueryHelper.Graphic ProcessServerActionAndUpdate");
            return lcError;
        }

        /// <summary>
        /// Drill request: the server recalc type and the element caption go into the ServerAction.
        /// The control is updated directly, and exceptions are not caught.
        /// </summary>
        public async Task<string> DrillUpOrDown(TableViewControl pmTableViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType,
            EActionType pmActionType, StarDataSource pmStarDataSource, bool pmIndicateChange, ServerAction.ERecalcType pmServerActionRecalcType = ServerAction.ERecalcType.ROWS, string pmDrillDownElementCaption = "")
        {
            var lcServerAction = CreateChangeTableDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmActionType, pmStarDataSource, pmServerActionRecalcType, pmDrillDownElementCaption);
            var lcAllPowerResult = await GetAllPowerResultByServerActionAsync(lcServerAction, pmIndicateChange);
            return await pmTableViewControl.Update(PreservePresDefs(pmTableViewControl.ActualAllPowerResult, lcAllPowerResult));
        }

        /// <summary>
        /// Table recalculation through the standard table round trip, which also sends the current
        /// cell edits.
        /// </summary>
        public async Task<string> StartRecalc(TableViewControl pmTableViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, 
            StarDataSource pmStarDataSource, bool pmSetIndicateChange = true)
        {
            Logger.LogDebug($"START QueryHelpfer.Table StartRecalc (4 Params) Instance='{pmTableViewControl.InstanceID}' RecalcType={pmRecalcType}");
            if (pmSetIndicateChange)
            {
                IndicateChange();
            }
            var lcServerAction = CreateChangeTableDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            string lcError = await ProcessServerActionAndUpdate(pmTableViewControl, lcServerAction);
            Logger.LogDebug($"END QueryHelpfer.Table StartRecalc Error='{lcError}'");
            return lcError;
        }

        /// <summary>
        /// Recalculates with history for any kind of view, chosen by its runtime type in the order
        /// table, graphic, tacho, map. Any other type sends nothing and returns an empty string.
        /// The change is always marked first.
        /// </summary>
        public async Task<string> StartRecalcWithHistViewControls(IViewControl pmViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType,
            StarDataSource pmStarDataSource, StarHistory history,IStarObj starObj, IStarObj multiStarObjIn = null, StarHistory multiGraphHistoryIn = null)
        {
            Logger.LogDebug($"START QueryHelpfer.Table StartRecalc (4 Params) Instance='{pmViewControl.InstanceID}' RecalcType={pmRecalcType}");
            IndicateChange();
            ServerAction lcServerAction = null;
            string lcError = string.Empty;
            var lcTableViewControl = pmViewControl as TableViewControl;
            if (lcTableViewControl != null)
            {
                lcServerAction = CreateChangeTableDefRecalcServerActionWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
                lcError = await ProcessServerActionAndUpdate(lcTableViewControl, lcServerAction);
            }
            else
            {
                var lcGraphicViewControl = pmViewControl as GraphicViewControl;
                if (lcGraphicViewControl != null)
                {
                    lcServerAction = CreateChangeGraphDefRecalcServerActionWithHistory(pmAllPowerResult,
                        pmRecalcType, pmStarDataSource, history, starObj, multiStarObjIn, multiGraphHistoryIn);
                    // A multi-view header click variant updates every view of the multi document.
                    // Other graphic cases update one view, passing its instance id only for a
                    // multi document. That single-view path reads history.GraphDef, so history
                    // must not be null there.
                    if (multiStarObjIn != null && pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.HEADERMULTICLICK_VARIANT)
                    {
                        lcError = await ProcessServerActionAndUpdateMulti(lcGraphicViewControl, lcServerAction, null, true, false);
                    }
                    else
                    {
                        lcError = await ProcessServerActionAndUpdate(lcGraphicViewControl,
                            lcServerAction, multiStarObjIn != null ? lcGraphicViewControl.InstanceID : "", history.GraphDef, true, false);
                    }
                }
                else
                {
                    var lcTachoViewControl = pmViewControl as TachoViewControl;
                    if (lcTachoViewControl != null)
                    {
                        lcServerAction = CreateChangeTachoDefRecalcServerActionWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
                        lcError = await ProcessServerActionAndUpdate(lcTachoViewControl, lcServerAction);
                    }
                    else
                    {
                        var lcMapViewControl = pmViewControl as MapViewControl;
                        if (lcMapViewControl != null)
                        {
                            lcServerAction = CreateChangeMapDefRecalcServerActionWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
                            lcError = await ProcessServerActionAndUpdate(lcMapViewControl, lcServerAction, true);
                        }
                    }
                }
            }
            
            Logger.LogDebug($"END QueryHelpfer.Table StartRecalc Error='{lcError}'");
            return lcError;
        }

        /// <summary>
        /// Stores a new table definition. By default the request is only sent, without updating the
        /// view; pmUpdate switches to the full round trip.
        /// </summary>
        internal async Task<string> SetTableDefChanged(TableViewControl pmTableViewControl, AllPowerResult pmAllPowerResult, PresTableDef pmTableDef, bool pmUpdate = false, bool pmDoIndicateChange = true)
        {
            if (pmDoIndicateChange)
            {
                IndicateChange();
            }
            var lcServerAction = CreateChangeTableDefRecalcServerAction(pmAllPowerResult, pmTableDef);

            return pmUpdate
                ? await ProcessServerActionAndUpdate(pmTableViewControl, lcServerAction)
                : await ProcessServerActionNoUpdate(lcServerAction, pmAllPowerResult, pmDoIndicateChange);
        }

        /// <summary>
        /// Switches the cube. The change is marked inside the round trip, because its indicate flag
        /// defaults to true.
        /// </summary>
        internal async Task<string> SetCubeChanged(TableViewControl pmTableViewControl, AllPowerResult pmAllPowerResult, string pmCubeId)
        {
            var lcServerAction = CreateCubeRecalcServerAction(pmAllPowerResult, pmCubeId);
            return await ProcessServerActionAndUpdate(pmTableViewControl, lcServerAction);            
        }

        private ServerAction CreateCubeRecalcServerAction(AllPowerResult pmAllPowerResult, string pmCubeId)
        {
            var lcRecalcStarAllPowerList = CreateCubeRecalcStarAllPowerList(pmAllPowerResult, pmCubeId);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        private ServerAction CreateChangeTableDefRecalcServerAction(AllPowerResult pmAllPowerResult, PresTableDef pmTableDef)
        {
            var lcRecalcStarAllPowerList = CreateChangeTableDefRecalcStarAllPowerList(pmAllPowerResult, pmTableDef);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        private List<RecalcStarAllPower> CreateChangeTableDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            var lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            lcRecalcStarAllPower.TableDef = pmAllPowerResult.TableDef;
            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }


        private List<RecalcStarAllPower> CreateChangeTableDefRecalcStarAllPowerListWithHistory(AllPowerResult pmAllPowerResult,
            RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource, StarHistory history, IStarObj starObj)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPowerWithHistory(pmAllPowerResult, pmRecalcType,
                pmStarDataSource, history, starObj);
            lcRecalcStarAllPower.TableDef = pmAllPowerResult.TableDef;
            // set the unique id for the only one which has its own control
            if (pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.ROWSAXIS ||
                pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.ROWSCOMPLETE ||
                pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.ROWSHEADERCLICK ||
                pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.COLAXIS ||
                pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.COLSCOMPLETE ||
                pmRecalcType == RecalcStarAllPower.ERecalcStarAllPower.HEADERMULTICLICK_VARIANT)
            {
                // These types need starObj with a LanravanObj and a Table. The session uid wins,
                // and the active control id is used only when the session uid is null.
                lcRecalcStarAllPower.ActualObjectUidinMulti = starObj.LanravanObj.SessionObjectUid ?? pmAllPowerResult.ActiveAllPowerControlID;
                lcRecalcStarAllPower.TableDef = starObj.LanravanObj.Table.TableDef;
            }
            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }
        /// <summary>
        /// TABLESAVE request carrying the new table definition after storing it on the result.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeTableDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, PresTableDef pmTableDef)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.TABLESAVE, null);

            // caused by the introduction of the new dim-structure of the StarDataSource
            try
            {
                pmAllPowerResult.TableDef = pmTableDef;
            }
            catch
            {
                // ignored
            }
            lcRecalcStarAllPower.TableDef = pmAllPowerResult.TableDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// History request builder. The object's own data source and session uid take precedence,
        /// then the given data source or the active control id, then the result's TempDataSource.
        /// Unlike the three-argument builder, it leaves the data options untouched and keeps the
        /// history.
        /// </summary>
        private RecalcStarAllPower CreateRecalcStarAllPowerWithHistory(
            AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcStarAllPowerType,
            StarDataSource pmStarDataSource, StarHistory history, IStarObj starObj)
        {
            if (pmStarDataSource == null)
            {
                pmStarDataSource = pmAllPowerResult.TempDataSource;
            }
            var lcRecalcStarAllPower = new RecalcStarAllPower { Name = "AdHocObject" };
            lcRecalcStarAllPower.RecalcType = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK 
                ? RecalcStarAllPower.ERecalcStarAllPower.COLAXIS : pmRecalcStarAllPowerType;
            lcRecalcStarAllPower.DataSource = starObj?.LanravanObj?.DataSource ?? pmStarDataSource;
            lcRecalcStarAllPower.ObjectUid = starObj?.LanravanObj?.SessionObjectUid ?? pmAllPowerResult.ActiveAllPowerControlID;
            lcRecalcStarAllPower.IsCols = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.COLSHEADERCLICK;
            lcRecalcStarAllPower.History = history;
            lcRecalcStarAllPower.PlannerSendData = null;
            lcRecalcStarAllPower.DoSave = false;

            return lcRecalcStarAllPower;
        }

        /// <summary>
        /// Request for an explicit recalc type, with the table definition stored on the result
        /// before it is attached.
        /// </summary>
        private List<RecalcStarAllPower> CreateRecalcStarAllPowerList(RecalcStarAllPower.ERecalcStarAllPower pmERecalcStarAllPower, AllPowerResult pmAllPowerResult, PresTableDef pmTableDef)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, pmERecalcStarAllPower, null);

            // caused by the introduction of the new dim-structure of the StarDataSource
            try
            {
                pmAllPowerResult.TableDef = pmTableDef;
            }
            catch
            {
                // ignored
            }

            lcRecalcStarAllPower.TableDef = pmAllPowerResult.TableDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        private List<RecalcStarAllPower> CreateSendDataRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, SendData pmSendData)
        {
            var lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.PLANNERSEND, null, pmSendData);
            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Cube switch request. No data source is given, so the request uses the result's
        /// TempDataSource, and the cube id is written into the result's own data source.
        /// </summary>
        public List<RecalcStarAllPower> CreateCubeRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, string pmCubeId)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ROWSHEADERCLICK, null);
            if (lcRecalcStarAllPower.DataSource != null)
            {
                lcRecalcStarAllPower.DataSource.DataBaseId = pmAllPowerResult.TempDataSource.DataBaseId;
                lcRecalcStarAllPower.DataSource.CubeId = pmCubeId;
            }

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Standard table round trip. It sets the busy flag, copies the current cell edits into the
        /// request, calls the server and carries the definitions over. It then updates the
        /// document, or the control when there is no document view control. With a document view
        /// control, its token replaces the one passed in.
        /// </summary>
        private async Task<string> ProcessServerActionAndUpdate(TableViewControl pmTableViewControl, ServerAction pmServerAction, bool pmIndicateChangeIn = true, CancellationToken token = default(CancellationToken))
        {
            string lcError = "";
            try
            {
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    token = rtDocumentViewControl.Token;
                }
                // Write EditInfos to the ServerAction if exists
                pmServerAction.SendValue = pmTableViewControl.SetActualCellInfos();
                AllPowerResult lcAllPowerResult = await GetAllPowerResultByServerActionAsync(pmServerAction, pmIndicateChangeIn, token);
                lcAllPowerResult = PreservePresDefs(pmTableViewControl.ActualAllPowerResult, lcAllPowerResult);
                if (rtDocumentViewControl != null)
                {
                    // After a redo, the new result keeps the cube id of the view's current result.
                    // The flag is cleared, so this happens once per redo.
                    if (HistoryHelper.IsRedoClicked)
                    {
                        lcAllPowerResult.CubeID = pmTableViewControl.ActualAllPowerResult.CubeID;
                        HistoryHelper.IsRedoClicked = false;
                    }

                    await rtDocumentViewControl.UpdateAsync(lcAllPowerResult, "", rtDocumentViewControl.Token, false, true);                    
                }
                else
                {
                    lcError = await pmTableViewControl.Update(lcAllPowerResult);
                }
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            finally
            {
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                    // A cancelled token is disposed through the document view control after the
                    // busy flag is cleared.
                    if (rtDocumentViewControl.Token.IsCancellationRequested)
                    {
                        rtDocumentViewControl.DisposeToken();
                    }
                }
            }
            return lcError;
        }

        /// <summary>
        /// Send-only table path. The definitions are carried onto the new result, but nothing is
        /// updated, and only an exception message comes back.
        /// </summary>
        private async Task<string> ProcessServerActionNoUpdate(ServerAction pmServerAction, AllPowerResult pmActualAllPowerResult, bool pmDoIndicateChange = true)
        {
            string lcError = "";
            try
            {
                AllPowerResult lcAllPowerResult = await GetAllPowerResultByServerActionAsync(pmServerAction, pmDoIndicateChange);
                lcAllPowerResult = PreservePresDefs(pmActualAllPowerResult, lcAllPowerResult);
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            return lcError;
        }
        #endregion AdHoc-TABLE

        #region AdHoc-TACHO

        /// <summary>
        /// Tacho recalculation: marks the change and runs the tacho round trip.
        /// </summary>
        public async Task<string> StartRecalc(TachoViewControl pmViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType,
            StarDataSource pmStarDataSource)
        {
            Logger.LogDebug($"START QueryHelper.Tacho StartRecalc RecalcType={pmRecalcType}");
            IndicateChange();
            var lcServerAction = CreateChangeTachoDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            string lcError = await ProcessServerActionAndUpdate(pmViewControl, lcServerAction);
            Logger.LogDebug($"END QueryHelper.Tacho StartRecalc Error='{lcError}'");
            return lcError;
        }

        /// <summary>
        /// Stores a new tacho definition on the result and recalculates it through the tacho round
        /// trip.
        /// </summary>
        internal async Task<string> SetTachoDefChanged(TachoViewControl pmTachoViewControl, AllPowerResult pmAllPowerResult, PresTachoDef pmTachoDef)
        {
            IndicateChange();
            var lcServerAction = CreateChangeTachoDefRecalcServerAction(pmAllPowerResult, pmTachoDef);
            return await ProcessServerActionAndUpdate(pmTachoViewControl, lcServerAction);
        }

        /// <summary>
        /// Tacho round trip. It always marks the change during the server call and always updates
        /// the control itself, never the document. Exceptions come back as text, and the busy flag
        /// is reset.
        /// </summary>
        private async Task<string> ProcessServerActionAndUpdate(TachoViewControl pmViewControl, ServerAction pmServerAction)
        {
            string lcError = "";
            try
            {
                CancellationToken token = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    token = rtDocumentViewControl.Token;
                }
                var lcAllPowerResult = await GetAllPowerResultByServerActionAsync(pmServerAction, true, token);

                // Uses the common-controls PreservePresDefs, as the chart paths do.
                lcAllPowerResult = GalmeVo.WPF.CommonControls.Controls.Query.QueryHelper.PreservePresDefs(pmViewControl.ActualAllPowerResult, lcAllPowerResult);

                lcError = await pmViewControl.Update(lcAllPowerResult);
            }
            catch (Exception e)
            {
                lcError = e.Message;
            }
            finally
            {
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = false;
                }
            }
            return lcError;
        }

        private ServerAction CreateChangeTachoDefRecalcServerActionWithHistory(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource,
            StarHistory history, IStarObj starObj)
        {
            var lcRecalcStarAllPowerList = CreateChangeTachoDefRecalcStarAllPowerListWithHistory(pmAllPowerResult, pmRecalcType, pmStarDataSource, history, starObj);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        private ServerAction CreateChangeTachoDefRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource = null)
        {
            var lcRecalcStarAllPowerList = CreateChangeTachoDefRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }

        /// <summary>
        /// History request for a tacho view, carrying the result's current tacho definition.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeTachoDefRecalcStarAllPowerListWithHistory(AllPowerResult pmAllPowerResult,
            RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource, StarHistory history, IStarObj starObj)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPowerWithHistory(pmAllPowerResult, pmRecalcType,
                pmStarDataSource, history, starObj);
            lcRecalcStarAllPower.TachoDef = pmAllPowerResult.TachoDef;
            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        private List<RecalcStarAllPower> CreateChangeTachoDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            lcRecalcStarAllPower.TachoDef = pmAllPowerResult.TachoDef;
            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        /// <summary>
        /// TACHOSAVE request carrying the new definition after storing it on the result.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeTachoDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, PresTachoDef pmTachoDef)
        {
            var lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.TACHOSAVE, null);

            // caused by the introduction of the new dim-structure of the StarDataSource
            try
            {
                pmAllPowerResult.TachoDef = pmTachoDef;
            }
            catch
            {
                // ignored
            }
            lcRecalcStarAllPower.TachoDef = pmAllPowerResult.TachoDef;

            return new List<RecalcStarAllPower> { lcRecalcStarAllPower };
        }

        private ServerAction CreateChangeTachoDefRecalcServerAction(AllPowerResult pmAllPowerResult, PresTachoDef pmTachoDef)
        {
            var lcRecalcStarAllPowerList = CreateChangeTachoDefRecalcStarAllPowerList(pmAllPowerResult, pmTachoDef);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.RECALC);
        }
        #endregion AdHoc-TACHO

    }
}
