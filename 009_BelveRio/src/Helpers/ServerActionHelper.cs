/*
 * Builds the ServerAction requests sent to the server for recalculations and for document and
 * theme-tree operations, and answers two checks about slicers and axis dimensions. Recalc requests
 * pass through three steps. CreateRecalcStarAllPower makes entries bound to the result's
 * TempDataSource and active control id. A list builder then adjusts their slicers or subsets, and
 * CreateServerAction wraps the list as the SaveList of a Recalculate action. Document and theme
 * requests instead fill the action's generic StringParam, BoolParam and IntParam slots directly
 * from theme and item properties. SetNewDocOlapParams and SetNewDocDataSource extend an action
 * that already exists, such as one from CreateNewDocServerAction, by appending to its SaveList.
 */
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.Linq;

using VelnoNia;
using CalvoVia.Controls.Table;
using CalvoVia.Themes;

namespace BelveRio.Helpers
{
    public static class ServerActionHelper
    {
        /// <summary>
        /// Sends one ePivotRecalc entry that reuses the result's current data source unchanged,
        /// wrapped in a Recalculate action for the result's control.
        /// </summary>
        public static ServerAction CreatePivotRecalcServerAction(AllPowerResult pmAllPowerResult)
        {
            var lpStarAllPowerList = CreatePivotRecalcStarAllPowerList(pmAllPowerResult);
            return CreateServerAction(lpStarAllPowerList, pmAllPowerResult);
        }

        /// <summary>
        /// Unlike the recalc builders, this action carries no SaveList; the subset elements and the
        /// active control id travel directly on the action.
        /// </summary>
        public static ServerAction CreateGetExclusionElementsServerAction(string pmActiveAllPowerControlID, List<StarSubsetElement> pmSubsetElements)
        {
            return new ServerAction { ActionType = EActionType.GetExclusionElements, ObjectUid = pmActiveAllPowerControlID, SubsetElements = pmSubsetElements };
        }

        /// <summary>
        /// The list holds a single eChangeSlicer entry whose slicers are patched with
        /// pmChangedSlicer and, when pmAllPowerResult2 is given, with differing slicers from it.
        /// The action itself is addressed only through pmAllPowerResult. The list builder does no
        /// null checks, while CheckChangeSlicer tests the same conditions under a catch.
        /// </summary>
        public static ServerAction CreateChangeSlicerRecalcServerAction(StarElement pmChangedSlicer, AllPowerResult pmAllPowerResult, AllPowerResult pmAllPowerResult2)
        {
            var lpStarAllPowerList = CreateChangeSlicerRecalcStarAllPowerList(pmChangedSlicer, pmAllPowerResult, pmAllPowerResult2);
            return CreateServerAction(lpStarAllPowerList, pmAllPowerResult);
        }

        /// <summary>
        /// Produces a Recalculate action whose SaveList is empty, so the request carries only the
        /// target database name and control id taken from pmAllPowerResult.
        /// </summary>
        public static ServerAction CreateAllPowerRecalcServerAction(AllPowerResult pmAllPowerResult, CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, StarDataSource pmStarDataSource)
        {
            // die übergebene pmStarDataSource spielt keine Rolle.

            List<RecalcStarAllPower> lpStarAllPowerList = new List<RecalcStarAllPower>();
            return CreateServerAction(lpStarAllPowerList, pmAllPowerResult);
        }

        /// <summary>
        /// CheckChangeSlicer without a secondary result.
        /// </summary>
        public static bool CheckChangeSlicer(StarElement pmChangedSlicer, AllPowerResult pmAllPowerResult)
        {
            // Passing null skips the second stage of the check, so only a primary slicer on the
            // changed slicer's dimension can make the answer true.
            return CheckChangeSlicer(pmChangedSlicer, pmAllPowerResult, null);
        }

        /// <summary>
        /// Tests the two conditions under which CreateChangeSlicerRecalcStarAllPowerList replaces a
        /// slicer. It returns true when the primary data source has a slicer on the same dimension
        /// (matched by TempSmallDimID) as pmChangedSlicer. Failing that, it returns true when a
        /// slicer of another dimension in pmAllPowerResult2 selects a different element (ID) than
        /// the primary slicer on that dimension. Any exception, for example from a null
        /// pmChangedSlicer or null secondary slicers, is logged and yields false.
        /// </summary>
        public static bool CheckChangeSlicer(StarElement pmChangedSlicer, AllPowerResult pmAllPowerResult, AllPowerResult pmAllPowerResult2)
        {
            try
            {
                // The entry's DataSource is pmAllPowerResult.TempDataSource, so the loops below
                // read the primary result's slicers.
                var lpRecalcStarAllPower = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeSlicer, null, pmAllPowerResult);
                if (lpRecalcStarAllPower != null)
                {
                    if (lpRecalcStarAllPower.DataSource?.Slicers != null)
                    {
                        for (int i = 0; i < lpRecalcStarAllPower.DataSource.Slicers.Length; i++)
                        {
                            // Example: with primary slicers Region:North and Product:A, a changed
                            // slicer on Product matches at index 1 and returns true at once,
                            // whether or not the selected element differs.
                            if (lpRecalcStarAllPower.DataSource.Slicers[i].TempSmallDimID.Equals(pmChangedSlicer.TempSmallDimID))
                            {
                                return true;
                            }
                        }
                    }
                    else if (pmAllPowerResult.TempDataSource == null)
                    {
                        Logger.LogError("CheckChangeSlicer AllPower.DataSource == null for Slicer = " + pmChangedSlicer.Caption);
                    }
                    else if (pmAllPowerResult.TempDataSource.Slicers == null)
                    {
                        Logger.LogInfo("CheckChangeSlicer AllPower.DataSource.Slicers == null for Slicer = " + pmChangedSlicer.Caption);
                    }

                    // Reached only when no primary slicer shares the changed dimension. If the
                    // primary data source has no slicers, the indexing below throws and the catch
                    // turns that into false.
                    if (pmAllPowerResult2 != null)
                    {
                        foreach (var lpStarElement in pmAllPowerResult2.TempDataSource.Slicers)
                        {
                            if (!lpStarElement.TempSmallDimID.Equals(pmChangedSlicer.TempSmallDimID))
                            {
                                for (int i = 0; i < lpRecalcStarAllPower.DataSource.Slicers.Length; i++)
                                {
                                    var lpStarElementActual = lpRecalcStarAllPower.DataSource.Slicers[i];
                                    // Example: changed slicer on Channel, secondary slicer
                                    // Region:South, primary slicer Region:North; the same
                                    // TempSmallDimID with a different ID returns true. Secondary
                                    // slicers on the changed dimension itself were skipped by the
                                    // check above.
                                    if (lpStarElementActual.TempSmallDimID.Equals(lpStarElement.TempSmallDimID) && !lpStarElementActual.ID.Equals(lpStarElement.ID))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Logger.LogError("CheckChangeSlicer lcRecalcStarAllPower = null");
                }
            }
            catch (Exception x)
            {
                // Exceptions are logged, not rethrown; execution falls through to the false
                // return.
                Logger.Log(x);
            }
            return false;
        }

        /// <summary>
        /// überprüft ob eine Dim aus checkListBox verwendet wird  
        /// </summary>
        public static bool CheckSetElementFromCheckedListBox(IWcfConnector pmWcfConnector, ServerAction pmAction, AllPowerResult pmAllPowerResult, StarDim pmStarDim)
        {
            // Only the first dimension on the chosen axis is compared, and any axis other than Row
            // or Column returns false. The dataset's dimension id is resolved through the
            // connector before comparison. An empty RowDimIDs or ColDimIDs array makes the index
            // throw, and nothing here catches it.
            if (pmAction.SetChildrenFromFatherAxes == ChildrenFromFatherAttribute.Axes.Row)
            {
                if (pmWcfConnector.GetDimFromDimId(pmAllPowerResult.StarDataset.RowDimIDs[0], true).DimId.Equals(pmStarDim.DimId))
                {
                    return true;
                }
            }
            else if (pmAction.SetChildrenFromFatherAxes == ChildrenFromFatherAttribute.Axes.Column)
            {
                if (pmWcfConnector.GetDimFromDimId(pmAllPowerResult.StarDataset.ColDimIDs[0], true).DimId.Equals(pmStarDim.DimId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The list can hold a database change entry followed by either a slicers-only entry or
        /// column and row subset entries. When none of the inputs apply it is empty, and the action
        /// still goes out with an empty SaveList.
        /// </summary>
        public static ServerAction CreateChangeSubsetsRecalcServerAction(string pmDatabaseId, string pmCubeId, StarElement[] pmSlicers, StarDimSubsets pmColStarDimSubsets, StarDimSubsets pmRowStarDimSubsets, AllPowerResult pmAllPowerResult)
        {
            var lpStarAllPowerList = CreateChangeSubsetsRecalcStarAllPowerList(pmDatabaseId, pmCubeId, pmSlicers, pmColStarDimSubsets, pmRowStarDimSubsets, pmAllPowerResult);
            return CreateServerAction(lpStarAllPowerList, pmAllPowerResult);
        }

        public static ServerAction CreateModifyMultiDocDefServerAction(PresMultiDocDef pmMultiDocDef, AllPowerResult pmMasterAllPowerResult, LanravanTheme pmLanravanTheme)
        {
            List<RecalcStarAllPower> lpStarAllPowerList = new List<RecalcStarAllPower>();                           // leere Liste
            // The master control id is sent both as MultiObjectUid here and as ObjectUid on the
            // action; a null SyncDimIds stays null rather than becoming an empty array.
            RecalcStarAllPower lpRecalcStarAllPower = new RecalcStarAllPower { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.eModifyMultiDoc,
                SyncDims = pmMultiDocDef.SyncDimIds?.ToArray(),
                MultiObjectUid = pmMasterAllPowerResult.ActiveAllPowerControlID};
            lpStarAllPowerList.Add(lpRecalcStarAllPower);
            // The multi-doc layout is packed into generic slots: style as IntParam and the three
            // positions as their ToString forms in StringParam4 to 6. Parameter joins theme Uid
            // and GroupId with a comma, e.g. T1 and G give "T1,G". A null theme gives just ",",
            // because null operands concatenate as empty strings.
            var lpAction = new ServerAction { ActionType = EActionType.ModifyMultiDocDef,
                ObjectUid = pmMasterAllPowerResult.ActiveAllPowerControlID,
                IntParam = pmMultiDocDef.MultiDocStyle,
                StringParam4 = pmMultiDocDef.LastOf3Or5Position.ToString(),
                StringParam5 = pmMultiDocDef.VerticalAlignment.ToString(),
                StringParam6 = pmMultiDocDef.HorizontalAlignment.ToString(),
                Parameter = pmLanravanTheme?.Uid + "," + pmLanravanTheme?.GroupId,
                SaveList = lpStarAllPowerList
            };
            return lpAction;
        }

        private static List<RecalcStarAllPower> CreateChangeSubsetsRecalcStarAllPowerList(string pmDatabaseId, string pmCubeId, StarElement[] pmSlicers, StarDimSubsets pmColStarDimSubsets, StarDimSubsets pmRowStarDimSubsets, AllPowerResult pmAllPowerResult)
        {
            var lpStarAllPowerList = new List<RecalcStarAllPower>();
            // A database change entry is added only when a database id is given, and it is placed
            // first in the list, ahead of any slicer or subset entry.
            if (!string.IsNullOrEmpty(pmDatabaseId) && !string.IsNullOrEmpty(pmDatabaseId))
            {
                var lpRecalcStarAllPower = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eDatasourceChangeDB, null, pmAllPowerResult);
                // Entries whose data source is null are dropped rather than sent with nothing to
                // change.
                if (lpRecalcStarAllPower.DataSource != null)
                {
                    lpRecalcStarAllPower.DataSource.DataBaseId = pmDatabaseId;
                    lpRecalcStarAllPower.DataSource.CubeId = pmCubeId;
                    lpStarAllPowerList.Add(lpRecalcStarAllPower);
                }
            }

            // Slicers alone produce a single eChangeSlicers entry only when neither axis has new
            // subsets; otherwise the slicers ride along inside each subset entry. Example: with
            // column subsets and slicers given, rows null and no database id, the result is one
            // eChangeColSubsets entry carrying both.
            if (pmColStarDimSubsets == null && pmRowStarDimSubsets == null && pmSlicers != null)
            {
                var lpRecalcStarAllPower = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeSlicers, null, pmAllPowerResult);
                if (lpRecalcStarAllPower.DataSource != null)
                {
                    lpRecalcStarAllPower.DataSource.Slicers = pmSlicers;
                    lpStarAllPowerList.Add(lpRecalcStarAllPower);
                }
            }
            else
            {
                if (pmColStarDimSubsets != null)
                {
                    var lpRecalcStarAllPower = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeColSubsets, null, pmAllPowerResult);
                    if (lpRecalcStarAllPower.DataSource != null)
                    {
                        lpRecalcStarAllPower.DataSource.ColSubsets = pmColStarDimSubsets;
                        if (pmSlicers != null)
                        {
                            lpRecalcStarAllPower.DataSource.Slicers = pmSlicers;
                        }
                        lpStarAllPowerList.Add(lpRecalcStarAllPower);
                    }
                }
                if (pmRowStarDimSubsets != null)
                {
                    var lpRecalcStarAllPower = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeRowSubsets, null, pmAllPowerResult);
                    if (lpRecalcStarAllPower.DataSource != null)
                    {
                        lpRecalcStarAllPower.DataSource.RowSubsets = pmRowStarDimSubsets;
                        if (pmSlicers != null)
                        {
                            lpRecalcStarAllPower.DataSource.Slicers = pmSlicers;
                        }
                        lpStarAllPowerList.Add(lpRecalcStarAllPower);
                    }
                }
            }
            return lpStarAllPowerList;
        }

        private static List<RecalcStarAllPower> CreatePivotRecalcStarAllPowerList(AllPowerResult pmAllPowerResult)
        {
            var lpRecalcStarAllPower = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.ePivotRecalc, null, pmAllPowerResult);
            return new List<RecalcStarAllPower>() { lpRecalcStarAllPower };
        }

        /// <summary>
        /// Patches the primary data source's slicers in place. The first slicer on the changed
        /// dimension is replaced by pmChangedSlicer. Then each secondary slicer on another
        /// dimension replaces the primary slicer on that dimension when their element IDs differ.
        /// There are no null checks, so missing slicers on either result throw to the caller.
        /// </summary>
        private static List<RecalcStarAllPower> CreateChangeSlicerRecalcStarAllPowerList(StarElement pmChangedSlicer, AllPowerResult pmAllPowerResult, AllPowerResult pmSecondaryAllPowerResult)
        {
            var lpRecalcStarAllPower = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeSlicer, null, pmAllPowerResult);
            for (int i = 0; i < lpRecalcStarAllPower.DataSource.Slicers.Length; i++)
            {
                if (lpRecalcStarAllPower.DataSource.Slicers[i].TempSmallDimID.Equals(pmChangedSlicer.TempSmallDimID))
                {
                    // Only the first slicer per dimension is replaced; break stops the scan once
                    // it is found.
                    lpRecalcStarAllPower.DataSource.Slicers[i] = pmChangedSlicer;
                    break;
                }
            }
            // Secondary slicers on the changed dimension are skipped, so pmChangedSlicer, not the
            // secondary value, wins for that dimension.
            if (pmSecondaryAllPowerResult != null)
            {
                foreach (var lpStarElement in pmSecondaryAllPowerResult.TempDataSource.Slicers)
                {
                    if (!lpStarElement.TempSmallDimID.Equals(pmChangedSlicer.TempSmallDimID))
                    {
                        for (int i = 0; i < lpRecalcStarAllPower.DataSource.Slicers.Length; i++)
                        {
                            var lpStarElementActual = lpRecalcStarAllPower.DataSource.Slicers[i];
                            if (lpStarElementActual.TempSmallDimID.Equals(lpStarElement.TempSmallDimID) && !lpStarElementActual.ID.Equals(lpStarElement.ID))
                            {
                                lpRecalcStarAllPower.DataSource.Slicers[i] = lpStarElement;
                            }
                        }
                    }
                }
            }
            return new List<RecalcStarAllPower>() { lpRecalcStarAllPower };
        }


        /// <summary>
        /// Builds a single entry of the caller's chosen recalc type; CreateRecalcServerAction is
        /// its only caller here.
        /// </summary>
        private static List<RecalcStarAllPower> CreateRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower pmRecalcType)
        {
            var lpRecalcStarAllPower = CreateRecalcStarAllPower(pmRecalcType, null, pmAllPowerResult);
            return new List<RecalcStarAllPower>() { lpRecalcStarAllPower };
        }

        /// <summary>
        /// Every call in this class passes null for pmStarDataSource, so each entry takes
        /// pmAllPowerResult.TempDataSource as its data source. Callers that later set DataBaseId,
        /// Slicers or subsets on the entry's DataSource change the object TempDataSource returned.
        /// The other fields get fixed values: name AdHocObject, no history or planner data, and
        /// DoSave false. A null pmAllPowerResult throws.
        /// </summary>
        private static RecalcStarAllPower CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower pmRecalcStarAllPowerType, StarDataSource pmStarDataSource, AllPowerResult pmAllPowerResult)
        {
            if (pmStarDataSource == null)
            {
                pmStarDataSource = pmAllPowerResult.TempDataSource;
            }
            return new RecalcStarAllPower { Name = "AdHocObject", RecalcType = pmRecalcStarAllPowerType, DataSource = pmStarDataSource, ObjectUid = pmAllPowerResult.ActiveAllPowerControlID, IsCols = false, History = null, PlannerSendData = null, DoSave = false };
        }

        /// <summary>
        /// Every recalc builder ends here: the action is a Recalculate with eRecalcWithPost,
        /// targeted at the dataset's database name and the active control id, with the prepared
        /// entries as its SaveList.
        /// </summary>
        private static ServerAction CreateServerAction(List<RecalcStarAllPower> pmRecalcStarAllPowerList, AllPowerResult pmAllPowerResult)
        {
            return new ServerAction { ActionType = EActionType.Recalculate, SaveList = pmRecalcStarAllPowerList, RecalcType = ServerAction.ERecalcType.eRecalcWithPost, TargetName = pmAllPowerResult.StarDataset.DatabaseName, ObjectUid = pmAllPowerResult.ActiveAllPowerControlID };
        }


        /// <summary>
        /// Generic form for recalc types without their own builder; the single entry carries the
        /// result's data source unchanged.
        /// </summary>
        public static ServerAction CreateRecalcServerAction(AllPowerResult pmAllPowerResult, CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower pmRecalcType)
        {
            var lpStarAllPowerList = CreateRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType);
            return CreateServerAction(lpStarAllPowerList, pmAllPowerResult);
        }

        /// <summary>
        /// The new document's caption, description, type and rights come from pmLanravanThemeItem,
        /// while its location (resource, group and user ids) comes from pmLanravanTheme. The data
        /// source type goes into IntParam as its integer value and the specification strings into
        /// StringArray. SetNewDocOlapParams or SetNewDocDataSource can then append SaveList entries
        /// to the returned action.
        /// </summary>
        public static ServerAction CreateNewDocServerAction(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme, LanravanThemeItem pmPredecessorLanravanThemeItem, PresTableDef.ERelDatasourceType pmDatasourceType, string[] pmDataSourceSpec)
        {
            var lpAction = new ServerAction
            {
                ActionType = EActionType.NewDoc,
                ObjectUid = "",
                ResType = pmLanravanThemeItem.Type,
                StringParam1 = pmLanravanThemeItem.Caption,
                BoolParam1 = true,                    // Store in Database           
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
                StringParam5 = "",                    // not used
                StringParam6 = pmLanravanThemeItem.Description,
                UserRights = pmLanravanThemeItem.UserRights,
                IntParam = (int)pmDatasourceType,
                StringArray = pmDataSourceSpec,
            };
            // A predecessor places the new document relative to an existing one: its ResourceID
            // goes into Parameter and BoolParam3 is set. BoolParam2 is set as well only when that
            // predecessor is an ITPlot. Without a predecessor, all three keep their defaults.
            if (pmPredecessorLanravanThemeItem != null)
            {
                lpAction.Parameter = pmPredecessorLanravanThemeItem.ResourceID;
                if (pmPredecessorLanravanThemeItem.Type == ELanravanThemeItemType.ITPlot)
                {
                    lpAction.BoolParam2 = true;                                  // override allow DataTable in dialog
                }
                lpAction.BoolParam3 = true;                                     // override,  Input From InsertAfterSelectedDoc
            }
            return lpAction;
        }

        /// <summary>
        /// StringParam1 here holds the item's ResourceID, not its caption as in the new-doc action;
        /// the meaning of each slot depends on the ActionType.
        /// </summary>
        public static ServerAction CreateDeleteDocServerAction(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme)
        {
            var lpAction = new ServerAction
            {
                ActionType = EActionType.DeleteDoc,
                BoolParam1 = true,                  // Acknowledge always true on the Server (bNoCancel)
                BoolParam2 = false,                 // Hide Yes-No
                BoolParam3 = false,                 // Input From caller, not used at the moment
                IntParam = 0,                       // Count Of Additional Objects needed for deleting the Comment-List , not used at the moment
                ObjectUid = "",
                ResType = pmLanravanThemeItem.Type,
                StringParam1 = pmLanravanThemeItem.ResourceID,
                StringParam2 = pmLanravanTheme.GroupId,
                StringParam3 = pmLanravanTheme.UserId,
                StringParam4 = pmLanravanTheme.ResourceId,
                StringParam5 = null,
                StringParam6 = null,
                UserRights = pmLanravanThemeItem.UserRights,
                StringArray = null,
            };
            return lpAction;
        }

        /// <summary>
        /// The whole theme is addressed, so ResType is NONE, and the theme's caption and three ids
        /// fill StringParam1 to 4.
        /// </summary>
        public static ServerAction CreateDeleteThemeServerAction(LanravanTheme pmLanravanTheme)
        {
            var lpAction = new ServerAction
            {
                ActionType = EActionType.DeleteTheme,
                ObjectUid = "",
                ResType = ELanravanThemeItemType.NONE,
                StringParam1 = pmLanravanTheme.Caption,
                BoolParam1 = true,                  // Acknowledge always true on the Server (bNoCancel)
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId
            };

            return lpAction;
        }

        /// <summary>
        /// BoolParam1 and BoolParam2 flag whether the current and the former group ids are
        /// non-empty. Example: moving a theme from group G1 to no group gives BoolParam1 false,
        /// BoolParam2 true and StringParam5 "G1".
        /// </summary>
        public static ServerAction CreateChangeThemePropertiesServerAction(LanravanTheme pmLanravanTheme, string pmFormerGroupId)
        {
            var lpAction = new ServerAction
            {
                ActionType = EActionType.ChangeThemeProperties,
                ObjectUid = "",
                BoolParam1 = !String.IsNullOrEmpty(pmLanravanTheme.GroupId),
                StringParam1 = pmLanravanTheme.Caption,
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
                StringParam5 = pmFormerGroupId,
                BoolParam2 = !String.IsNullOrEmpty(pmFormerGroupId),
                StringParam6 = pmLanravanTheme.Description,
                UserRights = pmLanravanTheme.UserRights,
            };

            return lpAction;
        }

        /// <summary>
        /// Resembles the new-doc action, but the item's own ResourceID goes in StringParam5 so an
        /// existing item is addressed, and its file name goes in Parameter2.
        /// </summary>
        public static ServerAction CreateChangeThemeItemPropertiesServerAction(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme)
        {
            var lpAction = new ServerAction
            {
                ActionType = EActionType.ChangeThemeItemPropertiesIV,
                ObjectUid = "",
                ResType = pmLanravanThemeItem.Type,
                StringParam1 = pmLanravanThemeItem.Caption,
                BoolParam1 = true,                  // Acknowledge always true on the Server (bNoCancel)
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
                StringParam5 = pmLanravanThemeItem.ResourceID,
                StringParam6 = pmLanravanThemeItem.Description,
                Parameter2 = pmLanravanThemeItem.FileName,     // ResourceInfo
                UserRights = pmLanravanThemeItem.UserRights
            };

            return lpAction;
        }

        /// <summary>
        /// Appends to an existing action one eDatasourceChangeDB entry that sets the cube plus a
        /// single column subset and a single row subset, one per given dimension. A null action or
        /// cube makes it return without change; null dimensions are not checked and throw.
        /// DataBaseId receives the cube's database caption.
        /// </summary>
        public static void SetNewDocOlapParams(StarCube pmCube, StarDim pmColDim, StarDim pmRowDim, ServerAction pmServerAction)
        {
            if (pmServerAction == null) return;
            if (pmCube == null) return;

            var lpSaveListItem = new RecalcStarAllPower();
            lpSaveListItem.RecalcType = RecalcStarAllPower.ERecalcStarAllPower.eDatasourceChangeDB;
            // Covers a RecalcStarAllPower whose constructor leaves DataSource null, so the
            // assignments below have an object to write into.
            if (lpSaveListItem.DataSource == null)
            {
                lpSaveListItem.DataSource = new StarDataSource();
            }
            lpSaveListItem.DataSource.CubeId = pmCube.CubeId.ID;
            lpSaveListItem.DataSource.DataBaseId = pmCube.CubeId.DatabaseCaption;

            var lpColDimSubsets = new StarDimSubsets();
            var lpColDimSubset = new StarDimSubset { DimId = pmColDim.DimId };
            lpColDimSubsets.Subsets.Add(lpColDimSubset);
            lpSaveListItem.DataSource.ColSubsets = lpColDimSubsets;

            var lpRowDimSubsets = new StarDimSubsets();
            var lpRowDimSubset = new StarDimSubset { DimId = pmRowDim.DimId };
            lpRowDimSubsets.Subsets.Add(lpRowDimSubset);
            lpSaveListItem.DataSource.RowSubsets = lpRowDimSubsets;

            // SaveList is created on demand, so this works on an action built without one, such as
            // the new-doc action, and keeps any entries already there.
            if (pmServerAction.SaveList == null)
            {
                pmServerAction.SaveList = new List<RecalcStarAllPower>();
            }
            pmServerAction.SaveList.Add(lpSaveListItem);


        }

        /// <summary>
        /// Copies the last result's layout into a new document by appending four entries in this
        /// order: database change, slicers, column subsets and row subsets, the last two also
        /// carrying the slicers. Unlike SetNewDocOlapParams, there are no null guards, so a null
        /// action, result or TempDataSource throws.
        /// </summary>
        public static void SetNewDocDataSource(AllPowerResult pmLastAllPowerResult, ServerAction pmServerAction)
        {
            if (pmServerAction.SaveList == null)
            {
                pmServerAction.SaveList = new List<RecalcStarAllPower>();
            }

            // Here DataBaseId is the dataset's DatabaseName and the cube comes from the result's
            // CubeID, unlike SetNewDocOlapParams, which takes both from a StarCube.
            var lpSaveListF = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eDatasourceChangeDB, null, pmLastAllPowerResult);
            lpSaveListF.DataSource.DataBaseId = pmLastAllPowerResult.StarDataset.DatabaseName;
            lpSaveListF.DataSource.CubeId = pmLastAllPowerResult.CubeID;
            pmServerAction.SaveList.Add(lpSaveListF);

            var lpSaveListS = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeSlicers, null, pmLastAllPowerResult);
            lpSaveListS.DataSource.Slicers = pmLastAllPowerResult.TempDataSource.Slicers;
            pmServerAction.SaveList.Add(lpSaveListS);

            var lpSaveListCol = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeColSubsets, null, pmLastAllPowerResult);
            lpSaveListCol.DataSource.ColSubsets = pmLastAllPowerResult.TempDataSource.ColSubsets;
            lpSaveListCol.DataSource.Slicers = pmLastAllPowerResult.TempDataSource.Slicers;
            pmServerAction.SaveList.Add(lpSaveListCol);

            var lpSaveListRow = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.eChangeRowSubsets, null, pmLastAllPowerResult);
            lpSaveListRow.DataSource.RowSubsets = pmLastAllPowerResult.TempDataSource.RowSubsets;
            lpSaveListRow.DataSource.Slicers = pmLastAllPowerResult.TempDataSource.Slicers;
            pmServerAction.SaveList.Add(lpSaveListRow);
        }

        /// <summary>
        /// The source item is identified through StringParam1 to 3 and the target through
        /// StringParam4 to 6, with the target's type in TargetResType. TargetName carries the
        /// target caption only for theme groups, tables, comment lists and layout templates, and is
        /// empty otherwise. BoolParam1 and BoolParam2 pass whether to drop as a child and whether
        /// to drop before the target.
        /// </summary>
        public static ServerAction CreateDragAndDropThemeTreeItemsServerAction(LanravanThemeItem pmSourceLanravanThemeItem, LanravanThemeItem pmTargetLanravanThemeItem, bool pmAsChild, bool pmBefore)
        {
            var lpAction = new ServerAction
            {
                ActionType = EActionType.DragAndDropThemeTreeItems,
                ObjectUid = "",
                ResType = pmSourceLanravanThemeItem.Type,
                StringParam1 = pmSourceLanravanThemeItem.ResourceID,
                StringParam2 = pmSourceLanravanThemeItem.GroupId,
                StringParam3 = pmSourceLanravanThemeItem.UserId,
                TargetResType = pmTargetLanravanThemeItem.Type,
                StringParam4 = pmTargetLanravanThemeItem.ResourceID,
                StringParam5 = pmTargetLanravanThemeItem.GroupId,
                StringParam6 = pmTargetLanravanThemeItem.UserId,
                TargetName = (pmTargetLanravanThemeItem.Type == ELanravanThemeItemType.ThemeGroup || pmTargetLanravanThemeItem.Type == ELanravanThemeItemType.Table || pmTargetLanravanThemeItem.Type == ELanravanThemeItemType.CommentList || pmTargetLanravanThemeItem.Type == ELanravanThemeItemType.LayoutTemplate) ? pmTargetLanravanThemeItem.Caption : "",
                BoolParam1 = pmAsChild,
                BoolParam2 = pmBefore,
            };
            return lpAction;
        }

        /// <summary>
        /// Recursive requests reuse the drag-and-drop action type. Non-recursive ones become
        /// CopyThemeItemV2, or MoveThemeItemV2 when pmMove is set. pmMove and
        /// pmAsChildOfDestThemeItem affect only the non-recursive branch. Without a destination
        /// item, the target name and resource id stay empty strings.
        /// </summary>
        public static ServerAction CreateCopyOrMoveThemeItemServerAction(LanravanThemeItem pmThemeItem, LanravanTheme pmDestTheme, LanravanTheme pmSourceTheme, LanravanThemeItem pmDestThemeItem, bool pmAsChildOfDestThemeItem, bool pmMove, bool pmRecursive)
        {
            string laTargetName = "";
            string laTargetResourceId = "";

            if (pmDestThemeItem != null)
            {
                laTargetName = pmDestThemeItem.Caption;
                laTargetResourceId = pmDestThemeItem.ResourceID;
            }

            ServerAction lpAction;
            // Destination fields that have no destination item fall back to the source item's own
            // type, group and user ids. pmSourceTheme is read for IsPublic, so a null source theme
            // throws in this branch.
            if (pmRecursive)
            {
                var lpSourcePublic = pmSourceTheme.IsPublic;
                lpAction = new ServerAction
                {
                    ActionType = EActionType.DragAndDropThemeTreeItems,
                    ObjectUid = "",
                    ResType = pmThemeItem.Type,
                    BoolParam1 = true,                      // Acknowledge always true on the Server (bNoCancel)
                    BoolParam2 = false,
                    BoolParam3 = lpSourcePublic,
                    StringParam1 = pmThemeItem.ResourceID,
                    StringParam2 = pmThemeItem.GroupId,
                    StringParam3 = pmThemeItem.UserId,
                    TargetResType = pmDestThemeItem?.Type ?? pmThemeItem.Type,
                    StringParam4 = laTargetResourceId,
                    StringParam5 = pmDestThemeItem?.GroupId ?? pmThemeItem.GroupId,
                    StringParam6 = pmDestThemeItem?.UserId ?? pmThemeItem.UserId,
                    SourceTheme = pmSourceTheme,
                    DestinationTheme = pmDestTheme,
                };
                // With no target resource id, the destination theme's three ids go into
                // StringArray. Example: a recursive copy with pmDestThemeItem null gives
                // StringParam4 "" and StringArray holding pmDestTheme's ResourceId, GroupId and
                // UserId. A destination item with an empty ResourceID takes the same path.
                if (pmDestTheme != null && String.IsNullOrEmpty(laTargetResourceId))
                {
                    lpAction.StringArray = new string[] { pmDestTheme.ResourceId, pmDestTheme.GroupId, pmDestTheme.UserId };  // Transporting the DestTheme
                }
            }
            else
            {
                // The destination resource id is sent twice, in Parameter and StringParam5.
                // BoolParam3 is always true in this branch, and BoolParam2 carries
                // pmAsChildOfDestThemeItem.
                lpAction = new ServerAction
                {
                    ActionType = EActionType.CopyThemeItemV2,
                    ObjectUid = "",
                    ResType = pmThemeItem.Type,
                    Parameter = laTargetResourceId,             // Destination ResourceID
                    StringParam1 = pmThemeItem.Caption,
                    BoolParam1 = false,
                    StringParam2 = pmThemeItem.ResourceID,
                    StringParam3 = pmThemeItem.Description,
                    StringParam4 = laTargetName,
                    StringParam5 = laTargetResourceId,
                    UserRights = pmThemeItem.UserRights,

                    SourceTheme = pmSourceTheme,
                    DestinationTheme = pmDestTheme,
                    BoolParam3 = true,
                    BoolParam2 = pmAsChildOfDestThemeItem
                };

                // Move keeps every copy field and changes only the action type.
                if (pmMove)
                {
                    lpAction.ActionType = EActionType.MoveThemeItemV2;
                }
            }
            return lpAction;
        }

        /// <summary>
        /// Sends the result's current TempDataSource as ChangedStarDataSource together with the
        /// active control id; no SaveList is built.
        /// </summary>
        public static ServerAction CreateSaveDocServerAction(AllPowerResult pmAllPowerResult)
        {
            var lpAction = new ServerAction
            {
                ActionType = EActionType.SaveDoc,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                ChangedStarDataSource = pmAllPowerResult.TempDataSource,
            };
            return lpAction;
        }

        /// <summary>
        /// The new document keeps the rights of pmLanravanThemeItem and is stored under the ids of
        /// pmTheme.
        /// </summary>
        public static ServerAction CreateSaveDocAsServerAction(AllPowerResult pmAllPowerResult, LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmTheme, bool pmMulti, bool pmClosing)
        {
            // pmMulti and pmClosing pass unchanged into BoolParam1 and BoolParam2, and the current
            // TempDataSource travels along as in CreateSaveDocServerAction.
            var lpAction = new ServerAction
            {
                ActionType = EActionType.SaveDocAs,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                ResType = pmLanravanThemeItem.Type,
                StringParam1 = pmLanravanThemeItem.Caption,
                BoolParam1 = pmMulti,
                BoolParam2 = pmClosing,
                StringParam2 = pmTheme.ResourceId,
                StringParam3 = pmTheme.GroupId,
                StringParam4 = pmTheme.UserId,
                StringParam5 = null,
                StringParam6 = null,
                UserRights = pmLanravanThemeItem.UserRights,
                ChangedStarDataSource = pmAllPowerResult.TempDataSource,
            };
            return lpAction;
        }
    }
}
