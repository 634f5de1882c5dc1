/*
 * Shows e-mail addresses in a grid and lets the user pick several of them, with the ones passed in
 * already selected. Init wraps each address in a SimpleValue, binds the collection and clears the
 * grid's selection. It then selects the addresses that match the given ones, ignoring case.
 * GetData reads the chosen addresses back from the grid's selected rows. Double-clicking the grid
 * raises the close event with OK, and the tooltip handler shows each row's ToolTip text.
 */
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for EmailAdresses.xaml
    /// </summary>
    public partial class EmailAdresses : UserControl, IClosableControl
    {
        /// <summary>
        /// Raised only by a grid double-click, and always with DialogResult.OK.
        /// </summary>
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
        /// Init adds rows to this collection and binds it to the grid as ItemsSource.
        /// </summary>
        internal ObservableCollection<SimpleValue> listePlaceHolders = new ObservableCollection<SimpleValue>();

        /// <summary>
        /// consctructor
        /// </summary>
        public EmailAdresses()
        {
            InitializeComponent();
            // The title text is looked up by resource key when the control is constructed.
            this.tbTitle.Text = ResourceExtensions.GetLocalized("MailAdresses");
        }
        /// <summary>
        /// Init datagrid with emailAdresses and select the selected mails
        /// </summary>
        /// <param name="emailAdresses"></param>
        /// <param name="selectedmails"></param>
        public void Init(List<string> emailAdresses, string[] selectedmails)
        {
            foreach (var mail in emailAdresses)
            {
                SimpleValue sv = new SimpleValue()
                {
                    Content = mail                   
                };
                listePlaceHolders.Add(sv);
            }
            ctlGridPlaceHolder.ItemsSource = listePlaceHolders;

            // reset the selectitems to empty
            ctlGridPlaceHolder.SelectedIndex = -1;
            ctlGridPlaceHolder.SelectedItems.Clear();
            foreach (var selectedMail in selectedmails)
            {
                // Both sides are lowercased, so differences in case still match. Only the first
                // matching row is selected, and addresses not in the list are skipped.
                var itemToSelect = listePlaceHolders.FirstOrDefault(x=>x.Content.ToLower()==selectedMail.ToLower());
                if (itemToSelect != null)
                {
                    ctlGridPlaceHolder.SelectedItems.Add(itemToSelect);
                }
            }

        }
        /// <summary>
        /// After choice
        /// </summary>
        /// <returns></returns>
        public List<string> GetData()
        {
            List<string> result = new List<string>();
            // Items that are not SimpleValue are skipped; with nothing selected the result is an
            // empty list.
            foreach (var item in ctlGridPlaceHolder.SelectedItems)
            {
                if (item is SimpleValue sv1)
                {
                    result.Add(sv1.Content);
                }                
            }
            return result;

        }
        private void ctlGridPlaceHolder_ToolTipOpening(object sender, GridCellToolTipOpeningEventArgs e)
        {
            if (e.Record is SimpleValue sv)
            {
                e.ToolTip.Content = sv.ToolTip;
            }
        }
        private void ctlGridPlaceHolder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no subscriber, a double click does nothing.
            InvokeCloseControl?.Invoke(this, DialogResult.OK);
        }
    }

}
