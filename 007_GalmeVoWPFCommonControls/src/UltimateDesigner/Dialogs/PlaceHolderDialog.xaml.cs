/*
 * Offers a fixed set of placeholder tokens in a grid for single selection. Init turns each token
 * into a row whose tooltip is the localized text for a key built from the token. It binds the rows
 * and selects the first one. GetData returns the selected token, or null if none is selected. A
 * double click raises the close event with OK.
 */
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for PlaceHolderDialog.xaml
    /// </summary>
    public partial class PlaceHolderDialog : UserControl, IClosableControl
    {
        public event EventHandler<DialogResult> InvokeCloseControl;
        /// <summary>
        /// For syncfusion
        /// </summary>
        internal class SimpleValue
        {
            private string content;
            /// <summary>
            /// Access 
            /// </summary>
            public string Content
            { get { return content; } set { content = value; } }

            private string toolTip;
            /// <summary>
            /// Access 
            /// </summary>
            public string ToolTip
            { get { return toolTip; } set { toolTip = value; } }

        }

        /// <summary>
        /// The order here is the row order in the grid, so the first token is the one Init
        /// preselects.
        /// </summary>
        internal string[] PlaceHolders = new string[]
        {"@YEAR","@YEAR-n","@YEAR+n" , "@PERIOD", "@DATASET", "@SUBSET", "@DIMn",
        "@CUBE", "@CURRENCY", "@LOCALCURRENCY", "@WEEK", "@DAYOFWEEK", "@ROWDIM", "@COLDIM", 
        "@OPTIONS", "@COMBOS", "@SCALE","@DATE","@TIME", "@UNIT"};
        internal ObservableCollection<SimpleValue> listePlaceHolders = new ObservableCollection<SimpleValue>();
        /// <summary>
        /// consctructor
        /// </summary>
        public PlaceHolderDialog()
        {
            InitializeComponent();
            this.tbTitle.Text = ResourceExtensions.GetLocalized("PlaceHolderTitle");
        }
        /// <summary>
        /// Init datagrid with placeholders and first selected item
        /// </summary>
        public void Init()
        {
            foreach (var placeholder in PlaceHolders)
            {
                SimpleValue sv = new SimpleValue()
                {
                    Content = placeholder,
                    ToolTip = (placeholder.Replace("@","E.")).GetLocalized()
                };
                listePlaceHolders.Add(sv);
            }
            ctlGridPlaceHolder.ItemsSource = listePlaceHolders;
            // Index 0 preselects @YEAR, so GetData returns it if the user picks nothing else.
            ctlGridPlaceHolder.SelectedIndex = 0;
        }
        /// <summary>
        /// After choice
        /// </summary>
        /// <returns></returns>
        public string GetData()
        {
            if (ctlGridPlaceHolder.SelectedItem is SimpleValue sv)
            {
                return sv.Content;
            }
            // Reached when no row is selected.
            return null;

        }
        /// <summary>
        /// When the tooltip opens over a row, the handler copies that row's localized text into it.
        /// </summary>
        private void ctlGridPlaceHolder_ToolTipOpening(object sender, GridCellToolTipOpeningEventArgs e)
        {
            if (e.Record is SimpleValue sv)
            {
                e.ToolTip.Content = sv.ToolTip;
            }
        }
        private void ctlGridPlaceHolder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.InvokeCloseControl(this, DialogResult.OK);
        }
    }

}
