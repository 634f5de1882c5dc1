/*
 * Shows the elements of a StarDim as a WPF tree in TreeViewNodes, styles itself from a
 * PresAppearance, and reports each accepted selection to the owning IStarObj. FillUserControl
 * loads the dimension's elements and localized captions into the TreeViewModel, which is read
 * lazily from DataContext, so DataContext must be a TreeViewModel before it is called. A user
 * selection and the SelectedStarElement setter both go through
 * TreeViewNodes_OnSelectedItemChanged. That handler drops quick repeats, expands the element's
 * ancestors, selects its container, and passes the element to the view model and StarObj.
 * _selectedStarElement and _lastSelectionTime carry the selection state between these calls.
 * PrevNode and NextNode move the selection by walking the generated TreeViewItem containers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Models;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.MetaInfos;
using Unity;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for Tree.xaml
    /// </summary>
    public partial class Tree : UserControl, IStandardLanravanControl
    {
        public delegate void SelectedNodesChanged(object sender, RoutedPropertyChangedEventArgs<object> e);

        /// <summary>
        /// Cache for the DataContext cast done by the TreeViewModel property; CleanUp resets it to
        /// null so the next access reads DataContext again.
        /// </summary>
        private TreeViewModel _treeViewModel;

        private List<StarElement> dimElements;

        private StarElement elementAltToSelect;

        public bool firstenter = true;
        private bool flatnodes;
        private List<StarElement> hierDimElements;

        /// <summary>
        /// Set by AfterLoaded so that the remembered selection is restored only on the first Loaded
        /// event, even if the control is unloaded and loaded again.
        /// </summary>
        private bool loaded;

        private bool menutree;

        private string printString = "";

        private bool selectionChangedWithCode;

        private StarElement skipeventelement;

        private StarDim stardim;
        private string _selectionHistory;
        /// <summary>
        /// Element last accepted by the selection handler or re-clicked by the user; the handler
        /// also uses it as the old value when the event carries no previous StarElement.
        /// </summary>
        private StarElement _selectedStarElement;
        /// <summary>
        /// Time of the last accepted selection. It starts at DateTime.MinValue, so the first
        /// selection is never treated as a quick repeat.
        /// </summary>
        private DateTime _lastSelectionTime;

        /// <summary>
        /// All setup runs inside one try block, so a failure is only written to debug output and
        /// the control is still created, with the later steps (Tag, TreeActions, visibility) left
        /// undone.
        /// </summary>
        public Tree(PresBaseObj pmPresBaseObj, IStarObj starObj)
        {
            try
            {
                InitializeComponent();
                TreeViewNodes.Loaded += TreeElementsView_Loaded;
                TreeViewNodes.MouseEnter += TreeElementsView_MouseEnter;

                DialogService = CommonControlsStaticInstances.Container.Resolve<IDialogService>();

                if (starObj != null)
                {
                    StarObj = starObj;
                }

                if (pmPresBaseObj != null)
                {
                    PresBaseObject = pmPresBaseObj;

                    PresAppearance = pmPresBaseObj.PresAppearance;

                    // A stored ExpandNodeLevel of 0 is mapped to level 1, so the first level is
                    // expanded; any other value, such as 3, is taken as it is.
                    if (PresBaseObject is ItemsBasisObj pmItemBaseObj)
                    {
                        if (pmItemBaseObj.ExpandNodeLevel == 0)
                        {
                            ExpandLevel = 1;
                        }
                        else
                        {
                            ExpandLevel = pmItemBaseObj.ExpandNodeLevel;
                        }
                    }
                }

                // The inner tree holds a reference back to this control, so code that only has the
                // TreeView can reach it.
                TreeViewNodes.Tag = this;
                TreeActions = new List<ETreeAction>();
                TreeViewNodes.Visibility = Visibility.Visible;

                _selectionHistory = "0";
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }
        }

        public BelveRio.Infrastructure.IDialogService DialogService { get; set; }

        public bool BlockActionAfterLoaded { get; set; }

        public bool BlockActions { get; set; }

        public bool DoesAfterLoaded { get; set; }

        public bool ExpandAll { get; set; }
        public int ExpandLevel { get; set; }

        public bool FromExpanded { get; set; }
        public bool IsEmbeddedControl { get; set; }

        public PresAppearance PresAppearance { get; set; }
        public PresBaseObj PresBaseObject { get; set; }

        public IStarObj StarObj { get; set; }

        /// <summary>
        /// Liefert Key oder Alias (numerischen Teil) - zur Unterstützung der UebergabeScale
        /// </summary>
        public int AliasOrKey
        {
            // Gives 0 when the presentation object is not an ItemsBasisObj; otherwise it gives the
            // key or alias number from its ItemInfos.
            get
            {
                if (!(PresBaseObject is ItemsBasisObj item))
                {
                    return 0;
                }
                return item.ItemInfos.KeyOrAliasNr;
            }
        }

        /// <summary>
        /// Drops references to the presentation, dimension, star object and dialog service, and
        /// empties the view model's element collection before letting go of the model.
        /// </summary>
        public void CleanUp()
        {
            PresAppearance = null;
            PresBaseObject = null;
            this.stardim = null;
            StarObj = null;
            this.DialogService = null;

            if (_treeViewModel != null)
            {
                _treeViewModel.StarElements.Clear();
                _treeViewModel.SelectedStarElement = null;
                _treeViewModel = null;
            }

            this.hierDimElements = null;
            this.skipeventelement = null;
        }

        private void ExpandUptoLevel(TreeViewItem tn, int level)
        {
            if (tn.DataContext is StarElement star && level >= star.DisplayLevel)
            {
                tn.IsExpanded = true;
                foreach (TreeViewItem sub in tn.Items)
                {
                    ExpandUptoLevel(sub, level);
                }
            }
        }

        public StarElement SelectedStarElement
        {
            // Setting this does not just store the value; it runs the full selection handler with
            // the current element as the old value. So the 500 ms repeat check, the tree expansion
            // and the StarObj notification all apply, and setting null changes nothing.
            get => _selectedStarElement;
            set
            {
                TreeViewNodes_OnSelectedItemChanged(null, new RoutedPropertyChangedEventArgs<object>(_selectedStarElement, value));
            }
        }

        public void SelectStarElement(StarElement el)
        {
            SelectedStarElement = el;
        }

        public TreeViewModel TreeViewModel
        {
            // The DataContext is cast once and cached. A DataContext of another type throws here,
            // and a null DataContext returns null and is read again on the next access.
            get
            {
                if (_treeViewModel == null)
                {
                    _treeViewModel = (TreeViewModel)DataContext;
                }

                return _treeViewModel;
            }
        }

        public event SelectedNodesChanged SelectionTreeItemChanged;

        private void FireSelectedNodesCollectionChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SelectionTreeItemChanged?.Invoke(TreeViewNodes, e);
        }


        public List<ETreeAction> TreeActions { get; set; }
        public bool VisibilityChangedDuringPrinting { get; set; }

        /// <summary>
        /// Each value is written to both the UserControl and the inner TreeViewNodes so they stay
        /// the same. Empty colours fall back to white background and black text and border, a
        /// negative border thickness becomes 0, a font size of 0 or less uses the default size, and
        /// an empty font name uses the default font.
        /// </summary>
        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance == null)
            {
                return;
            }

            SolidColorBrush backgroundBrush = presAppearance.BackColor.isEmpty ? StyleHelper.WhiteBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
            Background = backgroundBrush;
            TreeViewNodes.Background = backgroundBrush;

            SolidColorBrush foregroundBrush = presAppearance.ForeColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);
            Foreground = foregroundBrush;
            TreeViewNodes.Foreground = foregroundBrush;
            // The item template takes its text colour from the ThemeProvider resource, so the
            // foreground is passed on there as well when that resource exists.
            if (Resources["ThemeProvider"] is ThemeProvider provider)
            {
                provider.TreeViewItemForeground = foregroundBrush;
            }

            BorderBrush = presAppearance.BorderColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

            // Example: a BorderThickness of 2 gives a uniform 2-unit border, and -1 gives no
            // border.
            BorderThickness = presAppearance.BorderThickness >= 0 ? new Thickness(presAppearance.BorderThickness) : new Thickness(0);
            TreeViewNodes.BorderThickness = BorderThickness;
            TreeViewNodes.BorderBrush = BorderBrush;

            double fontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
            FontSize = fontSize;
            TreeViewNodes.FontSize = fontSize;

            FontFamily fontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new FontFamily(StyleHelper.DefaultFontName) : new FontFamily(presAppearance.FontData.Name);
            FontFamily = fontFamily;
            TreeViewNodes.FontFamily = fontFamily;

            FontWeight fontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            FontWeight = fontWeight;
            TreeViewNodes.FontWeight = fontWeight;

            FontStyle fontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
            FontStyle = fontStyle;
            TreeViewNodes.FontStyle = fontStyle;
        }

        public void FillUserControl(IStarObj starObj, StarDim starDim)
        {
            // The hierarchy is filled before Elements is read, so that the captions are built from
            // the filled element list.
            starDim.FillHierElements(false, false, 0);

            TreeViewModel.StarDim = starDim;

            // A StarSubset sets IsSubset to true; any other dimension leaves the flag as it was.
            if (starDim is StarSubset)
            {
                TreeViewModel.IsSubset = true;
            }
            TreeViewModel.StarElements = LanguageHelper.GetElementCaptions(starDim.Elements,
                out List<string> doubleCaptionsList);

            // Every caption that LanguageHelper reports as appearing more than once is logged. The
            // tree still shows all elements, so several nodes can share one caption.
            foreach (string caption in doubleCaptionsList)
            {
                Logger.LogInfo($"!!! Tree - double caption for element '{starDim.Caption}' - '{caption}'");
            }
        }

        /// <summary>
        /// Searches only the top-level items of TreeViewNodes and compares them by ID, so an
        /// element nested under a parent is not found here. If a matching item has a generated
        /// container, that container is selected and expanded and then returned; otherwise the
        /// method returns null. Exceptions are written to debug output and the container found so
        /// far is returned.
        /// </summary>
        public TreeViewItem FindClientMemInTreeAndSelectNode(StarElement foundMemIn)
        {
            TreeViewItem tv = null;
            try
            {
                if (foundMemIn != null)
                {
                    bool foundIn = false;
                    if (TreeViewNodes.ItemsSource != null)
                    {
                        if (TreeViewModel.StarElements?.Count > 0)
                        {
                            foreach (object item in TreeViewNodes.ItemsSource)
                            {
                                if (item is StarElement el)
                                {
                                    // Only an element with a non-null ID can match, so an element
                                    // whose ID is null is never found.
                                    if (el.ID != null && el.ID.Equals(foundMemIn.ID))
                                    {
                                        tv = TreeViewNodes.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                                        foundIn = tv != null;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (foundIn)
                    {
                        selectionChangedWithCode = true;
                        tv.IsSelected = true;
                        tv.IsExpanded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex);
            }

            return tv;
        }

        /// <summary>
        /// Runs once, when the tree first loads. If nothing is selected yet and this is not a menu
        /// tree, the alternative element becomes the selection, which is then looked up among the
        /// top-level nodes and selected. DoesAfterLoaded is true only while that selection runs.
        /// </summary>
        private void AfterLoaded()
        {
            loaded = true;
            DoesAfterLoaded = true;

            if (_selectedStarElement == null && !menutree && elementAltToSelect != null)
            {
                _selectedStarElement = elementAltToSelect;
            }

            if (_selectedStarElement != null)
            {
                FindClientMemInTreeAndSelectNode(_selectedStarElement);
            }
            DoesAfterLoaded = false;
        }


        private void TreeElementsView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                AfterLoaded();
            }
        }

        /// <summary>
        /// Only the first mouse entry reads SelectedValue; the value is thrown away, and the flag
        /// is cleared on every entry.
        /// </summary>
        private void TreeElementsView_MouseEnter(object sender, MouseEventArgs e)
        {
            //first enter after initializing control
            if (firstenter)
            {
                _ = TreeViewNodes.SelectedValue;
            }
            firstenter = false;
        }

        /// <summary>
        /// Records that a node was expanded. Nothing in this class sets the flag back to false.
        /// </summary>
        private void TreeElementsViewOnExpanding(object sender, Syncfusion.Windows.Tools.Controls.ExpandingCollapsingEventArgs e)
        {
            FromExpanded = true;
        }

        /// <summary>
        /// Does nothing on an empty tree. With no current container it selects the first root item,
        /// and when FindPreviousItem finds nothing it also falls back to the first root item.
        /// </summary>
        public void PrevNode()
        {
            if (TreeViewNodes != null)
            {
                if (TreeViewNodes.Items.Count < 1)
                {
                    return;
                }

                if (GetCurrentTreeViewItem == null)
                {
                    SelectFirstRootItem();
                }
                else
                {
                    TreeViewItem prevItem = FindPreviousItem(GetCurrentTreeViewItem);
                    if (prevItem == null)
                    {
                        SelectFirstRootItem();
                    }
                    else
                    {
                        prevItem.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors PrevNode: an empty tree is left alone, and a missing current container or a
        /// missing next item both select the first root item.
        /// </summary>
        public void NextNode()
        {
            if (TreeViewNodes != null)
            {
                if (TreeViewNodes.Items.Count < 1)
                {
                    return;
                }

                if (GetCurrentTreeViewItem == null)
                {
                    SelectFirstRootItem();
                }
                else
                {
                    TreeViewItem nextItem = FindNextItem(GetCurrentTreeViewItem);
                    if (nextItem == null)
                    {
                        SelectFirstRootItem();
                    }
                    else
                    {
                        nextItem.IsSelected = true;
                    }
                }
            }
        }

        private void SelectFirstRootItem()
        {
            if (TreeViewNodes.ItemContainerGenerator.ContainerFromIndex(0) is TreeViewItem first)
            {
                first.IsSelected = true;
            }
        }

        /// <summary>
        /// An item with children steps into its first child. A leaf inside a parent container steps
        /// to its next sibling, or, as the last child, climbs via FindFirstNextParent. A top-level
        /// leaf advances the root CurrentPosition. Example: with 3 roots and position 1 it moves to
        /// position 2 and returns that container; at position 2 it returns the item itself.
        /// </summary>
        private TreeViewItem FindNextItem(TreeViewItem item)
        {
            if (item.Items.Count < 1)
            {
                if (item.Parent is TreeViewItem parent)
                {
                    int iIndex = parent.Items.IndexOf(item);
                    if (iIndex >= 0 && iIndex < parent.Items.Count - 1)
                    {
                        return (TreeViewItem)parent.Items[iIndex + 1];
                    }

                    if (iIndex == parent.Items.Count - 1)
                    {
                        return FindFirstNextParent(parent);
                    }
                }

                if (TreeViewNodes.Items.Count > TreeViewNodes.Items.CurrentPosition + 1)
                {
                    int nPosition = TreeViewNodes.Items.CurrentPosition + 1;
                    if (nPosition < TreeViewNodes.Items.Count)
                    {
                        TreeViewNodes.Items.MoveCurrentToPosition(nPosition);
                    }
                    return GetCurrentTreeViewItem;
                }

                return item;
            }

            // An item with children moves to its first child.
            return (TreeViewItem)item.Items[0];
        }

        /// <summary>
        /// Uses the current position of the root items' collection view, so it only ever returns a
        /// top-level container, never a nested node.
        /// </summary>
        public TreeViewItem GetCurrentTreeViewItem => (TreeViewItem)TreeViewNodes.ItemContainerGenerator.ContainerFromIndex(TreeViewNodes.Items.CurrentPosition);

        /// <summary>
        /// Walks up until an ancestor has a following sibling and returns that sibling. If no
        /// TreeViewItem lies above, it returns the topmost parent it reached rather than moving on
        /// to the next root.
        /// </summary>
        private static TreeViewItem FindFirstNextParent(TreeViewItem parent)
        {
            DependencyObject grandParent = parent.Parent;
            if (grandParent is TreeViewItem item)
            {
                int iIndex = item.Items.IndexOf(parent);
                if (iIndex + 1 < item.Items.Count)
                {
                    return (TreeViewItem)item.Items[iIndex + 1];
                }

                return FindFirstNextParent((TreeViewItem)parent.Parent);
            }
            return parent;
        }

        /// <summary>
        /// Inside a parent, the previous sibling's deepest last descendant is returned, and the
        /// first child returns its parent. Otherwise the root CurrentPosition moves back one. At
        /// position 0 the target is -1, so nothing moves and the same root container is returned
        /// again.
        /// </summary>
        private TreeViewItem FindPreviousItem(TreeViewItem item)
        {
            if (item.Parent is TreeViewItem parent)
            {
                int iIndex = parent.Items.IndexOf(item);
                if (iIndex > 0 && iIndex < parent.Items.Count)
                {
                    return FindLastChildren((TreeViewItem)parent.Items[iIndex - 1]);
                }

                if (iIndex == 0)
                {
                    return parent;
                }
            }

            if (TreeViewNodes.Items.Count > 0)
            {
                int nPosition = TreeViewNodes.Items.CurrentPosition - 1;
                if (nPosition >= 0)
                {
                    TreeViewNodes.Items.MoveCurrentToPosition(nPosition);
                }
                return GetCurrentTreeViewItem;
            }

            return item;
        }

        /// <summary>
        /// Repeatedly takes the last child. Example: if the last child of A is B and the last child
        /// of B is the leaf C, the result is C; an item without children is returned unchanged.
        /// </summary>
        private TreeViewItem FindLastChildren(TreeViewItem parent)
        {
            while (parent.Items.Count > 0)
            {
                parent = (TreeViewItem)parent.Items[parent.Items.Count - 1];
            }

            return parent;
        }

        /// <summary>
        /// Counts only the elements held in the view model, so the model must already be filled.
        /// </summary>
        public int GetAlleElementsCount()
        {
            return TreeViewModel.StarElements.Count;
        }

        /// <summary>
        /// The order of steps matters. First the collapsed ancestors are expanded, then
        /// UpdateLayout generates the containers for the newly visible children, and only then can
        /// the recursive search find the element's container. The method returns false when no
        /// container is found.
        /// </summary>
        public bool SetSelectedStarElement(StarElement el)
        {
            ExpandAllParentNodes(TreeViewNodes, el);
            UpdateLayout();
            TreeViewItem itemToSelect = FindTviFromObjectRecursive(TreeViewNodes, el);
            if (itemToSelect != null)
            {
                itemToSelect.IsSelected = true;
                return true;
            }
            return false;
        }

        public void ExpandWithNodeLevel()
        {
        }

        /// <summary>
        /// Depth-first search through generated containers only: it checks the direct container of
        /// the object at this level, then searches inside each child container in turn. Nodes under
        /// collapsed or ungenerated branches are not found, and a null control gives null.
        /// </summary>
        public TreeViewItem FindTviFromObjectRecursive(ItemsControl ic, object o)
        {

            if (ic != null)
            {
                //Search for the object model in first level children (recursively)
                if (ic.ItemContainerGenerator.ContainerFromItem(o) is TreeViewItem tvi) return tvi;

                //Loop through user object models
                foreach (StarElement i in ic.ItemContainerGenerator.Items)
                {
                    //Get the TreeViewItem associated with the iterated object model
                    if (ic.ItemContainerGenerator.ContainerFromItem(i) is TreeViewItem tvi2)
                    {
                        tvi = FindTviFromObjectRecursive(tvi2, o);
                        if (tvi != null) return tvi;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Example: for C under B under the root element A, pass 1 collects [B, A]. Pass 2 reverses
        /// the list and expands A from the root and then B from A's container, after which C's
        /// container exists.
        /// </summary>
        public void ExpandAllParentNodes(ItemsControl ic, StarElement childIn)
        {
            List<StarElement> parentsToExpand = [];

            if (ic != null)
            {
                if (childIn != null)
                {
                    //pass 1, make sure all parents of childIn are collected in parentsToExpand
                    CollectAllCollapsedParentNodes(ic, childIn, parentsToExpand);
                    //pass 2, expand all nodes in parentsToExpand
                    if (parentsToExpand.Count > 0)
                    {
                        ExpandAllCollapsedParentNodes(ic, parentsToExpand);
                    }
                }
            }
        }

        private void CollectAllCollapsedParentNodes(ItemsControl ic, StarElement childIn, List<StarElement> parentsToExpandIn)
        {
            // Climbs from the child through Parent, adding each parent, until it reaches an
            // element that has its own container in the root control, an element without a parent,
            // or a parent that is already listed; the last check stops the climb on a cycle.
            if (!(ic.ItemContainerGenerator.ContainerFromItem(childIn) is TreeViewItem tvi) && childIn.Parent != null && !parentsToExpandIn.Contains(childIn.Parent))
            {
                parentsToExpandIn.Add(childIn.Parent);
                CollectAllCollapsedParentNodes(ic, childIn.Parent, parentsToExpandIn);
            }
        }

        private void ExpandAllCollapsedParentNodes(ItemsControl ic, List<StarElement> parentsToExpandIn)
        {
            // Reverses the caller's list in place so expansion goes from the outermost ancestor
            // inward; each container can only be looked up inside its expanded parent.
            parentsToExpandIn.Reverse();
            foreach (StarElement parentToExpand in parentsToExpandIn)
            {
                TreeViewItem tvi = ic?.ItemContainerGenerator.ContainerFromItem(parentToExpand) as TreeViewItem;
                if (tvi != null && tvi.IsExpanded == false)

                {
                    tvi.IsExpanded = true;
                    // The layout update generates the children's containers so the next ancestor
                    // can be found inside this one.
                    tvi.UpdateLayout();
                }

                // The search continues inside this container. If a container was not found, ic
                // becomes null and every later lookup also gives null, so the expansion stops
                // there.
                ic = tvi;
            }
        }

        /// <summary>
        /// Ignores null arguments, a null new value and values that are not StarElements. A new
        /// element whose caption equals the previous one is dropped when it comes within 500 ms of
        /// the last accepted selection. Example: selecting "Q1" at 0 ms and again at 300 ms drops
        /// the second event, while the same selection at 700 ms is accepted.
        /// </summary>
        private void TreeViewNodes_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DateTime start = DateTime.Now;

            // The comparison is by caption, not by identity, so two different elements with the
            // same caption are also treated as a repeat within the 500 ms window.
            if (e != null)
            {
                if (e.NewValue != null)
                {
                    if (e.NewValue is StarElement el)
                    {
                        string selectionOld = "";
                        if (e.OldValue is StarElement old)
                        {
                            selectionOld = old.Caption;
                        }
                        else if (_selectedStarElement?.Caption != null)
                        {
                            selectionOld = _selectedStarElement.Caption;
                        }

                        //0002723: Tastaturnavigation in WpfTreeView: es wird beim Übergang horizontal nach vertikal auch immer gleich ein Element gedoppelt ausgewählt
                        if (string.Equals(el.Caption, selectionOld))
                        {
                            if ((start - _lastSelectionTime).TotalMilliseconds < 500)
                            {
                                Logger.LogDebug($"TreeViewNodes_OnSelectedItemChanged new '{el.Caption}' - old '{selectionOld}'");
                                Logger.LogDebug($"TreeViewNodes_OnSelectedItemChanged RETURN < 500ms clicking");
                                return;
                            }
                        }

                        // The state is stored before SetSelectedStarElement selects the container,
                        // so a same-caption selection change that arrives within 500 ms of this
                        // point is dropped by the check above.
                        _selectedStarElement = el;
                        _lastSelectionTime = start;
                        this.SetSelectedStarElement(el);
                        TreeViewModel.SelectedStarElement = _selectedStarElement;
                        // The notification reports no removed items and the new element as the
                        // only added item, whatever was selected before.
                        StarObj.CallSelectionChanged(this, new SelectionChangedEventArgs(TreeView.SelectedItemChangedEvent, new List<object>(), new List<object>() { el }));
                    }
                }
            }
        }

        public void SelectFirstTreeNodeLevel()
        {
            _ = DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "NotYetImplemented".GetLocalized(), DialogType = DialogType.OkOnly, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
        }

        public void SelectPreviousTreeNode()
        {
            _ = DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "NotYetImplemented".GetLocalized(), DialogType = DialogType.OkOnly, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
        }

        public void SelectPreviousTreeNodeParent()
        {
            _ = DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "NotYetImplemented".GetLocalized(), DialogType = DialogType.OkOnly, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
        }

        public void SelectTreeNodeByName(string name)
        {
            _ = DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "NotYetImplemented".GetLocalized(), DialogType = DialogType.OkOnly, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });

        }

        public void SelectNextTreeNode()
        {
            _ = DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "NotYetImplemented".GetLocalized(), DialogType = DialogType.OkOnly, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });

        }

        public void SelectNextTreeNodeChild()
        {
            _ = DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "NotYetImplemented".GetLocalized(), DialogType = DialogType.OkOnly, DialogIcon = DialogIcon.Warning, CanMaximize = false, CanResize = false });
        }

        /// <summary>
        /// Damit auch ein Element mit Click geneu selektiert werden kann, das schon selektiert war    
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSetter_OnHandler(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the click lands on the TextBlock of the element that is already
            // selected. It then repeats the view-model update and the StarObj notification
            // directly, without the 500 ms check, and marks the event handled.
            if (e.OriginalSource is TextBlock txtBlk)
            {
                if (txtBlk.DataContext is StarElement el)
                {
                    if (el.Equals(_selectedStarElement))
                    {
                        _selectedStarElement = el;
                        TreeViewModel.SelectedStarElement = el;
                        StarObj.CallSelectionChanged(this, new SelectionChangedEventArgs(TreeView.SelectedItemChangedEvent, new List<object>(), new List<object>() { el }));
                        e.Handled = true;
                    }

                }
            }
        }

        #region IStandardLanravanControl

        /// <summary>
        /// Explicit interface member that simply passes the control's normal FrameworkElement.Style
        /// through.
        /// </summary>
        Style IStandardLanravanControl.Style
        {
            get { return base.Style; }
            set { base.Style = value; }
        }

        #endregion
    }
}
