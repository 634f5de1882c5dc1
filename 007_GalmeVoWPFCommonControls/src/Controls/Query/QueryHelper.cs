/*
 * Builds recalculation requests for a star cube view, sends them to the server through the
 * document view control and refreshes the view with the answer. The public and internal entry
 * points mark the document as changed, wrap a single RecalcStarAllPower in a ServerAction and then
 * either discard the server result or pass it on as the view's new result. Before that result is
 * shown, the presentation definitions the view already holds are copied onto it. Other helpers
 * choose a default cube with column and row dimensions, and move a slicer element onto an axis in
 * the temporary data source.
 */
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Map;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeVo.WPF.CommonControls.Controls.Query
{
    /// <summary>
    /// Holds the connector and the document view control for its lifetime; both are passed to the
    /// constructor and never reassigned.
    /// </summary>
    public class QueryHelper
    {
        /// <summary>
        /// Source of the cube list and the last server result; LastAllPowerResult allows it to be
        /// null, while GetDefaultCube reads it directly.
        /// </summary>
        private readonly WcfConnector rtWcfConnector;
        /// <summary>
        /// Receives the unsaved-changes flag, runs server actions and refreshes the document; it
        /// may be null, and IndicateChange and ProcessServerActionAndUpdate check for that.
        /// </summary>
        private readonly IDocumentViewControl rtDocumentViewControl;

        /// <summary>
        /// A null data source falls back to the result's TempDataSource. RecalcInfo is sent as
        /// Recalc with IsCols set, so RecalcInfo gives RecalcType Recalc and IsCols true, while
        /// ChangeMapDef stays ChangeMapDef with IsCols false. Saving is off and no history or
        /// planner data is attached.
        /// </summary>
        private RecalcStarAllPower CreateRecalcStarAllPower(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcStarAllPowerType, StarDataSource pmStarDataSource)
        {
            if (pmStarDataSource == null)
            {
                pmStarDataSource = pmAllPowerResult.TempDataSource;
            }

            return new RecalcStarAllPower()
            {
                Name = "AdHocObject",
                RecalcType = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.RecalcInfo ? RecalcStarAllPower.ERecalcStarAllPower.Recalc : pmRecalcStarAllPowerType,
                DataSource = pmStarDataSource,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                IsCols = pmRecalcStarAllPowerType == RecalcStarAllPower.ERecalcStarAllPower.RecalcInfo,
                History = null,
                PlannerSendData = null,
                DoSave = false
            };
        }

        /// <summary>
        /// The GUI language starts as the current thread's two-letter culture code and is replaced
        /// by the default thread culture when one is set. With a thread culture of "de" and a
        /// default culture of English, LanguageGui becomes "en". The target is the result's dataset
        /// database name.
        /// </summary>
        private ServerAction CreateServerAction(AllPowerResult pmAllPowerResult, List<RecalcStarAllPower> pmRecalcStarAllPowerList, EActionType pmActionType)
        {
            string lcLanguage = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
            if (System.Globalization.CultureInfo.DefaultThreadCurrentCulture != null)
            {
                lcLanguage = System.Globalization.CultureInfo.DefaultThreadCurrentCulture.TwoLetterISOLanguageName;
            }

            return new ServerAction()
            {
                LanguageGui = lcLanguage,
                ActionType = pmActionType,
                SaveList = pmRecalcStarAllPowerList,
                RecalcType = ServerAction.ERecalcType.RecalcInfoAll,
                TargetName = pmAllPowerResult.StarDataset.DatabaseName,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID
            };
        }

        /// <summary>
        /// Does nothing when no document view control was supplied.
        /// </summary>
        private void IndicateChange()
        {
            if (rtDocumentViewControl != null)
            {
                rtDocumentViewControl.UnsavedChanges = true;
            }
        }

        /// <summary>
        /// The unsaved flag is set before the request is sent, so it stays set even if the server
        /// call throws.
        /// </summary>
        public async Task<AllPowerResult> GetAllPowerResultByServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange)
        {
            if (pmIndicateChange)
            {
                IndicateChange();
            }

            return await rtDocumentViewControl.ExecuteServerActionAsync(pmServeraction, default, "");
        }

        /// <summary>
        /// Changes pmAllPowerResult.TempDataSource in place. The chosen axis's subsets are cleared
        /// and replaced by one subset holding only the slicer element. The first slicer that shares
        /// the element's TempSmallDimID is then swapped for pmAxisElement at the same index.
        /// </summary>
        public async Task<AllPowerResult> GetMoveSlicerElementToAxisAllPowerResult(AllPowerResult pmAllPowerResult, StarElement pmSlicerElement, StarElement pmAxisElement, bool pmIsColAxis)
        {

            StarSubsetElement lcSubsetElement;

            lcSubsetElement = new StarSubsetElement
            {
                Element = pmSlicerElement,
                ElementId = pmSlicerElement.ID,
                DimId = pmSlicerElement.Dim.DimId
            };

            if (pmIsColAxis == true)
            {
                pmAllPowerResult.TempDataSource.ColSubsets.Subsets.Clear();
                StarDimSubset lcDimSubset = new StarDimSubset();
                // Without a dimension, the new subset keeps its default DimId and no ViewId is
                // applied.
                if (pmSlicerElement.Dim != null)
                {
                    lcDimSubset.DimId = pmSlicerElement.Dim.DimId;
                    lcDimSubset.DimId.ViewId = pmSlicerElement.ViewId;
                }

                lcDimSubset.SubsetElements.Add(lcSubsetElement);
                pmAllPowerResult.TempDataSource.ColSubsets.Subsets.Add(lcDimSubset);
            }

            else
            {
                pmAllPowerResult.TempDataSource.RowSubsets.Subsets.Clear();
                StarDimSubset lcDimSubset = new StarDimSubset();
                if (pmSlicerElement.Dim != null)
                {
                    lcDimSubset.DimId = pmSlicerElement.Dim.DimId;
                    lcDimSubset.DimId.ViewId = pmSlicerElement.ViewId;
                }

                lcDimSubset.SubsetElements.Add(lcSubsetElement);
                pmAllPowerResult.TempDataSource.RowSubsets.Subsets.Add(lcDimSubset);
            }            

            int lcCount = 0;

            // The loop stops at the first match. If no slicer matches, the slicer list is left
            // unchanged.
            foreach (StarElement lcSlicerElement in pmAllPowerResult.TempDataSource.Slicers)
            {
                if (lcSlicerElement.TempSmallDimID.Equals(pmSlicerElement.TempSmallDimID))
                {
                    pmAllPowerResult.TempDataSource.Slicers[lcCount] = pmAxisElement;
                    break;
                }

                lcCount = lcCount + 1;
            }

            return null;
            
        }

        public QueryHelper(WcfConnector pmWcfConnector, IDocumentViewControl pmDocumentViewControl)
        {
            this.rtWcfConnector = pmWcfConnector;
            this.rtDocumentViewControl = pmDocumentViewControl;
        }

        /// <summary>
        /// Null when there is no connector.
        /// </summary>
        public AllPowerResult LastAllPowerResult => rtWcfConnector?.LastAllPowerResult;

        /// <summary>
        /// The column dimension is the cube's time dimension, or its first dimension if there is
        /// none. The row dimension is its standard dimension, or else the first one that is not the
        /// column dimension. pmRowDim is null when the cube has only one dimension.
        /// </summary>
        public void GetDefaultOlapParams(out StarCube pmCube, out StarDim pmColDim, out StarDim pmRowDim)
        {
            pmCube = GetDefaultCube();
            pmColDim = DimByType(pmCube, EStarDimType.TimeDimension);

            if (pmColDim == null)
            {
                pmColDim = pmCube.Dims[0];
            }

            pmRowDim = DimByType(pmCube, EStarDimType.Standard);
            if (pmRowDim == null)
            {
                pmRowDim = DimExcept(pmCube, pmColDim);
            }
        }

        /// <summary>
        /// Returns the first cube of type Normal or ContXDim in list order, otherwise the first
        /// cube of any type.
        /// </summary>
        private StarCube GetDefaultCube()
        {
            foreach (StarCube lcCube in rtWcfConnector.AllStarCubes)
            {
                if (lcCube.Type == EStarCubeType.Normal || lcCube.Type == EStarCubeType.ContXDim)
                {
                    return lcCube;
                }
            }

            return rtWcfConnector.AllStarCubes[0];
        }

        /// <summary>
        /// Returns the first dimension of the requested type, or null.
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
        /// Compares by Contains, i.e. by equality with the excluded dimensions, and returns null
        /// when every dimension is excluded.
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

        /// <summary>
        /// Sends the map definition change but leaves the view as it is; the returned string is the
        /// exception message or empty.
        /// </summary>
        internal async Task<string> SetMapDefChangedNoUpdate(IMapViewControl pmMapViewControl, AllPowerResult pmAllPowerResult, PresMapDef pmMapDef)
        {
            IndicateChange();
            ServerAction lcServerAction = CreateChangeMapDefRecalcServerAction(pmAllPowerResult, pmMapDef);
            return await ProcessServerActionNoUpdate(pmMapViewControl, lcServerAction);
        }

        private ServerAction CreateChangeMapDefRecalcServerAction(AllPowerResult pmAllPowerResult, PresMapDef pmMapDef)
        {
            List<RecalcStarAllPower> lcRecalcStarAllPowerList = CreateChangeMapDefRecalcStarAllPowerList(pmAllPowerResult, pmMapDef);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.PlotPartToServer);
        }

        /// <summary>
        /// Any exception from setting MapDef on the result is swallowed. The recalc object then
        /// carries whatever MapDef the result holds afterwards, so the server receives the new
        /// definition only if the assignment succeeded.
        /// </summary>
        private List<RecalcStarAllPower> CreateChangeMapDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, PresMapDef pmMapDef)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ChangeMapDef, null);
            try
            {
                pmAllPowerResult.MapDef = pmMapDef;
            }
            catch { }
            lcRecalcStarAllPower.MapDef = pmAllPowerResult.MapDef;

            return new List<RecalcStarAllPower>() { lcRecalcStarAllPower };
        }

        /// <summary>
        /// The server's result is not used; only a failure message comes back to the caller.
        /// </summary>
        private async Task<string> ProcessServerActionNoUpdate(IMapViewControl pmViewControl, ServerAction pmServerAction)
        {
            string lcError = "";

            try
            {
                await GetAllPowerResultByServerActionAsync(pmServerAction, true);
            }
            catch (Exception pmExp)
            {
                lcError = pmExp.Message;
            }

            return lcError;
        }


        /// <summary>
        /// Unlike SetMapDefChanged, the recalc type and data source come from the caller and the
        /// result's current MapDef is sent unchanged.
        /// </summary>
        public async Task<string> StartRecalc(IMapViewControl pmMapViewControl, AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            IndicateChange();
            ServerAction lcServerAction = CreateChangeMapDefRecalcServerAction(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return await ProcessServerActionAndUpdate(pmMapViewControl, lcServerAction);
        }

        /// <summary>
        /// A null pmStarDataSource is replaced by the result's TempDataSource in
        /// CreateRecalcStarAllPower.
        /// </summary>
        private ServerAction CreateChangeMapDefRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource = null)
        {
            List<RecalcStarAllPower> lcRecalcStarAllPowerList = CreateChangeMapDefRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            return CreateServerAction(pmAllPowerResult, lcRecalcStarAllPowerList, EActionType.PlotPartToServer);
        }

        private List<RecalcStarAllPower> CreateChangeMapDefRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            RecalcStarAllPower lcRecalcStarAllPower = CreateRecalcStarAllPower(pmAllPowerResult, pmRecalcType, pmStarDataSource);
            lcRecalcStarAllPower.MapDef = pmAllPowerResult.MapDef;
            return new List<RecalcStarAllPower>() { lcRecalcStarAllPower };
        }

        /// <summary>
        /// Order matters: the server result is fetched first, then given the view's current
        /// presentation definitions, then shown. The document view control refreshes when present;
        /// otherwise the map view updates and its returned string becomes the error. Any exception
        /// becomes the returned message, and success returns an empty string.
        /// </summary>
        private async Task<string> ProcessServerActionAndUpdate(IMapViewControl pmViewControl, ServerAction pmServerAction)
        {
            string lcError = "";

            try
            {
                AllPowerResult lcAllPowerResult = await GetAllPowerResultByServerActionAsync(pmServerAction, true);
                lcAllPowerResult = PreservePresDefs(pmViewControl.ActualAllPowerResult, lcAllPowerResult);
                if (rtDocumentViewControl != null)
                {
                    await rtDocumentViewControl.UpdateAsync(lcAllPowerResult, "", default, false, true);
                }
                else
                {
                    lcError = await pmViewControl.Update(lcAllPowerResult);
                }
            }
            catch (Exception pmExp)
            {
                lcError = pmExp.Message;
            }

            return lcError;
        }

        /// <summary>
        /// Same request as SetMapDefChangedNoUpdate, but the view is refreshed with the server
        /// result afterwards.
        /// </summary>
        internal async Task<string> SetMapDefChanged(IMapViewControl pmMapViewControl, AllPowerResult pmAllPowerResult, PresMapDef pmMapDef)
        {
            IndicateChange();
            ServerAction lcServerAction = CreateChangeMapDefRecalcServerAction(pmAllPowerResult, pmMapDef);
            return await ProcessServerActionAndUpdate(pmMapViewControl, lcServerAction);
        }

        // MapDef soll nicht jedes Mal von Server geschickt werden muessen
        public static AllPowerResult PreservePresDefs(AllPowerResult pmUsedAllPowerResult, AllPowerResult pmServerActionAllPowerResult)
        {
            // If either result is null, the server result is returned without changes. Each
            // definition is copied as a Clone only when the used result has one; definitions it
            // lacks keep the server's value.
            if ((pmServerActionAllPowerResult is not null) && (pmUsedAllPowerResult is not null))
            {
                if (pmUsedAllPowerResult.GraphDef is not null)
                {
                    // MultiDocDef is copied together with GraphDef and only when GraphDef is set.
                    pmServerActionAllPowerResult.GraphDef = pmUsedAllPowerResult.GraphDef.Clone();
                    pmServerActionAllPowerResult.MultiDocDef = pmUsedAllPowerResult.MultiDocDef.Clone();
                }

                if (pmUsedAllPowerResult.TableDef is not null)
                {
                    pmServerActionAllPowerResult.TableDef = pmUsedAllPowerResult.TableDef.Clone();
                }

                if (pmUsedAllPowerResult.MapDef is not null)
                {
                    pmServerActionAllPowerResult.MapDef = pmUsedAllPowerResult.MapDef.Clone();
                }

                if (pmUsedAllPowerResult.TachoDef is not null)
                {
                    pmServerActionAllPowerResult.TachoDef = pmUsedAllPowerResult.TachoDef.Clone();
                }
            }

            return pmServerActionAllPowerResult;
        }

        /// <summary>
        /// Gives the server result a Clone of the used result's TempDataSource when both results
        /// and that data source are present; otherwise the server result is returned unchanged.
        /// </summary>
        public static AllPowerResult PreserveTempDatasource(AllPowerResult pmUsedAllPowerResult, AllPowerResult pmServerActionAllPowerResult)
        {
            if (pmServerActionAllPowerResult != null && pmUsedAllPowerResult != null)
            {
                if (pmUsedAllPowerResult.TempDataSource != null)
                {
                    pmServerActionAllPowerResult.TempDataSource = pmUsedAllPowerResult.TempDataSource.Clone();
                }
            }

            return pmServerActionAllPowerResult;
        }
    }
}
