using System;
using System.Collections.Generic;
using System.Linq;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Themes;
using System.Threading;
using CalvoVia.Controls.Map;
using System.Globalization;
using CalvoVia;
using System.Windows;
using TalveTroLanguage;

namespace SolriNia.WPF.Helpers
{
    public static class ServerActionHelper
    {
        #region theme related server actions

        /// <summary>
        /// get a server action for changing theme item properties
        /// </summary>
        /// <param name="pmLanravanThemeItem">theme item to change properties for</param>
        /// <param name="pmLanravanTheme">theme to be used, parts of user and ressource ID are used for selecting the db file</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateChangeThemeItemPropertiesServerAction(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme)
        {
            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.ChangeThemeItemProperties,
                ObjectUid = "",
                ResType = pmLanravanThemeItem.Type,
                StringParam1 = pmLanravanThemeItem.Caption,
                BoolParam1 = true,
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
                StringParam5 = pmLanravanThemeItem.ResourceID,
                StringParam6 = pmLanravanThemeItem.Description,
                Parameter2 = pmLanravanThemeItem.FileName,
                UserRights = pmLanravanThemeItem.UserRights,
                Favorites = new List<string>(pmLanravanThemeItem.CaptionList),
            };

            return servAction;
        }

        /// <summary>
        /// get a server action for changing a LanravanTheme's attributes caption and group id
        /// </summary>
        /// <param name="pmLanravanTheme">theme to change </param>
        /// <returns>a server action</returns>
        public static ServerAction CreateChangeThemePropertiesServerAction(LanravanTheme pmLanravanTheme, string pmFormerGroupId, bool pmFormerIsPublic)
        {
            // A theme counts as public exactly when it has a non-empty GroupId. The former group
            // and flag are sent as well, so both states reach the server.
            bool isPublicNow = !string.IsNullOrEmpty(pmLanravanTheme.GroupId);

            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.ChangeThemeProperties,
                ObjectUid = "",
                BoolParam1 = isPublicNow,
                StringParam1 = pmLanravanTheme.Caption,
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
                StringParam5 = pmFormerGroupId,
                BoolParam2 = pmFormerIsPublic,
                StringParam6 = pmLanravanTheme.Description,
                UserRights = pmLanravanTheme.UserRights,
                Favorites = new List<string>(pmLanravanTheme.CaptionList),
            };
            return servAction;
        }

        /// <summary>
        /// create a Server Action for Copying or moving theme items
        /// </summary>
        /// <param name="pmSourceThemeItem">theme item to copy or move</param>
        /// <param name="pmDestTheme">destination theme</param>
        /// <param name="pmSourceTheme">the source theme of the object to copy or move</param>
        /// <param name="pmDestThemeItem">the destination theme item, the copyof pmSourceThemeItem will be pasted to</param>
        /// <param name="pmAsChildOfDestThemeItem">determines if the copied item will be a child of pmDestThemeItem</param>
        /// <param name="pmMove">determines if the copied item shall be moved - if false, item will be copied</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateCopyOrMoveThemeItemServerAction(LanravanThemeItem pmSourceThemeItem, LanravanTheme pmDestTheme, LanravanTheme pmSourceTheme, LanravanThemeItem pmDestThemeItem, bool pmAsChildOfDestThemeItem, bool pmMove)
        {
            string caption = "";
            string destResID = "";
            // Without a destination item, caption and destination id stay empty and the rights
            // come from the source theme. With one, all three come from that item.
            EStarUserRights rights = pmSourceTheme.UserRights;

            if (pmDestThemeItem != null)
            {
                caption = pmDestThemeItem.Caption;
                destResID = pmDestThemeItem.ResourceID;
                rights = pmDestThemeItem.UserRights;
            }

            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.CopyThemeItem,
                ObjectUid = "",
                ResType = pmSourceThemeItem.Type,
                Parameter = destResID,
                BoolParam1 = true,
                StringParam1 = caption,
                StringParam2 = pmSourceThemeItem.ResourceID,
                StringParam3 = pmSourceThemeItem.Description,
                StringParam5 = destResID,
                UserRights = rights,
                SourceTheme = pmSourceTheme,
                DestinationTheme = pmDestTheme,
                BoolParam3 = true, //always delete on "normal" transfer processes, when moving
                BoolParam2 = pmAsChildOfDestThemeItem
            };

            // Copy and move differ only in ActionType. Every other parameter, including
            // BoolParam3, is identical for both.
            if (pmMove == true)
            {
                servAction.ActionType = EActionType.MoveThemeItem;
            }
            return servAction;
        }

        /// <summary>
        /// create a ServerAction for creating a new Doc/Multi-Doc
        /// </summary>
        /// <param name="pmAllPowerResult">the current AllPowerResult</param>
        /// <param name="pmLanravanThemeItem">The added LanravanThemeItem for which a new Entry (Doc/Multi-Doc) shall be saved in database</param>
        /// <param name="pmTheme">the current active LanravanTheme</param>
        /// <param name="pmMultiDocDef">the multi doc definition for multi-docs - if null no multi-doc shall be created</param>
        /// <param name="pmMultiDocResourceTypes">ResTypes contained in Multidoc</param>
        /// <param name="pmClosing">true if added Resources are currently registered</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateCreateMultiDocServerAction(AllPowerResult pmAllPowerResult, LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmTheme, PresMultiDocDef pmMultiDocDef,  ELanravanThemeItemType[] pmMultiDocResourceTypes, bool pmClosing, string pmMasterAllPowerMultiObjectUid = null)
        {
            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.CreateMultiDocNewResource,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                ResType = pmLanravanThemeItem.Type,
                TargetResTypesMulti = pmMultiDocResourceTypes,
                StringParam1 = pmLanravanThemeItem.Caption,
                BoolParam1 = (pmMultiDocDef != null),
                BoolParam2 = pmClosing,
                StringParam2 = pmTheme.ResourceId,
                StringParam3 = pmTheme.GroupId,
                StringParam4 = pmTheme.UserId,
                StringArray = pmMultiDocDef?.ChartResultList?.Count > 0 ? pmMultiDocDef.ChartResultList?.Select(x => x.ToString())?.ToArray() : null,
                StringParam6 = pmMultiDocDef?.HorizontalAlignment.ToString(),
                UserRights = pmLanravanThemeItem.UserRights,
                ChangedStarDataSource = pmAllPowerResult.TempDataSource,
                IntParam = pmMultiDocDef?.MultiDocStyle ?? 0
            };

            // serverAction is the same object as servAction, so the assignment below changes the
            // action that is returned.
            ServerAction serverAction = servAction;
            // Split always returns at least one element, so StringParam5 always gets the text
            // before the first '|'. For example, "A1|B2" gives "A1", and an id without '|' is
            // taken whole. A null ActiveAllPowerControlID throws here.
            string[] stringParts = pmAllPowerResult.ActiveAllPowerControlID.Split('|');
            if (stringParts.Length > 0)
                serverAction.StringParam5 = stringParts[0];

            // The dimension-sync transition is attached only when a master uid is given. Without
            // one, SaveList stays unset.
            if (!String.IsNullOrEmpty(pmMasterAllPowerMultiObjectUid))
            {
                RecalcStarAllPower rsap = new RecalcStarAllPower()
                {
                    Name = "AdHocObject",
                    RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SaveDocTransition,          //this is the part where the dimension synchronization takes place.
                    DataSource = pmAllPowerResult.TempDataSource,
                    ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                    ActualObjectUidinMulti = pmAllPowerResult.ActiveAllPowerControlID,
                    MultiObjectUid = pmMasterAllPowerMultiObjectUid,
                    SyncDims = pmMultiDocDef?.SyncDimIds?.ToArray()
                };
                servAction.SaveList = new List<RecalcStarAllPower>
                {
                    rsap
                };
            }
            return servAction;
        }

        /// <summary>
        /// create a server action for deleting a doc or multi-doc
        /// </summary>
        /// <param name="pmLanravanThemeItem">LanravanThemeItem to delete</param>
        /// <param name="pmLanravanTheme">LanravanTheme to delete</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateDeleteDocServerAction(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme)
        {
            // The resource id goes first, then group, user and theme resource id. This order
            // differs from the theme actions, where StringParam2 is the theme resource id.
            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.DeleteDocOrMultidoc,
                BoolParam1 = true,
                BoolParam2 = false,
                BoolParam3 = false,
                IntParam = 0,
                ObjectUid = "",
                ResType = pmLanravanThemeItem.Type,
                StringParam1 = pmLanravanThemeItem.ResourceID,
                StringParam2 = pmLanravanTheme.GroupId,
                StringParam3 = pmLanravanTheme.UserId,
                StringParam4 = pmLanravanTheme.ResourceId,
                StringParam5 = null,
                StringParam6 = null,
                UserRights = pmLanravanThemeItem.UserRights,
                StringArray = null
            };
            return servAction;
        }


        /// <summary>
        /// create a ServerAction for deleting a LanravanTheme
        /// </summary>
        /// <param name="pmLanravanTheme">the LanravanTheme to delete</param>
        /// <returns>a server action</returns>
        public static ServerAction  CreateDeleteThemeServerAction(LanravanTheme pmLanravanTheme)
        {
            // Deleting a theme sends no item type and no rights. The theme is identified by its
            // resource, group and user ids only.
            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.DeleteTheme,
                ObjectUid = "",
                ResType = ELanravanThemeItemType.Unknown,
                StringParam1 = pmLanravanTheme.Caption,
                BoolParam1 = true,
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
            };
            return servAction;
        }

        /// <summary>
        /// create a ServerAction for creating a new theme
        /// </summary>
        /// <param name="pmLanravanTheme">the LanravanTheme to create</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateNewThemeServerAction(LanravanTheme pmLanravanTheme)
        {
            // As with property changes, a non-empty GroupId marks the new theme as public.
            bool isPublic = !string.IsNullOrEmpty(pmLanravanTheme.GroupId);

            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.NewTheme,
                ObjectUid = "",
                BoolParam1 = isPublic,
                StringParam1 = pmLanravanTheme.Caption,
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
                StringParam6 = pmLanravanTheme.Description,
                UserRights = pmLanravanTheme.UserRights,
                Favorites = new List<string>(pmLanravanTheme.CaptionList)
            };
            return servAction;
        }

        /// <summary>
        /// create a Server Action for saving a Doc
        /// </summary>
        /// <param name="pmAllPowerResult">current AllPowerResult</param>
        /// <param name="pmLanravanThemeItem">LanravanThemeItem to save</param>
        /// <param name="pmTheme">LanravanTheme to save</param>
        /// <param name="pmMulti">determines if new doc or multi-doc shall be saved</param>
        /// <param name="pmClosing">determines if added Resources are currently registered</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateSaveDocAsServerAction(AllPowerResult pmAllPowerResult, LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmTheme, bool pmMulti = false, bool pmClosing = false)
        {
            // Favorites may be null here, unlike the theme actions, which require a caption list.
            ServerAction servAction = new ServerAction()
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
                StringParam6 = pmLanravanThemeItem.Description,
                UserRights = pmLanravanThemeItem.UserRights,
                ChangedStarDataSource = pmAllPowerResult.TempDataSource,
                Favorites = pmLanravanThemeItem.CaptionList != null ? new List<string>(pmLanravanThemeItem.CaptionList) : null,
            };
            return servAction;
        }
        #endregion

        /// <summary>
        /// This sends only the control id and its temporary data source. Theme and item details are
        /// not included.
        /// </summary>
        public static ServerAction CreateSaveDocServerAction(AllPowerResult pmAllPowerResult, bool pmMulti = false, bool checkHasChanged = false)
        {
            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.SaveDoc,
                BoolParam1 = pmMulti,
                BoolParam3 = checkHasChanged,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                ChangedStarDataSource = pmAllPowerResult.TempDataSource,
            };
            return servAction;
        }

        /// <summary>
        /// This uses the same action type as a single-doc save, with both flags set and no data
        /// source attached.
        /// </summary>
        public static  ServerAction CreateSaveMultiDocServerAction(AllPowerResult pmAllPowerResult)
        {
            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.SaveDoc,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                BoolParam1 = true,
                BoolParam2 = true
            };
            return servAction;
        }


        /// <summary>
        /// create a Server Action for modifying a Multi-Doc - in case resource types have been added/deleted
        /// </summary>
        /// <param name="pmAllPowerResult">current AllPowerResult</param>
        /// <param name="pmMasterAllPowerMultiObjectUid">uid of "activating control" for master sync in case of sync multi-doc</param>
        /// <param name="pmLanravanThemeItem">theme item to add, pass LanravanThemeItem with type <see cref="ELanravanThemeItemType.StarAllPower"/> if switching back from multi to normal view</param>
        /// <param name="pmTheme">the current active theme for the server action</param>
        /// <param name="pmMultiDocDef">The new multi-doc definition that shall be saved</param>
        /// <param name="pmMultiDocResourceTypes">ResTypes of resources currently stored in Multidoc</param>
        /// <param name="pmClosing">set to true if multi-doc Resources are currently registered</param>
        /// <returns>a server action</returns>
        public static  ServerAction CreateModifyMultiDocServerAction(AllPowerResult pmAllPowerResult, string pmMasterAllPowerMultiObjectUid, LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmTheme, PresMultiDocDef pmMultiDocDef, ELanravanThemeItemType[] pmMultiDocResourceTypes, bool pmClosing)
        {
            // A missing cube id is filled in from the dataset before the data source is sent. This
            // changes the caller's TempDataSource.
            if (pmAllPowerResult.TempDataSource.CubeId == null)
            {
                pmAllPowerResult.TempDataSource.CubeId = pmAllPowerResult.StarDataset.CubeID;
            }

            ServerAction servAction = new ServerAction()
                {
                    ActionType = EActionType.ModifyMultiDocNewResource,
                    ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                    ResType = pmLanravanThemeItem.Type == ELanravanThemeItemType.StarAllPower ? ELanravanThemeItemType.StarAllPower : ELanravanThemeItemType.MultiDoc,
                    TargetResTypesMulti = pmMultiDocResourceTypes,
                    BoolParam1 = true,
                    BoolParam2 = pmClosing,
                    StringParam2 = pmTheme.ResourceId,
                    StringParam3 = pmTheme.GroupId,
                    StringParam4 = pmTheme.UserId,
                    StringParam5 = pmAllPowerResult.ActiveAllPowerControlID,
                    StringParam6 = pmMultiDocDef.HorizontalAlignment.ToString(),
                    StringArray = pmMultiDocDef.ChartResultList?.Count > 0 ? pmMultiDocDef.ChartResultList?.Select(x => x.ToString())?.ToArray() : null,
                    UserRights = pmLanravanThemeItem.UserRights,
                    ChangedStarDataSource = pmAllPowerResult.TempDataSource,
                    IntParam = pmMultiDocDef.MultiDocStyle
                };

            // Modifying a multi-doc always sends exactly one SaveDocTransition entry, even when
            // pmMasterAllPowerMultiObjectUid is null or empty.
            RecalcStarAllPower rsap = new RecalcStarAllPower()
            {
                Name = "AdHocObject",
                RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SaveDocTransition,          //this is the part where the dimension synchronization takes place.
                DataSource = pmAllPowerResult.TempDataSource,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                ActualObjectUidinMulti = pmAllPowerResult.ActiveAllPowerControlID,
                MultiObjectUid = pmMasterAllPowerMultiObjectUid,
                SyncDims = pmMultiDocDef.SyncDimIds?.ToArray()
            };

            servAction.SaveList = new List<RecalcStarAllPower>();
            servAction.SaveList.Add(rsap);
            return servAction;
        }

        public static ServerAction CreateNewDocServerAction(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmLanravanTheme, LanravanThemeItem pmPredecessorLanravanThemeItem, PresTableDef.ERelDatasourceType pmDatasourceType, string[] pmDataSourceSpec, bool pmAsChild = false, bool pmInsert = false)
        {
            ELanravanThemeItemType currentResType = pmLanravanThemeItem.Type;
            // A MultiDocResourceCollection item is sent to the server as StarAllPower. All other
            // types pass through unchanged.
            if (currentResType == ELanravanThemeItemType.MultiDocResourceCollection)
            {
                //correct changes were made for the added subtype, therefore the wrong default value had to be replaced with the correct one.
                currentResType = ELanravanThemeItemType.StarAllPower;
            }

            ServerAction servAction = new ServerAction()
            {
                ActionType = EActionType.NewStarAllPower,
                ObjectUid = "",
                ResType = currentResType,
                StringParam1 = pmLanravanThemeItem.Caption,
                BoolParam1 = true,
                BoolParam2 = pmAsChild,
                BoolParam3 = pmInsert,
                StringParam2 = pmLanravanTheme.ResourceId,
                StringParam3 = pmLanravanTheme.GroupId,
                StringParam4 = pmLanravanTheme.UserId,
                StringParam5 = "",
                StringParam6 = pmLanravanThemeItem.Description,
                UserRights = pmLanravanThemeItem.UserRights,
                IntParam = (int)pmDatasourceType,
                StringArray = pmDataSourceSpec,
                Favorites = pmLanravanThemeItem.CaptionList != null ? new List<string>(pmLanravanThemeItem.CaptionList) : null,
            };

            // With a predecessor, the new item is placed relative to it. Its resource id goes into
            // Parameter and BoolParam3 is forced true, whatever pmInsert was.
            if (pmPredecessorLanravanThemeItem != null)
            {
                servAction.Parameter = pmPredecessorLanravanThemeItem.ResourceID;
                // A folder predecessor always receives the new item as a child, overriding
                // pmAsChild.
                if (pmPredecessorLanravanThemeItem.Type == ELanravanThemeItemType.Folder)
                {
                    servAction.BoolParam2 = true;
                }
                servAction.BoolParam3 = true;

            }

            return servAction;
        }

        /// <summary>
        /// create a ServerAction for a new document of the cube in a theme, named in the login languages
        /// </summary>
        /// <param name="pmThemeResourceId">resource id of the theme the document goes to</param>
        /// <param name="pmType">type of the new document</param>
        /// <param name="pmLanguage">language code whose caption names the document</param>
        /// <param name="pmCube">cube of the document</param>
        /// <param name="pmNames">the document's caption in each language</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateNewItemServerAction(string pmThemeResourceId, ELanravanThemeItemType pmType, string pmLanguage, StarCube pmCube, IEnumerable<LanguageCaptionsModel> pmNames)
        {
            List<LanguageCaptionsModel> lcNames = pmNames.ToList();
            // The caption is the name in the given language; where that is empty, the first name
            // given in another language, and without any name the cube's caption.
            string lcCaption = lcNames.FirstOrDefault(n => n.LanguageCode == pmLanguage && !string.IsNullOrEmpty(n.TranslationText))?.TranslationText
                ?? lcNames.FirstOrDefault(n => !string.IsNullOrEmpty(n.TranslationText))?.TranslationText
                ?? pmCube.Caption;

            return new ServerAction()
            {
                ActionType = EActionType.NewStarAllPower,
                ObjectUid = "",
                ResType = pmType,
                StringParam1 = lcCaption,
                BoolParam1 = true,
                StringParam2 = pmThemeResourceId,
                StringParam5 = "",
                IntParam = (int)PresTableDef.ERelDatasourceType.Olap,
                Favorites = lcNames.Select(n => n.TranslationText ?? string.Empty).ToList()
            };
        }

        public static void SetNewDocDataSource(AllPowerResult pmLastAllPowerResult, ServerAction pmServerAction)
        {
            if (pmServerAction.SaveList == null)
            {
                pmServerAction.SaveList = new List<RecalcStarAllPower>();
            }
            // The entries are appended in the order source, slicer, column, row, after anything
            // already in SaveList. Each one shares the result's TempDataSource object.
            RecalcStarAllPower rsapNewDocSource = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.SetNewDocSource, null, pmLastAllPowerResult);
            // This writes the database and cube ids onto the result's own TempDataSource, because
            // the entry references it rather than a copy.
            rsapNewDocSource.DataSource.DataBaseId = pmLastAllPowerResult.StarDataset.DatabaseName;
            rsapNewDocSource.DataSource.CubeId = pmLastAllPowerResult.CubeID;
            pmServerAction.SaveList.Add(rsapNewDocSource);

            RecalcStarAllPower rsapSetNewDocSlicer = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.SetNewDocSlicer, null, pmLastAllPowerResult);
            rsapNewDocSource.DataSource.Slicers = pmLastAllPowerResult.TempDataSource.Slicers;
            pmServerAction.SaveList.Add(rsapSetNewDocSlicer);

            RecalcStarAllPower rsapSetNewDocCol = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.SetNewDocCol, null, pmLastAllPowerResult);
            rsapNewDocSource.DataSource.ColSubsets = pmLastAllPowerResult.TempDataSource.ColSubsets;
            rsapNewDocSource.DataSource.Slicers = pmLastAllPowerResult.TempDataSource.Slicers;
            pmServerAction.SaveList.Add(rsapSetNewDocCol);

            RecalcStarAllPower rsapSetNewDocRow = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.SetNewDocRow, null, pmLastAllPowerResult);
            rsapNewDocSource.DataSource.RowSubsets = pmLastAllPowerResult.TempDataSource.RowSubsets;
            rsapNewDocSource.DataSource.Slicers = pmLastAllPowerResult.TempDataSource.Slicers;
            pmServerAction.SaveList.Add(rsapSetNewDocRow);

        }

        public static void SetMapOrXylonaInfosForNewDocument(ELanravanThemeItemType resTypeIn, string fileNameIn, byte[] mapOrXylonaSheetIn, ServerAction serveraction)
        {

            
            // Only map-like types add a recalc entry. PpsMap, PpsAnalyzer and Xylona instead pass
            // the file name in StringParam5. A null action or any other type leaves everything
            // untouched.
            if (serveraction != null && resTypeIn== ELanravanThemeItemType.StarMap)
            {
                RecalcStarAllPower rsap = new RecalcStarAllPower() { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SetNewDocMapDef };
                SetMapOrXylonaInfosForNewDocumentHilfsFkt(fileNameIn, mapOrXylonaSheetIn, serveraction, rsap);
            }
            else if (serveraction != null && resTypeIn == ELanravanThemeItemType.StarMapLayer)
            {
                RecalcStarAllPower rsap = new RecalcStarAllPower() { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SetNewDocMapLayer };
                SetMapOrXylonaInfosForNewDocumentHilfsFkt(fileNameIn, mapOrXylonaSheetIn, serveraction, rsap);
            }
            else if (serveraction != null && (resTypeIn == ELanravanThemeItemType.PpsMap || resTypeIn == ELanravanThemeItemType.PpsAnalyzer))
            {
                // An empty file name leaves StringParam5 as it was.
                if (!string.IsNullOrEmpty(fileNameIn))
                {
                    serveraction.StringParam5 = fileNameIn;
                }

            }
            else if (serveraction != null && resTypeIn == ELanravanThemeItemType.MapPie)
            {
                RecalcStarAllPower rsap = new RecalcStarAllPower() { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SetNewDocMapPieDef };
                SetMapOrXylonaInfosForNewDocumentHilfsFkt(fileNameIn, mapOrXylonaSheetIn, serveraction, rsap);
            }
            else if (serveraction != null && resTypeIn == ELanravanThemeItemType.MapPieLayer)
            {
                RecalcStarAllPower rsap = new RecalcStarAllPower() { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SetNewDocMapPieLayer };
                SetMapOrXylonaInfosForNewDocumentHilfsFkt(fileNameIn, mapOrXylonaSheetIn, serveraction, rsap);
            }
            else if (serveraction != null && resTypeIn == ELanravanThemeItemType.Xylona)
            {
                if (!string.IsNullOrEmpty(fileNameIn))
                {
                    serveraction.StringParam5 = fileNameIn;
                }
            }
            else if (serveraction != null && resTypeIn == ELanravanThemeItemType.DataMap)
            {
                RecalcStarAllPower rsap = new RecalcStarAllPower() { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SetNewDocMapXylonaDef };
                SetMapOrXylonaInfosForNewDocumentHilfsFkt(fileNameIn, mapOrXylonaSheetIn, serveraction, rsap);
            }

        }

        private static void SetMapOrXylonaInfosForNewDocumentHilfsFkt(string fileNameIn, byte[] mapOrXylonaSheetIn, ServerAction serveraction, RecalcStarAllPower recalcStarAllPower)
        {
            // Without a file name nothing is added, even if sheet bytes were given. The bytes go
            // out only together with a name.
            if (!string.IsNullOrEmpty(fileNameIn))
            {
                PresMapDef presMapDef = new PresMapDef()
                {
                    KmlFile = fileNameIn,
                    KmzFile = mapOrXylonaSheetIn
                };
                recalcStarAllPower.MapDef = presMapDef;
                // SaveList is created on first use. Existing entries are kept and the new one is
                // appended.
                if (serveraction.SaveList == null)
                {
                    serveraction.SaveList = new List<RecalcStarAllPower>();
                }
                serveraction.SaveList.Add(recalcStarAllPower);

            }
        }

        public static void SetNewDocOlapParams(StarCube pmCube, StarDim pmColDim, StarDim pmRowDim, ServerAction pmServerAction)
        {
            // A missing action or cube makes this a silent no-op. pmColDim and pmRowDim, however,
            // must be non-null, because their DimId is read without a check.
            if (pmServerAction == null)
            {
                return;
            }
            if (pmCube == null)
            {
                return;
            }

            RecalcStarAllPower rsapSetNewDoc = new RecalcStarAllPower() { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.SetNewDocSource };
            //.. and set the source
            if (rsapSetNewDoc.DataSource == null)
            {
                rsapSetNewDoc.DataSource = new StarDataSource();
            }
            rsapSetNewDoc.DataSource.CubeId = pmCube.CubeId.ID;
            rsapSetNewDoc.DataSource.DataBaseId = pmCube.CubeId.DatabaseCaption;


            //now, for the case that we are in multidoc ad hoc view mode, we have to transfer the column an row selections
            StarDimSubsets colSubsets = new StarDimSubsets();
            // Each axis gets a single subset holding only the dimension id, with no members
            // chosen.
            StarDimSubset colSubset = new StarDimSubset()
            {
                DimId = pmColDim.DimId
            };
            colSubsets.Subsets.Add(colSubset);
            rsapSetNewDoc.DataSource.ColSubsets = colSubsets;

            StarDimSubsets rowSubsets = new StarDimSubsets();
            StarDimSubset rowSubset = new StarDimSubset()
            {
                DimId = pmRowDim.DimId
            };
            rowSubsets.Subsets.Add(rowSubset);
            rsapSetNewDoc.DataSource.RowSubsets = rowSubsets;

            // The entry is appended after anything already queued, so it also works on actions
            // that already carry other entries.
            if (pmServerAction.SaveList == null)
            {
                pmServerAction.SaveList = new List<RecalcStarAllPower>();
            }
            pmServerAction.SaveList.Add(rsapSetNewDoc);
        }

        #region recalc server actions

        /// <summary>
        /// create a server action for recalculating after a slicer change
        /// </summary>
        /// <param name="pmChangedSlicer">the changed slicer element</param>
        /// <param name="pmAllPowerResult">the currently valid all power result from mainwindow</param>
        /// <param name="pmAllPowerResult2">an optional secondary all power result whose slicers are taken over, too</param>
        /// <returns>a server action</returns>
        public static ServerAction CreateChangeSlicerRecalcServerAction(StarElement pmChangedSlicer, AllPowerResult pmAllPowerResult, AllPowerResult pmAllPowerResult2 = null)
        {
            return CreateServerAction(CreateChangeSlicerRecalcStarAllPowerList(pmChangedSlicer, pmAllPowerResult, pmAllPowerResult2), pmAllPowerResult);
        }

        /// <summary>
        /// create a server action for a pivot recalculation
        /// </summary>
        /// <param name="pmAllPowerResult">the currently valid all power result from mainwindow</param>
        /// <returns>a server action</returns>
        public static ServerAction CreatePivotRecalcServerAction(AllPowerResult pmAllPowerResult)
        {
            return CreateServerAction(CreatePivotRecalcStarAllPowerList(pmAllPowerResult), pmAllPowerResult);
        }

        /// <summary>
        /// create a server action for a recalculation without a table, graph or map def
        /// </summary>
        public static ServerAction CreateRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType)
        {
            return CreateServerAction(new List<RecalcStarAllPower>() { CreateRecalcStarAllPower(pmRecalcType, null, pmAllPowerResult) }, pmAllPowerResult);
        }

        /// <summary>
        /// create a server action for a recalculation with a table def
        /// </summary>
        public static ServerAction CreateRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, PresTableDef pmTableDef)
        {
            return CreateServerAction(CreateRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmTableDef), pmAllPowerResult);
        }

        /// <summary>
        /// create a server action for a recalculation with a graph def
        /// </summary>
        public static ServerAction CreateRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, PresGraphDef pmGraphDef)
        {
            return CreateServerAction(CreateRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmGraphDef), pmAllPowerResult);
        }

        /// <summary>
        /// create a server action for a recalculation with a map def
        /// </summary>
        public static ServerAction CreateRecalcServerAction(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, PresMapDef pmMapDef)
        {
            return CreateServerAction(CreateRecalcStarAllPowerList(pmAllPowerResult, pmRecalcType, pmMapDef), pmAllPowerResult);
        }
        #endregion

        #region hilfsfunktionen zum generieren der recalcstarallpowerlist

        private static List<RecalcStarAllPower> CreateChangeSlicerRecalcStarAllPowerList(StarElement pmChangedSlicer, AllPowerResult pmAllPowerResult, AllPowerResult pmSecondaryAllPowerResult)
        {
            // With a null source, rsap.DataSource is the same object as
            // pmAllPowerResult.TempDataSource, not a copy. Replacing entries in its Slicers array
            // therefore also changes the main window's current result.
            RecalcStarAllPower rsap = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.ChangeSlicer, null, pmAllPowerResult);
            // Only the first slicer whose TempSmallDimID matches the changed slicer is replaced.
            // If none matches, the list goes out unchanged apart from the secondary pass below.
            for (int i = 0; i < rsap.DataSource.Slicers.Length; i++)
            {
                if (rsap.DataSource.Slicers[i].TempSmallDimID.Equals(pmChangedSlicer.TempSmallDimID))
                {
                    rsap.DataSource.Slicers[i] = pmChangedSlicer;
                    break;
                }
            }

            //now we got to check if the filters have to be updated, too

            if (pmSecondaryAllPowerResult != null)
            {
                // Every slicer of the secondary result is applied except the one for the dimension
                // just changed, so the user's new choice is never overwritten by the secondary
                // result's older selection.
                foreach (StarElement changedSlicer in pmSecondaryAllPowerResult.TempDataSource.Slicers)
                {
                    //we don't want to change the changed slicer again
                    if (!changedSlicer.TempSmallDimID.Equals(pmChangedSlicer.TempSmallDimID))
                    {
                        for (int i = 0; i < rsap.DataSource.Slicers.Length; i++)
                        {
                            StarElement slicer = rsap.DataSource.Slicers[i];

                            //found an element to change
                            if (slicer.TempSmallDimID.Equals(changedSlicer.TempSmallDimID) && !slicer.ID.Equals(changedSlicer.ID))
                            {
                                rsap.DataSource.Slicers[i] = changedSlicer;
                            }
                        }
                    }
                }
            }

            return new List<RecalcStarAllPower>() { rsap };
        }

        /// <summary>
        /// creates recalc star all power list for a pivot recalculation of analysis elements (new style)
        /// </summary>
        /// <param name="pmAllPowerResult">the currently valid all power result from mainwindow</param>
        /// <returns>a list with recalcstarallpower objects for server action for all power</returns>
        private static List<RecalcStarAllPower> CreatePivotRecalcStarAllPowerList(AllPowerResult pmAllPowerResult)
        {
            RecalcStarAllPower rsap = CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower.ChangeSlicerListPivotViews, null, pmAllPowerResult);
            return new List<RecalcStarAllPower>() { rsap };
        }

        /// <summary>
        /// create a recalcstarallpower object with according properties
        /// </summary>
        /// <param name="pmRecalcStarAllPowerType">type of recalc to do</param>
        /// <param name="pmStarDataSource">optionally an olap data source</param>
        /// <param name="pmAllPowerResult">the currently valid all power result from mainwindow</param>
        /// <returns>the recalcstarallpower object with according properties</returns>
        private static RecalcStarAllPower CreateRecalcStarAllPower(RecalcStarAllPower.ERecalcStarAllPower pmRecalcStarAllPowerType, StarDataSource pmStarDataSource, AllPowerResult pmAllPowerResult)
        {
            // A null source falls back to the result's TempDataSource by reference. Later edits to
            // the returned DataSource therefore also land on that result.
            if (pmStarDataSource == null)
            {
                pmStarDataSource = pmAllPowerResult.TempDataSource;
            }

            // Every recalc entry built here carries the fixed name "AdHocObject", no history, no
            // planner data and DoSave false. Callers set any other fields afterwards.
            return new RecalcStarAllPower()
            {
                Name = "AdHocObject",
                RecalcType = pmRecalcStarAllPowerType,
                DataSource = pmStarDataSource,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
                IsCols = false,
                History = null,
                PlannerSendData = null,
                DoSave = false
            };
        }

        /// <summary>
        /// create a RecalcStarAllPower list with according properties
        /// </summary>
        /// <param name="pmAllPowerResult">the last all power result from mainwindow</param>
        /// <param name="pmRecalcType">the type of recalculation</param>
        /// <param name="pmTableDef">the curretntly valid table def, if any</param>
        /// <returns>a list with the created recalcstarallpower objects with according properties</returns>
        private static List<RecalcStarAllPower> CreateRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, PresTableDef pmTableDef)
        {
            RecalcStarAllPower rsap = CreateRecalcStarAllPower(pmRecalcType, null, pmAllPowerResult);
            // A null definition leaves the entry's TableDef unset, and the result is not touched.
            if (pmTableDef != null)
            {
                //try to save new result in temp all power result, too
                try
                {
                    pmAllPowerResult.TableDef = pmTableDef;
                }
                catch
                {
                    //nothing to do here
                }
                rsap.TableDef = pmAllPowerResult.TableDef;
            }

            return new List<RecalcStarAllPower>() { rsap };
        }

        /// <summary>
        /// create a RecalcStarAllPower list with according properties
        /// </summary>
        /// <param name="pmAllPowerResult">the last all power result from mainwindow</param>
        /// <param name="pmRecalcType">the type of recalculation</param>
        /// <param name="pmGraphDef">the curretntly valid graph def, if any</param>
        /// <returns>a list with the created recalcstarallpower objects with according properties</returns>
        private static List<RecalcStarAllPower> CreateRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, PresGraphDef pmGraphDef)
        {
            RecalcStarAllPower rsap = CreateRecalcStarAllPower(pmRecalcType, null, pmAllPowerResult);
            if (pmGraphDef != null)
            {
                //try to save new result in temp all power result, too
                try
                {
                    pmAllPowerResult.GraphDef = pmGraphDef;
                }
                catch
                {
                    //nothing to do here
                }
                rsap.GraphDef = pmAllPowerResult.GraphDef;
            }

            return new List<RecalcStarAllPower>() { rsap };
        }

        /// <summary>
        /// create a RecalcStarAllPower list with according properties
        /// </summary>
        /// <param name="pmAllPowerResult">the last all power result from mainwindow</param>
        /// <param name="pmRecalcType">the type of recalculation</param>
        /// <param name="pmMapDef">the curretntly valid map def, if any</param>
        /// <returns>a list with the created recalcstarallpower objects with according properties</returns>
        private static List<RecalcStarAllPower> CreateRecalcStarAllPowerList(AllPowerResult pmAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower pmRecalcType, PresMapDef pmMapDef)
        {
            RecalcStarAllPower rsap = CreateRecalcStarAllPower(pmRecalcType, null, pmAllPowerResult);
            if (pmMapDef != null)
            {
                //try to save new result in temp all power result, too
                try
                {
                    pmAllPowerResult.MapDef = pmMapDef;
                }
                catch
                {
                    //nothing to do here
                }
                rsap.MapDef = pmAllPowerResult.MapDef;
            }

            return new List<RecalcStarAllPower>() { rsap };
        }

        /// <summary>
        /// create a server action
        /// </summary>
        /// <param name="pmRecalcStarAllPowerList">the list containing the necessary recalcstarallpower operations</param>
        /// <param name="pmAllPowerResult">the currently valid all power result from mainwindow</param>
        /// <returns>a server action</returns>
        private static ServerAction CreateServerAction(List<RecalcStarAllPower> pmRecalcStarAllPowerList, AllPowerResult pmAllPowerResult)
        {
            //set gui language
            string lang = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
            // A process-wide default culture, when set, wins over the calling thread's culture.
            // The server then gets the same GUI language whichever thread builds the action.
            if (CultureInfo.DefaultThreadCurrentCulture != null)
            {
                lang = CultureInfo.DefaultThreadCurrentCulture.TwoLetterISOLanguageName;
            }

            // Every recalc action targets the database named in the result's dataset and the
            // active control. The given list becomes SaveList as is, so the caller's list and the
            // action share one instance.
            ServerAction servAction = new ServerAction()
            {
                LanguageGui = lang,
                ActionType = EActionType.RecalcStarAllPower,
                SaveList = pmRecalcStarAllPowerList,
                RecalcType = ServerAction.ERecalcType.ResultArea,
                TargetName = pmAllPowerResult.StarDataset.DatabaseName,
                ObjectUid = pmAllPowerResult.ActiveAllPowerControlID,
            };

            return servAction;
        }
        #endregion
    }
}
