/*
 * A WPF user control that lists theme items as rows in a Syncfusion data grid. The public Init and
 * InitByType methods store the two toolbars and the theme list, then flatten the themes into a new
 * row list. They load either every item or only one item type, make that list the grid's
 * ItemsSource and set a title with the row count. The count is kept in listCount so the filter
 * handler can show visible rows against the total. Selecting a row ends the toolbar search,
 * double-clicking raises InvokeCloseControl, and callers read the chosen row through
 * GetSelectedThemeAndItem.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using PrinoVia;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolriNia.WPF.Theme
{
    public sealed partial class ThemesGridControl : UserControl, IDisposable, IClosableControl
    {
        /// <summary>
        /// Row total from the most recent load; the filter handler uses it as the denominator, so
        /// 12 rows loaded with 4 visible shows as "( 4 / 12 )".
        /// </summary>
        int listCount;
        /// <summary>
        /// Set in the constructor to wrap CanExecute, so each call reads the grid's selection at
        /// that moment rather than at construction.
        /// </summary>
        public Func<bool> canExecute;
        /// <summary>
        /// Assigned by Init and InitByType; the selection handler uses it to leave search mode, and
        /// is skipped while it is null.
        /// </summary>
        ThemesToolBar rtThemesToolBar;
        ThemesLeftToolBar rtThemesLeftToolBar;
        /// <summary>
        /// Must be assigned by a public Init overload before either private Init runs, since both
        /// read its Count first.
        /// </summary>
        private List<LanravanTheme> rtLanravanThemesList;
        // Flag: Has Dispose already been called?
        bool rtDisposed = false;

        // Instantiate a SafeHandle instance.
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Raised with DialogResult.OK only from a double-click on a data row.
        /// </summary>
        public event EventHandler<DialogResult> InvokeCloseControl;

        /// <summary>
        /// Sums ActualWidth over all columns but skips NaN values, so widths 100, NaN and 50 give
        /// 150.
        /// </summary>
        public double DataGridWidth
        {
            get
            {
                double lvWidth = 0d;
                foreach (Syncfusion.UI.Xaml.Grid.GridColumn item in CtlDataGrid.Columns)
                {
                    if (!double.IsNaN(item.ActualWidth))
                    {
                        lvWidth += item.ActualWidth;
                    }
                }
                return lvWidth;
            }
        }
    
        public ThemesGridControl()
        {
            InitializeComponent();
            canExecute = () => { return this.CanExecute(); };

        }


        /// <summary>
        /// The grid reports SelectedIndex -1 when nothing is selected, so this is true only while a
        /// row is selected.
        /// </summary>
        bool CanExecute()
        {
            bool lvRetVal;

            lvRetVal = CtlDataGrid.SelectedIndex >= 0;

            return lvRetVal;
        }

        /// <summary>
        /// Keeps only theme items whose Type equals the given type. When the theme list is empty,
        /// it returns without touching the grid or the title.
        /// </summary>
        void Init(string pmTheme,string pmThemeItem, ELanravanThemeItemType emikthemeitemType)
        {
            string lvItemType;
            if (rtLanravanThemesList.Count > 0)
            {
      
                List<LanravanThemeItemRow> lvLanravanThemeItemRowList = new List<LanravanThemeItemRow>();

                foreach (LanravanTheme item in rtLanravanThemesList)
                {
                    foreach (LanravanThemeItem themeItem in item.ThemeItems)
                    {
                        if(themeItem.Type == emikthemeitemType)
                        {
                            LanravanThemeItemRow lvLanravanThemeItemRow = new LanravanThemeItemRow(item,themeItem);
                            lvLanravanThemeItemRowList.Add(lvLanravanThemeItemRow);
                        }

                    }

                }
                // The enum value's first declared name is used as the localization key.
                lvItemType = $"{CalvoVia.Functions.EnumUtils.FirstName(emikthemeitemType)}".GetLocalized();
                // When no theme item matches the type, the grid is emptied, listCount is reset and
                // the title changes to the "not found" text.
                if (lvLanravanThemeItemRowList.Count > 0)
                {
                    listCount = lvLanravanThemeItemRowList.Count;
                    CtlDataGrid.ItemsSource = lvLanravanThemeItemRowList;

                    // Removing the handler before adding it keeps exactly one subscription,
                    // however many times Init runs.
                    CtlDataGrid.FilterChanged -= CtlDataGrid_FilterChanged;
                    CtlDataGrid.FilterChanged += CtlDataGrid_FilterChanged;

                    tbTitle.Text = $"{lvItemType} {"Documents".GetLocalized()} ({listCount})";

                }
                else
                {
                    listCount = 0;
                    CtlDataGrid.ItemsSource = lvLanravanThemeItemRowList;
                    tbTitle.Text = string.Format("NoDocFoundByType".GetLocalized(), lvItemType);
                }
            }
        }
        /// <summary>
        /// Flattens every item of every theme into rows, so themes with 3 and 4 items give 7 rows
        /// and the title "Documents (7)". With an empty theme list, the grid and title stay as they
        /// were.
        /// </summary>
        void Init(string pmTheme, string pmThemeItem)
        {
            if (rtLanravanThemesList.Count > 0)
            {
           
                List<LanravanThemeItemRow> lvLanravanThemeItemRowList = new List<LanravanThemeItemRow>();

                foreach (LanravanTheme item in rtLanravanThemesList)
                {

                    foreach (LanravanThemeItem themeItem in item.ThemeItems)
                    {

                        LanravanThemeItemRow lvLanravanThemeItemRow = new LanravanThemeItemRow(item, themeItem);

                        lvLanravanThemeItemRowList.Add(lvLanravanThemeItemRow);

                    }

                }
                listCount = lvLanravanThemeItemRowList.Count;
                CtlDataGrid.ItemsSource = lvLanravanThemeItemRowList;

                CtlDataGrid.FilterChanged -= CtlDataGrid_FilterChanged;
                CtlDataGrid.FilterChanged += CtlDataGrid_FilterChanged;
                tbTitle.Text = $"{"Documents".GetLocalized()} ({listCount})";
            }
        }


        private void CtlDataGrid_FilterChanged(object sender, Syncfusion.UI.Xaml.Grid.GridFilterEventArgs e)
        {
            bool lvApplyFilter = false;

            int lvTempBilgiSayaci = 0;
            // Any column with at least one filter predicate marks the grid as filtered.
            foreach (Syncfusion.UI.Xaml.Grid.GridColumn item in CtlDataGrid.Columns)
            {
                if (item != null)
                {
                    if (item.FilterPredicates.Count > 0)
                    {
                        lvApplyFilter = true;
                    }

                }
            }

            // View.Records holds only the rows that pass the current filters, so this is the
            // visible count.
            lvTempBilgiSayaci = CtlDataGrid.View.Records.Count;
            tbTitle.Text = lvApplyFilter ? $"{"Documents".GetLocalized()} ( {lvTempBilgiSayaci} / {listCount} )" : $"{"Documents".GetLocalized()} ( {listCount} )";


        }

        /// <summary>
        /// Both outputs are empty strings when no row is selected or the selection is not an
        /// LanravanThemeItemRow.
        /// </summary>
        public void GetSelectedThemeAndItem(out string pmThemeCaption, out string pmThemeItemResourceId)
        {
            pmThemeCaption = "";
            pmThemeItemResourceId = "";

            if (CtlDataGrid.SelectedItem is LanravanThemeItemRow lvLanravanThemeItemRow)
            {
                pmThemeCaption = lvLanravanThemeItemRow.Theme;
                pmThemeItemResourceId = lvLanravanThemeItemRow.ResourceId;
            }
        }

        /// <summary>
        /// Stores the toolbars and list, then loads every item of every theme.
        /// </summary>
        public void Init(ThemesToolBar pmThemesToolBar, ThemesLeftToolBar pmThemesLeftToolBar, List<LanravanTheme> pmLanravanThemesList, WcfConnector pmWcfConnector, string pmTheme, string pmThemeItem)
        {
            rtThemesToolBar = pmThemesToolBar;
            rtThemesLeftToolBar = pmThemesLeftToolBar;
            rtLanravanThemesList = pmLanravanThemesList;
            Init(pmTheme, pmThemeItem);
        }
        /// <summary>
        /// Same setup as Init, but only items of pmDocType become rows, and the title names that
        /// type.
        /// </summary>
        public void InitByType(ThemesToolBar pmThemesToolBar, ThemesLeftToolBar pmThemesLeftToolBar, List<LanravanTheme> pmLanravanThemesList, WcfConnector pmWcfConnector, string pmTheme, string pmThemeItem, ELanravanThemeItemType pmDocType)
        {
            rtThemesToolBar = pmThemesToolBar;
            rtThemesLeftToolBar = pmThemesLeftToolBar;
            rtLanravanThemesList = pmLanravanThemesList;
            Init(pmTheme, pmThemeItem, pmDocType);

        }

        private void CtlDataGridSelectionChanged(object pmSender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs pmE)
        {
            // Only a single added cell with row data ends the toolbar search; multi-cell and empty
            // additions are ignored.
            if (pmE.AddedItems.Count == 1)
            {
                if (pmE.AddedItems[0] is Syncfusion.UI.Xaml.Grid.GridCellInfo lvGridCellInfo)
                {
                    if (lvGridCellInfo != null && lvGridCellInfo.RowData != null)
                    {
                        rtThemesToolBar?.ExitSearch();
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag turns repeated calls into no-ops; the handle and grid are released
        /// only on the Dispose(true) path.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
                return;


            if (pmDisposing)
            {
                rtHandle.Dispose();
                if (CtlDataGrid != null)
                {
                    CtlDataGrid?.Dispose();
                }



            }
            rtDisposed = true;
        }

        private void CtlDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Nothing is raised when the double-click happens with no row selected.
            if (this.CtlDataGrid.SelectedItem is LanravanThemeItemRow row)
            {

                InvokeCloseControl?.Invoke(this, DialogResult.OK);
            }

        }
    }
}
