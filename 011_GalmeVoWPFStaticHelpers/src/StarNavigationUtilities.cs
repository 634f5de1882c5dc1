/*
 * Static helpers that sit between the WPF views of star documents and their recalculation and undo
 * history. A typical change flows through GetBusyAnSaveListAndRecalcRefreshOrDontRefresh, which
 * picks a callback to run after recalculation, then through SaveListAndRecalcWoBusy and
 * SaveListAndRecalc. Those build a one-item save list in PrepareRecalcStarAllPowers and hand it to
 * the object's own recalculation. PrepareRecalcStarAllPowers stores the recalc type on the star
 * object, and the history callbacks read it back when they call AddHistory, so that step must come
 * before them. The remaining helpers resolve cubes, dimensions and document panels, deep-copy
 * snapshots by serialization, drive keyboard type-ahead in combo boxes, and turn subsets into
 * column or row definitions with spreadsheet-style keys.
 */
using GalmeVo.WPF.Localization;
using VelnoNia;
using VelnoNia.Delegates;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.MultiDoc;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.MetaInfos;
using System;
using CalvoVia.Functions;
using PrinoVia.Helpers;
using CalvoVia.Themes;
using CalvoVia.Server;

namespace GalmeVo.WPF.StaticHelpers
{   
    /// <summary>
    /// Has no instance state; every member is static, so each call works only on the objects passed
    /// in.
    /// </summary>
    public class StarNavigationUtilities
    {
        /// <summary>
        /// Returns null unless the object passes the helper's dataset check and a cube for its
        /// dataset is found in the page's metadata. Only then is pmIObj read, for the dimension ID
        /// to look up in that cube.
        /// </summary>
        public static StarDim GetStarDimInCubeFromId(IStarMainPage pmStarMainPageIn, IStarObj pmStarObjIn, ItemsBasisObj pmIObj)
        {
            StarDim dim = null;
            if (pmStarObjIn != null && LanravanObjHelper.DataSetOk(pmStarObjIn))
            {
                StarCube cube = StarNavigationUtilities.GetActStarCube(pmStarObjIn.LanravanObj.AllPowerData.StarDataset, pmStarMainPageIn.MetaData);
                if (cube != null)
                {
                    dim = cube.DimByID(pmIObj.ItemInfos.DimId);
                }
            }
            return dim;
        }
        public static void ShowHelp(string helpFileWithDirectoryIn, string einsprungMarkeIn = "")
        {
            ShowHelp(EHelpType.Context, helpFileWithDirectoryIn, einsprungMarkeIn);
        }
        private static void ShowHelp(EHelpType helpTypeIn, string helpFileWithDirectoryIn, string einsprungMarkeIn = "")
        {
            var helpUrl = "http://www.producthelp.example/HELP5/help/index.htm";
            switch (helpTypeIn)
            {
                case EHelpType.Context:
                    {
                        helpUrl += "#" + helpFileWithDirectoryIn;

                        if (!string.IsNullOrEmpty(einsprungMarkeIn))
                        {
                            helpUrl += "#" + einsprungMarkeIn + ">>pan=0";
                        }
                        else if (helpFileWithDirectoryIn.Contains("#"))
                        {
                            helpUrl += ">>pan=0";
                        }

                        break;
                    }

                case EHelpType.Index:
                    helpUrl += "#<cmd=idx";
                    break;

                case EHelpType.Search:
                    helpUrl += "#<cmd=fts";
                    break;

                case EHelpType.Topic:
                    helpUrl += "#<cmd=toc";
                    break;
            }
        }
        /// <summary>
        /// True only when the whole chain is present: object, LanravanObj, AllPowerData, StarDataset
        /// and DataSource.
        /// </summary>
        public static bool DatasetAndDataSourceOk(IStarObj starObjIn)
        {
            var bReturn = false;
            if (starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.AllPowerData != null && starObjIn.LanravanObj.AllPowerData.StarDataset != null && starObjIn.LanravanObj.DataSource != null)
            {
                bReturn = true;
            }
            return bReturn;
        }
        /// <summary>
        /// Used as a refresh callback when no redraw is wanted: it records an undo entry under the
        /// recalc type that PrepareRecalcStarAllPowers stored on the object.
        /// </summary>
        public static void DontRefreshAdHocObject(IStarObj starObjIn)
        {
            AddHistory(starObjIn, starObjIn.HistoryRecalcType);
            IDocumentViewControl dokPan = StarNavigationUtilities.GetDocumentPanel(starObjIn);
        }
        /// <summary>
        /// Appends an undo snapshot and moves the current index to it. Nothing is recorded for
        /// ActualHistoryData, the type used when an existing entry is being restored, so stepping
        /// through history does not append to it. A null object or a missing LanravanObj also
        /// records nothing.
        /// </summary>
        public static void AddHistory(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn)
        {
            if (recalcTypeIn != RecalcStarAllPower.ERecalcStarAllPower.ActualHistoryData && starObjIn != null && starObjIn.LanravanObj != null)
            {
                // FreezeSelection is stored at most once per object: if any existing entry already
                // has that type, the method returns without adding.
                if (recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.FreezeSelection && starObjIn.Histories.Count > 0)
                {
                    var history = starObjIn.Histories.FirstOrDefault(starHistory => starHistory.HistoryType == RecalcStarAllPower.ERecalcStarAllPower.FreezeSelection);
                    if (history != null)
                    {
                        // allready there 
                        return;
                    }
                }

                // When the object's panel belongs to a multi document, the snapshot goes on the
                // multi object instead of the single one and covers all its sub documents
                // together.
                var docPan = StarNavigationUtilities.GetDocumentPanel(starObjIn);
                IStarObj multiStarObj = null;
                if (docPan != null)
                {
                    // A null result means the object stands alone and takes the single-document
                    // branch below.
                    multiStarObj = docPan.GetMultiStarObj(false);
                }
                // Single document: the data source is deep-copied so that later edits to the live
                // source do not change the recorded state. Without a data source nothing is added.
                if (multiStarObj == null)
                {
                    if (starObjIn.LanravanObj.DataSource != null)
                    {
                        var tempDataSource = CloneInstance(starObjIn.LanravanObj.DataSource);

                        if (tempDataSource != null)
                        {
                            // The last argument is null because a standalone object has no parent
                            // whose MultiDocDef could be copied.
                            StarHistory history = CreateSingleStarHistory(starObjIn, recalcTypeIn, tempDataSource, null);
                            LogHistory(starObjIn, history);
                            if (starObjIn.Histories != null)
                            {
                                starObjIn.Histories.HistoryAdd(history);
                                int iHistCount = starObjIn.Histories.Count;
                                if (iHistCount > 0)
                                {
                                    // Points the current position at the entry just appended, e.g.
                                    // three entries give index 2.
                                    starObjIn.Histories.ActualHistoryIndex = iHistCount - 1;
                                }
                            }
                        }
                    }
                }
                else if (multiStarObj.LanravanObj != null && multiStarObj.MultiStarDocs != null)
                {
                    // Multi document: the parent entry carries no data source of its own. Each sub
                    // document with a data source contributes a nested entry with its own cloned
                    // source.
                    StarHistory history = CreateSingleStarHistory(multiStarObj, recalcTypeIn, null, null);
                    LogHistoryMulti(starObjIn, history);
                    // The nested list is created before the loop, so it is empty rather than null
                    // when no sub document qualifies.
                    history.SingleHistoryInMulti = new List<StarHistory>();
                    if (docPan.SingleDocPanelAndStarObj != null)
                    {
                        foreach (ISingleDocPanelAndStarObj dpStarObj in docPan.SingleDocPanelAndStarObj)
                        {
                            IStarObj single = dpStarObj.SingleStarObj;
                            if (single.LanravanObj.DataSource != null)
                            {
                                var tempDataSourceForSingle = CloneInstance(single.LanravanObj.DataSource);
                                StarHistory singleHistory = CreateSingleStarHistory(single, recalcTypeIn, tempDataSourceForSingle, multiStarObj);
                                // Marks which sub document was the active one when the snapshot
                                // was taken.
                                singleHistory.IsModifiedInMulti = dpStarObj.IsActual;

                                history.SingleHistoryInMulti.Add(singleHistory);
                            }
                        }

                        // The parent entry is stored only on the multi object, and only when the
                        // panel lists its sub documents; otherwise the entry built above is not
                        // kept anywhere.
                        if (multiStarObj.Histories != null)
                        {
                            multiStarObj.Histories.HistoryAdd(history);
                            int iHistCount = multiStarObj.Histories.Count;
                            if (iHistCount > 0)
                            {
                                multiStarObj.Histories.ActualHistoryIndex = iHistCount - 1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the identity fields from the LanravanObj and deep-copies each Graph, Table, Tacho
        /// and Map definition that is present, so the entry keeps the state of this moment.
        /// tempDataSource is stored as given, which is null for a multi parent.
        /// </summary>
        private static StarHistory CreateSingleStarHistory(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, StarDataSource tempDataSource, IStarObj multiStarObjIn)
        {
            var history = new StarHistory() { ResourceId = starObjIn.LanravanObj.ResourceID, ResourceCaption = starObjIn.LanravanObj.ResourceCaption, DataSource = tempDataSource, ObjectUid = starObjIn.LanravanObj.SessionObjectUid, ObjectType = starObjIn.LanravanObj.ObjectType, HistoryType = recalcTypeIn };
            if (starObjIn.LanravanObj.Graph != null && starObjIn.LanravanObj.Graph.GraphDef != null)
            {
                history.GraphDef = CloneInstance(starObjIn.LanravanObj.Graph.GraphDef);
            }
            if (starObjIn.LanravanObj.Table != null && starObjIn.LanravanObj.Table.TableDef != null)
            {
                history.TableDef = CloneInstance(starObjIn.LanravanObj.Table.TableDef);
            }
            if (starObjIn.LanravanObj.Tacho != null && starObjIn.LanravanObj.Tacho.TachoDef != null)
            {
                history.TachoDef = CloneInstance(starObjIn.LanravanObj.Tacho.TachoDef);
            }
            if (starObjIn.LanravanObj.Map != null && starObjIn.LanravanObj.Map.MapDef != null)
            {
                history.MapDef = CloneInstance(starObjIn.LanravanObj.Map.MapDef);
            }

            // The object's own MultiDocDef wins, and the multi object's is used only when the
            // object has none. For example, a sub document without its own definition gets a copy
            // of its parent's.
            if (starObjIn.MultiDocDef != null)
            {
                history.MultiDocDef = CloneInstance(starObjIn.MultiDocDef);
            }
            else if (multiStarObjIn?.MultiDocDef != null)
            {
                history.MultiDocDef = CloneInstance(multiStarObjIn.MultiDocDef);
            }
            return history;
        }
        /// <summary>
        /// Writes a traffic log line with the object's MultiDocDef and the copy held by the entry,
        /// both formatted through their ToString.
        /// </summary>
        public static void LogHistoryMulti(IStarObj starObjIn, StarHistory historyIn)
        {
            Logger.LogTraffic(string.Format("AddHistory with MultiDocDef {0} -> {1}", starObjIn.MultiDocDef, historyIn.MultiDocDef));
        }
        /// <summary>
        /// Writes a traffic log line that names the object's LanravanObj.
        /// </summary>
        public static void LogHistory(IStarObj starObjIn, StarHistory historyIn)
        {
            Logger.LogTraffic(string.Format("AddHistory with {0}", starObjIn.LanravanObj));
        }
        /// <summary>
        /// Makes a deep copy by a serialize and deserialize round trip with the NET serializer
        /// setting. T must therefore be serializable by CompressAndSerializer, and the copy shares
        /// no references with obj except as described below. The byte count the call reports is
        /// discarded.
        /// </summary>
        public static T CloneInstance<T>(T obj)
        {
            T xClone;

            object secondTry = CompressAndSerializer.Deserialize<T>(CompressAndSerializer.Serialize<T>(obj, CompressAndSerializer.ESerializerType.NET), out int iByteCount, CompressAndSerializer.ESerializerType.NET);

            xClone = (T)secondTry;

            // For a StarHistory whose graph keeps drill-down colours, the clone's colour
            // collections are replaced by the original's instances, so both objects share them
            // rather than holding copies. This only applies when a whole StarHistory is cloned,
            // not when CreateSingleStarHistory clones a bare GraphDef.
            if (obj is StarHistory history && history.GraphDef != null && history.GraphDef.KeepColorsOnDrillDown && history.GraphDef.DrillDownColorsForElements != null)
            {
                if (xClone is StarHistory starHistory)
                {
                    starHistory.GraphDef.DrillDownColorsForElements = history.GraphDef.DrillDownColorsForElements;
                    starHistory.GraphDef.DrillDownColorsIndexForElements = history.GraphDef.DrillDownColorsIndexForElements;
                }
            }
            return xClone;
        }
        /// <summary>
        /// Looks the cube up by the database name and cube ID taken from the dataset. sdIn is read
        /// before the try, so a null dataset throws to the caller. A failing lookup, including one
        /// caused by a null miIn, is logged and yields null.
        /// </summary>
        public static StarCube GetActStarCube(StarDataset sdIn, MetaData miIn)
        {
            StarCube moCube = null;
            var mCre = new CubeId() { DatabaseCaption = sdIn.DatabaseName, ID = sdIn.CubeID };
            try
            {
                moCube = miIn.Cubes.GetCubeByCubeId(mCre);
            }
            catch (Exception exA)
            {
                Logger.Log(exA.Message);
            }

            return moCube;
        }
        /// <summary>
        /// These checks treat the saved and the ad hoc variants of graph, table, tacho and map as
        /// the same kind; the other kinds each have a single enum value.
        /// </summary>
        public static bool IsGraphic(EObjectType typeIn)
        {
            return typeIn == EObjectType.Graph || typeIn == EObjectType.GraphAdHoc;
        }
        public static bool IsTable(EObjectType typeIn)
        {
            return typeIn == EObjectType.Table || typeIn == EObjectType.TableAdHoc;
        }
        public static bool IsXlReport(EObjectType typeIn)
        {
            return typeIn == EObjectType.XlReport;
        }
        public static bool IsFile(EObjectType typeIn)
        {
            return typeIn == EObjectType.File;
        }
        public static bool IsImage(EObjectType typeIn)
        {
            return typeIn == EObjectType.Image;
        }
        public static bool IsTacho(EObjectType typeIn)
        {
            return typeIn == EObjectType.Tacho || typeIn == EObjectType.TachoAdHoc;
        }
        public static bool IsMap(EObjectType typeIn)
        {
            return typeIn == EObjectType.Map || typeIn == EObjectType.MapAdHoc;
        }
        public static bool IsTimeLine(EObjectType typeIn)
        {
            return typeIn == EObjectType.TimeLine;
        }
        public static bool IsBulletGraph(EObjectType typeIn)
        {
            return typeIn == EObjectType.BulletGraph;
        }
        public static bool IsGantt(EObjectType typeIn)
        {
            return typeIn == EObjectType.Gantt;
        }
        public static bool IsSparkLine(EObjectType typeIn)
        {
            return typeIn == EObjectType.SparkLine;
        }
        public static bool IsStarMulti(EObjectType typeIn)
        {
            return typeIn == EObjectType.StarLightMulti;
        }
        /// <summary>
        /// True for the graph, table, tacho and map kinds, each with its ad hoc variant. For
        /// example, TableAdHoc gives true, while Gantt, SparkLine or StarLightMulti give false.
        /// </summary>
        public static bool IsAllPower(EObjectType typeIn)
        {
            var bReturn = false;
            if (IsGraphic(typeIn))
            {
                bReturn = true;
            }
            else if (IsTable(typeIn))
            {
                bReturn = true;
            }
            else if (IsTacho(typeIn))
            {
                bReturn = true;
            }
            else if (IsMap(typeIn))
            {
                bReturn = true;
            }

            return bReturn;
        }
        /// <summary>
        /// Checks the same chain as DatasetAndDataSourceOk without the DataSource step, so an
        /// object whose dataset is loaded but whose data source is null still passes.
        /// </summary>
        public static bool DatasetOk(IStarObj starObjIn)
        {
            var bReturn = false;
            if (starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.AllPowerData != null && starObjIn.LanravanObj.AllPowerData.StarDataset != null)
            {
                bReturn = true;
            }

            return bReturn;
        }
        /// <summary>
        /// Same check as the IStarObj overload, starting one level lower at the LanravanObj.
        /// </summary>
        public static bool DatasetOk(IStarLightLanravanObj lanravanObjIn)
        {
            var bReturn = false;
            if (lanravanObjIn != null && lanravanObjIn.AllPowerData != null && lanravanObjIn.AllPowerData.StarDataset != null)
            {
                bReturn = true;
            }

            return bReturn;
        }
        /// <summary>
        /// True when the object, its LanravanObj and its DataSource are all present. sMsgIn is
        /// written to the log only in that case; a failed check logs nothing.
        /// </summary>
        public static bool DataSourceOk(IStarObj starObjIn, string sMsgIn)
        {
            var bReturn = starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.DataSource != null;
            if (bReturn)
            {
                Logger.Log(sMsgIn);
            }
            return bReturn;
        }
        /// <summary>
        /// Same as the IStarObj overload, starting at the LanravanObj itself.
        /// </summary>
        public static bool DataSourceOk(IStarLightLanravanObj lanravanObjIn, string sMsgIn)
        {
            var bReturn = lanravanObjIn != null && lanravanObjIn.DataSource != null;
            if (bReturn)
            {
                Logger.Log(sMsgIn);
            }
            return bReturn;
        }

        /// <summary>
        /// Resolves the multi object from the given panel, when there is one, and forwards with no
        /// action list and no planner send data.
        /// </summary>
        public static void SaveListAndRecalc(IDocumentViewControl documentPanelIn, IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, RefreshStarObjDelegate refreshdelegate, string messageIn, bool isColsIn, bool calcAnywayIn, bool doSaveIn)
        {

            IStarObj starObjMulti = null;
            if (documentPanelIn != null)
            {
                starObjMulti = documentPanelIn.GetMultiStarObj(false);
            }

            SaveListAndRecalc(starObjIn, recalcTypeIn, refreshdelegate, null, null, isColsIn, calcAnywayIn, starObjMulti, doSaveIn);
        }
        /// <summary>
        /// Async counterpart of the synchronous SaveListAndRecalc overload that awaits the
        /// recalculation. The finally block signals autoresetIn even when building the list or the
        /// recalculation throws, so a thread waiting on the event is released; the exception still
        /// propagates.
        /// </summary>
        public static async Task SaveListAndRecalcAsync(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, RefreshStarObjDelegate refreshdelegate, UltimateInitActionList actionListIn, SendData sendDataIn, bool isColsIn, bool calcAnywayIn, IStarObj starObjMultiIn, bool doSaveIn, ManagedAutoResetEvent autoresetIn)
        {
            try
            {
                List<RecalcStarAllPower> saveList = PrepareRecalcStarAllPowers(starObjIn, recalcTypeIn, actionListIn, sendDataIn, isColsIn, starObjMultiIn, doSaveIn);
                if (starObjIn?.LanravanObj != null)
                {
                    if (LanravanObjHelper.DatasetOk(starObjIn))
                    {
                        // HasChanged is left alone for Drilldown and ChangeVariante. For other
                        // types it becomes true unless it was false and calcAnywayIn is true. So
                        // false with calcAnywayIn true stays false, false with calcAnywayIn false
                        // becomes true, and true stays true.
                        if (recalcTypeIn != RecalcStarAllPower.ERecalcStarAllPower.Drilldown
                            && recalcTypeIn != RecalcStarAllPower.ERecalcStarAllPower.ChangeVariante
                            && !(!starObjIn.LanravanObj.HasChanged & calcAnywayIn))
                        {
                            starObjIn.LanravanObj.HasChanged = true;
                        }

                        // With a dataset, the recalculation runs on it directly, and the last
                        // argument is null because no multi object is involved.
                        await starObjIn.LanravanObj.RecalcStarDatasetSaveListImmediate(starObjIn.LanravanObj.AllPowerData.StarDataset, saveList, isColsIn, refreshdelegate, null);
                    }
                    else if (starObjIn?.MultiStarDocs != null)
                    {
                        // Without a dataset but with sub documents, the object is handled as a
                        // multi document: no dataset is passed and the object itself goes in as
                        // the multi argument.
                        await starObjIn.LanravanObj.RecalcStarDatasetSaveListImmediate(null, saveList, isColsIn, refreshdelegate, starObjIn);
                    }
                }
            }
            finally
            {
                autoresetIn?.Set();
            }
        }
        /// <summary>
        /// Makes the same decisions as SaveListAndRecalcAsync, with the HasChanged rule written as
        /// a switch, and has no reset event to signal.
        /// </summary>
        public static void SaveListAndRecalc(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, RefreshStarObjDelegate refreshdelegate, UltimateInitActionList actionListIn, SendData? sendDataIn, bool isColsIn, bool calcAnywayIn, IStarObj? starObjMultiIn, bool doSaveIn)
        {
            var saveList = PrepareRecalcStarAllPowers(starObjIn, recalcTypeIn, actionListIn, sendDataIn, isColsIn, starObjMultiIn, doSaveIn);
            if (starObjIn?.LanravanObj != null)
            {
                if (LanravanObjHelper.DatasetOk(starObjIn))
                {
                    switch (recalcTypeIn)
                    {
                        case RecalcStarAllPower.ERecalcStarAllPower.Drilldown:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChangeVariante:
                            {
                                break;
                            }

                        default:
                            {
                                if (!(!starObjIn.LanravanObj.HasChanged & calcAnywayIn))
                                {
                                    starObjIn.LanravanObj.HasChanged = true;
                                }
                                break;
                            }
                    }

                    starObjIn.LanravanObj.RecalcStarDatasetSaveListImmediate(starObjIn.LanravanObj.AllPowerData.StarDataset, saveList, isColsIn, refreshdelegate, null);
                }
                else if (starObjIn?.MultiStarDocs != null)
                {
                    starObjIn.LanravanObj.RecalcStarDatasetSaveListImmediate(null, saveList, isColsIn, refreshdelegate, starObjIn);
                }
            }
        }
        /// <summary>
        /// starObjIn and its LanravanObj must be non-null; they are dereferenced before any check.
        /// Stores the recalc type on the object first, so later refresh callbacks can read it for
        /// AddHistory.
        /// </summary>
        private static List<RecalcStarAllPower> PrepareRecalcStarAllPowers(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn,
            UltimateInitActionList actionListIn, SendData? sendDataIn, bool isColsIn, IStarObj starObjMultiIn, bool doSaveIn)
        {
            starObjIn.HistoryRecalcType = recalcTypeIn;

            var saveList = new List<RecalcStarAllPower>();
            StarHistory hist = null;
            // An entry is attached only when history is being restored. It is the single object's
            // current entry, replaced by the multi object's current entry when a multi object with
            // histories is given, because AddHistory records multi snapshots on the multi object.
            if (recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ActualHistoryData)
            {
                hist = starObjIn.Histories.ActualHistory();
                if (starObjMultiIn != null)
                {
                    if (starObjMultiIn.Histories != null)
                    {
                        hist = starObjMultiIn.Histories.ActualHistory();
                    }
                }
            }

            // DataSource is the live reference, not a copy. The request carries it together with
            // the session UID and the flags given by the caller.
            var starSave = new RecalcStarAllPower() { Name = starObjIn.LanravanObj.Name, RecalcType = recalcTypeIn, DataSource = starObjIn.LanravanObj.DataSource, ObjectUid = starObjIn.LanravanObj.SessionObjectUid, IsCols = isColsIn, History = hist, PlannerSendData = sendDataIn, DoSave = doSaveIn };
            // Drill-down kinds and history restore also need the multi document context. For
            // these, the request gets the UIDs of the sub documents, the multi object's UID and
            // the synchronised dimension IDs. Errors while gathering them are logged, and the
            // request is still sent with whatever was filled in.
            if (recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.WeiterDrillDownSg || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.WeiterDrillDownSgIn
                || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.WeiterDrillDownSg_SgVorhanden || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.WeiterDrillDownSgIn_SgVorhanden || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.Drilldown || recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ActualHistoryData)
            {
                // The acting object's own UID is set for these types even when no multi object is
                // given.
                starSave.ActualObjectUidinMulti = starObjIn.LanravanObj.SessionObjectUid;

                try
                {
                    if (starObjMultiIn != null)
                    {
                        if (starObjMultiIn.MultiStarDocs != null)
                        {

                            var starObjUids = starObjMultiIn.MultiStarDocs.Count;
                            var starObjUid = new string[starObjUids];
                            // The array keeps the same positions as MultiStarDocs. A slot stays
                            // null when that sub document has no LanravanObj.
                            for (int i = 0, loopTo = starObjUids - 1; i <= loopTo; i++)
                            {
                                IStarLightLanravanObj lanravanObj = starObjMultiIn.MultiStarDocs[i].LanravanObj;
                                if (lanravanObj != null)
                                {
                                    starObjUid[i] = lanravanObj.SessionObjectUid;
                                }
                            }
                            starSave.ObjectUidsForMulti = starObjUid;
                        }

                        if (starObjMultiIn.LanravanObj != null)
                        {
                            if (!string.IsNullOrEmpty(starObjMultiIn.LanravanObj.SessionObjectUid))
                            {
                                // The session UID is preferred; when it is null or empty, the
                                // multi object's resource ID is used instead.
                                starSave.MultiObjectUid = starObjMultiIn.LanravanObj.SessionObjectUid;
                            }
                            else
                            {
                                starSave.MultiObjectUid = starObjMultiIn.ResId;
                            }
                        }

                        if (starObjMultiIn.MultiDocDef != null)
                        {
                            if (starObjMultiIn.MultiDocDef.SyncDimIds != null)
                            {
                                // Copies the sync IDs into a new array in the same order, so the
                                // request does not hold the definition's list; e.g. two IDs give a
                                // two-slot array.
                                var dimSyncIds = starObjMultiIn.MultiDocDef.SyncDimIds.Count;
                                var dimIds = new string[dimSyncIds];
                                for (int i = 0, loopTo1 = dimSyncIds - 1; i <= loopTo1; i++)
                                {
                                    dimIds[i] = starObjMultiIn.MultiDocDef.SyncDimIds[i];
                                }

                                starSave.SyncDims = dimIds;
                            }
                        }
                    }
                }
                catch (Exception exA)
                {
                    Logger.LogError(exA);
                }
            }

            // Attaches the definitions the chosen recalc type needs. The returned list always
            // holds exactly this one request.
            SetDefForRecalcAllPower(starObjIn, recalcTypeIn, actionListIn, starSave);
            saveList.Add(starSave);

            return saveList;
        }
        /// <summary>
        /// Finds the panel through the object's original framework element. Table, graph, tacho and
        /// map views are asked for their document view, and a control that is itself a document
        /// view is returned directly. The specific view interfaces are tested first, so a control
        /// implementing one of them and IDocumentViewControl yields the view's panel. Returns null
        /// for a null object or an unknown control type.
        /// </summary>
        public static IDocumentViewControl GetDocumentPanel(IStarObj starObjIn)
        {
            IDocumentViewControl documentPanel = null;
            if (starObjIn != null)
            {
                if (starObjIn.GetSilverlightControlOriginalFe() != null)
                {
                    var originalFe = starObjIn.GetSilverlightControlOriginalFe() as FrameworkElement;
                    if (originalFe is ITableViewControl tableView)
                    {
                        documentPanel = tableView.GetDocumentView();
                    }
                    else if (originalFe is IGraphicViewControl graphicView)
                    {
                        documentPanel = graphicView.GetDocumentView();
                    }
                    else if (originalFe is ITachoViewControl tachoView)
                    {
                        documentPanel = tachoView.GetDocumentView();
                    }
                    else if (originalFe is IMapViewControl mapView)
                    {
                        documentPanel = mapView.GetDocumentView();
                    }
                    else if (originalFe is IDocumentViewControl documentView)
                    {
                        documentPanel = documentView;
                    }
                }
                else if (starObjIn.MultiStarDocs != null && starObjIn.MultiStarDocs.Count > 0)
                {

                    // A multi object without a control of its own resolves the panel through its
                    // first sub document's control, using the same type checks.
                    var subViewFe = starObjIn.MultiStarDocs[0].GetSilverlightControlOriginalFe();
                    if (subViewFe != null)
                    {
                        if (subViewFe is ITableViewControl subViewTable)
                        {
                            documentPanel = subViewTable.GetDocumentView();
                        }
                        else if (subViewFe is IGraphicViewControl subViewGraphic)
                        {
                            documentPanel = subViewGraphic.GetDocumentView();
                        }
                        else if (subViewFe is ITachoViewControl subViewTacho)
                        {
                            documentPanel = subViewTacho.GetDocumentView();
                        }
                        else if (subViewFe is IMapViewControl subViewMap)
                        {
                            documentPanel = subViewMap.GetDocumentView();
                        }
                        else if (subViewFe is IDocumentViewControl)
                        {
                            documentPanel = (IDocumentViewControl)subViewFe;
                        }
                    }
                }
            }
            return documentPanel;
        }
        /// <summary>
        /// Resolves only table, graph, tacho and map views. Unlike the IStarObj overload it has no
        /// case for a control that is itself a document view, so any other type gives null.
        /// </summary>
        public static IDocumentViewControl GetDocumentPanel(IViewControl viewControl)
        {
            IDocumentViewControl documentPanel = null;
            if (viewControl != null)
            {
                if (viewControl is ITableViewControl tableView)
                {
                    documentPanel = tableView.GetDocumentView();
                }
                else if (viewControl is IGraphicViewControl graphicView)
                {
                    documentPanel = graphicView.GetDocumentView();
                }
                else if (viewControl is ITachoViewControl tachoView)
                {
                    documentPanel = tachoView.GetDocumentView();
                }
                else if (viewControl is IMapViewControl mapView)
                {
                    documentPanel = mapView.GetDocumentView();
                }
            }
            return documentPanel;
        }

        /// <summary>
        /// Puts the live definition objects, not copies, on the request according to the recalc
        /// type. The types are paired: ChartArtAllgemeinGanttUnabhGraficArtAendern sends the
        /// GraphDef, the bullet graph variant the TableDef, the sparkline variant the TachoDef and
        /// the time line variant the MapDef. Types not listed here attach nothing.
        /// </summary>
        private static void SetDefForRecalcAllPower(IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, UltimateInitActionList actionListIn, RecalcStarAllPower save)
        {
            switch (recalcTypeIn)
            {
                case RecalcStarAllPower.ERecalcStarAllPower.ChartArtWeiterGridVerzichten:
                case RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinGanttUnabhGraficArtAendern:
                    {
                        if (starObjIn.LanravanObj.Graph != null)
                        {
                            save.GraphDef = starObjIn.LanravanObj.Graph.GraphDef;
                        }

                        break;
                    }
                case RecalcStarAllPower.ERecalcStarAllPower.ChartArtWeiterGridVorsehen:
                case RecalcStarAllPower.ERecalcStarAllPower.ClassifierUnabhGraficArtAendern:
                case RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinBulletGraphUnabhGraficArtAendern:
                    {
                        if (starObjIn.LanravanObj.Table != null)
                        {
                            save.TableDef = starObjIn.LanravanObj.Table.TableDef;
                        }

                        break;
                    }
                case RecalcStarAllPower.ERecalcStarAllPower.TachoSgAusblenden:
                case RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinSparklineUnabhGraficArtAendern:
                    {
                        if (starObjIn.LanravanObj.Tacho != null)
                        {
                            save.TachoDef = starObjIn.LanravanObj.Tacho.TachoDef;
                        }

                        break;
                    }
                case RecalcStarAllPower.ERecalcStarAllPower.ChangeMapKlasse:
                case RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinTimeLineUnabhGraficArtAendern:
                    {
                        if (starObjIn.LanravanObj.Map != null)
                        {
                            save.MapDef = starObjIn.LanravanObj.Map.MapDef;
                        }

                        break;
                    }
                // These types send every definition the object currently has, rather than one
                // matched to the type.
                case RecalcStarAllPower.ERecalcStarAllPower.EmptyElem:
                case RecalcStarAllPower.ERecalcStarAllPower.ActualHistoryData:
                case RecalcStarAllPower.ERecalcStarAllPower.FreezeSelectionUndo:
                    {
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
                    }
                // Only this type carries the action list; for every other type actionListIn is not
                // attached.
                case RecalcStarAllPower.ERecalcStarAllPower.ExecuteListOfActions:
                    {
                        save.ActionList = actionListIn;
                        break;
                    }
            }
        }
        /// <summary>
        /// Resolves the dataset's column or row dimension IDs to dimensions through the metadata,
        /// keeping their order and skipping IDs the metadata does not know. The out list is always
        /// a new instance and stays empty when the dataset, the metadata or the ID array is null.
        /// </summary>
        public static void GetColOrRowViewList(StarDataset sdIn, MetaData miIn, bool isColIn, out StarDims colOrRowDims)
        {
            colOrRowDims = new StarDims();
            if (sdIn != null)
            {
                DimId[] colOrRowIds = isColIn ? sdIn.ColDimIDs : sdIn.RowDimIDs;
                if (miIn != null && colOrRowIds != null)
                {
                    foreach (DimId dimIdAct in colOrRowIds)
                    {
                        // fill list with actual viewId
                        StarDim dimActual = miIn.Dims.GetDimByDimId(dimIdAct);
                        if (dimActual != null)
                        {
                            colOrRowDims.Add(dimActual);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the callback that runs after recalculation when the caller gives none. It uses
        /// CloseAdHoc on reset, a redraw when doRefreshIn is set, and otherwise a callback that
        /// only records history. A caller-supplied delegate is used as given. Every path goes
        /// through SaveListAndRecalcWoBusy, which recalculates with calcAnyway false.
        /// </summary>
        public static void GetBusyAnSaveListAndRecalcRefreshOrDontRefresh(IDocumentViewControl documentPanelIn, IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcType, string sMsg, RefreshStarObjDelegate refreshdelegate, bool doRefreshIn, bool resetIn = false, bool dontAddResourceIn = false)
        {
            if (refreshdelegate == null)
            {
                if (resetIn)
                {
                    StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, starObjIn, recalcType, CloseAdHoc, sMsg, false, null, false);
                }
                else if (doRefreshIn)
                {
                    // bei TLy/Bul/Gantt
                    if (recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinGanttUnabhGraficArtAendern ||
                        recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinBulletGraphUnabhGraficArtAendern ||
                        recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinSparklineUnabhGraficArtAendern ||
                        recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinTimeLineUnabhGraficArtAendern)
                    {
                        // The four chart kind changes for Gantt, bullet graph, sparkline and time
                        // line finish with ClearBusyDelegateFkt, which hides the toolbar, instead
                        // of refilling the panel data.
                        StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, starObjIn, recalcType, ClearBusyDelegateFkt, sMsg, dontAddResourceIn, null, false);
                    }
                    else
                    {
                        StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, starObjIn, recalcType, RefreshAdHocObject, sMsg, false, null, false);
                    }
                }
                else if (StarNavigationUtilities.IsMap(starObjIn.PresObj.ObjectType))
                {
                    // Map objects use the map callback for the listed legend, view and chart kind
                    // changes, and the plain history callback for everything else. The map test
                    // reads starObjIn.PresObj, so it must be non-null on this path.
                    switch (recalcType)
                    {
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtSgAllgemein:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtWeiterGridVorsehenMehrMetrics:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChangeMapLegende:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtSgAllgemeinMehrMetrics:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtWeiterGridVerzichtenMehrMetrics:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChangeMapAnsicht:
                            {
                                StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, starObjIn, recalcType, DontRefreshAdHocObjectMap, sMsg, false, null, false);
                                break;
                            }

                        default:
                            {
                                StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, starObjIn, recalcType, DontRefreshAdHocObject, sMsg, false, null, false);
                                break;
                            }

                    }
                }
                else
                {
                    StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, starObjIn, recalcType, DontRefreshAdHocObject, sMsg, false, null, false);
                }
            }
            else
            {
                StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, starObjIn, recalcType, refreshdelegate, sMsg, doRefreshIn, null, false);
            }
        }
        /// <summary>
        /// Follows the same decision tree as the IStarObj overload, but detects a map by the view's
        /// type, and every path ends in the IViewControl overload of SaveListAndRecalcWoBusy.
        /// </summary>
        public static void GetBusyAnSaveListAndRecalcRefreshOrDontRefresh(IDocumentViewControl documentPanelIn, IViewControl viewControl, RecalcStarAllPower.ERecalcStarAllPower recalcType, string sMsg, RefreshStarObjDelegate refreshdelegate, bool doRefreshIn, bool resetIn = false, bool dontAddResourceIn = false)
        {
            if (refreshdelegate == null)
            {
                if (resetIn)
                {
                    StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, viewControl, recalcType, CloseAdHoc, sMsg, false, null);
                }
                else if (doRefreshIn)
                {
                    // bei TLy/Bul/Gantt
                    if (recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinGanttUnabhGraficArtAendern ||
                        recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinBulletGraphUnabhGraficArtAendern ||
                        recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinSparklineUnabhGraficArtAendern ||
                        recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChartArtAllgemeinTimeLineUnabhGraficArtAendern)
                    {
                        StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, viewControl, recalcType, ClearBusyDelegateFkt, sMsg, dontAddResourceIn, null);
                    }
                    else
                    {
                        StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, viewControl, recalcType, RefreshAdHocObject, sMsg, false, null);
                    }
                }
                else if (viewControl is IMapViewControl)
                {
                    switch (recalcType)
                    {
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtSgAllgemein:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtWeiterGridVorsehenMehrMetrics:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChangeMapLegende:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtSgAllgemeinMehrMetrics:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChartArtWeiterGridVerzichtenMehrMetrics:
                        case RecalcStarAllPower.ERecalcStarAllPower.ChangeMapAnsicht:
                            {
                                StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, viewControl, recalcType, DontRefreshAdHocObjectMap, sMsg, false, null);
                                break;
                            }

                        default:
                            {
                                StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, viewControl, recalcType, DontRefreshAdHocObject, sMsg, false, null);
                                break;
                            }

                    }
                }
                else
                {
                    StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, viewControl, recalcType, DontRefreshAdHocObject, sMsg, false, null);
                }
            }
            else
            {
                StarNavigationUtilities.SaveListAndRecalcWoBusy(documentPanelIn, viewControl, recalcType, refreshdelegate, sMsg, doRefreshIn, null);
            }
        }
        /// <summary>
        /// Uses the given panel or resolves one from the object, then passes the panel's multi
        /// object, if any, so the multi document context reaches PrepareRecalcStarAllPowers.
        /// calcAnyway is always false here, so HasChanged becomes true for every recalc type except
        /// Drilldown and ChangeVariante.
        /// </summary>
        public static void SaveListAndRecalcWoBusy(IDocumentViewControl documentPanelIn, IStarObj starObjIn, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, RefreshStarObjDelegate refreshdelegate, string messageIn, bool isColsIn, SendData? sendDataIn, bool doSaveIn)
        {
            var doc = documentPanelIn;
            if (documentPanelIn == null)
            {
                doc = StarNavigationUtilities.GetDocumentPanel(starObjIn);
            }
            IStarObj starObjMulti = null;
            if (doc != null)
            {
                starObjMulti = doc.GetMultiStarObj(false);
            }
            StarNavigationUtilities.SaveListAndRecalc(starObjIn, recalcTypeIn, refreshdelegate, null, sendDataIn, isColsIn, false, starObjMulti, doSaveIn);
        }
        /// <summary>
        /// Redraws the view from its current result through Update. No recalculation request is
        /// built on this path.
        /// </summary>
        public static void SaveListAndRecalcWoBusy(IDocumentViewControl documentPanelIn, IViewControl viewControl, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn, RefreshStarObjDelegate refreshdelegate, string messageIn, bool isColsIn, SendData? sendDataIn)
        {
            var doc = documentPanelIn;
            if (documentPanelIn == null)
            {
                doc = StarNavigationUtilities.GetDocumentPanel(viewControl);
            }
            IStarObj starObjMulti = null;
            if (doc != null)
            {
                starObjMulti = doc.GetMultiStarObj(false);
            }
            viewControl.Update(viewControl.ActualAllPowerResult);
        }

        private static void CloseAdHoc(IStarObj starObjIn)
        {
            StarNavigationUtilities.GetDocumentPanel(starObjIn);
        }

        /// <summary>
        /// Callback that hides the panel toolbar after recalculation; nothing happens when no panel
        /// is found.
        /// </summary>
        private static void ClearBusyDelegateFkt(IStarObj starObjIn)
        {
            var docPanel = StarNavigationUtilities.GetDocumentPanel(starObjIn);
            if (docPanel != null)
            {
                StarNavigationUtilities.GetAndClearBusyIndicator(docPanel);
                docPanel.SetToolbarVisibility(false);
            }
        }

        internal static void GetAndClearBusyIndicator(IDocumentViewControl documentPanelIn)
        {
            // hier passiert nix, Aufruf wird bewusst ignoriert
        }

        /// <summary>
        /// Map callback: records history under the stored recalc type, then hides the panel toolbar
        /// when a panel is found.
        /// </summary>
        internal static void DontRefreshAdHocObjectMap(IStarObj starObjIn)
        {
            StarNavigationUtilities.AddHistory(starObjIn, starObjIn.HistoryRecalcType);
            if (starObjIn.GetSilverlightControlOriginalFe() != null && starObjIn.GetSilverlightControlOriginalFe() is IMapViewControl)
            {
                var mapView = starObjIn.GetSilverlightControlOriginalFe() as IMapViewControl;
            }
            IDocumentViewControl dokPan = StarNavigationUtilities.GetDocumentPanel(starObjIn);
            if (dokPan != null)
            {
                StarNavigationUtilities.GetAndClearBusyIndicator(dokPan);
                dokPan.SetToolbarVisibility(false);
            }
        }
        /// <summary>
        /// Redraw callback. When the panel has a calculation object, it refills the data and shows
        /// the objects without rebuilding them; otherwise it only hides the toolbar. No history is
        /// recorded on this path.
        /// </summary>
        private static void RefreshAdHocObject(IStarObj starObjIn)
        {
            IDocumentViewControl dokPan = StarNavigationUtilities.GetDocumentPanel(starObjIn);
            if (dokPan != null)
            {
                if (dokPan.UsedDocPanelCalculation != null)
                {
                    dokPan.UsedDocPanelCalculation.FillDataAndShowObjectsWoBuild(false, starObjIn, false, false);
                }
                else
                {
                    dokPan.SetToolbarVisibility(false);
                }
            }
        }
        /// <summary>
        /// For every cube dimension sharing starDimIn's master ID, appends one dimension per
        /// allowed view except starDimIn's own view, and returns the same collection it was given.
        /// For example, allowed views V1, V2 and V3 with starDimIn on V2 add the V1 and V3
        /// dimensions. Nothing is added when the dimension, its ID, the cube or the main page is
        /// null.
        /// </summary>
        public static StarDims BuildallViewDimsForOneDimInCubeWoDimItself(IStarMainPage starMainPageIn, StarDims allViewDimsForOneDimInCubeWoDimItself, StarCube starCubeIn, StarDim starDimIn)
        {
            if (starDimIn != null)
            {
                if (starDimIn.DimId != null)
                {
                    if (starCubeIn != null)
                    {
                        foreach (DimId dimIdInCube in starCubeIn.DimIds)
                        {
                            if (starDimIn.DimId.MasterId.Equals(dimIdInCube.MasterId))
                            {
                                if (dimIdInCube.AllowedViewIds != null)
                                {
                                    if (dimIdInCube.AllowedViewIds.Count > 0)
                                    {
                                        foreach (string viewIdInCube in dimIdInCube.AllowedViewIds)
                                        {
                                            if (!viewIdInCube.Equals(starDimIn.DimId.ViewId))
                                            {
                                                if (starMainPageIn != null)
                                                {
                                                    StarDim dimFromId = starMainPageIn.MetaData.Dims.GetDimFromIdAndViewId(starDimIn, viewIdInCube);

                                                    allViewDimsForOneDimInCubeWoDimItself.Add(dimFromId);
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

            return allViewDimsForOneDimInCubeWoDimItself;
        }

        // ******** Fill Combobox, Selection, KeyDown
        public static void SelectActStarElementInComboBox(ComboBox cbCompMem, string comparisonMemID, bool showNoElementIn = false)
        {
            // Selects the ComboBoxItem whose data context is a StarElement with this ID or a
            // StarDim with this master ID. Other items are skipped but still counted, so index
            // matches the position in Items. If nothing matches, the selection stays as it was. An
            // empty ID selects the first item when showNoElementIn is set, and otherwise clears
            // the selection.
            int index = 0;
            if (!string.IsNullOrEmpty(comparisonMemID))
            {
                foreach (object dimElement in cbCompMem.Items)
                {
                    if (dimElement is ComboBoxItem)
                    {
                        ComboBoxItem cbiDim = (ComboBoxItem)dimElement;
                        if (cbiDim.DataContext is StarElement)
                        {
                            StarElement starElement = cbiDim.DataContext as StarElement;
                            if (starElement != null)
                            {
                                if (starElement.ID == comparisonMemID)
                                {
                                    cbCompMem.SelectedValue = starElement;
                                    cbCompMem.SelectedIndex = index;
                                    break;
                                }
                            }
                        }
                        else if (cbiDim.DataContext is StarDim)
                        {
                            StarDim starDim = cbiDim.DataContext as StarDim;
                            if (starDim != null && starDim.DimId.MasterId == comparisonMemID)
                            {
                                cbCompMem.SelectedValue = starDim;
                                cbCompMem.SelectedIndex = index;
                                break;
                            }
                        }
                    }

                    index += 1;
                }
            }
            else if (showNoElementIn)
            {
                if (cbCompMem.Items.Count > 0)
                {
                    ComboBoxItem item = cbCompMem.Items[0] as ComboBoxItem;
                    cbCompMem.SelectedValue = "-";
                    cbCompMem.SelectedItem = item;
                    cbCompMem.SelectedIndex = 0;
                }
            }
            else
            {
                cbCompMem.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Turns the pressed key into one character for type-ahead. Longer key names, e.g. NumPad5
        /// or Space, give nothing, and the event is left unhandled.
        /// </summary>
        public static void KeyDownInControl(object sender, KeyEventArgs e)
        {
            string key = e.Key.ToString();
            if (!string.IsNullOrEmpty(key))
            {
                var shortDecimalKey = "";
                if (key.Length == 1)
                {
                    // Letter keys are named by their letter, e.g. Key.A gives A.
                    shortDecimalKey = key;
                }
                else if (key.Length == 2)
                {
                    // The top-row digit keys are named D0 to D9, so D7 gives 7.
                    if (key.StartsWith("D"))
                    {
                        shortDecimalKey = key.Substring(1, 1);
                    }
                }
                else if (key.StartsWith("unkno"))
                {
                    if (e.Key.CompareTo(192) == 0 || e.Key.CompareTo(16) == 0)
                    {
                        shortDecimalKey = "Ö";
                    }
                }

                // Dispatch needs exactly one character; senders other than a TreeView or a
                // ComboBox are ignored.
                if (!string.IsNullOrEmpty(shortDecimalKey) && shortDecimalKey.Length == 1)
                {
                    if (sender is TreeView)
                    {
                        TreeViewKeyDown(sender, e, shortDecimalKey);
                    }
                    else if (sender is ComboBox)
                    {
                        ComboBoxKeyDown(sender, e, shortDecimalKey);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the routed event handled after the type-ahead, so later handlers for the same key
        /// press do not act on it as well.
        /// </summary>
        internal static void ComboBoxKeyDown(object sender, KeyEventArgs e, string shortDecimalKey)
        {
            if (sender is ComboBox)
            {
                SelectInComboBoxWithKeyboard(sender as ComboBox, shortDecimalKey);
                e.Handled = true;
            }
        }

        internal static void TreeViewKeyDown(object sender, KeyEventArgs e, string shortDecimalKey)
        {
        }
        /// <summary>
        /// Type-ahead: reads each item's caption according to its type and selects the first match
        /// that lies after the current selection. If none follows, it wraps to the first match at
        /// or before it. For example, items Apple, Banana and Avocado with Avocado selected and key
        /// a select Apple.
        /// </summary>
        private static void SelectInComboBoxWithKeyboard(ComboBox comboBoxIn, string keyIn)
        {
            var index = 0;

            // Type-ahead continues from the current selection. When nothing is selected this is
            // -1, so the first match in the list wins.
            var merkePosition = comboBoxIn.SelectedIndex;

            // Remembers the first match at or before the current selection, for the wrap-around
            // when no later match exists.
            var firstFoundButNotUsedIndex = -1;
            object firstFoundButNotUsedComboItem = null;

            foreach (object comboItemType1 in comboBoxIn.Items)
            {
                var comboItemCaption = "";

                if (comboItemType1 is StarCube)
                {
                    var cube = comboItemType1 as StarCube;
                    if (cube != null)
                    {
                        comboItemCaption = cube.Caption;
                    }
                }
                else if (comboItemType1 is StarDim)
                {
                    var dim = comboItemType1 as StarDim;
                    if (dim != null)
                    {
                        comboItemCaption = dim.Caption;
                    }
                }
                else if (comboItemType1 is LanravanTheme)
                {
                    var theme = comboItemType1 as LanravanTheme;
                    if (theme != null)
                    {
                        comboItemCaption = theme.Caption;
                    }
                }
                else if (comboItemType1 is LanravanThemeItem)
                {
                    var themeItem = comboItemType1 as LanravanThemeItem;
                    if (themeItem != null)
                    {
                        comboItemCaption = themeItem.Caption;
                    }
                }
                else if (comboItemType1 is string)
                {
                    var caption = comboItemType1 as string;
                    if (caption != null)
                    {
                        comboItemCaption = caption;
                    }
                }
                else if (comboItemType1 is StarUltimateColRow)
                {
                    var starUltimate = comboItemType1 as StarUltimateColRow;
                    if (starUltimate != null)
                    {
                        comboItemCaption = starUltimate.Caption;
                    }
                }
                else if (comboItemType1 is UserGroup)
                {
                    var userGroup = comboItemType1 as UserGroup;
                    if (userGroup != null)
                    {
                        comboItemCaption = userGroup.Caption;
                    }
                }
                else if (comboItemType1 is StarElement)
                {
                    var element = comboItemType1 as StarElement;
                    if (element != null)
                    {
                        comboItemCaption = element.Caption;
                    }
                }
                else if (comboItemType1 is ComboBoxItem)
                {
                    var comboxItem = comboItemType1 as ComboBoxItem;
                    if (comboxItem != null)
                    {
                        // Only string content counts; a ComboBoxItem holding another element has
                        // no caption and is skipped.
                        string sDropDownCaption = comboxItem?.Content as string;
                        if (sDropDownCaption != null)
                        {
                            comboItemCaption = sDropDownCaption;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(comboItemCaption))
                {
                    // The item is passed twice: once as the value to select and once as the item
                    // remembered for wrapping.
                    if (StarNavigationUtilities.SelectComboBoxItem(comboBoxIn, keyIn, comboItemCaption, index, merkePosition, comboItemType1, comboItemType1, ref firstFoundButNotUsedIndex, ref firstFoundButNotUsedComboItem))
                    {
                        // ComboBoxItem found
                        break;
                    }
                }
                index += 1;
            }

            // A stored index remains only when no match lay after the current position, because
            // SelectComboBoxItem clears it on success.
            if (firstFoundButNotUsedIndex > -1)
            {
                comboBoxIn.SelectedValue = firstFoundButNotUsedComboItem;
                comboBoxIn.SelectedIndex = firstFoundButNotUsedIndex;
            }
        }

        /// <summary>
        /// Compares case-insensitively by lower-casing both strings with the current culture.
        /// Returns true after selecting an item that lies after merkeSelectedIndex. An earlier
        /// match is only remembered, and only the first such match. For example, with index 0
        /// current and key a, Apple at 0 is remembered, Avocado at 2 is selected and the memory is
        /// cleared.
        /// </summary>
        private static bool SelectComboBoxItem(ComboBox comboBoxIn, string keyIn, string comboItemCaption, int indexToSelect, int merkeSelectedIndex, object comboItemType, object comboBoxItem, ref int firstFoundButNotUsedIndex, ref object firstFoundButNotUsedComboItem)
        {
            if (!string.IsNullOrEmpty(comboItemCaption))
            {
                if (!string.IsNullOrEmpty(keyIn))
                {
                    if (comboItemCaption.ToLower().StartsWith(keyIn.ToLower()))
                    {
                        if (indexToSelect > merkeSelectedIndex)
                        {
                            comboBoxIn.SelectedValue = comboItemType;
                            comboBoxIn.SelectedIndex = indexToSelect;
                            // Clearing the remembered index keeps the wrap-around step after the
                            // loop from overriding this selection.
                            firstFoundButNotUsedIndex = -1;
                            return true;
                        }
                        else if (firstFoundButNotUsedIndex == -1)
                        {
                            firstFoundButNotUsedIndex = indexToSelect;
                            firstFoundButNotUsedComboItem = comboBoxItem;
                        }
                    }
                }
            }
            return false;
        }

        // ***** Slices 

        public static StarUltimateColRows ConvertSubset(IStarHelper pmStarHelper, List<StarSubsetElement> subsetElements, bool isColIn)
        {
            // Builds one entry per subset element, keyed A, B, C for columns and 1, 2, 3 for rows.
            // Columns are preceded by the dimension-caption header entry, which has no key.
            // UseKeysForFormulas is always set, and a null list gives an empty result.
            var sucr = new StarUltimateColRows() { UseKeysForFormulas = true };
            if (subsetElements != null)
            {
                // for ColSubset do it like in the head
                if (isColIn)
                {
                    StarUltimateColRow colRowMeasureAndSpecialIn = AddFirstStarCol();
                    sucr.Items.Add(colRowMeasureAndSpecialIn);
                }

                var i = 0;
                foreach (StarSubsetElement subsetElement in subsetElements)
                {
                    var starItem = AddOneStarColFromSubsetElement(pmStarHelper, i, subsetElement, isColIn);
                    sucr.Items.Add(starItem);
                    i += 1;
                }
            }
            return sucr;
        }

        private static StarUltimateColRow AddFirstStarCol()
        {
            return new StarUltimateColRow(-1) { Element = null, Caption = "@ROWDIMENSION", NativeCaption = "@ROWDIMENSION", StarCaptionType1 = StarUltimateColRow.EStarCaptionType.DimensionCaption, ColRowType = ColRowDefinition.EColRowType.MeasureSpecial, Appearance = new CalvoVia.Appearance.PresAppearance(), PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.NotAvailable, Caption2 = "", NativeCaption2 = "", StarCaptionType2 = StarUltimateColRow.EStarCaptionType.Empty };
        }
        /// <summary>
        /// Resolves a missing element through the helper by dimension ID and element ID and stores
        /// it back on subsetElementIn, so later calls find it already set. Returns null for a null
        /// subset element, and logs and returns null when no element can be found.
        /// </summary>
        private static StarUltimateColRow AddOneStarColFromSubsetElement(IStarHelper? pmStarHelper, int i, StarSubsetElement? subsetElementIn, bool isColIn)
        {
            StarUltimateColRow ucrItem = null;
            if (subsetElementIn != null)
            {
                if (subsetElementIn.Element == null)
                {
                    if (pmStarHelper != null)
                    {
                        StarDim subsetDim = pmStarHelper.GetDimFromDimId(subsetElementIn.DimId, true);
                        if (subsetDim != null)
                        {
                            subsetElementIn.Element = subsetDim.GetElementById(subsetElementIn.ElementId);
                        }
                    }
                }

                if (subsetElementIn.Element != null)
                {
                    // Keys come from the zero-based position: i = 0 gives 1 for rows and A for
                    // columns, and i = 27 gives 28 or AB.
                    var nr = i + 1;
                    var newKey = nr.ToString() ?? "";
                    if (isColIn)
                    {
                        newKey = GetAbcKeyFromCol(i);
                    }
                    // Both captions come from the element, and the subset element's spec and
                    // restriction are carried over onto the definition.
                    ucrItem = new StarUltimateColRow(-1) { Element = subsetElementIn.Element, Caption = subsetElementIn.Element.Caption, NativeCaption = subsetElementIn.Element.Caption, StarCaptionType1 = StarUltimateColRow.EStarCaptionType.ElementCaption, Key = newKey, StarSubsetType = subsetElementIn.SubsetElementSpec, StarSubsetRestriction = subsetElementIn.SubsetElementRestriction, Appearance = new CalvoVia.Appearance.PresAppearance(), PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.NotAvailable, Caption2 = "", NativeCaption2 = "", StarCaptionType2 = StarUltimateColRow.EStarCaptionType.Empty };
                }
                else
                {
                    Logger.LogError("StarNavigationUtilities.AddOneStarColFromSubsetElement Element = null");
                }
            }
            return ucrItem;
        }

        /// <summary>
        /// Maps a zero-based column number to spreadsheet-style letters: 0 to 25 give A to Z, 26 to
        /// 701 give AA to ZZ, and larger numbers give three letters. For example, 26 gives AA, 701
        /// gives ZZ and 702 gives AAA. Negative numbers give an empty string. If a Substring call
        /// throws, a localized message is logged and the empty string is returned.
        /// </summary>
        internal static string GetAbcKeyFromCol(int colnr)
        {
            var sReturn = "";
            if (colnr >= 0)
            {
                if (colnr < 26)
                {
                    sReturn = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(colnr, 1);
                }
                else if (colnr <= 701)
                {
                    // Two letters: for example, 55 / 26 = 2 and 55 % 26 = 3 give B and D, so BD.
                    int icol = colnr / 26;
                    int icol2 = colnr % 26;
                    sReturn = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(icol - 1, 1) + "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(icol2, 1);
                }
                else
                {
                    try
                    {
                        // Three letters, with 676 columns per leading letter. For example, 730 /
                        // 676 = 1 leaves 54, and 54 / 26 = 2 and 54 % 26 = 2, so the result is A,
                        // B, C.
                        int icolBig = colnr / 676;
                        int groesserNull = colnr % 676;
                        int icol = groesserNull / 26;
                        int icol2 = groesserNull % 26;
                        sReturn = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(icolBig - 1, 1) + "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(icol - 1, 1) + "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Substring(icol2, 1);
                    }
                    catch
                    {
                        Logger.Log(ResourceExtensions.GetLocalized("FehlerbeimFindendesKeys"));
                    }
                }
            }
            return sReturn;
        }

        /// <summary>
        /// Like ConvertSubset but takes only the first subset element, and sets UseKeysForFormulas
        /// only for columns. A null or empty list gives an empty result without the header entry.
        /// </summary>
        public static StarUltimateColRows AddFirstColOrRowFromSubset(IStarHelper pmStarHelper, List<StarSubsetElement> subsetElements, bool isColIn)
        {
            var scr = new StarUltimateColRows();
            if (isColIn)
            {
                scr.UseKeysForFormulas = true;
            }
            if (subsetElements != null && subsetElements.Count > 0)
            {
                if (isColIn)
                {
                    StarUltimateColRow colRowMeasureAndSpecialIn = AddFirstStarCol();
                    scr.Items.Add(colRowMeasureAndSpecialIn);
                }
                StarSubsetElement subsetElement = subsetElements[0];
                var starItem = AddOneStarColFromSubsetElement(pmStarHelper, 0, subsetElement, isColIn);
                scr.Items.Add(starItem);
            }
            return scr;
        }

        /// <summary>
        /// Both null and false give false.
        /// </summary>
        public static bool ConvertToBool(bool? nullableBoolValueIn)
        {
            return nullableBoolValueIn != null && nullableBoolValueIn == true;
        }
        /// <summary>
        /// Clamps to the int range and otherwise rounds with Convert.ToInt32, which rounds halves
        /// to the even neighbour: 2.5 gives 2, 3.5 gives 4 and 1e12 gives int.MaxValue. NaN fails
        /// every comparison and returns 0.
        /// </summary>
        public static int ConvertDoubleToInt(double doubleValueIn)
        {
            var iReturn = 0;
            try
            {
                if (int.MaxValue > doubleValueIn && int.MinValue < doubleValueIn)
                {
                    iReturn = System.Convert.ToInt32(doubleValueIn);
                }
                else if (int.MaxValue <= doubleValueIn)
                {
                    iReturn = int.MaxValue;
                }
                else if (int.MinValue >= doubleValueIn)
                {
                    iReturn = int.MinValue;
                }
            }
            catch (Exception exA)
            {
                Logger.Log(exA);
            }

            return iReturn;
        }
        /// <summary>
        /// Returns the first extended slicer whose DimId equals the dimension's, or null. sdIn is
        /// read only when dimIn and its DimId are present. The found subset is changed in place:
        /// each element still missing its StarElement is looked up by ElementId in dimIn, and when
        /// found, its DimId is set to the dimension's as well.
        /// </summary>
        public static StarDimSubset FindExtendedSlicer(StarDataset sdIn, StarDim dimIn)
        {
            StarDimSubset subset = null;
            if (dimIn != null)
            {
                DimId dimId = dimIn.DimId;
                if (dimId != null)
                {
                    if (sdIn.ExtendedSlicers != null && sdIn.ExtendedSlicers.Length > 0)
                    {
                        for (int index = 0, loopTo = sdIn.ExtendedSlicers.Length, _loopTo = loopTo - 1; index <= _loopTo; index++)
                        {
                            StarDimSubset subsetTemp = sdIn.ExtendedSlicers[index];
                            // Matching is by DimId equality, so a slicer with a null DimId is
                            // passed over.
                            if (subsetTemp.DimId != null && dimId.Equals(subsetTemp.DimId))
                            {
                                subset = subsetTemp;
                                break;
                            }
                        }
                    }
                }

                if (subset != null)
                {
                    foreach (StarSubsetElement sse in subset.SubsetElements)
                    {
                        if (sse.Element == null)
                        {
                            StarElement subsetElementAct = dimIn.GetElementById(sse.ElementId);
                            if (subsetElementAct != null)
                            {
                                sse.Element = subsetElementAct;
                                sse.DimId = dimIn.DimId;
                            }
                        }
                    }
                }
            }
            return subset;
        }

        /// <summary>
        /// Always returns a subset with a list. A null dimension gives an empty subset with no Dim.
        /// Otherwise the subset holds the given element, or the dimension's first element when none
        /// is given, or nothing when the dimension has no elements. Only Element and its spec are
        /// set on the subset element, not ElementId.
        /// </summary>
        public static StarDimSubset CreateDimSubsetFromSelectedElement(StarDim dimIn, StarElement elementIn)
        {
            var sdssReturn = new StarDimSubset() { SubsetElements = new List<StarSubsetElement>() };
            var sse = new StarSubsetElement();
            if (dimIn != null)
            {
                sdssReturn.Dim = dimIn;
                sdssReturn.DimId = dimIn.DimId;

                if (elementIn != null)
                {
                    sse.Element = elementIn;
                    sse.SubsetElementSpec = EStarSubsetElementSpec.Element;
                    sdssReturn.SubsetElements.Add(sse);
                }
                else
                {
                    if (dimIn.Elements != null)
                    {
                        if (dimIn.Elements.Count > 0)
                        {
                            sse.Element = dimIn.Elements[0];
                            sse.SubsetElementSpec = EStarSubsetElementSpec.Element;
                            sdssReturn.SubsetElements.Add(sse);
                        }
                    }
                }
            }

            return sdssReturn;
        }
    }
}
