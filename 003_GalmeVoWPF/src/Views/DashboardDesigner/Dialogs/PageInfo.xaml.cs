/*
 * Shows the pages loaded in the dashboard designer as a tree of their objects and actions, checks
 * them, and lets the user fix some of the problems found. SetData walks every loaded page and
 * fills the shared methods field with that page class's public methods. It then builds TreeRow
 * nodes (page, object, actions group, action) and collects flagged rows in errRows. The tree grid
 * pulls these rows on demand through RequestCtlTreeItems. The handlers load another page, compile
 * a page script, remove an action or export the tree to CSV. After a load, compile or removal they
 * rebuild everything through SetData, so the tree and the error list show the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.Helpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using CalvoVia.Project;
using CalvoVia.Server;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.TreeGrid;
using Unity;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class PageInfo : UserControl
    {
        private const Visibility visible = Visibility.Visible;

        /// <summary>
        /// Top-level page rows of the tree. Every SetData call clears and refills this list, and
        /// GetTopLevelElements and the CSV export read it.
        /// </summary>
        private readonly List<TreeRow> objList;
        /// <summary>
        /// Project page names that are not loaded yet. SetData recomputes this list and binds it to
        /// CmbUnloaded.
        /// </summary>
        private List<string> unloadedList = new List<string>();
        /// <summary>
        /// Names of pages loaded through CmbUnloaded; within this class the list is only appended
        /// to.
        /// </summary>
        private List<string> loadedPages = new List<string>();
        private StarMainPage starMainPage;

        /// <summary>
        /// Flagged rows in the order SetData finds them: for each page its page row comes first,
        /// then its flagged action rows. The list is bound to CmbMessages and its count is shown in
        /// lbErrors.
        /// </summary>
        private readonly List<TreeRow> errRows;
        /// <summary>
        /// When false, SetData leaves out objects whose actions group is empty. The show-all
        /// checkbox sets this flag.
        /// </summary>
        private bool ShowEmptyObject = true;
        /// <summary>
        /// Public instance methods declared directly by the class of the page SetData is currently
        /// handling. IfExistMethode reads this field, so it must be set before that page's actions
        /// are checked.
        /// </summary>
        private MethodInfo[] methods;
        private readonly IDialogService _dialogService;

        
        private readonly string ObjectText;
        private readonly string PageText;
        private readonly string ActionText;
        private readonly string MethodeText;
        private readonly string NotFoundText;
        private readonly string NotCompiledText;
        private readonly string PageWithoutScript;
        private readonly string ScriptNameIsEmpty;
        private readonly string Sprache;
        private readonly string ClassNameNotFound;
        /// <summary>
        /// Set once an action has been removed, read through HasModifiedPages, and not reset in
        /// this class.
        /// </summary>
        private bool hasModifiedPage;



        /// <summary>
        /// Resolves the dialog service from the static container and caches the localized labels
        /// once, so SetData and the handlers can build captions and messages without repeated
        /// lookups.
        /// </summary>
        public PageInfo()
        {
            InitializeComponent();
            objList = new List<TreeRow>();
            errRows = new List<TreeRow>();
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            ObjectText = "Object".GetLocalized();
            PageText = "Page".GetLocalized();
            ActionText = "Action".GetLocalized();
            MethodeText = "Methode".GetLocalized();
            NotFoundText = "NotFound".GetLocalized();
            NotCompiledText = "NotCompiled".GetLocalized();
            PageWithoutScript = "PageWithoutScript".GetLocalized();
            ScriptNameIsEmpty = "ScriptNameIsEmpty".GetLocalized();
            Sprache = "Language".GetLocalized();
            ClassNameNotFound = "ClassNameNotFound".GetLocalized();
        }

        /// <summary>
        /// Decides whether a page's compiled class is usable. Layout pages always pass. For other
        /// pages the class name is "Page" plus the page name, run through CleanVbName and looked up
        /// in the assembly of PageApplicationVBType; a page "Orders" is looked up under the cleaned
        /// form of "PageOrders". The result is true only when that type exists, an instance is
        /// present and the initiated flag is set. A failing lookup or a missing VB type gives
        /// false.
        /// </summary>
        private bool CheckPageClassName(StarMainPage _starMainPage, StarPage spage)
        {
            if (StarPageHelper.IsLayoutPage(spage.PageName.Text))
                return true;

            var pageClassName = "Page" + spage.PageName.Text;
            pageClassName = _starMainPage.CleanVbName(pageClassName);
            if (spage.PageApplicationVBType != null)
            {
                Type? pageType = null;
                try
                {
                    pageType = spage.PageApplicationVBType.Assembly.GetType(pageClassName);
                }
                catch
                {
                    return false;
                }

                if (pageType != null && spage.PageApplicationVBInstance != null && spage.PageApplicationVBVInitiated) return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the overview from the pages loaded in the main page: one row per page, below it
        /// one row per object with its actions (menus list their menu actions). Pages without a
        /// compiled page class and calls of page methods that do not exist are flagged and listed
        /// in the message combo box; pages of the project that are not loaded yet are offered in
        /// the unloaded combo box. With "show all" off, objects without actions are left out.
        /// </summary>
        public void SetData(StarMainPage _starMainPage)
        {
            starMainPage = _starMainPage;
            objList.Clear();
            errRows.Clear();

            // Each loaded page becomes one level-0 row. Its methods are read first because both
            // the server actions and the menu actions below are checked against them.
            foreach (StarPage spage in starMainPage)
            {
                string pageName = spage.PageName.Text;
                try
                {
                    // DeclaredOnly keeps inherited methods out, so only methods written in the
                    // page class itself count as existing. A missing type or a reflection failure
                    // leaves an empty array, and then every called method counts as not found.
                    methods = spage.PageApplicationVBType?.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) ?? Array.Empty<MethodInfo>();
                }
                catch
                {
                    methods = Array.Empty<MethodInfo>();
                }

                var pageRow = new TreeRow(0) { Caption = $"{PageText} {pageName}", Page = pageName, Children = new List<TreeRow>() };
                // A page that fails the class check is marked compilable, which is what enables
                // the compile button for it. The short text separates a page without any script
                // from a script whose class was not found or not compiled.
                if (!CheckPageClassName(starMainPage, spage))
                {
                    pageRow.HasError = true;
                    pageRow.CanCompile = true;
                    pageRow.ShortText = spage.PresPage.PageScriptPlus == null || string.IsNullOrEmpty(spage.PresPage.PageScriptPlus.Script)
                        ? PageWithoutScript
                        : $"{ClassNameNotFound} / {NotCompiledText}";
                    pageRow.ErrorText = $"{PageText} [{pageName}] {pageRow.ShortText}";
                    errRows.Add(pageRow);
                }

                foreach (IStarObj sobj in spage)
                {
                    // Level-1 row for an object. Menus take their rows from their menu groups;
                    // every other object takes them from its server action list.
                    var objRow = new TreeRow(1) { Caption = $"{ObjectText} {sobj.PresObj.Name}", Page = pageName, Object = sobj.PresObj.Name };
                    if (sobj.PresObj is MenuBaseObj menu)
                    {
                        objRow.Children = AddActionsFromMenu(spage, menu, pageName);
                    }
                    else
                    {
                        // Level-2 group node holding the level-3 action rows. It is created even
                        // when the object has no actions.
                        var actionsGroup = new TreeRow(2) { Caption = "Actions".GetLocalized(), Children = new List<TreeRow>() };
                        foreach (ServerAction action in sobj.PresObj.Actions)
                        {
                            // Page, Object and Uid let BtnRemoveAction_Click find this action
                            // again, and Action2Remove enables the remove button for this row.
                            var actionRow = new TreeRow(3)
                            {
                                Caption = action.ToString(),
                                Page = pageName,
                                Object = sobj.PresObj.Name,
                                Uid = action.UiD,
                                Action2Remove = true
                            };
                            // Only JavaScript-function calls are checked. Their target in
                            // Parameter1 must match a page class method by exact name.
                            if (action.ActionType == EActionType.CallJavaScriptFunction && !IfExistMethode(action.Parameter1))
                            {
                                actionRow.HasError = true;
                                actionRow.ShortText = $"{MethodeText} [{action.Parameter1}] {NotFoundText}";
                                actionRow.ErrorText = $"{PageText} [{pageName}] {ObjectText} [{sobj.PresObj.Name}] {ActionText} [{CalvoVia.Functions.EnumUtils.FirstName(action.ActionType)}] {actionRow.ShortText}";
                                errRows.Add(actionRow);
                            }
                            actionsGroup.Children.Add(actionRow);
                        }
                        objRow.Children = new List<TreeRow> { actionsGroup };
                    }

                    // An object counts as having actions when any of its group rows has children.
                    // An object with an empty Actions list gets one empty group, so it is hidden
                    // when ShowEmptyObject is false.
                    bool hasActions = objRow.Children.Any(x => x.Children?.Count > 0);
                    if (ShowEmptyObject || hasActions)
                    {
                        pageRow.Children.Add(objRow);
                    }
                }

                objList.Add(pageRow);
            }

            // Pages marked for delete are not offered; loaded pages are not offered again.
            var loaded = starMainPage.Select(x => x.PageName.Text).ToList();
            // Names are compared as exact strings against the page names the main page currently
            // holds.
            unloadedList = starMainPage.PresProject.PageNames.Where(x => !loaded.Contains(x)).ToList();
            // A new list is bound on every run, and the panel is collapsed once every project page
            // is loaded.
            CmbUnloaded.ItemsSource = null;
            CmbUnloaded.ItemsSource = unloadedList;
            spUnloaded.Visibility = unloadedList.Count > 0 ? visible : Visibility.Collapsed;

            lbErrors.Content = $"{errRows.Count}";
            // errRows is the same list instance on every run, so the source is set to null first
            // to make the combo pick up the refilled contents.
            CmbMessages.ItemsSource = null;
            CmbMessages.ItemsSource = errRows;
            spErrors.Visibility = errRows.Count > 0 ? visible : Visibility.Collapsed;

            tbTitle.Text = $"{PageText}: {loaded.Count}";
            // Each handler is removed before it is added, so repeated SetData calls keep a single
            // subscription.
            ctlTreeGrid.RequestTreeItems -= RequestCtlTreeItems;
            ctlTreeGrid.RequestTreeItems += RequestCtlTreeItems;
            ctlTreeGrid.SelectionChanged -= CtlTreeGrid_SelectionChanged;
            ctlTreeGrid.SelectionChanged += CtlTreeGrid_SelectionChanged;
            // objList is reused as well, so the grid is unbound and rebound to rebuild the tree.
            ctlTreeGrid.ItemsSource = null;
            ctlTreeGrid.ItemsSource = objList;
        }

        public bool HasModifiedPages()
        {
            return hasModifiedPage;
        }
        
        /// <summary>
        /// Builds the single actions group for a menu object, with one level-3 row for each item of
        /// every menu group. Page-opening items are checked against the project's pages and VB
        /// calls against the current page's methods; other items only get a caption. These rows
        /// carry no page, object or uid and leave Action2Remove false, so they cannot be removed
        /// from here.
        /// </summary>
        private List<TreeRow> AddActionsFromMenu(StarPage starPage, MenuBaseObj obj, string pageName)
        {
            var returnList = new List<TreeRow>();
            var actionsGroup = new TreeRow(2) {Caption = "Actions".GetLocalized()};
            actionsGroup.Children = new List<TreeRow>();
            foreach (var modelItem in obj.Groups)
            {
                foreach (var child in modelItem.Items)
                {
                    var newChild = new TreeRow(3);
                    if (child.MenuAction == EMenuAction.OpenPage ||
                        child.MenuAction == EMenuAction.ToggleToPage)
                    {
                        // Empty targets and targets starting with '$' are not checked. Any other
                        // target must match a project page that is not marked for delete; a target
                        // "Report" with no such page flags the row.
                        if (!string.IsNullOrEmpty(child.StringParameter) && child.StringParameter[0] != '$')
                        {
                            if (starMainPage.PresProject.PageContents.Where(x => x.PageName == child.StringParameter && !x.MarkedForDelete).Count() == 0)
                            {
                                newChild.HasError = true;
                                newChild.ShortText = $"{PageText} [{child.StringParameter}] {NotFoundText}";
                                newChild.ErrorText = $"{PageText} [{pageName}] Menu [{modelItem.Caption}] {ActionText} [{CalvoVia.Functions.EnumUtils.FirstName(child.MenuAction)}] {newChild.ShortText}";
                                errRows.Add(newChild);
                            }
                        }

                        newChild.Caption = $"{modelItem.Caption} -> {CalvoVia.Functions.EnumUtils.FirstName(child.MenuAction)} -> [{PageText}] {child.StringParameter}";
                    }
                    else if (child.MenuAction == EMenuAction.CallVB)
                    {
                        // An empty function name is replaced by a localized placeholder in
                        // parentheses, which is then looked up and shown like a real name.
                        var methodName = !string.IsNullOrEmpty(child.VbFunctionName) ? child.VbFunctionName : "(" + "ScriptNameIsEmpty".GetLocalized() + ")";
                        if (!IfExistMethode(methodName))
                        {
                            newChild.HasError = true;
                            newChild.ShortText = $"{MethodeText} [{methodName}] {NotFoundText}";
                            newChild.ErrorText = $"{PageText} [{pageName}] Menu [{modelItem.Caption}] {ActionText} [{CalvoVia.Functions.EnumUtils.FirstName(child.MenuAction)}] {newChild.ShortText}";
                            errRows.Add(newChild);
                        }

                        newChild.Caption = $"{modelItem.Caption} -> {CalvoVia.Functions.EnumUtils.FirstName(child.MenuAction)} -> [VB] {methodName}";
                    }
                    else
                    {
                        // Other menu actions are captioned with the item's own caption, while the
                        // branches above use the group caption.
                        newChild.Caption = $"{child.Caption} -> {CalvoVia.Functions.EnumUtils.FirstName(child.MenuAction)}";
                    }

                    actionsGroup.Children.Add(newChild);
                }
            }

            returnList.Add(actionsGroup);
            return returnList;
        }
        /// <summary>
        /// Compares names ordinally and case-sensitively against the methods field. Any overload
        /// with that name counts, and an empty array gives false.
        /// </summary>
        private bool IfExistMethode(string name)
        {
            foreach (var methodInfo in methods)
            {
                if (methodInfo.Name == name)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// The tree grid asks for children on demand. A null parent means the root level; otherwise
        /// the row's own Children are returned.
        /// </summary>
        private void RequestCtlTreeItems(object pmSender, TreeGridRequestTreeItemsEventArgs pmArgs)
        {
            if (pmArgs.ParentItem == null)
            {
                pmArgs.ChildItems = GetTopLevelElements();
                return;
            }

            pmArgs.ChildItems = GetChildren(pmArgs.ParentItem as TreeRow);
        }

        /// <summary>
        /// Every row in objList is a level-0 page row, so all page rows are returned.
        /// </summary>
        private List<TreeRow> GetTopLevelElements()
        {
            var toplevelList = new List<TreeRow>();
            for (int i = 0; i < objList.Count; i++)
            {
                var ctreerow = objList[i];
                if (ctreerow.Level >= 0)
                    toplevelList.Add(ctreerow);
            }

            return toplevelList;
        }

        /// <summary>
        /// Scrolls the selected row and the three rows below it into view, so the row appears with
        /// some of what follows it. Any exception from scrolling is swallowed.
        /// </summary>
        private void ScrollToIndex()
        {
            if (ctlTreeGrid.SelectedIndex < 0) return;

            try
            {
                ctlTreeGrid.ScrollInView(new RowColumnIndex(ctlTreeGrid.SelectedIndex, 0));
                ctlTreeGrid.ScrollInView(new RowColumnIndex(ctlTreeGrid.SelectedIndex + 1, 0));
                ctlTreeGrid.ScrollInView(new RowColumnIndex(ctlTreeGrid.SelectedIndex + 2, 0));
                ctlTreeGrid.ScrollInView(new RowColumnIndex(ctlTreeGrid.SelectedIndex + 3, 0));
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Rows whose Children stay null, such as action rows, give an empty list instead of null.
        /// </summary>
        private List<TreeRow> GetChildren(TreeRow? pmItem)
        {
            if (pmItem == null) return new List<TreeRow>();
            if (pmItem.Children != null) return pmItem.Children;
            return new List<TreeRow>();
        }

        /// <summary>
        /// To jump to a flagged row, all nodes are expanded first so that the row, which can sit up
        /// to three levels deep, is in the grid before it is selected and scrolled to.
        /// </summary>
        private void CmbMessages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selComboBox = sender as ComboBox;
            var selTreeItem = selComboBox.SelectedItem as TreeRow;
            if (selTreeItem != null)
            {
                ctlTreeGrid.AutoExpandMode = AutoExpandMode.AllNodesExpanded;
                ctlTreeGrid.ExpandAllNodes();
                ctlTreeGrid.SelectedItems.Clear();
                ctlTreeGrid.SelectedItem = selTreeItem;
                ctlTreeGrid.FindName(selTreeItem.Caption);
                ScrollToIndex();
            }
        }

        /// <summary>
        /// Loads the chosen project page into the main page. If collaboration is on in the general
        /// settings and for the project, and the current page has collaboration changes, the user
        /// is asked first. Yes saves, releases the current page's check-out and checks out the new
        /// page before loading. A failure resets the busy indicators, shows the message and drops
        /// the page from unloadedList; success records it and rebuilds through SetData.
        /// </summary>
        private async void CmbUnloaded_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selComboBox = sender as ComboBox;
            object? selectedValue = selComboBox.SelectedValue;
            // The pattern test also skips the null selection that occurs when SetData resets the
            // item source.
            if (selectedValue is string loadPage)
            {
                PgbLoadPage.Visibility = visible;
                PgbLoadPage.IsIndeterminate = true;
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    if (DashboardDesignerHelper.CollaborationIsEnabledInGenSettings() && starMainPage.PresProject.AllowProjectCollaboration && starMainPage.ActPage.PresPage.ChangedForCollaboration)
                    {
                        
                        DashboardDesignerHelper.CheckIfKilled();
                        var messageBoxPar = new DialogPar
                        {
                            Content = "Do you want to save the changes of the project?",
                            IsLocalized = false,
                            DialogType = DialogType.MessageBoxYesNo,
                            DialogIcon = DialogIcon.Information,
                            CanResize = false,
                            CanMaximize = false,
                            Width = 500
                        };

                        // The dialog task is waited on synchronously, so the handler blocks here
                        // until the user answers.
                        if (_dialogService.ShowDialogWithResultAsync(messageBoxPar).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
                        {
                            IDispatcherHelperBasic uiDisp = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
                            // Saving, releasing the current check-out and checking out the new
                            // page are each run through the dispatcher helper, in this order.
                            uiDisp.Run(() => { DashboardDesignerHelper.Save(false, true); });
                            uiDisp.Run(() => { DashboardDesignerHelper.ClearCheckOutPage(starMainPage.ActPage.PresPage.PageName.Text); });
                            uiDisp.Run(() => { DashboardDesignerHelper.CheckOutPage(loadPage); });
                        }

                       await starMainPage.SetPageNoAnimation(loadPage);
                    }
                    else
                        await starMainPage.SetPageNoAnimation(loadPage);
                }
                catch (Exception ex)
                {
                    Mouse.OverrideCursor = null;
                    PgbLoadPage.Visibility = Visibility.Hidden;
                    PgbLoadPage.IsIndeterminate = false;
                    var messageBoxPar = new DialogPar
                    {
                        Content = ex.Message,
                        DialogType = DialogType.MessageBoxOK,
                        DialogIcon = DialogIcon.Error,
                        Height = 300,
                        Width = 500,
                        CanDownSize = false
                    };
                    // The error dialog is started but not awaited, and the method returns before
                    // SetData, so the tree is not rebuilt.
                    _dialogService.ShowDialogWithResultAsync(messageBoxPar);
                    // The combo is bound to a plain list, so it is not notified of this removal.
                    unloadedList.Remove(loadPage);
                    return;
                }

                loadedPages.Add(loadPage);
                // Rebuilding recomputes the tree and the unloaded list from the pages the main
                // page now holds.
                SetData(starMainPage);
                Mouse.OverrideCursor = null;
                PgbLoadPage.Visibility = Visibility.Hidden;
                PgbLoadPage.IsIndeterminate = false;
            }
        }

        /// <summary>
        /// Exports the tree as semicolon-separated lines, one for each action row: page caption,
        /// object caption, group caption, action caption, and then the short error text or "o.k.".
        /// Pages or objects without actions write no line, and page-level errors are not written.
        /// </summary>
        private void BtnSaveAllToTxt_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog();
            dlg.Filter = ".csv Files (*.csv)|*.csv";

            // Show save file dialog box
            var result = dlg.ShowDialog();
            // GetValueOrDefault treats a cancelled or closed dialog (false or null) as no export.
            if (result.GetValueOrDefault())
            {
                var consoleText = new System.Text.StringBuilder();
                foreach (var level1 in objList)
                {
                    var objectCaption = level1.Caption;
                    foreach (var level2 in level1.Children)
                    {
                        var menu24 = level2.Caption;
                        foreach (var level3 in level2.Children)
                        {
                            var menu = level3.Caption;
                            foreach (var level4 in level3.Children)
                            {
                                var action = level4.Caption;
                                var text = $"{objectCaption};{menu24};{menu};{action}";
                                if (level4.HasError)
                                    text += $";{level4.ShortText}";
                                else
                                    text += $"; o.k.";
                                consoleText.AppendLine(text);
                            }
                        }
                    }
                }

                // try to create
                try
                {
                    // A write failure is reported in an error dialog, which is not awaited.
                    System.IO.File.WriteAllText(dlg.FileName, consoleText.ToString());
                }
                catch (Exception ex)
                {
                    _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = ex.Message,
                        DialogType = DialogType.MessageBoxOK,
                        DialogIcon = DialogIcon.Error,
                        CanMaximize = false,
                        CanResize = false
                    });
                }
            }
        }

        /// <summary>
        /// Removes the selected server action after confirmation. The row's Page, Object and Uid
        /// find the page, object and action by exact match. Page, object, group and menu rows lack
        /// these values and match nothing.
        /// </summary>
        private void BtnRemoveAction_Click(object sender, RoutedEventArgs e)
        {
            var removedIt = false;
            var trRow = ctlTreeGrid.SelectedItem as TreeRow;
            if (trRow != null)
            {
                foreach (var spage in starMainPage)
                {
                    if (spage.PageName.Text.Equals(trRow.Page))
                    {
                        foreach (var sobj in spage)
                        {
                            if (sobj.PresObj.Name.Equals(trRow.Object))
                            {
                                foreach (var action in sobj.PresObj.Actions)
                                {
                                    if (action.UiD.Equals(trRow.Uid))
                                    {
                                        var delMessage = string.Format("DeleteAction".GetLocalized(), CalvoVia.Functions.EnumUtils.FirstName(action.ActionType));
                                        var messageBoxPar = new DialogPar
                                        {
                                            Content = delMessage,
                                            Title = $"{CalvoVia.Functions.EnumUtils.FirstName(sobj.PresObj.ObjectType)}: {sobj.PresObj.Name}",
                                            DialogType = DialogType.MessageBoxYesNo,
                                            CanMaximize = false,
                                            CanResize = false,
                                            IsOkButtonDefault = true,
                                            Height = 250
                                        };
                                        // Any answer but Yes stops the search in this object's
                                        // actions and changes nothing.
                                        if (_dialogService.ShowDialogWithResultAsync(messageBoxPar).ConfigureAwait(true).GetAwaiter().GetResult() != DialogResult.Yes) break;
                                        // The loop breaks right after the removal, so enumeration
                                        // of Actions does not go on over the changed collection.
                                        // hasModifiedPage lets callers see through
                                        // HasModifiedPages that a page changed.
                                        sobj.PresObj.Actions.Remove(action);
                                        removedIt = true;
                                        hasModifiedPage = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // The tree is rebuilt only when something was removed.
                if (removedIt)
                    SetData(starMainPage);
            }
        }

        /// <summary>
        /// Compiles the script of the selected row's page; the compile button is enabled only for
        /// flagged page rows. A page without a script object first gets one built from the page by
        /// ScriptHelper. After compiling, the page objects' VB script is initialised, and SetData
        /// runs in every case so the class check is repeated.
        /// </summary>
        private async void BtnCompile_Click(object sender, RoutedEventArgs e)
        {
            PgbLoadPage.Visibility = visible;
            PgbLoadPage.IsIndeterminate = true;
            Mouse.OverrideCursor = Cursors.Wait;

            // The busy indicators are shown before the row lookup and cleared after SetData, even
            // when no row is selected.
            var trRow = ctlTreeGrid.SelectedItem as TreeRow;
            if (trRow != null)
            {
                StarPage? aktPage = null;
                foreach (var spage in starMainPage)
                {
                    if (spage.PageName.Text.Equals(trRow.Page))
                    {
                        aktPage = spage;
                        break;
                    }
                }

                if (aktPage != null)
                {
                    if (aktPage.PresPage.PageScriptPlus == null)
                    {
                        aktPage.PresPage.PageScriptPlus = new PageScript()
                        {
                            Script = ScriptHelper.GetPageScript(aktPage)
                        };
                    }

                    await starMainPage.CallCompileAssembly(true, aktPage.PresPage.PageScriptPlus.Script, true, trRow.Page, null);

                    starMainPage.BuildScripts.InitPageObjectsVBScript(aktPage);
                }
            }

            SetData(starMainPage);
            Mouse.OverrideCursor = null;
            PgbLoadPage.Visibility = Visibility.Hidden;
            PgbLoadPage.IsIndeterminate = false;
        }

        private void CtlTreeGrid_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            // Both buttons are disabled first and then enabled only by the selected row's flags:
            // remove for server action rows, compile for page rows that failed the class check.
            BtnRemoveAction.IsEnabled = BtnCompile.IsEnabled = false;
            var trRow = ctlTreeGrid.SelectedItem as TreeRow;
            if (trRow != null)
            {
                if (trRow.Action2Remove)
                    BtnRemoveAction.IsEnabled = true;
                if (trRow.CanCompile)
                    BtnCompile.IsEnabled = true;
            }
        }

        /// <summary>
        /// starMainPage stays null until SetData has run, so before that the toggle only stores the
        /// flag.
        /// </summary>
        private void cbShowAll_Checked(object sender, RoutedEventArgs e)
        {
            ShowEmptyObject = true;
            if (starMainPage != null) SetData(starMainPage);
        }

        private void cbShowAll_Unchecked(object sender, RoutedEventArgs e)
        {
            ShowEmptyObject = false;
            if (starMainPage != null) SetData(starMainPage);
        }

        /// <summary>
        /// One node of the tree, by Level: 0 page, 1 object, 2 actions group, 3 action. Page,
        /// Object and Uid locate the model item for removal. ErrorText is the full message
        /// including page and object, and ShortText is the part written to the CSV.
        /// </summary>
        public class TreeRow
        {
            public int Level { get; }
            public string Caption { get; set; }
            public string ErrorText { get; set; }
            public string ShortText { get; set; }
            public bool HasError { get; set; }
            public bool CanCompile { get; set; }
            public bool Action2Remove { get; set; }
            public string Page { get; set; }
            public string Object { get; set; }
            public string Uid { get; set; }
            /// <summary>
            /// Null for action rows; GetChildren turns null into an empty list.
            /// </summary>
            public List<TreeRow>? Children { get; set; }

            public TreeRow(int _level)
            {
                Level = _level;
                HasError = false;
            }
        }
    }
}
