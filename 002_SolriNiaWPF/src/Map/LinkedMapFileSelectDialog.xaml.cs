/*
 * Lets the user pick one linked map file from a filterable tree grid. Init builds the full list
 * from a map definition's ranges and binds it to the grid. Typing in the filter box rebinds a
 * filtered copy of that full list. Selecting a row stores the first selected item, and
 * CanExecuteOkFunc reports whether anything is selected. SelectedMapFile must be set before Init
 * if that entry is to be left out of the list.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using CalvoVia.Controls.Map;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using Syncfusion.Windows.Controls.Input;

namespace SolriNia.WPF.Map
{
    /// <summary>
    /// Interaction logic for LinkedMapFileSelectDialog.xaml
    /// </summary>
    public partial class LinkedMapFileSelectDialog : UserControl
    {
        #region Private Fields
        private LinkedMapFile selectedMapFile;
        #endregion

        /// <summary>
        /// Exposed as a delegate so the host can poll it. It returns true only while the grid has
        /// at least one selected row.
        /// </summary>
        public Func<bool> CanExecuteOkFunc;
        
        public LinkedMapFileSelectDialog()
        {
            this.InitializeComponent();
            this.CanExecuteOkFunc = () =>
            {
                return this.CanExec();
            };
        }

        private bool CanExec()
        {
            if (this.TreeViewNodes?.SelectedItems?.Count > 0)
            {
                return true;
            }
            return false;
        }

        private ObservableCollection<LinkedMapFile> LinkedMapFilesNodes { get; set; }

        #region Properties

        public LinkedMapFile SelectedMapFile
        {
            get
            {
                return selectedMapFile;
            }

            set
            {
                selectedMapFile = value;
            }
        }

        #endregion

        /// <summary>
        /// Only ranges from index MaxLinkedMapFilesContextMenuCount onward are listed. With a
        /// preselected file the start moves one index earlier, and the entry whose SvgName equals
        /// the selected caption is dropped. Example: with a count of 3 and six ranges, no selection
        /// lists indexes 3 to 5, while a selection lists indexes 2 to 5 minus the matching one.
        /// </summary>
        public void Init(PresMapDef presMapDef)
        {
            this.LinkedMapFilesNodes = new ObservableCollection<LinkedMapFile>();

            if (this.selectedMapFile != null)
            {
                for (int i = presMapDef.MaxLinkedMapFilesContextMenuCount - 1; i < presMapDef.MapRangesList.Count; i++)
                {
                    if (string.Equals(this.selectedMapFile.Caption, presMapDef.MapRangesList[i].SvgName) == false)
                    {
                        LinkedMapFile mapFile = new LinkedMapFile();
                        mapFile.Caption = presMapDef.MapRangesList[i].SvgName;
                        mapFile.CaptionAlternative = presMapDef.MapRangesList[i].SvgNameAlternative;
                        this.LinkedMapFilesNodes.Add(mapFile);
                    }
                }
            }
            else
            {
                for (int i = presMapDef.MaxLinkedMapFilesContextMenuCount; i < presMapDef.MapRangesList.Count; i++)
                {
                    LinkedMapFile mapFile = new LinkedMapFile();
                    mapFile.Caption = presMapDef.MapRangesList[i].SvgName;
                    mapFile.CaptionAlternative = presMapDef.MapRangesList[i].SvgNameAlternative;
                    this.LinkedMapFilesNodes.Add(mapFile);
                }
            }

            this.TreeViewNodes.ItemsSource = this.LinkedMapFilesNodes;

        }

        /// <summary>
        /// Matches Caption by case-insensitive substring and always starts from the full list, so
        /// deleting filter text widens the result again. An empty filter keeps every entry.
        /// </summary>
        private ObservableCollection<LinkedMapFile> GetReducedMapFilesNodes(ObservableCollection<LinkedMapFile> filesIn, string filterItem)
        {
            return new ObservableCollection<LinkedMapFile>(filesIn.Where(file => file.Caption.IndexOf(filterItem,StringComparison.OrdinalIgnoreCase) >= 0));
        }


        private void TbxFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            this.TreeViewNodes.ItemsSource = this.GetReducedMapFilesNodes(this.LinkedMapFilesNodes, this.TbxFilter.Text);
        }

        private void TreeViewNodes_OnCellDoubleTapped(object sender, TreeGridCellDoubleTappedEventArgs e)
        {
        }

        /// <summary>
        /// Only the first selected item is kept, and clearing the selection leaves the previous
        /// value in place.
        /// </summary>
        private void TreeViewNodes_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (this.TreeViewNodes.SelectedItems?.Count > 0)
            {
                this.selectedMapFile = this.TreeViewNodes.SelectedItems[0] as LinkedMapFile;
            }
        }

        private void TreeViewNodesIsLoaded(object sender, RoutedEventArgs e)
        {

        }
    }

    public class MapDrillDownInfos
    {
        public string Name { get; set; }
        public string NameAlternative { get; set; }
        public int DrilldownLevel { get; set; }
        public MapRanges MapRanges { get; set; }

        public MapDrillDownInfos()
        {

        }
        /// <summary>
        /// Copies the names and drill-down level of a range and also keeps a reference to the range
        /// itself.
        /// </summary>
        public MapDrillDownInfos(MapRanges pmMapRangesIn)
        {
            Name = pmMapRangesIn.SvgName;
            NameAlternative = pmMapRangesIn.SvgNameAlternative;
            DrilldownLevel = pmMapRangesIn.DrilldownLevel;
            MapRanges = pmMapRangesIn;
        }
    }
}
