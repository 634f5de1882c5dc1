/*
 * Captures and restores snapshots of a document object's view definitions (graph, table, tacho,
 * map, multi-doc) and turns a change of a given kind into a recalculation request. Snapshots are
 * deep-copied by a protobuf serialize/deserialize round trip in CloneInstance.
 * ShowFromHistoryAsync writes a stored history's data source and definitions back onto the object,
 * then calls the private SaveListAndRecalcAsync overload. That overload looks up the enclosing
 * multi-document object and passes it to the internal overload. The internal overload builds one
 * RecalcStarAllPower, adds multi-document ids and the matching definitions through
 * SetDefForRecalcAllPower, and hands it to RecalcStarDatasetSaveListImmediate.
 */
using System;
using System.Threading.Tasks;
using SolriNia.WPF.Document;
using VelnoNia.Delegates;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.Functions;

namespace SolriNia.WPF.Helpers
{
    public static class HistoryHelper
    {
        #region Static Fields

        public static AllPowerResult AllPowerResult;

        public static bool IsRedoClicked;

        #endregion Static Fields

        #region Methods

        /// <summary>
        /// Builds a snapshot of one object: identity fields and the data source are assigned
        /// directly, while each view definition is deep-copied, so later edits to the live object
        /// do not change the snapshot. A definition is left null when its view or definition is
        /// missing.
        /// </summary>
        private static StarHistory CreateSingleStarHistory(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, StarDataSource tempDataSource)
        {
            StarHistory temphistory = new StarHistory
            {
                ResourceId = starObjIn.LanravanObj.ResourceID,
                ResourceCaption = starObjIn.LanravanObj.ResourceCaption,
                DataSource = tempDataSource,
                ObjectUid = starObjIn.LanravanObj.SessionObjectUid,
                ObjectType = starObjIn.LanravanObj.ObjectType,
                HistoryType = recalcTypeIn
            };

            if (starObjIn.LanravanObj.Graph != null && starObjIn.LanravanObj.Graph.GraphDef != null)
            {
                temphistory.GraphDef = CloneInstance(starObjIn.LanravanObj.Graph.GraphDef);
            }

            if (starObjIn.LanravanObj.Table != null && starObjIn.LanravanObj.Table.TableDef != null)
            {
                temphistory.TableDef = CloneInstance(starObjIn.LanravanObj.Table.TableDef);
            }

            if (starObjIn.LanravanObj.Tacho != null && starObjIn.LanravanObj.Tacho.TachoDef != null)
            {
                temphistory.TachoDef = CloneInstance(starObjIn.LanravanObj.Tacho.TachoDef);
            }

            if (starObjIn.LanravanObj.Map != null && starObjIn.LanravanObj.Map.MapDef != null)
            {
                temphistory.MapDef = CloneInstance(starObjIn.LanravanObj.Map.MapDef);
            }

            // The multi-doc definition sits on the star object itself, not on its LanravanObj.
            if (starObjIn.MultiDocDef != null)
            {
                temphistory.MultiDocDef = CloneInstance(starObjIn.MultiDocDef);
            }
            return temphistory;
        }

        /// <summary>
        /// Deep-copies any object by serializing it with protobuf and deserializing the bytes into
        /// a new instance; outLen is required by the Deserialize signature but not used here.
        /// Members that protobuf does not serialize come back with their defaults in the copy.
        /// </summary>
        public static T CloneInstance<T>(T obj)
        {
            int outLen;

            T tmp = (T)CompressAndSerializer.Deserialize<T>(CompressAndSerializer.Serialize(obj, CompressAndSerializer.ESerializerType.SerializerProtobuf), out outLen, CompressAndSerializer.ESerializerType.SerializerProtobuf);
            // For a StarHistory whose graph keeps colors on drill-down, the drill-down color
            // fields of the copy are assigned from the source after the round trip. The copy
            // therefore ends up with the same values the source holds, whatever the serializer
            // produced for those two fields.
            if (obj is StarHistory newObj && newObj.GraphDef != null)
            {
                if (newObj.GraphDef.KeepColorsOnDrillDown && newObj.GraphDef.DrillDownColorsForElements != null)
                {
                    if (tmp is StarHistory tmpObj)
                    {
                        tmpObj.GraphDef.DrillDownColorsForElements = newObj.GraphDef.DrillDownColorsForElements;
                        tmpObj.GraphDef.DrillDownColorsIndexForElements = newObj.GraphDef.DrillDownColorsIndexForElements;
                    }
                }
            }
            return tmp;
        }

        /// <summary>
        /// Restores a stored history onto the object and recalculates it as ReGetFromHistory.
        /// Nothing happens unless the object, its LanravanObj and its current data source all exist
        /// and historyIn is non-null.
        /// </summary>
        public static async Task ShowFromHistoryAsync(DocumentViewControl documentViewControl, IStarObj starObjIn, StarHistory historyIn, bool isMulti = false)
        {
            string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            if (DataSourceOk(starObjIn, methodName) && historyIn != null)
            {
                // The data source is always replaced, but each definition is replaced only when
                // the history holds one. Definitions a history lacks keep their current values.
                starObjIn.LanravanObj.DataSource = historyIn.DataSource;
                if (historyIn.GraphDef != null)
                {
                    starObjIn.LanravanObj.Graph.GraphBaseObj.GraphDef = historyIn.GraphDef;
                }
                if (historyIn.TableDef != null)
                {
                    starObjIn.LanravanObj.Table.TableBaseObj.TableDef = historyIn.TableDef;
                }
                if (historyIn.TachoDef != null)
                {
                    starObjIn.LanravanObj.Tacho.TachoBaseObj.TachoDef = historyIn.TachoDef;
                }
                if (historyIn.MapDef != null)
                {
                    starObjIn.LanravanObj.Map.MapBaseObj.MapDef = historyIn.MapDef;
                }
                // The multi-doc definition is replaced only if the object already has one, so a
                // plain document never gains a multi-doc definition from a history.
                if (historyIn.MultiDocDef != null && starObjIn.MultiDocDef != null)
                {
                    starObjIn.MultiDocDef = historyIn.MultiDocDef;
                }

                string logString = "Dokument von History zeigen";
                if (isMulti)
                {
                    // Both branches make the same call: no action list or send data, isCols false,
                    // calcAnyway false and no refresh delegate.
                    await SaveListAndRecalcAsync(documentViewControl, starObjIn, RecalcStarAllPower.ERecalcStarAllPower.ReGetFromHistory, logString, false, false, null);
                }
                else
                {
                    await SaveListAndRecalcAsync(documentViewControl, starObjIn, RecalcStarAllPower.ERecalcStarAllPower.ReGetFromHistory, logString, false, false, null);
                }
            }
        }

        private static async Task DoFill(IStarObj starObjIn)
        {
        }

        /// <summary>
        /// Returns whether the object, its LanravanObj and its data source are all non-null. The
        /// message, here the caller's method name, is logged only when this check passes.
        /// </summary>
        private static bool DataSourceOk(IStarObj starObjIn, string sMsgIn)
        {
            bool bOk = (starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.DataSource != null);
            if (bOk)
            {
                Logger.Log(sMsgIn);
            }
            return bOk;
        }
        /// <summary>
        /// Turns one change of kind recalcTypeIn into a single-item request list and runs it
        /// against the object's dataset. HistoryRecalcType is always set. Recalc types outside the
        /// large condition below stop after that, with nothing recalculated.
        /// </summary>
        internal static async Task SaveListAndRecalcAsync(DocumentViewControl documentViewControl, IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, UltimateInitActionList actionListIn, SendData sendDataIn, bool isColsIn, bool calcAnywayIn, IStarObj starObjMultiIn, RefreshStarObjDelegate refreshdelegate)
        {
            starObjIn.HistoryRecalcType = recalcTypeIn;
            var listAllPowerObjects = new System.Collections.Generic.List<RecalcStarAllPower>();
            StarHistory tempHistory = null;
            var tempRes = documentViewControl.ResultView.ActualAllPowerResult;
            // For ReGetFromHistory the request carries the actual history. The multi-document
            // object's history wins when it has a history collection. The clone keeps the request
            // from sharing state with the stored history.
            if (recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ReGetFromHistory)
            {
                tempHistory = starObjIn.Histories.ActualHistory();
                if (starObjMultiIn != null && starObjMultiIn.Histories != null)
                {
                    tempHistory = starObjMultiIn.Histories.ActualHistory();
                }
                tempHistory = CloneInstance(tempHistory);
            }

            var save = new RecalcStarAllPower
            {
                Name = starObjIn.LanravanObj.Name,
                RecalcType = recalcTypeIn,
                DataSource = starObjIn.LanravanObj.DataSource,
                ObjectUid = starObjIn.LanravanObj.SessionObjectUid,
                IsCols = isColsIn,
                History = tempHistory,
                PlannerSendData = sendDataIn,
                DoSave = false
            };
            // Only these recalc types build and send a request. Other values only set
            // HistoryRecalcType above and return.
            if (recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.SortChange || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.UnSortChange || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ResetNameAndOrganize ||
                recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.SetStandardColors || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ReloadDataset || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ReGetFromHistory ||
                recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ReloadDatasetAfterTimeDimChart || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ManipulateSetValue || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.LanguageChange ||
                recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ResetActualGraphDefs || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ResetActualTableDefs || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ResetActualTachoDefs ||
                recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ResetActualMapDefs || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ResetActualDefs || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ChangeResourceResult ||
                recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.TableActualizeFormat || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.TableSortChange || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.TachoActualizeFormat)
            {
                // Because ?? is short-circuit, tempRes is only dereferenced when the object has no
                // session uid.
                save.ActualObjectUidinMulti = starObjIn.LanravanObj.SessionObjectUid ?? tempRes.ActiveAllPowerControlID;
                // Errors while collecting multi-document ids are logged and swallowed. The request
                // is still sent with whatever fields were set before the failure.
                try
                {
                    if (starObjMultiIn != null)
                    {
                        if (starObjMultiIn.MultiStarDocs != null)
                        {
                            int multiDocCount = starObjMultiIn.MultiStarDocs.Count;
                            // The array has one slot per sub-document. A sub-document without
                            // LanravanObj leaves its slot null, keeping the positions aligned with
                            // MultiStarDocs; for example 3 docs where the second lacks LanravanObj
                            // give [uid0, null, uid2].
                            var objectUids = new string[multiDocCount];
                            for (int i = 0; i < multiDocCount; i++)
                            {
                                var tempStarObjMulti = starObjMultiIn.MultiStarDocs[i].LanravanObj;
                                if (tempStarObjMulti != null)
                                {
                                    objectUids[i] = tempStarObjMulti.SessionObjectUid;
                                }
                            }
                            save.ObjectUidsForMulti = objectUids;
                        }

                        if (starObjMultiIn.LanravanObj != null)
                        {
                            // The multi-document object is identified by its session uid, or by
                            // ResId when the session uid is null or empty.
                            if (!string.IsNullOrEmpty(starObjMultiIn.LanravanObj.SessionObjectUid))
                            {
                                save.MultiObjectUid = starObjMultiIn.LanravanObj.SessionObjectUid;
                            }
                            else
                            {
                                save.MultiObjectUid = starObjMultiIn.ResId;
                            }
                        }

                        // The synchronized dimension ids are copied element by element into a new
                        // array on the request.
                        if (starObjMultiIn.MultiDocDef != null && starObjMultiIn.MultiDocDef.SyncDimIds != null)
                        {
                            int syncDimCount = starObjMultiIn.MultiDocDef.SyncDimIds.Count;
                            var syncDims = new string[syncDimCount];
                            for (int i = 0; i < syncDimCount; i++)
                            {
                                syncDims[i] = starObjMultiIn.MultiDocDef.SyncDimIds[i];
                            }
                            save.SyncDims = syncDims;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
                // Adds the view definitions, or the action list, that the recalc type needs.
                SetDefForRecalcAllPower(starObjIn, recalcTypeIn, actionListIn, save);

                if (save != null)
                {
                    // ObjectUid was first set to the session uid. It is replaced here by Uid, or
                    // by ActualObjectUidinMulti when Uid is null.
                    save.ObjectUid = starObjIn.LanravanObj.Uid ?? save.ActualObjectUidinMulti;
                }
                listAllPowerObjects.Add(save);

                // With a usable dataset, the request runs against that dataset. Without one, it
                // runs only for a multi-document object, passing a null dataset and the object
                // itself. Otherwise nothing is recalculated.
                if (GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.DatasetOk(starObjIn))
                {
                    // Reload types leave HasChanged as it is.
                    if ((recalcTypeIn != RecalcStarAllPower.ERecalcStarAllPower.ReloadDataset && recalcTypeIn != RecalcStarAllPower.ERecalcStarAllPower.ReloadDatasetAfterTimeDimChart))
                    {
                        // HasChanged is set to true except when calcAnyway is true and the object
                        // is unchanged. Tracing: HasChanged false with calcAnyway true leaves it
                        // false; with calcAnyway false it becomes true; if it is already true it
                        // stays true.
                        if (!(starObjIn.LanravanObj != null && !starObjIn.LanravanObj.HasChanged && calcAnywayIn))
                        {
                            starObjIn.LanravanObj.HasChanged = true;
                        }
                    }
                    starObjIn.LanravanObj.RecalcStarDatasetSaveListImmediate(starObjIn.LanravanObj.AllPowerData.StarDataset, listAllPowerObjects, isColsIn, refreshdelegate, null);
                }
                else if (starObjIn.MultiStarDocs != null)
                {
                    starObjIn.LanravanObj.RecalcStarDatasetSaveListImmediate(null, listAllPowerObjects, isColsIn, refreshdelegate, starObjIn);
                }
            }
        }

        /// <summary>
        /// Attaches the object's current definitions to the request according to the recalc type.
        /// Each definition is added only when its view exists. Types not listed, such as SortChange
        /// or ReloadDataset, attach nothing.
        /// </summary>
        private static void SetDefForRecalcAllPower(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, UltimateInitActionList actionListIn, RecalcStarAllPower save)
        {
            switch (recalcTypeIn)
            {
                // A language change sends only the graph definition.
                case RecalcStarAllPower.ERecalcStarAllPower.LanguageChange:
                case RecalcStarAllPower.ERecalcStarAllPower.ResetActualGraphDefs:
                    if (starObjIn.LanravanObj.Graph != null)
                    {
                        save.GraphDef = starObjIn.LanravanObj.Graph.GraphDef;
                    }

                    break;

                case RecalcStarAllPower.ERecalcStarAllPower.TableActualizeFormat:
                case RecalcStarAllPower.ERecalcStarAllPower.TableSortChange:
                case RecalcStarAllPower.ERecalcStarAllPower.ResetActualTableDefs:
                    if (starObjIn.LanravanObj.Table != null)
                    {
                        save.TableDef = starObjIn.LanravanObj.Table.TableDef;
                    }

                    break;

                case RecalcStarAllPower.ERecalcStarAllPower.TachoActualizeFormat:
                case RecalcStarAllPower.ERecalcStarAllPower.ResetActualTachoDefs:
                    if (starObjIn.LanravanObj.Tacho != null)
                    {
                        save.TachoDef = starObjIn.LanravanObj.Tacho.TachoDef;
                    }

                    break;

                case RecalcStarAllPower.ERecalcStarAllPower.ResetActualMapDefs:
                    if (starObjIn.LanravanObj.Map != null)
                    {
                        save.MapDef = starObjIn.LanravanObj.Map.MapDef;
                    }

                    break;

                // These three types send every definition whose view exists.
                case RecalcStarAllPower.ERecalcStarAllPower.ResetActualDefs:
                case RecalcStarAllPower.ERecalcStarAllPower.ReGetFromHistory:
                case RecalcStarAllPower.ERecalcStarAllPower.ChangeResourceResult:
                    if (starObjIn.LanravanObj.Graph != null)
                    {
                        save.GraphDef = starObjIn.LanravanObj.Graph.GraphDef;
                    }

                    if (starObjIn.LanravanObj.Table != null)
                    {
                        save.TableDef = starObjIn.LanravanObj.Table.TableDef;
                    }

                    if (starObjIn.LanravanObj.Tacho != null)
                    {
                        save.TachoDef = starObjIn.LanravanObj.Tacho.TachoDef;
                    }

                    if (starObjIn.LanravanObj.Map != null)
                    {
                        save.MapDef = starObjIn.LanravanObj.Map.MapDef;
                    }
                    break;

                // ManipulateSetValue sends the action list instead of any definition.
                case RecalcStarAllPower.ERecalcStarAllPower.ManipulateSetValue:
                    save.ActionList = actionListIn;
                    break;
            }
        }

        /// <summary>
        /// Finds the multi-document object the view belongs to, if there is a view. It then calls
        /// the internal overload with no action list and no send data. messageIn is not passed on.
        /// </summary>
        private static async Task SaveListAndRecalcAsync(DocumentViewControl documentViewControl, IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, string messageIn, bool isColsIn, bool calcAnywayIn, RefreshStarObjDelegate refreshdelegate)
        {
            IStarObj starObjMultiIn = null;
            if (documentViewControl != null)
            {
                starObjMultiIn = documentViewControl.GetMultiStarObj(false);
            }
            await SaveListAndRecalcAsync(documentViewControl, starObjIn, recalcTypeIn, null, null, isColsIn, calcAnywayIn, starObjMultiIn, refreshdelegate);
        }

        #endregion Methods
    }
}
