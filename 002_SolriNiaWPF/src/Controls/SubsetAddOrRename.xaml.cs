/*
 * Lets the user enter a subset name and pick a dimension from a grid. SetData has to be called
 * first: it stores the names already taken, fills a sorted list of cloned dimensions and
 * preselects one. Init(name) seeds the text box and installs CanExecuteOkFunc, which checks the
 * typed name against the taken names unless a non-empty name was passed in. Selecting a dimension
 * enables a button that builds a unique default name from that dimension's caption.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.Controls
{
    /// <summary>
    /// Interaction logic for SubsetAddOrRename.xaml
    /// </summary>
    public partial class SubsetAddOrRename : IInitializableSettingsView
    {
        #region properties
        /// <summary>
        /// Names already taken. CanExec checks it for null, but the default-name loop reads it
        /// directly.
        /// </summary>
        private List<string> liste;
        /// <summary>
        /// Bound to the grid and refilled by FillOptions.
        /// </summary>
        private readonly ObservableCollection<StarDim> dimensionsCollection = [];
        private StarDims rtStarDims;

        /// <summary>
        /// True when Init received a non-empty name, which makes CanExec accept any text, even
        /// empty text.
        /// </summary>
        private bool rtCanExit;
        private StarDim rtStarDimSelected;
        /// <summary>
        /// Set by SetData and by grid selection; a selection change with no added rows leaves it as
        /// it was.
        /// </summary>
        public StarDim SelectedItem => rtStarDimSelected;

        public string SubsetName => tbAddOrRename.Text;

        public ObservableCollection<StarDim> DimensionCollection => dimensionsCollection;

        /// <summary>
        /// Null until Init(name) runs.
        /// </summary>
        public Func<bool> CanExecuteOkFunc;
        #endregion properties

        #region construction

        public SubsetAddOrRename()
        {
            InitializeComponent();
        }
        #endregion construction

        #region user events

        #region SfDataGrids
        private void XdtDims_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            // Disables the button first and enables it again only when the newly selected row
            // holds a StarDim.
            BtnCreateDefaultName.IsEnabled = false;
            if (e.AddedItems.Count == 0) return;
            if (((Syncfusion.UI.Xaml.Grid.GridRowInfo)e.AddedItems[0]).RowData is not StarDim dim) return;

            rtStarDimSelected = dim;

            BtnCreateDefaultName.IsEnabled = true;
        }
        #endregion SfDataGrids

        #region others
        private void BtnCreateDefaultName_Click(object sender, RoutedEventArgs e)
        {
            // Joins the localized "Subset" text with the selected caption, then keeps appending a
            // space and the localized Copy2 text until the name is not in liste. If the first
            // candidate is taken, the next try is that candidate plus one more suffix. A dimension
            // must already be selected.
            string caption = ResourceExtensions.GetLocalized("Subset") + " " + rtStarDimSelected.Caption;

            while (liste.Contains(caption))
            {
                caption = caption + " " + ResourceExtensions.GetLocalized("Copy2");
            }

            tbAddOrRename.Text = caption;
        }
        #endregion others
        #endregion user events

        #region methods
        public void Init()
        {
        }

        public void Init(string name)
        {
            // A non-empty name keeps OK enabled whatever is typed later.
            if (!string.IsNullOrEmpty(name))
            {
                tbAddOrRename.Text = name;
                rtCanExit = true;
            }
            else
            {
                tbAddOrRename.Text = "";
                rtCanExit = false;
            }

            CanExecuteOkFunc = () =>
            {
                return CanExec();
            };

            // Focusing and selecting the text lets typing replace the seeded name at once.
            tbAddOrRename.Focus();
            tbAddOrRename.SelectAll();
        }

        private bool CanExec()
        {
            if (rtCanExit)
                return true;

            // Empty text is rejected. Otherwise the text must not equal any entry in liste
            // (case-sensitive), and a null liste accepts any non-empty text.
            if (tbAddOrRename.Text.Length > 0)
            {
                if (liste != null)
                {
                    if (liste.Exists(x => x == tbAddOrRename.Text))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public string GetData()
        {
            return tbAddOrRename.Text;
        }

        public void SetData(List<string> _liste, StarDims pmStarDims, StarDim pmStarDim, bool pmIsMultiDb)
        {
            liste = _liste;
            rtStarDims = new StarDims();
            foreach (var b in pmStarDims)
            {
                // Each dimension passes through CloneInstance into a new StarDims, and only that
                // new list is sorted, so pmStarDims keeps its order.
                rtStarDims.Add(StarNavigationUtilities.CloneInstance(b));
            }
            rtStarDims.Sort(DimComparison);
            // Stored before FillOptions, which uses it to pick the initial grid row.
            rtStarDimSelected = pmStarDim;
            FillOptions(pmIsMultiDb);
        }
        private int DimComparison(StarDim starDimIn, StarDim starDimToCompareIn)
        {
            // Compares lower-cased captions ordinally, so "apple" sorts before "Banana" although
            // "B" comes before "a" in raw ordinal order.
            return string.CompareOrdinal(starDimIn.Caption.ToLower(), starDimToCompareIn.Caption.ToLower());
        }

        private void ScrollSelectedRowIntoView()
        {
            if (xdtDims.SelectedIndex > -1)
            {
                // Grid row indexes count the header row, so data row n sits at row n + 1.
                xdtDims.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(xdtDims.SelectedIndex + 1, 0));
            }
        }

        private void FillOptions(bool pmIsMultiDb)
        {
            // The grid is detached from its source while the collection is refilled, then
            // reattached.
            xdtDims.ItemsSource = null;

            dimensionsCollection.Clear();
            foreach (var b in rtStarDims)
            {
                dimensionsCollection.Add(b);
            }
            xdtDims.ItemsSource = dimensionsCollection;

            if (pmIsMultiDb)
            {
                // The second column is shown only for multi-database data; otherwise it keeps its
                // markup setting.
                xdtDims.Columns[1].IsHidden = false;
            }

            // Without a preselected dimension the first row is selected. Otherwise the row with an
            // equal DimId is selected, and if no row matches, the selection is left unchanged.
            if (SelectedItem == null)
            {
                xdtDims.SelectedIndex = 0;
            }
            else
            {
                int c = 0;
                foreach (StarDim x in dimensionsCollection)
                {
                    if (x.DimId.Equals(rtStarDimSelected.DimId))
                    {
                        xdtDims.SelectedIndex = c;
                        break;
                    }
                    c++;
                }
            }
        }
        #endregion methods
    }
}
