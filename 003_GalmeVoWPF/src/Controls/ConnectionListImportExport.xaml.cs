/*
 * Lets the user choose whether a connection list is imported from, or exported to, a local file or
 * a server, and edit that server list in a grid. The control reads a
 * LoginConnectionManagerViewModel from DataContext, and all list changes go through it: add,
 * remove, reorder, select and save. The constructor flag only swaps the wording to export and
 * disables the server option. CanExecuteOkFunc and ImportExportSource are both derived from the
 * radio buttons plus the view model's AllowConnectionListEntriesRemove flag. Port edits in the
 * grid are forced back into range when the cell edit ends.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Localization.Localization;
using GalmeVo.WPF.ViewModels;
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.Controls
{
    public partial class ConnectionListImportExport : UserControl
    {
        /// <summary>
        /// Exposed so a hosting dialog can ask whether OK may be pressed; the constructor points it
        /// at CanExec.
        /// </summary>
        public Func<bool> CanExecuteOkFunc;

        /// <summary>
        /// Re-cast on every access: an unset DataContext gives null here, so the unguarded
        /// this.ViewModel calls below would throw.
        /// </summary>
        private LoginConnectionManagerViewModel ViewModel => (LoginConnectionManagerViewModel)this.DataContext;


        /// <summary>
        /// The parameterless form builds the import variant.
        /// </summary>
        public ConnectionListImportExport() : this(false)
        {
        }

        public ConnectionListImportExport(bool forExportIn)
        {
            InitializeComponent();

            CanExecuteOkFunc = () => CanExec();
            // Checking the file option up front means CanExec returns true until the user switches
            // to the server option.
            RbConnectionListFromFile.IsChecked = true;

            if (forExportIn)
            {
                ConnectionListTextBlock.Text = "ExportConnectionsQuestion".GetTs("Export connection list?");
                RbConnectionListFromFile.Content = "ExportConnectionListToFile".GetTs("Export connection list to file");
                RbConnectionListFromServer.Content = "ExportConnectionListToServer".GetTs("Export connection list to server");
                RbConnectionListFromServer.IsEnabled = false;
            }
        }


      
        private bool CanExec()
        {
            if (RbConnectionListFromFile.IsChecked == true)
                return true;

            if (RbConnectionListFromServer.IsChecked == true)
            {
                // The server option counts as valid only when the view model permits entry
                // removal; a null view model yields false.
                if (ViewModel?.AllowConnectionListEntriesRemove == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Persists the edited server list through the view model; the result is always true.
        /// </summary>
        public bool GetData()
        {
            this.ViewModel.SaveConnectionServerList();

            return true;
        }

        /// <summary>
        /// Yields "local" for the file option, or the selected entry's Uri for the server option;
        /// it is null when neither option is checked, removal is not allowed, or no entry is
        /// selected.
        /// </summary>
        public string ImportExportSource
        {
            get
            {
                if (RbConnectionListFromFile.IsChecked == true)
                {
                    return "local";
                }

                if (RbConnectionListFromServer.IsChecked == true)
                {
                    if (ViewModel?.AllowConnectionListEntriesRemove == true && ViewModel.SelectedConnectionServerListEntry != null)
                    {
                        return ViewModel.SelectedConnectionServerListEntry.Uri;
                    }
                }

                return null;
            }
        }
     


        private void BtnAddConnectionListServer_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.AddConnectionServerListEntry();
        }


        private void BtnRemoveConnectionListServer_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.RemoveSelectedConnectionServerListEntry();
        }


        public string ConnectionListServer
        {
            // Throws when no entry is selected; an entry with Server "host" and Port 8443 gives
            // "host [8443]".
            get => $"{this.ViewModel.SelectedConnectionServerListEntry.Server} [{this.ViewModel.SelectedConnectionServerListEntry.Port}]";
        }

        private void BtnMoveUpServerUrl_OnClick(object sender, RoutedEventArgs e)
        {
            this.ViewModel.MoveSelectedConnectionServerListEntry(true);
        }

        private void BtnBtnMoveDownServerUrlDown_OnClick(object sender, RoutedEventArgs e)
        {
            this.ViewModel.MoveSelectedConnectionServerListEntry(false);
        }

        private void RbConnectionList_OnChecked(object sender, RoutedEventArgs e)
        {
            // The server grid is usable only while the server option is checked.
            ServerList.IsEnabled = RbConnectionListFromServer.IsChecked == true;
        }
        
        // https://help.syncfusion.com/wpf/datagrid/rows-and-columns#self-reference-query    
        private void CtlDataGrid_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs e)
        {
            ObservableCollection<ConnectionServerListEntry> observableCollection =
                DataGridConnectionServerList.ItemsSource as ObservableCollection<ConnectionServerListEntry>;

            if (observableCollection != null)
            {
                // The grid's row index is one higher than the collection index, so grid row 1 maps
                // to item 0.
                ConnectionServerListEntry entry = observableCollection[e.RowColumnIndex.RowIndex - 1];
                
                // Only column index 1 is checked.
                if (e.RowColumnIndex.ColumnIndex == 1)
                {
                    // Ports 1024 through 65535 are kept; anything else, e.g. 80 or 70000, is reset
                    // to 1025.
                    if (entry.Port < 1024 || entry.Port > 65535)
                    {
                        entry.Port = 1025;
                    }
                } 
            }
        }

        private void DataGridConnectionServerList_OnCellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
        }

        private void DataGridConnectionServerList_OnCellTapped(object sender, GridCellTappedEventArgs e)
        {
            // A tapped record that is not a ConnectionServerListEntry clears the selection to
            // null.
            this.ViewModel.SelectedConnectionServerListEntry = e.Record as ConnectionServerListEntry;
        }
    }
}
