/*
 * Shows one theme's items in a Syncfusion tree grid, where the theme's flat, depth-ordered
 * ThemeItems list becomes parent and child nodes through each item's ThemeTreeLevel. The grid asks
 * for nodes on demand through RequestCtlTreeItems, which serves level-0 items at the root and each
 * item's Children list below it. Keyboard and command handlers raise the public handler fields to
 * the host control, and they also expand or collapse chapters. The nested drag-drop controller
 * records a source, a target and a drop position, then calls ProcessDragAndDrop, which sends a
 * server action and reloads and reshows the selected theme. Expand, collapse and scroll changes
 * are written into lanravanThemeItemCollapsed and flagged with IsModified.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Helpers;
using BelveRio.Models;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Server;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;
using WinForms = System.Windows.Forms;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// Interaction logic for ThemeItemsTree.xaml
    /// </summary>
    public partial class ThemeItemsTree : UserControl, IDisposable
    {
        /// <summary>
        /// Handle over a zero pointer, owned by this control; it is released in Dispose(true) and
        /// not otherwise used here.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Public delegate fields, not events, so a host assigns or combines them directly; every
        /// call site null-checks them and passes EventArgs.Empty.
        /// </summary>
        public EventHandler DeleteEventHandler;
        public EventHandler ShowPropsEventHandler;
        public EventHandler CopyEventHandler;
        public EventHandler PasteEventHandler;
        /// <summary>
        /// Theme whose ThemeItems is read as a pre-order list: each item's ThemeTreeLevel gives its
        /// depth, and its parent is the nearest earlier item with a lower level.
        /// </summary>
        private LanravanTheme rtLanravanTheme;
        /// <summary>
        /// ResourceID that LanravanThemeItemToSelect looks for; a null or empty value means nothing
        /// is selected.
        /// </summary>
        private string rtThemeItemResourceId;
        private ThemesCompositeControl rtThemesCompositeControl;
        private readonly WcfConnector _wcfConnector;
        /// <summary>
        /// Expansion and scroll state: ListeExpanded holds ResourceIDs of expanded nodes,
        /// VerticalOffset a row count; every change sets IsModified. The delete and expand/collapse
        /// handlers need it non-null.
        /// </summary>
        private LanravanThemeItemExpanded lanravanThemeItemCollapsed;
        private bool rtDisposed;

        public ThemeItemsTree()
        {
            try
            {
                // Failure to load the grid's resource strings is only logged, so the control is
                // still built.
                Syncfusion.UI.Xaml.Grid.GridResourceWrapper.SetResources(System.Reflection.Assembly.GetExecutingAssembly(), "SolriNia.WPF.Theme.Resources");
            }
            catch (Exception _e)
            {
                Logger.Log(_e);
            }
            // The 'as' cast yields null if the registered connector is not a WcfConnector.
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;

            // Named elements such as GrdAll and CtlTreeGrid exist only after this call, so the
            // styling below must follow it.
            InitializeComponent();

            GrdAll.Background = ThemesPanel.ThemePanelBackground;

            TblTheme.Foreground = ThemesPanel.ThemePanelForeground;
            CtlTreeGrid.Background = ThemesPanel.ThemePanelBackground;
            CtlTreeGrid.Foreground = ThemesPanel.ThemePanelForeground;
            // A custom controller routes drags through a permission check and drops to the server;
            // a hovered collapsed row opens after 500 ms.
            CtlTreeGrid.RowDragDropController = new ThemeItemsTreeGridRowDragDropController(this) { CanAutoExpand = true, AutoExpandDelay = TimeSpan.FromMilliseconds(500) };

            // PreviewKeyDown tunnels, so these keys reach this handler before the tree grid's own
            // key handling.
            PreviewKeyDown += ElementTreeControl_PreviewKeyDown;
        }

        /// <summary>
        /// Two independent chains: the first raises F2, Ctrl+C or Ctrl+V to the host, the second
        /// handles arrows and Enter. Only the left Ctrl key is checked. Keys not marked handled
        /// keep the grid's default behaviour.
        /// </summary>
        private void ElementTreeControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                if (CtlTreeGrid.SelectedItem is LanravanThemeItem)
                {
                    e.Handled = true;

                    ShowPropsEventHandler?.Invoke(this, EventArgs.Empty);
                }
            }
            else if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl)
                && e.Key == Key.C)
            {
                if (CtlTreeGrid.SelectedItem is LanravanThemeItem)
                {
                    e.Handled = true;

                    CopyEventHandler?.Invoke(this, EventArgs.Empty);
                }
            }
            else if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl)
                && e.Key == Key.V)
            {
                if (CtlTreeGrid.SelectedItem is LanravanThemeItem)
                {
                    e.Handled = true;

                    PasteEventHandler?.Invoke(this, EventArgs.Empty);
                }
            }

            // Right expands a collapsed parent; on a leaf or an already expanded node the key
            // falls through to normal grid navigation.
            if (e.Key == Key.Right)
            {
                LanravanThemeItem lcSelectedItem = CtlTreeGrid.SelectedItem as LanravanThemeItem;

                if (lcSelectedItem != null && lcSelectedItem.Children.Count > 0)
                {
                    TreeNode lcNode = GetNode(lcSelectedItem);

                    if (lcNode != null && !lcNode.IsExpanded)
                    {
                        e.Handled = true;

                        TreeGrid.ExpandNode(lcNode);

                        return;
                    }
                }
            }
            else if (e.Key == Key.Left)
            {
                // Left collapses an expanded parent only; otherwise the grid moves the selection
                // as usual.
                LanravanThemeItem lcSelectedItem = CtlTreeGrid.SelectedItem as LanravanThemeItem;

                if (lcSelectedItem != null && lcSelectedItem.Children.Count > 0)
                {
                    TreeNode lcNode = GetNode(lcSelectedItem);

                    if (lcNode != null && lcNode.IsExpanded)
                    {
                        e.Handled = true;

                        TreeGrid.CollapseNode(lcNode);

                        return;
                    }
                }
            }
            else if (e.Key == Key.Enter)
            {
                LanravanThemeItem lcSelectedItem = CtlTreeGrid.SelectedItem as LanravanThemeItem;
                if (lcSelectedItem == null)
                {
                    return;
                }
                // ShowThemeItem gets one less than the grid row index, the same one-row offset the
                // drag controller applies to View.GetNodeAt; for example, row 5 is passed as 4.
                int lcThemeItemIndex = TreeGridIndexResolver.ResolveToRowIndex(TreeGrid, lcSelectedItem);
                // Enter on a collapsed chapter expands it; on an expanded chapter nothing is done
                // and the key is not handled. Any other item type is opened in the composite
                // control.
                if (lcSelectedItem.Type == ELanravanThemeItemType.Chapter)
                {
                    TreeNode lcNode = GetNode(lcSelectedItem);

                    if (lcNode != null && !lcNode.IsExpanded)
                    {
                        e.Handled = true;

                        TreeGrid.ExpandNode(lcNode);

                        return;
                    }
                }
                else
                {
                    e.Handled = true;
                    rtThemesCompositeControl?.ShowThemeItem(lcSelectedItem, rtThemesCompositeControl.GetSelectedTheme(), lcThemeItemIndex - 1);
                }
            }
        }

        /// <summary>
        /// Maps an item to its grid row and then to the node at that row; callers null-check the
        /// result before expanding or collapsing.
        /// </summary>
        public TreeNode GetNode(LanravanThemeItem selectedItem)
        {
            var lcIndex = TreeGridIndexResolver.ResolveToRowIndex(TreeGrid, selectedItem);
            return TreeGridIndexResolver.GetNodeAtRowIndex(TreeGrid, lcIndex);
        }

        public int SelectedIndex
        {
            get
            {
                return CtlTreeGrid.SelectedIndex;
            }
            set
            {
                CtlTreeGrid.SelectedIndex = value;
            }
        }

        public SfTreeGrid TreeGrid
        {
            get { return this.CtlTreeGrid; }
        }

        public List<string> ListeExpandedNotFound { get; set; }

        /// <summary>
        /// Linear search of the current theme by ResourceID using ordinal string equality; items
        /// with a null ResourceID are skipped, and the first match wins.
        /// </summary>
        private LanravanThemeItem LanravanThemeItemToSelect
        {
            get
            {
                if (!String.IsNullOrEmpty(rtThemeItemResourceId))
                {
                    foreach (LanravanThemeItem lcLanravanThemeItem in rtLanravanTheme.ThemeItems)
                    {
                        if (lcLanravanThemeItem.ResourceID != null
                            && lcLanravanThemeItem.ResourceID.Equals(rtThemeItemResourceId))
                        {
                            return lcLanravanThemeItem;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// One flag drives row drop, row and column dragging and hover auto-expand; RepopulateTree
        /// then rebuilds the nodes through RequestCtlTreeItems.
        /// </summary>
        public void InitDragDrop(bool pmAllow)
        {
            CtlTreeGrid.AllowDrop = pmAllow;
            CtlTreeGrid.AllowDraggingRows = pmAllow;
            CtlTreeGrid.AllowDraggingColumns = pmAllow;
            CtlTreeGrid.RowDragDropController.CanAutoExpand = pmAllow;
            CtlTreeGrid.RepopulateTree();
        }

        /// <summary>
        /// Converts the grid's drop position into a target plus two flags. DropBelow means after
        /// the target (both false); any other position except DropAbove keeps asFirst true.
        /// DropAbove becomes "after the previous sibling": with levels A0,B1,C2,D1, dropping above
        /// D walks past C and targets B. Dropping above the first item, or one not found, keeps the
        /// target and sets asLast.
        /// </summary>
        public async Task ProcessDragAndDrop(LanravanThemeItem pmSourceLanravanThemeItem, LanravanThemeItem pmTargetLanravanThemeItem, DropPosition pmDropPosition)
        {
            ServerAction lcServerAction;
            bool lcAsFirst = true;
            bool lcAsLast = false;

            if (pmDropPosition == DropPosition.DropBelow)
            {
                lcAsFirst = false;
            }
            else if (pmDropPosition == DropPosition.DropAbove)
            {
                lcAsFirst = false;

                // IndexOf returns -1 for an unknown ResourceID, which takes the asLast branch just
                // like index 0.
                int lcIindexof = IndexOf(pmTargetLanravanThemeItem);

                if (lcIindexof > 0)
                {
                    pmTargetLanravanThemeItem = PredecessorLanravanThemeItem(lcIindexof);

                    // Null when every earlier item is deeper than the target, and then no server
                    // action is sent.
                    if (pmTargetLanravanThemeItem == null)
                    {
                        return;
                    }
                }
                else
                {
                    lcAsLast = true;
                }
            }

            lcServerAction = ServerActionHelper.CreateDragAndDropThemeTreeItemsServerAction(
                pmSourceLanravanThemeItem,
                pmTargetLanravanThemeItem,
                lcAsFirst,
                lcAsLast);

            // The server change must finish before the reload, so that the refreshed theme list
            // already reflects the move.
            await rtThemesCompositeControl.GetAllPowerResultByServerActionAsync(lcServerAction);

            // The selected theme is read after the server call; its Caption is used for both the
            // reload and the reshow.
            LanravanTheme lcLanravanTheme = rtThemesCompositeControl.GetSelectedTheme();

            await rtThemesCompositeControl.ThemesPanel.RefreshThemes(false, lcLanravanTheme.Caption);

            // Passing an empty item id means LanravanThemeItemToSelect finds nothing, so after a
            // reload no item is selected by id.
            await rtThemesCompositeControl.ShowThemeAndThemeTreeItem(lcLanravanTheme.Caption, "", false, null, null);
        }

        /// <summary>
        /// Sends a copy-or-move action for one item between themes; the last argument is true only
        /// when the item has children, and a null Children list counts as none. Passing
        /// refreshThemes false skips the reload, so the caller must refresh the view itself.
        /// </summary>
        public async Task MoveThemeTreeItems(LanravanThemeItem pmMoveThemeItem, LanravanTheme pmDestTheme, LanravanTheme pmSourceTheme, bool refreshThemes = true)
        {
            ServerAction lcServerAction = ServerActionHelper.CreateCopyOrMoveThemeItemServerAction(
                pmMoveThemeItem,
                pmDestTheme,
                pmSourceTheme,
                null,
                false,
                true,
                (pmMoveThemeItem.Children?.Count > 0 ? true : false));

            await rtThemesCompositeControl.GetAllPowerResultByServerActionAsync(lcServerAction);

            if (refreshThemes)
            {
                LanravanTheme lcLanravanTheme = rtThemesCompositeControl.GetSelectedTheme();

                await rtThemesCompositeControl.ThemesPanel.RefreshThemes(false, lcLanravanTheme.Caption);

                await rtThemesCompositeControl.ShowThemeAndThemeTreeItem(lcLanravanTheme.Caption, "", false, null, null);
            }
        }

        /// <summary>
        /// Selects the item named by rtThemeItemResourceId, then scrolls to it; any exception is
        /// logged, so a failed lookup does not reach the Loaded handler.
        /// </summary>
        public void SelectThemeTreeItemAndScrollIntoView()
        {
            try
            {
                LanravanThemeItem lcLanravanThemeItemToSelect = LanravanThemeItemToSelect;

                if (lcLanravanThemeItemToSelect != null)
                {
                    CtlTreeGrid.SelectedItem = lcLanravanThemeItemToSelect;

                    ScrollSeletedTreeItemIntoView();
                }
            }
            catch (Exception _e)
            {
                Logger.Log(_e);
            }
        }

        private void CtlTreeGridLoaded(object pmSender, RoutedEventArgs pmE)
        {
            SelectThemeTreeItemAndScrollIntoView();
        }

        /// <summary>
        /// A null parent, which includes a grid item that is not a LanravanThemeItem, gets an empty
        /// list, so the grid shows no children for it.
        /// </summary>
        private List<LanravanThemeItem> GetChildren(LanravanThemeItem pmItem)
        {
            if (pmItem != null)
            {
                return pmItem.Children;
            }
            else
            {
                return new List<LanravanThemeItem>();
            }
        }

        /// <summary>
        /// Roots are always the level-0 items. If the first item is at another level, a warning is
        /// logged and 0 is still used; for example, a list whose levels start at 1 and contains no
        /// 0 yields no roots.
        /// </summary>
        private List<LanravanThemeItem> GetTopLevelElements()
        {
            List<LanravanThemeItem> lcList = new();

            if (rtLanravanTheme.ThemeItems.Count == 0)
            {
                return lcList;
            }

            int lcFirstLevel = rtLanravanTheme.ThemeItems[0].ThemeTreeLevel;

            if (lcFirstLevel != 0)
            {
                Logger.LogWarning($"First level must be 0! (Theme:{rtLanravanTheme.Caption} first theme item: {rtLanravanTheme.ThemeItems[0].Caption} level: {lcFirstLevel}");
                lcFirstLevel = 0;
            }

            for (int i = 0; i < rtLanravanTheme.ThemeItems.Count; i++)
            {
                LanravanThemeItem lcLanravanThemeItem = rtLanravanTheme.ThemeItems[i];

                if (lcLanravanThemeItem.ThemeTreeLevel == lcFirstLevel)
                {
                    lcList.Add(lcLanravanThemeItem);
                }
            }

            return lcList;
        }

        /// <summary>
        /// Position in the flat list by ResourceID, or -1. Equals is called on each listed item's
        /// ResourceID, so these must be non-null here.
        /// </summary>
        private int IndexOf(LanravanThemeItem pmLanravanThemeItem)
        {
            for (int i = 0; i < rtLanravanTheme.ThemeItems.Count; i++)
            {
                if (rtLanravanTheme.ThemeItems[i].ResourceID.Equals(pmLanravanThemeItem.ResourceID))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Rebuilds every Children list from the flat order with a stack of open ancestors. For
        /// levels 0,1,2,1,0: the second item goes under the first and the third under the second;
        /// the fourth pops two entries and goes under the first; the fifth pops everything, gets no
        /// parent and starts a new root. Earlier Children lists are replaced, not merged.
        /// </summary>
        private void PopulateTheme()
        {
            if (rtLanravanTheme != null && rtLanravanTheme.ThemeItems.Count > 0)
            {
                List<LanravanThemeItem> lcListOfParent = new List<LanravanThemeItem>();

                //
                // Wurzelelement
                //

                LanravanThemeItem lcRoot = rtLanravanTheme.ThemeItems[0];
                lcRoot.Children = new List<LanravanThemeItem>();
                lcListOfParent.Add(lcRoot);

                for (int i = 1; i < rtLanravanTheme.ThemeItems.Count; i++)
                {
                    LanravanThemeItem lcCurrent = rtLanravanTheme.ThemeItems[i];

                    if (lcCurrent.Caption.StartsWith("gd"))
                    {
                        Logger.LogDebug("gd");
                    }

                    lcCurrent.Children = new List<LanravanThemeItem>();

                    while (lcListOfParent.Count > 0
                        && lcCurrent.ThemeTreeLevel <= lcListOfParent[lcListOfParent.Count - 1].ThemeTreeLevel)
                    {
                        lcListOfParent.RemoveAt(lcListOfParent.Count - 1);
                    }

                    if (lcListOfParent.Count > 0)
                    {
                        lcListOfParent[lcListOfParent.Count - 1].Children.Add(lcCurrent);
                    }

                    lcListOfParent.Add(lcCurrent);
                }
            }
        }

        /// <summary>
        /// Walks backwards from the given index, skipping items deeper than it, and returns the
        /// first item at the same or a lower level; null if the index is 0 or none is found.
        /// </summary>
        private LanravanThemeItem PredecessorLanravanThemeItem(int pmLanravanThemeItemIndex)
        {
            if (pmLanravanThemeItemIndex > 0)
            {
                int lcCurrentIndex = pmLanravanThemeItemIndex - 1;
                LanravanThemeItem lcLanravanThemeItem = rtLanravanTheme.ThemeItems[pmLanravanThemeItemIndex];

                while (lcCurrentIndex >= 0 && rtLanravanTheme.ThemeItems[lcCurrentIndex].ThemeTreeLevel > lcLanravanThemeItem.ThemeTreeLevel)
                {
                    lcCurrentIndex--;
                }

                if (lcCurrentIndex >= 0)
                {
                    return rtLanravanTheme.ThemeItems[lcCurrentIndex];
                }
            }

            return null;
        }

        /// <summary>
        /// Handler for the grid's on-demand loading: a null parent asks for the root level, any
        /// other parent for its child list.
        /// </summary>
        private void RequestCtlTreeItems(object pmSender, TreeGridRequestTreeItemsEventArgs pmArgs)
        {
            if (pmArgs.ParentItem == null)
            {
                pmArgs.ChildItems = GetTopLevelElements();
            }
            else
            {
                pmArgs.ChildItems = GetChildren(pmArgs.ParentItem as LanravanThemeItem);
            }
        }

        /// <summary>
        /// Scrolls the selected row and the next three into view, so the selection does not land on
        /// the bottom edge; this only runs with more than one node, and any error is ignored.
        /// </summary>
        private void ScrollSeletedTreeItemIntoView()
        {
            try
            {
                if (CtlTreeGrid.SelectedIndex > -1)
                {
                    if (CtlTreeGrid.View != null && CtlTreeGrid.View.Nodes.Count > 1)
                    {
                        CtlTreeGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlTreeGrid.SelectedIndex, 0));
                        CtlTreeGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlTreeGrid.SelectedIndex + 1, 0));
                        CtlTreeGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlTreeGrid.SelectedIndex + 2, 0));
                        CtlTreeGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlTreeGrid.SelectedIndex + 3, 0));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises delete to the host and then flags the stored state as modified.
        /// </summary>
        private void DelCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteEventHandler?.Invoke(this, EventArgs.Empty);
            lanravanThemeItemCollapsed.IsModified = true;
        }

        private void ShowPropsCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            ShowPropsEventHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds the ResourceID only once, so ListeExpanded holds no duplicates and a single Remove
        /// on collapse clears it.
        /// </summary>
        private void CtlTreeGrid_NodeExpanded(object sender, NodeExpandedEventArgs e)
        {
            if (e.Node.Item is LanravanThemeItem lcItem)
            {
                if (!lanravanThemeItemCollapsed.ListeExpanded.Contains(lcItem.ResourceID))
                {
                    lanravanThemeItemCollapsed.ListeExpanded.Add(lcItem.ResourceID);
                    lanravanThemeItemCollapsed.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Collapsing removes the node and, recursively, all its descendants from ListeExpanded, so
        /// nested expansion is not stored for a closed branch.
        /// </summary>
        private void CtlTreeGrid_NodeCollapsed(object sender, NodeCollapsedEventArgs e)
        {
            if (e.Node.Item is LanravanThemeItem lcItem)
            {
                lanravanThemeItemCollapsed.ListeExpanded.Remove(lcItem.ResourceID);
                lanravanThemeItemCollapsed.IsModified = true;

                // Delete all reources IDs of possible expanded childnodes
                if (e.Node.HasChildNodes)
                {
                    RemoveExpanded(e.Node);
                }
            }
        }

        /// <summary>
        /// Depth-first over child nodes; it only descends through nodes whose item is a
        /// LanravanThemeItem.
        /// </summary>
        private void RemoveExpanded(TreeNode node)
        {

            foreach (var lcChild in node.ChildNodes)
            {
                if (lcChild.Item is LanravanThemeItem lcItem)
                {
                    lanravanThemeItemCollapsed.ListeExpanded.Remove(lcItem.ResourceID);

                    if (lcChild.HasChildNodes)
                    {
                        RemoveExpanded(lcChild);
                    }
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by rtDisposed, so repeated calls do nothing. Removing a new delegate instance
        /// works because delegates with the same target and method compare equal.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                this.rtHandle.Dispose();

                if (CtlTreeGrid != null)
                {
                    CtlTreeGrid.Loaded -= new RoutedEventHandler(this.CtlTreeGridLoaded);
                    CtlTreeGrid.RequestTreeItems -= new EventHandler<TreeGridRequestTreeItemsEventArgs>(this.RequestCtlTreeItems);
                    CtlTreeGrid?.Dispose();
                }
            }
            rtDisposed = true;
        }

        /// <summary>
        /// Stores the top visible row: an offset of 250.7 with RowHeight 24 becomes 250 / 24 ≈
        /// 10.4, truncated to 10. Only positive offsets that actually changed are recorded.
        /// </summary>
        private void CtlTreeGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (lanravanThemeItemCollapsed == null)
            {
                return;
            }

            if (e.VerticalOffset > 0 && e.VerticalChange != 0)
            {
                lanravanThemeItemCollapsed.VerticalOffset = (int)((int)e.VerticalOffset / CtlTreeGrid.RowHeight);
                lanravanThemeItemCollapsed.IsModified = true;
            }
        }

        /// <summary>
        /// Double-clicking a chapter toggles it; the event's row index goes straight to the
        /// resolver, unlike the drag controller, which subtracts one.
        /// </summary>
        private void CtlTreeGrid_CellDoubleTapped(object sender, TreeGridCellDoubleTappedEventArgs e)
        {
            LanravanThemeItem lcSelectedItem = e.Record as LanravanThemeItem;

            if (lcSelectedItem != null && lcSelectedItem.Type == ELanravanThemeItemType.Chapter)
            {
                TreeNode lcNode = TreeGridIndexResolver.GetNodeAtRowIndex(TreeGrid, e.RowColumnIndex.RowIndex);

                if (lcNode == null)
                {
                    return;
                }

                if (lcNode.IsExpanded)
                {
                    TreeGrid.CollapseNode(lcNode);
                }
                else if (!lcNode.IsExpanded)
                {
                    TreeGrid.ExpandNode(lcNode);
                }
            }
        }
    }

    /// <summary>
    /// Grid drag-drop controller that records the dragged source at drag start and the target and
    /// position at drop, then passes them to ThemeItemsTree.ProcessDragAndDrop.
    /// </summary>
    public class ThemeItemsTreeGridRowDragDropController : TreeGridRowDragDropController
    {

        private readonly ThemeItemsTree rtThemeItemsTree;
        private LanravanThemeItem rtSourceLanravanThemeItem;
        private LanravanThemeItem rtTargetLanravanThemeItem;
        private DropPosition rtDropPosition;

        public ThemeItemsTreeGridRowDragDropController(ThemeItemsTree pmThemeItemsTree)
        {
            this.rtThemeItemsTree = pmThemeItemsTree;
        }

        protected override void ProcessOnDragStarting(MouseEventArgs pmArgs, Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex pmRowColumnIndex)
        {
            // The view's node index is one less than the grid row index, so RowIndex - 1 picks the
            // node under the pointer.
            LanravanThemeItem lcLanravanThemeItem = this.rtThemeItemsTree.TreeGrid.View.GetNodeAt(pmRowColumnIndex.RowIndex - 1).Item as LanravanThemeItem;

            // When the row holds no LanravanThemeItem, the source from the previous drag is kept
            // and is the one checked below.
            if (lcLanravanThemeItem != null)
            {
                rtSourceLanravanThemeItem = lcLanravanThemeItem;
            }

            ExtendedUserInfos lcExtendedUserInfos = (Helpers.StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector).ExtendedUserInfos;

            // If the user may not drag this item, the base method is not called, so no drag
            // starts.
            if (UserInfosAcessHelper.CanDragDropThemeTreeItem(rtSourceLanravanThemeItem, lcExtendedUserInfos.UserInfos))
            {
                base.ProcessOnDragStarting(pmArgs, pmRowColumnIndex);
            }
        }

        /// <summary>
        /// The grid's own drop runs first, then the server update. A position of None closes the
        /// indicators and makes no change; nothing happens at all without a recorded source.
        /// </summary>
        protected override async void ProcessOnDrop(DragEventArgs pmArgs, Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex pmRowColumnIndex)
        {
            // A row without a LanravanThemeItem keeps the target from the earlier drop.
            LanravanThemeItem lcLanravanThemeItem = this.rtThemeItemsTree.TreeGrid.View.GetNodeAt(pmRowColumnIndex.RowIndex - 1).Item as LanravanThemeItem;

            if (lcLanravanThemeItem != null)
            {
                rtTargetLanravanThemeItem = lcLanravanThemeItem;
            }

            if (rtSourceLanravanThemeItem != null)
            {
                rtDropPosition = GetDropPosition(pmArgs, pmRowColumnIndex);

                if (rtDropPosition != DropPosition.None)
                {
                    base.ProcessOnDrop(pmArgs, pmRowColumnIndex);

                    // Because this override is async void, an exception thrown by the awaited call
                    // is logged here and not returned to the caller.
                    try
                    {
                        await rtThemeItemsTree.ProcessDragAndDrop(rtSourceLanravanThemeItem, rtTargetLanravanThemeItem, rtDropPosition);
                    }
                    catch (Exception _e)
                    {
                        Logger.Log(_e);
                    }
                }
                else
                {
                    CloseDragIndicators();
                }
            }
        }
    }
}
