/*
 * Manages a set of document tabs hosted in a Syncfusion DockingManager next to a themes panel, and
 * keeps the status bars and saved session in step with them. Each tab is a ContentControl whose
 * Tag holds a key built as theme caption, separator and resource ID, and whose Content is usually
 * a DocumentViewControl. GetDocumentContainer opens a document: it reuses a matching tab, recycles
 * one when MaxDocs is reached, or creates a new one. DockingManager events are routed to handlers
 * that confirm unsaved changes before tabs close and dispose documents that float away. The key of
 * the active tab, kept in _activeDocumentName, drives the save, reload, refresh and blur actions.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.AdHocStatusBar;
using SolriNia.WPF.Document;
using SolriNia.WPF.Result;
using SolriNia.WPF.Table;
using SolriNia.WPF.Theme;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Unity;

namespace SolriNia.WPF.Helpers
{
    /// <summary>
    /// Owns the DockingManager event subscriptions made in the constructor; Dispose releases part
    /// of them along with the two command bars.
    /// </summary>
    public class AdhocPageMdiController : IAdhocPageMdiController, IDisposable
    {
        /// <summary>
        /// Splits a document key into theme caption and resource ID; CreateDocumentKey,
        /// IsValidDocumentKey, the key getters and the activation handler all use it, so changing
        /// it changes the format of persisted keys.
        /// </summary>
        public static char ThemeCaptionThemeItemResourceIdSeparator = ';';
        private string guid;
        #region -- member variables --
        private readonly DockingManager rtDockingManager;
        private readonly UIElement rtAdhocPage;
        private readonly AdHocStatusBarControl rtAdhocPageCommandBar;
        private readonly AdHocBottomStatusBarControl rtAdhocBottomPageCommandBar;
        private readonly DocumentActivated rtDocumentActivated;
        private readonly TabClosedEventHandler rtDocumentClosedEventHandler;
        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcher;
        private bool rtDisposed;
        /// <summary>
        /// NaN means the themes panel counts as not expanded; ThemesExpanded turns true only once
        /// this holds a real number.
        /// </summary>
        private double rtDesiredNonExpandedSize = double.NaN;
        /// <summary>
        /// Width of the themes panel before ExpandThemePanelMinWidth widened it; NaN when there is
        /// nothing to restore.
        /// </summary>
        private double rtSavedWidth = double.NaN;
        /// <summary>
        /// Key of the active tab, compared against ContentControl.Tag by GetSelectedDocumentControl
        /// and GetSelectedDocumentContainerName; an empty value means no document is selected.
        /// </summary>
        private string _activeDocumentName = "";
        /// <summary>
        /// Wraps a zero pointer and is only released in Dispose(bool).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        #endregion
        #region -- internal interface --
        /// <summary>
        /// Services come from the static Unity container, so both must be registered before a
        /// controller is built. Every handler is attached here and stays attached for the
        /// DockingManager's lifetime.
        /// </summary>
        public AdhocPageMdiController(DockingManager pmDockingManager, TabClosedEventHandler pmDocumentClosedEventHandler, DocumentActivated pmDocumentActivated,
                                        UIElement pmAdhocPage, AdHocStatusBarControl pmCommandBar, AdHocBottomStatusBarControl pmBottomCommandBar,
                                        int pmMaxDocs, bool showCloseButton)
        {
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            MaxDocs = pmMaxDocs;
            rtAdhocPage = pmAdhocPage;
            rtAdhocPageCommandBar = pmCommandBar;
            rtAdhocBottomPageCommandBar = pmBottomCommandBar;
            rtDockingManager = pmDockingManager;
            rtDocumentClosedEventHandler = pmDocumentClosedEventHandler;
            rtDocumentActivated = pmDocumentActivated;
            rtDockingManager.TabClosed += DocumentContainerDocumentTabClosed;
            rtDockingManager.CloseButtonClick += RtDockingManager_CloseButtonClick;
            rtDockingManager.CloseAllTabs += RtDockingManager_CloseAllTabs;
            rtDockingManager.CloseOtherTabs += RtDockingManager_CloseOtherTabs;
            rtDockingManager.DockStateChanging += DockingManagerDockStateChanging;
            rtDockingManager.DockStateChanged += RtDockingManager_DockStateChanged;
            rtDockingManager.ActiveWindowChanged += DockingManagerActiveWindowChanged;
            // When showCloseButton is false, tabs show their close button only while the mouse is
            // over them, not constantly.
            if (!showCloseButton)
            {
                rtDockingManager.DocumentCloseButtonType = CloseButtonType.IndividualOnMouseOver;
            }
            rtDockingManager.Loaded += RtDockingManager_Loaded;
            rtDockingManager.Unloaded += RtDockingManagerOnUnloaded;
        }
        /// <summary>
        /// While NetworkHelpers.ReconnectedRDP is set, Unloaded is marked handled so other
        /// listeners on the route do not react to it.
        /// </summary>
        private void RtDockingManagerOnUnloaded(object sender, RoutedEventArgs e)
        {
            if (NetworkHelpers.ReconnectedRDP)
            {
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// Swallows the Loaded event that follows a reconnect, then clears the flag so later Loaded
        /// events pass through normally.
        /// </summary>
        private void RtDockingManager_Loaded(object sender, RoutedEventArgs e)
        {
            if (NetworkHelpers.ReconnectedRDP)
            {
                e.Handled = true;
                NetworkHelpers.ReconnectedRDP = false;
                return;
            }
        }
        /// <summary>
        /// Decides whether "close other tabs" may go ahead. The active tab is kept open, so its own
        /// unsaved changes are left out of the count shown to the user. If the active tab is the
        /// only unsaved one, the close goes ahead without a prompt.
        /// </summary>
        private void RtDockingManager_CloseOtherTabs(object sender, CloseTabEventArgs e)
        {
            // With no unsaved documents the event is left untouched and all other tabs close.
            if (this.UnsavedDocuments > 0)
            {
                bool docIsUnsaved = false;
                if (sender is DockingManager docking)
                {

                    if (docking.ActiveWindow is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Content is DocumentViewControl docControl)

                        {
                            // A tab counts as unsaved when it has pending send-data changes, or
                            // when it has unsaved changes that can actually be saved in the
                            // current context.
                            if (docControl.UnsavedChangesSendData && docControl.UnsavedChanges)
                            {
                                docIsUnsaved = true;
                            }
                            // Saving is possible only when a document allows it and the view is
                            // not opened from the runtime, unless ad hoc was launched from the
                            // dashboard designer.
                            bool lcIsSaveDocumentPossible = IsSaveDocumentPossible && (!GeneralControlsHelper.DocumentViewedFromRuntime || NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner);

                            if (docControl.UnsavedChanges && lcIsSaveDocumentPossible)
                            {
                                docIsUnsaved = true;
                            }

                            if (docIsUnsaved && (this.UnsavedDocuments == 1))
                            {
                                e.Cancel = false; //close without popup
                                return;
                            }
                            // Example: 3 unsaved documents with the active one among them gives a
                            // prompt for 2; if the active one is clean, the prompt shows all 3.
                            var lcNumberOfChangedDocuments = docIsUnsaved ? this.UnsavedDocuments - 1 : this.UnsavedDocuments;
                            var localizedString = string.Format(ResourceExtensions.GetLocalized("P0P1PleaseSaveOrDiscard"), lcNumberOfChangedDocuments, ResourceExtensions.GetLocalized("UnsavedDocuments"));

                            // Blocks on .Result until the dialog returns, so e.Cancel is set
                            // before the DockingManager reads it.
                            var lcResult = _dialogService.ShowContentDialogWithResultAsync(localizedString, ResourceExtensions.GetLocalized("CloseConfirmation"),
                                ResourceExtensions.GetLocalized("DiscardAllChangesNow"), ResourceExtensions.GetLocalized("CheckChanges"), width: 620, height: 200).Result;
                            // Cancel maps to the "check changes" button and keeps every tab open;
                            // the discard choice lets the close proceed.
                            if (lcResult == DialogResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks once for all unsaved documents before every tab closes; a Cancel answer ("check
        /// changes") sets e.Cancel.
        /// </summary>
        private async void RtDockingManager_CloseAllTabs(object sender, CloseTabEventArgs e)
        {
            if (this.UnsavedDocuments > 0)
            {

                var localizedString = string.Format(ResourceExtensions.GetLocalized("P0P1PleaseSaveOrDiscard"), this.UnsavedDocuments, ResourceExtensions.GetLocalized("UnsavedDocuments"));

                // The handler is async void, so the DockingManager has resumed by the time
                // e.Cancel is assigned after this await.
                var lcResult = await _dialogService.ShowContentDialogWithResultAsync(localizedString, ResourceExtensions.GetLocalized("CloseConfirmation"),
                    ResourceExtensions.GetLocalized("DiscardAllChangesNow"), ResourceExtensions.GetLocalized("CheckChanges"), width: 620, height: 200);
                if (lcResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }

            }
        }

        /// <summary>
        /// Handles a single tab's close button. It flushes pending send-data changes, asks about
        /// unsaved edits, then removes the tab, persists the remaining open keys and disposes the
        /// document.
        /// </summary>
        private async void RtDockingManager_CloseButtonClick(object sender, CloseButtonEventArgs e)
        {
            var lcContainer = e.TargetItem;
            if (lcContainer is ContentControl lcContentControl)
            {
                if (lcContentControl.Content is DocumentViewControl lcDocumentViewControl)
                {
                    // Marks the document as closing before any awaits, so its own code can tell a
                    // closing view from an active one.
                    lcDocumentViewControl.IsInClosing = true;
                    if (sender is DockingManager docking)
                    {
                        if (lcDocumentViewControl.UnsavedChangesSendData) // eg.Send data to db
                        {
                            if (lcDocumentViewControl.CtlResult.Content is ResultViewControl resultViewControl)
                            {
                                if (resultViewControl.ContentViewControl is TableViewControl tableViewControl)
                                {
                                    // e.Cancel stays true while the table pushes its pending data,
                                    // and is reset to false once the refresh completes.
                                    e.Cancel = true;
                                    await tableViewControl.RefreshFromAdhoc(false);
                                    e.Cancel = false;
                                }
                            }
                        }
                        bool lcIsSaveDocumentPossible = IsSaveDocumentPossible && (!GeneralControlsHelper.DocumentViewedFromRuntime || NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner);
                        if (lcDocumentViewControl.UnsavedChanges && lcIsSaveDocumentPossible) // changed but not saved
                        {
                            // The answer maps as OK = discard, Cancel = check changes, and any
                            // other result = the Save button.
                            var lcResult = ShowDiscardAllOpenChanges(UnsavedDocuments, "ExitApplication");

                            if (lcResult != DialogResult.OK && lcResult != DialogResult.Cancel) // Save
                            {
                                // Save is started without being awaited; the tab is removed right
                                // after the save has started.
                                _ = lcDocumentViewControl.ToolBar.RunBtnSave();
                            }
                            else if (lcResult == DialogResult.Cancel) // Cancel
                            {
                                e.Cancel = true;
                                return;
                            }
                        } // if (lcDocumentViewControl.UnsavedChanges ...)
                        // A floating window is no longer among Children, so removal is
                        // conditional.
                        if (docking.Children.Contains(lcContentControl)) // can be false if the window was floating
                            docking.Children.Remove(lcContentControl);
                        // Reads the stored ad hoc configuration so the open-tab list can be
                        // rewritten after the tab has been removed.
                        var lcAdhocConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
                        var lcConfig = lcAdhocConfigService.Read(false);
                        // The persisted list is built after removal so the closed tab is not saved
                        // as open. A document shown from the runtime keeps the stored session list.
                        if (!GeneralControlsHelper.DocumentViewedFromRuntime)
                        {
                            lcConfig.OpenDocs = GetOpenDocumentKeys();
                            lcAdhocConfigService.Write(lcConfig);
                        }
                        // Disposal comes last, after the tab is out of the DockingManager and the
                        // config no longer lists its key.
                        lcDocumentViewControl?.Dispose();    // Event handling for DisposeClosingDocument -> ResultViewControl
                    }
                } // if (lcContainer is DocumentViewControl... 
            } // if (lcContainer is ContentControl.. 
        }
        /// <summary>
        /// Shows a three-button dialog and blocks on the UI thread until it returns. The caller
        /// maps the answer: OK discards, Cancel means check changes, any other value means save.
        /// Neither parameter is used in the dialog content.
        /// </summary>
        internal DialogResult ShowDiscardAllOpenChanges(int pmUnsavedDocuments, string pmAction)
        {
            return _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = string.Format(ResourceExtensions.GetLocalized("P0PleaseSaveOrDiscard"), ResourceExtensions.GetLocalized("OpenChanges")),
                IsLocalized = true,
                PrimaryButtonText = ResourceExtensions.GetLocalized("DiscardChanges"), //PrimaryButton OK 
                SecondaryButtonText = ResourceExtensions.GetLocalized("Save"),
                CancelButtonText = ResourceExtensions.GetLocalized("CheckChanges"),
                DialogIcon = DialogIcon.Question,
                Width = 800
            }).ConfigureAwait(true).GetAwaiter().GetResult();
        }

        /// <summary>
        /// True once rtDesiredNonExpandedSize holds a number; while it is NaN, the expand and
        /// restore methods act on the panel width.
        /// </summary>
        public bool ThemesExpanded
        {
            get
            {
                return !double.IsNaN(rtDesiredNonExpandedSize);
            }
        }
        /// <summary>
        /// Upper bound on document tabs used by GetDocumentContainer before it starts recycling
        /// tabs.
        /// </summary>
        public int MaxDocs { get; set; }
        /// <summary>
        /// Builds a document key; for example, caption "Sales" and resource "R12" give "Sales;R12".
        /// A caption that itself contains the separator yields a key with more than two parts,
        /// which IsValidDocumentKey rejects.
        /// </summary>
        public static string CreateDocumentKey(string pmLanravanTheme, string pmResourceID)
        {
            return string.Format("{0}{1}{2}", pmLanravanTheme, ThemeCaptionThemeItemResourceIdSeparator, pmResourceID);
        }
        /// <summary>
        /// Counts documents flagged UnsavedChanges, walking the document container items through
        /// DocumentContainerContentControl(int); entries that are not document views are skipped.
        /// </summary>
        public int UnsavedDocuments
        {
            get
            {
                int lcUnsavedDocuments = 0;
                if (null != rtDockingManager.Children)
                {
                    for (int lcTabIndex = 0; lcTabIndex < rtDockingManager.Children.Count; lcTabIndex++)
                    {
                        ContentControl lcContainer = DocumentContainerContentControl(lcTabIndex);
                        if (null != lcContainer)
                        {
                            if (lcContainer.Content is DocumentViewControl lcDocumentViewControl)
                            {
                                if (lcDocumentViewControl.UnsavedChanges)
                                {
                                    lcUnsavedDocuments++;
                                }
                            }
                        }
                    }
                }
                return lcUnsavedDocuments;
            }
        }
        /// <summary>
        /// Returns the IsSaveDocumentPossible answer of the first document view found in the tab
        /// items, and false when there is none; later documents are not consulted.
        /// </summary>
        public bool IsSaveDocumentPossible
        {
            get
            {
                if (null != rtDockingManager.Children)
                {
                    for (int lcIndex = 0; lcIndex < rtDockingManager.Children.Count; lcIndex++)
                    {
                        ContentControl lcContainer = DocumentContainerContentControl(lcIndex);
                        if (null != lcContainer)
                        {
                            if (lcContainer.Content is DocumentViewControl lcDocumentViewControl)
                            {
                                return lcDocumentViewControl.IsSaveDocumentPossible();
                            }
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Widens the themes panel to at least pmWidth and records its old width in rtSavedWidth so
        /// RestoreWidthBeforeEditMode can undo it. Example: a panel 180 wide with pmWidth 300 saves
        /// 180 and asks for 300; a panel already 320 wide is left alone and nothing is saved.
        /// </summary>
        public void ExpandThemePanelMinWidth(double pmWidth)
        {
            if (!ThemesExpanded)
            {
                foreach (object lcChild in rtDockingManager.Children)
                {
                    if (lcChild is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Content is ThemesPanel)
                        {
                            if (lcContentControl.ActualWidth < pmWidth)
                            {
                                rtSavedWidth = lcContentControl.ActualWidth;
                                DockingManager.SetDesiredWidthInDockedMode(lcContentControl, pmWidth);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Remaining document slots: MaxDocs minus the number of children holding a
        /// DocumentViewControl; for example, MaxDocs 5 with 3 document tabs gives 2. Non-document
        /// children such as the themes panel are not counted.
        /// </summary>
        public int GetUnusedContainersCount()
        {
            if (rtDockingManager.Children.Count > 0)
            {
                int lcCount = 0;
                foreach (UIElement lcChild in rtDockingManager?.Children)
                {
                    if (lcChild is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Content is DocumentViewControl lcDocumentViewControl)
                        {
                            lcCount++;
                        }
                    }
                }
                return MaxDocs - lcCount;
            }
            return 0;
        }

        /// <summary>
        /// Returns the container that should show the document for pmKey, in one of three ways. A
        /// match on caption, type, group and resource ID is reused; a Result match has its old view
        /// disposed and is reinserted at the same index. Once MaxDocs is reached, a hidden or
        /// closable tab is recycled. Otherwise a new ContentControl is created. The caller fills
        /// Content.
        /// </summary>
        public ContentControl GetDocumentContainer(string pmKey, string pmCaption, CalvoVia.Themes.ELanravanThemeItemType type, string groupId,
                                                    string resurceId)
        {
            Logger.LogDebug("START AdhocPageMdiController");
            int lcExistingDocContainer = -1;
            // First tries the key directly; only when that fails does the content-based search
            // below run.
            ContentControl lcContentControl = DocumentContainerContentControl(pmKey);
            if (null == lcContentControl)
            {
                int lcIndex = -1;
                Logger.LogDebug($"AdhocPageMdiController childrenCount = {rtDockingManager.Children.Count}");

                if (rtDockingManager.Children.Count > 0)
                {
                    foreach (ContentControl child in rtDockingManager.Children)
                    {
                        lcIndex++;
                        if (child.Content is DocumentViewControl doc)
                        {
                            Logger.LogDebug("AdhocPageMdiController childContent is doc  doc.DocumentName = " + doc.DocumentName);
                            // All four properties must match; a tab with the same caption from
                            // another group or resource is treated as a different document.
                            if (pmCaption.Equals(doc.DocumentName) && type == doc.LanravanThemeItemType && groupId.Equals(doc.LanravanThemeItem.GroupId) &&
                                resurceId.Equals(doc.LanravanThemeItem.ResourceID))
                            {
                                Logger.LogDebug("AdhocPageMdiController child found -> break");
                                _activeDocumentName = doc.DocumentName;
                                rtDockingManager.ActivateWindow(doc.DocumentName);
                                lcContentControl = child;
                                // Both the container and the view are re-tagged with the new key
                                // so later lookups by Tag find this tab.
                                lcContentControl.Tag = pmKey;
                                doc.Tag = pmKey;
                                // Only Result tabs get rebuilt in place; other matches keep their
                                // view and are simply activated further down.
                                if (type == CalvoVia.Themes.ELanravanThemeItemType.Result)
                                    lcExistingDocContainer = lcIndex;
                                break;

                            }
                        }
                    }
                }
                Logger.LogDebug($"AdhocPageMdiController rtDockingManager.Children.Count = {rtDockingManager.Children.Count} > maxDocs = {MaxDocs} ?");
                // A Result match is emptied and its old view disposed; the container object is
                // kept so it can go back at the same tab index.
                if (lcExistingDocContainer >= 0)
                {
                    rtDockingManager.Children.RemoveAt(lcExistingDocContainer);
                    ((DocumentViewControl)lcContentControl.Content).Dispose(); // klappt, da eine gültige referenz zum lcContainer existiert (re-use)
                    lcContentControl.Content = null; // sehr wichtig, damit dieses Objekt entgültig GC-collected werden kann
                    lcContentControl.Tag = pmKey;
                }
                else
                {
                    int lcCount = 0;
                    if (null != rtDockingManager?.Children)
                    {
                        foreach (UIElement lcUIElement in rtDockingManager?.Children)
                        {
                            if (lcUIElement is ContentControl lcContent)
                            {
                                if (lcContent.Content is DocumentViewControl lcContentDocumentViewControl)
                                {
                                    lcCount++;
                                }
                            }
                        }
                    }
                    // A matched non-Result tab is already open, so it is not counted against the
                    // limit. Example: MaxDocs 3 with 3 tabs, one of them matched, gives a count of
                    // 2 and no recycling.
                    if (null != lcContentControl)
                    {
                        lcCount--;
                    }
                    // At the limit, a hidden document is preferred for reuse; only if none exists
                    // is the first tab whose document agrees to close taken. If neither exists, a
                    // new container is created and the tab count goes over MaxDocs.
                    if (lcCount >= MaxDocs)
                    {
                        Logger.LogDebug("AdhocPageMdiController Count > MaxDocs");
                        lcContentControl = HiddenDocumentContainerContentControl(); // tabs kommen in eine bestimmte reihenfolge: reuse erste tab
                        if (null == lcContentControl)
                        {
                            lcContentControl = CloseableDocumentContainer(); // immer möglichst das onderste bzw. oberste tab ( reuse zweite tab )
                        }
                        // Recycled containers are taken out of Children and emptied so they can be
                        // re-added below under the new key.
                        if (null != lcContentControl)
                            if (lcContentControl.Content is DocumentViewControl lcDoc)
                            {
                                Logger.LogDebug("AdhocPageMdiController remove ContentControl from Children");
                                rtDockingManager.Children.Remove(lcContentControl); // auch notwendig für TabContainer-solution
                                lcDoc.Dispose();
                                lcContentControl.Content = null;
                                lcContentControl.Tag = pmKey;
                            }
                    }
                }
                // Reached when nothing could be reused: a fresh container stretches its content to
                // fill the tab.
                if (null == lcContentControl) // neu instanzieren
                {
                    Logger.LogDebug("AdhocPageMdiController lcContentControl == null");
                    lcContentControl = new ContentControl
                    {
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        Tag = pmKey
                    };
                }
            }

            // Überprüfen, ob das Dokument schon exisiert.
            Logger.LogDebug("AdhocPageMdiController 2");
            ContentControl existingDocument = null;
            // Looks for a live view already tagged with pmKey. A non-Result match was re-tagged
            // above and is found here, so it is only activated; a Result match had its view
            // removed and goes through the insert path.
            foreach (ContentControl child in rtDockingManager.Children)
            {
                if (child.Content is DocumentViewControl doc && (string)doc.Tag == pmKey)
                {
                    Logger.LogDebug("AdhocPageMdiController set existingDocument");
                    existingDocument = child;
                }
            }
            if (null == existingDocument)
            {
                Logger.LogDebug("AdhocPageMdiController existingDocument == null");
                lcContentControl.Tag = pmKey;
                rtDockingManager.ShowTabItemContextMenu = true;
                // A rebuilt Result container goes back at its old index, so the tab keeps its
                // position.
                if (lcExistingDocContainer >= 0)
                {
                    if (!rtDockingManager.Children.Contains(lcContentControl))
                    {
                        rtDockingManager.Children.Insert(lcExistingDocContainer, lcContentControl);
                    }
                }
                else
                {
                    if (!rtDockingManager.Children.Contains(lcContentControl))
                    {
                        rtDockingManager.Children.Add(lcContentControl);
                    }
                    // Floating is disabled because floating document windows are disposed and
                    // removed by the dock-state handlers.
                    try
                    {
                        DockingManager.SetCanFloat(lcContentControl, false);
                    }
                    catch (Exception)
                    {
                    }
                    // A recycled hidden container must come back as a visible document tab.
                    var docState = DockingManager.GetState(lcContentControl);
                    try
                    {
                        if (docState == DockState.Hidden)
                        {
                            DockingManager.SetState(lcContentControl, DockState.Document);
                        }
                        DockingManager.SetCanDock(lcContentControl, false);
                    }
                    catch (Exception)
                    {
                    }
                }
                // These settings apply to every newly inserted container: the caption as tab
                // header, document state, closable, with close, close-all and close-others menu
                // items but no context menu shown.
                DockingManager.SetHeader(lcContentControl, pmCaption);
                DockingManager.SetState(lcContentControl, DockState.Document);
                DockingManager.SetCanClose(lcContentControl, true);
                DockingManager.SetCollapseDefaultContextMenuItemsInDocumentTab(lcContentControl, false);
                DockingManager.SetCollapseDefaultContextMenuItemsInFloat(lcContentControl, false);
                DockingManager.SetShowCloseMenuItem(lcContentControl, true);
                DockingManager.SetShowCloseAllButThisMenuItem(lcContentControl, true);
                DockingManager.SetShowCloseAllMenuItem(lcContentControl, true);
                DockingManager.SetCollapseDefaultContextMenuItemsInDock(lcContentControl, true);
                DockingManager.SetIsContextMenuVisible(lcContentControl, false);
                // The new key becomes active at once, so save, reload and refresh target this
                // document before any activation event arrives.
                _activeDocumentName = pmKey;
            }
            else
            {
                Logger.LogDebug("AdhocPageMdiController existingDocument = " + existingDocument.Name);
                // The existing tab is tracked and activated by its control Name rather than by the
                // key.
                _activeDocumentName = existingDocument.Name;
                rtDockingManager.ActivateWindow(existingDocument.Name);
            }
            Logger.LogDebug("END AdhocPageMdiController");
            return lcContentControl;
        }
        /// <summary>
        /// Undoes ExpandThemePanelMinWidth. Example: a saved width of 250 is restored as a desired
        /// docked width of 263, and rtSavedWidth is reset to NaN so a second call does nothing.
        /// </summary>
        public void RestoreWidthBeforeEditMode()
        {
            if (!ThemesExpanded)
            {
                if (!double.IsNaN(rtSavedWidth))
                {
                    foreach (object lcChild in rtDockingManager.Children)
                    {
                        if (lcChild is ContentControl lcContentControl)
                        {
                            if (lcContentControl.Content is ThemesPanel lcThemesPanel)
                            {
                                DockingManager.SetDesiredWidthInDockedMode(lcContentControl, rtSavedWidth + 13);
                                rtSavedWidth = double.NaN;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Switches full-screen mode. On: both command bars collapse, the themes panel auto-hides
        /// and every document toolbar shows its full-screen state. Off: the bars return, the themes
        /// panel is set to Hidden and the toolbars reset.
        /// </summary>
        public void FullScreen(bool pmOn)
        {
            if (pmOn)
            {
                rtAdhocPageCommandBar.Visibility = Visibility.Collapsed;
                rtAdhocBottomPageCommandBar.Visibility = Visibility.Collapsed;
                foreach (UIElement lcChild in rtDockingManager.Children)
                {
                    if (lcChild is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Content is ThemesPanel)
                        {
                            DockingManager.SetState(lcContentControl, DockState.AutoHidden);
                        }
                        else if (lcContentControl.Content is DocumentViewControl lcDocViewControl)
                        {
                            lcDocViewControl.ToolBar.SetFullScreenButton(true);
                        }
                    }
                }
            }
            else
            {
                rtAdhocPageCommandBar.Visibility = Visibility.Visible;
                rtAdhocBottomPageCommandBar.Visibility = Visibility.Visible;

                foreach (UIElement lcChild in rtDockingManager.Children)
                {
                    if (lcChild is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Content is ThemesPanel)
                        {
                            DockingManager.SetState(lcContentControl, DockState.Hidden);
                        }
                        else if (lcContentControl.Content is DocumentViewControl lcDocViewControl)
                        {
                            lcDocViewControl.ToolBar.SetFullScreenButton(false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Splits the active key into its two parts. "Sales;R12" yields "Sales" and "R12", while an
        /// empty key or one with more than one separator leaves both outputs empty.
        /// </summary>
        public void GetSelectedDocumentInfos(out string pmThemeCaption, out string pmThemeItemResourceId)
        {
            pmThemeCaption = "";
            pmThemeItemResourceId = "";
            string lcKey = GetSelectedDocumentContainerName();
            if (!string.IsNullOrEmpty(lcKey))
            {
                string[] lcKeys = lcKey.Split(ThemeCaptionThemeItemResourceIdSeparator);
                if (lcKeys.Length == 2)
                {
                    pmThemeCaption = lcKeys[0];
                    pmThemeItemResourceId = lcKeys[1];
                }
            }
        }
        /// <summary>
        /// Collects the Tag keys of the tab items in the document container, in their current
        /// order, keeping only well-formed two-part keys. The close handler writes this list as the
        /// session's open documents.
        /// </summary>
        public List<string> GetOpenDocumentKeys()
        {
            List<string> result = new List<string>();
            if (null == rtDockingManager?.DocContainer?.Items || rtDockingManager?.DocContainer?.Items.Count == 0)
            {
                return result;
            }
            foreach (object item in rtDockingManager?.DocContainer?.Items)
            {
                if (item is ContentControl container)
                {
                    if (container.Tag is string key)
                    {
                        if (IsValidDocumentKey(key))
                        {
                            result.Add(key);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True only for exactly two non-empty parts: "Sales;R12" passes, while "Sales;", ";R12"
        /// and "a;b;c" fail. A null key throws when it is split.
        /// </summary>
        public static bool IsValidDocumentKey(string pmKey)
        {
            string[] lcKeys = pmKey.Split(ThemeCaptionThemeItemResourceIdSeparator);
            if ((lcKeys.Length == 2) && (!String.IsNullOrEmpty(lcKeys[0])) && (!String.IsNullOrEmpty(lcKeys[1])))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the text before the first separator; for "a;b;c" that is "a", and a key without
        /// a separator comes back whole.
        /// </summary>
        public static string GetThemeFromDocumentKey(string pmKey)
        {
            return pmKey.Split(ThemeCaptionThemeItemResourceIdSeparator)[0];
        }
        /// <summary>
        /// Takes the last part, so "a;b;c" gives "c" and a key without a separator comes back
        /// whole.
        /// </summary>
        public static string GetResourceIDFromDocumentKey(string pmKey)
        {
            string[] lcKeys = pmKey.Split(ThemeCaptionThemeItemResourceIdSeparator);
            return lcKeys[lcKeys.Length - 1];
        }
        /// <summary>
        /// Removes containers whose Tag equals pmKey; pmCaption plays no part in the match.
        /// </summary>
        public void CloseDocumentContainer(string pmKey, string pmCaption)
        {
            if (null != rtDockingManager.Children)
            {
                for (int lcIndex = 0; lcIndex < rtDockingManager.Children.Count; lcIndex++)
                {
                    if (rtDockingManager.Children[lcIndex] is ContentControl lcContentControl)
                    {
                        if (null != lcContentControl.Tag)
                        {
                            if (lcContentControl.Tag.Equals(pmKey))
                            {
                                rtDockingManager.Children.Remove(lcContentControl);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the tab item whose control Name equals pmKey and asks its document whether it may
        /// close. When no such tab exists, or it holds no document view, closing is allowed.
        /// </summary>
        public bool CanCloseDocumentContainer(string pmKey, string pmCaption)
        {
            if (null != rtDockingManager.DocContainer?.Items)
            {
                for (int lcIndex = 0; lcIndex < rtDockingManager.DocContainer?.Items?.Count; lcIndex++)
                {
                    ContentControl lcChild = DocumentContainerContentControl(lcIndex);
                    if (null != lcChild)
                    {
                        if (lcChild.Name.Equals(pmKey))
                        {
                            if (lcChild.Content is DocumentViewControl lcDocViewControl)
                            {
                                return lcDocViewControl.CanClose();
                            }
                        }
                    }
                }
            }
            return true;
        }

        #endregion
        #region -- private methods --
        /// <summary>
        /// Forwards the DockingManager's TabClosed event to the handler supplied at construction,
        /// with this controller as sender.
        /// </summary>
        private void DocumentContainerDocumentTabClosed(object pmSender, CloseTabEventArgs pmArgs)
        {
            rtDocumentClosedEventHandler?.Invoke(this, pmArgs);
        }
        /// <summary>
        /// On activation, a container Name in two-part key form is reported to rtDocumentActivated.
        /// The container's Tag then becomes the active key; it is null if the Tag is not a string.
        /// </summary>
        private void DockingManagerActiveWindowChanged(DependencyObject pmDependencyObject, DependencyPropertyChangedEventArgs pmDependencyPropertyChangedEventArgs)
        {
            if (null != pmDependencyPropertyChangedEventArgs.NewValue)
            {
                if (pmDependencyPropertyChangedEventArgs.NewValue is ContentControl lcContentControl)
                {
                    string[] lcKeys = lcContentControl.Name.Split(ThemeCaptionThemeItemResourceIdSeparator);
                    if (lcKeys.Length == 2)
                    {
                        rtDocumentActivated(lcKeys[0], lcKeys[1]);
                    }
                    _activeDocumentName = lcContentControl.Tag as string;
                }
            }
        }
        /// <summary>
        /// Returns the first tab item whose document agrees to close; GetDocumentContainer uses it
        /// as the fallback tab to recycle when no hidden document exists.
        /// </summary>
        private ContentControl CloseableDocumentContainer()
        {
            if (null != rtDockingManager?.DocContainer?.Items)
            {
                for (int lcIndex = 0; lcIndex < rtDockingManager?.DocContainer?.Items?.Count; lcIndex++)
                {
                    ContentControl lcChild = DocumentContainerContentControl(lcIndex);
                    if (null != lcChild)
                    {
                        if (lcChild.Content is DocumentViewControl lcDocViewControl)
                        {
                            if (lcDocViewControl.CanClose())
                            {
                                return lcChild;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first child whose document is flagged Hidden; this is the first choice for
        /// recycling once MaxDocs is reached.
        /// </summary>
        private ContentControl HiddenDocumentContainerContentControl()
        {
            if (null == rtDockingManager?.Children)
            {
                return null;
            }
            foreach (UIElement lcChild in rtDockingManager?.Children)
            {
                if (lcChild is ContentControl lcContentControl)
                {
                    if (lcContentControl.Content is DocumentViewControl lcDocumentViewControl)
                    {
                        if (lcDocumentViewControl.Hidden)
                        {
                            return lcContentControl;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Looks up a container for pmKey. When no tab index is found, it matches a child by
        /// control Name, then removes and re-adds that child so it ends up last in Children.
        /// Exceptions are logged and yield null.
        /// </summary>
        private ContentControl DocumentContainerContentControl(string pmKey)
        {
            try
            {
                int lcDocContainerIndex = DocumentContainerIndex(pmKey);
                if (-1 < lcDocContainerIndex)
                {
                    return DocumentContainerContentControl(lcDocContainerIndex);
                }

                ContentControl lcFoundedContentControl = DockingManagerChildrenContainerContentControl(pmKey);
                if (null != lcFoundedContentControl)
                {
                    rtDockingManager.Children.Remove(lcFoundedContentControl);
                    if (!rtDockingManager.Children.Contains(lcFoundedContentControl))
                    {
                        rtDockingManager.Children.Add(lcFoundedContentControl);
                    }
                }
                return lcFoundedContentControl;
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            return null;
        }
        private int DocumentContainerIndex(string pmKey)
        {
            if (null != rtDockingManager.Children && rtDockingManager.Children.Count > 1)
            {
                string lcFoundedName;
                for (int lcContainerIndex = 0; lcContainerIndex < rtDockingManager.Children.Count; lcContainerIndex++)
                {
                    ContentControl lcFoundedContentControl = DocumentContainerContentControl(lcContainerIndex);
                    if (null != lcFoundedContentControl)
                    {
                        lcFoundedName = lcFoundedContentControl.Name;
                        bool pmEquals = lcFoundedName.Equals(pmKey);
                    }
                }

            }
            return -1;
        }

        /// <summary>
        /// Returns the document view of the tab whose Tag equals the active key. The method returns
        /// the view itself, not its container, and returns null when no document is active.
        /// </summary>
        public ContentControl GetSelectedDocumentControl()
        {
            if (rtDockingManager?.Children.Count > 0 && !string.IsNullOrEmpty(_activeDocumentName))
            {
                ContentControl lcFoundedContentControl = DockingManagerChildrenContainerContentControlByTag(_activeDocumentName);
                if (null != lcFoundedContentControl)
                {
                    if (lcFoundedContentControl.Content is DocumentViewControl lcDocVControl)
                    {
                        return lcDocVControl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Requires both a DocumentName match and the exact view that owns lanravanControl. A
        /// same-named document in another tab is ignored.
        /// </summary>
        public DocumentViewControl GetDocumentViewControlByResourceName(string resourceName, IViewControl lanravanControl)
        {
            if (rtDockingManager?.Children.Count > 0 && !string.IsNullOrEmpty(resourceName))
            {
                var lcOwnerDocVControl = lanravanControl.GetDocumentView();
                foreach (var item in rtDockingManager.Children)
                {
                    if (item is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Content is DocumentViewControl lcDocVControl)
                        {
                            if (lcDocVControl.DocumentName == resourceName)
                            {
                                if (lcDocVControl == lcOwnerDocVControl)
                                {
                                    return lcDocVControl;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Indexes the document container's tab items, not Children; an index past the end gives
        /// null.
        /// </summary>
        private ContentControl DocumentContainerContentControl(int pmIndex)
        {
            if (null != rtDockingManager.DocContainer?.Items && rtDockingManager.DocContainer.Items.Count > pmIndex)
            {
                if (rtDockingManager.DocContainer.Items[pmIndex] is ContentControl lcContentControl)
                {
                    return lcContentControl;
                }
            }
            return null;
        }
        /// <summary>
        /// Matches by Tag, meaning the document key; the lookup used by GetSelectedDocumentControl.
        /// </summary>
        private ContentControl DockingManagerChildrenContainerContentControlByTag(string pmKey)
        {
            if (null != rtDockingManager?.Children)
            {
                foreach (UIElement lcChild in rtDockingManager?.Children)
                {
                    if (lcChild is ContentControl lcContentControl)
                    {
                        if (null != lcContentControl.Tag)
                        {
                            if (lcContentControl.Tag.Equals(pmKey))
                            {
                                return lcContentControl;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Matches by control Name; used for the fallback in key lookup and for the "CtlThemes"
        /// panel. A child whose Name is null would throw here.
        /// </summary>
        private ContentControl DockingManagerChildrenContainerContentControl(string pmKey)
        {
            if (null != rtDockingManager?.Children)
            {
                foreach (UIElement lcChild in rtDockingManager?.Children)
                {
                    if (lcChild is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Name.Equals(pmKey))
                        {
                            return lcContentControl;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A container whose present state is Float gets its document disposed and is dropped from
        /// the DockingManager. For any other state change, the move is cancelled if the document
        /// refuses to close at its current horizontal position.
        /// </summary>
        private void DockingManagerDockStateChanging(object pmSender, DockStateChangingEventArgs pmArgs)
        {
            if (pmArgs.PresentState == DockState.Float)
            {
                if (pmArgs.TargetElement is ContentControl lcContentControl)
                {

                    if (lcContentControl.Content is DocumentViewControl lcDocViewControl)
                    {
                        lcDocViewControl.Dispose();
                        lcDocViewControl = null;
                    }
                    rtDockingManager?.Children?.Remove(pmArgs.TargetElement);
                    return;
                }
            }
            if (pmArgs.TargetElement is ContentControl lcContentControl1)
            {

                if (lcContentControl1.Content is DocumentViewControl lcDocViewControl)
                {
                    pmArgs.Cancel = !lcDocViewControl.CanClose(HorizontalOffset(lcContentControl1));
                }
            }

        }
        /// <summary>
        /// After a container becomes floating, its document is disposed and the container removed,
        /// so no floating document windows remain; exceptions are logged.
        /// </summary>
        private void RtDockingManager_DockStateChanged(FrameworkElement sender, DockStateEventArgs e)
        {
            try
            {
                if (e.NewState == DockState.Float)
                {
                    if (sender is ContentControl lcContentControl)
                    {
                        if (lcContentControl.Content is DocumentViewControl lcDocViewControl)
                        {
                            lcDocViewControl.Dispose();
                            lcDocViewControl = null;
                        }
                    }
                    rtDockingManager?.Children?.Remove(sender);
                }
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }
        /// <summary>
        /// X coordinate of the element's top-left corner relative to the ad hoc page; for example,
        /// a tab 240 pixels from the page's left edge gives 240.
        /// </summary>
        private double HorizontalOffset(UIElement pmUiElement)
        {
            return pmUiElement.TransformToVisual(rtAdhocPage).Transform(new Point(0, 0)).X;
        }
        /// <summary>
        /// Returns "" when no tab whose Tag is the active document key is found.
        /// </summary>
        private string GetSelectedDocumentContainerName()
        {
            // Searches the document container's tab items rather than Children, so only docked
            // tabs count.
            for (int lcIndex = 0; lcIndex < rtDockingManager.DocContainer?.Items?.Count; lcIndex++)
            {
                if (rtDockingManager.DocContainer.Items[lcIndex] is ContentControl lcContentControl)
                {
                    if (lcContentControl.Tag is string lcTag)
                    {
                        if (lcTag == _activeDocumentName)
                        {
                            return lcTag;
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Activates the first document with unsaved changes, by its control Name, and returns it;
        /// null when every document is saved.
        /// </summary>
        public IDocumentViewControl ActivateUnsavedDocuments()
        {
            if (rtDockingManager?.Children.Count > 0)
            {
                for (int lcIndex = 0; lcIndex < rtDockingManager?.Children.Count; lcIndex++)
                {
                    ContentControl lcChild = DocumentContainerContentControl(lcIndex);
                    if (null != lcChild)
                    {
                        if (lcChild.Content is DocumentViewControl lcDocViewControl)
                        {
                            if (lcDocViewControl.UnsavedChanges)
                            {
                                rtDockingManager.ActivateWindow(lcChild.Name);
                                return lcDocViewControl;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Saves the active document only when it has changes and saving is possible. The unsaved
        /// flag is cleared on the dispatcher after the save finishes. Errors are logged, not
        /// rethrown.
        /// </summary>
        public async Task TrySaveActiveDocumentAsync()
        {
            try
            {
                var lcActiveDocumentControl = GetSelectedDocumentControl();
                if (lcActiveDocumentControl is IDocumentViewControl lcDocViewControl)
                {
                    if (lcDocViewControl.UnsavedChanges && lcDocViewControl.IsSaveDocumentPossible())
                    {
                        await lcDocViewControl.SaveDocAsync(false).ConfigureAwait(true);
                        // The flag is cleared only after the awaited save returns; if the save
                        // throws, the flag stays set.
                        _dispatcher.Run(() =>
                        {
                            lcDocViewControl.UnsavedChanges = false;
                        });
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }
        /// <summary>
        /// Toggles a privacy blur over the active document's result area. Radius 15 is applied when
        /// no effect is set, otherwise the effect is removed, and the toolbar's privacy button
        /// follows the state.
        /// </summary>
        public async Task TryBlurActiveDocumentAsync()
        {
            try
            {
                if (GetSelectedDocumentControl() is DocumentViewControl documentView)

                {

                    if (documentView.CtlResult.Effect == null)
                    {
                        var myEffect = new BlurEffect();
                        myEffect.Radius = 15;
                        documentView.CtlResult.Effect = myEffect;

                        documentView.ToolBar.SetPrivacyButton(true);
                    }
                    else
                    {
                        documentView.CtlResult.Effect = null;
                        documentView.ToolBar.SetPrivacyButton(false);
                    }
                }

            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Skips the reload while the document reports IsBusy, so a reload never overlaps a running
        /// operation.
        /// </summary>
        public async Task TryReloadActiveDocumentAsync()
        {
            try
            {
                var lcActiveDocumentControl = GetSelectedDocumentControl();
                if (lcActiveDocumentControl is IDocumentViewControl lcDocViewControl && !lcDocViewControl.IsBusy)
                {
                    await lcDocViewControl.ReloadDocumentAsync();
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Like reload, the refresh is skipped while busy; keyCode is passed through to the
        /// document unchanged.
        /// </summary>
        public async Task TryRefreshActiveDocumentAsync(char keyCode = '%')
        {
            try
            {
                var lcActiveDocumentControl = GetSelectedDocumentControl();
                if (lcActiveDocumentControl is IDocumentViewControl lcDocViewControl && !lcDocViewControl.IsBusy)
                {
                    await lcDocViewControl.RefreshDocumentAsync(keyCode);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }
        /// <summary>
        /// Width of the child named "CtlThemes"; -1 signals that no themes panel exists.
        /// </summary>
        public double GetActualThemePanelWidth()
        {
            ContentControl lcThemesPanelContentControl = DockingManagerChildrenContainerContentControl("CtlThemes");
            if (null != lcThemesPanelContentControl)
            {
                return lcThemesPanelContentControl.ActualWidth;
            }
            return -1;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Managed cleanup runs only on the first call with pmDisposing true. Later calls find
        /// rtDisposed set and return at once.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (!(this.rtDisposed))
            {
                if (pmDisposing)
                {
                    rtHandle.Dispose();
                    if (null != rtDockingManager)
                    {
                        rtDockingManager.TabClosed -= DocumentContainerDocumentTabClosed;
                        rtDockingManager.CloseButtonClick -= RtDockingManager_CloseButtonClick;
                        rtDockingManager.DockStateChanging -= DockingManagerDockStateChanging;
                        rtDockingManager.DockStateChanged -= RtDockingManager_DockStateChanged;
                        rtDockingManager.ActiveWindowChanged -= DockingManagerActiveWindowChanged;

                    }
                    rtAdhocPageCommandBar?.Dispose();
                    rtAdhocBottomPageCommandBar?.Dispose();
                }
            }
            this.rtDisposed = true;
        }

        /// <summary>
        /// After a layout pass, a lone document tab is moved to the end of Children and set back to
        /// non-floating and non-docking. A Hidden state is turned back into Document. With zero or
        /// several documents nothing changes.
        /// </summary>
        public void UpdateLayout()
        {
            rtDockingManager.UpdateLayout();
            int documentCount = 0;
            int lastDocIndex = -1;
            for (int i = 0; i < rtDockingManager.Children.Count; i++)
            {
                if (rtDockingManager.Children[i] is ContentControl { Content: DocumentViewControl } docControl)
                {
                    documentCount++;
                    if (lastDocIndex < 0)
                    {
                        lastDocIndex = i;
                    }
                }
            }
            if (documentCount == 1 && lastDocIndex >= 0)
            {
                var lcChild = rtDockingManager.Children[lastDocIndex];
                rtDockingManager.Children.RemoveAt(lastDocIndex);
                if (!rtDockingManager.Children.Contains(lcChild))
                {
                    rtDockingManager.Children.Add(lcChild);
                }
                DockingManager.SetCanFloat(lcChild, false);
                var docState = DockingManager.GetState(lcChild);
                try
                {
                    if (docState == DockState.Hidden)
                    {
                        DockingManager.SetState(lcChild, DockState.Document);
                    }
                    DockingManager.SetCanDock(lcChild, false);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Counts children holding a DocumentViewControl; the themes panel and other panes are not
        /// counted.
        /// </summary>
        public int CountOpenTabs()
        {
            var tabCount = 0;
            if (null != rtDockingManager.Children)
            {
                foreach (var child in rtDockingManager.Children)
                {
                    if (child is ContentControl doc && doc.Content is DocumentViewControl)
                    {
                        tabCount++;
                    }
                }
            }

            return tabCount;
        }

        /// <summary>
        /// Position among all children, including non-document ones, of the first visible document.
        /// For example, [themes panel, hidden doc, visible doc] gives 2; -1 when no document is
        /// visible.
        /// </summary>
        public int CurrentOpenedPageIndex()
        {
            var tabCount = 0;
            if (null != rtDockingManager.Children)
            {
                foreach (var child in rtDockingManager.Children)
                {
                    if (child is ContentControl doc && doc.Content is DocumentViewControl && doc.IsVisible)
                    {
                        return tabCount;
                    }
                    tabCount++;
                }
            }

            return -1;
        }
        /// <summary>
        /// Created on first read and then reused, so every read on one controller returns the same
        /// value.
        /// </summary>
        public string Guid
        {
            get
            {
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }



        #endregion
        #region -- Delegates and Events --
        /// <summary>
        /// Receives the two parts of an activated tab's Name: theme caption first, resource ID
        /// second.
        /// </summary>
        public delegate void DocumentActivated(string pmThemeCaption, string pmThemeItemResourceId);
        #endregion
    }
}
