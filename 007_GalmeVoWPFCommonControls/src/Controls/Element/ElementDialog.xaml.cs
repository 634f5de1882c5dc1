/*
 * A WPF user control for picking one element of a dimension, either from a hierarchical tree grid
 * or from a flat list of search hits in a second grid. One of three Init overloads fills
 * rtStarDimExt, either as a parent/child hierarchy built from a StarDim or as flat rows, then
 * preselects a row and sets the title. The tree grid loads its rows on demand through
 * RequestCtlTreeItems. Typing in the filter box fills filterList from the row captions after a 500
 * ms pause. The two grids' selection handlers clear each other, so CanExec and GetData see one
 * choice, and Enter or a double click raises InvokeCloseControl with Ok.
 */
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.TreeGrid;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace GalmeVo.WPF.CommonControls.Controls.Element
{
    /// <summary>
    /// Interaction logic for ElementDialog.xaml
    /// </summary>
    public partial class ElementDialog : UserControl, IClosableControl
    {
        #region --- Members -------------------------------------------------------------------
        /// <summary>
        /// When true, PopulateParentAndChildrenProps creates no Children lists and links no
        /// parents, so the rows stay flat; it defaults to false.
        /// </summary>
        bool ignoreHierarchie;

        /// <summary>
        /// Every row in source order, rebuilt by each Init; the top tree level, the preselection
        /// and both filters scan this list.
        /// </summary>
        private List<ElementTreeGridRow> rtStarDimExt;
        /// <summary>
        /// The same list instance stays bound to ctlFilterTree and is cleared and refilled in
        /// place, which is why ItemsSource is set to null and back after each refill.
        /// </summary>
        private List<ElementTreeGridRow> filterList = new List<ElementTreeGridRow>();

        /// <summary>
        /// The combo handlers write scope and restriction into this object, and GetData(ref ...)
        /// copies those two fields out to the caller's row.
        /// </summary>
        private StarUltimateColRow _starUltimateCol = null;
        /// <summary>
        /// Set only by the StarDim overload of Init; GetData(ref ...) assigns it to the chosen
        /// element's Dim.
        /// </summary>
        private StarDim _starDim = null;

        /// <summary>
        /// Upper-cased filter text, compared with upper-cased captions so matching ignores case.
        /// </summary>
        private string lcFiltertoupper = "";
        /// <summary>
        /// Smallest Lvl among the built rows; it stays int.MaxValue when the dimension has no
        /// elements.
        /// </summary>
        private int rtTopElementsLevel;

        /// <summary>
        /// Points at CanExec after construction, so the host can ask whether exactly one row is
        /// chosen.
        /// </summary>
        public Func<bool> CanExecuteOkFunc;
        #endregion --- Members ----------------------------------------------------------------
        #region --- Properties ----------------------------------------------------------------
        public StarUltimateColRow StarUltimateCol
        {
            get { return _starUltimateCol; }
            set
            {
                // The setter stores the result of ProtobufHelper.Clone instead of the passed
                // object, so combo edits land in the stored object and reach the caller only
                // through GetData(ref ...).
                _starUltimateCol = ProtobufHelper.Clone(value);
            }
        }
        #endregion --- Properties -------------------------------------------------------------
        #region --- Constructors --------------------------------------------------------------
        public ElementDialog()
        {
            InitializeComponent();
            CanExecuteOkFunc = new Func<bool>(() => CanExec());

            // PreviewKeyDown tunnels, so this control sees arrow keys and Enter before the tree
            // grid handles them.
            PreviewKeyDown += ElementDialog_PreviewKeyDown;

            filterList = new List<ElementTreeGridRow>();
        }
        #endregion --- Constructors -----------------------------------------------------------
        #region --- Events --------------------------------------------------------------------
        public event EventHandler<DialogResult> InvokeCloseControl;
        #endregion --- Events -----------------------------------------------------------------
        #region --- Methods -------------------------------------------------------------------
        /// <summary>
        /// Right expands and Left collapses the selected row, and only when it has children.
        /// e.Handled is set only when the node actually changes state, so otherwise the grid's own
        /// arrow navigation still runs.
        /// </summary>
        private void ElementDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                if (ctlTreeGrid.SelectedItem is ElementTreeGridRow row && row.Children.Count > 0)
                {
                    // The selected data item is turned into a grid row index and then into its
                    // TreeNode, because ExpandNode and CollapseNode take nodes, not data items.
                    int rowIndex = TreeGridIndexResolver.ResolveToRowIndex(ctlTreeGrid, row);
                    TreeNode expandNodeAtRowIndex = TreeGridIndexResolver.GetNodeAtRowIndex(ctlTreeGrid, rowIndex);
                    if (expandNodeAtRowIndex != null)
                    {
                        if (!expandNodeAtRowIndex.IsExpanded)
                        {
                            e.Handled = true;
                            ctlTreeGrid.ExpandNode(expandNodeAtRowIndex);
                        }
                    }
                }
            }
            else if (e.Key == Key.Left)
            {
                if (ctlTreeGrid.SelectedItem is ElementTreeGridRow row && row.Children.Count > 0)
                {
                    int rowIndex = TreeGridIndexResolver.ResolveToRowIndex(ctlTreeGrid, row);
                    TreeNode collapseNodeAtRowIndex = TreeGridIndexResolver.GetNodeAtRowIndex(ctlTreeGrid, rowIndex);
                    if (collapseNodeAtRowIndex != null)
                        if (collapseNodeAtRowIndex.IsExpanded)
                        {
                            e.Handled = true;
                            ctlTreeGrid.CollapseNode(collapseNodeAtRowIndex);
                        }
                }
            }
            else if (e.Key == Key.Enter)
            {
                // Enter closes with Ok whether or not CanExec holds.
                e.Handled = true;
                InvokeCloseControl?.Invoke(this, DialogResult.Ok);
            }
        }

        private bool CanExec()
        {
            // XOR gives true only when exactly one grid has a selection: tree 3 and filter -1
            // gives true, while both -1 or both set gives false.
            return ctlTreeGrid.SelectedIndex > -1 ^ ctlFilterTree.SelectedIndex > -1; // nur eine Auswahl erfolgt
        }

        /// <summary>
        /// Builds the hierarchy from the element's dimension, preselects by ID, hides the scope and
        /// restriction panels and puts the caption and total row count into the title.
        /// </summary>
        public void Init(StarElement starElement, string selectedId, string caption)
        {
            spScope.Visibility = Visibility.Collapsed;
            spRestriction.Visibility = Visibility.Collapsed;
            PopulateParentAndChildrenProps(starElement.Dim);

            //setzt Item für das „virtuelle Laden“ über den ItemSource wie universer Event.
            ctlTreeGrid.RequestTreeItems -= RequestCtlTreeItems;
            // Removing before adding keeps a single subscription if Init runs again on the same
            // control.
            ctlTreeGrid.RequestTreeItems += RequestCtlTreeItems;
            ctlTreeGrid.Loaded -= TreeIsLoaded;
            ctlTreeGrid.Loaded += TreeIsLoaded;

            if (!string.IsNullOrEmpty(selectedId))
            {
                // The first row whose ID matches wins. The grid has not built its rows yet, so
                // TreeIsLoaded later fixes the index and scrolls to it.
                foreach (ElementTreeGridRow row in rtStarDimExt)
                {
                    if (row.ID == selectedId)
                    {
                        ctlTreeGrid.SelectedItem = row;
                        break;
                    }
                }
            }
            // RepopulateTree makes the grid ask RequestCtlTreeItems for the root rows.
            ctlTreeGrid.RepopulateTree();

            string fmt = "ElementTitle".GetLocalized();
            tbTitle.Text = string.Format(fmt, caption, rtStarDimExt.Count);
            ctlTreeGrid.ItemsSource = rtStarDimExt;
            ctlFilterTree.ItemsSource = filterList;

            // Index 2 is the "Contains" mode in the filter handlers.
            cmbFilter.SelectedIndex = 2;
            TbFilter.TextChanged += TbFilterTree_TextChanged;
            ctlTreeGrid.SelectionChanged += CtlTreeGrid_SelectionChanged;
            ctlFilterTree.SelectionChanged += ctlFilterTree_SelectionChanged;

            ctlTreeGrid.Focus();
        }

        /// <summary>
        /// Overload for a view column: preselects by Caption rather than ID, shows the scope and
        /// restriction panels and fills them from starUltimateColRow.
        /// </summary>
        public void Init(StarDim pmStarDim, string selectItem, StarUltimateColRow starUltimateColRow)
        {
            _starDim = pmStarDim;

            // Assigned before FillCombos and the combo preselection, because the combo handlers
            // write into _starUltimateCol if they fire.
            StarUltimateCol = starUltimateColRow;

            PopulateParentAndChildrenProps(pmStarDim);

            //setzt Item für das „virtuelle Laden“ über den ItemSource wie universer Event.
            ctlTreeGrid.RequestTreeItems -= RequestCtlTreeItems;
            ctlTreeGrid.RequestTreeItems += RequestCtlTreeItems;

            //Set the event handler.  Unload it first if it was previously registered.
            //   This prevents the event handler from being registered multiple times.
            ctlTreeGrid.Loaded -= TreeIsLoaded;
            ctlTreeGrid.Loaded += TreeIsLoaded;

            spScope.Visibility = Visibility.Visible;
            spRestriction.Visibility = Visibility.Visible;

            ctlFilterTree.ItemsSource = filterList;

            // When captions repeat, the earliest row with the caption is selected.
            foreach (ElementTreeGridRow row in rtStarDimExt)
            {
                if (row.Caption == selectItem)
                {
                    ctlTreeGrid.SelectedItem = row;
                    break;
                }
            }
            ctlTreeGrid.RepopulateTree();

            // Filling the combos on every Init call adds the items again if the same control is
            // initialised twice.
            FillCombos();
            var pmCaption = pmStarDim.Caption;

            string fmt = "ElementTitleViewName".GetLocalized();
            tbTitle.Text = string.Format(fmt, pmCaption, rtStarDimExt.Count);

            // The preselection reads from the passed row, which holds the same subset values as
            // the stored object.
            GeneralHelper.SelectItemInComboBox<EStarSubsetElementSpec>(cmbScope, starUltimateColRow.StarSubsetType);
            GeneralHelper.SelectItemInComboBox<EStarSubsetElementRestriction>(cmbRestriction, starUltimateColRow.StarSubsetRestriction);

            cmbFilter.SelectedIndex = 2;
            TbFilter.TextChanged += TbFilterTree_TextChanged;
            ctlTreeGrid.SelectionChanged += CtlTreeGrid_SelectionChanged;

            ctlFilterTree.SelectionChanged += ctlFilterTree_SelectionChanged;

            ctlTreeGrid.Focus();
        }

        /// <summary>
        /// Flat overload: each element becomes one row with no hierarchy, and RequestTreeItems is
        /// not subscribed, so the grid shows rtStarDimExt through ItemsSource alone.
        /// </summary>
        public void Init(List<StarElement> starElements, string selectedId = null, string caption = null)
        {
            spScope.Visibility = Visibility.Collapsed;
            spRestriction.Visibility = Visibility.Collapsed;

            rtStarDimExt = new List<ElementTreeGridRow>();

            ctlTreeGrid.Loaded -= TreeIsLoaded;
            ctlTreeGrid.Loaded += TreeIsLoaded;

            foreach (StarElement se in starElements)
            {
                ElementTreeGridRow row = new ElementTreeGridRow(se,0);
                rtStarDimExt.Add(row);
            }

            string fmt = "ElementTitle".GetLocalized();
            // The title takes the dimension caption from starElements[0], so the list must hold at
            // least one element.
            tbTitle.Text = string.Format(fmt, starElements[0].Dim.Caption, rtStarDimExt.Count);
            ctlTreeGrid.ItemsSource = rtStarDimExt;

            ctlFilterTree.ItemsSource = filterList;

            if (!string.IsNullOrEmpty(selectedId))
            {
                foreach (ElementTreeGridRow row in rtStarDimExt)
                {
                    if (row.ID == selectedId)
                    {
                        ctlTreeGrid.SelectedItem = row;
                        break;
                    }
                }
            }

            cmbFilter.SelectedIndex = 2;
            // The flat filter handler is wired here instead of the tree one; it clears the tree
            // selection after filtering.
            TbFilter.TextChanged += TbFilterFlat_TextChanged;
            ctlTreeGrid.SelectionChanged += CtlTreeGrid_SelectionChanged;

            ctlFilterTree.SelectionChanged += ctlFilterTree_SelectionChanged;

            ctlTreeGrid.Focus();
        }

        private void FillCombos()
        {
            // The scope combo gets exactly these six values in this order, while the restriction
            // combo gets every value of its enum.
            cmbScope.AddOneElement<EStarSubsetElementSpec>(EStarSubsetElementSpec.StarSubsetElementAll, "EStarSubsetElementSpec");
            cmbScope.AddOneElement<EStarSubsetElementSpec>(EStarSubsetElementSpec.StarSubsetElementSameLevel_Parent, "EStarSubsetElementSpec");
            cmbScope.AddOneElement<EStarSubsetElementSpec>(EStarSubsetElementSpec.StarSubsetElementSameLevel, "EStarSubsetElementSpec");
            cmbScope.AddOneElement<EStarSubsetElementSpec>(EStarSubsetElementSpec.StarSubsetElementDirectChilds, "EStarSubsetElementSpec");
            cmbScope.AddOneElement<EStarSubsetElementSpec>(EStarSubsetElementSpec.StarSubsetElementChilds, "EStarSubsetElementSpec");
            cmbScope.AddOneElement<EStarSubsetElementSpec>(EStarSubsetElementSpec.StarSubsetElementSelection, "EStarSubsetElementSpec");
            cmbRestriction.FillComboWithEnum<EStarSubsetElementRestriction>("EStarSubsetElementRestriction");
        }
        /// <summary>
        /// Caleld after SfDataGrid is loaded.
        /// Scroll selected item into view, if not already in view
        /// </summary>
        private void TreeIsLoaded(object sender, RoutedEventArgs e)
        {
            // The selection was set before the grid built its rows, so SelectedItem can be set
            // while SelectedIndex is still -1. The row is matched again by caption and its index
            // among the shown tree rows applied; i is its place in the full element list, which
            // differs from the shown index once a collapsed row with children comes before it.
            if (ctlTreeGrid.SelectedIndex < 0 && ctlTreeGrid.SelectedItem != null)
            {

                // The first row with the same caption as the selected item is the one positioned.
                for (int i = 0; i < rtStarDimExt.Count; i++)
                {
                    var el = rtStarDimExt[i];
                    if (el.Caption.Equals(((ElementTreeGridRow)ctlTreeGrid.SelectedItem).Caption))
                    {
                        try
                        {
                            // One is subtracted to turn the resolved grid row index into the
                            // SelectedIndex position.
                            int shownIndex = TreeGridIndexResolver.ResolveToRowIndex(ctlTreeGrid, el) - 1;
                            ctlTreeGrid.SelectedIndex = shownIndex;
                            // Scrolling to the row and the two after it keeps rows below the
                            // selection visible: for shownIndex 10 the grid scrolls to 10, 11 and
                            // 12.
                            ctlTreeGrid.ScrollInView(new RowColumnIndex(shownIndex, 0));
                            ctlTreeGrid.ScrollInView(new RowColumnIndex(shownIndex + 1, 0));
                            ctlTreeGrid.ScrollInView(new RowColumnIndex(shownIndex + 2, 0));
                        }
                        catch { }
                        break;
                    }
                }
            }
            else
            {
                try
                {
                    ctlTreeGrid.ScrollInView(new RowColumnIndex(ctlTreeGrid.SelectedIndex, 0));
                    ctlTreeGrid.ScrollInView(new RowColumnIndex(ctlTreeGrid.SelectedIndex + 1, 0));
                    ctlTreeGrid.ScrollInView(new RowColumnIndex(ctlTreeGrid.SelectedIndex + 2, 0));
                }
                catch { }
            }
        }

        /// <summary>
        /// The bool argument is not read. The tree selection is checked first, then the filter
        /// selection, and null comes back when neither grid has one.
        /// </summary>
        public StarElement GetData(bool starElement)
        {
            if (ctlTreeGrid.SelectedIndex >= 0)
            {
                if (ctlTreeGrid.SelectedItem is ElementTreeGridRow row)
                {
                    return row.StarElement;
                }
            }
            if (ctlFilterTree.SelectedIndex >= 0)
            {
                if (ctlFilterTree.SelectedItem is ElementTreeGridRow row)
                {
                    return row.StarElement;
                }
            }

            return null;
        }

        /// <summary>
        /// Same order as the StarElement overload, but returns the row ID.
        /// </summary>
        public string GetData()
        {
            //Handle top tree first
            if (ctlTreeGrid.SelectedIndex >= 0)
            {
                if (ctlTreeGrid.SelectedItem is ElementTreeGridRow row)
                {
                    return row.ID;
                }
            }
            if (ctlFilterTree.SelectedIndex >= 0)
            {
                if (ctlFilterTree.SelectedItem is ElementTreeGridRow row)
                {
                    return row.ID;
                }
            }

            return null;
        }

        /// <summary>
        /// Hands back the chosen row and sets its element's Dim to _starDim. If neither grid has a
        /// selection, row keeps the caller's value. The subset fields are copied in every case, so
        /// _starUltimateCol must have been set by the StarDim overload of Init.
        /// </summary>
        public void GetData(ref ElementTreeGridRow row, StarUltimateColRow starUltimateColRow)
        {
            //Handle top tree first
            if (ctlTreeGrid.SelectedIndex >= 0)
            {
                row = ctlTreeGrid.SelectedItem as ElementTreeGridRow;
                row.StarElement.Dim = _starDim;
            }
            else if (ctlFilterTree.SelectedIndex >= 0)
            {
                row = ctlFilterTree.SelectedItem as ElementTreeGridRow;
                row.StarElement.Dim = _starDim;
            }

            starUltimateColRow.StarSubsetType = _starUltimateCol.StarSubsetType;
            starUltimateColRow.StarSubsetRestriction = _starUltimateCol.StarSubsetRestriction;
        }
        #region --- Methods Element Tree Grid -------------------------------------------------
        /// <summary>
        /// Triggered, wenn ein Node expandiert oder collabiert wird
        /// </summary>
        private void RequestCtlTreeItems(object pmSender, TreeGridRequestTreeItemsEventArgs pmArgs)
        {
            // The tree grid asks with a null ParentItem for its root rows and with a row when that
            // row is expanded.
            if (pmArgs.ParentItem == null)
                pmArgs.ChildItems = GetTopLevelElements();
            else
                pmArgs.ChildItems = GetChildren(pmArgs.ParentItem as ElementTreeGridRow);
        }

        /// <summary>
        /// Top-level rows are those at the smallest level or without a parent. For levels 1, 2, 3,
        /// 1 this yields the two rows at level 1.
        /// </summary>
        private List<ElementTreeGridRow> GetTopLevelElements()
        {
            List<ElementTreeGridRow> rtretVal = new List<ElementTreeGridRow>();
            int rtElementLen = rtStarDimExt.Count;

            for (int i = 0; i < rtElementLen; i++)
            {
                ElementTreeGridRow treeItem = rtStarDimExt[i];
                if (treeItem.Lvl == rtTopElementsLevel || treeItem.Parent == null)
                    rtretVal.Add(treeItem);
            }
            return rtretVal;
        }

        /// <summary>
        /// Liefert alle Childs des übergebenen treeItemParameters zurück
        /// </summary>
        /// <param name="pmItem">Parent item for children</param>
        private List<ElementTreeGridRow> GetChildren(ElementTreeGridRow pmItem)
        {
            // Returns the row's own Children list, so ignoreHierarchie being true yields null
            // here.
            if (pmItem != null)
                return pmItem.Children;
            return new List<ElementTreeGridRow>();
        }

        /// <summary>
        /// Internally populates the children property of teeItem object
        /// </summary>
        /// <param name="pmStarDim"></param>
        private void PopulateParentAndChildrenProps(StarDim pmStarDim)
        {
            // Reset so that a repeated Init starts from an empty list and a fresh minimum level.
            rtTopElementsLevel = int.MaxValue;
            rtStarDimExt = new List<ElementTreeGridRow>();

            // IDs already added: a repeated ID is not added to rtStarDimExt again, but its row is
            // still linked into the hierarchy below. The first element's ID is not put into this
            // set.
            HashSet<string> starDimGuids = new HashSet<string>();
            if (pmStarDim.Elements.Count > 0)
            {
                // lcTI always refers to the previously processed row and serves as the start of
                // the walk back up the ancestor chain.
                ElementTreeGridRow lcTI = new ElementTreeGridRow(pmStarDim.Elements[0], 0) { Children = new List<ElementTreeGridRow>() };
                if (!ignoreHierarchie) { lcTI.Children = new List<ElementTreeGridRow>(); }
                //Erster Node ist immer ein Root-Node
                rtTopElementsLevel = Math.Min(rtTopElementsLevel, lcTI.Lvl);
                rtStarDimExt.Add(lcTI);

                //ab Idx = 1 Parent-Child-Child-Child-Parent-...
                for (int i = 1; i < pmStarDim.Elements.Count; i++)
                {
                    ElementTreeGridRow currTI = new ElementTreeGridRow(LanguageHelper.GetElementCaptions(pmStarDim.Elements[i]),0);
                    if (!ignoreHierarchie) { currTI.Children = new List<ElementTreeGridRow>(); }
                    if (starDimGuids == null || !starDimGuids.Contains(currTI.ID))
                    {
                        starDimGuids?.Add(currTI.ID);
                        rtTopElementsLevel = Math.Min(rtTopElementsLevel, currTI.Lvl);
                        rtStarDimExt.Add(currTI); //füge das Child immer zur Liste hinzu (ist immer ein höherer Index als der Parent)
                    }

                    if (!ignoreHierarchie)
                    {
                        //Eigentliche Allokation des PARENT-CHILD Verhältnisses 
                        //Ende der Kette gesucht
                        while (lcTI != null && currTI.Lvl <= lcTI.Lvl)
                            lcTI = lcTI.Parent;

                        //abfangen, falls der erste und nachfolgende Knoten auf der gelichen Ebene sind. Parent darf nur hinzugefügt werden, falls lcTI != null
                        if (lcTI != null && lcTI.StarElement.NrChilds > 0)
                        {
                            lcTI.Children ??= new List<ElementTreeGridRow>();

                            lcTI.Children.Add(currTI); //folgender City ist Child von lcTI
                        }

                        // Parent may be null here, which makes the row a root for
                        // GetTopLevelElements.
                        currTI.Parent = lcTI; //setze Parent View aus City.Parent.TreeItem (ex_SchemaEntity.Parent)   
                        // The current row becomes the start of the upward walk for the next
                        // element.
                        lcTI = currTI; //lcTI= vorheriges TreeItem für den nächsten Round
                    }
                }
            }
        }
        #endregion --- Methods Element Tree Grid ----------------------------------------------
        #region --- Events Buttons ------------------------------------------------------------
        private void CmbScope_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a ComboBoxItem with a DataContext counts. Other items, or a cleared selection,
            // leave _starUltimateCol unchanged.
            if (!(((ComboBox)sender).SelectedItem is ComboBoxItem item && item.DataContext != null))
                return;

            if (item.DataContext is EStarSubsetElementSpec selSubsetElementSpec)
            {
                _starUltimateCol.StarSubsetType = selSubsetElementSpec;
            }
        }

        private void CmbRestriction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(((ComboBox)sender).SelectedItem is ComboBoxItem item && item.DataContext != null))
                return;

            if (item.DataContext is EStarSubsetElementRestriction selSubsetElementRestriction)
            {
                _starUltimateCol.StarSubsetRestriction = selSubsetElementRestriction;
            }
        }

        /// <summary>
        /// Empties the search: the bound list is cleared, ItemsSource is reset so the grid rereads
        /// it, and the hit grid is disabled until the next search.
        /// </summary>
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            TbFilter.Text = string.Empty;
            tbCounter.Text = string.Empty;

            ctlFilterTree.ItemsSource = null;

            filterList.Clear();
            ctlFilterTree.ItemsSource = filterList;
            ctlFilterTree.IsEnabled = false;
        }

        private void CtlTreeGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks whose original source is a Border are ignored, so only clicks on other
            // parts of the grid close the dialog.
            if (e.OriginalSource is Border)
                return;

            // In multiple selection mode a double click never closes the dialog.
            if (ctlTreeGrid.SelectionMode == GridSelectionMode.Multiple)
                return;

            if (ctlTreeGrid.SelectedIndex >= 0)
            {
                // Clearing the other grid's selection makes CanExec and GetData see only the tree
                // choice when the host reacts to Ok.
                ctlFilterTree.SelectedIndex = -1;
                InvokeCloseControl?.Invoke(this, DialogResult.Ok);
            }
        }

        private void ctlFilterTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Border)
                return;

            if (ctlFilterTree.SelectedIndex >= 0)
            {
                ctlTreeGrid.SelectedIndex = -1;
                InvokeCloseControl?.Invoke(this, DialogResult.Ok);
            }
        }

        /// <summary>
        /// Debounce: the text is captured, the handler waits 500 ms on the UI thread, then it stops
        /// if the text changed meanwhile. Typing "ab" quickly makes the call for "a" see "ab" and
        /// return, while the call for "ab" runs the search.
        /// </summary>
        private async void TbFilterTree_TextChanged(object sender, TextChangedEventArgs e)
        {
            string oldString = TbFilter.Text;
            await Task.Delay(500); // if user still typing or removing char no search done (to increase delay here)

            if (oldString != TbFilter.Text) return;

            if (TbFilter.Text.Length == 0)
            {
                // An emptied box raises Click on the clear button so BtnClear_Click resets the
                // hits and counter.
                btnClear.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, btnClear));
                return;
            }


            // The tree variant clears the tree selection before searching, so the two grids do not
            // both hold a choice.
            ctlTreeGrid.SelectedItems.Clear();

            lcFiltertoupper = TbFilter.Text.ToUpper();
            filterList.Clear();

            // Every row is scanned, including children of collapsed nodes. Filter index 0 means
            // begins with, 1 ends with, 2 contains and 3 equals; any other index matches nothing.
            foreach (var el in rtStarDimExt)
            {
                if (cmbFilter.SelectedIndex == 2) // "Contains"
                {
                    if (el.Caption.ToUpper().Contains(lcFiltertoupper))
                        filterList.Add(el);
                }
                else if (cmbFilter.SelectedIndex == 0) // "Begins With"
                {
                    if (el.Caption.ToUpper().StartsWith(lcFiltertoupper))
                        filterList.Add(el);

                }
                else if (cmbFilter.SelectedIndex == 1) // "Ends With"
                {
                    if (el.Caption.ToUpper().EndsWith(lcFiltertoupper))
                        filterList.Add(el);

                }
                else if (cmbFilter.SelectedIndex == 3) // "Equals"
                {
                    if (el.Caption.ToUpper().Equals(lcFiltertoupper))
                        filterList.Add(el);
                }
                ctlFilterTree.IsEnabled = true;
            }

            // Setting null first forces the grid to reread the refilled list instance.
            ctlFilterTree.ItemsSource = null;
            ctlFilterTree.ItemsSource = filterList;

            string fmt = "SearchHits".GetLocalized();
            tbCounter.Text = string.Format(fmt, filterList.Count);

            btnClear.IsEnabled = true;
            // Focus goes back to the filter box so typing can continue.
            TbFilter.Focus();
        }

        /// <summary>
        /// Flat variant of the search: the matching is the same, but the tree selection is cleared
        /// after the hits are shown and the hit grid is enabled once at the end.
        /// </summary>
        private async void TbFilterFlat_TextChanged(object sender, TextChangedEventArgs e)
        {
            string oldString = TbFilter.Text;
            await Task.Delay(500); // if user still typing or removing char no search done (to increase delay here)

            if (oldString != TbFilter.Text) return;

            if (TbFilter.Text.Length == 0)
            {
                btnClear.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, btnClear));
                return;
            }

            lcFiltertoupper = TbFilter.Text.ToUpper();
            filterList.Clear();

            foreach (var el in rtStarDimExt)
            {
                if (cmbFilter.SelectedIndex == 2) // "Contains"
                {
                    if (el.Caption.ToUpper().Contains(lcFiltertoupper))
                        filterList.Add(el);
                }
                else if (cmbFilter.SelectedIndex == 0) // "Begins With"
                {
                    if (el.Caption.ToUpper().StartsWith(lcFiltertoupper))
                        filterList.Add(el);
                }
                else if (cmbFilter.SelectedIndex == 1) // "Ends With"
                {
                    if (el.Caption.ToUpper().EndsWith(lcFiltertoupper))
                        filterList.Add(el);
                }
                else if (cmbFilter.SelectedIndex == 3) // "Equals"
                {
                    if (el.Caption.ToUpper().Equals(lcFiltertoupper))
                        filterList.Add(el);
                }
            }

            ctlFilterTree.ItemsSource = null;
            ctlFilterTree.ItemsSource = filterList;

            string fmt = "SearchHits".GetLocalized();
            tbCounter.Text = string.Format(fmt, filterList.Count);

            ctlTreeGrid.SelectedIndex = -1;
            btnClear.IsEnabled = true;
            ctlFilterTree.IsEnabled = true;
        }

        /// <summary>
        /// Resetting the text raises TextChanged again so the search reruns with the new mode.
        /// Setting it to empty starts a call that returns after its delay because the text changed
        /// back; restoring the text starts the call that filters. If the box was already empty,
        /// neither assignment changes the text.
        /// </summary>
        private void CmbFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string filterText = TbFilter.Text;
            TbFilter.Text = string.Empty;
            TbFilter.Text = filterText;
        }

        private void CtlTreeGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Clearing the filter grid is done with its handler detached, so that handler does not
            // run in response and clear the tree selection just made.
            if (ctlFilterTree.SelectedIndex >= 0)
            {
                ctlFilterTree.SelectionChanged -= ctlFilterTree_SelectionChanged;
                ctlFilterTree.SelectedIndex = -1;
                ctlFilterTree.SelectionChanged += ctlFilterTree_SelectionChanged;
            }
        }

        private void ctlFilterTree_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // The mirror of CtlTreeGrid_SelectionChanged: the tree handler is detached while the
            // tree selection is cleared.
            if (ctlTreeGrid.SelectedIndex >= 0)
            {
                ctlTreeGrid.SelectionChanged -= CtlTreeGrid_SelectionChanged;
                ctlTreeGrid.SelectedIndex = -1;
                ctlTreeGrid.SelectionChanged += CtlTreeGrid_SelectionChanged;
            }
        }
        #endregion --- Events Buttons ---------------------------------------------------------
        #endregion --- Methods ----------------------------------------------------------------
    }
}
