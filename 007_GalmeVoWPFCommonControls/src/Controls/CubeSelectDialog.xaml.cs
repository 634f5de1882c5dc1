/*
 * Code-behind for a cube picker. A Syncfusion tree grid lists the view model's cube nodes, while a
 * text box and a type combo box narrow the visible rows. Selection changes go to the view model,
 * and a footer shows cube counts. Text filtering is debounced by a DispatcherTimer: each keystroke
 * restarts it, and its tick applies the filter once. Both filters set the tree view's single
 * Filter predicate under a shared lock, with a wait cursor shown during the work. Double-tapping a
 * row hands it to the view model to select and possibly close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalmeVo.WPF.CommonControls.Models;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using Syncfusion.Windows.Controls.Input;
using ModelCubeSelectDialogViewModel = GalmeVo.WPF.CommonControls.Models.CubeSelectDialogViewModel;
using GalmeVo.WPF.Localization;
using CalvoVia.MetaInfos;
using BelveRio.CommonControls;

namespace GalmeVo.WPF.CommonControls.Controls
{
    /// <summary>
    /// Interaction logic for CubeSelectDialog.xaml
    /// </summary>
    public partial class CubeSelectDialog : UserControl, ICubeSelectDialog
    {
        /// <summary>
        /// Shared by DoFilter and DoFilterByType, which both replace and refresh the same
        /// View.Filter predicate.
        /// </summary>
        private readonly object rtLockFiltering = new object();
        private double delayTime;
        private DispatcherTimer delayTimer;

        public CubeSelectDialog()
            : base()
        {
            this.InitializeComponent();
            // Typing "abc" with keys 100 ms apart restarts the timer twice. It ticks once, 250 ms
            // after the "c", so filtering runs a single time.
            delayTime               = 250;
            delayTimer          = new DispatcherTimer();
            delayTimer.Interval = TimeSpan.FromMilliseconds(delayTime);
            delayTimer.Tick     += new EventHandler(this.DelayTimer_Tick);
        }

        /// <summary>
        /// Direct cast of DataContext: null when none is set, an InvalidCastException when it holds
        /// another type.
        /// </summary>
        public CubeSelectDialogViewModel? ViewModel => (CubeSelectDialogViewModel?)DataContext;

        private void TreeViewNodes_OnCellDoubleTapped(object sender, TreeGridCellDoubleTappedEventArgs e)
        {
            // Nothing happens without a view model or when the tapped node's item is not a cube
            // row.
            if (ViewModel is not null)
            {
                if (e.Node.Item is CubeTreeElementRow row)
                {
                    ViewModel.SetSelectedAndCloseIfPossible(row);
                }
            }
        }

        /// <summary>
        /// When the tree finishes loading with a preselected row, that row is scrolled into view.
        /// </summary>
        private void TreeViewNodesIsLoaded(object sender, RoutedEventArgs e)
        {
            if (TreeViewNodes.SelectedIndex >= 0)
            {
                var focusedIndex = TreeViewNodes.SelectedIndex + 1; // header included
                TreeViewNodes.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(focusedIndex, 0));
            }
        }

        private void TreeViewNodes_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (this.ViewModel is not null)
            {
                // Rows are collected from the grid's added and removed selection entries. Entries
                // that are not TreeGridRowInfo wrapping a CubeTreeElementRow are skipped, so both
                // lists may end up empty.
                var selectedNodes   = new List<CubeTreeElementRow>();
                var unselectedNodes = new List<CubeTreeElementRow>();

                if (e.AddedItems.Count > 0)
                {
                    foreach (var item in e.AddedItems)
                    {
                        if (item is TreeGridRowInfo node)
                        {
                            if (node.RowData is CubeTreeElementRow row)
                            {
                                selectedNodes.Add(row);
                            }
                        }
                    }
                }

                if (e.RemovedItems.Count > 0)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        if (item is TreeGridRowInfo node)
                        {
                            if (node.RowData is CubeTreeElementRow row)
                            {
                                unselectedNodes.Add(row);
                            }
                        }
                    }
                }

                // Cubes are counted by type over the whole tree, not just the selection. A node
                // with children contributes only its direct children, a childless node counts
                // itself, and deeper levels are not visited. Types other than Text, Data and
                // PresCurr are not counted.
                var numberDataCubes = 0;
                var numberTextCubes = 0;
                var numberCurrCubes = 0;
                foreach (var node in this.ViewModel.CubeNodes)
                {
                    if (node.Children.Count > 0)
                    {
                        foreach (var childnode in node.Children)
                        {
                            if (childnode.StarCube.Type == EStarCubeType.Text)
                            {
                                numberTextCubes++;
                            }
                            else if (childnode.StarCube.Type == EStarCubeType.Data)
                            {
                                numberDataCubes++;
                            }
                            else if (childnode.StarCube.Type == EStarCubeType.PresCurr)
                            {
                                numberCurrCubes++;
                            }
                        }
                    }
                    else
                    {
                        if (node.StarCube.Type == EStarCubeType.Text)
                        {
                            numberTextCubes++;
                        }
                        else if (node.StarCube.Type == EStarCubeType.Data)
                        {
                            numberDataCubes++;
                        }
                        else if (node.StarCube.Type == EStarCubeType.PresCurr)
                        {
                            numberCurrCubes++;
                        }
                    }
                }

                var totalnumbers = numberCurrCubes + numberDataCubes + numberTextCubes;
                // Data takes precedence over Text. Example: 3 Data, 0 Text and 1 PresCurr give a
                // total of 4, and NumberCubesData is formatted with 4, 3, 1. With no Data or Text
                // cubes, the footer keeps its previous text.
                if (numberDataCubes > 0)
                {
                    this.cubeFooter.Text = string.Format(ResourceExtensions.GetLocalized("NumberCubesData"), totalnumbers, numberDataCubes, numberCurrCubes);
                }
                else if (numberTextCubes > 0)
                {
                    this.cubeFooter.Text = string.Format(ResourceExtensions.GetLocalized("NumberCubesText"), totalnumbers, numberTextCubes);
                }

                // Each of the three count labels is collapsed when its count is zero.
                if (numberCurrCubes == 0)
                {
                    this.cubeCurr.Visibility = Visibility.Collapsed;
                }

                if (numberDataCubes == 0)
                {
                    this.cubeData.Visibility = Visibility.Collapsed;
                }

                if (numberTextCubes == 0)
                {
                    this.cubeText.Visibility = Visibility.Collapsed;
                }

                this.ViewModel.SelectionChanged(selectedNodes, unselectedNodes);
            }
        }

        private void TbxFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop then Start resets the countdown, so the filter runs only after the user pauses
            // for the full interval.
            delayTimer.Stop();
            delayTimer.Start();
        }

        private void DelayTimer_Tick(object? sender, EventArgs e)
        {
            var text = TbxFilter.Text;
            delayTimer.Stop();
            var caretIndex = TbxFilter.CaretIndex;
            // The handler is detached while the text is re-assigned so those writes do not restart
            // the timer. The caret index saved above is put back because replacing Text moves the
            // caret.
            TbxFilter.TextChanged -= this.TbxFilterTextChanged;
            TbxFilter.Text        =  "";
            TbxFilter.Text        =  text;
            this.DoFilter();
            TbxFilter.CaretIndex  = caretIndex;
            TbxFilter.TextChanged += this.TbxFilterTextChanged;
        }

        /// <summary>
        /// Case-insensitive substring match of the row caption against the filter text, using
        /// upper-cased copies of both. Example: caption "Sales Data" passes for filter "les d".
        /// Items that are not cube rows never pass.
        /// </summary>
        public bool FilterNodesPredicate(object pmO)
        {
            if (pmO is CubeTreeElementRow node)
            {
                var filterText = TbxFilter.Text.ToUpper();
                if (node.Caption.ToUpper().Contains(filterText))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Combo index 1 keeps Data cubes, 2 keeps Text and 3 keeps PresCurr. Any other index
        /// rejects every row, and non-row items never pass. Index 0 is handled by DoFilterByType
        /// clearing the filter instead.
        /// </summary>
        public bool FilterNodesByType(object pmO)
        {
            if (pmO is CubeTreeElementRow node)
            {
                var filterType = cbCubeType.SelectedIndex;
                if (filterType == 1 && node.StarCube.Type == EStarCubeType.Data)
                {
                    return true;
                }

                if (filterType == 2 && node.StarCube.Type == EStarCubeType.Text)
                {
                    return true;
                }

                if (filterType == 3 && node.StarCube.Type == EStarCubeType.PresCurr)
                {
                    return true;
                }
            }

            return false;
        }

        private void DoFilter()
        {
            this.ShowBusy(true);
            lock (this.rtLockFiltering)
            {
                // An empty filter box removes the predicate rather than installing one that passes
                // everything.
                if (TreeViewNodes.View is not null)
                {
                    if (!string.IsNullOrEmpty(TbxFilter.Text))
                    {
                        // This replaces any type predicate set by DoFilterByType, so only one
                        // filter is active at a time.
                        TreeViewNodes.View.Filter = FilterNodesPredicate;
                    }
                    else
                    {
                        TreeViewNodes.View.Filter = null;
                    }

                    TreeViewNodes.View.RefreshFilter();
                }

                // All nodes are expanded after each refresh, and focus returns to the filter box
                // so typing can continue.
                TreeViewNodes.ExpandAllNodes();
                TbxFilter.Focus();

                this.ShowBusy(false);
            }
        }

        private void DoFilterByType()
        {
            this.ShowBusy(true);
            lock (this.rtLockFiltering)
            {
                if (TreeViewNodes.View is not null)
                {
                    // Index 0 clears the predicate. Assigning FilterNodesByType replaces any text
                    // predicate set by DoFilter.
                    if (cbCubeType.SelectedIndex > 0)
                    {
                        TreeViewNodes.View.Filter = FilterNodesByType;
                    }
                    else
                    {
                        TreeViewNodes.View.Filter = null;
                    }

                    TreeViewNodes.View.RefreshFilter();
                }

                TreeViewNodes.ExpandAllNodes();

                this.ShowBusy(false);
            }
        }

        /// <summary>
        /// Sets the wait cursor application-wide through Mouse.OverrideCursor and on this control;
        /// passing false clears both.
        /// </summary>
        private void ShowBusy(bool isBusyIn)
        {
            if (isBusyIn)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                Cursor               = Cursors.Wait;
                ForceCursor          = true;
            }
            else
            {
                Mouse.OverrideCursor = null;
                Cursor               = null;
                ForceCursor          = true;
            }
        }

        /// <summary>
        /// Every change of the type combo box reapplies the type filter at once, without the
        /// debounce used for text.
        /// </summary>
        private void cbCubeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoFilterByType();
        }
    }
}
