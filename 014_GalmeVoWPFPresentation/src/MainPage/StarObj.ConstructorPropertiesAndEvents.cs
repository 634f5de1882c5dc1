/*
 * Per-object controller for one element placed on a main page: it ties the element's presentation
 * definition (PresObj), its built control (LanravanObj and the original and wrapped framework
 * elements) and the page (StarMainPage) together. UI events such as clicks, cell changes, checks
 * and calculations first pass a shared guard on the page's event blocking and designer mode, then
 * go on to the event dispatch. Saved server actions run through CallSaveEvents, which sets the
 * page's server-action blocking before running the actions whose event matches. The file also
 * handles Excel export, visibility switching between page objects, user-group visibility and
 * enabling, and teardown through ClearObject, after which the object's page and definition
 * references are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalmeVo.WPF.Converters.Converters;
using GalmeVo.WPF.ExcelUtility;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Print;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Server;
using BelveRio.Helpers;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Models;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.CommonControls.Controls.Common;
using System.ComponentModel;
using CalvoVia.Themes;
using GalmeVo.WPF.CommonControls.Controls;
using Unity;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace GalmeVo.WPF.Presentation.MainPage
{
   public partial class StarObj : DependencyObject, IStarObj
  {
    #region Constructors

    /// <summary>
    /// Dependencies not passed in are taken from the shared container: a null page falls back to
    /// the registered IStarMainPage, and a null connector to the registered IWcfConnector. The
    /// fallback page is cast with "as", so an IStarMainPage of another type leaves the page null.
    /// </summary>
    public StarObj(StarMainPage StarMainPageIn, PresBaseObj presBaseObjIn, IWcfConnector pmWcfConnector)
    {
      DialogService = PresentationInstances.Container.Resolve<IDialogService>();
      _resourcesService = PresentationInstances.Container.Resolve<IResourcesService>();

      if (StarMainPageIn != null)
      {
        rtStarMainPage = StarMainPageIn;
      }
      else
      {
        rtStarMainPage = PresentationInstances.Container.Resolve<IStarMainPage>() as StarMainPage;
      }

      PresObj = presBaseObjIn;

      if (pmWcfConnector != null)
      {
        WcfConnector = pmWcfConnector;
      }
      else
      {
        WcfConnector = PresentationInstances.Container.Resolve<IWcfConnector>();
      }

      // Captured once here; setting StarMainPage later does not change ControlsVisualPrinter or
      // LanravanActions, which stay bound to the constructor's page.
      _controlsVisualPrinter = rtStarMainPage?.ControlsVisualPrinter;
      // LanravanActions is built from the page reference resolved just above, so the page must be
      // assigned first.
      _lanravanActions = new LanravanActions(this.StarMainPage);
      // Both action lists start empty rather than null, so AddPendingAction and CheckVisibility
      // can use them at once; only ClearObject sets PendingServerActions back to null.
      PendingServerActions = new List<ServerAction>();
      ActionList = new List<ServerAction>();
      Histories = new StarHistories();
    }

    #endregion Constructors

    #region Properties

    public bool? CanRaiseAction { get; set; }

    public List<ServerAction> ActionList { get; set; }

    public bool AllowCellChangedEvent { get; set; }

    public bool AllowCheckedEvent { get; set; }

    public bool AllowClickEvent { get; set; }

    public bool AllowDoubleClickEvent { get; set; }

    public bool AllowSelectEvent { get; set; }

    public bool AllowValueChangedEvent { get; set; }

    public AllPowerInfos AllPowerInfos { get; set; }

    public bool BlockOpen { get; set; }

    public ControlsVisualPrinter ControlsVisualPrinter
    {
      get
      {
        return _controlsVisualPrinter;
      }
    }

    public IDialogService DialogService { get; }

    public bool DisallowMouseEnterEvent { get; set; }

    public DragRectangle DragRectangle { get; set; }

    public bool HasChanged { get; set; }

    /// <summary>
    /// Starts as Undefined until a caller sets a recalculation type.
    /// </summary>
    public RecalcStarAllPower.ERecalcStarAllPower HistoryRecalcType { get; set; } = RecalcStarAllPower.ERecalcStarAllPower.Undefined;

    public StarHistories Histories { get; set; }

    public bool IsBuilded { get; set; }

    public IItemsObj ItemsObj { get; set; }

    public bool MadeInvisible { get; set; }

    public LanravanActions LanravanActions
    {
      get
      {
        return _lanravanActions;
      }
    }

    public IStarLightLanravanObj LanravanObj { get; set; }

    public PresMultiDocDef MultiDocDef { get; set; }

    public List<AllPowerResult> MultiResults { get; set; }

    public EStarUserRights UserRightsResource { get; set; }

    public List<IStarObj> MultiStarDocs { get; set; }

    public PresBaseObj OriginalPresObj { get; set; }

    public List<ServerAction> PendingServerActions { get; set; }

    /// <summary>
    /// Preselection string, if any
    /// </summary>
    public string PresentationPreselectedItemText
    {
      get
      {
        // Returns an empty string both when there is no definition and when its text is null or
        // whitespace, so "  " yields "" and callers never get null.
        return PresObj == null
                 ? ""
                 : !string.IsNullOrWhiteSpace(PresObj.PreSelectionText)
                     ? PresObj.PreSelectionText
                     : "";
      }
    }

    public PresBaseObj PresObj { get; set; }

    public string ResId { get; set; }

    public AllPowerGrid SilverlightControlAllPower { get; set; }

    public FrameworkElement SilverlightControlOriginalFe { get; set; }

    public FrameworkElement SilverlightControlWrappedFe { get; set; }

    public StarButtonObj StarButtonObj { get; set; }

    public StarLabelObj StarLabelObj { get; set; }

    /// <summary>
    /// StarMainPage and StarMainPageI read the same backing field; the setter changes what both
    /// return.
    /// </summary>
    public StarMainPage StarMainPage
    {
      get
      {
        return rtStarMainPage;
      }
      set
      {
        rtStarMainPage = value;
      }
    }

    public IStarMainPage StarMainPageI
    {
      get
      {
        return rtStarMainPage;
      }
    }

    public LanravanThemeItem ThemeItem { get; set; }

    public bool UserRights
    {
      // Result order: an admin gets true, an object without visibility groups gets
      // PresObj.Visible, and a case-insensitive match between a user group and an object group
      // returns the inverse of HasPositiveObjectVisibilityPermissions. With no match, or with
      // Visible false, it falls back to HasPositive && Visible. Example: groups ["Sales"], user
      // group "sales", Visible true, HasPositive false gives true; for a user in no listed group
      // it gives false.
      get
      {
        // Users with HasSyreVoAdmin always see the object, whatever its groups and flags say.
        if (StarMainPage.UserInfos.HasSyreVoAdmin)
        {
          return true;
        }
        // Dereferences StarMainPage and PresObj, so reading this after ClearObject has nulled them
        // throws.
        var isSet = PresObj.HasPositiveObjectVisibilityPermissions && PresObj.Visible;
        if (PresObj.VisibilityUserGroups != null && PresObj.VisibilityUserGroups.Count > 0)
        {
          foreach (var userGroup in StarMainPage.UserInfos.UserGroups)
          {
            if (PresObj.Visible)
            {
              foreach (var objectUserGroupName in PresObj.VisibilityUserGroups)
              {
                if (string.Equals(userGroup, objectUserGroupName, StringComparison.CurrentCultureIgnoreCase))
                {
                  if (PresObj.HasPositiveObjectVisibilityPermissions)
                  {
                    return false;
                  }
                  return true;
                }
              }
            }
          }
        }
        else
        {
          return PresObj.Visible;
        }
        return isSet;
      }
    }

    public bool UserRightsEnabled
    {
      get
      {
        // Mirrors UserRights for enabling: no enabling groups gives PresObj.Enabled, and a match
        // (compared by ToUpper) returns HasNegativeGroupDisablingPermissions. With no match, or
        // with Enabled false, it falls back to !HasNegativeGroupDisablingPermissions. Example:
        // groups ["HR"], user "hr", Enabled true, HasNegative false gives false.
        if (StarMainPage.UserInfos.HasSyreVoAdmin)
        {
          return true;
        }

        var isUserRight = !PresObj.HasNegativeGroupDisablingPermissions;

        if (PresObj.EnabledUserGroups != null && PresObj.EnabledUserGroups.Count > 0)
        {
          foreach (var userGroup in StarMainPage.UserInfos.UserGroups)
          {
            if (PresObj.Enabled)
            {
              foreach (var objectUserGroupName in PresObj.EnabledUserGroups)
              {
                if (userGroup.ToUpper() == objectUserGroupName.ToUpper())
                {
                  if (PresObj.HasNegativeGroupDisablingPermissions)
                  {
                    return true;
                  }

                  return false;
                }
              }
            }
          }
        }
        else
        {
          return PresObj.Enabled;
        }

        return isUserRight;
      }
    }

    public IWcfConnector WcfConnector { get; set; }

    public string XylonaSheetPath { get; set; }

    #endregion Properties

    #region Public Methods

    /// <summary>
    /// Queues an action only once; a second call with an action the list already contains, by its
    /// equality check, is ignored.
    /// </summary>
    public void AddPendingAction(ServerAction action)
    {
      if (!PendingServerActions.Contains(action))
      {
        PendingServerActions.Add(action);
      }
    }

    public async Task AfterCalculation(object sender, EventArgs e)
    {
      // Same guard as the other event handlers: nothing is dispatched while the page blocks all
      // events or the designer has server actions disabled.
      if (StarMainPage.BlockAllEvents || this.StarMainPage.StarSettings.DesignerMode == EDesignerMode.DisableServerActions)
      {
        return;
      }
      await CallEvents(sender, "AfterCalculation", EActionEvent.AfterCalculation);
    }

    /// <summary>
    /// Delegates directly to the Lanravan object, so LanravanObj must be set before this is called.
    /// </summary>
    public async Task BuildControl(bool isBuildingPageIn)
    {
      await LanravanObj.BuildControl(isBuildingPageIn);      
    }

    /// <summary>
    /// Exceptions anywhere in this method are logged and swallowed, so callers never see a failure.
    /// Only dothread, immediate and filterevent affect behaviour here besides the sender and action
    /// list.
    /// </summary>
    public async Task CallSaveEvents(object sender, List<ServerAction> actions, string caller, EActionEvent filterevent, int nr, bool dothread, bool clearthread, bool immediate, bool wait)
    {
      try
      {
        Logger.LogDebug($"START StarObj.CallSaveEvents immediate = {immediate}");

        rtStarMainPage.DontBuildPage = false;

        // Saved actions for selection changes are stored under OnSelect, so the incoming event is
        // mapped before filtering.
        if (filterevent == EActionEvent.SelectionChanged)
        {
          filterevent = EActionEvent.OnSelect;
        }

        ///Block UI for user actions in the design with multithreading off in page
        if (rtStarMainPage.BuildActions != null)
        {
          // Server actions are first unblocked; a non-immediate call then decides blocking again
          // below, while an immediate call leaves them unblocked.
          rtStarMainPage.BuildActions.BlockServerActions = false;
        }

        if (!immediate.Equals(true))
        {
          Logger.LogDebug($"CallSaveEvents starmainpage.AllowmultithreadingOnUserActions = {rtStarMainPage.AllowMultithreadingOnUserActions}");

          // Example: user-action multithreading off and page multithreading on gives
          // BlockServerActions false. If reading the page settings throws, for instance with no
          // active page, blocking falls back to true.
          if (rtStarMainPage.AllowMultithreadingOnUserActions)
          {
            rtStarMainPage.BuildActions.BlockServerActions = true;
            Logger.LogDebug($"CallSaveEvents BlockServerActions = {rtStarMainPage.BuildActions.BlockServerActions}");
          }
          else
          {
            try
            {
              rtStarMainPage.BuildActions.BlockServerActions = !rtStarMainPage.ActPage.PresPage.MultithreadingOnPageObjects;

              Logger.LogDebug($"CallSaveEvents starmainpage.ActPage.PresPage.MultithreadingOnPageObjects  = {rtStarMainPage.ActPage.PresPage.MultithreadingOnPageObjects}");
              Logger.LogDebug($"CallSaveEvents BlockServerActions = {rtStarMainPage.BuildActions.BlockServerActions}");
            }
            catch
            {
              rtStarMainPage.BuildActions.BlockServerActions = true;

              Logger.LogDebug($"CallSaveEvents CATCH BlockServerActions = {rtStarMainPage.BuildActions.BlockServerActions}");
            }
          }
        }

        var pdfExport = false;
        var pdfDisabled = false;

        // An enabled Export_PDF_Disabled action anywhere in the list marks PDF output as disabled,
        // whatever event it is bound to.
        foreach (var action in actions)
        {
          if (!action.DisableAction)
          {
            if (action.ActionType == EActionType.Export_PDF_Disabled)
            {
              pdfDisabled = true;
              break;
            }
          }
        }

        if (pdfDisabled)
        {
          // When PDF is disabled and an enabled Print action exists, the user sees the localized
          // notice and no actions run at all, not only the print.
          foreach (var action in actions)
          {
            if (!action.DisableAction)
            {
              if (action.ActionType == EActionType.Print)
              {
                var info = ResourceExtensions.GetLocalized("PDFKeinSetPage");
                await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(info);
                pdfExport = true;
                break;
              }
            }
          }
        }

        if (!pdfExport)
        {
          // Actions run one after another in list order, each awaited, and only those whose event
          // equals the mapped filter event.
          for (var i = 0; i < actions.Count; i++)
          {
            var item = actions[i];
            if (item.ActionEvent == filterevent)
            {
              await ExecuteInternalAction(sender, item, dothread);
            }
          }
        }

        // When the user is building an object, the page is told to wait for readiness after the
        // actions have been started.
        if (rtStarMainPage.isBuildingObjectByUser)
        {
          rtStarMainPage.WaitForAllReady(false, "FromUserAction");
        }

        Logger.LogDebug("END StarObj.CallSaveEvents");

      }
      catch (Exception ex)
      {
        Logger.Log($"CallSaveEvents EXC: {ex}");
      }
    }

    private void ToggleVisibilityObject(ServerAction actionIn)
    {
      var success = false;

      // The parameter names objects separated by ";". Without a separator the falseParax message
      // is shown and nothing toggles.
      if (actionIn.Parameter.Contains(";"))
      {
        var objectNames = actionIn.Parameter.Split(";");

        // With three or more names the first three must all resolve and be distinct, yet only the
        // first two are toggled. Example "A;B;C" toggles A and B.
        if (objectNames.Length > 2)
        {
          PresBaseObj obj1 = StarMainPage.GetObjectByName(objectNames[0], true);
          PresBaseObj obj2 = StarMainPage.GetObjectByName(objectNames[1], true);
          PresBaseObj obj3 = StarMainPage.GetObjectByName(objectNames[2], true);

          if (obj1 != null)
          {
            if (obj2 != null)
            {
              if (obj3 != null)
              {
                if (obj1 != obj2 && obj2 != obj3 && obj1 != obj3)
                {
                  success = true;
                  ToggleVisibilityTwoObjects(obj1, obj2);
                }
              }
            }
          }
        }
        else if (objectNames.Length == 2)
        {
          PresBaseObj obj1 = StarMainPage.GetObjectByName(objectNames[0], true);
          PresBaseObj obj2 = StarMainPage.GetObjectByName(objectNames[1], true);

          if (obj1 != null)
          {
            if (obj2 != null)
            {
              // "A;A" resolves both names to the same object and therefore fails with the
              // falsePara1 message.
              if (obj1 != obj2)
              {
                success = true;
                ToggleVisibilityTwoObjects(obj1, obj2);
              }
            }
          }
        }
      }
      else
      {
        var falsePara = ResourceExtensions.GetLocalized("falseParax");

        DialogService.ShowInfoDialogAsync(falsePara, "OK", "LANRAVAN.starlight+");
        return;
      }

      if (!success)
      {
        var falsePara = ResourceExtensions.GetLocalized("falsePara1");

        DialogService.ShowInfoDialogAsync(falsePara, "OK", "LANRAVAN.starlight+");
      }
    }

    /// <summary>
    /// Matches page objects by exact name; every Lanravan object with that name is exported, each
    /// in its own ExcelCreator call. Non-Lanravan objects with the name are skipped and do not
    /// count as found.
    /// </summary>
    public async Task Export(string targetObjectName, bool dynamicExcel = true, bool openExcel = true)
    {
      var foundObj = false;

      foreach (var presObj in this.StarMainPage.ActPage.PresPage.PageObjects)
      {
        if (presObj.Name == targetObjectName)
        {
          if (presObj is LanravanObjBaseObj)
          {
            var lanravanBaseObj = (presObj as LanravanObjBaseObj);
            // Assumes every LanravanObjBaseObj on the page has an entry in StarObjectInfoList under
            // its Uid.
            var starObj = StarMainPage.StarObjectInfoList[(lanravanBaseObj).Uid] as StarObj;

            var talveTroLanravanObj = starObj?.LanravanObj;

            // Values and display texts are both taken from the same AllPowerData, so the workbook
            // can carry raw numbers and formatted text side by side.
            var cellValues = LanravanDataPoints.GetCellArrayFromAllPowerData(talveTroLanravanObj.AllPowerData);

            var cellTexts = LanravanDataPoints.GetCellArrayTextFromAllPowerData(talveTroLanravanObj.AllPowerData);

            var excelParameters = new ExcelParameters(talveTroLanravanObj.AllPowerData, talveTroLanravanObj.Table?.TableDef, presObj.Name, cellValues, cellTexts, dynamicExcel, openExcel);

            ExcelCreator.ExportExcel(excelParameters);

            foundObj = true;
          }
        }
      }

      if (!foundObj)
      {
        // The localized message is a format string that receives the requested object name.
        var format = string.Format(ResourceExtensions.GetLocalized("ObjExportNotFound"), targetObjectName);

        await DialogService.ShowInfoDialogAsync(format, "", "OK");
      }
    }

    /// <summary>
    /// ultimateTablesIn selects a disjoint set: true exports only objects whose data source uses
    /// ultimate columns or rows, and false exports only those using neither, so one call never
    /// mixes both kinds.
    /// </summary>
    public async Task ExportAllObjects(bool dynamicExcel = true, bool openExcel = true, bool ultimateTablesIn = false)
    {
      var foundObj = false;

      var allObjectsExcelParameters = new List<ExcelParameters>();

      foreach (var presObj in this.StarMainPage.ActPage.PresPage.PageObjects)
      {
        if (presObj is LanravanObjBaseObj)
        {
          if (ultimateTablesIn)
          {
            var selectedStarObj = StarMainPage.GetStarObjByName(this.StarMainPage.ActPage as StarPage, (presObj as LanravanObjBaseObj).Name);
            if (selectedStarObj.LanravanObj.DataSource.UseUltimateCols || selectedStarObj.LanravanObj.DataSource.UseUltimateRows)
            {
              _AddObjectToExcelExportList(dynamicExcel, openExcel, presObj, allObjectsExcelParameters);
            }
            else
            {
              continue;
            }
          }
          else
          {
            var selectedStarObj = StarMainPage.GetStarObjByName(this.StarMainPage.ActPage as StarPage, (presObj as LanravanObjBaseObj).Name);
            if (!selectedStarObj.LanravanObj.DataSource.UseUltimateCols && !selectedStarObj.LanravanObj.DataSource.UseUltimateRows)
            {
              _AddObjectToExcelExportList(dynamicExcel, openExcel, presObj, allObjectsExcelParameters);
            }
            else
            {
              continue;
            }
          }
        }
      }

      if (allObjectsExcelParameters.Any())
      {
        // All matching objects go to ExcelCreator in a single call, so they end up in one export
        // instead of one per object.
        ExcelCreator.ExportExcel(allObjectsExcelParameters, dynamicExcel, openExcel);
        foundObj = true;
      }

      if (!foundObj)
      {
        var format = ResourceExtensions.GetLocalized("Das Objekt für den Export konnte nicht gefunden werden!");

        await DialogService.ShowInfoDialogAsync(format, "", "OK");
      }
    }

    /// <summary>
    /// Returns true for every argument combination.
    /// </summary>
    public bool CheckDrillUpAndDown(bool message = true, bool docols = false, bool drillDown = true, bool drillUp = false)
    {
      return true;
    }

    public async Task CallSelectionChanged(object sender, EventArgs args)
    {
      // Arguments of any other type are passed as an explicitly typed null, so SelectionChanged
      // still runs and resolves to the SelectionChangedEventArgs overload.
      var selectionArgs = args as SelectionChangedEventArgs;
      if (selectionArgs != null)
      {
        await SelectionChanged(sender, selectionArgs);
      }
      else
      {
        await SelectionChanged(sender, (SelectionChangedEventArgs)null);
      }
    }

    public void CallServerAction(bool doThread, string caller, ServerAction serverAction, IStarObj starObj)
    {
      // The action is stamped with the object's session uid and the caller name; when the uid is
      // null the action is not queued and nothing else happens.
      serverAction.ObjectUid = (starObj as StarObj).LanravanObj.SessionObjectUid;
      var hasObjectUid = serverAction.ObjectUid != null;
      serverAction.Caller = caller;

      if (hasObjectUid)
      {
        StarMainPage.BuildActions.AddBatchedServerAction(serverAction, starObj);
      }
    }

    /// <summary>
    /// Declared async void so it matches an event-handler signature; the raiser cannot await the
    /// dispatched actions.
    /// </summary>
    public async void CellChanged(object sender, EventArgs e)
    {
      Logger.Log("CellChanged");
      if (StarMainPage.BlockAllEvents || this.StarMainPage.StarSettings.DesignerMode == EDesignerMode.DisableServerActions)
      {
        return;
      }

      await CallEvents(sender, "CellChanged", EActionEvent.OnCellChanged);
    }

    public async void CellClicked(object sender, EventArgs e)
    {
      Logger.Log("CellClick");

      if (StarMainPage.BlockAllEvents || StarMainPage.StarSettings.DesignerMode == EDesignerMode.DisableServerActions)
      {
          return;
      }

      await CallEvents(sender, "CellClick", EActionEvent.OnClick);
    }

    public async Task Checked(object sender, EventArgs e)
    {
      Logger.Log("START StarObj.Checked");
      if (StarMainPage.BlockAllEvents || this.StarMainPage.StarSettings.DesignerMode == EDesignerMode.DisableServerActions)
      {
        return;
      }

      // Unlike the other handlers, this passes an extra true to CallEvents.
      await CallEvents(sender, "Checked", EActionEvent.Checked, true);
      Logger.Log("END StarObj.Checked");
    }

    public void CheckVisibility(PresBaseObj obj, bool visible, bool oldvis)
    {
      // Only Lanravan objects get any further handling; other objects only receive the new Visible
      // value.
      var mikobj = obj as LanravanObjBaseObj;

      // The new visibility is stored on obj before the type check, so non-Lanravan objects also get
      // it, but nothing else.
      obj.Visible = visible;

      if (mikobj != null)
      {
        if (visible)
        {
          var starObj = StarMainPage.StarObjectInfoList[mikobj.Uid] as StarObj;
          var redraw = false;

          // Only a change from hidden to visible does work; hiding, or showing an object that is
          // already visible, only stores the flag.
          if (!oldvis | redraw)
          {
            mikobj.Visible = true;

            // An object that was blocked from opening, still has queued server actions or has not
            // yet loaded its data is opened and drawn fully; otherwise it is only shown, and only
            // when its build is blocked or it has not been built.
            if ((starObj?.BlockOpen == true ||
                 starObj?.PendingServerActions.Count > 0) ||
                !mikobj.LoadedAllPowerObject)
            {
              OpenAndDrawUnVisibleLanravanObj(starObj);
            }
            else
            {
              if (obj.BlockBuild || !starObj.IsBuilded)
              {
                StarMainPage.BuildActions.ShowLanravanObj("checkvis", false, true, false, false, starObj, "");
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Both objects must have an entry in StarObjectInfoList under their Uid, and both need a built
    /// original element and a Lanravan object; otherwise the ungObj message is shown.
    /// </summary>
    private void ToggleVisibilityTwoObjects(PresBaseObj obj1, PresBaseObj obj2)
    {
      // gets visibility of the 2 objects

      var starObj1 = StarMainPage.StarObjectInfoList[obj1.Uid] as StarObj;
      var starObj2 = StarMainPage.StarObjectInfoList[obj2.Uid] as StarObj;

      var content1 = starObj1?.SilverlightControlOriginalFe;
      var content2 = starObj2?.SilverlightControlOriginalFe;

      if (content1 != null && content2 != null)
      {
        if (starObj1.LanravanObj != null && starObj2.LanravanObj != null)
        {

          var isVisibleObj1 = starObj1.LanravanObj.Visible;
          var isVisibleObj2 = starObj2.LanravanObj.Visible;

          // All changes run later on the dispatcher at Background priority, so the flags read here
          // can differ from the state when the lambda runs.
          if (!isVisibleObj1)
          {
            // obj1: false

            Dispatcher.BeginInvoke(new Action(() =>
            {
              // In every branch the first element takes the second's margin and size, so the two
              // occupy the same place and swapping visibility looks like one slot changing
              // content.
              content1.Margin = content2.Margin;
              content1.Width = content2.Width;
              content1.Height = content2.Height;
              starObj1.LanravanObj.Visible = true;
              starObj2.LanravanObj.Visible = false;
              obj1.Visible = true;
              obj2.Visible = false;
              content1.Visibility = Visibility.Visible;
              // Hidden rather than Collapsed keeps the element's layout space.
              content2.Visibility = Visibility.Hidden;
            }), DispatcherPriority.Background);
          }
          else if (!isVisibleObj2)
          {
            // obj1: true
            // obj2: false

            Dispatcher.BeginInvoke(new Action(() =>
            {
              content1.Margin = content2.Margin;
              content1.Width = content2.Width;
              content1.Height = content2.Height;
              starObj1.LanravanObj.Visible = false;
              starObj2.LanravanObj.Visible = true;
              obj1.Visible = false;
              obj2.Visible = true;
              content1.Visibility = Visibility.Hidden;
              content2.Visibility = Visibility.Visible;
            }), DispatcherPriority.Background);
          }
          else if (isVisibleObj1 && isVisibleObj2)
          {
            // obj1: true
            // obj2: true

            Dispatcher.BeginInvoke(new Action(() =>
            {
              content1.Margin = content2.Margin;
              content1.Width = content2.Width;
              content1.Height = content2.Height;
              starObj1.LanravanObj.Visible = false;
              starObj2.LanravanObj.Visible = true;
              obj1.Visible = false;
              obj2.Visible = true;
              content1.Visibility = Visibility.Hidden;
              content2.Visibility = Visibility.Visible;
            }), DispatcherPriority.Background);
          }
        }
        else
        {
          var objectNotFound = ResourceExtensions.GetLocalized("ungObj");

          DialogService.ShowInfoDialogAsync(objectNotFound, "OK", "LANRAVAN.starlight+");
        }
      }
      else
      {
        var objectNotFound = ResourceExtensions.GetLocalized("ungObj");

        DialogService.ShowInfoDialogAsync(objectNotFound, "OK", "LANRAVAN.starlight+");
      }
    }

    /// <summary>
    /// Method to clear the object
    /// </summary>
    public void ClearObject()
    {
      Logger.Log("START ClearObject");

      // Content that implements IDisposable is disposed, and the host's CleanUp is called, with
      // CleanUp exceptions logged so that teardown goes on.
      var contentControlFE = SilverlightControlOriginalFe as ContentControl;
      if (contentControlFE != null)
      {
        var content = contentControlFE.Content as IDisposable;
        if (content != null)
        {
          content.Dispose();
        }

        var standardLanravanControl = contentControlFE as IStandardLanravanControl;
        if (standardLanravanControl != null)
        {
          try
          {
            standardLanravanControl.CleanUp();
          }
          catch (Exception ex)
          {
            Logger.Log(ex);
          }
        }
      }

      var wrappedContentControl = SilverlightControlWrappedFe as ContentControl;
      if (wrappedContentControl != null)
      {
        var content = wrappedContentControl.Content as IDisposable;
        if (content != null)
        {
          content.Dispose();
        }

        var standardLanravanControl = wrappedContentControl as IStandardLanravanControl;
        if (standardLanravanControl != null)
        {
          try
          {
            standardLanravanControl.CleanUp();
          }
          catch (Exception ex)
          {
            Logger.Log(ex);
          }
        }

        // Page-visibility entries and pending actions are cleared only when a wrapped element
        // exists.
        if (PresObj?.ObjectPageVisibilitys != null)
        {
          PresObj.ObjectPageVisibilitys.Clear();
          PresObj.ObjectPageVisibilitys = null;
        }

        if (PendingServerActions != null)
        {
          PendingServerActions.Clear();
          PendingServerActions = null;
        }

        Logger.Log("END ClearObject");
      }

      // These references are nulled whatever happened above, so afterwards members that use
      // StarMainPage or PresObj, such as UserRights or the event handlers, throw.
      SilverlightControlOriginalFe = null;
      SilverlightControlWrappedFe = null;
      PresObj = null;
      rtStarMainPage = null;
      AllPowerInfos = null;
    }

    public async void Click(object sender, RoutedEventArgs routedEventArgs)
    {
      // Writes a debug trace for the sender's presentation object when the sender is a Lanravan
      // control; the numeric argument is passed through unchanged.
      GeneralControlsHelper.WriteToDebug((sender as IStandardLanravanControl)?.PresBaseObject, 579, "Click");

      await CallOnClickEvent(sender, EActionEvent.OnClick, "Click");
    }

    public void Click(object sender, EventArgs routedEventArgs)
    {
      // Adapts a plain EventArgs handler to the routed overload; arguments that are not
      // RoutedEventArgs arrive there as null.
      Click(sender, routedEventArgs as RoutedEventArgs);
    }

    public async void ClickFromMouseUp(object sender, EventArgs routedEventArgs)
    {

      GeneralControlsHelper.WriteToDebug((sender as IStandardLanravanControl)?.PresBaseObject, 598, "ClickFromMouseUp");

      // Same OnClick event as Click, but sent through the mouse-up path with its own caller name.
      await CallFromMouseUpOnClickEvent(sender, EActionEvent.OnClick, "ClickFromMouseUp");
    }
    #endregion Public Methods
  }
}
