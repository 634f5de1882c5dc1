/*
 * Lets the user reorder, delete, cut, copy and paste the FillMenu.TreeModel entries of one menu,
 * shown in a Syncfusion grid. The constructor takes an optional clipboard entry, SetData fills the
 * working list, and GetData returns the edited list and passes the clipboard back through its ref
 * parameter, so a clipboard entry can move on to the next editor. Each button handler detaches the
 * grid's ItemsSource, changes the list in place and rebinds it, because a plain List raises no
 * change notifications. SetData must run before any handler, since they all read treeModels.
 */
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using Syncfusion.UI.Xaml.Grid;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    public partial class FillMenuEdit : UserControl
    {
        /// <summary>
        /// Working list that every handler edits and GetData returns; null until SetData runs.
        /// </summary>
        private List<FillMenu.TreeModel> treeModels;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Clipboard shared by copy, cut and paste; null means there is nothing to paste.
        /// </summary>
        private FillMenu.TreeModel copyTree = null;

        public FillMenuEdit(FillMenu.TreeModel _tree2Copy)
        {
            InitializeComponent();
            // Keeping the passed entry as the clipboard lets a paste insert an item taken in an
            // earlier editor.
            copyTree = _tree2Copy;
            // Resolved from the static container; used only for the delete confirmation.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }
        public void SetData(List<FillMenu.TreeModel> _treeModels, string name)
        {
            // The entries are copied into a new list, while the entry objects themselves stay
            // shared with the caller.
            treeModels = new List<FillMenu.TreeModel>();
            foreach (var item in _treeModels)
                treeModels.Add(item);
            tbTitle.Text = $"{GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Edit")} '{name}'";
            // Paste is offered only if a clipboard entry came in through the constructor.
            btnPaste.IsEnabled = (copyTree != null);
            CtlDataGrid.ItemsSource = _treeModels;
            CtlDataGrid.SelectedIndex = 0;
            btnDelete.IsEnabled = treeModels.Count > 0;
        }

        public List<FillMenu.TreeModel> GetData(ref FillMenu.TreeModel tree2Copy)
        {
            // A cut entry that was never pasted leaves the editor here, not through the returned
            // list.
            tree2Copy = copyTree;
            return treeModels;
        }
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            int SelIdx = CtlDataGrid.SelectedIndex;
            // Swaps the selected entry with the one below it; with 3 entries and row 1 selected,
            // rows 1 and 2 trade places and the selection follows to row 2, while the last row
            // stays put.
            if (SelIdx < treeModels.Count -1)
            {
                // Detaching before the swap and rebinding after it makes the grid redraw the
                // changed order.
                CtlDataGrid.ItemsSource = null;
                FillMenu.TreeModel item0 = treeModels[SelIdx + 1];
                treeModels[SelIdx + 1] = treeModels[SelIdx];
                treeModels[SelIdx] = item0;
                CtlDataGrid.ItemsSource = treeModels;
                CtlDataGrid.SelectedIndex = SelIdx + 1;
            }
        }

        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            int SelIdx = CtlDataGrid.SelectedIndex;
            // Only rows 1 to Count-1 can move up; row 0 has nothing above it.
            if (SelIdx > 0 && SelIdx <= treeModels.Count - 1)
            {
                CtlDataGrid.ItemsSource = null;
                FillMenu.TreeModel item0 = treeModels[SelIdx - 1];
                treeModels[SelIdx - 1] = treeModels[SelIdx];
                treeModels[SelIdx] = item0;
                CtlDataGrid.ItemsSource = treeModels;
                CtlDataGrid.SelectedIndex = SelIdx - 1;
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            string strRes = ResourceExtensions.GetLocalized("RemoveSingleObject");
            // Blocks until the user answers the Yes/No dialog; any answer other than Yes leaves
            // the list unchanged.
            if (_dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = strRes,
                DialogType = DialogType.YesNo,
                DialogIcon = DialogIcon.Question,
                CanResize = false,
                CanMaximize = false,
                Width = 400,
                Height = 200
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
            {
                int SelIdx = CtlDataGrid.SelectedIndex;
                if (SelIdx < 0 || SelIdx > treeModels.Count - 1)
                    return;
                CtlDataGrid.ItemsSource = null;
                treeModels.RemoveAt(SelIdx);
                CtlDataGrid.ItemsSource = treeModels;
                // Selection moves to the row above the removed one, so deleting row 2 selects row
                // 1.
                CtlDataGrid.SelectedIndex = SelIdx - 1;
                if (treeModels.Count == 0)
                {
                    // With no rows left, cut and copy have nothing to act on.
                    btnCut.IsEnabled = btnCopy.IsEnabled = false;
                }
                btnDelete.IsEnabled = (treeModels.Count > 0);
            }
        }

        private void BtnPaste_Click(object sender, RoutedEventArgs e)
        {
            if (copyTree != null)
            {
                int SelIdx = CtlDataGrid.SelectedIndex;
                // Without a valid selection the entry is appended; otherwise it goes before the
                // selected row, so selection 1 in 3 entries inserts at index 1 and shifts the rest
                // down.
                if (SelIdx < 0 || SelIdx > treeModels.Count)
                    SelIdx = treeModels.Count;
                CtlDataGrid.ItemsSource = null;
                treeModels.Insert(SelIdx, copyTree);
                CtlDataGrid.ItemsSource = treeModels;
            }
            // Paste empties the clipboard, so a second paste needs another copy or cut.
            copyTree = null;
            btnPaste.IsEnabled = false;
        }
        private void BtnCopy_Click(object sender, RoutedEventArgs e)
        {
            int SelIdx = CtlDataGrid.SelectedIndex;
            if(SelIdx >= 0 && SelIdx <= treeModels.Count-1)
            copyTree = treeModels[SelIdx].Clone();
            btnPaste.IsEnabled = true;
        }

        private void BtnCut_Click(object sender, RoutedEventArgs e)
        {
            int SelIdx = CtlDataGrid.SelectedIndex;
            if (SelIdx >= 0 && SelIdx <= treeModels.Count - 1)
            {
                CtlDataGrid.ItemsSource = null;
                // The cut entry is held only by the clipboard until it is pasted or returned by
                // GetData.
                copyTree = treeModels[SelIdx];
                btnPaste.IsEnabled = true;
                treeModels.RemoveAt(SelIdx);
                CtlDataGrid.ItemsSource = treeModels;
            }
        }

        private void CtlDataGrid_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            // Up and Down start disabled and are re-enabled only while exactly one row is
            // selected; Up also needs a row above it.
            btnUp.IsEnabled = btnDown.IsEnabled = false;
            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                if (CtlDataGrid.SelectedIndex > 0)
                {
                    btnUp.IsEnabled = true;
                }
                if (CtlDataGrid.SelectedIndex < treeModels.Count)
                {
                    btnDown.IsEnabled = true;
                }
            }
        }
    }
}
