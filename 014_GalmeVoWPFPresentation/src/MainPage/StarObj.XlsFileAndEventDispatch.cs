/*
 * Exports table data from the active page to Excel through a server round trip, and routes mouse,
 * check, selection and scroll events of a StarObj to the ServerAction entries configured on its
 * PresObj. CreateXlsFile picks one named table or gathers every qualifying visible table view of
 * the page. It then builds a CreateExcelFile action and either hands it to the page's BuildActions
 * or fetches the file bytes itself and passes them to ExcelHelper for saving. Most event handlers
 * first return while StarMainPage blocks events or runs in designer mode, then go through
 * CallOnClickEvent or straight to CallEvents. CallEvents counts the matching actions with
 * GetNrRelevantActions, which also resets their Done and Called flags. It then optionally syncs
 * the control's base value, sets the busy indicator for non-scroll events and passes everything to
 * CallSaveEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolriNia.WPF.Models;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.ExcelUtility;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;

namespace GalmeVo.WPF.Presentation.MainPage
{
    /// <summary>
    /// Used to create a silverlight star page, star LanravanObj's, star Combo Boxes, star Grid, star Canvas
    /// automatically using PresObj as a configuration or white list.
    /// </summary>
    public partial class StarObj : DependencyObject, IStarObj
    {
        #region Public Methods

        /// <summary>
        /// Returns the built CreateExcelFile action, or null in three cases: a relational dataset
        /// is targeted, no table qualifies in all-tables mode, or no target could be resolved. A
        /// page object named by actionIn.TargetName wins, and allTablesFromPageIn is only looked at
        /// when no such object exists. With allTables every visible table view is accepted. With
        /// ultimateTablesIn only tables using ultimate columns or rows are accepted, and with both
        /// false only tables using neither. actionIn is dereferenced at the start, so it must not
        /// be null.
        /// </summary>
        public async Task<ServerAction> CreateXlsFile(IWcfConnector wcfConnector, object sender, ServerAction actionIn,
            bool dothread, bool resetbusy, bool staticIn = false, bool allTablesFromPageIn = false,
            bool ultimateTablesIn = false, bool allTables = false, bool inworksheets = false)
        {
            // Lookup is by exact, case-sensitive name on the active PresPage; a missing page or
            // PresPage also yields null and sends the method into the all-tables or not-found
            // branch.
            var targetObj = this.GetObjByName(actionIn.TargetName);

            StarObj starObj = null;
            string tableUids = "";
            ServerAction excelAction = null;
            bool createable = false;
            string targetTable = actionIn.TargetName;

            if (targetObj != null)
            {
                // The StarObj comes from StarObjectInfoList by the page object's Uid, and the
                // active AllPower control ID written into actionIn.ObjectUid is later copied into
                // excelAction.ObjectUid.
                starObj =
                    StarMainPage.StarObjectInfoList[targetObj.Uid] as
                        StarObj;
                actionIn.ObjectUid = starObj.LanravanObj.AllPowerData.ActiveAllPowerControlID;
                // Relational datasets are refused with a dialog, and the method returns null
                // before any server call.
                if (starObj.LanravanObj.AllPowerData?.StarDataset != null && starObj.LanravanObj.AllPowerData.StarDataset.IsRelational)
                {
                    await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("NotForRelational"),
                        ResourceExtensions.GetLocalized("Accept"), "", 500, 300);
                    return null;
                }
            }
            else if (allTablesFromPageIn)
            {
                // setTargetObj makes the first accepted table the StarObj and target name used
                // later; further tables only add their ResourceID to tableUids.
                bool setTargetObj = true;
                // Only entries whose original control is a visible ITableViewControl are
                // considered; hidden or non-table objects are skipped without touching createable.
                foreach (StarObj page in this.StarMainPage.ActPage)
                {
                    string resourceID = "";
                    if (page.SilverlightControlOriginalFe is ITableViewControl
                        && page.SilverlightControlOriginalFe.Visibility == Visibility.Visible)
                    {
                        if (!allTables)
                        {
                            if (ultimateTablesIn)
                            {
                                // In ultimate mode a table with neither ultimate columns nor
                                // ultimate rows is skipped; either flag on its own is enough to
                                // accept it.
                                if (!page.LanravanObj.AllPowerData.TempDataSource.UseUltimateCols &&
                                    !page.LanravanObj.AllPowerData.TempDataSource.UseUltimateRows)
                                {
                                    continue;
                                }

                                createable = true;
                            }
                            else
                            {
                                // Default mode is the mirror case: a table using ultimate columns
                                // or rows is skipped, so a default export leaves ultimate tables
                                // out.
                                if (page.LanravanObj.AllPowerData.TempDataSource.UseUltimateCols
                                    || page.LanravanObj.AllPowerData.TempDataSource.UseUltimateRows)
                                {
                                    continue;
                                }

                                createable = true;
                            }
                        }
                        else
                        {
                            createable = true;
                        }

                        if (setTargetObj && string.IsNullOrEmpty(tableUids))
                        {
                            starObj = page;
                            if (starObj.PresObj != null && !string.IsNullOrEmpty(starObj.PresObj.Name))
                            {
                                targetTable = starObj.PresObj.Name;
                            }

                            setTargetObj = false;
                        }

                        if (page.LanravanObj != null)
                        {
                            resourceID = (((StarLightLanravanObj)page.LanravanObj)?.ResourceID);
                        }

                        // A table without a ResourceID is still accepted and can become the
                        // target, but adds nothing to tableUids.
                        if (!string.IsNullOrEmpty(resourceID))
                        {
                            // Each ID is followed by a semicolon, so IDs "T1" and "T2" give
                            // "T1;T2;".
                            tableUids = tableUids + resourceID + ";";
                        }

                    }
                }

                // createable stays false only when no visible table view passed the mode filter;
                // the dialog text depends on the filter used, and the method returns null.
                if (!createable)
                {
                    string msg = "";
                    if (ultimateTablesIn)
                    {
                        msg = ResourceExtensions.GetLocalized("UltimateTablesNotFound");
                    }
                    else
                    {
                        msg = ResourceExtensions.GetLocalized("NoDefaultTablesFound");
                    }

                    await DialogService.ShowInfoDialogAsync(msg, ResourceExtensions.GetLocalized("Accept"), "",
                        700, 300);
                    return null;
                }
            }
            if (starObj != null)
            {
                // columns is never filled before the check, so StringParam2 is always sent as ";".
                string columns = "";


                if (string.IsNullOrEmpty(columns))
                {
                    columns = ";";
                }

                // Slot use: BoolParam1 is copied from the incoming action, BoolParam2 is the
                // all-tables flag, BoolParam3 is the static flag, and StringParam1 holds the
                // ResourceIDs (empty for a single named target). IntParam is 1 when inworksheets
                // is set, else 0.
                excelAction = new ServerAction()
                {
                    ActionType = EActionType.CreateExcelFile,
                    BoolParam1 = actionIn?.BoolParam1 ?? false,
                    BoolParam2 = allTablesFromPageIn,
                    BoolParam3 = staticIn,
                    StringParam1 = tableUids,
                    StringParam2 = columns,
                    IntParam = (inworksheets) ? 1 : 0,
                    ObjectUid = actionIn != null ? actionIn.ObjectUid : ""
                };

                // In all-tables mode actionIn.ObjectUid was never set by this method, so this
                // fallback to the chosen StarObj's active AllPower control ID usually applies
                // there.
                if (string.IsNullOrWhiteSpace(excelAction.ObjectUid))
                {
                    excelAction.ObjectUid = starObj.LanravanObj.AllPowerData.ActiveAllPowerControlID;
                }
                // In all-tables mode the action goes to BuildActions.ExecuteServerAction, with the
                // first accepted table as target and dothread and resetbusy passed through, and is
                // returned at once. The busy indicator set here is not cleared by this method.
                if (allTablesFromPageIn)
                {
                    // dynamic buildAction: creates xls for all tables, no extra settings
                    this.StarMainPage.SetBusyIndicator("Xylona export (all)", true);
                    this.StarMainPage.BuildActions.ExecuteServerAction(starObj, excelAction, sender, targetTable,
                        dothread, resetbusy);
                    return excelAction;
                }

                bool setBusyIndicator = false;
                try
                {
                    // SetBusyIndicator returns true only if this call switched the indicator on,
                    // so the finally block clears it only then and leaves an indicator set by an
                    // earlier caller alone.
                    setBusyIndicator = this.SetBusyIndicator("Xylona export");

                    // A null response or null Data ends this path without a save; the indicator is
                    // still cleared and excelAction is still returned.
                    ServerData serverData = await wcfConnector.GetServerDataByServerActionAsync(excelAction);

                    if (serverData != null && serverData.Data != null)
                    {
                        byte[] xlsData = serverData.Data;
                        string cryptPW = serverData.StringResult;
                        string serverNamePath = serverData.StringResult2;
                        string serverURL = serverData.StringResult3;
                        // Saving uses the user's configured Excel path. StringResult,
                        // StringResult2 and StringResult3 are passed on as the encrypted password, the
                        // server name path and the server URL.
                        if (xlsData != null)
                        {
                            bool isAutoMode = false;
                            // The save path is taken from the user's settings right before each
                            // save; isAutoMode is always false on this path.
                            ExcelHelper.DefaultExcelPath =
                                this.StarMainPage.StarSettings.UserSettings
                                    .ExcelPath;

                            await ExcelHelper
                                .saveDynamicXlsExport(wcfConnector, xlsData, cryptPW, serverNamePath, serverURL,
                                    excelAction.BoolParam1, isAutoMode, excelAction.BoolParam3,
                                    actionIn.ActionType);
                        }
                    }
                }
                finally
                {
                    if (setBusyIndicator)
                    {
                        this.StarMainPage.ClearBusyIndicator();
                    }

                }
            }
            else if (!String.IsNullOrEmpty(actionIn.TargetName))
            {
                // Reached only when nothing was resolved and no all-tables export was requested.
                // The message is fixed text, not a localized resource, with the requested name
                // appended, and excelAction is still null.
                string msg = "Tabelle konnte nicht gefunden werden: " + actionIn.TargetName;
                await DialogService.ShowInfoDialogAsync(msg, ResourceExtensions.GetLocalized("Accept"), "",
                    500, 300);
            }

            return excelAction;
        }

        /// <summary>
        /// Returns the first page object whose Name matches exactly. Returns null when the active
        /// page, its PresPage or a match is missing. An exception during the scan is logged and
        /// yields null, since a match ends the loop at once.
        /// </summary>
        public CalvoVia.Controls.PresBaseObj GetObjByName(string pmTargetobjname)
        {
            CalvoVia.Controls.PresBaseObj rtItem = null;
            if (rtStarMainPage.ActPage == null || rtStarMainPage.ActPage.PresPage == null)
            {
                return null;
            }

            try
            {
                foreach (CalvoVia.Controls.PresBaseObj presBaseObj in rtStarMainPage.ActPage.PresPage
                             .PageObjects)
                {
                    if (presBaseObj.Name == pmTargetobjname)
                    {
                        rtItem = presBaseObj;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            return rtItem;
        }

        /// <summary>
        /// Case-insensitive variant: both names are upper-cased, so "grid1" finds "GRID1". It has
        /// no guard for a missing ActPage or PresPage and no exception handling, and a null name
        /// throws once a page object is compared.
        /// </summary>
        public CalvoVia.Controls.PresBaseObj GetObjFromTargetName(string tagretname)
        {
            CalvoVia.Controls.PresBaseObj rtItem = null;
            foreach (CalvoVia.Controls.PresBaseObj presObj in this.StarMainPage.ActPage.PresPage.PageObjects)
            {
                if (presObj.Name.ToUpper() == tagretname.ToUpper())
                {
                    rtItem = presObj;
                    break;
                }
            }

            return rtItem;
        }

        /// <summary>
        /// Returns the wrapped element only when no original element is set.
        /// </summary>
        public object GetSilverlightControlOriginalFe()
        {
            if (SilverlightControlOriginalFe != null)
            {
                return SilverlightControlOriginalFe;
            }

            return SilverlightControlWrappedFe;
        }

        /// <summary>
        /// Both references end up on the same element; an argument that is not a FrameworkElement
        /// leaves both null.
        /// </summary>
        public void SetSilverlightControlOriginalFe(object viewControlIn)
        {
            SilverlightControlOriginalFe = viewControlIn as FrameworkElement;
            SilverlightControlWrappedFe = SilverlightControlOriginalFe;
        }

        public async Task HScrollChanging(object sender, EventArgs e)
        {
            if (StarMainPage.BlockAllEvents ||
                StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
            {
                return;
            }

            // Scroll events pass false, so no base value is synced, and CallEvents skips the busy
            // indicator for HScroll and VScroll.
            await this.CallEvents(sender, "HScroll", EActionEvent.HScroll, false);
        }

        /// <summary>
        /// As an async void handler, every failure must be caught here. Styling and tree-menu
        /// handling sit in separate try blocks, so a failure in one still lets the next step run.
        /// </summary>
        public async void MouseEnterVoid(object sender, MouseEventArgs pmEventArgs)
        {
            try
            {
                Control control = sender as Control;
                var button = sender as Button;
                try
                {
                    // A Button whose Tag is a ButtonBaseObj with hot-tracking gets its
                    // HottrackingAppearance; MouseLeaveVoid later puts PresAppearance back.
                    if (button != null && button.Tag != null && button.Tag is ButtonBaseObj)
                    {
                        ButtonBaseObj pb = button.Tag as ButtonBaseObj;
                        if (pb.HasHottrackingAppearance && pb.HottrackingAppearance != null)
                        {
                            ObjectStyles.SetStyleFromAppearance(this.StarMainPage, this.StarMainPage.ActPage as StarPage, pb, null,
                                pb.HottrackingAppearance,
                                null, control, false);
                        }

                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("MouseEnter SetStyleFromAppearance");
                    PresHelper.WriteToDebug(ex);
                }

                try
                {
                    if (button != null)
                    {
                        this.CheckTreeMenuOnMouseEnter(button);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("MouseEnter CheckTreeMenuOnMouseEnter");
                    PresHelper.WriteToDebug(ex);
                }

                if (PresObj != null)
                {
                    // Counting comes first because it resets Done and Called on every MouseEnter
                    // action; the actions then run one after another in list order, each awaited
                    // before the next.
                    if (GetNrRelevantActions(PresObj.Actions, EActionEvent.MouseEnter) > 0)
                    {
                        foreach (ServerAction act in PresObj.Actions)
                        {
                            if (act.ActionEvent == EActionEvent.MouseEnter)
                            {
                                await this.ExecuteInternalAction(sender, act, true, false, false);
                            }
                        }

                        return;
                    }
                }
                else
                {
                    Logger.Log("MouseEnter PresObj == null");
                }
            }
            catch (Exception e)
            {
                Logger.Log("MouseEnter Exception = " + e.Message);
                PresHelper.WriteToDebug(e);
            }
        }

        public async void MouseLeaveVoid(object sender, MouseEventArgs pmEventArgs)
        {
            try
            {
                try
                {
                    Control control = sender as Control;
                    var button = sender as Button;
                    if (button != null)
                    {
                        // Restores the normal PresAppearance; the null check here is on
                        // PresAppearance, not on HottrackingAppearance.
                        var pb = button.Tag as ButtonBaseObj;
                        if (pb != null)
                        {
                            if (pb.HasHottrackingAppearance && pb.PresAppearance != null)
                            {
                                ObjectStyles.SetStyleFromAppearance(StarMainPage, StarMainPage.ActPage as StarPage, pb, null,
                                    pb.PresAppearance, null,
                                    control, false);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("SetStyleFromAppearance");
                    PresHelper.WriteToDebug(ex);
                }

                try
                {
                    // Tree-menu handling on leave reacts to a Tree sender, while the enter handler
                    // reacts to a Button sender.
                    var tree = sender as Tree;
                    if (tree != null)
                    {
                        this.CheckTreeMenuOnMouseLeave(tree);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("CheckTreeMenuOnMouseLeave");
                    PresHelper.WriteToDebug(ex);
                }

                if (PresObj != null)
                {
                    // As on enter, counting resets the flags of the MouseLeave actions, which then
                    // run sequentially in list order.
                    if (GetNrRelevantActions(PresObj.Actions, EActionEvent.MouseLeave) > 0)
                    {
                        foreach (ServerAction act in PresObj.Actions)
                        {
                            if (act.ActionEvent == EActionEvent.MouseLeave)
                            {
                                await this.ExecuteInternalAction(sender, act, true, false, false);
                            }
                        }

                        return;
                    }
                }
                else
                {
                    Logger.Log("MouseLeave PresObj == null");
                }
            }
            catch (Exception e)
            {
                Logger.Log("MouseLeave Exception = " + e.Message);
                PresHelper.WriteToDebug(e);
            }
        }

        // double click prevention for Mouseleftbuttondown event if AllowDoubleClickEvent=false

        public async void MouseLeftButtonDown(object pmSender, MouseButtonEventArgs e)
        {
            // Only events with the left button actually down go on; this handler has no
            // BlockAllEvents or designer-mode test of its own before the actions run.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (!AllowDoubleClickEvent)
            {
                // Click throttle: the cutoff is LastClickTime plus one second, so a press within
                // one second of the last accepted press is dropped. For example, last accepted at
                // 10:00:00.2 gives a cutoff of 10:00:01.2, and a press at 10:00:00.9 is ignored.
                DateTime time = DateTime.Now;

                DateTime cutoff = LastClickTime.AddSeconds(1);

                if (time < cutoff)
                {
                    return;
                }

                // LastClickTime moves only on accepted presses. Clicks every half second from 0.0
                // are therefore accepted at 0.0, 1.0 and 2.0 and dropped at 0.5 and 1.5.
                LastClickTime = DateTime.Now;
            }
            PresHelper.WriteToDebug(2488, "MouseLeftButtonDown");
            
            // memberName becomes "MouseLeftButtonDown", and that name decides through
            // MemberNamesForCallEventListForSync whether the base value is synced.
            await this.CallOnClickEvent(pmSender, EActionEvent.MouseLeftButtonDown);
        }

        public async void OnChecked(object pmSender, RoutedEventArgs pmRoutedEventArgs)
        {
            Logger.Log("START StarObj.OnChecked");
            PresHelper.WriteToDebug(2497, "OnChecked");
            if (StarMainPage.BlockAllEvents ||
                StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
            {
                return;
            }

            // Passing true syncs the control's base value through SetObjectSyncBaseValue even when
            // no Checked action is configured.
            await this.CallEvents(pmSender, "OnChecked", EActionEvent.Checked, true);
            PresHelper.WriteToDebug(2504, "OnChecked");
            Logger.Log("END StarObj.OnChecked");
        }

       
        public async void OnUnChecked(object pmSender, RoutedEventArgs pmRoutedEventArgs) 
        {
            Logger.Log("START StarObj.OnUnChecked");
            PresHelper.WriteToDebug(2512, "OnUnChecked");
            if (StarMainPage.BlockAllEvents ||
                StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
            {
                return;
            }

            // Same flow as OnChecked for the Unchecked event; UnChecked further down raises the
            // same event under a different caller string.
            await this.CallEvents(pmSender, "OnUnChecked", EActionEvent.Unchecked, true);
            PresHelper.WriteToDebug(2519, "OnUnChecked");

            Logger.Log("END StarObj.OnUnChecked");
        }

        /// <summary>
        /// Selection changes raise Click, which GetNrRelevantActions maps to MouseLeftButtonUp, so
        /// they run the actions configured for a left-button release. Errors are only written to
        /// debug output.
        /// </summary>
        public async Task SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (StarMainPage.BlockAllEvents ||
                    StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
                {
                    return;
                }

                PresHelper.WriteToDebug(2531, "SelectionChanged");
                await this.CallOnClickEvent(sender, EActionEvent.Click);
            }
            catch (Exception ex)
            {
                PresHelper.WriteToDebug(ex, 2536, "SelectionChanged");
            }
        }

        /// <summary>
        /// Overload for RoutedPropertyChangedEventArgs sources such as tree views, with the same
        /// Click mapping; as async void it catches everything itself.
        /// </summary>
        public async void SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (StarMainPage.BlockAllEvents ||
                    StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
                {
                    return;
                }

                PresHelper.WriteToDebug(2548, "SelectionChanged");
                await this.CallOnClickEvent(sender, EActionEvent.Click);
            }
            catch (Exception ex)
            {
                PresHelper.WriteToDebug(ex, 2553, "SelectionChanged");
            }
        }

        /// <summary>
        /// Excel objects, Lanravan objects, web browsers and trees keep their menu handling unless
        /// MobileNoRightMouse is set outside designer mode. For all other objects the context menu
        /// is removed.
        /// </summary>
        public void SetContextMenu(bool hideIfTree = false)
        {
            // Examples: an ExcelBaseObj in a project with MobileNoRightMouse set and DesignerMode
            // None is left untouched. A Tree control with hideIfTree true is also left untouched.
            // Any other object with a control has its context menu set to null.
            PresBaseObj presBaseObj = PresObj;
            FrameworkElement control = SilverlightControlOriginalFe;

            if (presBaseObj is ExcelBaseObj)
            {
                if (!this.StarMainPage.PresProject.MobileNoRightMouse ||
                    this.StarMainPage.StarSettings.DesignerMode != EDesignerMode.None)
                {
                    SetContextMenuExcelObject();
                }
            }
            else if (presBaseObj is LanravanObjBaseObj
                     || presBaseObj is WebBrowserBaseObj
                     || SilverlightControlOriginalFe is Tree)
            {
                // hideIfTree matters only for Tree controls; Lanravan and web browser objects in
                // this branch ignore it.
                if ((!hideIfTree || (!(SilverlightControlOriginalFe is Tree)))
                    && (!this.StarMainPage.PresProject.MobileNoRightMouse ||
                        this.StarMainPage.StarSettings.DesignerMode != EDesignerMode.None))
                {
                    SetContextMenuLanravanObject();
                }
            }
            else if (control != null)
            {
                control.SetValue(ContextMenuService.ContextMenuProperty, null);
            }
        }

        /// <summary>
        /// Sets the context menu of the original control to null; with no control set nothing
        /// happens.
        /// </summary>
        public void SetContextMenuExcelObject()
        {
            FrameworkElement control = SilverlightControlOriginalFe;

            if (control != null)
            {
                control.SetValue(ContextMenuService.ContextMenuProperty, null);
            }
        }

        public void SetContextMenuLanravanObject()
        {
            FrameworkElement control = SilverlightControlOriginalFe;
            if (control != null)
            {
                control.SetValue(ContextMenuService.ContextMenuProperty, null);
            }
        }

        public void SetItemsObjSelectedIndex(int index)
        {
            ItemsObj.SelectedIndex = index;
        }

        /// <summary>
        /// SelectedElement keeps the element itself while SelectedItem gets its Caption text; a
        /// null element clears both.
        /// </summary>
        public void SetItemsObjSelectedItem(StarElement se)
        {
            ItemsObj.SelectedElement = se;
            if (se == null)
            {
                ItemsObj.SelectedItem = null;
            }
            else
            {
                ItemsObj.SelectedItem = se.Caption;
            }
        }

        public async Task ShowMessage(string message)
        {
            // Info dialog with a fixed "OK" button and fixed title, at the same 500 by 300 size
            // used by other dialogs here.
            await this.DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+", 500, 300);
        }

        /// <summary>
        /// Equality is by ResId only, compared case-sensitively. If either ResId is null or empty
        /// the result is false, so an object without ResId is not even equal to itself.
        /// </summary>
        public bool StarObjEquals(IStarObj starObjIn)
        {
            bool rbItem = false;
            if (starObjIn != null && !string.IsNullOrEmpty(ResId) &&
                !string.IsNullOrEmpty(starObjIn.ResId))
            {
                rbItem = ResId.Equals(starObjIn.ResId);
            }

            return rbItem;
        }

        /// <summary>
        /// Falls back to DependencyObject's ToString when PresObj is null.
        /// </summary>
        public override string ToString()
        {
            if (PresObj != null)
            {
                return PresObj.Name;
            }

            return base.ToString();
        }

        /// <summary>
        /// Task-returning handler for Unchecked with caller "Unchecked"; like OnUnChecked it syncs
        /// the base value even when no actions are configured.
        /// </summary>
        public async Task UnChecked(object sender, EventArgs e)
        {
            Logger.Log("START StarObj.UnChecked");
            if (StarMainPage.BlockAllEvents ||
                StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
            {
                return;
            }

            await this.CallEvents(sender, "Unchecked", EActionEvent.Unchecked, true);
            Logger.Log("END StarObj.UnChecked");
        }

        /// <summary>
        /// Vertical counterpart of HScrollChanging, with the same guard and no base-value sync.
        /// </summary>
        public async Task VScrollChanging(object sender, EventArgs e)
        {
            if (StarMainPage.BlockAllEvents ||
                StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
            {
                return;
            }

            await this.CallEvents(sender, "VScroll", EActionEvent.VScroll, false);
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Counts the actions bound to the event and resets Done and Called on each match, which is
        /// why the callers here run it before executing actions. Click is mapped to
        /// MouseLeftButtonUp. For example, actions MouseLeftButtonUp, MouseEnter, MouseLeftButtonUp
        /// asked for Click give 2 and reset the two release actions. A null list gives 0.
        /// </summary>
        internal int GetNrRelevantActions(List<ServerAction> actions, EActionEvent e1)
        {
            int rtActions = 0;
            if (e1 == EActionEvent.Click)
            {
                e1 = EActionEvent.MouseLeftButtonUp;
            }

            if (actions != null)
            {
                foreach (ServerAction actTmp in actions)
                {
                    if (actTmp.ActionEvent == e1)
                    {
                        rtActions++;
                        actTmp.Done = false;
                        actTmp.Called = false;
                    }
                }
            }

            return rtActions;
        }

        /// <summary>
        /// Same count and Click mapping, but Done and Called are left as they are.
        /// </summary>
        internal int GetNrRelevantActionsWIthClickAsMouseUp(List<ServerAction> actions, EActionEvent e1)
        {
            int rtActions = 0;
            if (e1 == EActionEvent.Click)
            {
                e1 = EActionEvent.MouseLeftButtonUp;
            }

            if (actions != null)
            {
                foreach (ServerAction actTmp in actions)
                {
                    if (actTmp.ActionEvent == e1)
                    {
                        rtActions++;
                    }
                }
            }

            return rtActions;
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Returns true only when this call turned the indicator on. It returns false when the
        /// indicator was already on, and also when StarMainPage is null, because the lifted
        /// comparison null == false is false.
        /// </summary>
        private bool SetBusyIndicator(string msgIn)
        {
            if (this.StarMainPage?.GetBusyIndicator() == false)
            {
                this.StarMainPage?.SetBusyIndicator(msgIn, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Forwards the source tag to the page; does nothing when StarMainPage is null.
        /// </summary>
        private void ClearBusyIndicator(string source = "")
        {
            this.StarMainPage?.ClearBusyIndicator(source);
        }

        /// <summary>
        /// Appends one ExcelParameters entry with the object's AllPowerData, its table definition
        /// (null when no Table is set), its name, numeric and text cell arrays and the two flags.
        /// </summary>
        private static void _AddObjectToExcelExportList(bool dynamicExcel, bool openExcel, PresBaseObj obj,
            List<ExcelParameters> parameterList)
        {
            // Only LanravanObjBaseObj objects can be exported. Other types throw.
            var o = obj as LanravanObjBaseObj;
            if (o == null)
            {
                throw new ArgumentNullException("lanravanObj");
            }

            // The live StarObj is found in StarObjectInfoList by the object's Uid; an entry that
            // is not a StarObj gives a null LanravanObj.
            IStarLightLanravanObj iStarLightLanravanObj = (StarMainPage.StarObjectInfoList[o.Uid] as StarObj)?.LanravanObj;
            double[,,] cellArray = LanravanDataPoints.GetCellArrayFromAllPowerData(iStarLightLanravanObj.AllPowerData);
            string[,,] stringCellArray = LanravanDataPoints.GetCellArrayTextFromAllPowerData(iStarLightLanravanObj.AllPowerData);
            parameterList.Add(new ExcelParameters(iStarLightLanravanObj.AllPowerData, iStarLightLanravanObj.Table?.TableDef, obj.Name,
                cellArray, stringCellArray, dynamicExcel, openExcel));
        }

        /// <summary>
        /// Runs the PresObj actions matching filterActionEvent. PresObj must be set, since its
        /// Actions list is read without a check. A missing StarMainPage or ActPage ends the call
        /// before anything runs.
        /// </summary>
        private async Task CallEvents(object sender, string caller, EActionEvent filterActionEvent,
            bool setSyncbaseValue = false, bool isClickFromMouseUp = false)
        {
            Logger.LogDebug($"START StarObj.CallEvents");
            if (rtStarMainPage == null || rtStarMainPage.ActPage == null)
            {
                Logger.Log("RETURN StarObj.CallEvents StarMainPage == null...");
                return;
            }

            int nrActions = 0;

            nrActions = GetNrRelevantActions(PresObj.Actions, filterActionEvent);

            Logger.LogDebug($"StarObj.CallEvents nrActions = {nrActions}");
            if (nrActions > 0)
            {
                // The busy phase is used only when neither a full page build nor a user-triggered
                // build is running, so an event raised during such a build sets neither the flag
                // nor the indicator again.
                bool setAllPowerBusyCanvas = !this.StarMainPage.BuildCompletePageInProgress
                                             && !this.StarMainPage.isBuildingObjectByUser;


                // Syncing happens before CallSaveEvents here and on its own in the else branch, so
                // setSyncbaseValue is honoured whether or not actions exist.
                if (setSyncbaseValue)
                {
                    Logger.LogDebug($"StarObj.CallEvents -> SetObjectSyncBaseValue");
                    SetObjectSyncBaseValue(sender);
                    Logger.LogDebug($"StarObj.CallEvents <- SetObjectSyncBaseValue");
                }

                // Scroll events never mark a user build or show the indicator. For other events
                // isBuildingObjectByUser is set true here and is not reset by this method.
                if (setAllPowerBusyCanvas && filterActionEvent !=
                    EActionEvent.VScroll && filterActionEvent !=
                    EActionEvent.HScroll)
                {
                    this.StarMainPage.isBuildingObjectByUser = true;
                    SetBusyIndicator(caller);
                }

                Logger.LogDebug("StarObj.CallEvents -> CallSaveEvents");
                // CallSaveEvents receives the full action list, not only the matches, together
                // with the count and the busy-phase decision.
                await this.CallSaveEvents(sender, PresObj.Actions, caller, filterActionEvent,
                    nrActions, true, false, false, setAllPowerBusyCanvas);

                Logger.LogDebug("StarObj.CallEvents <- CallSaveEvents");
            }
            else
            {
                if (setSyncbaseValue)
                {
                    Logger.LogDebug($"StarObj.CallEvents -> SetObjectSyncBaseValue");
                    SetObjectSyncBaseValue(sender);
                    Logger.LogDebug($"StarObj.CallEvents <- SetObjectSyncBaseValue");
                }
            }

            Logger.LogDebug($"END StarObj.CallEvents");
        }

        /// <summary>
        /// Same flow as CallOnClickEvent, but the last CallEvents argument marks the call as coming
        /// from a mouse release.
        /// </summary>
        private async Task CallFromMouseUpOnClickEvent(object pmSender, EActionEvent actionType,
            [CallerMemberName] string memberName = "")
        {
            Logger.Log("START StarObj." + memberName);
            try
            {
                // syncCommand is true when any entry of MemberNamesForCallEventListForSync occurs
                // inside the caller's name; an entry "Changed" would match both "SelectionChanged"
                // and "TextChanged".
                var syncCommand = MemberNamesForCallEventListForSync.Any(memberName.Contains);
                await this.CallEvents(pmSender, memberName, actionType, syncCommand, true);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                PresHelper.WriteToDebug(ex, 2809, "CallFromMouseUpOnClickEvent");
            }
            catch (Exception ex)
            {
                PresHelper.WriteToDebug(ex, 2813, "CallFromMouseUpOnClickEvent");
            }

            // This check runs after CallEvents, so it only decides whether the closing debug and
            // log lines are written.
            if (StarMainPage.BlockAllEvents ||
                StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
            {
                return;
            }

            PresHelper.WriteToDebug(2820, "CallFromMouseUpOnClickEvent");
            Logger.Log("END StarObj." + memberName);
        }

        /// <summary>
        /// Shared entry for click-like handlers: logs under the caller's name, which
        /// CallerMemberName supplies, picks base-value syncing by that name and runs CallEvents.
        /// All exceptions are caught and written to debug output, so the async void handlers above
        /// never receive them.
        /// </summary>
        private async Task CallOnClickEvent(object pmSender, EActionEvent actionType, [CallerMemberName] string memberName = "")
        {
            Logger.Log("START StarObj." + memberName);
            try
            {
                var syncCommand = MemberNamesForCallEventListForSync.Any(memberName.Contains);
                await this.CallEvents(pmSender, memberName, actionType, syncCommand);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                PresHelper.WriteToDebug(ex, 2835, "CallOnClickEvent");
            }
            catch (Exception ex)
            {
                PresHelper.WriteToDebug(ex, 2839, "CallOnClickEvent");
            }

            if (StarMainPage.BlockAllEvents ||
                StarMainPage.StarSettings.DesignerMode == EDesignerMode.DesignerMode)
            {
                return;
            }

            PresHelper.WriteToDebug(2846, "CallOnClickEvent");
            Logger.Log("END StarObj." + memberName);
        }
        #endregion Private Methods
    }
}
