/*
 * A WPF user control that shows an existing multi-document layout next to the layout it will be
 * saved as, and lets the user pick which source graph fills each target slot. The constructor
 * reveals the matching before and after panels, takes the number of source graphs from the old
 * style, fills ChartOrderList with one 1-based source index per target slot, and keeps a copy of
 * that list. Left and right mouse presses on a target button cycle its number up or down and write
 * it into ChartOrderList at the slot named by the button's Tag. CanExecute reports whether saving
 * would change anything, and GetData returns the chosen order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalvoVia.Controls.MultiDoc;

namespace SolriNia.WPF.Theme
{
    public partial class ThemeSaveMultiDocument : UserControl
    {
        private PresMultiDocDef.EMultiDocStyle oldMultiDocStyle;
        private PresMultiDocDef.EMultiDocStyle newMultiDocStyle;

        /// <summary>
        /// Snapshot of ChartOrderList taken at the end of the constructor; canExecute compares
        /// against it position by position.
        /// </summary>
        private List<int> origChartOrderList;

        /// <summary>
        /// Set by the constructor to canExecute, but it is a public field, so a caller can swap in
        /// another test.
        /// </summary>
        public Func<bool> CanExecute;

        /// <summary>
        /// One 1-based source graph index per target slot, in slot order.
        /// </summary>
        public List<int> ChartOrderList { get; set; }

        /// <summary>
        /// Stays 0 when the old style matches none of the constructor's cases, and then every slot
        /// falls back to source 1.
        /// </summary>
        private int maxSourceGraphCount;

        public bool CreateNewMultiGraph
        {
            // An unchecked or indeterminate box both count as false.
            get { return cbSaveAsNewMultigraph.IsChecked ?? false; }
            set { cbSaveAsNewMultigraph.IsChecked = value; }
        }

        public ThemeSaveMultiDocument(string pmOldCaption = null
                                              , PresMultiDocDef.EMultiDocStyle pmOldMultiDocStyle = PresMultiDocDef.EMultiDocStyle.Single
                                              , PresMultiDocDef.EMultiDocStyle pmNewMultiDocStyle = PresMultiDocDef.EMultiDocStyle.Single
                                              , int initialMultiDocIndexIn = -1)
        {
            InitializeComponent();
            oldMultiDocStyle = pmOldMultiDocStyle;
            newMultiDocStyle = pmNewMultiDocStyle;
            if (!string.IsNullOrWhiteSpace(pmOldCaption))
            {
                tbOrgName.Text = pmOldCaption;
            }

            spMultiGraph.Height = 100;
            // Each old style shows its own preview panel and sets how many source graphs can be
            // picked from.
            switch (pmOldMultiDocStyle)
            {
                case PresMultiDocDef.EMultiDocStyle.Single:
                    btBefore1.Visibility = Visibility.Visible;
                    maxSourceGraphCount = 1;
                    break;
                case PresMultiDocDef.EMultiDocStyle.Horinzontal2Way:
                    spBefore2H.Visibility = Visibility.Visible;
                    maxSourceGraphCount = 2;
                    break;
                case PresMultiDocDef.EMultiDocStyle.Vertical2Way:
                    spBefore2V.Visibility = Visibility.Visible;
                    maxSourceGraphCount = 2;
                    break;
                case PresMultiDocDef.EMultiDocStyle.Vertical3Way:
                    spBefore3.Visibility = Visibility.Visible;
                    maxSourceGraphCount = 3;
                    break;
                case PresMultiDocDef.EMultiDocStyle.TileTop2Bottom2:
                    spBefore4.Visibility = Visibility.Visible;
                    maxSourceGraphCount = 4;
                    break;
                case PresMultiDocDef.EMultiDocStyle.TileTop3Bottom2:
                    spBefore5.Visibility = Visibility.Visible;
                    maxSourceGraphCount = 5;
                    break;
                case PresMultiDocDef.EMultiDocStyle.TileTop3Bottom3:
                    spBefore6.Visibility = Visibility.Visible;
                    maxSourceGraphCount = 6;
                    break;
            }
            ChartOrderList = new List<int>();
            switch (pmNewMultiDocStyle)
            {
                case PresMultiDocDef.EMultiDocStyle.Single:
                    btAfter1.Visibility = Visibility.Visible;
                    // The label only changes for a multi-graph source and an index from 1 up to
                    // the source count. For example, an old Vertical3Way with index 1 shows "2".
                    if (pmOldMultiDocStyle != PresMultiDocDef.EMultiDocStyle.Single
                        && initialMultiDocIndexIn > 0
                        && initialMultiDocIndexIn <= maxSourceGraphCount)
                    {
                        btAfter1.Content = (initialMultiDocIndexIn + 1).ToString();
                    }

                    // Passes the index plus one as the preselection. The default of -1 becomes 0,
                    // which AssureChartOrderList rejects, so the slot stays 1.
                    AssureChartOrderList(1, initialMultiDocIndexIn + 1);
                    break;
                case PresMultiDocDef.EMultiDocStyle.Vertical2Way:
                    spAfter2V.Visibility = Visibility.Visible;
                    After2V1.Content = "1";
                    // A slot beyond the source count is labelled "1", matching the fallback value
                    // AssureChartOrderList stores, so the labels and the list agree.
                    After2V2.Content = maxSourceGraphCount >= 2 ? "2" : "1";
                    AssureChartOrderList(2);
                    break;
                case PresMultiDocDef.EMultiDocStyle.Horinzontal2Way:
                    spAfter2H.Visibility = Visibility.Visible;
                    After2H1.Content = "1";
                    After2H2.Content = maxSourceGraphCount >= 2 ? "2" : "1";
                    AssureChartOrderList(2);
                    break;
                case PresMultiDocDef.EMultiDocStyle.Vertical3Way:
                    spAfter3.Visibility = Visibility.Visible;
                    After31.Content = "1";
                    After32.Content = maxSourceGraphCount >= 2 ? "2" : "1";
                    After33.Content = maxSourceGraphCount >= 3 ? "3" : "1";
                    AssureChartOrderList(3);
                    break;
                case PresMultiDocDef.EMultiDocStyle.TileTop2Bottom2:
                    spAfter4.Visibility = Visibility.Visible;
                    After41.Content = "1";
                    After42.Content = maxSourceGraphCount >= 2 ? "2" : "1";
                    After43.Content = maxSourceGraphCount >= 3 ? "3" : "1";
                    After44.Content = maxSourceGraphCount >= 4 ? "4" : "1";
                    AssureChartOrderList(4);
                    break;
                case PresMultiDocDef.EMultiDocStyle.TileTop3Bottom2:
                    spAfter5.Visibility = Visibility.Visible;
                    After51.Content = "1";
                    After52.Content = maxSourceGraphCount >= 2 ? "2" : "1";
                    After53.Content = maxSourceGraphCount >= 3 ? "3" : "1";
                    After54.Content = maxSourceGraphCount >= 4 ? "4" : "1";
                    After55.Content = maxSourceGraphCount >= 5 ? "5" : "1";
                    AssureChartOrderList(5);
                    break;
                case PresMultiDocDef.EMultiDocStyle.TileTop3Bottom3:
                    spAfter6.Visibility = Visibility.Visible;
                    After61.Content = "1";
                    After62.Content = maxSourceGraphCount >= 2 ? "2" : "1";
                    After63.Content = maxSourceGraphCount >= 3 ? "3" : "1";
                    After64.Content = maxSourceGraphCount >= 4 ? "4" : "1";
                    After65.Content = maxSourceGraphCount >= 5 ? "5" : "1";
                    After66.Content = maxSourceGraphCount >= 6 ? "6" : "1";
                    AssureChartOrderList(6);
                    break;
            }

            // A Single target is always savable in canExecute, so the checkbox is hidden there.
            cbSaveAsNewMultigraph.Visibility = pmNewMultiDocStyle == PresMultiDocDef.EMultiDocStyle.Single
                                                   ? Visibility.Hidden
                                                   : Visibility.Visible;
            // Copied only after the list is filled, so that only later user edits count as
            // changes.
            origChartOrderList = new List<int>(ChartOrderList);
            CanExecute = canExecute;
        }

        /// <summary>
        /// Rebuilds the list from scratch. For example, 4 target slots with 2 source graphs give
        /// [1, 2, 1, 1].
        /// </summary>
        private void AssureChartOrderList(int cntGraphIn, int preselectSourceChartOrderIn = 1)
        {
            ChartOrderList.Clear();
            for (var i = 1; i <= cntGraphIn; i++)
            {
                ChartOrderList.Add(i <= maxSourceGraphCount ? i : 1);
            }

            /* Add current graph as first graph by default, only if correct value given in message (to avoid Index out of range) */
            if (preselectSourceChartOrderIn > 0
                && preselectSourceChartOrderIn <= maxSourceGraphCount)
            {
                // Only the first slot takes the preselection. For a Single target built from
                // source index 2, the list becomes [3] when at least 3 source graphs exist.
                ChartOrderList[0] = preselectSourceChartOrderIn;
            }
        }

        public List<int> GetData()
        {
            return ChartOrderList;
        }

        /// <summary>
        /// True when the layout style changes, a new multigraph is requested, the target is Single,
        /// or any slot differs from its snapshot value. The indexed Where works because elements of
        /// ChartOrderList are only replaced and never added or removed after the snapshot.
        /// </summary>
        private bool canExecute()
        {
            return oldMultiDocStyle != newMultiDocStyle
                   || CreateNewMultiGraph
                   || newMultiDocStyle == PresMultiDocDef.EMultiDocStyle.Single
                   || ChartOrderList.Where((t, i) => t != origChartOrderList[i]).Any();
        }

        private void SetButtonContent(Button btn, bool doInc)
        {
            // A label that fails to parse leaves nr at 0. Incrementing then yields 1, and
            // decrementing wraps to the source count.
            int.TryParse(btn.Content as string, out int nr);
            // Both directions wrap within 1..maxSourceGraphCount. With 3 sources, incrementing 3
            // gives 1 and decrementing 1 gives 3.
            if (doInc)
            {
                if (nr < maxSourceGraphCount)
                {
                    ++nr;
                }
                else
                {
                    nr = 1;
                }
            }
            else
            {
                if (nr > 1)
                {
                    --nr;
                }
                else
                {
                    nr = maxSourceGraphCount;
                }
            }
            btn.Content = nr.ToString();
            // The button's Tag must be a string holding its 1-based slot number, or int.Parse
            // throws. Example: Tag "2" updates ChartOrderList[1].
            ChartOrderList[int.Parse((string)btn.Tag) - 1] = nr;
        }

        /// <summary>
        /// Runs on the preview event, before the button's own click handling. If both buttons are
        /// down, the left one wins, and the return stops a second change in the same press.
        /// </summary>
        private void btAfter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Button btn)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    SetButtonContent(btn, true);
                    return;
                }

                if (e.RightButton == MouseButtonState.Pressed)
                {
                    SetButtonContent(btn, false);
                }
            }
        }

        private void CbSaveAsNewMultigraph_OnClick(object sender, RoutedEventArgs e)
        {

        }
    }
}
